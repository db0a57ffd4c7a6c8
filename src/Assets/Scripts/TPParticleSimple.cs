/*
 * A plain MonoBehaviour that puts its own ParticleSystem on an optional sorting layer at Start. In
 * Update, it destroys the particle object and itself once the system is gone or no longer alive.
 */
using UnityEngine;

public class TPParticleSimple : MonoBehaviour
{
	public ParticleSystem thisParticle;
	public string sortingLayerName;
	public bool bCheckChildren = true;
	private void Start()
	{
		this.thisParticle = base.particleSystem;
		if (string.IsNullOrEmpty(this.sortingLayerName))
		{
			return;
		}
		// Only this object's renderer is changed; child systems keep their layers.
		base.particleSystem.renderer.sortingLayerName = this.sortingLayerName;
	}
	public void DieAll()
	{
		if (this.thisParticle != null)
		{
			UnityEngine.Object.Destroy(this.thisParticle.gameObject);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}
	private void Update()
	{
		if (this.thisParticle == null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else if (!this.thisParticle.IsAlive(this.bCheckChildren))
		{
			UnityEngine.Object.Destroy(this.thisParticle.gameObject);
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
