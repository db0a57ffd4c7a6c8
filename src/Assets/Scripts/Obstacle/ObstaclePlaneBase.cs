/*
 * Physics driving for plane obstacles, like the car version but with no turning, trails or stop
 * check. SetStartSpeed launches along the sprite's up axis and starts a looping engine sound
 * chosen by type. StartAcc runs a coroutine that calls UpdateSpeed every frame. tSpeed tracks that
 * coroutine, so it starts only once and StopAcc can end it. BeforeRecycle ends coroutines,
 * releases sounds and resets drag for pooled reuse.
 */
using System.Collections;
using UnityEngine;
public class ObstaclePlaneBase : CriticalObstacle
{
    public float MaxSpeed;
    public float StartSpeed;
    public float AccForce;
    public float AngleToDec;
    public float AnglePerSec;
    
    protected TPCode tSpeed;

    public AudioSource EngineSound;
    
    public virtual void StopOtherSound() { }

    public override void BeforeRecycle()
    {
        base.BeforeRecycle();
        EndThreadAll();
        StopEngineSound();
        StopOtherSound();

        thisRigidbody2D.angularDrag = 0.0f;
        thisRigidbody2D.drag = 0.0f;
        StopAcc();
    }
    
    IEnumerator Thread_Speed(TPCode t)
    {
        while (t.bExecute)
        {
            UpdateSpeed();
            yield return null;
        }
    }

    public void StopEngineSound()
    {
        if (EngineSound != null)
        {
            TPBase.SoundObject.StopAndRecycle(EngineSound);
            EngineSound = null;
        }
    }

    public void EngineSoundPitch(float curSpeed)
    {
        if (EngineSound == null)
            return;
        if (MaxSpeed == 0f)
            return;
        // Pitch is three times the speed ratio. Example: speed 4 with MaxSpeed 12 gives pitch 1.0.
        // A zero MaxSpeed is skipped.
        EngineSound.pitch = curSpeed * 3f / MaxSpeed;
    }

    public void ForceBreak()
    {
        EndThreadAll();
        StopAcc();
        // No coroutine watches for the stop; drag alone slows the plane.
        thisRigidbody2D.angularDrag = 1.0f;
        thisRigidbody2D.drag = 2.0f;
    }
    public void StopAcc()
    {
        StopEngineSound();
        StopOtherSound();
        if (tSpeed != null)
        {
            tSpeed.bExecute = false;
            tSpeed = null;
        }
    }
    public void SetStartSpeed()
    {
        thisRigidbody2D.velocity = StartSpeed * GetRealUp();
        // Only the fighter and 747 types get an engine sound. Other types launch silently, and the
        // pitch call then returns early.
        switch (type)
        {
            case PIXELOUTRUN.OBSTACLE_TYPE.AIR_FIGHTER:
                EngineSound = TPBase.SoundObject.PlayOne(14,true);
                break;
            case PIXELOUTRUN.OBSTACLE_TYPE.AIR_LINE_747:
                EngineSound = TPBase.SoundObject.PlayOne(16,true);
                break;
        }
        EngineSoundPitch(StartSpeed);
    }
 
    public void StartAcc()
    {
        if (tSpeed != null)
            return;
        NewThread(Thread_Speed, ref tSpeed);
    }

    public void UpdateSpeed()
    {
        Vector2 thisUp = GetRealUp();
        Vector2 curVelocity = thisRigidbody2D.velocity;
        Vector2 force;

        //Generate Speed Direction
        float curSpeed = curVelocity.magnitude;
        if (TPMath.FloatIsZero(curSpeed))
        {
            curVelocity = thisUp;
        }
        else
        {
            curVelocity.x /= curSpeed;
            curVelocity.y /= curSpeed;
        }

        float vBetweenAngle = Vector2.Angle(curVelocity, thisUp);

        //AngleToDec
        force = -vBetweenAngle * AngleToDec * curVelocity;

        //apply force
        force += thisUp * AccForce;
        thisRigidbody2D.AddForce(force);

        //Stop Acc add speed
        if (curSpeed > MaxSpeed)
            thisRigidbody2D.velocity = thisUp * MaxSpeed;

        EngineSoundPitch(curSpeed);
    }
}
