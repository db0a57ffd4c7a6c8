/*
 * Drives a road car whose behaviour comes from MoveMode. It waits one frame, then stays still, may
 * skip moving, or waits until the player is within 8 units below it before launching. Turn modes
 * accelerate and spin the sprite 135 degrees. Slow-chase launches at speed 5 and may swerve toward
 * the player. Reverse just accelerates for five seconds. Start and ReuseReset both go through
 * NewStartSetting, which also attaches a blinking hit icon while rage is released.
 */
using System.Collections;
using UnityEngine;
public class DodgeCar : ObstacleCarBase
{
    const float startSpeedPlyerYDist = 8.0f;

    public const PIXELOUTRUN.OBSTACLE_TYPE TypeBase = PIXELOUTRUN.OBSTACLE_TYPE.DODGE_CAR_0;
    public const int MaxCarType = 3;

    public enum MODE
    {
        STOP = 0,
        MAX_SPEED,
        TURN_LEFT_90,
        TURN_RIGHT_90,
        SLOW_FORWARD_CHASE,
        REVERSE,
    }

    /// <summary>
    /// Thread_Move reads this once after its first frame, so changing it later does not affect the
    /// current run.
    /// </summary>
    public MODE MoveMode = MODE.STOP;

    void NewStartSetting()
    {
        
        if (PO.Title.bReleaseRage)
        {
            HitIcon p = TPUnity.New(PO.Title.HitIconPrefab);
            p.SetTarget(this);
        }
        NewThread(Thread_Move);
    }

    public override void ReuseReset(object data)
    {
        base.ReuseReset(data);

        thisCollider2D.isTrigger = false;
        thisRigidbody2D.velocity = Vector2.zero;
        thisRigidbody2D.angularVelocity = 0.0f;
        NewStartSetting();
    }


    IEnumerator Thread_Move(TPCode t)
    {
        yield return null; // OutCamera Adjust, change speed after one frame

        switch (MoveMode)
        {
            case MODE.STOP:
                yield break;
            case MODE.TURN_LEFT_90:
            case MODE.TURN_RIGHT_90:
                // About 15 in 100 turning cars never move; the rest fall through to the launch
                // wait.
                if (TPMath.RandomInt(100) < 15)
                    yield break;
                break;
        }

        
        //Move Start
        if (MoveMode == MODE.SLOW_FORWARD_CHASE)
        {
            while (t.bExecute)
            {
                // A positive gap means the car is above the player. Example: car at y 30 and
                // player at y 23 gives 7, within 8, so it launches.
                if (GetRealPosY() - PO.Player.GetRealPosY() <= startSpeedPlyerYDist)
                {
                    SetStartSpeed(5.0f);
                    break;
                }
                yield return null;
            }
        }
        else
        {
            while (t.bExecute)
            {
                if (GetRealPosY() - PO.Player.GetRealPosY() <= startSpeedPlyerYDist)
                {
                    // Half the time a random 0.05–0.15 s delay staggers the launch.
                    if (TPMath.RandomInt(100) < 50)
                        yield return t.Idle(TPMath.RandomFloat(0.05f, 0.15f));
                    SetStartSpeed();
                    break;
                }
                yield return null;
            }
        }
        
        
        switch (MoveMode)
        {   
            case MODE.TURN_LEFT_90:
                StartAcc();
                // ReplaceTurn stores this coroutine as tTurn. That stops any running Thread_Turn,
                // and while it holds, StartTurn from a later collision does nothing.
                ReplaceTurn(t);
                yield return t.SprRotate(135.0f, TPMath.RandomFloat(0.5f, 0.9f));
                break;
            case MODE.TURN_RIGHT_90:
                StartAcc();
                ReplaceTurn(t);
                yield return t.SprRotate(-135.0f, TPMath.RandomFloat(0.5f, 0.9f));
                break;

            case MODE.SLOW_FORWARD_CHASE:
                yield return t.Idle(TPMath.RandomFloat(0.1f, 0.7f));
                // 30 in 100 slow chasers swerve: two 60-degree steps whose sign depends on which
                // side of the player the car is on, then an aim at the player, each step lasting
                // ti.
                if (TPMath.RandomInt(100) < 30)
                {
                    float ti = TPMath.RandomFloat(0.25f, 0.45f);
                    StartAcc();
                    ReplaceTurn(t);
                    
                    if (GetRealPosX() >= PO.Player.GetRealPosX())
                    {
                        yield return t.SprRotate(60.0f, ti);
                        yield return t.SprRotate(60.0f, ti);
                        yield return t.ZEulerAim(PO.Player, 90.0f, -90.0f, ti);
                    }
                    else
                    {
                        yield return t.SprRotate(-60.0f, ti);
                        yield return t.SprRotate(-60.0f, ti);
                        yield return t.ZEulerAim(PO.Player, 90.0f, -90.0f, ti);
                    }   
                }
                // Cruise time for slow chasers, whether or not they swerved.
                yield return t.Idle(8.0f);
                break;
            case MODE.REVERSE:
                StartAcc();
                yield return t.Idle(5.0f);
                break;
                
        }
        
        
        yield return t.Idle(1.0f);
        // Stops whichever coroutine holds tTurn: this one after ReplaceTurn, or a Thread_Turn
        // started by a layer-13 collision.
        StopTurn();
        
        
    }
    
    void Start()
    {
        NewStartSetting();
    }
}
