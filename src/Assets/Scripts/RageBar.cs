/*
 * Shows a rage meter: the Rage and RageTotal setters redraw Bar. FlashRageUse starts a flashing
 * coroutine on Bar and a 20-second drain on this object, which ends in StopRageUse restoring the
 * bar and the dim grey colour.
 */
using UnityEngine;
using System.Collections;

public class RageBar : TPObject {
	int _Rage;
	public int Rage
	{
		get { return _Rage; }
		set
		{
			_Rage = value;
			// A zero or negative value, or an inactive object, stops this object's threads and
			// redraws the bar dimmed instead of flashing it.
			if(_Rage > 0 && active)
			{
				Bar.RefreshBarY(_Rage, _RageTotal);
				Bar.EndThreadAll();
				Bar.NewThread(new TPThread(Thread_FlashRageChange));
			}
			else
			{
				EndThreadAll();
				Refresh();
			}
		}
	}

	int _RageTotal;
	public int RageTotal
	{
		get { return _RageTotal; }
		set
		{
			_RageTotal = value;
			Refresh();
		}
	}

	public TPTextureBar Bar;

	void Refresh()
	{
		if(Bar == null)
			return;
		Bar.RefreshBarY(_Rage, _RageTotal);
		SetColor(new Color(0.5f, 0.5f, 0.5f, 0.4f));
	}

	IEnumerator Thread_RageUse(TPCode t)
	{
		yield return null;
		float rtime = 0f;
		while(t.bExecute && rtime < 20f)
		{
			yield return t.Idle(0.1f);
			rtime += 0.1f;
			// Drains from 100 to 0 over 20 seconds; at rtime 5 the bar shows 75 of 100.
			Bar.RefreshBarY(100f * ((20f - rtime)/20f), 100f);
		}
		// Reached either when the thread is stopped or when the 20 seconds run out.
		StopRageUse();
	}

	IEnumerator Thread_FlashRageUse(TPCode t)
	{
		int i =0;
		// 50 rounds of three 0.1-second steps take about 15 seconds.
		while(i < 50)
		{
			yield return t.SetColor(new Color(1f, 1f, 1f, 1f), 0.1f);
			yield return t.SetColor(new Color(0.5f, 1f, 0.8f, 1f), 0.1f);
			yield return t.SetColor(new Color(0.5f, 0.5f, 0.5f, 0.4f), 0.1f);
			i++;
		}
	}

	IEnumerator Thread_FlashRageChange(TPCode t)
	{
		int i =0;
		while(i < 5)
		{
			yield return t.SetColor(new Color(1f, 0.3f, 0.3f, 1f), 0.1f);
			yield return t.SetColor(new Color(1f, 1f, 1f, 1f), 0.1f);
			yield return t.SetColor(new Color(0.5f, 1f, 0.8f, 1f), 0.1f);
			yield return t.SetColor(new Color(0.5f, 0.5f, 0.5f, 0.4f), 0.1f);
			i++;
		}
	}

	public void StopRageUse()
	{
		EndThreadAll();
		Refresh();
	}

	public void FlashRageUse()
	{
		Bar.EndThreadAll();
		Bar.NewThread(new TPThread(Thread_FlashRageUse));
		NewThread(new TPThread(Thread_RageUse));
	}
}
