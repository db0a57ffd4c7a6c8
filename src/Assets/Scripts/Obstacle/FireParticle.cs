/*
 * Particle that plays a looping sound while it exists; Destructor stops that sound and returns the
 * audio source to the sound pool.
 */
using UnityEngine;
public class FireParticle : TPParticle 
{
    AudioSource thisSound;
    
    public override void Destructor()
    {
        if (thisSound != null)
        {
            thisSound.Stop();
            TPBase.SoundObject.RecycleAudio(thisSound);
            thisSound = null;
        }
    }

    void Start()
    {
        thisSound = TPBase.SoundObject.PlayOne(22,true);
    }
}
