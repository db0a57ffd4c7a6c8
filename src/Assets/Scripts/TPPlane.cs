/*
 * Builds a one-unit quad lying flat in the local XZ plane at Awake, textures it with a material
 * and a UV sub-rectangle, and tints it either through the material color or through per-vertex
 * colors, depending on bUseMaterialColor. Awake does its work once per object, and
 * UpdateMaterialAndUV re-applies the material and UV rectangle after the public fields change.
 */
using UnityEngine;

public class TPPlane : TPObjectSuper
{
	public Material material;
	public bool bUseMaterialColor;
	public Vector2 LeftDownUV = new Vector2(0f, 0f);
	public Vector2 RightUpUV = new Vector2(1f, 1f);
	public Color initColor = Color.white;
	
	protected MeshFilter meshFilter;
	protected MeshRenderer meshRenderer;
	protected Mesh mesh;
	
	public void Awake()
	{
		if (_bInitialized)
		{
			return;
		}
		_bInitialized = true;
		thisTransform = transform;

	
		// Corner order matches the vertices below: (-x,-z) gets LeftDownUV, (-x,+z) the top-left,
		// (+x,-z) the bottom-right and (+x,+z) RightUpUV.
		Vector2[] uv = new Vector2[4] { LeftDownUV, 
										new Vector2(LeftDownUV.x, RightUpUV.y), 
										new Vector2(RightUpUV.x, LeftDownUV.y), 
										RightUpUV };
		
		Accessory = GetAccessory(this);
		Accessory.SpriteMode = TPSpriteMode.PLANE;
		
		meshFilter = gameObject.AddComponent<MeshFilter>();
		meshRenderer = gameObject.AddComponent<MeshRenderer>();
		SetMaterial(material);
		meshRenderer.receiveShadows = false;
		meshRenderer.castShadows = false;
		
		mesh = meshFilter.mesh;
		// Vertices are assigned before colors, UVs and triangles because Unity checks those arrays
		// against the vertex count.
		mesh.vertices = new Vector3[4] { new Vector3(-0.5f, 0, -0.5f), 
										new Vector3(-0.5f, 0, 0.5f), 
										new Vector3(0.5f, 0, -0.5f), 
										new Vector3(0.5f, 0, 0.5f) };
		
		SyncToRealPos();
		SyncToRealRotate();
		SyncToRealScale();
		
		if (bUseMaterialColor)
		{
			UpdateColorFromMaterial();
		}
		else
		{
			Accessory._UpdateVariableColorFrom(initColor);
			SetSpriteColor(initColor);
		}
	
		mesh.uv = uv;
		mesh.triangles = new int[6] { 0, 1, 2, 2, 1, 3 };

		
		TPObjectAwake();
	}
	
	private void UpdateColorFromMaterial()
	{
		if (material != null)
		{			
			Accessory._UpdateVariableColorFrom(material.color);
			SetSpriteColor(material.color);
		}
	}
	
	public override void SetSpriteColor(Color c)
	{
		// With bUseMaterialColor the tint goes to the renderer's material; otherwise it is written
		// as four equal vertex colors.
		if (bUseMaterialColor)
		{
			meshRenderer.renderer.material.color = c;
		}	
		else
		{
			mesh.colors = new Color[4] { c, c, c, c };
		}
	}

	public override void SetMaterial(Material newMaterial)
	{
		meshRenderer.renderer.material = material = newMaterial;
	}
	
	public void UpdateMaterial()
	{
		SetMaterial(material);
	}
	
	public void UpdateMaterialAndUV()
	{
		Vector2[] uv = new Vector2[4] { LeftDownUV, 
										new Vector2(LeftDownUV.x, RightUpUV.y), 
										new Vector2(RightUpUV.x, LeftDownUV.y), 
										RightUpUV };		
		SetMaterial(material);
		mesh.uv = uv;
	}
}
