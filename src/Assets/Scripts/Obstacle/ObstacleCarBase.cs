/*
 * Physics driving for ground cars. SetStartSpeed launches along the sprite's up axis and starts
 * the engine loop. StartAcc runs a per-frame coroutine that pushes forward and brakes sideways
 * drift, and StartTurn runs a single random 45-degree swerve. tSpeed and tTurn track these
 * coroutines, so each runs at most once and can be stopped by clearing its bExecute. A layer-10
 * hit brakes hard, and a layer-13 hit starts acceleration and a swerve. BeforeRecycle ends
 * coroutines, releases sounds and zeroes drag so a pooled car starts from rest.
 */
using System.Collections;
using UnityEngine;
public class ObstacleCarBase : CriticalObstacle
{
    /// <summary>
    /// MaxSpeed caps speed in UpdateSpeed. AccForce is the forward push each frame, and AngleToDec
    /// scales the drift brake. DriftAngle is the angle in degrees from which trails emit.
    /// AnglePerSec is passed by subclasses to ZEulerAim.
    /// </summary>
    public float MaxSpeed;
    public float StartSpeed;
    public float AccForce;
    public float DriftAngle;
    public float AngleToDec;
    public float AnglePerSec;
    public CarTrails Trails;
    
    /// <summary>
    /// Handles of the running speed and turn coroutines; null means none is running, which StartAcc
    /// and StartTurn check to avoid duplicates.
    /// </summary>
    TPCode tSpeed;
    TPCode tTurn;

    public AudioSource EngineSound;
    
    public virtual void StopOtherSound(){}
    
    public override void StartSetting()
    {
        base.StartSetting();
    }


    public override void BeforeRecycle()
    {
        base.BeforeRecycle();
        EndThreadAll();
        StopEngineSound();
        StopOtherSound();

        // Drag is reset because ForceBreak and DieRandomDir raise it, and a reused car would
        // otherwise keep slowing.
        thisRigidbody2D.angularDrag = 0.0f;
        thisRigidbody2D.drag = 0.0f;
        StopTrails();
        StopTurn();
        StopAcc();
    }
        
    IEnumerator Thread_StopCheck(TPCode t)
    {
        while(t.bExecute)
        {
            // Trails stop once speed drops under 0.1 (squared magnitude below 0.01), meaning the
            // car has almost halted after ForceBreak.
            if(thisRigidbody2D.velocity.sqrMagnitude < 0.01f)
                StopTrails();
            yield return null;
        }
    }
    
    IEnumerator Thread_Turn(TPCode t)
    {
        // A coin flip picks the swerve sign. One second after the swerve, the coroutine clears
        // tTurn itself so a later collision can start a new one.
        if (TPMath.RandomInt(100) < 50)
        {
            yield return t.SprRotate(45.0f, TPMath.RandomFloat(0.5f, 0.9f));
        }
        else
        {
            yield return t.SprRotate(-45.0f, TPMath.RandomFloat(0.5f, 0.9f));
        }
        yield return t.Idle(1.0f);
        StopTurn();
    }

    IEnumerator Thread_Speed(TPCode t)
    {
        while (t.bExecute)
        {
            UpdateSpeed();
            yield return null;
        }
    }

    void NewDarkSmokeParticle()
    {
        TPParticle p = TPUnity.New(PO.Title.DarkSmokePrefab, GetRealPos());
        p.SetParent(this.gameObject);
    }

    void NewFireParticle()
    {
        FireParticle p = TPUnity.New(PO.Title.FireParticlePrefab, GetRealPos());
        p.SetParent(this.gameObject);
    }
    
    public override void DieOnFire()
    {
        // bDie is set by DieRandomDir, so a second call returns here.
        if(bDie)
        return;
        FireParticle p = TPUnity.New(PO.Title.FireParticlePrefab,GetRealPos());
        p.SetParent(this.gameObject);
        DieRandomDir();
        PO.Title.IncHitCar();
    }
    
