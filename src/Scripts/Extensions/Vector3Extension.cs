using UnityEngine;

public static class Vector3Extension
{
    /// <summary>
    /// Rotates a Vector3 in the XY plane by the desired degrees
    /// </summary>
    /// <param name="degrees">Degrees (not Radians)</param>
    public static Vector3 Rotate2D(this Vector3 v, float degrees)
    {
        float radians = degrees * Mathf.Deg2Rad;
        float sin = Mathf.Sin(radians);
        float cos = Mathf.Cos(radians);

        float tx = v.x;
        float ty = v.y;

        // Counterclockwise rotation: (1,0,z) by 90 degrees gives about (0,1,z), and z is never
        // changed.
        v.x = (cos * tx) - (sin * ty);
        v.y = (sin * tx) + (cos * ty);

        return v;
    }
}
