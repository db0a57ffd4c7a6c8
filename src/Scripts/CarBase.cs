/*
 * Pushes the car forward along its facing each frame, resists sideways sliding, caps its speed,
 * and uses the result to drive the tire trails and the engine pitch. UpdateSpeed measures the
 * angle between the velocity and the facing, turns the trails on at or above DriftAngle, then
 * passes the speed on to EngineSoundPitch. EngineSoundPitch uses a lower pitch curve while the
 * trails emit.
 */
using UnityEngine;

public class CarBase : TPSpriteMeta
{
	public bool bPauseAcc;
	public float MaxSpeed;
	public float AccForce;
	public float DriftAngle;
	public float AngleToDec;
	public CarTrails Trails;
	public AudioSource EngineSound;
	
	private TPQueueSmooth pitchSmooth = new TPQueueSmooth(40, 0.010F, 0.001F, 0.050F);
	
	public void StopEngineSound()
	{
		if (EngineSound != null)
		{
			EngineSound.Stop();
			// The smoothing history is reset, so a later engine sound does not start from this
			// one's pitch.
			pitchSmooth.Clear();
			TPBase.SoundObject.RecycleAudio(EngineSound);
			// With the field null, later pitch calls return early and this block runs only once.
			EngineSound = null;
		}
	}
	
	public void EngineSoundPitch(float curSpeed)
	{
		if (EngineSound == null) return;
		if (MaxSpeed == 0) return;
		float pitch;
		if (Trails.bEmit)
		{
			// While drifting: speed 10 of MaxSpeed 10 gives 10/10 - 0.35 = 0.65.
			pitch = (curSpeed) / MaxSpeed - 0.35F;
		}
		else
		{
			// While gripping, the same speed gives 10*1.5/10 + 0.5 = 2.0.
			pitch = (curSpeed) * 1.5F / MaxSpeed + 0.5F;
		}
		pitchSmooth.QueueSmoothFix(ref pitch, Time.deltaTime);
		EngineSound.pitch = pitch;
	}
	
	public void UpdateSpeed()
	{
		if (bPauseAcc) return;
		Vector2 carUp = (Vector2)GetRealUp();
		Vector2 vel = this.thisRigidbody2D.velocity;
		float r;
		Vector2 drift;
		float M = vel.magnitude;
		// A car at rest takes its facing as its direction, so the angle is 0 and no drift force is
		// applied.
		if (TPMath.FloatIsZero(M))
		{
			vel = carUp;
		}
		else
		{
			vel.x /= M;
			vel.y /= M;
		}
		r = Vector2.Angle(vel, carUp);
		// The force points against the direction of motion and grows with the angle; for example r
		// = 30 and AngleToDec = 0.1 give a force of 3 backwards.
		drift = (-(r) * AngleToDec * vel);
		
		if (r >= this.DriftAngle)
		{
			Trails.bEmit = true;
		}
		else
		{
			Trails.bEmit = false;
		}
		drift += (carUp * this.AccForce);
		this.thisRigidbody2D.AddForce(drift);
		
		// M is the speed before this frame's force. Above the cap, the velocity is replaced by the
		// facing times MaxSpeed, which also drops any sideways part.
		if (M > this.MaxSpeed) this.thisRigidbody2D.velocity = carUp * this.MaxSpeed;
		
		EngineSoundPitch(M);
	}
}
