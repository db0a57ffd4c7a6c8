// Stand-in for the Unity engine: Component and Behaviour, the parts a GameObject is made of.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal bool awoken;
        internal bool live;
        bool removing;

        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }

        internal override string GetName() { return gameObject.name; }
        internal override void SetName(string value) { gameObject.name = value; }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        internal virtual bool IsEnabled() { return true; }
        internal virtual void OnAwake() { }
        internal virtual void OnEnabled() { }
        internal virtual void OnDisabled() { }
        internal virtual void OnDestroyed() { }
        internal virtual void OnInactive() { }
        internal virtual void CopyFrom(Component source, Dictionary<Object, Object> map) { }

        internal void UpdateState()
        {
            if (destroyed || removing)
                return;
            if (!awoken && gameObject.activeInHierarchy)
            {
                awoken = true;
                OnAwake();
                if (destroyed || removing)
                    return;
            }
            bool now = gameObject.activeInHierarchy && IsEnabled();
            if (now != live)
            {
                live = now;
                if (now)
                    OnEnabled();
                else
                    OnDisabled();
            }
            if (!gameObject.activeInHierarchy)
                OnInactive();
        }

        internal void Disable()
        {
            if (!live)
                return;
            live = false;
            OnDisabled();
        }

        internal void Remove()
        {
            if (destroyed || removing)
                return;
            removing = true;
            Disable();
            if (awoken)
                OnDestroyed();
            destroyed = true;
            gameObject.components.Remove(this);
            Scene.components.Remove(this);
        }

        /// <summary>
        /// Destroying a Transform is silently ignored here; Unity refuses it as well but logs an
        /// error.
        /// </summary>
        internal override void DestroyNow()
        {
            if (!(this is Transform))
                Remove();
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                UpdateState();
            }
        }

        internal override bool IsEnabled() { return _enabled; }

        internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
        {
            _enabled = ((Behaviour)source)._enabled;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        /// <summary>
        /// The menu name is dropped; in Unity it files the script under that path in the editor's
        /// Component menu.
        /// </summary>
        public AddComponentMenu(string menuName)
        {
        }
    }
}
