/*
 * Runs a fighter-plane obstacle. It waits until the plane is within 10 units above the player, or
 * ten seconds pass, then launches at its start speed. Once it has fallen 8 units behind the
 * player, it jumps sideways to the player's x and starts accelerating. After six one-second engine
 * cues it becomes a trigger and fades its engine over two seconds. Only then does it clear
 * bKeepAliveOutCamera, which lets the camera-distance check recycle it.
 */
using System.Collections;
using UnityEngine;
public class AirFighter : ObstaclePlaneBase
{
    const float chasePlyerYDist = -8.0f;
    const float startSpeedPlyerYDist = 10.0f;

    public override void ReuseReset(object data)
    {
        base.ReuseReset(data);

        thisCollider2D.isTrigger = false;
        thisRigidbody2D.velocity = Vector2.zero;
        thisRigidbody2D.angularVelocity = 0.0f;
        NewThread(Thread_Move);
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
            // Example: plane at y 25 and player at y 16 gives a gap of 9, which is within 10, so
            // it launches; the ten-second timeout launches it even if the gap never closes.
            if (GetRealPosY() - PO.Player.GetRealPosY() <= startSpeedPlyerYDist ||
                timePass >= 10.0f)
            {
                SetStartSpeed();
                break;
            }
            yield return null;
        }

        //Move Setting
        while (t.bExecute)
        {
            // chasePlyerYDist is negative, so this waits until the plane is at least 8 units below
            // the player.
            if (GetRealPosY() - PO.Player.GetRealPosY() <= chasePlyerYDist)
                break;
            yield return null;
        }

        Vector3 ppos = GetRealPos();
        ppos.x = PO.Player.GetRealPosX();
        MoveTo(ppos);
        StartAcc();

        
        //6 Sound
        int i = 0;
        while (i < 6)
        {
            TPBase.SoundObject.PlayOne(15);
            yield return t.Idle(1.0f);
            i++;
        }
        
        //Move End
        thisCollider2D.isTrigger = true;
        yield return TPBase.SoundObject.FadeOut(this, EngineSound,2.0f);
        bKeepAliveOutCamera = false;
    }

    void Start()
    {
        NewThread(Thread_Move);
    }
}
