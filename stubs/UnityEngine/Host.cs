// Stand-in for the Unity engine: the frame loop the host program drives, the scene lists and Time.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameStep = 1f / 50f;

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++)
                RunFrame();
        }

        static void RunFrame()
        {
            Time.Advance(FrameStep);
            // Physics runs once per frame with the scaled frame time, before Start, and no
            // FixedUpdate is ever sent; Unity steps physics on a fixed timestep and calls
            // FixedUpdate there.
            PhysicsWorld.Step(Time.deltaTime);
            foreach (MonoBehaviour mb in Scene.Behaviours())
            {
                if (mb.live && !mb.started)
                {
                    mb.started = true;
                    mb.Message("Start");
                }
            }
            foreach (MonoBehaviour mb in Scene.Behaviours())
                if (mb.live && mb.started)
                    mb.Message("Update");
            Coroutine.ResumeAll(false);
            foreach (MonoBehaviour mb in Scene.Behaviours())
                if (mb.live && mb.started)
                    mb.Message("LateUpdate");
            Coroutine.ResumeAll(true);
            foreach (Component c in Scene.components.ToArray())
            {
                if (!c.live || c.destroyed)
                    continue;
                if (c is ParticleSystem)
                    ((ParticleSystem)c).Simulate(Time.deltaTime);
                else if (c is AudioSource)
                    ((AudioSource)c).Advance(FrameStep);
            }
            Scene.RunDestroys();
        }

        public static void Reset()
        {
            while (Scene.objects.Count > 0)
                foreach (GameObject go in Scene.objects.ToArray())
                    if (go.transform.parent == null)
                        go.DestroyNow();
            Scene.pending.Clear();
            Coroutine.running.Clear();
            PhysicsWorld.contacts.Clear();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            SystemInfo.supportsGyroscope = false;
        }
    }

    static class Scene
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<KeyValuePair<Object, float>> pending = new List<KeyValuePair<Object, float>>();

        internal static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (Component c in components)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                    list.Add(mb);
            }
            return list;
        }

        internal static void QueueDestroy(Object obj, float when)
        {
            pending.Add(new KeyValuePair<Object, float>(obj, when));
        }

        internal static void RunDestroys()
        {
            List<KeyValuePair<Object, float>> due = pending.FindAll(e => e.Value <= Time.time);
            while (due.Count > 0)
            {
                pending.RemoveAll(e => e.Value <= Time.time);
                foreach (KeyValuePair<Object, float> entry in due)
                    entry.Key.DestroyNow();
                due = pending.FindAll(e => e.Value <= Time.time);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; }

        static Time()
        {
            Reset();
        }

        internal static void Advance(float step)
        {
            deltaTime = step * timeScale;
            time += deltaTime;
            // Grows by the unscaled step, so it is simulated time; in Unity it reads the real
            // clock.
            realtimeSinceStartup += step;
            frameCount++;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = Host.FrameStep;
            time = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Only stored; the frame loop here does not use it, while Unity aims for this frame rate.
        /// </summary>
        public static int targetFrameRate { get; set; }
    }
}
