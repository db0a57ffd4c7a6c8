/*
 * Loose obstacle knocked around by collisions. The first hit from layer 10, or from an obstacle
 * that the player already hit, scores and raises rage for ducks. Scoring hits and layer-13 hits
 * spawn spark and smoke, throw the obstacle along a randomly turned copy of the hitter's velocity,
 * play a rate-limited thud and call CrackEffect. The obstacle recycles once it is more than 4
 * units below the camera holder.
 */
using System.Collections;
using UnityEngine;
public class LightObstacle : Obstacle 
{
    IEnumerator Thread_SoundCoolDown(TPCode t)
    {
        
        yield return t.Idle(0.5f);
        bSoundCoolDown = false;
    }
    
    public override void DieOnFire()
    {
        // bDie is set before the type check, so glass balls and wooden boxes are marked dead
        // without a fire particle, and every type runs this at most once.
        if(bDie)
        return;
        bDie = true;
        switch(type)
        {
        case PIXELOUTRUN.OBSTACLE_TYPE.BALL_GLASS:
        case PIXELOUTRUN.OBSTACLE_TYPE.BOX_WOOD:
            return;
        }
        FireParticle p = TPUnity.New(PO.Title.FireParticlePrefab,GetRealPos());
        p.SetParent(this.gameObject);
    }

    void PlaySound()
    {
        // The flag is cleared by Thread_SoundCoolDown after 0.5 s, so at most one thud plays per
        // half second.
        if (bSoundCoolDown)
            return;
        TPBase.SoundObject.PlayOne(17);
        bSoundCoolDown = true;
        NewThread(Thread_SoundCoolDown);
    }


    void OnCollisionEnter2D(Collision2D collide)
    {
        // Once the obstacle has scored, every later collision is ignored, including its sound and
        // effects.
        if (bAddScore)
            return;
        
        bool bScore;
        switch (collide.gameObject.layer)
        {
            case 10:
                bScore = true;
                break;
            case 12:
                // Chain hits: an obstacle struck by another obstacle scores only if that one was
                // itself hit by the player; otherwise it only plays a thud.
                Obstacle oop = collide.gameObject.GetComponent<Obstacle>();
                if (oop == null ||
                   !oop.bHitPlayer)
                {
                    PlaySound();
                    return;
                }
                bScore = true;
                break;
            case 13:
                bScore = false;
                break;
            default:
                return;
        }
        
        if (bScore)
        {
            if (type == PIXELOUTRUN.OBSTACLE_TYPE.DUCK)
            {
                PO.Title.IncRage();
            }
            PO.Title.IncScore();
            // bHitPlayer lets CrackEffect raise rage and lets this obstacle score the other
            // obstacles it strikes.
            bHitPlayer = bAddScore = true;
        }
        
        //default
        Vector3 rp = GetRealPos();
        TPUnity.InstantiatePrefab(PO.Title.HitSparkPrefab, rp);
        TPUnity.InstantiatePrefab(PO.Title.OneSmokePrefab, rp);
            
        //Dir
        if (collide.rigidbody != null)
        {
            rp = collide.rigidbody.velocity;
            // Example: a hitter velocity of (0,10), turned up to 60 degrees either way and scaled
            // by 0.5–2, gives a speed between 5 and 20.
            rp = Quaternion.AngleAxis(TPMath.RandomFloat(-60, 60), Vector3.forward) * rp *
                TPMath.RandomFloat(0.5f, 2f);
            thisRigidbody2D.velocity = rp;
        }

        
        PlaySound();
        CrackEffect();
    }
    
    
	void Update () 
    {
        float yPos = GetRealPosY();
        if (yPos - PO.GameCameraHolder.GetRealPosY() < deadFromHolderYDist)
        {
            Recycle();
        }
	}
}