    /// <summary>
    /// Wrecks the car: ends its coroutines, replaces the engine with crash sounds, throws glass
    /// along its velocity and turns the collider into a trigger. It then spins the car at 100–400
    /// degrees per second, signed by the x velocity, while drag 0.5 slows it.
    /// </summary>
    public void DieRandomDir()
    {
        EndThreadAll();
        Vector3 rp = GetRealPos();
        StopEngineSound();
        TPBase.SoundObject.PlayOne(2);
        TPBase.SoundObject.PlayOne(20);
        CrackParticle p = TPUnity.New(PO.Title.SmallGlassPrefab,GetRealPos());
        p.ExplodeDir(thisRigidbody2D.velocity);
        TPUnity.InstantiatePrefab(PO.Title.HitSparkPrefab,rp);
        bDie = true;
        thisCollider2D.isTrigger = true;
        EndThreadAll();
        thisRigidbody2D.drag = 0.5f;
        thisRigidbody2D.angularVelocity = (thisRigidbody2D.velocity.x < 0.0f ? -1.0f : 1.0f) * TPMath.RandomFloat(100.0f,400.0f);
    }

    void OnCollisionEnter2D(Collision2D collide)
    {
        
        //test
        if (collide.gameObject.layer == 10)
        {
            // A layer-10 hit on a wrecked car does nothing; otherwise it brakes.
            if (bDie)
                return;
            ForceBreak();
        }else if(collide.gameObject.layer == 13)
        {
            // Layer 13 starts acceleration and a swerve, each only if not already running.
            if(tSpeed == null)
                StartAcc();
            if(tTurn == null)
                StartTurn();
        }
        
    }

    public void StopEngineSound()
    {
        if (EngineSound != null)
        {
            EngineSound.Stop();
            TPBase.SoundObject.RecycleAudio(EngineSound);
            EngineSound = null;
        }
    }

    public void EngineSoundPitch(float curSpeed)
    {
        if (EngineSound == null)
            return;
        // A zero MaxSpeed would divide by zero, so the pitch is left as it is. Example: speed 6
        // with MaxSpeed 12 gives pitch 0.5.
        if (MaxSpeed == 0f)
            return;
        EngineSound.pitch = curSpeed / MaxSpeed;
    }
    
    public void StopTrails()
    {
        Trails.bEmit = false;
        Trails.Clear();
    }
    
    public void ForceBreak()
    {
        // Thread_StopCheck is started after EndThreadAll so it keeps running. Drag 2 and angular
        // drag 1 then bring the car to a coasting stop.
        EndThreadAll(); // pre-stop threads 
        StopAcc();
        NewThread(Thread_StopCheck);
        thisRigidbody2D.angularDrag = 1.0f;
        thisRigidbody2D.drag = 2.0f;
    }

    /// <summary>
    /// Lets a caller's own coroutine take the turn slot: any current turn is stopped first, and a
    /// later StopTurn ends the caller.
    /// </summary>
    public void ReplaceTurn(TPCode t)
    {
        StopTurn();
        tTurn = t;
    }
    
    public void StopTurn()
    {
        if (tTurn != null)
        {
            tTurn.bExecute = false;
            tTurn = null;
        }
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
        SetStartSpeed(StartSpeed);
    }

    public void SetStartSpeed(float customSpeed)
    {
        thisRigidbody2D.velocity =  customSpeed * GetRealUp();
        // Each launch takes a new looping engine source at volume 0.8, and its pitch starts at
        // customSpeed/MaxSpeed.
        EngineSound = TPBase.SoundObject.PlayOneVolume(9,0.8f,true);
        EngineSoundPitch(customSpeed);
        Trails.StartTireSoundThread();
    }

    public void StartTurn()
    {
        if (tTurn != null)
            return;
        NewThread(Thread_Turn, ref tTurn);
    }
    public void StartAcc()
    {
        if (tSpeed != null)
            return;
        NewThread(Thread_Speed, ref tSpeed);
    }

    /// <summary>
    /// Called each frame while accelerating. It normalises the velocity, or uses the facing
    /// direction when stopped, and measures the angle between travel and facing. It then pushes
    /// against travel in proportion to that angle and adds AccForce along facing. Example: 30
    /// degrees of drift with AngleToDec 0.1 and AccForce 5 gives -3 along travel plus 5 along
    /// facing.
    /// </summary>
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

        //driftAngle
        force = -vBetweenAngle * AngleToDec * curVelocity;
        if (vBetweenAngle >= DriftAngle)
            Trails.bEmit = true;
        else
            Trails.bEmit = false;

        //apply force
        force += thisUp * AccForce;
        thisRigidbody2D.AddForce(force);

        //Stop Acc add speed
        if (curSpeed > MaxSpeed)
            thisRigidbody2D.velocity = thisUp * MaxSpeed;

        // Pitch uses the speed measured before this frame's force is applied.
        EngineSoundPitch(curSpeed);
    }
}
