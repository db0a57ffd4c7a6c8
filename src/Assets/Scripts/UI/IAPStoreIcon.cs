/*
 * Drives a repeating colour cycle: each OnEnable passes Thread_Color to NewThread, and Start calls
 * SyncAll once.
 */
using System.Collections;
using UnityEngine;
using PIXELOUTRUN;
using static TPBase;

public class IAPStoreIcon : TPSpriteMeta
{
	IEnumerator Thread_Color(TPCode t)
	{
		// Loops while t.bExecute holds, alternating idle and colour steps.
		while(t.bExecute)
		{
			yield return t.Idle(0.4f);
			yield return t.SetColor(new Color(0.0f, 0.0f, 0.0f, 0.4f), 0.2f);
			yield return t.Idle(0.1f);
			yield return t.SetColor(new Color(0.9f, 0.9f, 0.9f, 0.8f), 0.1f);
		}
	}

	void OnEnable()
	{
		NewThread(Thread_Color);			
	}

    void Start()
    {
        SyncAll();
	}
}
