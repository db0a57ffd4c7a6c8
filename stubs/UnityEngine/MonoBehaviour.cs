// Stand-in for the Unity engine: MonoBehaviour with Unity's messages found by name, and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (destroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            coroutines.Add(co);
            Coroutine.running.Add(co);
            co.Step();
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
                co.Finish(false);
        }

        internal static MethodInfo FindMessage(Type type, string message, Type[] args)
        {
            MethodInfo m;
            if (methods.TryGetValue((type, message), out m))
                return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
            methods[(type, message)] = m;
            return m;
        }

        internal void Message(string message)
        {
            Invoke(FindMessage(GetType(), message, Type.EmptyTypes), null);
        }

        internal void Message(string message, object arg)
        {
            Invoke(FindMessage(GetType(), message, new Type[] { arg.GetType() }), new object[] { arg });
        }

        void Invoke(MethodInfo m, object[] args)
        {
            if (m == null)
                return;
            try
            {
                IEnumerator routine = m.Invoke(this, args) as IEnumerator;
                if (routine != null)
                    StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal override void OnAwake() { Message("Awake"); }
        internal override void OnEnabled() { Message("OnEnable"); }

        internal override void OnDisabled() { Message("OnDisable"); }
        internal override void OnInactive() { StopAllCoroutines(); }

        internal override void OnDestroyed()
        {
            Message("OnDestroy");
            StopAllCoroutines();
        }

        internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
        {
            base.CopyFrom(source, map);
            for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                // Only public fields are copied here; Unity's Instantiate also copies private
                // fields marked with SerializeField.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !IsSerializable(f.FieldType))
                        continue;
                    f.SetValue(this, CopyValue(f.GetValue(source), map));
                }
            }
        }
    }

    public sealed class Coroutine
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();
        static int clock;

        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        readonly List<Coroutine> waiters = new List<Coroutine>();
        internal bool done;
        internal bool endOfFrame;
        internal bool waiting;
        internal int frame;
        int stamp;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Step()
        {
            while (!done)
            {
                bool more;
                try
                {
                    more = routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    more = false;
                }
                if (done)
                    return;
                if (!more)
                {
                    Finish(true);
                    return;
                }
                object current = routine.Current;
                Coroutine inner = current as Coroutine;
                if (inner != null && inner.done)
                    continue;
                frame = Time.frameCount;
                stamp = clock;
                // Any yielded value other than a running Coroutine or WaitForEndOfFrame, such as
                // null, resumes on the next frame's pass; Unity instead honours timed waits such
                // as WaitForSeconds.
                endOfFrame = current is WaitForEndOfFrame;
                waiting = inner != null;
                if (waiting)
                    inner.waiters.Add(this);
                return;
            }
        }

        internal void Finish(bool resumeWaiters)
        {
            if (done)
                return;
            done = true;
            running.Remove(this);
            owner.coroutines.Remove(this);
            if (!resumeWaiters)
                return;
            foreach (Coroutine waiter in waiters)
            {
                waiter.waiting = false;
                waiter.Step();
            }
        }

        internal static void ResumeAll(bool atEndOfFrame)
        {
            int now = ++clock;
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done || co.waiting || co.endOfFrame != atEndOfFrame || co.stamp >= now)
                    continue;
                if (!atEndOfFrame && co.frame >= Time.frameCount)
                    continue;
                co.Step();
            }
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }
}
