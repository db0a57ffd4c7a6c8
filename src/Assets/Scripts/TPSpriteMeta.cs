/*
 * Wraps a GameObject's SpriteRenderer, Animator, Rigidbody2D and Collider2D, found at Awake, and
 * keeps a facing direction separate from the transform. Tinting, 2D velocity and direction go
 * through these cached components, hit tests map points onto the collider, and MoveToNoCollide
 * moves the object with its physics paused.
 */
using UnityEngine;

public class TPSpriteMeta : TPObjectSuper 
{
	private Vector2 _dir2D;

	public SpriteRenderer thisSpriteRender;
	public Animator thisAnimator;
	public Rigidbody2D thisRigidbody2D;
	public Collider2D thisCollider2D;

	
	public Vector2 dir2D
	{
		get
		{
			return _dir2D;
		}
		set
		{
			// Example: (3,4) becomes (0.6,0.8); a zero vector normalizes to zero and is replaced
			// by Vector2.up.
			_dir2D = value.normalized;
			if (TPMath.FloatIsZero(_dir2D.x) && TPMath.FloatIsZero(_dir2D.y))
			{
				_dir2D = Vector2.up;
			}
		}
	}
	
	public override void FaceToDir(bool b)
	{
	
	}
	
	public virtual void Awake()
	{
		if (_bInitialized)
		{
			return;
		}
		_bInitialized = true;
		thisTransform = transform;
		
		thisSpriteRender = GetComponent<SpriteRenderer>();
		thisAnimator = GetComponent<Animator>();
		
		thisRigidbody2D = rigidbody2D;
		thisCollider2D = collider2D;

		Accessory = GetAccessory(this);
		Accessory.SpriteMode = TPSpriteMode.SPRITE_META;
		_dir2D = thisTransform.up;
		
		TPObjectAwake();
	}
	
	public override void SetSpriteColor(Color c)
	{
		thisSpriteRender.color = c;
	}
	
	public override void Velocity2DUpdate(Vector2 v)
	{
		thisRigidbody2D.velocity = v;
	}
	
	public override Vector2 GetVelocity2D()
	{
		return thisRigidbody2D.velocity;
	}
	
	public override void Dir2DUpdate(Vector2 v)
	{
		// Unlike the dir2D setter, this and Dir2DNormalized store the vector as given, so callers
		// pass a unit vector.
		_dir2D = v;
	}
	
	public override Vector2 GetDir2D()
	{
		return _dir2D;
	}

	public void Dir2DFromRealUp()
	{
		_dir2D = thisTransform.up;
	}

	public void Dir2DFromVelocity2D()
	{
		_dir2D = thisRigidbody2D.velocity.normalized;
	}
	
	public void Dir2DNormalized(Vector2 normalized)
	{
		_dir2D = normalized;
	}
	
	public void SetShaderStencilRefValue(byte refVal)
	{
		if (thisSpriteRender == null)
		{
			return;
		}
		
		// The stencil reference lives in the float shader property _Ref; a missing renderer reads
		// back as 0.
		thisSpriteRender.material.SetFloat("_Ref", (float)refVal);
	}
	
	public byte GetShaderStencilRefValue()
	{
		if (thisSpriteRender == null)
		{
			return 0;
		}
	
		return (byte)thisSpriteRender.material.GetFloat("_Ref");
	}
	
	public bool IsTouch(Vector2 touchPoint)
	{
		if (thisCollider2D == null)
		{
			return false;
		}

		// touchPoint is in screen pixels and is mapped to world space through Camera.main first.
		return thisCollider2D.OverlapPoint(Camera.main.ScreenToWorldPoint(touchPoint));
	}
	
	public bool IsCollided(Vector2 worldPoint)
	{
		if (thisCollider2D == null)
		{
			return false;
		}

		return thisCollider2D.OverlapPoint(worldPoint);
	}
	
	public void MoveToNoCollide(Vector3 pos)
	{
		// disable collider
		bool bColliderEnable = true;
		bool bRigidAwake = false;
		
		if (thisCollider2D != null)
		{
			// The earlier collider and sleep states are saved so they can be restored afterward;
			// the body is woken only if it was awake before.
			bColliderEnable = thisCollider2D.enabled;
			thisCollider2D.enabled = false;
		}
		if (thisRigidbody2D != null)
		{
			bRigidAwake = thisRigidbody2D.IsAwake();
			thisRigidbody2D.Sleep();
		}
		
		// move it
		this.MoveTo(pos);
		
		// enable collider
		if (thisCollider2D != null)
		{
			thisCollider2D.enabled = bColliderEnable;
		}
		if (thisRigidbody2D != null && bRigidAwake)
		{
			thisRigidbody2D.WakeUp();
		}
	}
	
}
