/*
 * Obstacle that scores once when the player passes it and recycles when it leaves a band around
 * the camera holder, unless bKeepAliveOutCamera holds it. On recycle it stops and clears all child
 * particle systems.
 */
using UnityEngine;
public class CriticalObstacle : Obstacle
{
    public override void BeforeRecycle()
    {
        base.BeforeRecycle();
        //set all particle system in children to clear
        ParticleSystem[] particleSystemArray = gameObject.GetComponentsInChildren<ParticleSystem>();
        if (particleSystemArray != null)
        {
            for (int i = 0; i < particleSystemArray.Length; i++)
            {
                particleSystemArray[i].Stop();
                particleSystemArray[i].Clear();
            }
        }
    }
    
    void Update()
    {
        float yPos = GetRealPosY();
        
        //Score
        if (!bAddScore && 
            PO.Player.GetRealPosY() - yPos > scoreFromPlayerYDist)
        {
            PO.Title.IncScore();
            bAddScore = true;
        }
        
        //Dead Check
        yPos -= PO.GameCameraHolder.GetRealPosY();
        
        if (bKeepAliveOutCamera)
        return;
        
        if (yPos >= deadFarFromHolderYDist ||
            yPos <= deadFromHolderYDist)
        {
            Recycle();
        }
    }
        
}
