/*
 * Copies up to four current touches each frame into a table indexed by finger id, which the
 * GetTouchOn overloads scan in id order. Pausing empties the table. Unpausing, or calling
 * SetNeedNewTouch, blocks reading while any finger is still down, so a touch held across a pause
 * is ignored until every finger lifts. The last position passed to a release callback is kept, so
 * the callback also gets one call when no touch is present.
 */
using UnityEngine;

public class TPTouchControl : MonoBehaviour
{
	public delegate bool TouchCallback(Touch obj);
	public delegate bool TouchReleaseCallback(object obj, Vector2 pos, bool bTouch);
	public delegate bool CheckPointCallback(Vector2 point);
	
	public const int TOUCH_COUNT = 16;
	/// <summary>
	/// Each slot holds a boxed Touch or null; null marks an empty finger id.
	/// </summary>
	private object[] TouchesFingerId = new object[TOUCH_COUNT];
	
	private bool _bPause;
	private bool bNeedNewTouch;
	private Vector2 lastPos;
	
	public bool bPause
	{
		get { return _bPause; }
		set
		{
			if (value)
			{
				// The table is emptied only on the change into pause.
				if (!_bPause) ClearId();
			}
			else
			{
				
				SetNeedNewTouch();
				
			}
			_bPause = value;
		}
	}
	
	private void Awake()
	{
		TPUnity.SafeDieClear<TPTouchControl>(ref TPBase.TouchControl, this);
        ClearId();
	}
	
	private void ClearId()
	{
		for (int i = 0; i < TOUCH_COUNT; i++)
		{
			TouchesFingerId[i] = null;
		}
	}
	
	private void ReadTouch()
	{
		int i;
		int imax = Input.touchCount;
		
		// The table is rebuilt every frame, so lifted fingers never remain.
		ClearId();
		if (_bPause) return;
		
		// Only the first four touches are used.
		if (imax > 4) imax = 4;
		if (imax > 0 && Input.touches != null)
		{
			// A blocked frame keeps the table empty; the block is lifted on the first frame with
			// no touches.
			if (bNeedNewTouch) return;
			Touch[] tch = Input.touches;
			for (i = 0; i < imax; i++)
			{
				// Touches with a finger id of 16 or higher are dropped.
				if (tch[i].fingerId < TOUCH_COUNT)
				{
					TouchesFingerId[tch[i].fingerId] = tch[i];
				}
			}
		}
		else
		{
			bNeedNewTouch = false;
		}
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		ReadTouch();
	}
	
	public void SetNeedNewTouch()
	{
        if (Input.touchCount == 0)
		    bNeedNewTouch = false;
        else
            bNeedNewTouch = true;
		lastPos = Vector2.zero;
	}
	
	public object GetTouchByFingerId(int index)
	{
		// The index must be 0–15, or the array access throws.
		return TouchesFingerId[index];
	}
	
	public object GetTouchOn(CheckPointCallback callback)
	{
		if (callback != null)
		{
			for (int i = 0; i < TOUCH_COUNT; i++)
			{
				object obj = TouchesFingerId[i];
				if (obj == null) continue;
				// The result is the first touch, in finger-id order, whose position the callback
				// accepts; null means none was accepted.
				if (callback(((Touch)obj).position))
				{
					return obj;
				}
			}
		}
		return null;
	}
	public bool GetTouchOn(TouchCallback callback)
	{
		bool bAnyHit = false;
		if (callback != null)
		{
			for (int i = 0; i < TOUCH_COUNT; i++)
			{
				object obj = TouchesFingerId[i];
				if (obj == null) continue;
				bAnyHit = true;
				// The scan stops once the callback returns true. The result is true whenever any
				// touch existed, even if the callback accepted none.
				if (callback((Touch)obj)) break;
			}
		}
		return bAnyHit;
	}
	
	public bool GetTouchOn(bool bNeedNoTouchCall, TouchReleaseCallback callback)
	{
		bool bAnyHit = false;
		if (callback != null)
		{
			for (int i = 0; i < TOUCH_COUNT; i++)
			{
				object obj = TouchesFingerId[i];
				if (obj == null) continue;
				bAnyHit = true;
				lastPos = ((Touch)obj).position;
				if (callback(obj, lastPos, true)) break;
			}
			// With no touches, the callback is called once with null, the last position and false.
			if (bNeedNoTouchCall && !bAnyHit)
			{
				callback(null, lastPos, false);
			}
		}
		return bAnyHit;
	}
}
