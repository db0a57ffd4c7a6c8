// Stand-in for the Unity engine: the device as the host program sets it (touches, tilt, gyroscope, screen, system info).

namespace UnityEngine
{
    public static class Input
    {
        static Input()
        {
            Reset();
        }

        /// <summary>
        /// Settable here so the host can feed touches; in Unity it is read-only.
        /// </summary>
        public static Touch[] touches { get; set; }

        public static int touchCount { get { return touches.Length; } }

        public static Vector3 acceleration { get; set; }

        public static AccelerationEvent[] accelerationEvents { get; set; }

        public static Gyroscope gyro { get; private set; }

        internal static void Reset()
        {
            touches = new Touch[0];
            accelerationEvents = new AccelerationEvent[0];
            acceleration = Vector3.zero;
            gyro = new Gyroscope();
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public int fingerId { get; set; }
        public int tapCount { get; set; }
    }

    public struct AccelerationEvent
    {
        public Vector3 acceleration { get; set; }
        public float deltaTime { get; set; }
    }

    public sealed class Gyroscope
    {
        public Vector3 gravity { get; set; }
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4
    }

    public static class Screen
    {
        public static int width { get; set; }
        public static int height { get; set; }
        public static ScreenOrientation orientation { get; set; }

        static Screen()
        {
            Reset();
        }

        internal static void Reset()
        {
            // A fixed 960 by 640 unless set; Unity reports the actual screen.
            width = 960;
            height = 640;
            orientation = ScreenOrientation.LandscapeLeft;
        }
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope { get; set; }
    }
}
