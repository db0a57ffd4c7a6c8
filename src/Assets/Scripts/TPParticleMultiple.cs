/*
 * Destroys a group of particle systems, and this object with them, once every one has finished. At
 * start it can also move this object's own particle renderer to a named sorting layer.
 */
using UnityEngine;

public class TPParticleMultiple : MonoBehaviour
{
	public ParticleSystem[] thisParticles;
	public string sortingLayerName;
	private void Start()
	{
		if (string.IsNullOrEmpty(this.sortingLayerName))
		{
			return;
		}
		base.particleSystem.renderer.sortingLayerName = this.sortingLayerName;
	}
	private void Update()
	{
		if (this.thisParticles == null || this.thisParticles.Length == 0)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else
		{
			for (int i = 0; i < this.thisParticles.Length; i++)
			{
				// One live system keeps the whole group; null or destroyed entries count as
				// finished.
				if (this.thisParticles[i] && this.thisParticles[i].IsAlive())
				{
					return;
				}
			}
			for (int i = 0; i < this.thisParticles.Length; i++)
			{
				if (this.thisParticles[i])
				{
					UnityEngine.Object.Destroy(this.thisParticles[i].gameObject);
				}
			}
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
