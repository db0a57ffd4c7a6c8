/*
 * Makes a bar slide to a new value over time. The timed RefreshBar overloads start
 * Thread_UpdateVal, which interpolates _tgtVal[0] from _curVal, and an X or Y loop that redraws
 * from that element each frame. When the interpolation finishes, both are stopped and
 * callbackUpdateEnd runs. The untimed overrides cancel any animation and snap.
 */
using UnityEngine;
using System.Collections;

public class TPTextureBarDelay : TPTextureBar
{
    public System.Action callbackUpdateEnd;
    long _curVal;
    long _curTotal;
    float _time;
    /// <summary>
    /// A one-element array lets the coroutines share one changing long, since iterator methods
    /// cannot take ref parameters.
    /// </summary>
    long[] _tgtVal = new long[1];
    IEnumerator Thread_UpdateX(TPCode t)
    {
        while (t.bExecute)
        {
            // Calls base directly, because the override would run EndThreadAll and stop this
            // animation.
            base.RefreshBarX(_tgtVal[0], _curTotal);
            _curVal = _tgtVal[0];
            yield return null;
        }
    }
    IEnumerator Thread_UpdateY(TPCode t)
    {
        while (t.bExecute)
        {
            base.RefreshBarY(_tgtVal[0], _curTotal);
            _curVal = _tgtVal[0];
            yield return null;
        }
    }
    IEnumerator Thread_UpdateVal(TPCode t)
    {
        yield return t.LongLerp(_tgtVal, _curVal, _tgtVal[0], _time);
        yield return null;
        EndThreadAll();
        if (callbackUpdateEnd != null) { callbackUpdateEnd(); }
    }
    public override float RefreshBarX(long curVal, long Total)
    {
        EndThreadAll();
        _tgtVal[0] = curVal;
        _curVal = curVal;
        _curTotal = Total;
        return base.RefreshBarX(curVal, Total);
    }
    public void RefreshBarX(long tgtVal, long Total, float time)
    {
        _curTotal = Total;
        _tgtVal[0] = tgtVal;
        // A target equal to the clamped current value starts no animation, and callbackUpdateEnd
        // is not raised.
        if (_curVal > Total) { _curVal = Total; }
        if (_tgtVal[0] == _curVal) { return; }
        EndThreadAll();
        _time = time;
        NewThread(Thread_UpdateVal);
        NewThread(Thread_UpdateX);
    }
    public override float RefreshBarY(long curVal, long Total)
    {
        EndThreadAll();
        _tgtVal[0] = curVal;
        _curVal = curVal;
        _curTotal = Total;
        return base.RefreshBarY(curVal, Total);
    }
    public void RefreshBarY(long tgtVal, long Total, float time)
    {
        _curTotal = Total;
        _tgtVal[0] = tgtVal;
        if (_curVal > Total) { _curVal = Total; }
        if (_tgtVal[0] == _curVal) { return; }
        EndThreadAll();
        _time = time;
        NewThread(Thread_UpdateVal);
        NewThread(Thread_UpdateY);
    }
}
