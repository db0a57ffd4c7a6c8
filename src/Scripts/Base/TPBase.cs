/*
 * Static settings and control handles; PlayButtonSound plays clip 0 when a SoundControl is
 * registered and does nothing otherwise.
 */
using UnityEngine;

public static class TPBase {
    public static SoundControl SoundObject;
    public static TPTiltControl TiltControl;
    public static TPTouchControl TouchControl;
    public static bool bInvertTilt;
    public static bool bIsIOS6Plus = false;
    public static float AngleCalibrate;

    public static void PlayButtonSound() {
        if (SoundObject != null) {
            SoundObject.PlayOne(0);
        }
    }
}
