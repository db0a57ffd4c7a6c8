/*
 * Non-sprite TPObjectSuper whose one-time Awake caches the transform, sets an accessory to
 * NOT_SPRITE, then runs TPObjectAwake.
 */
using UnityEngine;

public class TPObject : TPObjectSuper
{
    public virtual void Awake()
    {
        if (_bInitialized)
        {
            return;
        }
        _bInitialized = true;
        thisTransform = transform;
        Accessory = GetAccessory(this);
        Accessory.SpriteMode = TPSpriteMode.NOT_SPRITE;
        TPObjectAwake();
    }
}
