/*
 * Debris particle whose ExplodeDir turns its up axis toward the given velocity.
 */
using UnityEngine;
public class CrackParticle : TPParticle 
{
    public void ExplodeDir(Vector2 speed)
    {
        thisTransform.up = speed;
    }
}
