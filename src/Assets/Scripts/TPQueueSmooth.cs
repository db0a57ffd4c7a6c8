/*
 * Smooths a noisy float stream in two stages: each new value is first pulled toward the last
 * output, then averaged with a window of recent values. The window's length adapts so the time it
 * spans stays near maxQueueAmount times the follow time. It shrinks when the span runs long and
 * grows when it runs short. lastFixVal links the stages by holding the previous output; Clear
 * resets it to zero, so the first value after Clear is pulled toward zero.
 */
using System.Collections;
using UnityEngine;

public class TPQueueSmooth
{
	private class QueueData
	{
		public float localVal;
		public float time;
	}
	private int maxQueueAmount;
	private float queueFollowTime;
	private float maxQueueFollowTime;
	private float minQueueFollowTime;
	/// <summary>
	/// Current window length, kept between 1 and maxQueueAmount.
	/// </summary>
	private int QueueAmount;
	private Queue valQueue;
	private float valDeltaDiscreet;
	private float localValSum;
	private float lastFixVal;
	private float timeSum;
	/// <summary>
	/// Out-of-range arguments fall back to defaults. With 10 and 0.1, the target span is 1.0, and a
	/// deviation of 0.01 gives bounds of 0.99 and 1.01.
	/// </summary>
	public TPQueueSmooth(int _maxQueueAmount, float _FollowTime, float _TimeDeviationMul, float _ValDeltaDiscreet)
	{
		if (_maxQueueAmount < 1)
		{
			_maxQueueAmount = 10;
		}
		if (_FollowTime < 0f)
		{
			_FollowTime = 0.1f;
		}
		if (_TimeDeviationMul <= 0f)
		{
			_TimeDeviationMul = 0.01f;
		}
		if (_ValDeltaDiscreet <= 0f)
		{
			_ValDeltaDiscreet = 0.2f;
		}
		this.maxQueueAmount = _maxQueueAmount;
		this.queueFollowTime = (float)this.maxQueueAmount * _FollowTime;
		this.maxQueueFollowTime = this.queueFollowTime + this.queueFollowTime * _TimeDeviationMul;
		this.minQueueFollowTime = this.queueFollowTime - this.queueFollowTime * _TimeDeviationMul;
		this.valDeltaDiscreet = _ValDeltaDiscreet;
		this.valQueue = new Queue(this.maxQueueAmount);
		this.Clear();
	}
	private void QueueValue(ref float newVal, float timePass)
	{
		TPQueueSmooth.QueueData queueData = null;
		// While the window fills, a new node is added and the average is taken over what is
		// queued. If the span already exceeds the upper bound, the next call uses one slot fewer.
		if (this.valQueue.Count < this.QueueAmount)
		{
			queueData = new TPQueueSmooth.QueueData();
			queueData.localVal = newVal;
			queueData.time = timePass;
			this.valQueue.Enqueue(queueData);
			this.localValSum += queueData.localVal;
			this.timeSum += queueData.time;
			newVal = this.localValSum / (float)this.valQueue.Count;
			if (this.timeSum > this.maxQueueFollowTime)
			{
				this.QueueAmount--;
				if (this.QueueAmount < 1)
				{
					this.QueueAmount = 1;
				}
			}
		}
		else
		{
			// The new value joins the sums before trimming. Here the loop always runs at least
			// once, so queueData is the last removed node, reused for the new sample.
			this.localValSum += newVal;
			this.timeSum += timePass;
			while (this.valQueue.Count >= this.QueueAmount)
			{
				queueData = (TPQueueSmooth.QueueData)this.valQueue.Dequeue();
				this.localValSum -= queueData.localVal;
				this.timeSum -= queueData.time;
			}
			queueData.localVal = newVal;
			queueData.time = timePass;
			this.valQueue.Enqueue(queueData);
			newVal = this.localValSum / (float)this.valQueue.Count;
			// timeSum here includes the new sample. A span under the lower bound lets the window
			// grow by one, up to maxQueueAmount.
			if (this.timeSum < this.minQueueFollowTime)
			{
				this.QueueAmount++;
				if (this.QueueAmount > this.maxQueueAmount)
				{
					this.QueueAmount = this.maxQueueAmount;
				}
			}
		}
		this.lastFixVal = newVal;
	}
	public void Clear()
	{
		this.valQueue.Clear();
		this.QueueAmount = this.maxQueueAmount;
		this.localValSum = (this.lastFixVal = (this.timeSum = 0f));
	}
	public void QueueSmoothFix(ref float newVal, float timePass)
	{
		float delta = newVal - this.lastFixVal;
		float absDelta = Mathf.Abs(delta);
		// A jump of at least valDeltaDiscreet is halved: last 0, new 1 and 0.2 give 0.5. Smaller
		// steps are divided by 2 to the power valDeltaDiscreet/|delta|, so smaller steps are
		// damped harder: 0.1 becomes 0.1/4 = 0.025, and 0.02 becomes 0.02/1024.
		if (absDelta >= this.valDeltaDiscreet)
		{
			newVal = (newVal + this.lastFixVal) * 0.5f;
		}
		else if (absDelta > 0f)
		{
			delta /= Mathf.Pow(2f, this.valDeltaDiscreet / absDelta);
			newVal = this.lastFixVal + delta;
		}
		else
		{
			newVal = this.lastFixVal;
		}
		this.QueueValue(ref newVal, timePass);
	}
	public void QueueSmoothFix(ref float newVal, float timePass, float valMinClamp, float valMaxClamp)
	{
		float delta = newVal - this.lastFixVal;
		float absDelta = Mathf.Abs(delta);
		// Same rule as above, with the result kept within valMinClamp and valMaxClamp. An
		// unchanged value returns the last output without clamping.
		if (absDelta >= this.valDeltaDiscreet)
		{
			newVal = Mathf.Clamp((newVal + this.lastFixVal) * 0.5f, valMinClamp, valMaxClamp);
		}
		else if (absDelta > 0f)
		{
			delta = Mathf.Clamp(delta / Mathf.Pow(2f, this.valDeltaDiscreet / absDelta), -this.valDeltaDiscreet, this.valDeltaDiscreet);
			newVal = Mathf.Clamp(this.lastFixVal + delta, valMinClamp, valMaxClamp);
		}
		else
		{
			newVal = this.lastFixVal;
		}
		this.QueueValue(ref newVal, timePass);
	}
}
