/*
 * A rage blade that follows the player for 20 seconds, pulsing in scale and spinning while it
 * loops the rage sound. It destroys any obstacle it touches on the two obstacle layers. Three
 * coroutines started in Start run the pulse, the spin and the lifetime. The blade ends rage and
 * removes itself when its lifetime runs out or when LateUpdate finds the player dead. The looping
 * sound is recycled in Destructor.
 */
using System.Collections;
using UnityEngine;
using static TPBase;

/// <summary>
/// Laser blade.
/// </summary>
[AddComponentMenu("TPScript/Class/LaserBlade")]
public class LaserBlade : TPSpriteMeta
{
	public const float life = 20.0f;

	AudioSource	thisSound = null;

	//////////////////////////////////////////////////////////////
	// override
	public override void Destructor() 
	{
		if(thisSound != null)
		{
			SoundObject.RecycleAudio(thisSound);
			thisSound = null;
		}
	}

	/////////////////////////////////////////////////////////////
	// override
    void OnDisable()
	{
		DieAll();
	}

	IEnumerator Thread_Scale(TPCode t)
	{
		while (t.bExecute)
		{
			// Pulses between 95% and 105% size, 0.1 s per step.
			yield return t.Scale2D(new Vector2(0.95f, 0.95f), 0.1f);
			yield return t.Scale2D(new Vector2(1.05f, 1.05f), 0.1f);
		}
	}
	
	IEnumerator Thread_Rotate(TPCode t)
	{
		while(t.bExecute)
		{
			yield return t.SprRotate(90.0f, 0.15f);
		}
	}
	
	IEnumerator Thread_Life(TPCode t)
	{
		yield return t.Idle(life);
		PO.Title.EndRageRelease();
		DieAll();
	}

	/////////////////////////////////////////////////////////////
	// override
	void OnCollisionEnter2D(Collision2D collide)
	{
		switch(collide.gameObject.layer)
		{
			case 12: // 'OBSTACLE_LAYER'
			case 13: // 'OBSTACLE_LAYER2'
				Obstacle hitObj = collide.gameObject.GetComponent<Obstacle>();
				if(hitObj != null)
				{
					hitObj.DieOnFire();
				}
				break;
		}
	}

	/////////////////////////////////////////////////////////////
	// override
    void Start()
    {		
		NewThread(Thread_Scale);
		NewThread(Thread_Rotate);
		NewThread(Thread_Life);
        thisSound = SoundObject.PlayOne((int)SoundList.ID.SND_RAGE, true);
    }
    
    void LateUpdate()
    {
		if(PO.Player.bDie)
		{
			PO.Title.EndRageRelease();
			DieAll();
		}
		else
		{
            MoveTo(PO.Player.GetRealPos());
        }
    }
}
