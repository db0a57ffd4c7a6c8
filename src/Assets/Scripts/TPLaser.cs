/*
 * Draws a laser as a four-vertex quad mesh with a tint and a UV rectangle. Awake creates the mesh
 * components and buffers. Each LateUpdate then refreshes camera data and lets the accessory
 * rewrite Vertices from laserWidth and laserLength before the mesh gets them again. BeforeRecycle
 * tells the camera data to stop updating this object.
 */
using UnityEngine;

public class TPLaser : TPObjectSuper
{
	public Material material;
	public Color initColor = Color.white;
	public Vector2 LeftDownUV = new Vector2(0f, 0f);
	public Vector2 RightUpUV = new Vector2(1f, 1f);
	public float laserWidth = 1f;
	public float laserLength = 1f;
	public Camera viewCamera;
	protected TPSpriteCamera CameraData;
	protected MeshFilter meshFilter;
	protected MeshRenderer meshRenderer;
	protected Mesh mesh;
	protected Vector3[] Vertices;
	public void Awake()
	{
		if (this._bInitialized)
		{
			return;
		}
		this._bInitialized = true;
		this.thisTransform = base.transform;
		this.Accessory = TPObjectSuper.GetAccessory(this);
		this.Accessory.SpriteMode = TPSpriteMode.LASER;
		this.meshFilter = (MeshFilter)base.gameObject.AddComponent("MeshFilter");
		this.meshRenderer = (MeshRenderer)base.gameObject.AddComponent("MeshRenderer");
		this.meshRenderer.receiveShadows = false;
		this.meshRenderer.castShadows = false;
		this.mesh = this.meshFilter.mesh;
		// Vertex order is right-bottom, right-top, left-bottom, left-top; the triangle, color and
		// UV arrays all index into it.
		this.Vertices = new Vector3[]
		{
			new Vector3(0.5f, -0.5f, 0f),
			new Vector3(0.5f, 0.5f, 0f),
			new Vector3(-0.5f, -0.5f, 0f),
			new Vector3(-0.5f, 0.5f, 0f)
		};
		this.mesh.vertices = this.Vertices;
		// The mesh must exist before this, because SetSpriteColor writes straight into
		// mesh.colors.
		this.Accessory._UpdateVariableColorFrom(this.initColor);
		this.SetSpriteColor(this.initColor);
		// The two triangles share the edge between vertices 1 and 2, which makes one quad.
		this.mesh.triangles = new int[]
		{
			0,
			1,
			2,
			2,
			1,
			3
		};
		this.UpdateMaterialAndUV();
		this.TPObjectAwake();
	}
	public override void SetSpriteColor(Color c)
	{
		// Exactly one color per vertex, to match the four-vertex mesh.
		this.mesh.colors = new Color[]
		{
			c,
			c,
			c,
			c
		};
	}
	public override void BeforeRecycle()
	{
		if (this.CameraData != null)
		{
			this.CameraData.AbortUpdate(base.gameObject);
		}
	}
	public void UpdateMaterialAndUV()
	{
		// UVs pair by index with Vertices, so vertex 0 gets LeftDownUV and vertex 3 gets
		// RightUpUV.
		Vector2[] uv = new Vector2[]
		{
			this.LeftDownUV,
			new Vector2(this.LeftDownUV.x, this.RightUpUV.y),
			new Vector2(this.RightUpUV.x, this.LeftDownUV.y),
			this.RightUpUV
		};
		this.meshRenderer.renderer.material = this.material;
		this.mesh.uv = uv;
	}
	private void LateUpdate()
	{
		// Falls back to the main camera; with no camera at all, the laser is left unchanged this
		// frame.
		if (this.viewCamera == null)
		{
			if (Camera.main == null)
			{
				return;
			}
			this.viewCamera = Camera.main;
		}
		if (this.CameraData == null)
		{
			// Camera data is created once, and after that the object returned by Update replaces
			// the old one.
			this.CameraData = TPSpriteCamera.NewData(this.viewCamera, base.gameObject);
		}
		else
		{
			this.CameraData = this.CameraData.Update(this.viewCamera, base.gameObject);
		}
		this.Accessory._UpdatLaserRotationVertices(this.CameraData, ref this.Vertices, this.laserWidth, this.laserLength);
		this.mesh.vertices = this.Vertices;
	}
}
