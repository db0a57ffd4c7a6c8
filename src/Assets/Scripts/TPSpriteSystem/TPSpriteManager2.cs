/*
 * Batches many sprite quads ("cells") into one Mesh on this GameObject, with one submesh per
 * material in use. A new cell takes a slot from freeCellResource, grows the shared UV, vertex and
 * color arrays to four entries per slot, and reserves six triangle indices in its material's
 * MaterialData. Most changes only write the arrays and set dirty flags. LateUpdate then transforms
 * every used cell and pushes either the whole mesh or just the changed arrays. Awake must run
 * first: it builds the lists, the per-material data and the mesh components, then registers the
 * instance in TPBase2.SpriteManager2 after destroying the GameObject of any instance already
 * registered there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TPSpriteManager2 : MonoBehaviour
{
	/// <summary>
	/// Pass counter, incremented after each sweep in UpdateUsedSpriteCellsAll; a cell whose own
	/// updateCount already equals it is skipped by UpdateSpriteCellAll.
	/// </summary>
	public int updateCount;

	/// <summary>
	/// When true, mesh and triangle arrays only grow, and a material whose last cell is freed stays
	/// in use until GarbageCollection; when false, arrays are sized exactly and RemoveSprite drops
	/// the material at once.
	/// </summary>
	public bool bKeepMaterials;
	/// <summary>
	/// Indexed by TPSpriteData2.materialsIdx; Awake builds MaterialDatas with one entry per element
	/// at the same index.
	/// </summary>
	public Material[] materials;

	/// <summary>
	/// Unit quad centred on the origin in the order left-down, left-up, right-down, right-up,
	/// matching the UV order written by UpdateSpriteCellUV and the two triangles built in
	/// InitSpriteCellUseData.
	/// </summary>
	protected Vector3[] originalVertices = new Vector3[]{
		new Vector3(-0.5f,-0.5f,0f),
		new Vector3(-0.5f,0.5f,0f),
		new Vector3(0.5f,-0.5f,0f),
		new Vector3(0.5f,0.5f,0f)};

	// mesh solution
	protected MeshFilter meshFilter;
	protected MeshRenderer meshRenderer;
	protected Mesh mesh;

	// cell mesh related
	protected int spriteBufSize;
	/// <summary>
	/// Forces LateUpdate to clear the mesh and reassign every array plus all submesh triangles;
	/// triangle changes only reach the mesh through this path.
	/// </summary>
	protected bool bAllChanged;
	protected bool bUVsChanged;
	protected bool bVerticesChanged;
	/// <summary>
	/// Only triggers RecalculateBounds in LateUpdate's partial-update path.
	/// </summary>
	protected bool bVerticesCountChanged;
	protected bool bColorsChanged;
	protected Vector2[] UVs;
	protected Vector3[] Vertices;
	protected Color[] Colors;

	/// <summary>
	/// Makes LateUpdate recreate the MeshRenderer before the mesh is rewritten.
	/// </summary>
	protected bool bUsedMaterialChanged;
	/// <summary>
	/// Position i here is submesh i and renderer material i once LateUpdate runs the full rewrite.
	/// </summary>
	protected ArrayList usedMaterial; // 已用的material
	protected ArrayList usedMaterialData; // 已用的material mesh信息  和usedMaterial同步
	/// <summary>
	/// Stays null when materials is empty, so any sprite data path that reaches it needs a
	/// non-empty materials array.
	/// </summary>
	protected MaterialData[] MaterialDatas;
	protected ArrayList spriteData; // sprite cell的信息 update 精灵图的时候初始化

	/// <summary>
	/// Name lookup; AnimSetsArray gives the same sets by position in the last InitAnimSet input.
	/// </summary>
	protected Hashtable AnimSets;
	protected TPSpriteAnimSet[] AnimSetsArray;

	// sprite cell相关
	protected ArrayList usedSpriteCells;
	protected TPResource2 freeCellResource; // 可用的sprite cell索引器

	/// <summary>
	/// Called from Awake after BuildInitSpriteData; the base passes null, so no sets exist unless
	/// an override supplies a table.
	/// </summary>
	protected virtual void BuildInitAnimSet(){
		InitAnimSet(null);
	}

	/// <summary>
	/// Called from Awake before BuildInitAnimSet, so frame indices used by animation sets can
	/// resolve against this data.
	/// </summary>
	protected virtual void BuildInitSpriteData(){
		InitSpriteData(null,null);
	}

	/// <summary>
	/// Base class supplies no digit or symbol glyphs; these return null and GetNumberSpaceWidth
	/// returns 0 until overridden.
	/// </summary>
	public virtual TPSpriteCell2 GetNumberCell(int number){
		return null;
	}
	public virtual TPSpriteCell2 GetNumberCommaCell(){
		return null;
	}
	public virtual TPSpriteCell2 GetNumberPlusCell(){
		return null;
	}
	public virtual TPSpriteCell2 GetNumberMinusCell(){
		return null;
	}
	public virtual TPSpriteCell2 GetNumberMultipleCell(){
		return null;
	}
	public virtual TPSpriteCell2 GetNumberDivideCell(){
		return null;
	}
	public virtual TPSpriteCell2 GetNumberDotCell(){
		return null;
	}
	public virtual TPSpriteCell2 GetNumberSharpCell(){
		return null;
	}
	public virtual TPSpriteCell2 GetNumberMoneyCell(){
		return null;
	}
	public virtual TPSpriteCell2 GetNumberPercentCell(){
		return null;
	}
	public virtual TPSpriteCell2 GetNumberEqualCell(){
		return null;
	}
	public virtual TPSpriteCell2 GetNumberLessCell(){
		return null;
	}
	public virtual TPSpriteCell2 GetNumberGreaterCell(){
		return null;
	}
	public virtual TPSpriteCell2 GetNumberLBracketCell(){
		return null;
	}
	public virtual TPSpriteCell2 GetNumberRBracketCell(){
		return null;
	}
	public virtual float GetNumberSpaceWidth(){
		return 0;
	}

	/// <summary>
	/// Appends one TPSpriteData2 per pair, so new entries take indices after any existing ones.
	/// Each Rect's x,y is the left-down UV and width,height its size, e.g.
	/// Rect(0.25,0.5,0.25,0.125) gives LeftDownUV (0.25,0.5), RightUpUV (0.5,0.625), UVSize
	/// (0.25,0.125). Null, empty or mismatched-length input adds nothing.
	/// </summary>
	protected void InitSpriteData(int[] MaterialsIndexes,Rect[] LeftDownSizeUVs){
		
		if(MaterialsIndexes==null || MaterialsIndexes.Length<=0){
			return;
		}
		if(LeftDownSizeUVs==null){
			return;
		}
		if(MaterialsIndexes.Length!=LeftDownSizeUVs.Length){
			return;
		}
		
		TPSpriteData2 data;
		for(int i=0;i<MaterialsIndexes.Length;i++){
			
			data = new TPSpriteData2();
			
			data.materialsIdx = MaterialsIndexes[i];
			
			data.LeftDownUV = new Vector2(LeftDownSizeUVs[i].x,LeftDownSizeUVs[i].y);
			data.RightUpUV = new Vector2(LeftDownSizeUVs[i].x+LeftDownSizeUVs[i].width,LeftDownSizeUVs[i].y+LeftDownSizeUVs[i].height);
			data.UVSize = new Vector2(LeftDownSizeUVs[i].width,LeftDownSizeUVs[i].height);
			
			spriteData.Add(data);
		}
	}

	// 这里是所有动画集的入口
	protected void InitAnimSet(TPSpriteAnimSetInit2[] animSetInit){
		// Null or empty input leaves the existing AnimSetsArray in place.
		if(animSetInit == null || animSetInit.Length<=0){
			return;
		}
		// Replaced by a fresh array the length of the input, so input position i is what
		// GetAnimSet(i) returns.
		System.Array.Resize<TPSpriteAnimSet>(ref AnimSetsArray,0);
		AnimSetsArray = new TPSpriteAnimSet[animSetInit.Length];
		
		TPSpriteAnimSet animSet;
		TPSpriteAnimSetInit2 aSetInit;
		TPSpriteAnimData2 animData;
		TPSpriteAnimDataInit2 animDataInit;
		bool bNewAnimData;
		
		for(int i=0;i<animSetInit.Length;i++){
			aSetInit = animSetInit[i];
			// An unnamed set leaves a null slot in AnimSetsArray.
			if(aSetInit.setName == null || aSetInit.setName.Length<=0){
				continue;
			}
			// A name seen before reuses the existing set, so repeated names merge their
			// animations.
			animSet = (TPSpriteAnimSet)AnimSets[aSetInit.setName];
			if(animSet == null){
				animSet = new TPSpriteAnimSet();
				AnimSets.Add(aSetInit.setName,animSet);
			}
			AnimSetsArray[i] = animSet;
			if(aSetInit==null || aSetInit.Data == null||  aSetInit.Data.Length<=0){
				continue;
			}
			
			for(int j=0;j<aSetInit.Data.Length;j++){
				animDataInit = aSetInit.Data[j];
				if(animDataInit == null || animDataInit.name == null || animDataInit.name.Length <=0){
					continue;
				}
				
				bNewAnimData = false;
				// An animation with an existing name is updated in place: its interval and frames
				// are overwritten.
				animData = (TPSpriteAnimData2)animSet[animDataInit.name];
				
				if(animData == null){
					animData = new TPSpriteAnimData2();
					animSet.Add(animDataInit.name,animData);
					bNewAnimData = true;
				}
				
				animData.interval = animDataInit.interval;
				// Frame indices resolve through GetSpriteData; out-of-range ones become null
				// frames, and a null index array gives null Frames.
				animData.Frames = GetSpriteData(animDataInit.framesIndex);
				
				// 设置默认状态
				if(animSet.defaultAnim==null && bNewAnimData && animData.Frames!=null){
					animSet.defaultAnim = animData;
				}
			}
		}
	}

	/// <summary>
	/// Triangle index buffer for one material; each slot taken from triResource owns six entries
	/// starting at slot*6.
	/// </summary>
	public class MaterialData{
		/// <summary>
		/// True exactly while this object is held in usedMaterialData.
		/// </summary>
		public bool bUsed;

		public int materialsIdx;

		public TPResource2 triResource;
		public int[] Triangles;

		public MaterialData(){
			triResource = new TPResource2();
		}

		/// <summary>
		/// When SetFitSize returns true the triangle array is resized. boundIndex is a cell-slot
		/// count; times four it becomes a vertex count, and any index reaching past it is set to 0.
		/// Example: boundIndex 3 gives 12, so an index of 14 becomes 0 and stays inside the
		/// shrunken vertex arrays.
		/// </summary>
		public void GarbageCollect(int boundIndex){
			if(triResource.SetFitSize()){
				ResizeTriangles(false);
			}

			boundIndex *= 4;

			// 修改已经使用的Triangle中index 不可用的index都清0
			if(Triangles!=null){
				for(int i=0;i<Triangles.Length;i++){
					if(Triangles[i]>=boundIndex){
						Triangles[i] = 0;
					}
				}
			}
		}

		/// <summary>
		/// Size is the slot count times six, e.g. 5 slots give 30 ints. With bKeepResource the
		/// array only grows; otherwise it matches Size exactly, and becomes null when no slots
		/// exist.
		/// </summary>
		public void ResizeTriangles(bool bKeepResource){
			int Size = triResource.GetSize()*6;
			if(bKeepResource){
				if(Size > 0){
					if(Triangles == null || Size>Triangles.Length){
						System.Array.Resize<int>(ref Triangles,Size);
					}
				}
			}else{
				if(Size > 0){
					if(Triangles == null || Size!=Triangles.Length){
						System.Array.Resize<int>(ref Triangles,Size);
					}
				}else{
					// 如果Size == 0 说明没有资源可用
					if(Triangles != null && Triangles.Length>0){
						System.Array.Resize<int>(ref Triangles,0);
						Triangles = null;
					}
				}
			}
		}

		/// <summary>
		/// Returns the popped slot after making sure Triangles is long enough to hold its six
		/// indices.
		/// </summary>
		public int NewTriangleResource(bool bKeepResource){
			int index = triResource.Pop();

			ResizeTriangles(bKeepResource);

			return index;
		}

		public int GetResourceCount(){
			return triResource.GetCount();
		}

		/// <summary>
		/// Pointing all six indices at vertex 0 makes both triangles of the slot degenerate, so
		/// nothing is drawn for it.
		/// </summary>
		public void FreeResource(int index){
			int bindex = index*6;

			triResource.Push(index);

			if(Triangles!=null){
				Triangles[bindex+0] = 0;
				Triangles[bindex+1] = 0;
				Triangles[bindex+2] = 0;
				Triangles[bindex+3] = 0;
				Triangles[bindex+4] = 0;
				Triangles[bindex+5] = 0;
			}
		}
	}

	/// <summary>
	/// Unity allows one MeshRenderer per GameObject, so the old one is destroyed immediately before
	/// adding the new one; used by Awake and whenever the set of used materials changes.
	/// </summary>
	void BuildMeshRenderComponent(){
		if(meshRenderer != null){
			DestroyImmediate(meshRenderer);
			meshRenderer = null;
		}
		meshRenderer = (MeshRenderer)gameObject.AddComponent("MeshRenderer");
		meshRenderer.receiveShadows = false;
		meshRenderer.castShadows = false;
	}
	// create a default mesh in this.
	void BuildMeshFilterComponent(){
		// The mesh taken from this filter is the one every later write in LateUpdate goes to.
		if(meshFilter != null){
			DestroyImmediate(meshFilter);
			meshFilter = null;
		}
		meshFilter = (MeshFilter)gameObject.AddComponent("MeshFilter");
		mesh = meshFilter.mesh;
	}

	/// <summary>
	/// The collections must exist before the init hooks run, since InitSpriteData appends to
	/// spriteData and InitAnimSet adds to AnimSets.
	/// </summary>
	void Awake(){
		if(TPBase2.SpriteManager2 != null){
			Destroy(TPBase2.SpriteManager2.gameObject);
			TPBase2.SpriteManager2 = null;
		}

		usedMaterial = new ArrayList();
		spriteData = new ArrayList();
		usedMaterialData = new ArrayList();

		usedSpriteCells = new ArrayList();
		AnimSets = new Hashtable();

		freeCellResource = new TPResource2();

		if(materials!=null && materials.Length>0){
			MaterialDatas = new MaterialData[materials.Length];
			for(int i=0;i<materials.Length;i++){
				MaterialDatas[i] = new MaterialData();

				MaterialDatas[i].materialsIdx = i;
			}
		}

		BuildMeshRenderComponent();
		BuildMeshFilterComponent();

		BuildInitSpriteData();
		BuildInitAnimSet();
		
		TPBase2.SpriteManager2 = this;
	}

	/// <summary>
	/// Removes the same position from both parallel lists. Later materials shift down one submesh,
	/// so bAllChanged forces all triangles to be reassigned.
	/// </summary>
	protected void RemoveUsedMaterial(int materialsIdx){
		MaterialData md = MaterialDatas[materialsIdx];
		if(!md.bUsed){
			return;
		}
		md.bUsed = false;

		int idx = usedMaterialData.IndexOf(md);
		if(idx<0){
			return;
		}
		usedMaterial.RemoveAt(idx);
		usedMaterialData.RemoveAt(idx);

		bUsedMaterialChanged = true;
		bAllChanged = true;
	}

	/// <summary>
	/// Writes the four UVs at idx in the quad's vertex order. H_FLIP swaps left and right, V_FLIP
	/// swaps up and down, HV_FLIP swaps both; a value matching no case leaves the UVs unchanged but
	/// still marks them changed.
	/// </summary>
	protected void UpdateSpriteCellUV(int idx, TPSpriteCellFlip2 flip, TPSpriteData2 data){
		switch(flip){
		case TPSpriteCellFlip2.NO_FLIP:
			UVs[idx+0] = data.LeftDownUV;
			UVs[idx+1] = new Vector2(data.LeftDownUV.x,data.RightUpUV.y);
			UVs[idx+2] = new Vector2(data.RightUpUV.x,data.LeftDownUV.y);
			UVs[idx+3] = data.RightUpUV;
			break;
		case TPSpriteCellFlip2.H_FLIP:
			UVs[idx+0] = new Vector2(data.RightUpUV.x,data.LeftDownUV.y);
			UVs[idx+1] = data.RightUpUV;
			UVs[idx+2] = data.LeftDownUV;
			UVs[idx+3] = new Vector2(data.LeftDownUV.x,data.RightUpUV.y);
			break;
		case TPSpriteCellFlip2.V_FLIP:
			UVs[idx+0] = new Vector2(data.LeftDownUV.x,data.RightUpUV.y);
			UVs[idx+1] = data.LeftDownUV;
			UVs[idx+2] = data.RightUpUV;
			UVs[idx+3] = new Vector2(data.RightUpUV.x,data.LeftDownUV.y);
			break;
		case TPSpriteCellFlip2.HV_FLIP:
			UVs[idx+0] = data.RightUpUV;
			UVs[idx+1] = new Vector2(data.RightUpUV.x,data.LeftDownUV.y);
			UVs[idx+2] = new Vector2(data.LeftDownUV.x,data.RightUpUV.y);
			UVs[idx+3] = data.LeftDownUV;
			break;
		}
		bUVsChanged = true;
	}

	/// <summary>
	/// Scales the unit quad so its longer side stays 1 and its aspect follows UVSize. Example:
	/// UVSize (0.2,0.1) gives SizeRate (1,0.5), so vertex (0.5,0.5) becomes (0.5,0.25); z keeps
	/// toVert's value.
	/// </summary>
	protected void AdjustVerticeWithUVSizeRate(Vector3[] toVert,Vector3[] fromVert,Vector2 UVSize){

		Vector2 SizeRate;
		if(UVSize.x == UVSize.y){
			SizeRate.x = SizeRate.y = 1f;
		}else if(UVSize.x > UVSize.y){
			SizeRate.x = 1f;
			SizeRate.y = UVSize.y/UVSize.x;
		}else{
			SizeRate.x = UVSize.x/UVSize.y;
			SizeRate.y = 1f;
		}

		for(int i=0;i<toVert.Length;i++){
			toVert[i].x = fromVert[i].x * SizeRate.x;
			toVert[i].y = fromVert[i].y * SizeRate.y;
		}
	}

	// 初始化从数据库取得的sprite cell
	protected void InitSpriteCellUseData(TPSpriteCell2 cell, TPSpriteData2 data, MaterialData md, Color InitColor,Transform client){

		cell.fromData = data;

		cell.clientTransform = client;
		cell.Pos = Vector3.zero;

		cell.color = InitColor;
		cell.bVisible = true;

		// UVs come from the cell's current flip, then the base quad is reshaped to the data's
		// aspect before the cell applies its own alignment.
		UpdateSpriteCellUV(cell.UVsIdx,cell.curFlip,data);
		AdjustVerticeWithUVSizeRate(cell.originalVertices,originalVertices,data.UVSize);
		cell.AdjustOrigianlVerticesAlign();

		int idx,t;
		t = cell.VerticesIdx;
		cell.resultMatrix = cell.matrix = Matrix4x4.identity;
		// With a client the vertices are placed in its world space at once; without one they keep
		// their old values until the next LateUpdate pass writes them through resultMatrix.
		if(client!=null){
			Vertices[t+0] = client.TransformPoint(cell.originalVertices[0]);
			Vertices[t+1] = client.TransformPoint(cell.originalVertices[1]);
			Vertices[t+2] = client.TransformPoint(cell.originalVertices[2]);
			Vertices[t+3] = client.TransformPoint(cell.originalVertices[3]);
		}

		idx = cell.ColorsIdx;
		Colors[idx+0] = Colors[idx+1] = Colors[idx+2] = Colors[idx+3] = cell.color;

		// Two triangles (t,t+1,t+2) and (t+2,t+1,t+3) cover the cell's own four vertices, e.g. t=8
		// gives 8,9,10,10,9,11. bAllChanged is set because only the full LateUpdate path uploads
		// triangles.
		int[] Tris = md.Triangles;
		idx = cell.TrianglesIdx;
		Tris[idx+0] = t+0;
		Tris[idx+1] = t+1;
		Tris[idx+2] = t+2;
		Tris[idx+3] = Tris[idx+2];
		Tris[idx+4] = Tris[idx+1];
		Tris[idx+5] = t+3;
		bAllChanged = true;
	}

	// 用在LateUpdate中使用
	// 如果一个cell在世界空间中不能更新则返回false
	protected bool UpdateSpriteCellAll(TPSpriteCell2 cell){
		
		// Skipped cells return true so the caller simply moves to the next position.
		if(cell == null){
			return true;
		}
		if(cell.updateCount == updateCount){
			return true;
		}
		if(!cell.bReady || !cell.bVisible){
			return true;
		}
		// 世界空间转化后不能见
		if(!cell.UpdateResultMatrix(false)){
			// 将cell移动到最后除
			// 下次优先不会更新它
			usedSpriteCells.Remove(cell);
			// Moving the cell to the end shifts the next cell into its position, and returning
			// false tells the caller to examine that position again.
			usedSpriteCells.Add(cell);
			
			return false;
		}
		
		int t;
		
		// 顶点坐标
		Vector3[] orignV = cell.originalVertices;
		// Vertices come only from resultMatrix here, not from the client transform used at
		// creation.
		t = cell.VerticesIdx;
		Vertices[t+0] = cell.resultMatrix.MultiplyPoint(orignV[0]);
		Vertices[t+1] = cell.resultMatrix.MultiplyPoint(orignV[1]);
		Vertices[t+2] = cell.resultMatrix.MultiplyPoint(orignV[2]);
		Vertices[t+3] = cell.resultMatrix.MultiplyPoint(orignV[3]);
		
		// Flip changes are applied lazily here rather than when curFlip is set.
		if(cell.bFlipChanged){
			cell.bFlipChanged = false;
			bUVsChanged = true;
			
			// uv 设置
			UpdateSpriteCellUV(cell.UVsIdx,cell.curFlip,cell.fromData);
		}

		// 颜色
		if(cell.bColorChanged){
			cell.bColorChanged = false;
			bColorsChanged = true;
			
			// color 设置
			UpdateSpriteCellColor(cell);
		}
		
		cell.UpdateAnim();
		
		// Vertices are marked changed for every cell that gets this far, so each LateUpdate with a
		// visible ready cell uploads the vertex array.
		bVerticesChanged = true;
		
		return true;
	}
	
	/// <summary>
	/// Restores the UVs and colors that ClearSpriteCellUseData zeroed; vertices are rewritten by
	/// the next LateUpdate pass once the cell is visible again.
	/// </summary>
	protected void ReloadSpriteCellUseData(TPSpriteCell2 cell){
		if(cell==null || !cell.bReady || cell.fromData == null){
			return ;
		}

		TPSpriteData2 data = cell.fromData;
		
		UpdateSpriteCellUV(cell.UVsIdx,cell.curFlip,data);
		
		int t;
		t = cell.ColorsIdx;
		Colors[t+0] = Colors[t+1] = Colors[t+2] = Colors[t+3] = cell.color;
		
		bUVsChanged = bColorsChanged = true;
	}
	/// <summary>
	/// Collapses the quad to the origin with transparent color while the cell keeps its slots,
	/// which is how hiding and removal stop it from drawing.
	/// </summary>
	protected void ClearSpriteCellUseData(TPSpriteCell2 cell){
		if(cell==null || !cell.bReady){
			return ;
		}
		
		int t;
		
		t = cell.UVsIdx;
		UVs[t+0] = UVs[t+1] = UVs[t+2] = UVs[t+3] = Vector2.zero;
		
		t = cell.VerticesIdx;
		Vertices[t+0] = Vertices[t+1] = Vertices[t+2] = Vertices[t+3] = Vector3.zero;
		
		t = cell.ColorsIdx;
		Colors[t+0] = Colors[t+1] = Colors[t+2] = Colors[t+3] = Color.clear;
		
		bUVsChanged = bVerticesChanged = bColorsChanged = true;
	}
	
	// 更新所有cell
	protected void UpdateUsedSpriteCellsAll(){
		for(int i=0;i<usedSpriteCells.Count;i++){
			// Stepping back re-examines the position the failed cell was moved out of.
			if(!UpdateSpriteCellAll((TPSpriteCell2)usedSpriteCells[i])){
				// 无法更新的 跳过
				i --;
			}
		}
		// 每刷新查看完所有cell数据后 更新帧数
		updateCount ++;
	}

	/// <summary>
	/// Arrays hold four entries per cell slot, e.g. 10 slots give 40 UVs, vertices and colors.
	/// Nothing happens when the slot count is unchanged. With bKeepMaterials the arrays only grow;
	/// otherwise they match exactly and become null at zero slots, which LateUpdate's full path
	/// treats as nothing to draw.
	/// </summary>
	protected void ResizeMeshResource(){
		int size = freeCellResource.GetSize();
		if(size == spriteBufSize){
			return ;
		}

		if(bKeepMaterials){
			// 只有变大了才设置
			if(size > spriteBufSize){
				System.Array.Resize<Vector2>(ref UVs,size*4);
				System.Array.Resize<Vector3>(ref Vertices,size*4);
				System.Array.Resize<Color>(ref Colors,size*4);

				spriteBufSize = size;
				bUVsChanged = bVerticesChanged = bColorsChanged = bVerticesCountChanged = true;
			}
		}else{
			if(size<=0){
				// meter需要销毁了 mesh的部件要去掉了
				if(UVs!=null){
					System.Array.Resize<Vector2>(ref UVs,0);
					UVs = null;
				}
				if(Vertices!=null){
					System.Array.Resize<Vector3>(ref Vertices,0);
					Vertices = null;
				}
				if(Colors!=null){
					System.Array.Resize<Color>(ref Colors,0);
					Colors = null;
				}
			}else{
				System.Array.Resize<Vector2>(ref UVs,size*4);
				System.Array.Resize<Vector3>(ref Vertices,size*4);
				System.Array.Resize<Color>(ref Colors,size*4);
			}

			spriteBufSize = size;
			bUVsChanged = bVerticesChanged = bColorsChanged = bVerticesCountChanged = true;
		}
	}

	// 检测已经存在可用的 mesh空间 如果有的话 就自动启用
	public void GarbageCollection(){

		// Shrinks the slot pool first so the mesh arrays and triangle bounds below use the reduced
		// size.
		if(freeCellResource.SetFitSize()){
			ResizeMeshResource();
		}
		
		if(usedMaterialData!=null){    
			for(int i=0;i<usedMaterialData.Count;i++){
				MaterialData md = (MaterialData)usedMaterialData[i];
				if(md == null){
					continue;
				}
				if(bKeepMaterials){
					if(md.GetResourceCount()<=0){
						RemoveUsedMaterial(md.materialsIdx);
						// RemoveUsedMaterial removed the current list entry, so the index steps
						// back to reach the element that moved into it.
						i --;
					}
				}
				
				md.GarbageCollect(freeCellResource.GetSize());
			}
		}
		
		// Triangles may have been rewritten, and only the full path in LateUpdate uploads them.
		bAllChanged = true;
	}

	// 更新颜色
	public void UpdateSpriteCellColor(TPSpriteCell2 cell){

		// Hidden cells are skipped so their cleared colors stay clear until SetSpriteVisible
		// restores them.
		if(cell == null || !cell.bReady || !cell.bVisible){
			return;
		}
		
		int idx;
		idx = cell.ColorsIdx;
		Colors[idx+0] = Colors[idx+1] = Colors[idx+2] = Colors[idx+3] = cell.color;
		
		bColorsChanged = true;
	}

	// 用在添加动态加载的sprite
	public void InitSpriteData(TPSpriteData2[] data){
		if(data==null || data.Length<=0){
			return;
		}

		for(int i=0;i<data.Length;i++){
			spriteData.Add(data[i]);
		}
	}

	// 移除sprite cell
	public void RemoveSprite(TPSpriteCell2 cell){
		if(cell == null || !cell.bReady){
			return;
		}
		MaterialData md = MaterialDatas[cell.MaterialDatasIdx];
		if(md == null){
			return;
		}

		ClearSpriteCellUseData(cell);

		md.FreeResource(cell.spriteIdxInMaterialData);
		if(!bKeepMaterials){
			if(md.GetResourceCount()<=0){
				// material不用卸载掉了 每次重新分配的话比较麻烦
				RemoveUsedMaterial(md.materialsIdx);
			}
		}

		// 将索引放到回收站
		freeCellResource.Push(cell.spriteIdx);
		usedSpriteCells.Remove(cell);
		cell.ClearForFree();

		// 可用顶点数改变 会调用Bounds重新计算
		bVerticesCountChanged = true;
	}

	// 设置cell是否可见
	public void SetSpriteVisible(TPSpriteCell2 cell, bool b){
		// Does nothing when the cell is already in the requested state; hiding keeps all slots
		// reserved.
		if(cell == null || !cell.bReady){
			return;
		}

		if(b){
			if(cell.bVisible){
				return;
			}
			ReloadSpriteCellUseData(cell);
			cell.bVisible = true;
		}else{
			if(!cell.bVisible){
				return;
			}
			ClearSpriteCellUseData(cell);
			cell.bVisible = false;
		}
	}

	// 获得一组动态sprite 索引
	public TPSpriteData2 GetSpriteData(int index){
		// Out-of-range indices give null instead of throwing.
		if(index<0 || index>=spriteData.Count){
			return null;
		}
		return (TPSpriteData2)spriteData[index];
	}
	public TPSpriteData2[] GetSpriteData(int[] spriteDataIndexes){
		// Null input gives null; otherwise the result has the same length, with null wherever an
		// index is out of range.
		TPSpriteData2[] tot = null;
		if(spriteDataIndexes==null){
			return tot;
		}
		tot = new TPSpriteData2[spriteDataIndexes.Length];
		for(int i=0;i<spriteDataIndexes.Length;i++){
			if(spriteDataIndexes[i]<0 || spriteDataIndexes[i]>=spriteData.Count){
				tot[i] = null;
			}else{
				tot[i] = (TPSpriteData2)spriteData[spriteDataIndexes[i]];
			}
		}
		return tot;
	}

	// 获得一个动画集
	public TPSpriteAnimSet GetAnimSet(int idx){
		// Null for an out-of-range index or a slot InitAnimSet left empty.
		TPSpriteAnimSet anim = null;

		if(AnimSetsArray!=null && idx>=0 && idx<AnimSetsArray.Length){
			anim = AnimSetsArray[idx];
		}

		return anim;
	}

	public TPSpriteAnimSet GetAnimSet(string animName){
		if(animName==null || animName.Length <= 0){
			return null;
		}
		return (TPSpriteAnimSet)AnimSets[animName];
	}

	/// <summary>
	/// Tries the index first unless it is negative, then falls back to the name; both lookups go
	/// through TPBase2.SpriteManager2 rather than this instance.
	/// </summary>
	public TPSpriteAnimSet GetAnimSetIndexOrName(int idx,string animName){
		TPSpriteAnimSet anim = null;
		if(idx>=0){
			anim = TPBase2.SpriteManager2.GetAnimSet(idx);
		}
		if(anim==null){
			anim = TPBase2.SpriteManager2.GetAnimSet(animName);
		}
		return anim;
	}

	// 得到一个显示对象
	public TPSpriteCell2 NewCell(int dataIdx){
		return NewCell(dataIdx,null);
	}
	/// <summary>
	/// Default color is mid grey at half alpha. An invalid index still returns a cell, but one that
	/// is not ready and has no mesh slot.
	/// </summary>
	public TPSpriteCell2 NewCell(int dataIdx, Transform client){
		TPSpriteCell2 cell = null;
		AddSprite(ref cell,dataIdx,new Color(0.5f,0.5f,0.5f,0.5f),client);
		return cell;
	}

	public TPSpriteCell2 NewCellAnimSet(int animIdx){
		return NewCellAnimSet(animIdx,null);
	}
	/// <summary>
	/// A missing set or one without a default animation still yields a cell that is not ready.
	/// </summary>
	public TPSpriteCell2 NewCellAnimSet(int animIdx, Transform client){
		TPSpriteAnimSet animset = GetAnimSet(animIdx);
		TPSpriteCell2 cell = null;
		AddSpriteAnimSet(ref cell,animset,new Color(0.5f,0.5f,0.5f,0.5f),client);
		return cell;
	}

	public TPSpriteCell2 NewCellAnimSet(string animSetName){
		return NewCellAnimSet(animSetName,null);
	}
	public TPSpriteCell2 NewCellAnimSet(string animSetName, Transform client){
		TPSpriteAnimSet animset = GetAnimSet(animSetName);
		TPSpriteCell2 cell = null;
		AddSpriteAnimSet(ref cell,animset,new Color(0.5f,0.5f,0.5f,0.5f),client);
		return cell;
	}


	/// <summary>
	/// The cell must not be null; it is dereferenced directly.
	/// </summary>
	public void SetCellAnimSet(TPSpriteCell2 cell, int animIdx){
		TPSpriteAnimSet animset = GetAnimSet(animIdx);
		cell.SetAnimSet(animset);
	}

	public void SetCellAnimSet(TPSpriteCell2 cell, string animSetName){
		TPSpriteAnimSet animset = GetAnimSet(animSetName);
		cell.SetAnimSet(animset);
	}

	// 初始化一个改变量为动画集
	public void AddSpriteAnimSet(ref TPSpriteCell2 cell,TPSpriteAnimSet animSet, Color InitColor,Transform client){
		// The first frame of the default animation becomes the cell's starting image before the
		// set is attached.
		if(animSet == null || animSet.defaultAnim==null){
			AddSprite(ref cell,(TPSpriteData2)null,InitColor,client);
			return;
		}
		AddSprite(ref cell,animSet.defaultAnim.Frames[0],InitColor,client);
		cell.SetAnimSet(animSet);
	}

	// 初始化一个改变量
	public void AddSprite(ref TPSpriteCell2 cell,int spriteDataIdx, Color InitColor,Transform client){
		// An out-of-range index falls through to the null-data overload, which only creates or
		// attaches the cell.
		if(spriteDataIdx<0 || spriteDataIdx>=spriteData.Count){
			AddSprite(ref cell,(TPSpriteData2)null,InitColor,client);
			return;
		}
		AddSprite(ref cell,(TPSpriteData2)spriteData[spriteDataIdx],InitColor,client);
	}
	public void AddSprite(ref TPSpriteCell2 cell,TPSpriteData2 data, Color InitColor,Transform client){
		// A null result means the cell was already ready or the data was invalid, and in both
		// cases no array data is written.
		MaterialData md = InitSprite(ref cell,data,ref InitColor);
		
		if(md!=null){
			InitSpriteCellUseData(cell,data,md,InitColor,client);
		}
	}

	// 初始化一个改变量的uv、verts、color
	protected MaterialData InitSprite(ref TPSpriteCell2 cell, TPSpriteData2 data, ref Color InitColor){
		MaterialData md = null;

		// An already ready cell is returned untouched, so calling AddSprite on it again does not
		// reinitialize it.
		if(cell != null && cell.bReady){
			return md;
		}

		// Invalid data or a missing materials array still gives the caller a cell bound to this
		// manager, but without slots.
		if(data == null || materials == null || data.materialsIdx<0 || data.materialsIdx>=materials.Length){
			if(cell == null){
				cell = new TPSpriteCell2(this);
			} else {
				cell.manager = this;
			}
			return md;
		}

		// ResizeMeshResource runs after Pop so it sees the pool size once this slot has been
		// taken.
		int idx = freeCellResource.Pop();

		md = MaterialDatas[data.materialsIdx];

		// 创建mesh数组
		ResizeMeshResource();

		// 不缓存material的话
		// 用哪个创建 否则用已有的
		if(!md.bUsed){
			usedMaterial.Add(materials[data.materialsIdx]);
			usedMaterialData.Add(md);
			md.bUsed = bAllChanged = bUsedMaterialChanged = true;
		}
		
		// mesh中索引信息
		int triIdx = md.NewTriangleResource(bKeepMaterials);

		if(cell == null){
			cell = new TPSpriteCell2(this);
		}
		
		cell.manager = this;
		cell.SetSpriteIndex(idx,md.materialsIdx,triIdx);

		usedSpriteCells.Add(cell);
		
		cell.bReady = true;
		return md;
	}

	public void SetFlipSpriteCell(TPSpriteCell2 cell, TPSpriteCellFlip2 flip){
		if(cell == null){
			return;
		}
		cell.curFlip = flip;
	}

	// 设置翻转
	public void FlipSpriteCell(TPSpriteCell2 cell, TPSpriteCellFlip2 flip){
		if(cell == null){
			return;
		}
		// XOR toggles the given flip bits, so applying the same flip twice restores the previous
		// value.
		cell.curFlip ^= flip;
	}

	public void ChangeSpriteCellUV(TPSpriteCell2 cell, TPSpriteData2 data){
		if(cell==null || !cell.bReady || data==null){
			return ;
		}
		// The base quad is reshaped only when the aspect differs; its new positions reach the mesh
		// in the next LateUpdate pass.
		if(cell.fromData != data){
			// 改变顶点相关
			if(cell.fromData.UVSize != data.UVSize){
				AdjustVerticeWithUVSizeRate(cell.originalVertices,originalVertices,data.UVSize);
				cell.AdjustOrigianlVerticesAlign();
			}

			cell.fromData = data;
		}
		UpdateSpriteCellUV(cell.UVsIdx,cell.curFlip,data);
	}

	// 更新mesh
	// 采用延期刷新的 方式实现合并一帧没有完成的改变
	public virtual void LateUpdate () {
		// 世界空间 所有SpriteCell刷新
		UpdateUsedSpriteCellsAll();

		if(bUsedMaterialChanged){
			bUsedMaterialChanged = false;

			// when material changed 
			// just rebuild the renderer
			BuildMeshRenderComponent();
		}

		// 如果相关的mesh数据有改变 全数据重新写入mesh
		if(bAllChanged){
			
			// Flags are cleared before the null check, so a manager with no slots returns without
			// touching the mesh.
			bAllChanged = bUVsChanged = bColorsChanged = bVerticesChanged = false;
			
			if(Vertices == null){
				return;
			}
			
			// mesh数据
			mesh.Clear();
			mesh.vertices = Vertices;
			mesh.colors = Colors;
			mesh.uv = UVs;
			// Submesh count and renderer materials both come from the parallel lists, so submesh i
			// draws with usedMaterial[i].
			mesh.subMeshCount = usedMaterialData.Count;
			meshRenderer.materials = (Material[])usedMaterial.ToArray(typeof(Material));
			MaterialData md;
			for(int i=0;i<usedMaterialData.Count;i++){
				md = (MaterialData)usedMaterialData[i];
				mesh.SetTriangles(md.Triangles,i);
			}
			return;
		}

		// 顶点变化
		if(bVerticesChanged){
			bVerticesChanged = false;
			mesh.vertices = Vertices;
		}
		// Raised when the number of cell slots changes, so the bounds follow the resized vertex
		// data.
		if(bVerticesCountChanged){
			bVerticesCountChanged = false;

			// 解决可能的出视界问题
			mesh.RecalculateBounds();
		}

		// 颜色
		if(bColorsChanged){
			bColorsChanged = false;
			mesh.colors = Colors;
		}
		// UV改变
		if(bUVsChanged){
			bUVsChanged = false;
			
			// uv设置
			mesh.uv = UVs;
		}
	}
}
