/*
 * Draws tire marks and smoke for a car, and plays skid sounds while bEmit is set. Update emits one
 * particle per trail system each frame the flag is on, turned to match the car's velocity. A
 * coroutine started by StartTireSoundThread plays a randomly pitched sound every 0.1–0.3 s while
 * the flag holds. Awake stops every system so that particles come only from EmitOnce. Clear, also
 * run on disable, ends the coroutines and stops and empties all systems.
 */
using System.Collections;
using UnityEngine;

public class CarTrails : TPObject
{
	public float lifeTime;
	public float size;
	public Color trailColor;
	public ParticleSystem[] Trails;
	public ParticleSystem Smoke;
	public string sortingLayerName;
	public Rigidbody2D Car;
	public bool bEmit;
	
	/// <summary>
	/// One particle value is reused for every emit; only its fields are overwritten.
	/// </summary>
	private ParticleSystem.Particle oneParticle = new ParticleSystem.Particle();

    private void OnDisable()
    {
        this.Clear();
    }

	#region Sound
	IEnumerator Thread_TireSound(TPCode t)
	{
		float delay;
		while (t.bExecute)
		{
			// The random gap keeps the skid sound from repeating on a fixed beat.
			delay = TPMath.RandomFloat(0.1F, 0.3F);
			yield return t.Idle(delay);
			
			if (bEmit)
			{
				AudioSource TireSound = TPBase.SoundObject.PlayOneVolume(11, 0.4F);
				TireSound.pitch = TPMath.RandomFloat(1.2F, 3);
			}
		}
	}
	public void StartTireSoundThread()
	{
		NewThread(Thread_TireSound);
	}
	#endregion
	
	public void Clear()
	{
        // This ends the tire sound coroutine too, so StartTireSoundThread must be called again to
        // restart it.
        this.EndThreadAll();
		if (Smoke != null)
		{
			Smoke.Stop();
			Smoke.Clear();
		}
		foreach (ParticleSystem pt in Trails)
		{
			if (pt == null) continue;
			pt.Stop();
			pt.Clear();
		}
	}
	
	private void EmitOnce()
	{
		// Nothing is emitted while the time scale is anything other than 1, for example when
		// paused or slowed.
		if (Time.timeScale != 1) return;
		float velAngle;
		float life = this.lifeTime;
		
		this.oneParticle.startLifetime = life;
		this.oneParticle.lifetime = life;
		this.oneParticle.color = (Color32)this.trailColor;
		this.oneParticle.size = this.size;
		// The particle is rotated from the negated angle of the car's velocity, minus 90.
		velAngle = -TPMath.GetAngle2D(this.Car.velocity) - 90;
		foreach (ParticleSystem pt in this.Trails)
		{
			if (pt == null) continue;
			oneParticle.position = pt.transform.position;
			oneParticle.rotation = velAngle;
			pt.Emit(oneParticle);
		}
		// Smoke is emitted on about half of the emitting frames.
		if (this.Smoke != null && TPMath.RandomInt(100) < 50)
		{
			this.Smoke.Emit(1);
		}
	}
	
    public override void TPObjectAwake()
    {
		if (Smoke != null) Smoke.Stop();
		foreach (ParticleSystem pt in Trails)
		{
			if (pt == null) continue;
			if (!string.IsNullOrEmpty(sortingLayerName))
			{
				pt.renderer.sortingLayerName = sortingLayerName;
			}
			pt.Stop();
		}
    }
	
	// Update is called once per frame
	private void Update ()
	{
		if (bEmit)
		{
			EmitOnce();
		}
	}
}
