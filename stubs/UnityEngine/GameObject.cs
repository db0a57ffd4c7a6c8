// Stand-in for the Unity engine: GameObject, a node of the scene holding components, with its active state.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        readonly Transform _transform;
        bool _activeSelf = true;

        public int layer { get; set; }
        public string tag { get; set; }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            tag = "Untagged";
            _transform = new Transform();
            Attach(_transform);
            if (register)
                Scene.objects.Add(this);
        }

        public Transform transform { get { return _transform; } }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t._parent)
                    if (!t.gameObject._activeSelf)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;
            _activeSelf = value;
            RefreshTree();
        }

        internal void SetActiveSilently(bool value)
        {
            _activeSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(string className)
        {
            Type type = typeof(GameObject).Assembly.GetType("UnityEngine." + className);
            if (type == null)
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = assembly.GetType(className);
                    if (type != null)
                        break;
                }
            }
            return AddComponent(type);
        }

        Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            // Only a ParticleSystem pulls in a partner component here; Unity also adds whatever a
            // RequireComponent attribute on the added type names.
            if (c is ParticleSystem && GetComponent<Renderer>() == null)
                Attach(new ParticleSystemRenderer());
            RefreshTree();
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            Scene.components.Add(c);
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
            {
                T found = c as T;
                if (found != null)
                    return found;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<T> found = new List<T>();
            List<GameObject> tree = new List<GameObject>();
            CollectTree(tree);
            foreach (GameObject go in tree)
            {
                if (!includeInactive && !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                    if (c is T)
                        found.Add((T)c);
            }
            return found.ToArray();
        }

        internal void CollectTree(List<GameObject> list)
        {
            list.Add(this);
            foreach (Transform child in _transform.children)
                child.gameObject.CollectTree(list);
        }

        internal void RefreshTree()
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(tree);
            foreach (GameObject go in tree)
                foreach (Component c in go.components.ToArray())
                    c.UpdateState();
        }

        internal override void DestroyNow()
        {
            if (destroyed)
                return;
            List<GameObject> tree = new List<GameObject>();
            CollectTree(tree);
            foreach (GameObject go in tree)
                foreach (Component c in go.components.ToArray())
                    c.Disable();
            if (destroyed)
                return;
            if (_transform._parent != null)
                _transform._parent.children.Remove(_transform);
            _transform._parent = null;
            for (int i = tree.Count - 1; i >= 0; i--)
            {
                GameObject go = tree[i];
                foreach (Component c in go.components.ToArray())
                    c.Remove();
                go.destroyed = true;
                Scene.objects.Remove(go);
            }
        }
    }
}
