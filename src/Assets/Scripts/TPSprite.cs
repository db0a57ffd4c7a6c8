/*
 * Draws a one-unit quad in the local XY plane with a material and a UV sub-rectangle, tinted
 * through vertex colors, and each LateUpdate asks TPSpriteCamera for camera data that the
 * accessory uses to set the sprite's rotation. The camera falls back to Camera.main, and the data
 * object is created once and afterwards replaced by whatever its Update returns.
 */
using UnityEngine;

public class TPSprite : TPObjectSuper 
{
	public Material material;
	public Camera viewCamera;
	public Vector2 LeftDownUV = new Vector2(0f, 0f);
	public Vector2 RightUpUV = new Vector2(1f, 1f);
	public Color initColor = Color.white;
	
	protected TPSpriteCamera CameraData;
	
	protected MeshFilter meshFilter;
	protected MeshRenderer meshRenderer;
	protected Mesh mesh;
	

	public override void FaceToDir(bool b)
	{
	
	}
		
	public void Awake()
	{
		if (_bInitialized)
		{
			return;
		}
		_bInitialized = true;
		thisTransform = transform;
		
		Accessory = GetAccessory(this);
		Accessory.SpriteMode = TPSpriteMode.SPRITE;
		
		meshFilter = gameObject.AddComponent<MeshFilter>();
		meshRenderer = gameObject.AddComponent<MeshRenderer>();
		meshRenderer.receiveShadows = false;
		meshRenderer.castShadows = false;
		
		mesh = meshFilter.mesh;
		// UVs run mirrored against local X: the +x edge takes LeftDownUV.x and the -x edge takes
		// RightUpUV.x.
		mesh.vertices = new Vector3[4] { new Vector3(0.5f, -0.5f, 0), 
										 new Vector3(0.5f, 0.5f, 0), 
										 new Vector3(-0.5f, -0.5f, 0), 
										 new Vector3(-0.5f, 0.5f, 0) };
		
		Accessory._UpdateVariableColorFrom(initColor);
		SetSpriteColor(initColor);
	
		mesh.triangles = new int[6] { 0, 1, 2, 2, 1, 3 };
		
		UpdateMaterialAndUV();
			
		TPObjectAwake();
	}
	
	public override void SetSpriteColor(Color c)
	{
		mesh.colors = new Color[4] { c, c, c, c };
	}
	
	public override void BeforeRecycle()
	{
		// Stops camera data from updating this GameObject before recycling; nothing happens if
		// LateUpdate never created it.
		if (CameraData != null)
		{
			CameraData.AbortUpdate(this.gameObject);
		}
	}
	
	public void UpdateMaterialAndUV()
	{
		Vector2[] 	uv = new Vector2[4] { LeftDownUV, 
										  new Vector2(LeftDownUV.x, RightUpUV.y), 
										  new Vector2(RightUpUV.x, LeftDownUV.y), 
										  RightUpUV };
		
		
		meshRenderer.renderer.material = material;
		mesh.uv = uv;
	}
	
	void LateUpdate()
	{
		if (viewCamera == null)
		{
			if (Camera.main == null)
			{
				return;
			}
			
			viewCamera = Camera.main;
		}
		
		if (CameraData == null)
		{
			CameraData = TPSpriteCamera.NewData(viewCamera, gameObject);
		}
		else
		{
			CameraData = CameraData.Update(viewCamera, gameObject);
		}
		
		Accessory._UpdatSpriteRotation(CameraData);
	}
}
