/*
 * Police car that waits until it is within 7 units above the player, then launches with a looping
 * siren, slower for the NINJA player type. In 30 of 100 runs it swerves in with two 60-degree
 * steps and an aim at the player. Otherwise it waits until it is 1 unit below the player and
 * steers toward them. If it is still ahead of the player a second later, it brakes while turning
 * toward them. While rage is released, a blinking hit icon is added on start or reuse.
 */
using System.Collections;
using UnityEngine;
public class PoliceCar : ObstacleCarBase
{
    const float chasePlyerYDist = -1.0f;
    const float startSpeedPlyerYDist = 7.0f;

    AudioSource Siren;

    /// <summary>
    /// Layer 10 brakes the car here without checking bDie; other layers are ignored.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collide)
    {
        //test
        if (collide.gameObject.layer == 10)
        {
            ForceBreak();
        }
    }
    /// <summary>
    /// The siren is released along with the engine whenever StopAcc or BeforeRecycle runs, since
    /// both call StopOtherSound.
    /// </summary>
    public override void StopOtherSound()
    {
        if (Siren != null)
        {
            Siren.Stop();
            TPBase.SoundObject.RecycleAudio(Siren);
            Siren = null;
        }
    }

    void NewStartSetting()
    {
        
        if (PO.Title.bReleaseRage)
        {
            HitIcon p = TPUnity.New(PO.Title.HitIconPrefab);
            p.SetTarget(this);
        }
        NewThread(Thread_TracePlayer);
    }

    public override void ReuseReset(object data)
    {
        base.ReuseReset(data);

        thisCollider2D.isTrigger = false;
        thisRigidbody2D.velocity = Vector2.zero;
        thisRigidbody2D.angularVelocity = 0.0f;
        NewStartSetting();
    }

    
    IEnumerator Thread_TracePlayer(TPCode t)
    {
        //OutCamera Adjust
        yield return null;

        //Move Start
        while (t.bExecute)
        {
            if (GetRealPosY() - PO.Player.GetRealPosY() <= startSpeedPlyerYDist)
            {
                // NINJA players get a slower launch: 3.5 instead of 5.
                if (PO.Player.CarType == PIXELOUTRUN.PLAYER_TYPE.NINJA)
                    SetStartSpeed(3.5f);
                else
                    SetStartSpeed(5.0f);
                Siren = TPBase.SoundObject.PlayOne(12, true);
                break;
            }
            yield return null;
        }

        if (TPMath.RandomInt(100) < 30)
        {
            
            // ti is drawn once, so all three swerve steps share one duration; at 0.3 s each the
            // swerve takes about 0.9 s.
            float ti = TPMath.RandomFloat(0.25f, 0.45f);
            yield return t.Idle(TPMath.RandomFloat(0.1f, 0.7f));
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
        else
        {
            //Move Setting
            while (t.bExecute)
            {
                // Passes once the car is at least one unit below the player.
                if (GetRealPosY() - PO.Player.GetRealPosY() <= chasePlyerYDist)
                    break;
                yield return null;
            }

            //Aim Player
            StartAcc();
            ReplaceTurn(t);
            
            
            // Half the time ZEulerAim gets AnglePerSec and 2 s; otherwise it gets half that value
            // and 1 s.
            if (TPMath.RandomInt(100) < 50)
                yield return t.ZEulerAim(PO.Player, AnglePerSec, -90.0f, 2.0f);
            else //Slow Aim
                yield return t.ZEulerAim(PO.Player, AnglePerSec * 0.5f, -90.0f, 1.0f);
            
     
            yield return t.Idle(1.0f);

            //Breake Test
            if (GetRealPosY() > PO.Player.GetRealPosY())
            {
                float changeAng = AnglePerSec * 2.0f;
                //AI Breake with player's attack
                if (TPMath.RandomInt(100) < 50)
                    yield return t.ZEulerAim(PO.Player, changeAng, -90.0f, 0.5f);
                ForceBreak();
                StopOtherSound();
                yield return t.ZEulerAim(PO.Player, changeAng, -90.0f, 0.5f);
            }
        }
            // Clears tTurn, which is this coroutine whenever a branch reached ReplaceTurn.
            StopTurn();
    }
    
    void Start()
    {
        NewStartSetting();
    }
}
