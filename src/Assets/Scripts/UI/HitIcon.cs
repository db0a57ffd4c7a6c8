/*
 * Blinking marker that follows an ObstacleCarBase. It alternates alpha 0.8 for 0.2 s and 0 for 0.1
 * s, and moves onto the target's position every LateUpdate. It calls DieAll once rage release
 * ends, the target is null, inactive or dead, or the icon is disabled.
 */
using System.Collections;
using UnityEngine;
public class HitIcon : TPSpriteMeta
{
    ObstacleCarBase target;

    IEnumerator Thread_Color(TPCode t)
    {
        while (t.bExecute)
        {
            SetAlpha(0.8f); // see sprite
            yield return t.Idle(0.2f);
            SetAlpha(0.0f);
            yield return t.Idle(0.1f);
        }
    }

    public void SetTarget(ObstacleCarBase tgt)
    {
        target = tgt;
        if (target != null)
        {
            MoveTo(target.GetRealPos());
        }
    }
    
    void Start()
    {
        SyncToRealColor();
        NewThread(Thread_Color);
    }

    void OnDisable()
    {
        DieAll();
    }
    
    void LateUpdate()
    {
        if (!PO.Title.bReleaseRage ||
            target == null || 
            !target.active ||
            target.bDie)
        {
            DieAll();
            return;
        }
        
        MoveTo(target.GetRealPos());
    }
}
