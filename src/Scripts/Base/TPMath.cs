/*
 * Numeric helpers: epsilon zero tests, random ranges from Unity's Random, constant-acceleration
 * formulas, normalized quaternion updates on TPObjectVar, clamped integer lerps, angle wrapping
 * and 2D angles.
 */
using UnityEngine;

public static class TPMath {
    const float EPSILON = 0.00001f;

    public static bool FloatIsZero(float f) {
        return f < EPSILON && f > -EPSILON;
    }
    public static bool Vec3IsZero(Vector3 v) {
        return FloatIsZero(v.x) && FloatIsZero(v.y) && FloatIsZero(v.z);
    }

    public static int RandomInt(int max) {
        return RandomInt(0, max);
    }
    /// <summary>
    /// Unity's integer Random.Range excludes max, so RandomInt(3) gives 0, 1 or 2.
    /// </summary>
    public static int RandomInt(int min, int max) {
        return Random.Range(min, max);
    }
    public static float RandomFloat(float max) {
        return RandomFloat(0.0f, max);
    }
    public static float RandomFloat(float min, float max) {
        return Random.Range(min, max);
    }

    // acceleration that covers s from rest in t, and distance covered in t: s = acc * t * t / 2
    public static float AccRevertAccAcc(float s, float t) {
        // Zero time returns 0 instead of dividing by zero; s = 10 and t = 2 give 5.
        if (FloatIsZero(t)) {
            return 0.0f;
        }
        return 2.0f * s / (t * t);
    }
    public static float AccAccLenSec(float acc, float t) {
        return 0.5f * acc * t * t;
    }

    public static void QuatNormalize(ref Quaternion q) {
        float len = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
        // A zero-length quaternion can't be scaled to unit length, so it becomes the identity.
        if (FloatIsZero(len)) {
            q = Quaternion.identity;
            return;
        }
        len = 1.0f / len;
        q.x *= len;
        q.y *= len;
        q.z *= len;
        q.w *= len;
    }
    public static void RotateQuat(Quaternion q, ref TPObjectVar v) {
        // q multiplies from the left, so it acts after the current rotation; renormalizing keeps
        // float drift from growing.
        v.SelfQuat = q * v.SelfQuat;
        QuatNormalize(ref v.SelfQuat);
    }
    public static void SetRotateQuat(Quaternion q, ref TPObjectVar v) {
        v.SelfQuat = q;
        QuatNormalize(ref v.SelfQuat);
    }
    public static void DirRotateQuat(Quaternion q, ref TPObjectVar v) {
        v.DirQuat = q * v.DirQuat;
        QuatNormalize(ref v.DirQuat);
    }
    public static Quaternion RandomDirQuat(Vector3 axis, float angleRange) {
        return RandomDirRangeQuat(axis, 0.0f, angleRange);
    }
    // a direction leaning from axis by angleMin..angleMax degrees, toward a random side
    public static Quaternion RandomDirRangeQuat(Vector3 axis, float angleMin, float angleMax) {
        Quaternion side = Quaternion.AngleAxis(RandomFloat(0.0f, 360.0f), Vector3.forward);
        Quaternion lean = Quaternion.AngleAxis(RandomFloat(angleMin, angleMax), Vector3.right);
        // Applied right to left: lean tips +z away by the chosen angle, side turns that tilt to a
        // random bearing around +z, and LookRotation carries +z onto axis.
        return Quaternion.LookRotation(axis) * side * lean;
    }

    public static long LongLerp(long from, long to, float t) {
        if (t <= 0.0f) {
            return from;
        }
        if (t >= 1.0f) {
            return to;
        }
        // The step is done in double and truncated toward zero: 0 to 10 at t = 0.55 gives 5, and
        // 10 to 0 also gives 5.
        return from + (long)((to - from) * (double)t);
    }
    public static ulong ULongLerp(ulong from, ulong to, float t) {
        if (t <= 0.0f) {
            return from;
        }
        if (t >= 1.0f) {
            return to;
        }
        // Branching keeps the unsigned difference from wrapping when to is below from.
        if (to >= from) {
            return from + (ulong)((to - from) * (double)t);
        }
        return from - (ulong)((from - to) * (double)t);
    }

    public static void TrimAngle(ref float angle) {
        // % keeps the sign, so one correction lands the angle in -180..180: 370 gives 10, 540
        // gives 180 and -190 gives 170.
        angle %= 360.0f;
        if (angle > 180.0f) {
            angle -= 360.0f;
        } else if (angle < -180.0f) {
            angle += 360.0f;
        }
    }
    public static float TrimAngle(float angle) {
        TrimAngle(ref angle);
        return angle;
    }

    // degrees counterclockwise from +x
    public static float GetAngle2D(float x, float y) {
        return (float)System.Math.Atan2(y, x) * Mathf.Rad2Deg;
    }
    public static float GetAngle2D(Vector2 v) {
        return GetAngle2D(v.x, v.y);
    }
    // degrees counterclockwise from up (Vector2.up.Rotate(angle) points along v); len is v's length
    public static float GetAngle2DUp0(Vector2 v, float len) {
        if (FloatIsZero(len)) {
            return 0.0f;
        }
        // The clamp keeps rounding error inside acos's domain; positive x flips the sign, so (1,
        // 0) gives -90 and (-1, 0) gives 90.
        float angle = Mathf.Acos(Mathf.Clamp(v.y / len, -1.0f, 1.0f)) * Mathf.Rad2Deg;
        return v.x > 0.0f ? -angle : angle;
    }

    // 0, 1, -1, 2, -2 ...
    public static int GetBounceId(int i) {
        // 3 gives 2, and 4 gives -2.
        return (i & 1) != 0 ? (i + 1) / 2 : -(i / 2);
    }
}
