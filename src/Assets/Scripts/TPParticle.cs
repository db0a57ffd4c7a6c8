/*
 * Wraps a ParticleSystem as a TPObjectSuper that removes itself with DieAll when the system stops
 * being alive (if bAutoDie) or when it is disabled (if bDieDisable). An optional sorting layer is
 * applied to the system and all of its child systems.
 */
using UnityEngine;

public class TPParticle : TPObjectSuper
{
	public ParticleSystem thisParticle;
	public bool bAutoDie = true;
	public bool bCheckChildren = true;
	public bool bDieDisable;
	public string sortingLayerName;
	public void Awake()
	{
		if (this._bInitialized)
		{
			return;
		}
		this._bInitialized = true;
		this.thisParticle = base.particleSystem;
		this.thisTransform = base.transform;
		this.Accessory = TPObjectSuper.GetAccessory(this);
		this.Accessory.SpriteMode = TPSpriteMode.NOT_SPRITE;
		// With no ParticleSystem the object dies at once, and TPObjectAwake is skipped.
		if (this.thisParticle == null)
		{
			this.DieAll();
			return;
		}
		this.SettingLayerName();
		this.TPObjectAwake();
	}
	private void SettingLayerName()
	{
		if (string.IsNullOrEmpty(this.sortingLayerName))
		{
			return;
		}
		if (this.thisParticle != null)
		{
			ParticleSystem[] componentsInChildren = base.GetComponentsInChildren<ParticleSystem>();
			// Children draw just above the root; a root order of 3 gives children 4.
			// GetComponentsInChildren also returns the root itself, so the check below leaves the
			// root's order unchanged.
			int sortingOrder = this.thisParticle.renderer.sortingOrder + 1;
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				componentsInChildren[i].renderer.sortingLayerName = this.sortingLayerName;
				if (componentsInChildren[i].renderer != this.thisParticle.renderer)
				{
					componentsInChildren[i].renderer.sortingOrder = sortingOrder;
				}
			}
		}
	}
	public void SettingLayerName(string name)
	{
		this.sortingLayerName = name;
		this.SettingLayerName();
	}
	private void OnDisable()
	{
		if (this.bDieDisable)
		{
			this.DieAll();
		}
	}
	private void Update()
	{
		if (!this.bAutoDie)
		{
			return;
		}
		// Whether child systems count toward being alive depends on bCheckChildren.
		if (!this.thisParticle.IsAlive(this.bCheckChildren))
		{
			this.DieAll();
		}
	}
}
