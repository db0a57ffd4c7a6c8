/*
 * Breakable light obstacle. On cracking it spawns a debris particle along its current velocity,
 * plays a break sound chosen by type, raises rage if the player caused the hit, and recycles
 * itself one frame later.
 */
using System.Collections;
using UnityEngine;
public class CrackObstacle : LightObstacle 
{
    public GameObject CrackParticlePrefab;
    
    IEnumerator Thread_Recycle(TPCode t)
    {
        yield return null; //to fit collision trigger issue
        Recycle();
    }
    
    public override void CrackEffect()
    {
        // ExplodeDir points the particle's up axis along the velocity, so debris flies the way the
        // obstacle was moving.
        CrackParticle p = TPUnity.New(CrackParticlePrefab, GetRealPos()) as CrackParticle;
        p.ExplodeDir(thisRigidbody2D.velocity);
        
        switch (type)
        {
            case PIXELOUTRUN.OBSTACLE_TYPE.BOX_WOOD:
                //Sound
                TPBase.SoundObject.PlayOne(7);
                if (bHitPlayer)
                {
                    PO.Title.IncRage();
                }
                break;
            case PIXELOUTRUN.OBSTACLE_TYPE.BALL_GLASS:
                //Sound
                TPBase.SoundObject.PlayOne(13);
                if (bHitPlayer)
                {
                    PO.Title.IncRage();
                }
                break;    
        }
        
        NewThread(Thread_Recycle);
    }
}
