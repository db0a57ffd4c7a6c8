/*
 * Runs an airliner obstacle through a launch sequence like the fighter's, with a 20-unit launch
 * gap and a -4 chase gap, and with no sideways jump. After launch it straightens its sprite over
 * two seconds, then starts Thread_Rotate, which keeps adjusting rotation by the plane's offset
 * from the road's middle. After eight one-second engine cues it becomes a trigger, fades the
 * engine, and clears bKeepAliveOutCamera so the camera-distance check can recycle it.
 */
using System.Collections;
using UnityEngine;
public class AirLine : ObstaclePlaneBase
{
    const float chasePlyerYDist = -4.0f;
    const float startSpeedPlyerYDist = 20.0f;

    public override void ReuseReset(object data)
    {
        base.ReuseReset(data);

        thisCollider2D.isTrigger = false;
        thisRigidbody2D.velocity = Vector2.zero;
        thisRigidbody2D.angularVelocity = 0.0f;
        NewThread(Thread_Move);
    }

    IEnumerator Thread_Rotate(TPCode t)
    {
        while (t.bExecute)
        {
            // Half a unit on either side of the road middle is a dead zone. Example: del 0.8
            // rotates by 0.1 over 0.2 s, while del -0.3 eases rotation back to zero over one
            // second. The loop repeats while the coroutine runs.
            float del = GetRealPosX() - PO.GameCameraHolder.GetRoadMidX();
            if (del > 0.5f)
            {
                yield return t.SprRotate(0.1f, 0.2f);
            }
            else if (del < -0.5f)
            {
                yield return t.SprRotate(-0.1f, 0.2f);
            }
            else
            {
                yield return t.SprRotateTo(0.0f, 1.0f);
            }
        }
    }


    IEnumerator Thread_Move(TPCode t)
    {
        float timePass = 0.0f;
        bKeepAliveOutCamera = true;

        //OutCamera Adjust
        yield return null; 

        //Move Start
        while (t.bExecute)
        {
            timePass += Time.deltaTime;
            if (GetRealPosY() - PO.Player.GetRealPosY() <= startSpeedPlyerYDist ||
                timePass >= 10.0f)
            {
                SetStartSpeed();
                break;
            }
            yield return null;
        }

        
        //Rotate Straight
        yield return t.SprRotateTo(0.0f, 2.0f);
       
       
        
        //Move Setting
        NewThread(Thread_Rotate);
        while(t.bExecute)
        {
           // Passes once the plane is at least 4 units below the player.
           if(GetRealPosY() - PO.Player.GetRealPosY() <= chasePlyerYDist)
               break;
           yield return null;
        }

        StartAcc();

        //8 Sound
        int i = 0;
        while (i < 8)
        {
            TPBase.SoundObject.PlayOne(15);
            yield return t.Idle(1.0f);
            i++;
        }
        
        
        //Move End
        thisCollider2D.isTrigger = true;
        yield return TPBase.SoundObject.FadeOut(this, EngineSound, 2.0f);
        bKeepAliveOutCamera = false;
    }

    void Start()
    {
        NewThread(Thread_Move);
    }
}
