/*
 * Animates a GUIText number from its shown value toward a target, one step per idle interval, and
 * formats it with group separators and an optional "$". While an animation runs, a new target is
 * only stored in backSetNum; once the current target is reached, the coroutine takes up that
 * stored value and keeps going, and it clears bChanging only when nothing new is waiting.
 * InitNumber and both StopChangingAndSet overloads skip the animation and set the value at once.
 */
using System.Collections;
using UnityEngine;

public class TPDelayGUITextNumber : TPObjectSuper
{
	public GUIText thisGUIText;
	public bool bDollarSign;
	private long setNum;
	private long backSetNum;
	private long curNum;
	private bool _bChanging;
	private float _changeDelay = 0.1f;
	public float changeDelay
	{
		get
		{
			return this._changeDelay;
		}
		// Values below 0.0001 are clamped up, so the wait between steps never drops to zero or
		// below.
		set
		{
			this._changeDelay = value;
			if (this._changeDelay < 0.0001f)
			{
				this._changeDelay = 0.0001f;
			}
		}
	}
	public bool bChanging
	{
		get
		{
			return this._bChanging;
		}
	}
	public virtual void Awake()
	{
		if (this._bInitialized)
		{
			return;
		}
		this._bInitialized = true;
		this.thisTransform = base.transform;
		this.thisGUIText = base.guiText;
		this.Accessory = TPObjectSuper.GetAccessory(this);
		this.Accessory.SpriteMode = TPSpriteMode.GUI_TEXT;
		this.TPObjectAwake();
	}
	private IEnumerator Thread_ChangeNum(TPCode t)
	{
		while (true)
		{
			// The step shrinks as the gap closes. For example, going from 0 to 1000, the gap of
			// 1000 is over 500, so it steps by 91 until the gap is 500 or less, then by 9 down to
			// 50, then by 1. Every step is smaller than the gap it belongs to, so the value never
			// overshoots.
			while (this.setNum != this.curNum)
			{
				yield return t.Idle(this._changeDelay);
				long deltaNum = this.setNum - this.curNum;
				if (deltaNum > 0L)
				{
					if (deltaNum > 50000L)
					{
						this.curNum += 9111L;
					}
					else if (deltaNum > 5000L)
					{
						this.curNum += 911L;
					}
					else if (deltaNum > 500L)
					{
						this.curNum += 91L;
					}
					else if (deltaNum > 50L)
					{
						this.curNum += 9L;
					}
					else
					{
						this.curNum += 1L;
					}
				}
				else if (deltaNum < -50000L)
				{
					this.curNum -= 9111L;
				}
				else if (deltaNum < -5000L)
				{
					this.curNum -= 911L;
				}
				else if (deltaNum < -500L)
				{
					this.curNum -= 91L;
				}
				else if (deltaNum < -50L)
				{
					this.curNum -= 9L;
				}
				else
				{
					this.curNum -= 1L;
				}
				this.ChangeText();
			}
			// A target that arrived during the animation is taken up here rather than being lost.
			if (this.backSetNum == this.setNum)
			{
				break;
			}
			this.setNum = this.backSetNum;
		}
		this._bChanging = false;
		yield break;
	}
	private void ChangeText()
	{
		if (this.bDollarSign)
		{
			// "N0" puts in the current culture's group separators and no decimals.
			this.thisGUIText.text = "$" + this.curNum.ToString("N0");
		}
		else
		{
			this.thisGUIText.text = this.curNum.ToString("N0");
		}
	}
	public void ChangeToNumber(long newNum)
	{
		// Only the newest request made during an animation is kept; the running coroutine picks it
		// up when it finishes.
		if (this._bChanging)
		{
			this.backSetNum = newNum;
			return;
		}
		if (newNum == this.setNum)
		{
			this.ChangeText();
			return;
		}
		this.setNum = newNum;
		this.backSetNum = this.setNum;
		this._bChanging = true;
		this.NewThread(new TPObjectSuper.TPThread(this.Thread_ChangeNum));
	}
	public void InitNumber(long newNum)
	{
		this.curNum = newNum;
		this.setNum = newNum;
		this.backSetNum = this.setNum;
		this.ChangeText();
	}
	public void StopChangingAndSet(long newNum)
	{
		this.EndThreadAll();
		this._bChanging = false;
		this.InitNumber(newNum);
	}
	/// <summary>
	/// Stops the animation at the value shown now and makes that value the target.
	/// </summary>
	public void StopChangingAndSet()
	{
		this.EndThreadAll();
		this._bChanging = false;
		this.backSetNum = (this.setNum = this.curNum);
		this.ChangeText();
	}
}
