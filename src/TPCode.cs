/*
 * Drives timed, frame-by-frame changes to one scene object as Unity coroutines started on the
 * owning object: position, scale, rotation, facing direction, color and alpha through a
 * TPObjectAccessory, 2D velocity and direction through the accessory's owner, and plain values
 * written into caller-owned arrays or passed to callbacks. Each public method either applies a
 * change at once, or starts a private iterator that on every pass calls _UpdateTime, computes a
 * progress fraction, writes the new value and yields for one frame. Absolute tweens interpolate
 * from the accessory's OldVar toward a target by fCodeTime / time; incremental ones apply only
 * this step's share, fTime / time, on top of what is already there. When an action's time is used
 * up, the overflow stays in fCodeTime with bTimeRemain set, so the next action on the same
 * instance begins by consuming it instead of waiting for a fresh tick. EndThread clears bExecute,
 * which ends every running loop at its next check.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The fields fCodeTime, fTime and bTimeRemain form a single clock shared by every coroutine this
/// instance starts. Two actions running at the same time on one instance both call _UpdateTime on
/// these fields, so each adds its frame time to the other's progress. Chaining actions one after
/// another, for example by yielding each returned Coroutine, keeps one action on the clock at a
/// time and lets the overflow pass from one to the next.
/// </summary>
public class TPCode {
    /// <summary>
    /// Receives the instance that was ended; EndThread invokes it once and then clears the field.
    /// </summary>
    public delegate void EndThreadCallback(TPCode _Code);
    public delegate void PosCallback(TPCode _Code, Vector3 _Pos);
    public delegate void ScaleCallback(TPCode _Code, Vector3 _Scale);
    public delegate void RotateCallback(TPCode _Code, Quaternion _Quat);
    public delegate void ColorCallback(TPCode _Code, Color _Color);
    /// <summary>
    /// Used by the collision-aware moves when the tracked cell comes within the given squared
    /// distance. Returning false stops the move where it is; returning true lets it go on. Because
    /// the cell is passed by ref, the callback can replace the cell that later frames will test.
    /// </summary>
    public delegate bool CollideCallback(TPCode t, ref TPObjectCell2 cell2);
    /// <summary>
    /// Hands back a target position through its out parameter; the aim coroutines that take it call
    /// it on every pass, so the target may move while the turn runs.
    /// </summary>
    public delegate void Vector3Ref(out Vector3 tgt);
    //
    public const int END = -1;
    //
    private static float fTickTime;
    /// <summary>
    /// Frame time that ignores the time scale, shared by all instances and refreshed at most once
    /// per frame in RefreshTimeTick; used for owners whose bNoTimeScale is set.
    /// </summary>
    private static float fTickTimeNoScaled;
    /// <summary>
    /// Frame number of the last static refresh, so the shared ticks are computed by the first
    /// instance that asks in a frame and reused by every other instance in that frame.
    /// </summary>
    private static int iFrameCount;
    //
    public object DataObject;
    /// <summary>
    /// Every coroutine loop tests this at the top of each pass. The first two constructors set it
    /// only when they find an owner, EndThread clears it, and ResetIsolate sets it again.
    /// </summary>
    public bool bExecute = false;
    /// <summary>
    /// Invoked at most once by EndThread and then set back to null.
    /// </summary>
    public EndThreadCallback EndThreadCall = null;
    //
    private TPObjectSuper monoObj;
    /// <summary>
    /// The tweens interpolate from its OldVar toward TgtVar or a given value and write the result
    /// into CurVar; RefreshTimeTick also reads its owner, so timed actions need it set even when
    /// they only write arrays.
    /// </summary>
    private TPObjectAccessory Accessory;
    /// <summary>
    /// Time accumulated inside the current action. After an action reaches its length, it holds
    /// only the overflow past that length, which the next action starts from.
    /// </summary>
    private float fCodeTime;
    /// <summary>
    /// Time credited by the latest _UpdateTime step: normally this frame's tick, or the carried
    /// overflow on the first step of an action that follows a finished one.
    /// </summary>
    private float fTime;
    /// <summary>
    /// Set when the last step reached the action's length; tells the next _UpdateTime to take the
    /// overflow in fCodeTime as its step instead of adding a new tick.
    /// </summary>
    private bool bTimeRemain;
    //
    public TPCode(TPObjectSuper o, TPObjectAccessory oa) {
        Accessory = oa;
        if (o != null) {
            bExecute = true;
            monoObj = o;
        }
    }
    /// <summary>
    /// Takes the owner from the accessory and registers this instance as the accessory's ownerCode;
    /// with a null accessory nothing is set and bExecute stays false.
    /// </summary>
    public TPCode(TPObjectAccessory oa) {
        Accessory = oa;
        if (oa != null) {
            bExecute = true;
            monoObj = oa.GetOwner();
            oa.ownerCode = this;
        }
    }
    /// <summary>
    /// Shares the owner and accessory of another instance but starts with its own clock at zero.
    /// bExecute is set even when code is null, in which case owner and accessory stay unset.
    /// </summary>
    public TPCode(TPCode code) {
        bExecute = true;
        if (code != null) {
            monoObj = code.monoObj;
            Accessory = code.Accessory;
        }
    }
    //
    static private float lastRealtime = Time.realtimeSinceStartup;
    /// <summary>
    /// Follows a cell that may move: the target is re-read from the cell on every pass and the
    /// position is interpolated from OldVar.Pos toward it by fCodeTime / time. Example: time 2 and
    /// fCodeTime 0.5 give t 0.25, a quarter of the way to wherever the cell is now. On the step
    /// that reaches time the position snaps onto the cell. A null cell skips the loop, and the
    /// closing updates still run.
    /// </summary>
    private IEnumerator inMoveTo(TPObjectCell2 obj, float time) {
        while (bExecute && obj != null) {
            // The clock is advanced before it is read, so the first frame of the move already
            // includes one step of progress.
            _UpdateTime(time);
            Accessory.TgtVar.Pos = obj.GetRealPos();
            // The end step writes the exact target instead of a lerp, so the move lands on the
            // cell regardless of the overflow.
            if (bTimeRemain) {
                Accessory.CurVar.Pos = Accessory.TgtVar.Pos;
                break;
            }
            float t;
            // Guards the division for a zero time; a zero interval also makes _UpdateTime flag the
            // end at once for any non-negative fCodeTime.
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            Accessory.CurVar.Pos = Vector3.Lerp(Accessory.OldVar.Pos, Accessory.TgtVar.Pos, t);
            Accessory._UpdatePosition();
            yield return null;
        }
        // Runs whether the loop ended by reaching time, by EndThread or by a null cell, so the
        // closing calls always see the last written CurVar.Pos.
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }
    /// <summary>
    /// Same as following a cell, but the target is the cell's real position plus offpos, re-read
    /// every pass. TgtVar.Pos starts at the accessory's own position so it holds a defined value
    /// when the loop never runs.
    /// </summary>
    private IEnumerator inMoveTo(TPObjectCell2 obj, Vector3 offpos, float time) {
        Accessory.TgtVar.Pos = Accessory._GetPos();
        while (bExecute && obj != null) {
            _UpdateTime(time);
            Accessory.TgtVar.Pos = obj.GetRealPos() + offpos;
            if (bTimeRemain) {
                Accessory.CurVar.Pos = Accessory.TgtVar.Pos;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            Accessory.CurVar.Pos = Vector3.Lerp(Accessory.OldVar.Pos, Accessory.TgtVar.Pos, t);
            Accessory._UpdatePosition();
            yield return null;
        }
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }
    /// <summary>
    /// Moves toward a fixed pos while watching a cell for contact. Before the end check on each
    /// pass, if the squared distance from the cell's GetPos to CurVar.Pos is within collideDistSqr,
    /// the callback decides; false stops the move where it is. Example: collideDistSqr 4 triggers
    /// within 2 units. The test uses the position written on the previous pass, since it runs
    /// before the new one is computed.
    /// </summary>
    private IEnumerator inMoveTo(Vector3 pos, TPObjectCell2 obj, CollideCallback callback, float collideDistSqr, float time) {
        Accessory.TgtVar.Pos = pos;
        while (bExecute) {
            _UpdateTime(time);
            // Without a cell or a callback the contact test is skipped and the move is a plain
            // timed lerp to pos.
            if (obj != null && callback != null) {
                if ((obj.GetPos() - Accessory.CurVar.Pos).sqrMagnitude <= collideDistSqr && !callback.Invoke(this, ref obj)) {
                    break;
                }
            }
            if (bTimeRemain) {
                Accessory.CurVar.Pos = Accessory.TgtVar.Pos;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            Accessory.CurVar.Pos = Vector3.Lerp(Accessory.OldVar.Pos, Accessory.TgtVar.Pos, t);
            Accessory._UpdatePosition();
            yield return null;
        }
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }
    /// <summary>
    /// Follows a cell as the plain follow does, then adds an arc offset graFix. The time is split
    /// in halves: in the first half graFix grows along graVec, in the second it shrinks along
    /// -graVec. Each step adds the slice of AccAccLenSec covered between the step's start and end,
    /// divided by s. If AccAccLenSec(acc, 0) is 0 and AccAccLenSec(acc, htime) equals s, graFix
    /// peaks at graVec at the midpoint and returns to zero at the end. The final step drops graFix
    /// and snaps onto the cell.
    /// </summary>
    private IEnumerator inMoveToGravity(TPObjectCell2 obj, Vector3 graVec, float time) {
        float htime = time * 0.5f;
        float s = graVec.magnitude;
        // acc comes from the offset length s and the half time, so both halves read the same curve
        // over the same span.
        float acc = TPMath.AccRevertAccAcc(s, htime);
        Vector3 mgraVec = -graVec;
        // graFix is a running total kept across passes; each pass adds only its own slice.
        Vector3 graFix = Vector3.zero;
        while (bExecute && obj != null) {
            _UpdateTime(time);
            Accessory.TgtVar.Pos = obj.GetRealPos();
            if (bTimeRemain) {
                Accessory.CurVar.Pos = Accessory.TgtVar.Pos;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            Accessory.CurVar.Pos = Vector3.Lerp(Accessory.OldVar.Pos, Accessory.TgtVar.Pos, t);
            // Second half: the curve is read forward from the midpoint, between fCodeTime - htime
            // - fTime and fCodeTime - htime. Example: time 2, so htime 1; a 0.1 step ending at
            // fCodeTime 1.3 takes the slice between AccAccLenSec at 0.2 and at 0.3.
            if (fCodeTime >= htime) {
                // A zero-length graVec gives s 0; the check skips the slice so the division by s
                // never runs and the path stays straight.
                if (!TPMath.FloatIsZero(s)) {
                    t = (TPMath.AccAccLenSec(acc, fCodeTime - htime) - TPMath.AccAccLenSec(acc, fCodeTime - htime - fTime)) / s;
                    graFix += Vector3.Lerp(Vector3.zero, mgraVec, t);
                }
            } else {
                // First half: the curve is read backward toward the midpoint, between htime -
                // fCodeTime and htime - fCodeTime + fTime, so this half plays the second half in
                // reverse. Example: htime 1 and a 0.1 step ending at fCodeTime 0.6 take the slice
                // between AccAccLenSec at 0.4 and at 0.5.
                if (!TPMath.FloatIsZero(s)) {
                    t = (TPMath.AccAccLenSec(acc, htime - fCodeTime + fTime) - TPMath.AccAccLenSec(acc, htime - fCodeTime)) / s;
                    graFix += Vector3.Lerp(Vector3.zero, graVec, t);
                }
            }
            Accessory.CurVar.Pos += graFix;
            Accessory._UpdatePosition();
            yield return null;
        }
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }
    /// <summary>
    /// Follows a cell with the arc offset and a contact test. TgtVar.Pos starts at CurVar.Pos, so a
    /// null cell leaves the target in place and the arc is traced around a stationary end point.
    /// Contact is measured from the cell's GetRealPos, which is also the target, rather than from
    /// GetPos; a false from the callback ends the move without the snap.
    /// </summary>
    private IEnumerator inMoveToGravity(TPObjectCell2 obj, CollideCallback callback, float collideDistSqr, Vector3 graVec, float time) {
        float htime = time * 0.5f;
        float s = graVec.magnitude;
        float acc = TPMath.AccRevertAccAcc(s, htime);
        Vector3 mgraVec = -graVec;
        Vector3 graFix = Vector3.zero;
        // Gives the lerp a defined target on passes where no cell is tracked.
        Accessory.TgtVar.Pos = Accessory.CurVar.Pos;
        while (bExecute) {
            _UpdateTime(time);
            if (obj != null) {
                Accessory.TgtVar.Pos = obj.GetRealPos();
                if (callback != null && (Accessory.TgtVar.Pos - Accessory.CurVar.Pos).sqrMagnitude <= collideDistSqr && !callback.Invoke(this, ref obj)) {
                    break;
                }
            }
            if (bTimeRemain) {
                Accessory.CurVar.Pos = Accessory.TgtVar.Pos;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            Accessory.CurVar.Pos = Vector3.Lerp(Accessory.OldVar.Pos, Accessory.TgtVar.Pos, t);
            if (fCodeTime >= htime) {
                if (!TPMath.FloatIsZero(s)) {
                    t = (TPMath.AccAccLenSec(acc, fCodeTime - htime) - TPMath.AccAccLenSec(acc, fCodeTime - htime - fTime)) / s;
                    graFix += Vector3.Lerp(Vector3.zero, mgraVec, t);
                }
            } else {
                if (!TPMath.FloatIsZero(s)) {
                    t = (TPMath.AccAccLenSec(acc, htime - fCodeTime + fTime) - TPMath.AccAccLenSec(acc, htime - fCodeTime)) / s;
                    graFix += Vector3.Lerp(Vector3.zero, graVec, t);
                }
            }
            Accessory.CurVar.Pos += graFix;
            Accessory._UpdatePosition();
            yield return null;
        }
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }
    /// <summary>
    /// Heads for a fixed pos along the arc while testing a cell for contact through its GetPos, as
    /// the straight contact move does. A false from the callback stops the move part-way along the
    /// arc; otherwise the final step snaps onto pos and the offset is dropped.
    /// </summary>
    private IEnumerator inMoveToGravity(Vector3 pos, TPObjectCell2 obj, CollideCallback callback, float collideDistSqr, Vector3 graVec, float time) {
        float htime = time * 0.5f;
        float s = graVec.magnitude;
        float acc = TPMath.AccRevertAccAcc(s, htime);
        Vector3 mgraVec = -graVec;
        Vector3 graFix = Vector3.zero;
        Accessory.TgtVar.Pos = pos;
        while (bExecute) {
            _UpdateTime(time);
            if (obj != null && callback != null) {
                if ((obj.GetPos() - Accessory.CurVar.Pos).sqrMagnitude <= collideDistSqr && !callback.Invoke(this, ref obj)) {
                    break;
                }
            }
            if (bTimeRemain) {
                Accessory.CurVar.Pos = Accessory.TgtVar.Pos;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            Accessory.CurVar.Pos = Vector3.Lerp(Accessory.OldVar.Pos, Accessory.TgtVar.Pos, t);
            if (fCodeTime >= htime) {
                if (!TPMath.FloatIsZero(s)) {
                    t = (TPMath.AccAccLenSec(acc, fCodeTime - htime) - TPMath.AccAccLenSec(acc, fCodeTime - htime - fTime)) / s;
                    graFix += Vector3.Lerp(Vector3.zero, mgraVec, t);
                }
            } else {
                if (!TPMath.FloatIsZero(s)) {
                    t = (TPMath.AccAccLenSec(acc, htime - fCodeTime + fTime) - TPMath.AccAccLenSec(acc, htime - fCodeTime)) / s;
                    graFix += Vector3.Lerp(Vector3.zero, graVec, t);
                }
            }
            Accessory.CurVar.Pos += graFix;
            Accessory._UpdatePosition();
            yield return null;
        }
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }
    /// <summary>
    /// Follows a cell plus offpos along the arc; the offset target is re-read on each pass, and the
    /// arc slices match the plain follow-with-arc.
    /// </summary>
    private IEnumerator inMoveToGravity(TPObjectCell2 obj, Vector3 offpos, Vector3 graVec, float time) {
        float htime = time * 0.5f;
        float s = graVec.magnitude;
        float acc = TPMath.AccRevertAccAcc(s, htime);
        Vector3 mgraVec = -graVec;
        Vector3 graFix = Vector3.zero;
        while (bExecute && obj != null) {
            _UpdateTime(time);
            Accessory.TgtVar.Pos = obj.GetRealPos() + offpos;
            if (bTimeRemain) {
                Accessory.CurVar.Pos = Accessory.TgtVar.Pos;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            Accessory.CurVar.Pos = Vector3.Lerp(Accessory.OldVar.Pos, Accessory.TgtVar.Pos, t);
            if (fCodeTime >= htime) {
                if (!TPMath.FloatIsZero(s)) {
                    t = (TPMath.AccAccLenSec(acc, fCodeTime - htime) - TPMath.AccAccLenSec(acc, fCodeTime - htime - fTime)) / s;
                    graFix += Vector3.Lerp(Vector3.zero, mgraVec, t);
                }
            } else {
                if (!TPMath.FloatIsZero(s)) {
                    t = (TPMath.AccAccLenSec(acc, htime - fCodeTime + fTime) - TPMath.AccAccLenSec(acc, htime - fCodeTime)) / s;
                    graFix += Vector3.Lerp(Vector3.zero, graVec, t);
                }
            }
            Accessory.CurVar.Pos += graFix;
            Accessory._UpdatePosition();
            yield return null;
        }
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }
    //
    public Coroutine MoveTo(TPObjectCell2 obj, float time) {
        return monoObj.StartCoroutine(inMoveTo(obj, time));
    }
    public Coroutine MoveTo(TPObjectCell2 obj, Vector3 offpos, float time) {
        return monoObj.StartCoroutine(inMoveTo(obj, offpos, time));
    }
    public Coroutine MoveTo(Vector3 pos, TPObjectCell2 obj, CollideCallback callback, float collideDistSqr, float time) {
        return monoObj.StartCoroutine(inMoveTo(pos, obj, callback, collideDistSqr, time));
    }
    public Coroutine MoveToGravity(TPObjectCell2 obj, CollideCallback callback, float collideDistSqr, Vector3 graVec, float time) {
        return monoObj.StartCoroutine(inMoveToGravity(obj, callback, collideDistSqr, graVec, time));
    }
    public Coroutine MoveToGravity(Vector3 pos, TPObjectCell2 obj, CollideCallback callback, float collideDistSqr, Vector3 graVec, float time) {
        return monoObj.StartCoroutine(inMoveToGravity(pos, obj, callback, collideDistSqr, graVec, time));
    }
    public Coroutine MoveToGravity(TPObjectCell2 obj, Vector3 graVec, float time) {
        return monoObj.StartCoroutine(inMoveToGravity(obj, graVec, time));
    }
    public Coroutine MoveToGravity(TPObjectCell2 obj, Vector3 offpos, Vector3 graVec, float time) {
        return monoObj.StartCoroutine(inMoveToGravity(obj, offpos, graVec, time));
    }
    /// <summary>
    /// Waits time seconds on this clock and writes nothing. Because it goes through _UpdateTime, an
    /// overflow from the wait is handed to the next action just as a tween's would be.
    /// </summary>
    private IEnumerator inIdle(float time) {
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                break;
            }
            yield return null;
        }
    }
    /// <summary>
    /// Invokes call once per pass until time is used up, including on the pass that reaches it; the
    /// call runs before the clock advances. Example: a zero time still runs call once, then ends. A
    /// null call ends at once without waiting.
    /// </summary>
    private IEnumerator inCall(Action call, float time) {
        while (bExecute && call != null) {
            call();
            _UpdateTime(time);
            if (bTimeRemain) {
                break;
            }
            yield return null;
        }
    }
    /// <summary>
    /// Writes an interpolated color into target[0] on each pass, with from and to fixed at the
    /// start; the one-slot array is the shared place the caller reads. The final step writes
    /// exactly to.
    /// </summary>
    private IEnumerator inColorLerp(Color[] target, Color from, Color to, float time) {
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                target[0] = to;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            target[0] = Color.Lerp(from, to, t);
            yield return null;
        }
        yield break;
    }
    /// <summary>
    /// Writes a float into target[0] on each pass, interpolated from from to to by fCodeTime /
    /// time. Example: 0 to 10 over 2 s reads 2.5 when fCodeTime is 0.5. The final step writes
    /// exactly to.
    /// </summary>
    private IEnumerator inFloatLerp(float[] target, float from, float to, float time) {
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                target[0] = to;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            target[0] = Mathf.Lerp(from, to, t);
            yield return null;
        }
    }
    /// <summary>
    /// Same as the array form, but each value is handed to act; the one-slot array is only a local
    /// holder. act also receives the exact to value on the final step, and a null act turns the
    /// coroutine into a plain wait.
    /// </summary>
    private IEnumerator inFloatLerp(Action<float> act, float from, float to, float time) {
        var target = new float[1];
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                target[0] = to;
                if (act != null) {
                    act(target[0]);
                }
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            target[0] = Mathf.Lerp(from, to, t);
            if (act != null) {
                act(target[0]);
            }
            yield return null;
        }
    }
    /// <summary>
    /// Same as the callback form, with obj passed through to act alongside each value.
    /// </summary>
    private IEnumerator inFloatLerp<T>(Action<T, float> act, T obj, float from, float to, float time) {
        while (bExecute) {
            _UpdateTime(time);
            float target;
            if (bTimeRemain) {
                target = to;
                if (act != null) {
                    act(obj, target);
                }
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            target = Mathf.Lerp(from, to, t);
            if (act != null) {
                act(obj, target);
            }
            yield return null;
        }
    }
    /// <summary>
    /// Interpolates a long through TPMath.LongLerp with the float fraction and writes it into
    /// target[0]; the final step writes exactly to.
    /// </summary>
    private IEnumerator inLongLerp(long[] target, long from, long to, float time) {
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                target[0] = to;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            target[0] = TPMath.LongLerp(from, to, t);
            yield return null;
        }
    }
    /// <summary>
    /// Unsigned counterpart of the long interpolation, through TPMath.ULongLerp.
    /// </summary>
    private IEnumerator inULongLerp(ulong[] target, ulong from, ulong to, float time) {
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                target[0] = to;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            target[0] = TPMath.ULongLerp(from, to, t);
            yield return null;
        }
    }
    /// <summary>
    /// Writes an interpolated Vector3 into target[0] on each pass; the final step writes exactly
    /// to.
    /// </summary>
    private IEnumerator inVector3Lerp(Vector3[] target, Vector3 from, Vector3 to, float time) {
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                target[0] = to;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            target[0] = Vector3.Lerp(from, to, t);
            yield return null;
        }
    }
    /// <summary>
    /// Hands each interpolated Vector3 to act, including the exact to value on the final step.
    /// </summary>
    private IEnumerator inVector3Lerp(Action<Vector3> act, Vector3 from, Vector3 to, float time) {
        var target = new Vector3[1];
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                target[0] = to;
                if (act != null) {
                    act(target[0]);
                }
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            target[0] = Vector3.Lerp(from, to, t);
            if (act != null) {
                act(target[0]);
            }
            yield return null;
        }
    }
    /// <summary>
    /// Hands each interpolated Vector2 to act, including the exact to value on the final step.
    /// </summary>
    private IEnumerator inVector2Lerp(Action<Vector2> act, Vector2 from, Vector2 to, float time) {
        var target = new Vector2[1];
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                target[0] = to;
                if (act != null) {
                    act(target[0]);
                }
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            target[0] = Vector2.Lerp(from, to, t);
            if (act != null) {
                act(target[0]);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Takes CurVar.Color as the starting color in OldVar.Color, then lerps toward newColor. The
    /// final step sets CurVar to newColor; after the loop OldVar is set to the last CurVar color,
    /// so a fade stopped by EndThread leaves OldVar at the partial color.
    /// </summary>
    private IEnumerator inSetColor(Color newColor, float time) {
        Accessory.OldVar.Color = Accessory.CurVar.Color;
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                Accessory.CurVar.Color = newColor;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            Accessory.CurVar.Color = Color.Lerp(Accessory.OldVar.Color, newColor, t);
            Accessory._UpdateColor();
            yield return null;
        }
        Accessory.OldVar.Color = Accessory.CurVar.Color;
        Accessory._UpdateColor();
    }
    /// <summary>
    /// Same fade as SetColor, but every write goes through CopyColorNoAlpha, on both the starting
    /// snapshot and each interpolated value.
    /// </summary>
    private IEnumerator inSetColorNoAlpha(Color newColor, float time) {
        Accessory.OldVar.CopyColorNoAlpha(Accessory.CurVar.Color);
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                Accessory.CurVar.CopyColorNoAlpha(newColor);
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            Accessory.CurVar.CopyColorNoAlpha(Color.Lerp(Accessory.OldVar.Color, newColor, t));
            Accessory._UpdateColor();
            yield return null;
        }
        Accessory.OldVar.CopyColorNoAlpha(Accessory.CurVar.Color);
        Accessory._UpdateColor();
    }
    /// <summary>
    /// Fades only the alpha channel from the current CurVar alpha to newAlpha. Example: from 1 to 0
    /// over 0.5 s, alpha is 0.6 at fCodeTime 0.2.
    /// </summary>
    private IEnumerator inSetAlpha(float newAlpha, float time) {
        Accessory.OldVar.Color.a = Accessory.CurVar.Color.a;
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                Accessory.CurVar.Color.a = newAlpha;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            Accessory.CurVar.Color.a = Mathf.Lerp(Accessory.OldVar.Color.a, newAlpha, t);
            Accessory._UpdateColor();
            yield return null;
        }
        Accessory.OldVar.Color.a = Accessory.CurVar.Color.a;
        Accessory._UpdateColor();
    }
    /// <summary>
    /// Byte version of the alpha fade: the byte is divided by 255 once, so 128 becomes about 0.502
    /// and 255 becomes 1.
    /// </summary>
    private IEnumerator inSetAlpha32(byte Alpha, float time) {
        float fnewAlpha = Alpha / 255.0f;
        Accessory.OldVar.Color.a = Accessory.CurVar.Color.a;
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                Accessory.CurVar.Color.a = fnewAlpha;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            Accessory.CurVar.Color.a = Mathf.Lerp(Accessory.OldVar.Color.a, fnewAlpha, t);
            Accessory._UpdateColor();
            yield return null;
        }
        Accessory.OldVar.Color.a = Accessory.CurVar.Color.a;
        Accessory._UpdateColor();
    }
    /// <summary>
    /// Only x and y of CurVar.Scale are interpolated from OldVar.Scale; z keeps whatever it holds.
    /// The start is OldVar.Scale as it is when the coroutine runs; this method does not set it.
    /// </summary>
    private IEnumerator inScale2D(Vector2 scale, float time) {
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                Accessory.CurVar.Scale.x = scale.x;
                Accessory.CurVar.Scale.y = scale.y;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            Accessory.CurVar.Scale.x = Mathf.Lerp(Accessory.OldVar.Scale.x, scale.x, t);
            Accessory.CurVar.Scale.y = Mathf.Lerp(Accessory.OldVar.Scale.y, scale.y, t);
            Accessory._UpdateScale();
            yield return null;
        }
        Accessory._UpdateVariableScale();
        Accessory._UpdateScale();
    }
    /// <summary>
    /// Interpolates the whole scale from OldVar.Scale to scale by fCodeTime / time; the final step
    /// writes scale exactly.
    /// </summary>
    private IEnumerator inScale(Vector3 scale, float time) {
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                Accessory.CurVar.Scale = scale;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            Accessory.CurVar.Scale = Vector3.Lerp(Accessory.OldVar.Scale, scale, t);
            Accessory._UpdateScale();
            yield return null;
        }
        Accessory._UpdateVariableScale();
        Accessory._UpdateScale();
    }
    /// <summary>
    /// Eases from OldVar.Scale to scale along the AccAccLenSec curve: progress is AccAccLenSec(acc,
    /// fCodeTime) / s, where s is the distance between the two scales and acc comes from s and
    /// time. With s zero nothing is written on any pass, and at the end the coroutine leaves
    /// through yield break, so the closing _UpdateVariableScale and _UpdateScale are skipped.
    /// </summary>
    private IEnumerator inScaleAcc(Vector3 scale, float time) {
        Accessory.TgtVar.Scale = scale;
        float s = Vector3.Distance(Accessory.TgtVar.Scale, Accessory.OldVar.Scale);
        float acc = TPMath.AccRevertAccAcc(s, time);
        bool bSZero = TPMath.FloatIsZero(s);
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                if (bSZero) {
                    yield break;
                }
                Accessory.CurVar.Scale = Accessory.TgtVar.Scale;
                break;
            }
            if (!bSZero) {
                float t = TPMath.AccAccLenSec(acc, fCodeTime) / s;
                Accessory.CurVar.Scale = Vector3.Lerp(Accessory.OldVar.Scale, Accessory.TgtVar.Scale, t);
                Accessory._UpdateScale();
            }
            yield return null;
        }
        Accessory._UpdateVariableScale();
        Accessory._UpdateScale();
    }
    /// <summary>
    /// Two parts: the static ticks, computed once per frame by whichever instance calls first, and
    /// this instance's fTime. The tick chosen depends on the owner's bNoTimeScale, so each instance
    /// can run on scaled or unscaled time while sharing the same per-frame values.
    /// </summary>
    private void RefreshTimeTick() {
        if (iFrameCount != Time.frameCount) {
            // A gap of more than one frame since the last refresh means lastRealtime is stale, so
            // the scaled deltaTime stands in for the unscaled tick.
            if (Time.frameCount - iFrameCount > 1) {
                fTickTimeNoScaled = Time.deltaTime;
            }
            else {
                fTickTimeNoScaled = Time.realtimeSinceStartup - lastRealtime;
            }
            lastRealtime = Time.realtimeSinceStartup;
            // A tick over 2 s is treated as a stall and dropped to 0; one between 1 and 2 s is cut
            // to 1. Example: 1.4 becomes 1.0 and 2.5 becomes 0. The scaled tick below uses the
            // same rule.
            if (fTickTimeNoScaled > 2.0f) {
                fTickTimeNoScaled = 0.0f;
            }
            else if (fTickTimeNoScaled > 1.0f) {
                fTickTimeNoScaled = 1.0f;
            }
            iFrameCount = Time.frameCount;
            fTickTime = Time.deltaTime;
            if (fTickTime > 2.0f) {
                fTickTime = 0.0f;
            } else if (fTickTime > 1.0f) {
                fTickTime = 1.0f;
            }
        }
        // With an overflow pending, the tick is added onto fTime instead of replacing it;
        // _UpdateTime overwrites fTime with the overflow in that case, so the sum persists only
        // when RefreshTimeTick is called from GetTimePass.
        if (bTimeRemain) {
            if (Accessory.owner.bNoTimeScale) {
                fTime += fTickTimeNoScaled;
            }
            else {
                fTime += fTickTime;
            }
        }
        else {
            if (Accessory.owner.bNoTimeScale) {
                fTime = fTickTimeNoScaled;
            }
            else {
                fTime = fTickTime;
            }
        }
    }
    /// <summary>
    /// Advances the action clock by one step and decides whether an action of length newInterval is
    /// over. Normally the frame's fTime is added to fCodeTime. After an overflow, no new tick is
    /// added: fTime becomes the leftover fCodeTime, which counts as this action's first step. When
    /// fCodeTime reaches newInterval, the length is subtracted and bTimeRemain is set, leaving the
    /// overflow for the next action.
    /// </summary>
    private void _UpdateTime(float newInterval) {
        RefreshTimeTick();
        // curTick => Tick
        if (bTimeRemain) {
            fTime = fCodeTime;
        } else {
            fCodeTime += fTime;
        }
        // update
        if (fCodeTime < newInterval) {
            bTimeRemain = false;
        } else {
            fCodeTime -= newInterval;
            bTimeRemain = true;
        }
    }
    //
    public TPObjectSuper GetOwnerObject() {
        return monoObj;
    }
    /// <summary>
    /// Clearing bExecute stops every loop of this instance at its next top-of-loop check, after
    /// which each coroutine still runs its closing updates. The callback runs once and is cleared,
    /// so a second EndThread does not call it again.
    /// </summary>
    public void EndThread() {
        bExecute = false;
        if (EndThreadCall != null) {
            EndThreadCall(this);
            EndThreadCall = null;
        }
    }
    /// <summary>
    /// Re-arms a stopped instance and clears its clock, dropping any pending overflow so the next
    /// action starts from zero.
    /// </summary>
    public void ResetIsolate() {
        bExecute = true;
        bTimeRemain = false;
        fCodeTime = fTime = 0.0f;
    }
    /// <summary>
    /// Clears the clock and drops any overflow without changing bExecute.
    /// </summary>
    public void ResetTime() {
        bTimeRemain = false;
        fCodeTime = fTime = 0.0f;
    }
    public Coroutine Idle(float time) {
        return monoObj.StartCoroutine(inIdle(time));
    }
    public Coroutine Call(Action call, float time) {
        return monoObj.StartCoroutine(inCall(call, time));
    }
    /// <summary>
    /// Returns fTime after a refresh: this frame's tick, or, with an overflow pending, the tick
    /// added onto the current fTime, which grows with each call in that state.
    /// </summary>
    public float GetTimePass() {
        RefreshTimeTick();
        return fTime;
    }
    public Coroutine ColorLerp(Color[] target, Color from, Color to, float time) {
        return monoObj.StartCoroutine(inColorLerp(target, from, to, time));
    }
    public Coroutine FloatLerp(float[] target, float from, float to, float time) {
        return monoObj.StartCoroutine(inFloatLerp(target, from, to, time));
    }
    public Coroutine LongLerp(long[] target, long from, long to, float time) {
        return monoObj.StartCoroutine(inLongLerp(target, from, to, time));
    }
    public Coroutine ULongLerp(ulong[] target, ulong from, ulong to, float time) {
        return monoObj.StartCoroutine(inULongLerp(target, from, to, time));
    }
    public Coroutine Vector3Lerp(Vector3[] target, Vector3 from, Vector3 to, float time) {
        return monoObj.StartCoroutine(inVector3Lerp(target, from, to, time));
    }
    public Coroutine Vector3Lerp(Action<Vector3> act, Vector3 from, Vector3 to, float time) {
        return monoObj.StartCoroutine(inVector3Lerp(act, from, to, time));
    }
    public Coroutine Vector2Lerp(Action<Vector2> act, Vector2 from, Vector2 to, float time) {
        return monoObj.StartCoroutine(inVector2Lerp(act, from, to, time));
    }

    public Coroutine FloatLerp(Action<float> act, float from, float to, float time) {
        return monoObj.StartCoroutine(inFloatLerp(act, from, to, time));
    }
    public Coroutine FloatLerp<T>(Action<T, float> act, T obj, float from, float to, float time) {
        return monoObj.StartCoroutine(inFloatLerp<T>(act, obj, from, to, time));
    }
    public Coroutine SetColor(Color c, float time) {
        return monoObj.StartCoroutine(inSetColor(c, time));
    }
    public Coroutine SetColorNoAlpha(Color c, float time) {
        return monoObj.StartCoroutine(inSetColorNoAlpha(c, time));
    }
    public Coroutine SetAlpha(float a, float time) {
        return monoObj.StartCoroutine(inSetAlpha(a, time));
    }
    public Coroutine SetAlpha32(byte a, float time) {
        return monoObj.StartCoroutine(inSetAlpha32(a, time));
    }
    public Coroutine Scale2D(Vector2 scale, float time) {
        return monoObj.StartCoroutine(inScale2D(scale, time));
    }
    public Coroutine Scale(Vector3 scale, float time) {
        return monoObj.StartCoroutine(inScale(scale, time));
    }
    public Coroutine ScaleAcc(Vector3 scale, float time) {
        return monoObj.StartCoroutine(inScaleAcc(scale, time));
    }
    /// <summary>
    /// Switching off copies the current DirQuat into SelfQuat in both CurVar and OldVar, so the
    /// self rotation takes over the orientation the direction held. The copy is done only when the
    /// flag was on; the rotation is refreshed in either case.
    /// </summary>
    public virtual void FaceToDir(bool b) {
        if (b) {
            Accessory.bFaceToDir = true;
        }
        else {
            if (Accessory.bFaceToDir) {
                Accessory.OldVar.SelfQuat = Accessory.OldVar.DirQuat;
                Accessory.CurVar.SelfQuat = Accessory.CurVar.DirQuat;
            }
            Accessory.bFaceToDir = false;
        }
        Accessory._UpdateRotation();
    }
    public void DieOutCamera(bool b) {
        Accessory.bDieOutCamera = b;
    }
    public void RecycleOutCamera(bool b) {
        Accessory.bRecycleOutCamera = b;
    }
    /// <summary>
    /// Immediate counterparts of the timed actions: each changes CurVar through the accessory, then
    /// calls the matching variable update and the apply call, in that order.
    /// </summary>
    public void MoveTo(Vector3 pos) {
        Accessory._MoveTo(pos);
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }
    public void Move(Vector3 vec) {
        Accessory._Move(vec);
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }
    /// <summary>
    /// Sets the scale at once through _UpdateVariableScaleFrom, then applies it.
    /// </summary>
    public void Scale(Vector3 scale) {
        Accessory._UpdateVariableScaleFrom(scale);
        Accessory._UpdateScale();
    }
    /// <summary>
    /// Uniform scale: the single value is used for x, y and z.
    /// </summary>
    public void Scale(float scale) {
        Accessory._UpdateVariableScaleFrom(new Vector3(scale, scale, scale));
        Accessory._UpdateScale();
    }
    public void Go(float dist) {
        Accessory._Go(dist);
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }
    /// <summary>
    /// Applies a relative rotation at once: the quaternion is normalized before TPMath.RotateQuat
    /// combines it with CurVar.
    /// </summary>
    public void Rotate(Vector3 axis, float angle) {
        Quaternion q = Quaternion.AngleAxis(angle, axis);
        TPMath.QuatNormalize(ref q);
        TPMath.RotateQuat(q, ref Accessory.CurVar);
        Accessory._UpdateVariableSelfQuat();
        Accessory._UpdateRotation();
    }
    public void Rotate(Quaternion q) {
        TPMath.QuatNormalize(ref q);
        TPMath.RotateQuat(q, ref Accessory.CurVar);
        Accessory._UpdateVariableSelfQuat();
        Accessory._UpdateRotation();
    }
    /// <summary>
    /// Sets the self rotation outright through SetRotateQuat, with no normalization step.
    /// </summary>
    public void RotateTo(Vector3 axis, float toAngle) {
        Quaternion q = Quaternion.AngleAxis(toAngle, axis);
        TPMath.SetRotateQuat(q, ref Accessory.CurVar);
        Accessory._UpdateVariableSelfQuat();
        Accessory._UpdateRotation();
    }
    public void RotateTo(Quaternion toQuat) {
        TPMath.SetRotateQuat(toQuat, ref Accessory.CurVar);
        Accessory._UpdateVariableSelfQuat();
        Accessory._UpdateRotation();
    }
    /// <summary>
    /// Relative rotation about Vector3.forward, the z axis, by angle degrees.
    /// </summary>
    public void SprRotate(float angle) {
        Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
        TPMath.QuatNormalize(ref q);
        TPMath.RotateQuat(q, ref Accessory.CurVar);
        Accessory._UpdateVariableSelfQuat();
        Accessory._UpdateRotation();
    }
    /// <summary>
    /// Absolute rotation about the z axis to toAngle degrees.
    /// </summary>
    public void SprRotateTo(float toAngle) {
        Quaternion q = Quaternion.AngleAxis(toAngle, Vector3.forward);
        TPMath.SetRotateQuat(q, ref Accessory.CurVar);
        Accessory._UpdateVariableSelfQuat();
        Accessory._UpdateRotation();
    }
    public Quaternion GetRotateQuat() {
        return Accessory.CurVar.SelfQuat;
    }
    /// <summary>
    /// Rotates the direction quaternion rather than the self rotation, through
    /// TPMath.DirRotateQuat.
    /// </summary>
    public void DirRotate(Vector3 axis, float angle) {
        Quaternion q = Quaternion.AngleAxis(angle, axis);
        TPMath.QuatNormalize(ref q);
        TPMath.DirRotateQuat(q, ref Accessory.CurVar);
        Accessory._UpdateVariableDirQuat();
        Accessory._UpdateRotation();
    }
    /// <summary>
    /// Points DirQuat along axis through LookRotation; the visible rotation is refreshed only while
    /// bFaceToDir is on.
    /// </summary>
    public void Dir(Vector3 axis) {
        Accessory.CurVar.DirQuat = Quaternion.LookRotation(axis);
        Accessory._UpdateVariableDirQuat();
        if (Accessory.bFaceToDir) {
            Accessory._UpdateRotation();
        }
    }
    /// <summary>
    /// Picks a random direction through TPMath.RandomDirQuat around axis within angleRange; each
    /// call draws a new one.
    /// </summary>
    public void DirRnd(Vector3 axis, float angleRange) {
        Accessory.CurVar.DirQuat = TPMath.RandomDirQuat(axis, angleRange);
        Accessory._UpdateVariableDirQuat();
        if (Accessory.bFaceToDir) {
            Accessory._UpdateRotation();
        }
    }
    /// <summary>
    /// Random direction around axis with its angle drawn between angleMin and angleMax through
    /// TPMath.RandomDirRangeQuat.
    /// </summary>
    public void DirRndRange(Vector3 axis, float angleMin, float angleMax) {
        Accessory.CurVar.DirQuat = TPMath.RandomDirRangeQuat(axis, angleMin, angleMax);
        Accessory._UpdateVariableDirQuat();
        if (Accessory.bFaceToDir) {
            Accessory._UpdateRotation();
        }
    }
    /// <summary>
    /// Points the direction from the accessory's real position toward pos.
    /// </summary>
    public void DirPos(Vector3 pos) {
        Accessory.CurVar.DirQuat = Quaternion.LookRotation(pos - Accessory._GetRealPos());
        Accessory._UpdateVariableDirQuat();
        if (Accessory.bFaceToDir) {
            Accessory._UpdateRotation();
        }
    }
    public void Dir(Quaternion q) {
        Accessory.CurVar.DirQuat = q;
        Accessory._UpdateVariableDirQuat();
        if (Accessory.bFaceToDir) {
            Accessory._UpdateRotation();
        }
    }
    /// <summary>
    /// Reads the live CurVar values, which a running tween may be changing on each frame.
    /// </summary>
    public Vector3 GetPos() {
        return Accessory.CurVar.Pos;
    }
    public Vector3 GetScale() {
        return Accessory.CurVar.Scale;
    }
    /// <summary>
    /// Sets alpha at once through _UpdateVariableAlphaFrom; the byte form divides by 255 first.
    /// </summary>
    public void SetAlpha(float a) {
        Accessory._UpdateVariableAlphaFrom(a);
        Accessory._UpdateColor();
    }
    public void SetAlpha32(byte a) {
        Accessory._UpdateVariableAlphaFrom(a / 255.0f);
        Accessory._UpdateColor();
    }
    public void SetColor(Color c) {
        Accessory._UpdateVariableColorFrom(c);
        Accessory._UpdateColor();
    }
    /// <summary>
    /// Unlike SetColor, writes CurVar through _ColorNoAlpha and then calls _UpdateVariableColor
    /// before applying.
    /// </summary>
    public void SetColorNoAlpha(Color c) {
        Accessory._ColorNoAlpha(c);
        Accessory._UpdateVariableColor();
        Accessory._UpdateColor();
    }
    public Color GetColor() {
        return Accessory.CurVar.Color;
    }
    public float GetAlpha() {
        return Accessory.CurVar.Color.a;
    }
    /// <summary>
    /// Each returns whatever the accessory's matching _Sync call returns.
    /// </summary>
    public Vector3 SyncToRealPos() {
        return Accessory._SyncPosition();
    }
    public Vector3 SyncToRealScale() {
        return Accessory._SyncScale();
    }
    public Quaternion SyncToRealRotate() {
        return Accessory._SyncRotation();
    }
    public Color SyncToRealColor() {
        return Accessory._SyncColor();
    }
    /// <summary>
    /// Syncs position, scale, rotation and color in that order.
    /// </summary>
    public void SyncAll() {
        SyncToRealPos();
        SyncToRealScale();
        SyncToRealRotate();
        SyncToRealColor();
    }
    /// <summary>
    /// Moves forward by dist over time, incrementally: each pass calls _Go with only this step's
    /// share, dist × fTime / time. Example: dist 10, time 2, fCodeTime at 1.9, then a 0.25 tick
    /// leaves 0.15 of overflow, so the last share is 10 × (0.25 - 0.15) / 2 = 0.5, which with the
    /// 9.5 already gone reaches 10. A zero time gives a share of 0 and moves nothing.
    /// </summary>
    private IEnumerator inGo(float dist, float time) {
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                float t;
                if (time == 0.0f) {
                    t = 0.0f;
                } else {
                    t = (fTime - fCodeTime) / time;
                }
                float f = Mathf.Lerp(0.0f, dist, t);
                Accessory._Go(f);
                break;
            }
            float t2;
            if (time == 0.0f) {
                t2 = 0.0f;
            } else {
                t2 = fTime / time;
            }
            float f2 = Mathf.Lerp(0.0f, dist, t2);
            Accessory._Go(f2);
            Accessory._UpdatePosition();
            yield return null;
        }
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }
    /// <summary>
    /// Forward move along the AccAccLenSec curve, with acc derived from dist and time; each step
    /// moves the slice of the curve it covers.
    /// </summary>
    private IEnumerator inGoAcc(float dist, float time) {
        float acc = TPMath.AccRevertAccAcc(dist, time);

        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                if (TPMath.FloatIsZero(dist)) {
                    yield break;
                }
                // time - fTime + fCodeTime is the time already covered before this step, so one
                // minus its share of dist is what remains, bringing the total to dist.
                float t = 1.0f - TPMath.AccAccLenSec(acc, time - fTime + fCodeTime) / dist;
                float f = Mathf.Lerp(0.0f, dist, t);
                Accessory._Go(f);
                break;
            }
            // A zero dist still waits out the time, one yield per pass, without calling _Go; at
            // the end yield break also skips the closing updates.
            if (TPMath.FloatIsZero(dist)) {
                yield return null;
                continue;
            }
            // This step's share: curve length at the step's end minus at its start, over dist.
            float t2 = (TPMath.AccAccLenSec(acc, fCodeTime) - TPMath.AccAccLenSec(acc, fCodeTime - fTime)) / dist;
            float f2 = Mathf.Lerp(0.0f, dist, t2);
            Accessory._Go(f2);
            Accessory._UpdatePosition();
            yield return null;
        }
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }
    /// <summary>
    /// Forward move along the AccAccLenSec curve read from the end, the Acc move played backward in
    /// time.
    /// </summary>
    private IEnumerator inGoDec(float dist, float time) {
        float acc = TPMath.AccRevertAccAcc(dist, time);

        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                if (TPMath.FloatIsZero(dist)) {
                    yield break;
                }
                // fTime - fCodeTime is the time left when this step began; the expression reduces
                // to AccAccLenSec of that over dist, the share still to go.
                float t = 1.0f - ((dist - TPMath.AccAccLenSec(acc, fTime - fCodeTime)) / dist);
                float f = Mathf.Lerp(0.0f, dist, t);
                Accessory._Go(f);
                break;
            }
            if (TPMath.FloatIsZero(dist)) {
                yield return null;
                continue;
            }
            // The curve is read at the time remaining before and after this step; their difference
            // is this step's share.
            float t2 = (TPMath.AccAccLenSec(acc, time - fCodeTime + fTime) - TPMath.AccAccLenSec(acc, time - fCodeTime)) / dist;
            float f2 = Mathf.Lerp(0.0f, dist, t2);
            Accessory._Go(f2);
            Accessory._UpdatePosition();
            yield return null;
        }
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }
    /// <summary>
    /// Interpolates from OldVar.Pos to a fixed pos by fCodeTime / time; the final step writes pos
    /// exactly.
    /// </summary>
    private IEnumerator inMoveTo(Vector3 pos, float time) {
        Accessory.TgtVar.Pos = pos;
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                Accessory.CurVar.Pos = Accessory.TgtVar.Pos;
                break;
            }
            float t;
            if (time == 0.0f) { t = 1.0f; } else { t = fCodeTime / time; }
            Accessory.CurVar.Pos = Vector3.Lerp(Accessory.OldVar.Pos, Accessory.TgtVar.Pos, t);
            Accessory._UpdatePosition();
            yield return null;
        }
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }
    /// <summary>
    /// Reads pos[0] on every pass, so the caller can retarget the move through the array while it
    /// runs. A null array skips the loop but still runs the closing updates.
    /// </summary>
    private IEnumerator inMoveTo(Vector3[] pos, float time) {
        while (pos != null && bExecute) {
            Accessory.TgtVar.Pos = pos[0];
            _UpdateTime(time);
            if (bTimeRemain) {
                Accessory.CurVar.Pos = Accessory.TgtVar.Pos;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            }
            else {
                t = fCodeTime / time;
            }
            Accessory.CurVar.Pos = Vector3.Lerp(Accessory.OldVar.Pos, Accessory.TgtVar.Pos, t);
            Accessory._UpdatePosition();
            yield return null;
        }
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }
    /// <summary>
    /// Follows an object's real position, re-read on every pass; the final step snaps onto it.
    /// </summary>
    private IEnumerator inMoveTo(TPObjectSuper obj, float time) {
        while (bExecute && obj != null) {
            _UpdateTime(time);
            Accessory.TgtVar.Pos = obj.GetRealPos();
            if (bTimeRemain) {
                Accessory.CurVar.Pos = Accessory.TgtVar.Pos;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            Accessory.CurVar.Pos = Vector3.Lerp(Accessory.OldVar.Pos, Accessory.TgtVar.Pos, t);
            Accessory._UpdatePosition();
            yield return null;
        }
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }
    /// <summary>
    /// Follows an object plus offpos. TgtVar.Pos starts at the accessory's real position here,
    /// where the cell form uses its plain position.
    /// </summary>
    private IEnumerator inMoveTo(TPObjectSuper obj, Vector3 offpos, float time) {
        Accessory.TgtVar.Pos = Accessory._GetRealPos();
        while (bExecute && obj != null) {
            _UpdateTime(time);
            Accessory.TgtVar.Pos = obj.GetRealPos() + offpos;
            if (bTimeRemain) {
                Accessory.CurVar.Pos = Accessory.TgtVar.Pos;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            Accessory.CurVar.Pos = Vector3.Lerp(Accessory.OldVar.Pos, Accessory.TgtVar.Pos, t);
            Accessory._UpdatePosition();
            yield return null;
        }
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }
    /// <summary>
    /// Moves by vec relative to OldVar.Pos and calls _UpdateVariablePos on every pass, where the
    /// MoveTo tweens call it only after the loop. Each pass writes OldVar.Pos plus this step's
    /// share, vec × fTime / time. Example: vec (10,0,0), time 2 and a 0.5 step give (2.5,0,0) on
    /// top of OldVar.Pos. The final step uses fTime - fCodeTime; a zero time adds nothing.
    /// </summary>
    private IEnumerator inMove(Vector3 vec, float time) {
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                float t;
                if (time == 0.0f) { t = 0.0f; } else { t = (fTime - fCodeTime) / time; }
                Accessory.CurVar.Pos = Vector3.Lerp(Vector3.zero, vec, t) + Accessory.OldVar.Pos;
                break;
            }
            float t2;
            if (time == 0.0f) {
                t2 = 0.0f;
            } else { 
                t2 = fTime / time;
            }
            Accessory.CurVar.Pos = Vector3.Lerp(Vector3.zero, vec, t2);
            Accessory.CurVar.Pos += Accessory.OldVar.Pos;
            Accessory._UpdateVariablePos();
            Accessory._UpdatePosition();
            yield return null;
        }
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }
    /// <summary>
    /// Relative move along the AccAccLenSec curve, with s the length of vec; each pass writes
    /// OldVar.Pos plus this step's slice of vec and refreshes the variables.
    /// </summary>
    private IEnumerator inMoveAcc(Vector3 vec, float time) {
        float s = vec.magnitude;
        float acc = TPMath.AccRevertAccAcc(s, time);
        bool bSZero = TPMath.FloatIsZero(s);

        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                // A zero-length vec writes nothing, and at the end yield break skips the closing
                // updates.
                if (bSZero) {
                    yield break;
                }
                // The same remaining-share rule as GoAcc: one minus the share covered before this
                // step.
                float t = 1.0f - (TPMath.AccAccLenSec(acc, time - fTime + fCodeTime) / s);
                Accessory.CurVar.Pos = Vector3.Lerp(Vector3.zero, vec, t) + Accessory.OldVar.Pos;
                break;
            }
            if (!bSZero) {
                float t = (TPMath.AccAccLenSec(acc, fCodeTime) - TPMath.AccAccLenSec(acc, fCodeTime - fTime)) / s;
                Accessory.CurVar.Pos = Vector3.Lerp(Vector3.zero, vec, t);
                Accessory.CurVar.Pos += Accessory.OldVar.Pos;
                Accessory._UpdateVariablePos();
                Accessory._UpdatePosition();
            }
            yield return null;
        }
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }
    /// <summary>
    /// Relative move along the AccAccLenSec curve read from the end, the Acc move played backward;
    /// each step's slice comes from the time remaining before and after it.
    /// </summary>
    private IEnumerator inMoveDec(Vector3 vec, float time) {
        float s = vec.magnitude;
        float acc = TPMath.AccRevertAccAcc(s, time);
        bool bSZero = TPMath.FloatIsZero(s);

        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                if (bSZero) {
                    yield break;
                }
                // Reduces to AccAccLenSec of the time left when this step began, over s.
                float t = 1.0f - ((s - TPMath.AccAccLenSec(acc, fTime - fCodeTime)) / s);
                Accessory.CurVar.Pos = Vector3.Lerp(Vector3.zero, vec, t) + Accessory.OldVar.Pos;
                break;
            }
            if (!bSZero) {
                float t = (TPMath.AccAccLenSec(acc, time - fCodeTime + fTime) - TPMath.AccAccLenSec(acc, time - fCodeTime)) / s;
                Accessory.CurVar.Pos = Vector3.Lerp(Vector3.zero, vec, t);
                Accessory.CurVar.Pos += Accessory.OldVar.Pos;
                Accessory._UpdateVariablePos();
                Accessory._UpdatePosition();
            }
            yield return null;
        }
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }
    /// <summary>
    /// Each pass writes OldVar.Pos plus the straight share of vec plus, unless graVec is zero, this
    /// step's slice of the arc: along graVec in the first half, along -graVec in the second. Unlike
    /// the MoveTo arcs there is no running graFix; each pass carries only its own slice, and the
    /// final step applies only the straight share.
    /// </summary>
    private IEnumerator inMoveGravity(Vector3 vec, Vector3 graVec, float time) {
        float htime = time * 0.5f;
        float s = graVec.magnitude;
        float acc = TPMath.AccRevertAccAcc(s, htime);
        Vector3 mgraVec = -graVec;
        bool bSZero = TPMath.FloatIsZero(s);

        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                float t;
                if (time == 0.0f) { t = 0.0f; } else { t = (fTime - fCodeTime) / time; }
                Accessory.CurVar.Pos = Vector3.Lerp(Vector3.zero, vec, t) + Accessory.OldVar.Pos;
                break;
            }
            float t2;
            if (time == 0.0f) { t2 = 0.0f; } else { t2 = fTime / time; }
            Accessory.CurVar.Pos = Vector3.Lerp(Vector3.zero, vec, t2);
            if (!bSZero) {
                if (fCodeTime >= htime) {
                    t2 = (TPMath.AccAccLenSec(acc, fCodeTime - htime) - TPMath.AccAccLenSec(acc, fCodeTime - htime - fTime)) / s;
                    Accessory.CurVar.Pos += Vector3.Lerp(Vector3.zero, mgraVec, t2);
                } else {
                    t2 = (TPMath.AccAccLenSec(acc, htime - fCodeTime + fTime) - TPMath.AccAccLenSec(acc, htime - fCodeTime)) / s;
                    Accessory.CurVar.Pos += Vector3.Lerp(Vector3.zero, graVec, t2);
                }
            }
            Accessory.CurVar.Pos += Accessory.OldVar.Pos;
            Accessory._UpdateVariablePos();
            Accessory._UpdatePosition();
            yield return null;
        }
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }
    /// <summary>
    /// Absolute eased move: progress is AccAccLenSec(acc, fCodeTime) / s, where s is the distance
    /// from OldVar.Pos to pos. With s zero nothing is written and yield break at the end skips the
    /// closing updates.
    /// </summary>
    private IEnumerator inMoveToAcc(Vector3 pos, float time) {
        Accessory.TgtVar.Pos = pos;
        float s = Vector3.Distance(Accessory.TgtVar.Pos, Accessory.OldVar.Pos);
        float acc = TPMath.AccRevertAccAcc(s, time);
        bool bSZero = TPMath.FloatIsZero(s);

        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                if (bSZero) {
                    yield break;
                }
                Accessory.CurVar.Pos = Accessory.TgtVar.Pos;
                break;
            }
            if (!bSZero) {
                float t = TPMath.AccAccLenSec(acc, fCodeTime) / s;
                Accessory.CurVar.Pos = Vector3.Lerp(Accessory.OldVar.Pos, Accessory.TgtVar.Pos, t);
                Accessory._UpdatePosition();
            }
            yield return null;
        }
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }
    /// <summary>
    /// Eased move toward pos[0]. s and acc are recomputed on every pass from pos[0] and OldVar.Pos,
    /// so moving the target changes the curve mid-way.
    /// </summary>
    private IEnumerator inMoveToAcc(Vector3[] pos, float time) {
        while (pos != null && bExecute) {
            Accessory.TgtVar.Pos = pos[0];
            float s = Vector3.Distance(Accessory.TgtVar.Pos, Accessory.OldVar.Pos);
            float acc = TPMath.AccRevertAccAcc(s, time);
            bool bSZero = TPMath.FloatIsZero(s);
            _UpdateTime(time);
            if (bTimeRemain) {
                if (bSZero) {
                    yield break;
                }
                Accessory.CurVar.Pos = Accessory.TgtVar.Pos;
                break;
            }
            if (!bSZero) {
                float t = TPMath.AccAccLenSec(acc, fCodeTime) / s;
                Accessory.CurVar.Pos = Vector3.Lerp(Accessory.OldVar.Pos, Accessory.TgtVar.Pos, t);
                Accessory._UpdatePosition();
            }
            yield return null;
        }
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }
    /// <summary>
    /// Progress is (s - AccAccLenSec(acc, time - fCodeTime)) / s, the curve read from the end. If
    /// AccAccLenSec(acc, 0) is 0, progress reaches 1 as fCodeTime reaches time.
    /// </summary>
    private IEnumerator inMoveToDec(Vector3 pos, float time) {
        Accessory.TgtVar.Pos = pos;
        float s = Vector3.Distance(Accessory.TgtVar.Pos, Accessory.OldVar.Pos);
        float acc = TPMath.AccRevertAccAcc(s, time);
        bool bSZero = TPMath.FloatIsZero(s);

        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                if (bSZero) {
                    yield break;
                }
                Accessory.CurVar.Pos = Accessory.TgtVar.Pos;
                break;
            }
            if (!bSZero) {
                float t = (s - TPMath.AccAccLenSec(acc, time - fCodeTime)) / s;
                Accessory.CurVar.Pos = Vector3.Lerp(Accessory.OldVar.Pos, Accessory.TgtVar.Pos, t);
                Accessory._UpdatePosition();
            }
            yield return null;
        }
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }
    /// <summary>
    /// Curve-from-the-end move toward pos[0], with s and acc recomputed on every pass from the
    /// current target.
    /// </summary>
    private IEnumerator inMoveToDec(Vector3[] pos, float time) {
        while (pos != null && bExecute) {
            Accessory.TgtVar.Pos = pos[0];
            float s = Vector3.Distance(Accessory.TgtVar.Pos, Accessory.OldVar.Pos);
            float acc = TPMath.AccRevertAccAcc(s, time);
            bool bSZero = TPMath.FloatIsZero(s);
            _UpdateTime(time);
            if (bTimeRemain) {
                if (bSZero) {
                    yield break;
                }
                Accessory.CurVar.Pos = Accessory.TgtVar.Pos;
                break;
            }
            if (!bSZero) {
                float t = (s - TPMath.AccAccLenSec(acc, time - fCodeTime)) / s;
                Accessory.CurVar.Pos = Vector3.Lerp(Accessory.OldVar.Pos, Accessory.TgtVar.Pos, t);
                Accessory._UpdatePosition();
            }
            yield return null;

        }
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }
    /// <summary>
    /// Curve-from-the-end move following an object's real position, with s and acc recomputed on
    /// every pass; a null object skips the loop.
    /// </summary>
    private IEnumerator inMoveToDec(TPObjectSuper obj, float time) {
        while (bExecute && obj != null) {
            Accessory.TgtVar.Pos = obj.GetRealPos();
            float s = Vector3.Distance(Accessory.TgtVar.Pos, Accessory.OldVar.Pos);
            float acc = TPMath.AccRevertAccAcc(s, time);
            bool bSZero = TPMath.FloatIsZero(s);
            _UpdateTime(time);
            if (bTimeRemain) {
                if (bSZero) {
                    yield break;
                }
                Accessory.CurVar.Pos = Accessory.TgtVar.Pos;
                break;
            }
            if (!bSZero) {
                float t = (s - TPMath.AccAccLenSec(acc, time - fCodeTime)) / s;
                Accessory.CurVar.Pos = Vector3.Lerp(Accessory.OldVar.Pos, Accessory.TgtVar.Pos, t);
                Accessory._UpdatePosition();
            }
            yield return null;
        }
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }
    /// <summary>
    /// Interpolates from OldVar.Pos to a fixed pos and adds the running arc offset graFix, built
    /// from half-time slices as in the cell-following arc. The final step writes pos exactly,
    /// dropping the offset.
    /// </summary>
    private IEnumerator inMoveToGravity(Vector3 pos, Vector3 graVec, float time) {
        Accessory.TgtVar.Pos = pos;
        float htime = time * 0.5f;
        float s = graVec.magnitude;
        float acc = TPMath.AccRevertAccAcc(s, htime);
        Vector3 mgraVec = -graVec;
        Vector3 graFix = Vector3.zero;
        bool bSZero = TPMath.FloatIsZero(s);

        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                Accessory.CurVar.Pos = Accessory.TgtVar.Pos;
                break;
            }
            float t;
            if (time == 0.0f) { t = 1.0f; } else { t = fCodeTime / time; }
            Accessory.CurVar.Pos = Vector3.Lerp(Accessory.OldVar.Pos, Accessory.TgtVar.Pos, t);
            if (!bSZero) {
                if (fCodeTime >= htime) {
                    t = (TPMath.AccAccLenSec(acc, fCodeTime - htime) - TPMath.AccAccLenSec(acc, fCodeTime - htime - fTime)) / s;
                    graFix += Vector3.Lerp(Vector3.zero, mgraVec, t);
                } else {
                    t = (TPMath.AccAccLenSec(acc, htime - fCodeTime + fTime) - TPMath.AccAccLenSec(acc, htime - fCodeTime)) / s;
                    graFix += Vector3.Lerp(Vector3.zero, graVec, t);
                }
                Accessory.CurVar.Pos += graFix;
            }
            Accessory._UpdatePosition();
            yield return null;
        }
        Accessory._UpdateVariablePos();
        Accessory._UpdatePosition();
    }
    /// <summary>
    /// Runs the arc move on target[targetIdx] instead of the accessory, starting from the value
    /// held there at launch; the final step writes pos exactly. No accessory update is called,
    /// though the clock still reads the accessory's owner.
    /// </summary>
    private IEnumerator inMoveToGravity(Vector3[] target, int targetIdx, Vector3 pos, Vector3 graVec, float time) {
        float htime = time * 0.5f;
        float s = graVec.magnitude;
        float acc = TPMath.AccRevertAccAcc(s, htime);
        Vector3 mgraVec = -graVec;
        Vector3 graFix = Vector3.zero;
        Vector3 oldPos = target[targetIdx];
        bool bSZero = TPMath.FloatIsZero(s);
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                target[targetIdx] = pos;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            target[targetIdx] = Vector3.Lerp(oldPos, pos, t);
            if (!bSZero) {
                if (fCodeTime >= htime) {
                    t = (TPMath.AccAccLenSec(acc, fCodeTime - htime) - TPMath.AccAccLenSec(acc, fCodeTime - htime - fTime)) / s;
                    graFix += Vector3.Lerp(Vector3.zero, mgraVec, t);
                } else {
                    t = (TPMath.AccAccLenSec(acc, htime - fCodeTime + fTime) - TPMath.AccAccLenSec(acc, htime - fCodeTime)) / s;
                    graFix += Vector3.Lerp(Vector3.zero, graVec, t);
                }
                target[targetIdx] += graFix;
            }
            yield return null;
        }
    }
    /// <summary>
    /// Adds acc times this step's time to the owner's 2D velocity on each pass; the velocity is
    /// read relative to cancelVel, and cancelVel is added back before writing. Example: acc (0,-10)
    /// and a 0.02 step add (0,-0.2). The final step uses fTime - fCodeTime, and a zero time adds
    /// nothing.
    /// </summary>
    private IEnumerator inVel2DAcc(Vector2 acc, Vector2 cancelVel, float time) {
        while (bExecute) {
            _UpdateTime(time);
            Vector2 vel2D = Accessory.owner.GetVelocity2D() - cancelVel;
            float accMul;
            if (bTimeRemain) {
                if (time == 0.0f) {
                    accMul = 0.0f;
                } else {
                    accMul = fTime - fCodeTime;
                }
                Accessory.owner.Velocity2DUpdate(vel2D + accMul * acc + cancelVel);
                break;
            }
            if (time == 0.0f) {
                accMul = 0.0f;
            } else {
                accMul = fTime;
            }
            Accessory.owner.Velocity2DUpdate(vel2D + accMul * acc + cancelVel);
            yield return null;
        }
    }
    /// <summary>
    /// Same as the fixed cancel velocity, but the cancel velocity is read from cancelVelObj on
    /// every pass; a null object counts as zero.
    /// </summary>
    private IEnumerator inVel2DAcc(Vector2 acc, TPObjectSuper cancelVelObj, float time) {
        while (bExecute) {
            _UpdateTime(time);
            Vector2 velC;
            if (cancelVelObj == null) {
                velC = Vector2.zero;
            } else {
                velC = cancelVelObj.GetVelocity2D();
            }
            Vector2 vel2D = Accessory.owner.GetVelocity2D() - velC;
            float accMul;
            if (bTimeRemain) {
                if (time == 0.0f) {
                    accMul = 0.0f;
                } else {
                    accMul = fTime - fCodeTime;
                }
                Accessory.owner.Velocity2DUpdate(vel2D + accMul * acc + velC);
                break;
            }
            if (time == 0.0f) {
                accMul = 0.0f;
            } else {
                accMul = fTime;
            }
            Accessory.owner.Velocity2DUpdate(vel2D + accMul * acc + velC);
            yield return null;
        }
    }
    /// <summary>
    /// Only the x component is taken relative to cancelVelObj; y is used as it is.
    /// </summary>
    private IEnumerator inVel2DAccCancelVelX(Vector2 acc, TPObjectSuper cancelVelObj, float time) {
        while (bExecute) {
            _UpdateTime(time);
            Vector2 velC;
            if (cancelVelObj == null) {
                velC = Vector2.zero;
            } else {
                velC = cancelVelObj.GetVelocity2D();
            }
            Vector2 vel2D = Accessory.owner.GetVelocity2D();
            vel2D.x -= velC.x;
            float accMul;
            if (bTimeRemain) {
                if (time == 0.0f) {
                    accMul = 0.0f;
                } else {
                    accMul = fTime - fCodeTime;
                }
                vel2D += accMul * acc;
                vel2D.x += velC.x;
                Accessory.owner.Velocity2DUpdate(vel2D);
                break;
            }
            if (time == 0.0f) {
                accMul = 0.0f;
            } else {
                accMul = fTime;
            }
            vel2D += accMul * acc;
            vel2D.x += velC.x;
            Accessory.owner.Velocity2DUpdate(vel2D);
            yield return null;
        }
    }
    /// <summary>
    /// Only the y component is taken relative to cancelVelObj; x is used as it is.
    /// </summary>
    private IEnumerator inVel2DAccCancelVelY(Vector2 acc, TPObjectSuper cancelVelObj, float time) {
        while (bExecute) {
            _UpdateTime(time);
            Vector2 velC;
            if (cancelVelObj == null) {
                velC = Vector2.zero;
            } else {
                velC = cancelVelObj.GetVelocity2D();
            }
            Vector2 vel2D = Accessory.owner.GetVelocity2D();
            vel2D.y -= velC.y;
            float accMul;
            if (bTimeRemain) {
                if (time == 0.0f) {
                    accMul = 0.0f;
                } else {
                    accMul = fTime - fCodeTime;
                }
                vel2D += accMul * acc;
                vel2D.y += velC.y;
                Accessory.owner.Velocity2DUpdate(vel2D);
                break;
            }
            if (time == 0.0f) {
                accMul = 0.0f;
            } else {
                accMul = fTime;
            }
            vel2D += accMul * acc;
            vel2D.y += velC.y;
            Accessory.owner.Velocity2DUpdate(vel2D);
            yield return null;
        }
    }


    /// <summary>
    /// Adds acc times this step's time to the owner's 2D velocity on each pass, with no reference
    /// velocity.
    /// </summary>
    private IEnumerator inVel2DAcc(Vector2 acc, float time) {
        while (bExecute) {
            _UpdateTime(time);
            Vector2 vel2D = Accessory.owner.GetVelocity2D();
            float accMul;
            if (bTimeRemain) {
                if (time == 0.0f) {
                    accMul = 0.0f;
                } else {
                    accMul = fTime - fCodeTime;
                }
                Accessory.owner.Velocity2DUpdate(vel2D + accMul * acc);
                break;
            }
            if (time == 0.0f) {
                accMul = 0.0f;
            } else {
                accMul = fTime;
            }
            Accessory.owner.Velocity2DUpdate(vel2D + accMul * acc);
            yield return null;
        }
    }
    /// <summary>
    /// Cuts the speed by drag × step time while keeping the direction: the velocity is scaled by
    /// (speed - drag × dt) / speed, and set to zero once the cut reaches the speed. Example: (3,4)
    /// at speed 5 with drag 10 and dt 0.1 gives speed 4, so (2.4,3.2). A zero speed is left alone,
    /// which keeps the scale from dividing by zero.
    /// </summary>
    private IEnumerator inVel2DDrag(float drag, float time) {
        while (bExecute) {
            _UpdateTime(time);
            Vector2 vel2D = Accessory.owner.GetVelocity2D();
            float speed = vel2D.magnitude;
            float oldSpeed = speed;
            float dragMul;
            if (bTimeRemain) {
                // At zero speed the final step writes nothing.
                if (oldSpeed == 0.0f) {
                    break;
                }
                if (time == 0.0f) {
                    dragMul = 0.0f;
                } else {
                    dragMul = drag * (fTime - fCodeTime);
                }
                if (dragMul >= speed) {
                    Accessory.owner.Velocity2DUpdate(Vector2.zero);
                } else {
                    speed -= dragMul;
                    Accessory.owner.Velocity2DUpdate(vel2D * (speed / oldSpeed));
                }
                break;
            }
            if (oldSpeed != 0.0f) {
                if (time == 0.0f) {
                    dragMul = 0.0f;
                } else {
                    dragMul = drag * fTime;
                }
                if (dragMul >= speed) {
                    Accessory.owner.Velocity2DUpdate(Vector2.zero);
                } else {
                    speed -= dragMul;
                    Accessory.owner.Velocity2DUpdate(vel2D * (speed / oldSpeed));
                }
            }
            yield return null;
        }
    }
    /// <summary>
    /// Drag acts on the velocity relative to cancelVel, which is added back, so the object settles
    /// to cancelVel rather than to rest; at zero relative speed the final step writes cancelVel.
    /// </summary>
    private IEnumerator inVel2DDrag(float drag, Vector2 cancelVel, float time) {
        while (bExecute) {
            _UpdateTime(time);
            Vector2 vel2D = Accessory.owner.GetVelocity2D() - cancelVel;
            float speed = vel2D.magnitude;
            float oldSpeed = speed;
            float dragMul;
            if (bTimeRemain) {
                if (oldSpeed == 0.0f) {
                    Accessory.owner.Velocity2DUpdate(cancelVel);
                    break;
                }
                if (time == 0.0f) {
                    dragMul = 0.0f;
                } else {
                    dragMul = drag * (fTime - fCodeTime);
                }
                if (dragMul >= speed) {
                    Accessory.owner.Velocity2DUpdate(cancelVel);
                } else {
                    speed -= dragMul;
                    Accessory.owner.Velocity2DUpdate(vel2D * (speed / oldSpeed) + cancelVel);
                }
                break;
            }
            if (oldSpeed != 0.0f) {
                if (time == 0.0f) {
                    dragMul = 0.0f;
                } else {
                    dragMul = drag * fTime;
                }
                if (dragMul >= speed) {
                    Accessory.owner.Velocity2DUpdate(cancelVel);
                } else {
                    speed -= dragMul;
                    Accessory.owner.Velocity2DUpdate(vel2D * (speed / oldSpeed) + cancelVel);
                }
            }
            yield return null;
        }
    }
    /// <summary>
    /// Same as the fixed cancel velocity, with the reference velocity read from cancelVelObj on
    /// every pass; a null object counts as zero.
    /// </summary>
    private IEnumerator inVel2DDrag(float drag, TPObjectSuper cancelVelObj, float time) {
        while (bExecute) {
            _UpdateTime(time);
            Vector2 velC;
            if (cancelVelObj == null) {
                velC = Vector2.zero;
            } else {
                velC = cancelVelObj.GetVelocity2D();
            }
            Vector2 vel2D = Accessory.owner.GetVelocity2D() - velC;
            float speed = vel2D.magnitude;
            float oldSpeed = speed;
            float dragMul;
            if (bTimeRemain) {
                if (oldSpeed == 0.0f) {
                    Accessory.owner.Velocity2DUpdate(velC);
                    break;
                }
                if (time == 0.0f) {
                    dragMul = 0.0f;
                } else {
                    dragMul = drag * (fTime - fCodeTime);
                }
                if (dragMul >= speed) {
                    Accessory.owner.Velocity2DUpdate(velC);
                } else {
                    speed -= dragMul;
                    Accessory.owner.Velocity2DUpdate(vel2D * (speed / oldSpeed) + velC);
                }
                break;
            }
            if (oldSpeed != 0.0f) {
                if (time == 0.0f) {
                    dragMul = 0.0f;
                } else {
                    dragMul = drag * fTime;
                }
                if (dragMul >= speed) {
                    Accessory.owner.Velocity2DUpdate(velC);
                } else {
                    speed -= dragMul;
                    Accessory.owner.Velocity2DUpdate(vel2D * (speed / oldSpeed) + velC);
                }
            }
            yield return null;
        }
    }
    /// <summary>
    /// The speed is the length of a mixed vector: x relative to cancelVelObj, y as it is. When drag
    /// brings it to zero, the velocity written is the reference's x with y 0, so the object keeps
    /// moving with the reference along x only.
    /// </summary>
    private IEnumerator inVel2DDragCancelVelX(float drag, TPObjectSuper cancelVelObj, float time) {
        while (bExecute) {
            _UpdateTime(time);
            Vector2 velC;
            if (cancelVelObj == null) {
                velC = Vector2.zero;
            } else {
                velC = cancelVelObj.GetVelocity2D();
            }
            Vector2 vel2D = Accessory.owner.GetVelocity2D();
            vel2D.x -= velC.x;
            float speed = vel2D.magnitude;
            float oldSpeed = speed;
            float dragMul;
            if (bTimeRemain) {
                if (oldSpeed == 0.0f) {
                    velC.y = 0f;
                    Accessory.owner.Velocity2DUpdate(velC);
                    break;
                }
                if (time == 0.0f) {
                    dragMul = 0.0f;
                } else {
                    dragMul = drag * (fTime - fCodeTime);
                }
                if (dragMul >= speed) {
                    velC.y = 0f;
                    Accessory.owner.Velocity2DUpdate(velC);
                } else {
                    speed -= dragMul;
                    vel2D *= speed / oldSpeed;
                    vel2D.x += velC.x;
                    Accessory.owner.Velocity2DUpdate(vel2D);
                }
                break;
            }
            if (oldSpeed != 0.0f) {
                if (time == 0.0f) {
                    dragMul = 0.0f;
                } else {
                    dragMul = drag * fTime;
                }
                if (dragMul >= speed) {
                    velC.y = 0f;
                    Accessory.owner.Velocity2DUpdate(velC);
                } else {
                    speed -= dragMul;
                    vel2D *= speed / oldSpeed;
                    vel2D.x += velC.x;
                    Accessory.owner.Velocity2DUpdate(vel2D);
                }
            }
            yield return null;
        }
    }
    /// <summary>
    /// Mirror of the x form: y is relative to cancelVelObj, and when drag stops it the velocity
    /// written is the reference's y with x 0.
    /// </summary>
    private IEnumerator inVel2DDragCancelVelY(float drag, TPObjectSuper cancelVelObj, float time) {
        while (bExecute) {
            _UpdateTime(time);
            Vector2 velC;
            if (cancelVelObj == null) {
                velC = Vector2.zero;
            } else {
                velC = cancelVelObj.GetVelocity2D();
            }
            Vector2 vel2D = Accessory.owner.GetVelocity2D();
            vel2D.y -= velC.y;
            float speed = vel2D.magnitude;
            float oldSpeed = speed;
            float dragMul;
            if (bTimeRemain) {
                if (oldSpeed == 0.0f) {
                    velC.x = 0f;
                    Accessory.owner.Velocity2DUpdate(velC);
                    break;
                }
                if (time == 0.0f) {
                    dragMul = 0.0f;
                } else {
                    dragMul = drag * (fTime - fCodeTime);
                }
                if (dragMul >= speed) {
                    velC.x = 0f;
                    Accessory.owner.Velocity2DUpdate(velC);
                } else {
                    speed -= dragMul;
                    vel2D *= speed / oldSpeed;
                    vel2D.y += velC.y;
                    Accessory.owner.Velocity2DUpdate(vel2D);
                }
                break;
            }
            if (oldSpeed != 0.0f) {
                if (time == 0.0f) {
                    dragMul = 0.0f;
                } else {
                    dragMul = drag * fTime;
                }
                if (dragMul >= speed) {
                    velC.x = 0f;
                    Accessory.owner.Velocity2DUpdate(velC);
                } else {
                    speed -= dragMul;
                    vel2D *= speed / oldSpeed;
                    vel2D.y += velC.y;
                    Accessory.owner.Velocity2DUpdate(vel2D);
                }
            }
            yield return null;
        }
    }
    //
    public Coroutine Go(float dist, float time) {
        return monoObj.StartCoroutine(inGo(dist, time));
    }
    public Coroutine GoAcc(float dist, float time) {
        return monoObj.StartCoroutine(inGoAcc(dist, time));
    }
    public Coroutine GoDec(float dist, float time) {
        return monoObj.StartCoroutine(inGoDec(dist, time));
    }
    public Coroutine MoveTo(Vector3 pos, float time) {
        return monoObj.StartCoroutine(inMoveTo(pos, time));
    }
    public Coroutine MoveTo(Vector3[] pos, float time) {
        return monoObj.StartCoroutine(inMoveTo(pos, time));
    }
    public Coroutine MoveTo(TPObjectSuper obj, float time) {
        return monoObj.StartCoroutine(inMoveTo(obj, time));
    }
    public Coroutine MoveTo(TPObjectSuper obj, Vector3 offpos, float time) {
        return monoObj.StartCoroutine(inMoveTo(obj, offpos, time));
    }
    public Coroutine MoveToAcc(Vector3[] pos, float time) {
        return monoObj.StartCoroutine(inMoveToAcc(pos, time));
    }
    public Coroutine MoveToAcc(Vector3 pos, float time) {
        return monoObj.StartCoroutine(inMoveToAcc(pos, time));
    }
    public Coroutine MoveToDec(TPObjectSuper obj, float time) {
        return monoObj.StartCoroutine(inMoveToDec(obj, time));
    }
    public Coroutine MoveToDec(Vector3[] pos, float time) {
        return monoObj.StartCoroutine(inMoveToDec(pos, time));
    }
    public Coroutine MoveToDec(Vector3 pos, float time) {
        return monoObj.StartCoroutine(inMoveToDec(pos, time));
    }
    public Coroutine Move(Vector3 vec, float time) {
        return monoObj.StartCoroutine(inMove(vec, time));
    }
    public Coroutine MoveAcc(Vector3 vec, float time) {
        return monoObj.StartCoroutine(inMoveAcc(vec, time));
    }
    public Coroutine MoveDec(Vector3 vec, float time) {
        return monoObj.StartCoroutine(inMoveDec(vec, time));
    }
    public Coroutine MoveGravity(Vector3 vec, Vector3 graVec, float time) {
        return monoObj.StartCoroutine(inMoveGravity(vec, graVec, time));
    }
    public Coroutine MoveToGravity(Vector3 pos, Vector3 graVec, float time) {
        return monoObj.StartCoroutine(inMoveToGravity(pos, graVec, time));
    }
    public Coroutine MoveToGravity(Vector3[] target, int targetIdx, Vector3 pos, Vector3 graVec, float time) {
        return monoObj.StartCoroutine(inMoveToGravity(target, targetIdx, pos, graVec, time));
    }
    public Coroutine Vel2DAcc(Vector2 acc, Vector2 cancelVel, float time) {
        return monoObj.StartCoroutine(inVel2DAcc(acc, cancelVel, time));
    }
    public Coroutine Vel2DAcc(Vector2 acc, float time) {
        return monoObj.StartCoroutine(inVel2DAcc(acc, time));
    }
    public Coroutine Vel2DDrag(float drag, float time) {
        return monoObj.StartCoroutine(inVel2DDrag(drag, time));
    }
    public Coroutine Vel2DDrag(float drag, Vector2 cancelVel, float time) {
        return monoObj.StartCoroutine(inVel2DDrag(drag, cancelVel, time));
    }
    public Coroutine Vel2DAcc(Vector2 acc, TPObjectSuper cancelVelObj, float time) {
        return monoObj.StartCoroutine(inVel2DAcc(acc, cancelVelObj, time));
    }
    public Coroutine Vel2DAccCancelVelX(Vector2 acc, TPObjectSuper cancelVelObj, float time) {
        return monoObj.StartCoroutine(inVel2DAccCancelVelX(acc, cancelVelObj, time));
    }
    public Coroutine Vel2DAccCancelVelY(Vector2 acc, TPObjectSuper cancelVelObj, float time) {
        return monoObj.StartCoroutine(inVel2DAccCancelVelY(acc, cancelVelObj, time));
    }
    public Coroutine Vel2DDrag(float drag, TPObjectSuper cancelVelObj, float time) {
        return monoObj.StartCoroutine(inVel2DDrag(drag, cancelVelObj, time));
    }
    public Coroutine Vel2DDragCancelVelX(float drag, TPObjectSuper cancelVelObj, float time) {
        return monoObj.StartCoroutine(inVel2DDragCancelVelX(drag, cancelVelObj, time));
    }
    public Coroutine Vel2DDragCancelVelY(float drag, TPObjectSuper cancelVelObj, float time) {
        return monoObj.StartCoroutine(inVel2DDragCancelVelY(drag, cancelVelObj, time));
    }
    //
    protected void _inAimQuat(Vector3 Tgt, float AngleLimit, ref Quaternion quat) {
        if (AngleLimit <= 0.0f) {
            return;
        }
        Vector3 dir = Tgt - Accessory._GetRealPos();
        if (TPMath.Vec3IsZero(dir)) {
            return;
        }
        float fAngle;
        Quaternion quat0 = Quaternion.LookRotation(dir);
        float angle = fAngle = Quaternion.Angle(quat0, quat);
        if (angle > AngleLimit) {
            angle = AngleLimit;
        }
        if (TPMath.FloatIsZero(angle)) {
            return;
        }
        quat = Quaternion.Slerp(quat, quat0, angle / fAngle);
    }
    /// <summary>
    /// The aimed rotation is first turned by AngleDelta about AxisDelta, multiplied on the left, so
    /// quat heads toward that offset rotation instead of straight at Tgt.
    /// </summary>
    protected void _inAimQuat(Vector3 Tgt, Vector3 AxisDelta, float AngleDelta, float AngleLimit, ref Quaternion quat) {
        if (AngleLimit <= 0.0f) {
            return;
        }
        Vector3 dir = Tgt - Accessory._GetRealPos();
        if (TPMath.Vec3IsZero(dir)) {
            return;
        }
        float fAngle;
        Quaternion quat0 = Quaternion.LookRotation(dir);
        quat0 = Quaternion.AngleAxis(AngleDelta, AxisDelta) * quat0;
        float angle = fAngle = Quaternion.Angle(quat0, quat);
        if (angle > AngleLimit) {
            angle = AngleLimit;
        }
        if (TPMath.FloatIsZero(angle)) {
            return;
        }
        quat = Quaternion.Slerp(quat, quat0, angle / fAngle);
    }
    /// <summary>
    /// dir.y is zeroed, so only a horizontal heading is aimed at; a target straight above or below
    /// gives a zero vector and returns early.
    /// </summary>
    protected void _inYBaseAimQuat(Vector3 Tgt, float AngleLimit, ref Quaternion quat) {
        if (AngleLimit <= 0.0f) {
            return;
        }
        Vector3 dir = Tgt - Accessory._GetRealPos();
        dir.y = 0.0f;
        if (TPMath.Vec3IsZero(dir)) {
            return;
        }
        float fAngle;
        Quaternion quat0 = Quaternion.LookRotation(dir);
        float angle = fAngle = Quaternion.Angle(quat0, quat);
        if (angle > AngleLimit) {
            angle = AngleLimit;
        }
        if (TPMath.FloatIsZero(angle)) {
            return;
        }
        quat = Quaternion.Slerp(quat, quat0, angle / fAngle);
    }
    /// <summary>
    /// The AngleDelta turn about up is multiplied on the right of the look rotation, an offset
    /// within the aimed heading's own frame.
    /// </summary>
    protected void _inYBaseAimQuat(Vector3 Tgt, float AngleLimit, float AngleDelta, ref Quaternion quat) {
        if (AngleLimit <= 0.0f) {
            return;
        }
        Vector3 dir = Tgt - Accessory._GetRealPos();
        dir.y = 0.0f;
        if (TPMath.Vec3IsZero(dir)) {
            return;
        }
        float fAngle;
        Quaternion quat0 = Quaternion.LookRotation(dir) * Quaternion.AngleAxis(AngleDelta, Vector3.up);
        float angle = fAngle = Quaternion.Angle(quat0, quat);
        if (angle > AngleLimit) {
            angle = AngleLimit;
        }
        if (TPMath.FloatIsZero(angle)) {
            return;
        }
        quat = Quaternion.Slerp(quat, quat0, angle / fAngle);
    }
    /// <summary>
    /// Turns zAngle toward the 2D angle of the target, measured from the accessory's real position,
    /// by at most AngleLimit either way. Example: zAngle 10, target angle 100 and limit 30 give a
    /// delta of 90, clamped to 30, so zAngle becomes 40. The difference is wrapped by
    /// TPMath.TrimAngle before clamping.
    /// </summary>
    protected void _inZEulerAim(ref float zAngle, Vector3 Tgt, float AngleLimit) {
        if (AngleLimit <= 0.0f) {
            return;
        }
        Vector3 dir = Tgt - Accessory._GetRealPos();
        dir.z = 0.0f;
        float delta = TPMath.GetAngle2D(dir.x, dir.y) - zAngle;
        TPMath.TrimAngle(ref delta);
        if (delta >= 0.0f) {
            if (delta > AngleLimit) {
                delta = AngleLimit;
            }
        } else {
            // The limit is negated only in this local copy, to test the lower bound.
            AngleLimit = -AngleLimit;
            if (delta < AngleLimit) {
                delta = AngleLimit;
            }
        }
        zAngle += delta;
    }
    /// <summary>
    /// Same as the z aim, but 90 degrees is subtracted from the target angle before wrapping, so
    /// zAngle is compared with the target angle less a quarter turn.
    /// </summary>
    protected void _inZEulerAimUp0(ref float zAngle, Vector3 Tgt, float AngleLimit) {
        if (AngleLimit <= 0.0f) {
            return;
        }
        Vector3 dir = Tgt - Accessory._GetRealPos();
        dir.z = 0.0f;
        float delta = TPMath.GetAngle2D(dir.x, dir.y) - zAngle - 90.0f;
        TPMath.TrimAngle(ref delta);
        if (delta >= 0.0f) {
            if (delta > AngleLimit) {
                delta = AngleLimit;
            }
        }
        else {
            AngleLimit = -AngleLimit;
            if (delta < AngleLimit) {
                delta = AngleLimit;
            }
        }
        zAngle += delta;
    }
    /// <summary>
    /// The difference is target angle - zAngle + AngleDelta. Example: target 90, zAngle 0 and
    /// AngleDelta 10 give 100 before wrapping and clamping.
    /// </summary>
    protected void _inZEulerAim(ref float zAngle, Vector3 Tgt, float AngleLimit, float AngleDelta) {
        if (AngleLimit <= 0.0f) {
            return;
        }
        Vector3 dir = Tgt - Accessory._GetRealPos();
        dir.z = 0.0f;
        float delta = TPMath.GetAngle2D(dir.x, dir.y);
        delta -= zAngle - AngleDelta;
        TPMath.TrimAngle(ref delta);
        if (delta >= 0.0f) {
            if (delta > AngleLimit) {
                delta = AngleLimit;
            }
        } else {
            AngleLimit = -AngleLimit;
            if (delta < AngleLimit) {
                delta = AngleLimit;
            }
        }
        zAngle += delta;
    }
    /// <summary>
    /// Rotates the self rotation by angle about the transform's up axis, re-read on every pass.
    /// Each pass resets CurVar.SelfQuat to OldVar.SelfQuat before applying Slerp(identity, q,
    /// fCodeTime / time), so progress counts from the start instead of stacking per frame.
    /// </summary>
    private IEnumerator inRotateSelfUp(float angle, float time) {
        while (bExecute) {
            _UpdateTime(time);
            Quaternion q = Quaternion.AngleAxis(angle, Accessory.ownerTransform.up);
            Accessory.CurVar.SelfQuat = Accessory.OldVar.SelfQuat;
            if (bTimeRemain) {
                TPMath.RotateQuat(q, ref Accessory.CurVar);
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            }
            else {
                t = fCodeTime / time;
            }
            TPMath.RotateQuat(Quaternion.Slerp(Quaternion.identity, q, t), ref Accessory.CurVar);
            Accessory._UpdateRotation();
            yield return null;
        }
        Accessory._UpdateVariableSelfQuat();
        Accessory._UpdateRotation();
    }
    /// <summary>
    /// Leaves the accessory alone and writes into coData.data, cast to Quaternion[], which throws
    /// if it holds another type. Each pass stores at coData.idx only this step's partial rotation,
    /// Slerp(identity, q, fTime / time), an increment rather than a running total; the final step
    /// stores the share fTime - fCodeTime.
    /// </summary>
    private IEnumerator inCoRotateSelfUp(TPCoThreadData coData, float angle, float time) {
        var cq = (Quaternion[])coData.data;
        while (bExecute) {
            _UpdateTime(time);
            Quaternion q = Quaternion.AngleAxis(angle, Accessory.ownerTransform.up);
            if (bTimeRemain) {
                float t;
                if (time == 0.0f) {
                    t = 0.0f;
                } else {
                    t = (fTime - fCodeTime) / time;
                }
                cq[coData.idx] = Quaternion.Slerp(Quaternion.identity, q, t);
                break;
            }
            float t2;
            if (time == 0.0f) {
                t2 = 1.0f;
            } else {
                t2 = fTime / time;
            }
            cq[coData.idx] = Quaternion.Slerp(Quaternion.identity, q, t2);
            yield return null;
        }
    }
    /// <summary>
    /// Same as the up-axis rotation, about the transform's right axis.
    /// </summary>
    private IEnumerator inRotateSelfRight(float angle, float time) {
        while (bExecute) {
            _UpdateTime(time);
            Quaternion q = Quaternion.AngleAxis(angle, Accessory.ownerTransform.right);
            Accessory.CurVar.SelfQuat = Accessory.OldVar.SelfQuat;
            if (bTimeRemain) {
                TPMath.RotateQuat(q, ref Accessory.CurVar);
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            TPMath.RotateQuat(Quaternion.Slerp(Quaternion.identity, q, t), ref Accessory.CurVar);
            Accessory._UpdateRotation();
            yield return null;
        }
        Accessory._UpdateVariableSelfQuat();
        Accessory._UpdateRotation();
    }
    /// <summary>
    /// Turns to an absolute rotation of toAngle about the up axis, read once at start; the self
    /// rotation is slerped from OldVar.SelfQuat to it and the final step sets it exactly.
    /// </summary>
    private IEnumerator inRotateToSelfUp(float toAngle, float time) {
        Quaternion q = Quaternion.AngleAxis(toAngle, Accessory.ownerTransform.up);
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                Accessory.CurVar.SelfQuat = q;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            TPMath.SetRotateQuat(Quaternion.Slerp(Accessory.OldVar.SelfQuat, q, t), ref Accessory.CurVar);
            Accessory._UpdateRotation();
            yield return null;
        }
        Accessory._UpdateVariableSelfQuat();
        Accessory._UpdateRotation();
    }
    /// <summary>
    /// Same absolute turn as the up-axis form, about the right axis read at start.
    /// </summary>
    private IEnumerator inRotateToSelfRight(float toAngle, float time) {
        Quaternion q = Quaternion.AngleAxis(toAngle, Accessory.ownerTransform.right);
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                Accessory.CurVar.SelfQuat = q;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            TPMath.SetRotateQuat(Quaternion.Slerp(Accessory.OldVar.SelfQuat, q, t), ref Accessory.CurVar);
            Accessory._UpdateRotation();
            yield return null;
        }
        Accessory._UpdateVariableSelfQuat();
        Accessory._UpdateRotation();
    }
    /// <summary>
    /// Writes per-step increments of the axis rotation into the shared Quaternion[] slot at
    /// coData.idx; the quaternion is normalized once before the loop.
    /// </summary>
    private IEnumerator inCoRotate(TPCoThreadData coData, Vector3 axis, float angle, float time) {
        var cq = (Quaternion[])coData.data;
        Quaternion q = Quaternion.AngleAxis(angle, axis);
        TPMath.QuatNormalize(ref q);
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                float t;
                if (time == 0.0f) {
                    t = 0.0f;
                } else {
                    t = (fTime - fCodeTime) / time;
                }
                cq[coData.idx] = Quaternion.Slerp(Quaternion.identity, q, t);
                break;
            }
            float t2;
            if (time == 0.0f) {
                t2 = 1.0f;
            } else {
                t2 = fTime / time;
            }
            cq[coData.idx] = Quaternion.Slerp(Quaternion.identity, q, t2);
            yield return null;
        }
    }
    /// <summary>
    /// Same per-step increments as the axis form, for a given quaternion normalized once before the
    /// loop.
    /// </summary>
    private IEnumerator inCoRotate(TPCoThreadData coData, Quaternion q, float time) {
        var cq = (Quaternion[])coData.data;
        TPMath.QuatNormalize(ref q);
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                float t;
                if (time == 0.0f) {
                    t = 0.0f;
                }
                else {
                    t = (fTime - fCodeTime) / time;
                }
                cq[coData.idx] = Quaternion.Slerp(Quaternion.identity, q, t);
                break;
            }
            float t2;
            if (time == 0.0f) {
                t2 = 1.0f;
            }
            else {
                t2 = fTime / time;
            }
            cq[coData.idx] = Quaternion.Slerp(Quaternion.identity, q, t2);
            yield return null;
        }
    }
    /// <summary>
    /// Timed relative rotation by a normalized q, counted from OldVar.SelfQuat on every pass; the
    /// final step applies q in full.
    /// </summary>
    private IEnumerator inRotate(Quaternion q, float time) {
        TPMath.QuatNormalize(ref q);
        while (bExecute) {
            _UpdateTime(time);
            Accessory.CurVar.SelfQuat = Accessory.OldVar.SelfQuat;
            if (bTimeRemain) {
                TPMath.RotateQuat(q, ref Accessory.CurVar);
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            }
            else {
                t = fCodeTime / time;
            }
            TPMath.RotateQuat(Quaternion.Slerp(Quaternion.identity, q, t), ref Accessory.CurVar);
            Accessory._UpdateRotation();
            yield return null;
        }
        Accessory._UpdateVariableSelfQuat();
        Accessory._UpdateRotation();
    }
    /// <summary>
    /// Timed relative rotation by angle about a fixed axis, counted from OldVar.SelfQuat on every
    /// pass.
    /// </summary>
    private IEnumerator inRotate(Vector3 axis, float angle, float time) {
        Quaternion q = Quaternion.AngleAxis(angle, axis);
        TPMath.QuatNormalize(ref q);
        while (bExecute) {
            _UpdateTime(time);
            Accessory.CurVar.SelfQuat = Accessory.OldVar.SelfQuat;
            if (bTimeRemain) {
                TPMath.RotateQuat(q, ref Accessory.CurVar);
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            TPMath.RotateQuat(Quaternion.Slerp(Quaternion.identity, q, t), ref Accessory.CurVar);
            Accessory._UpdateRotation();
            yield return null;
        }
        Accessory._UpdateVariableSelfQuat();
        Accessory._UpdateRotation();
    }
    /// <summary>
    /// tgt[0] at launch is the base; each pass resets the slot to that base and multiplies the
    /// partial rotation on the left, and the final step applies q in full.
    /// </summary>
    private IEnumerator inRotate(Quaternion[] tgt, Vector3 axis, float angle, float time) {
        Quaternion q = Quaternion.AngleAxis(angle, axis);
        Quaternion oldq = tgt[0];
        TPMath.QuatNormalize(ref q);
        while (bExecute) {
            _UpdateTime(time);
            tgt[0] = oldq; // Do not modify - for random call
            if (bTimeRemain) {
                tgt[0] = q * tgt[0];
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            tgt[0] = Quaternion.Slerp(Quaternion.identity, q, t) * tgt[0];
            yield return null;
        }
    }
    /// <summary>
    /// Turns to the absolute rotation AngleAxis(toAngle, axis), slerped from OldVar.SelfQuat; the
    /// final step sets it exactly.
    /// </summary>
    private IEnumerator inRotateTo(Vector3 axis, float toAngle, float time) {
        Quaternion q = Quaternion.AngleAxis(toAngle, axis);
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                Accessory.CurVar.SelfQuat = q;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            TPMath.SetRotateQuat(Quaternion.Slerp(Accessory.OldVar.SelfQuat, q, t), ref Accessory.CurVar);
            Accessory._UpdateRotation();
            yield return null;
        }
        Accessory._UpdateVariableSelfQuat();
        Accessory._UpdateRotation();
    }
    /// <summary>
    /// Turns to toQuat, slerped from OldVar.SelfQuat; the final step sets it exactly.
    /// </summary>
    private IEnumerator inRotateTo(Quaternion toQuat, float time) {
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                Accessory.CurVar.SelfQuat = toQuat;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            TPMath.SetRotateQuat(Quaternion.Slerp(Accessory.OldVar.SelfQuat, toQuat, t), ref Accessory.CurVar);
            Accessory._UpdateRotation();
            yield return null;
        }
        Accessory._UpdateVariableSelfQuat();
        Accessory._UpdateRotation();
    }
    /// <summary>
    /// Timed relative rotation of DirQuat instead of SelfQuat, counted from OldVar.DirQuat on every
    /// pass; the rotation is refreshed only while bFaceToDir is on.
    /// </summary>
    private IEnumerator inDirRotate(Vector3 axis, float angle, float time) {
        Quaternion q = Quaternion.AngleAxis(angle, axis);
        TPMath.QuatNormalize(ref q);
        while (bExecute) {
            _UpdateTime(time);
            Accessory.CurVar.DirQuat = Accessory.OldVar.DirQuat;	// Do not modify - for random call
            if (bTimeRemain) {
                TPMath.DirRotateQuat(q, ref Accessory.CurVar);
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            TPMath.DirRotateQuat(Quaternion.Slerp(Quaternion.identity, q, t), ref Accessory.CurVar);
            if (Accessory.bFaceToDir) {
                Accessory._UpdateRotation();
            }
            yield return null;
        }
        Accessory._UpdateVariableDirQuat();
        if (Accessory.bFaceToDir) {
            Accessory._UpdateRotation();
        }
    }
    /// <summary>
    /// Target direction is LookRotation(axis), taken once at start; DirQuat is slerped from
    /// OldVar.DirQuat to it.
    /// </summary>
    private IEnumerator inDir(Vector3 axis, float time) {
        Quaternion q = Quaternion.LookRotation(axis);
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                Accessory.CurVar.DirQuat = q;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            Accessory.CurVar.DirQuat = Quaternion.Slerp(Accessory.OldVar.DirQuat, q, t);
            if (Accessory.bFaceToDir) {
                Accessory._UpdateRotation();
            }
            yield return null;
        }
        Accessory._UpdateVariableDirQuat();
        if (Accessory.bFaceToDir) {
            Accessory._UpdateRotation();
        }
    }
    /// <summary>
    /// The random target direction is drawn once, when the coroutine starts, not on every pass.
    /// </summary>
    private IEnumerator inDirRnd(Vector3 axis, float angleRange, float time) {
        Quaternion q = TPMath.RandomDirQuat(axis, angleRange);
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                Accessory.CurVar.DirQuat = q;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            Accessory.CurVar.DirQuat = Quaternion.Slerp(Accessory.OldVar.DirQuat, q, t);
            if (Accessory.bFaceToDir) {
                Accessory._UpdateRotation();
            }
            yield return null;
        }
        Accessory._UpdateVariableDirQuat();
        if (Accessory.bFaceToDir) {
            Accessory._UpdateRotation();
        }
    }
    /// <summary>
    /// Random target in the angleMin to angleMax band, drawn once at start, then slerped to like a
    /// fixed direction.
    /// </summary>
    private IEnumerator inDirRndRange(Vector3 axis, float angleMin, float angleMax, float time) {
        Quaternion q = TPMath.RandomDirRangeQuat(axis, angleMin, angleMax);
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                Accessory.CurVar.DirQuat = q;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            Accessory.CurVar.DirQuat = Quaternion.Slerp(Accessory.OldVar.DirQuat, q, t);
            if (Accessory.bFaceToDir) {
                Accessory._UpdateRotation();
            }
            yield return null;
        }
        Accessory._UpdateVariableDirQuat();
        if (Accessory.bFaceToDir) {
            Accessory._UpdateRotation();
        }
    }
    /// <summary>
    /// Slerps DirQuat from OldVar.DirQuat to q; the final step sets q exactly.
    /// </summary>
    private IEnumerator inDir(Quaternion q, float time) {
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                Accessory.CurVar.DirQuat = q;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            Accessory.CurVar.DirQuat = Quaternion.Slerp(Accessory.OldVar.DirQuat, q, t);
            if (Accessory.bFaceToDir) {
                Accessory._UpdateRotation();
            }
            yield return null;
        }
        Accessory._UpdateVariableDirQuat();
        if (Accessory.bFaceToDir) {
            Accessory._UpdateRotation();
        }
    }
    /// <summary>
    /// angleLimit is a turn budget spread over time: each pass may turn DirQuat by at most
    /// angleLimit × fTime / time toward the target's current position. Example: 90 degrees over 2 s
    /// with 0.5 s frames allows 22.5 degrees per frame. DirQuat changes in place and OldVar is not
    /// read. A null target only waits out the time.
    /// </summary>
    private IEnumerator inAim(TPObjectSuper tgtNPC, float angleLimit, float time) {
        while (bExecute) {
            _UpdateTime(time);
            if (tgtNPC == null) {
                if (bTimeRemain) {
                    break;
                }
                yield return null;
            } else {
                if (bTimeRemain) {
                    float t;
                    if (time == 0.0f) {
                        t = 0.0f;
                    } else {
                        t = (fTime - fCodeTime) / time;
                    }
                    float anglim = Mathf.Lerp(0.0f, angleLimit, t);
                    _inAimQuat(tgtNPC.thisTransform.position, anglim, ref Accessory.CurVar.DirQuat);
                    break;
                }
                float t2;
                if (time == 0.0f) {
                    t2 = 0.0f;
                } else {
                    t2 = fTime / time;
                }
                float anglim2 = Mathf.Lerp(0.0f, angleLimit, t2);
                _inAimQuat(tgtNPC.thisTransform.position, anglim2, ref Accessory.CurVar.DirQuat);
                if (Accessory.bFaceToDir) {
                    Accessory._UpdateRotation();
                }
            }
            yield return null;
        }
        Accessory._UpdateVariableDirQuat();
        if (Accessory.bFaceToDir) {
            Accessory._UpdateRotation();
        }
    }
    /// <summary>
    /// Same budgeted aim toward a fixed position.
    /// </summary>
    private IEnumerator inAim(Vector3 tgtPos, float angleLimit, float time) {
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                float t;
                if (time == 0.0f) {
                    t = 0.0f;
                } else {
                    t = (fTime - fCodeTime) / time;
                }
                float anglim = Mathf.Lerp(0.0f, angleLimit, t);
                _inAimQuat(tgtPos, anglim, ref Accessory.CurVar.DirQuat);
                break;
            }
            float t2;
            if (time == 0.0f) {
                t2 = 0.0f;
            } else {
                t2 = fTime / time;
            }
            float anglim2 = Mathf.Lerp(0.0f, angleLimit, t2);
            _inAimQuat(tgtPos, anglim2, ref Accessory.CurVar.DirQuat);
            if (Accessory.bFaceToDir) {
                Accessory._UpdateRotation();
            }
            yield return null;
        }
        Accessory._UpdateVariableDirQuat();
        if (Accessory.bFaceToDir) {
            Accessory._UpdateRotation();
        }
    }
    /// <summary>
    /// Same budgeted aim toward a fixed position, with the aimed rotation offset by angleDelta
    /// about axisDelta.
    /// </summary>
    private IEnumerator inAim(Vector3 tgtPos, Vector3 axisDelta, float angleDelta, float angleLimit, float time) {
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                float t;
                if (time == 0.0f) {
                    t = 0.0f;
                } else {
                    t = (fTime - fCodeTime) / time;
                }
                float anglim = Mathf.Lerp(0.0f, angleLimit, t);
                _inAimQuat(tgtPos, axisDelta, angleDelta, anglim, ref Accessory.CurVar.DirQuat);
                break;
            }
            float t2;
            if (time == 0.0f) {
                t2 = 0.0f;
            } else {
                t2 = fTime / time;
            }
            float anglim2 = Mathf.Lerp(0.0f, angleLimit, t2);
            _inAimQuat(tgtPos, axisDelta, angleDelta, anglim2, ref Accessory.CurVar.DirQuat);
            if (Accessory.bFaceToDir) {
                Accessory._UpdateRotation();
            }
            yield return null;
        }
        Accessory._UpdateVariableDirQuat();
        if (Accessory.bFaceToDir) {
            Accessory._UpdateRotation();
        }
    }
    /// <summary>
    /// Budgeted aim that only turns toward the target's horizontal heading.
    /// </summary>
    private IEnumerator inYBaseAim(TPObjectSuper tgtNPC, float angleLimit, float time) {
        while (bExecute) {
            _UpdateTime(time);
            if (tgtNPC == null) {
                if (bTimeRemain) {
                    break;
                }
                yield return null;
            } else {
                if (bTimeRemain) {
                    float t;
                    if (time == 0.0f) {
                        t = 0.0f;
                    } else {
                        t = (fTime - fCodeTime) / time;
                    }
                    float anglim = Mathf.Lerp(0.0f, angleLimit, t);
                    _inYBaseAimQuat(tgtNPC.thisTransform.position, anglim, ref Accessory.CurVar.DirQuat);
                    break;
                }
                float t2;
                if (time == 0.0f) {
                    t2 = 0.0f;
                } else {
                    t2 = fTime / time;
                }
                float anglim2 = Mathf.Lerp(0.0f, angleLimit, t2);
                _inYBaseAimQuat(tgtNPC.thisTransform.position, anglim2, ref Accessory.CurVar.DirQuat);
                if (Accessory.bFaceToDir) {
                    Accessory._UpdateRotation();
                }
            }
            yield return null;
        }
        Accessory._UpdateVariableDirQuat();
        if (Accessory.bFaceToDir) {
            Accessory._UpdateRotation();
        }
    }
    /// <summary>
    /// Budgeted horizontal aim toward a fixed position.
    /// </summary>
    private IEnumerator inYBaseAim(Vector3 tgtPos, float angleLimit, float time) {
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                float t;
                if (time == 0.0f) {
                    t = 0.0f;
                } else {
                    t = (fTime - fCodeTime) / time;
                }
                float anglim = Mathf.Lerp(0.0f, angleLimit, t);
                _inYBaseAimQuat(tgtPos, anglim, ref Accessory.CurVar.DirQuat);
                break;
            }
            float t2;
            if (time == 0.0f) {
                t2 = 0.0f;
            } else {
                t2 = fTime / time;
            }
            float anglim2 = Mathf.Lerp(0.0f, angleLimit, t2);
            _inYBaseAimQuat(tgtPos, anglim2, ref Accessory.CurVar.DirQuat);
            if (Accessory.bFaceToDir) {
                Accessory._UpdateRotation();
            }
            yield return null;
        }
        Accessory._UpdateVariableDirQuat();
        if (Accessory.bFaceToDir) {
            Accessory._UpdateRotation();
        }
    }
    /// <summary>
    /// Budgeted horizontal aim at an object, with the aimed heading offset by angleDelta about up.
    /// </summary>
    private IEnumerator inYBaseAim(TPObjectSuper tgtNPC, float angleLimit, float time, float angleDelta) {
        while (bExecute) {
            _UpdateTime(time);
            if (tgtNPC == null) {
                if (bTimeRemain) {
                    break;
                }
                yield return null;
            } else {
                if (bTimeRemain) {
                    float t;
                    if (time == 0.0f) {
                        t = 0.0f;
                    } else {
                        t = (fTime - fCodeTime) / time;
                    }
                    float anglim = Mathf.Lerp(0.0f, angleLimit, t);
                    _inYBaseAimQuat(tgtNPC.thisTransform.position, anglim, angleDelta, ref Accessory.CurVar.DirQuat);
                    break;
                }
                float t2;
                if (time == 0.0f) {
                    t2 = 0.0f;
                } else {
                    t2 = fTime / time;
                }
                float anglim2 = Mathf.Lerp(0.0f, angleLimit, t2);
                _inYBaseAimQuat(tgtNPC.thisTransform.position, anglim2, angleDelta, ref Accessory.CurVar.DirQuat);
                if (Accessory.bFaceToDir) {
                    Accessory._UpdateRotation();
                }
            }
            yield return null;
        }
        Accessory._UpdateVariableDirQuat();
        if (Accessory.bFaceToDir) {
            Accessory._UpdateRotation();
        }
    }
    /// <summary>
    /// Budgeted horizontal aim at a fixed position with the angleDelta offset.
    /// </summary>
    private IEnumerator inYBaseAim(Vector3 tgtPos, float angleLimit, float time, float angleDelta) {
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                float t;
                if (time == 0.0f) {
                    t = 0.0f;
                } else {
                    t = (fTime - fCodeTime) / time;
                }
                float anglim = Mathf.Lerp(0.0f, angleLimit, t);
                _inYBaseAimQuat(tgtPos, anglim, angleDelta, ref Accessory.CurVar.DirQuat);
                break;
            }
            float t2;
            if (time == 0.0f) {
                t2 = 0.0f;
            } else {
                t2 = fTime / time;
            }
            float anglim2 = Mathf.Lerp(0.0f, angleLimit, t2);
            _inYBaseAimQuat(tgtPos, anglim2, angleDelta, ref Accessory.CurVar.DirQuat);
            if (Accessory.bFaceToDir) {
                Accessory._UpdateRotation();
            }
            yield return null;
        }
        Accessory._UpdateVariableDirQuat();
        if (Accessory.bFaceToDir) {
            Accessory._UpdateRotation();
        }
    }
    /// <summary>
    /// Turns the transform's z euler angle toward the target at up to angleLimitPerSec degrees per
    /// second, limit × fTime per step, unlike the aims above whose limit is a total over time.
    /// Example: 180 degrees per second and a 0.02 s step allow 3.6 degrees. eulerAngles are written
    /// directly and then synced through _SyncRotation.
    /// </summary>
    private IEnumerator inZEulerAim(TPObjectSuper tgtNPC, float angleLimitPerSec, float time) {
        while (bExecute) {
            _UpdateTime(time);
            if (tgtNPC == null) {
                if (bTimeRemain) {
                    break;
                }
                yield return null;
            }
            else {
                Vector3 euler = Accessory.ownerTransform.eulerAngles;
                if (bTimeRemain) {
                    float anglim;
                    if (time == 0.0f) {
                        anglim = 0.0f;
                    }
                    else {
                        anglim = angleLimitPerSec * (fTime - fCodeTime);
                    }
                    _inZEulerAim(ref euler.z, tgtNPC.thisTransform.position, anglim);
                    Accessory.ownerTransform.eulerAngles = euler;
                    break;
                }
                float anglim2;
                if (time == 0.0f) {
                    anglim2 = 0.0f;
                }
                else {
                    anglim2 = angleLimitPerSec * fTime;
                }
                _inZEulerAim(ref euler.z, tgtNPC.thisTransform.position, anglim2);
                Accessory.ownerTransform.eulerAngles = euler;
                Accessory._SyncRotation();
            }
            yield return null;
        }
        Accessory._SyncRotation();
    }
    /// <summary>
    /// Quarter-turn-offset z aim at a position supplied by tgtFun, which is called once per pass so
    /// the target may move.
    /// </summary>
    private IEnumerator inZEulerAimUp0(Vector3Ref tgtFun, float angleLimitPerSec, float time) {
        while (bExecute) {
            _UpdateTime(time);
            if (tgtFun == null) {
                if (bTimeRemain) {
                    break;
                }
                yield return null;
            }
            else {
                Vector3 euler = Accessory.ownerTransform.eulerAngles;
                if (bTimeRemain) {
                    float anglim;
                    if (time == 0.0f) {
                        anglim = 0.0f;
                    }
                    else {
                        anglim = angleLimitPerSec * (fTime - fCodeTime);
                    }
                    Vector3 tgtPos;
                    tgtFun(out tgtPos);
                    _inZEulerAimUp0(ref euler.z, tgtPos, anglim);
                    Accessory.ownerTransform.eulerAngles = euler;
                    break;
                }
                float anglim2;
                if (time == 0.0f) {
                    anglim2 = 0.0f;
                }
                else {
                    anglim2 = angleLimitPerSec * fTime;
                }
                Vector3 tgtPos2;
                tgtFun(out tgtPos2);
                _inZEulerAimUp0(ref euler.z, tgtPos2, anglim2);
                Accessory.ownerTransform.eulerAngles = euler;
                Accessory._SyncRotation();
            }
            yield return null;
        }
        Accessory._SyncRotation();
    }
    /// <summary>
    /// Quarter-turn-offset z aim at an object's position, limited per second.
    /// </summary>
    private IEnumerator inZEulerAimUp0(TPObjectSuper tgtNPC, float angleLimitPerSec, float time) {
        while (bExecute) {
            _UpdateTime(time);
            if (tgtNPC == null) {
                if (bTimeRemain) {
                    break;
                }
                yield return null;
            }
            else {
                Vector3 euler = Accessory.ownerTransform.eulerAngles;
                if (bTimeRemain) {
                    float anglim;
                    if (time == 0.0f) {
                        anglim = 0.0f;
                    }
                    else {
                        anglim = angleLimitPerSec * (fTime - fCodeTime);
                    }
                    _inZEulerAimUp0(ref euler.z, tgtNPC.thisTransform.position, anglim);
                    Accessory.ownerTransform.eulerAngles = euler;
                    break;
                }
                float anglim2;
                if (time == 0.0f) {
                    anglim2 = 0.0f;
                }
                else {
                    anglim2 = angleLimitPerSec * fTime;
                }
                _inZEulerAimUp0(ref euler.z, tgtNPC.thisTransform.position, anglim2);
                Accessory.ownerTransform.eulerAngles = euler;
                Accessory._SyncRotation();
            }
            yield return null;
        }
        Accessory._SyncRotation();
    }
    /// <summary>
    /// Per-second z aim at a fixed position.
    /// </summary>
    private IEnumerator inZEulerAim(Vector3 tgtPos, float angleLimitPerSec, float time) {
        while (bExecute) {
            _UpdateTime(time);
            Vector3 euler = Accessory.ownerTransform.eulerAngles;
            if (bTimeRemain) {
                float anglim;
                if (time == 0.0f) {
                    anglim = 0.0f;
                } else {
                    anglim = angleLimitPerSec * (fTime - fCodeTime);
                }
                _inZEulerAim(ref euler.z, tgtPos, anglim);
                Accessory.ownerTransform.eulerAngles = euler;
                break;
            }
            float anglim2;
            if (time == 0.0f) {
                anglim2 = 0.0f;
            } else {
                anglim2 = angleLimitPerSec * fTime;
            }
            _inZEulerAim(ref euler.z, tgtPos, anglim2);
            Accessory.ownerTransform.eulerAngles = euler;
            Accessory._SyncRotation();
            yield return null;
        }
        Accessory._SyncRotation();
    }
    /// <summary>
    /// Per-second z aim at an object with angleDelta added to the target angle.
    /// </summary>
    private IEnumerator inZEulerAim(TPObjectSuper tgtNPC, float angleLimitPerSec, float time, float angleDelta) {
        while (bExecute) {
            _UpdateTime(time);
            if (tgtNPC == null) {
                if (bTimeRemain) {
                    break;
                }
                yield return null;
            } else {
                Vector3 euler = Accessory.ownerTransform.eulerAngles;
                if (bTimeRemain) {
                    float anglim;
                    if (time == 0.0f) {
                        anglim = 0.0f;
                    } else {
                        anglim = angleLimitPerSec * (fTime - fCodeTime);
                    }
                    _inZEulerAim(ref euler.z, tgtNPC.thisTransform.position, anglim, angleDelta);
                    Accessory.ownerTransform.eulerAngles = euler;
                    break;
                }
                float anglim2;
                if (time == 0.0f) {
                    anglim2 = 0.0f;
                } else {
                    anglim2 = angleLimitPerSec * fTime;
                }
                _inZEulerAim(ref euler.z, tgtNPC.thisTransform.position, anglim2, angleDelta);
                Accessory.ownerTransform.eulerAngles = euler;
                Accessory._SyncRotation();
            }
            yield return null;
        }
        Accessory._SyncRotation();
    }
    /// <summary>
    /// Per-second z aim at a fixed position with angleDelta added to the target angle.
    /// </summary>
    private IEnumerator inZEulerAim(Vector3 tgtPos, float angleLimitPerSec, float time, float angleDelta) {
        while (bExecute) {
            _UpdateTime(time);
            Vector3 euler = Accessory.ownerTransform.eulerAngles;
            if (bTimeRemain) {
                float anglim;
                if (time == 0.0f) {
                    anglim = 0.0f;
                } else {
                    anglim = angleLimitPerSec * (fTime - fCodeTime);
                }
                _inZEulerAim(ref euler.z, tgtPos, anglim, angleDelta);
                Accessory.ownerTransform.eulerAngles = euler;
                break;
            }
            float anglim2;
            if (time == 0.0f) {
                anglim2 = 0.0f;
            } else { 
                anglim2 = angleLimitPerSec * fTime;
            }
            _inZEulerAim(ref euler.z, tgtPos, anglim2, angleDelta);
            Accessory.ownerTransform.eulerAngles = euler;
            Accessory._SyncRotation();
            yield return null;
        }
        Accessory._SyncRotation();
    }
    /// <summary>
    /// Per-second z aim at a position from tgtFun, called once per pass, with angleDelta added to
    /// the target angle.
    /// </summary>
    private IEnumerator inZEulerAim(Vector3Ref tgtFun, float angleLimitPerSec, float time, float angleDelta) {
        while (bExecute) {
            _UpdateTime(time);
            if (tgtFun == null) {
                if (bTimeRemain) {
                    break;
                }
                yield return null;
            } else {
                Vector3 euler = Accessory.ownerTransform.eulerAngles;
                if (bTimeRemain) {
                    float anglim;
                    if (time == 0.0f) {
                        anglim = 0.0f;
                    } else {
                        anglim = angleLimitPerSec * (fTime - fCodeTime);
                    }
                    Vector3 tgtPos;
                    tgtFun(out tgtPos);
                    _inZEulerAim(ref euler.z, tgtPos, anglim, angleDelta);
                    Accessory.ownerTransform.eulerAngles = euler;
                    break;
                }
                float anglim2;
                if (time == 0.0f) {
                    anglim2 = 0.0f;
                } else {
                    anglim2 = angleLimitPerSec * fTime;
                }
                Vector3 tgtPos2;
                tgtFun(out tgtPos2);
                _inZEulerAim(ref euler.z, tgtPos2, anglim2, angleDelta);
                Accessory.ownerTransform.eulerAngles = euler;
                Accessory._SyncRotation();
            }
            yield return null;
        }
        Accessory._SyncRotation();
    }
    /// <summary>
    /// Sets z to the start angle plus angle × fCodeTime / time; the start is read once, while x and
    /// y are re-read from the transform on every pass.
    /// </summary>
    private IEnumerator inZEulerRotate(float angle, float time) {
        float resZEuler = Accessory.ownerTransform.eulerAngles.z;
        while (bExecute) {
            _UpdateTime(time);
            Vector3 euler = Accessory.ownerTransform.eulerAngles;
            if (bTimeRemain) {
                euler.z = resZEuler + angle;
                Accessory.ownerTransform.eulerAngles = euler;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            euler.z = resZEuler + Mathf.Lerp(0.0f, angle, t);
            Accessory.ownerTransform.eulerAngles = euler;
            yield return null;
        }
        Accessory._SyncRotation();
    }
    /// <summary>
    /// The difference to toAngle is wrapped with TrimAngle and toAngle is rewritten as start plus
    /// that difference, so the lerp runs over the wrapped difference rather than the raw one.
    /// </summary>
    private IEnumerator inZEulerRotateTo(float toAngle, float time) {
        float resZEuler = Accessory.ownerTransform.eulerAngles.z;
        float fDelAngle = toAngle - resZEuler;
        TPMath.TrimAngle(ref fDelAngle);
        toAngle = resZEuler + fDelAngle;
        while (bExecute) {
            _UpdateTime(time);
            Vector3 euler = Accessory.ownerTransform.eulerAngles;
            if (bTimeRemain) {
                euler.z = toAngle;
                Accessory.ownerTransform.eulerAngles = euler;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            euler.z = Mathf.Lerp(resZEuler, toAngle, t);
            Accessory.ownerTransform.eulerAngles = euler;
            yield return null;
        }
        Accessory._SyncRotation();
    }
    /// <summary>
    /// Same wrapped turn on localEulerAngles, relative to the parent.
    /// </summary>
    private IEnumerator inZEulerRotateToLocal(float toAngle, float time) {
        float resZEuler = Accessory.ownerTransform.localEulerAngles.z;
        float fDelAngle = toAngle - resZEuler;
        TPMath.TrimAngle(ref fDelAngle);
        toAngle = resZEuler + fDelAngle;
        while (bExecute) {
            _UpdateTime(time);
            Vector3 euler = Accessory.ownerTransform.localEulerAngles;
            if (bTimeRemain) {
                euler.z = toAngle;
                Accessory.ownerTransform.localEulerAngles = euler;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            euler.z = Mathf.Lerp(resZEuler, toAngle, t);
            Accessory.ownerTransform.localEulerAngles = euler;
            yield return null;
        }
        Accessory._SyncRotation();
    }
    /// <summary>
    /// Sets the velocity to vec rotated by the reached part of angle; vec is fixed, so the object's
    /// current speed is not used. The final value is written after the loop, which also happens
    /// after an EndThread stop.
    /// </summary>
    private IEnumerator inVel2DRotate(Vector2 vec, float angle, float time) {
        Vector2 resVec = vec;
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                resVec = vec.Rotate(angle);
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            resVec = vec.Rotate(Mathf.Lerp(0.0f, angle, t));
            Accessory.owner.Velocity2DUpdate(resVec);
            yield return null;
        }
        Accessory.owner.Velocity2DUpdate(resVec);
    }
    /// <summary>
    /// The direction comes from the velocity at start, normalized; the speed is re-read on every
    /// pass, so speed changes from other coroutines are kept while the direction turns. A zero
    /// starting velocity normalizes to zero and stays zero.
    /// </summary>
    private IEnumerator inVel2DRotate(float angle, float time) {
        Vector2 vec = Accessory.owner.GetVelocity2D();
        Vector2 resVec = vec;
        vec = vec.normalized;
        while (bExecute) {
            _UpdateTime(time);
            float speed = Accessory.owner.GetVelocity2D().magnitude;
            if (bTimeRemain) {
                resVec = vec.Rotate(angle) * speed;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            resVec = vec.Rotate(Mathf.Lerp(0.0f, angle, t)) * speed;
            Accessory.owner.Velocity2DUpdate(resVec);
            yield return null;
        }
        Accessory.owner.Velocity2DUpdate(resVec);
    }
    /// <summary>
    /// Same turn as the velocity rotation, with transform.up also set to the new velocity on each
    /// pass and after the loop.
    /// </summary>
    private IEnumerator inVel2DFaceToRotate(float angle, float time) {
        Vector2 vec = Accessory.owner.GetVelocity2D();
        Vector2 resVec = vec;
        vec = vec.normalized;
        while (bExecute) {
            _UpdateTime(time);
            float speed = Accessory.owner.GetVelocity2D().magnitude;
            if (bTimeRemain) {
                resVec = vec.Rotate(angle) * speed;
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            var curAngle = Mathf.Lerp(0.0f, angle, t);
            resVec = vec.Rotate(curAngle) * speed;
            Accessory.ownerTransform.up = resVec;
            Accessory.owner.Velocity2DUpdate(resVec);
            yield return null;
        }
        Accessory.ownerTransform.up = resVec;
        Accessory.owner.Velocity2DUpdate(resVec);
    }
    /// <summary>
    /// Aims the transform's z at the target, then sets the velocity to speed × transform.up, so the
    /// motion follows the facing.
    /// </summary>
    private IEnumerator inVel2DZEulerAimUp0(TPObjectSuper tgtNPC, float angleLimitPerSec, float time) {
        while (bExecute) {
            _UpdateTime(time);
            if (tgtNPC == null) {
                if (bTimeRemain) {
                    break;
                }
                yield return null;
            } else {
                Vector3 euler = Accessory.ownerTransform.eulerAngles;
                float speed = Accessory.owner.GetVelocity2D().magnitude;
                if (bTimeRemain) {
                    float anglim;
                    if (time == 0.0f) {
                        anglim = 0.0f;
                    }
                    else {
                        anglim = angleLimitPerSec * (fTime - fCodeTime);
                    }
                    _inZEulerAimUp0(ref euler.z, tgtNPC.thisTransform.position, anglim);
                    Accessory.ownerTransform.eulerAngles = euler;
                    Accessory.owner.Velocity2DUpdate(speed * (Vector2)Accessory.ownerTransform.up);
                    break;
                }
                float anglim2;
                if (time == 0.0f) {
                    anglim2 = 0.0f;
                }
                else {
                    anglim2 = angleLimitPerSec * fTime;
                }
                _inZEulerAimUp0(ref euler.z, tgtNPC.thisTransform.position, anglim2);
                Accessory.ownerTransform.eulerAngles = euler;
                Accessory.owner.Velocity2DUpdate(speed * (Vector2)Accessory.ownerTransform.up);
                Accessory._SyncRotation();
            }
            yield return null;
        }
        Accessory._SyncRotation();
    }
    /// <summary>
    /// Aims the velocity's own angle, from TPMath.GetAngle2DUp0, at the target and rebuilds the
    /// velocity at the same speed; the transform is not touched and no rotation sync is called.
    /// </summary>
    private IEnumerator inVel2DAimUp0(TPObjectSuper tgtNPC, float angleLimitPerSec, float time) {
        while (bExecute) {
            _UpdateTime(time);
            if (tgtNPC == null) {
                if (bTimeRemain) {
                    break;
                }
                yield return null;
            } else {
                Vector2 vel2D = Accessory.owner.GetVelocity2D();
                float speed = vel2D.magnitude;
                float angZ = TPMath.GetAngle2DUp0(vel2D, speed);
                if (bTimeRemain) {
                    float anglim;
                    if (time == 0.0f) {
                        anglim = 0.0f;
                    } else {
                        anglim = angleLimitPerSec * (fTime - fCodeTime);
                    }
                    _inZEulerAimUp0(ref angZ, tgtNPC.thisTransform.position, anglim);
                    Accessory.owner.Velocity2DUpdate(speed * Vector2.up.Rotate(angZ));
                    break;
                }
                float anglim2;
                if (time == 0.0f) {
                    anglim2 = 0.0f;
                } else {
                    anglim2 = angleLimitPerSec * fTime;
                }
                _inZEulerAimUp0(ref angZ, tgtNPC.thisTransform.position, anglim2);
                Accessory.owner.Velocity2DUpdate(speed * Vector2.up.Rotate(angZ));
            }
            yield return null;
        }
    }
    /// <summary>
    /// The aimed angle is the Dir2D angle minus angleDelta, and angleDelta is added back before
    /// writing, so the axis that turns to the target is offset from Dir2D.
    /// </summary>
    private IEnumerator inDir2DAimUp0(TPObjectSuper tgtNPC, float angleDelta, float angleLimitPerSec, float time) {
        while (bExecute) {
            _UpdateTime(time);
            if (tgtNPC == null) {
                if (bTimeRemain) {
                    break;
                }
                yield return null;
            }
            else {
                Vector2 dir2D = Accessory.owner.GetDir2D();
                float angZ = TPMath.GetAngle2DUp0(dir2D, 1) - angleDelta;
                if (bTimeRemain) {
                    float anglim;
                    if (time == 0.0f) {
                        anglim = 0.0f;
                    }
                    else {
                        anglim = angleLimitPerSec * (fTime - fCodeTime);
                    }
                    _inZEulerAimUp0(ref angZ, tgtNPC.thisTransform.position, anglim);
                    angZ += angleDelta;
                    Accessory.owner.Dir2DUpdate(Vector2.up.Rotate(angZ));
                    break;
                }
                float anglim2;
                if (time == 0.0f) {
                    anglim2 = 0.0f;
                }
                else {
                    anglim2 = angleLimitPerSec * fTime;
                }
                _inZEulerAimUp0(ref angZ, tgtNPC.thisTransform.position, anglim2);
                angZ += angleDelta;
                Accessory.owner.Dir2DUpdate(Vector2.up.Rotate(angZ));
            }
            yield return null;
        }
    }
    /// <summary>
    /// Aims the owner's Dir2D at the target, limited per second, and writes it back through
    /// Dir2DUpdate.
    /// </summary>
    private IEnumerator inDir2DAimUp0(TPObjectSuper tgtNPC, float angleLimitPerSec, float time) {
        while (bExecute) {
            _UpdateTime(time);
            if (tgtNPC == null) {
                if (bTimeRemain) {
                    break;
                }
                yield return null;
            }
            else {
                Vector2 dir2D = Accessory.owner.GetDir2D();
                float angZ = TPMath.GetAngle2DUp0(dir2D, 1);
                if (bTimeRemain) {
                    float anglim;
                    if (time == 0.0f) {
                        anglim = 0.0f;
                    }
                    else {
                        anglim = angleLimitPerSec * (fTime - fCodeTime);
                    }
                    _inZEulerAimUp0(ref angZ, tgtNPC.thisTransform.position, anglim);
                    Accessory.owner.Dir2DUpdate(Vector2.up.Rotate(angZ));
                    break;
                }
                float anglim2;
                if (time == 0.0f) {
                    anglim2 = 0.0f;
                }
                else {
                    anglim2 = angleLimitPerSec * fTime;
                }
                _inZEulerAimUp0(ref angZ, tgtNPC.thisTransform.position, anglim2);
                Accessory.owner.Dir2DUpdate(Vector2.up.Rotate(angZ));
            }
            yield return null;
        }
    }
    /// <summary>
    /// Turns Dir2D from its current angle to toAngle by the TrimAngle-wrapped difference, taken
    /// once at start and spread over time; the final direction is written after the loop.
    /// </summary>
    private IEnumerator inDir2DRotateToUp0(float toAngle, float time) {
        Vector2 dir2D = Accessory.owner.GetDir2D();
        Vector2 vec = dir2D;
        float angZ = TPMath.TrimAngle(toAngle - TPMath.GetAngle2DUp0(vec, 1));
        while (bExecute) {
            _UpdateTime(time);
            if (bTimeRemain) {
                dir2D = vec.Rotate(angZ);
                break;
            }
            float t;
            if (time == 0.0f) {
                t = 1.0f;
            } else {
                t = fCodeTime / time;
            }
            dir2D = vec.Rotate(Mathf.Lerp(0.0f, angZ, t));
            Accessory.owner.Dir2DUpdate(dir2D);
            yield return null;
        }
        Accessory.owner.Dir2DUpdate(dir2D);
    }
    /// <summary>
    /// Wrappers for the rotation, direction and aim iterators; each starts it on monoObj and
    /// returns the Coroutine.
    /// </summary>
    public Coroutine CoRotateSelfUp(TPCoThreadData coData, float angle, float time) {
        return monoObj.StartCoroutine(inCoRotateSelfUp(coData, angle, time));
    }
    public Coroutine RotateSelfUp(float angle, float time) {
        return monoObj.StartCoroutine(inRotateSelfUp(angle, time));
    }
    public Coroutine RotateSelfRight(float angle, float time) {
        return monoObj.StartCoroutine(inRotateSelfRight(angle, time));
    }
    public Coroutine CoRotate(TPCoThreadData coData, Vector3 axis, float angle, float time) {
        return monoObj.StartCoroutine(inCoRotate(coData, axis, angle, time));
    }
    public Coroutine CoRotate(TPCoThreadData coData, Quaternion q, float time) {
        return monoObj.StartCoroutine(inCoRotate(coData, q, time));
    }
    public Coroutine Rotate(Vector3 axis, float angle, float time) {
        return monoObj.StartCoroutine(inRotate(axis, angle, time));
    }
    public Coroutine Rotate(Quaternion q, float time) {
        return monoObj.StartCoroutine(inRotate(q, time));
    }
    public Coroutine Rotate(Quaternion[] tgt, Vector3 axis, float angle, float time) {
        return monoObj.StartCoroutine(inRotate(tgt, axis, angle, time));
    }
    public Coroutine RotateToSelfUp(float toAngle, float time) {
        return monoObj.StartCoroutine(inRotateToSelfUp(toAngle, time));
    }
    public Coroutine RotateToSelfRight(float toAngle, float time) {
        return monoObj.StartCoroutine(inRotateToSelfRight(toAngle, time));
    }
    public Coroutine RotateTo(Vector3 axis, float toAngle, float time) {
        return monoObj.StartCoroutine(inRotateTo(axis, toAngle, time));
    }
    /// <summary>
    /// Timed relative rotation about the z axis through the axis-rotation iterator.
    /// </summary>
    public Coroutine SprRotate(float angle, float time) {
        return monoObj.StartCoroutine(inRotate(Vector3.forward, angle, time));
    }
    public Coroutine SprRotateTo(float toAngle, float time) {
        return monoObj.StartCoroutine(inRotateTo(Vector3.forward, toAngle, time));
    }
    public Coroutine RotateTo(Quaternion toQuat, float time) {
        return monoObj.StartCoroutine(inRotateTo(toQuat, time));
    }
    public Coroutine DirRotate(Vector3 axis, float angle, float time) {
        return monoObj.StartCoroutine(inDirRotate(axis, angle, time));
    }
    public Coroutine Dir(Vector3 axis, float time) {
        return monoObj.StartCoroutine(inDir(axis, time));
    }
    public Coroutine DirRnd(Vector3 axis, float angleRange, float time) {
        return monoObj.StartCoroutine(inDirRnd(axis, angleRange, time));
    }
    public Coroutine DirRndRange(Vector3 axis, float angleMin, float angleMax, float time) {
        return monoObj.StartCoroutine(inDirRndRange(axis, angleMin, angleMax, time));
    }
    /// <summary>
    /// The direction to pos is taken from the accessory's real position once, at call time; later
    /// moves do not retarget it.
    /// </summary>
    public Coroutine DirPos(Vector3 pos, float time) {
        return monoObj.StartCoroutine(inDir(pos - Accessory._GetRealPos(), time));
    }
    public Coroutine DirQuat(Quaternion q, float time) {
        return monoObj.StartCoroutine(inDir(q, time));
    }
    public Coroutine Aim(TPObjectSuper tgtObj, float angleLimit, float time) {
        return monoObj.StartCoroutine(inAim(tgtObj, angleLimit, time));
    }
    public Coroutine YBaseAim(TPObjectSuper tgtObj, float angleLimit, float time) {
        return monoObj.StartCoroutine(inYBaseAim(tgtObj, angleLimit, time));
    }
    /// <summary>
    /// angleDelta comes before time here and after it in the iterator; the same swap applies to the
    /// position overload below.
    /// </summary>
    public Coroutine YBaseAim(TPObjectSuper tgtObj, float angleLimit, float angleDelta, float time) {
        return monoObj.StartCoroutine(inYBaseAim(tgtObj, angleLimit, time, angleDelta));
    }
    public Coroutine Aim(Vector3 tgt, float angleLimit, float time) {
        return monoObj.StartCoroutine(inAim(tgt, angleLimit, time));
    }
    public Coroutine Aim(Vector3 tgt, Vector3 axisDelta, float angleDelta, float angleLimit, float time) {
        return monoObj.StartCoroutine(inAim(tgt, axisDelta, angleDelta, angleLimit, time));
    }
    public Coroutine YBaseAim(Vector3 tgt, float angleLimit, float time) {
        return monoObj.StartCoroutine(inYBaseAim(tgt, angleLimit, time));
    }
    public Coroutine YBaseAim(Vector3 tgt, float angleLimit, float angleDelta, float time) {
        return monoObj.StartCoroutine(inYBaseAim(tgt, angleLimit, time, angleDelta));
    }		
    public Coroutine ZEulerAim(TPObjectSuper tgtObj, float angleLimitPerSec, float angleDelta, float time) {
        return monoObj.StartCoroutine(inZEulerAim(tgtObj, angleLimitPerSec, time, angleDelta));
    }
    public Coroutine ZEulerAim(Vector3 tgt, float angleLimitPerSec, float angleDelta, float time) {
        return monoObj.StartCoroutine(inZEulerAim(tgt, angleLimitPerSec, time, angleDelta));
    }
    public Coroutine ZEulerAim(Vector3Ref tgtFun, float angleLimitPerSec, float angleDelta, float time) {
        return monoObj.StartCoroutine(inZEulerAim(tgtFun, angleLimitPerSec, time, angleDelta));
    }
    public Coroutine ZEulerAimUp0(Vector3Ref tgtFun, float angleLimitPerSec, float time) {
        return monoObj.StartCoroutine(inZEulerAimUp0(tgtFun, angleLimitPerSec, time));
    }
    public Coroutine ZEulerAim(TPObjectSuper tgtObj, float angleLimitPerSec, float time) {
        return monoObj.StartCoroutine(inZEulerAim(tgtObj, angleLimitPerSec, time));
    }
    public Coroutine ZEulerAimUp0(TPObjectSuper tgtObj, float angleLimitPerSec, float time) {
        return monoObj.StartCoroutine(inZEulerAimUp0(tgtObj, angleLimitPerSec, time));
    }
    public Coroutine ZEulerAim(Vector3 tgt, float angleLimitPerSec, float time) {
        return monoObj.StartCoroutine(inZEulerAim(tgt, angleLimitPerSec, time));
    }
    public Coroutine ZEulerRotate(float angle, float time) {
        return monoObj.StartCoroutine(inZEulerRotate(angle, time));
    }
    public Coroutine ZEulerRotateTo(float toAngle, float time) {
        return monoObj.StartCoroutine(inZEulerRotateTo(toAngle, time));
    }
    public Coroutine ZEulerRotateToLocal(float toAngle, float time) {
        return monoObj.StartCoroutine(inZEulerRotateToLocal(toAngle, time));
    }
    public Coroutine Vel2DRotate(Vector2 vec, float angle, float time) {
        return monoObj.StartCoroutine(inVel2DRotate(vec, angle, time));
    }
    public Coroutine Vel2DRotate(float angle, float time) {
        return monoObj.StartCoroutine(inVel2DRotate(angle, time));
    }
    public Coroutine Vel2DFaceToRotate(float angle, float time) {
        return monoObj.StartCoroutine(inVel2DFaceToRotate(angle, time));
    }
    public Coroutine Vel2DZEulerAimUp0(TPObjectSuper tgtObj, float angleLimitPerSec, float time) {
        return monoObj.StartCoroutine(inVel2DZEulerAimUp0(tgtObj, angleLimitPerSec, time));
    }
    public Coroutine Vel2DAimUp0(TPObjectSuper tgtObj, float angleLimitPerSec, float time) {
        return monoObj.StartCoroutine(inVel2DAimUp0(tgtObj, angleLimitPerSec, time));
    }
    public Coroutine Dir2DAimUp0(TPObjectSuper tgtObj, float angleLimitPerSec, float time) {
        return monoObj.StartCoroutine(inDir2DAimUp0(tgtObj, angleLimitPerSec, time));
    }
    public Coroutine Dir2DAimUp0(TPObjectSuper tgtObj, float angleDelta, float angleLimitPerSec, float time) {
        return monoObj.StartCoroutine(inDir2DAimUp0(tgtObj, angleDelta, angleLimitPerSec, time));
    }
    public Coroutine Dir2DRotateToUp0(float toAngle, float time) {
        return monoObj.StartCoroutine(inDir2DRotateToUp0(toAngle, time));
    }
}
