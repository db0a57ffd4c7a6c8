// Stand-in for the Unity engine: a top-down 2D physics step (no gravity) with bodies, colliders and contact-begin messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        Vector2 _velocity;
        float _angularVelocity;
        Vector2 force;
        bool awake = true;

        public float drag { get; set; }
        public float angularDrag { get; set; }
        public bool isKinematic { get; set; }
        public float mass { get; set; }

        public Rigidbody2D()
        {
            mass = 1f;
            angularDrag = 0.05f;
        }

        public Vector2 velocity
        {
            get { return _velocity; }
            set { _velocity = value; if (value.sqrMagnitude > 0f) awake = true; }
        }

        public float angularVelocity
        {
            get { return _angularVelocity; }
            set { _angularVelocity = value; if (value != 0f) awake = true; }
        }

        public void AddForce(Vector2 f)
        {
            force += f;
            awake = true;
        }

        public void Sleep()
        {
            awake = false;
            _velocity = Vector2.zero;
            _angularVelocity = 0f;
            force = Vector2.zero;
        }

        public void WakeUp()
        {
            awake = true;
        }

        public bool IsAwake()
        {
            return awake;
        }

        internal void Integrate(float dt)
        {
            Vector2 f = force;
            force = Vector2.zero;
            // Bodies sleep only through Sleep(); Unity also puts bodies that come to rest to sleep
            // by itself.
            if (isKinematic || !awake || dt <= 0f)
                return;
            // No gravity is applied, only the added force and linear drag; Unity's bodies also
            // fall under 2D gravity times their gravity scale.
            _velocity = (_velocity + f * (dt / mass)) * (1f / (1f + drag * dt));
            _angularVelocity *= 1f / (1f + angularDrag * dt);
            Transform t = transform;
            t.position = t.position + (Vector3)(_velocity * dt);
            if (_angularVelocity != 0f)
                t.rotation = Quaternion.AngleAxis(_angularVelocity * dt, Vector3.forward) * t.rotation;
        }

        internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
        {
            Rigidbody2D s = (Rigidbody2D)source;
            _velocity = s._velocity;
            _angularVelocity = s._angularVelocity;
            awake = s.awake;
            drag = s.drag;
            angularDrag = s.angularDrag;
            isKinematic = s.isKinematic;
            mass = s.mass;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 center { get; set; }

        public abstract bool OverlapPoint(Vector2 point);

        internal Rigidbody2D body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D b = t.GetComponent<Rigidbody2D>();
                    if (b != null)
                        return b;
                }
                return null;
            }
        }

        internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
        {
            base.CopyFrom(source, map);
            Collider2D s = (Collider2D)source;
            isTrigger = s.isTrigger;
            center = s.center;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; }

        public BoxCollider2D()
        {
            size = new Vector2(1f, 1f);
        }

        internal Vector2[] Corners()
        {
            Transform t = transform;
            float hx = size.x * 0.5f, hy = size.y * 0.5f;
            return new Vector2[]
            {
                t.TransformPoint(new Vector3(center.x - hx, center.y - hy, 0f)),
                t.TransformPoint(new Vector3(center.x + hx, center.y - hy, 0f)),
                t.TransformPoint(new Vector3(center.x + hx, center.y + hy, 0f)),
                t.TransformPoint(new Vector3(center.x - hx, center.y + hy, 0f))
            };
        }

        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 p = transform.InverseTransformPoint(point);
            return Math.Abs(p.x - center.x) <= size.x * 0.5f && Math.Abs(p.y - center.y) <= size.y * 0.5f;
        }

        internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
        {
            base.CopyFrom(source, map);
            size = ((BoxCollider2D)source).size;
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; }

        public CircleCollider2D()
        {
            radius = 0.5f;
        }

        internal Vector2 worldCenter { get { return transform.TransformPoint(center); } }

        internal float worldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        public override bool OverlapPoint(Vector2 point)
        {
            return (point - worldCenter).sqrMagnitude <= worldRadius * worldRadius;
        }

        internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
        {
            base.CopyFrom(source, map);
            radius = ((CircleCollider2D)source).radius;
        }
    }

    public sealed class Collision2D
    {
        /// <summary>
        /// Carries only the other object and its body; Unity's Collision2D also gives the collider,
        /// contact points and relative velocity.
        /// </summary>
        internal Collision2D(GameObject gameObject, Rigidbody2D rigidbody)
        {
            this.gameObject = gameObject;
            this.rigidbody = rigidbody;
        }

        public GameObject gameObject { get; private set; }
        public Rigidbody2D rigidbody { get; private set; }
    }

    static class PhysicsWorld
    {
        internal static readonly HashSet<long> contacts = new HashSet<long>();

        internal static void Step(float dt)
        {
            List<Collider2D> colliders = new List<Collider2D>();
            foreach (Component c in Scene.components.ToArray())
            {
                if (c.destroyed || !c.gameObject.activeInHierarchy)
                    continue;
                // Trigger colliders are left out entirely, so OnTriggerEnter2D and the other
                // trigger messages are never sent, unlike Unity.
                if (c is Rigidbody2D)
                    ((Rigidbody2D)c).Integrate(dt);
                else if (c is Collider2D && c.live && !((Collider2D)c).isTrigger)
                    colliders.Add((Collider2D)c);
            }

            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            foreach (Collider2D c in colliders)
                bodies.Add(c.body);

            HashSet<long> now = new HashSet<long>();
            List<Action> messages = new List<Action>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ba = bodies[i], bb = bodies[j];
                    if (a.gameObject == b.gameObject || (ba != null && ba == bb))
                        continue;
                    bool dynamicA = ba != null && !ba.isKinematic, dynamicB = bb != null && !bb.isKinematic;
                    if (!dynamicA && !dynamicB)
                        continue;
                    // Overlaps are detected but never resolved: bodies pass through each other and
                    // keep their velocities, while Unity pushes them apart and changes their
                    // motion.
                    if (!Overlap(a, b))
                        continue;
                    long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
                    now.Add(key);
                    if (contacts.Contains(key))
                        continue;
                    // Only the first frame of a contact sends a message; Unity also sends
                    // OnCollisionStay2D while touching and OnCollisionExit2D when they part.
                    messages.Add(() => Send(a, ba, b, bb));
                    messages.Add(() => Send(b, bb, a, ba));
                }
            }
            contacts.Clear();
            contacts.UnionWith(now);
            foreach (Action send in messages)
                send();
        }

        static void Send(Collider2D self, Rigidbody2D selfBody, Collider2D other, Rigidbody2D otherBody)
        {
            Collision2D collision = new Collision2D(otherBody != null ? otherBody.gameObject : other.gameObject, otherBody);
            List<GameObject> targets = new List<GameObject>();
            targets.Add(self.gameObject);
            if (selfBody != null && selfBody.gameObject != self.gameObject)
                targets.Add(selfBody.gameObject);
            foreach (GameObject go in targets)
            {
                if (go.destroyed)
                    continue;
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.destroyed && mb.gameObject.activeInHierarchy)
                        mb.Message("OnCollisionEnter2D", collision);
                }
            }
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            CircleCollider2D ca = a as CircleCollider2D, cb = b as CircleCollider2D;
            if (ca != null && cb != null)
            {
                float r = ca.worldRadius + cb.worldRadius;
                return (ca.worldCenter - cb.worldCenter).sqrMagnitude < r * r;
            }
            if (ca != null)
                return CircleBox(ca, (BoxCollider2D)b);
            if (cb != null)
                return CircleBox(cb, (BoxCollider2D)a);
            Vector2[] pa = ((BoxCollider2D)a).Corners(), pb = ((BoxCollider2D)b).Corners();
            return !Separated(pa, pb) && !Separated(pb, pa);
        }

        static bool Separated(Vector2[] axesFrom, Vector2[] other)
        {
            for (int i = 0; i < 2; i++)
            {
                Vector2 edge = axesFrom[i + 1] - axesFrom[i];
                Vector2 axis = new Vector2(-edge.y, edge.x);
                float minA, maxA, minB, maxB;
                Project(axesFrom, axis, out minA, out maxA);
                Project(other, axis, out minB, out maxB);
                if (maxA <= minB || maxB <= minA)
                    return true;
            }
            return false;
        }

        static void Project(Vector2[] points, Vector2 axis, out float min, out float max)
        {
            min = max = Vector2.Dot(points[0], axis);
            for (int i = 1; i < points.Length; i++)
            {
                float d = Vector2.Dot(points[i], axis);
                min = Math.Min(min, d);
                max = Math.Max(max, d);
            }
        }

        static bool CircleBox(CircleCollider2D circle, BoxCollider2D box)
        {
            Vector2 c = circle.worldCenter;
            float r = circle.worldRadius;
            Vector2[] p = box.Corners();
            bool inside = true;
            float best = float.MaxValue;
            for (int i = 0; i < 4; i++)
            {
                Vector2 a = p[i], b = p[(i + 1) % 4];
                Vector2 ab = b - a;
                float cross = ab.x * (c.y - a.y) - ab.y * (c.x - a.x);
                Vector2 first = p[1] - p[0], second = p[2] - p[1];
                float orientation = first.x * second.y - first.y * second.x;
                if (cross * orientation < 0f)
                    inside = false;
                float t = ab.sqrMagnitude > 0f ? Mathf.Clamp01(Vector2.Dot(c - a, ab) / ab.sqrMagnitude) : 0f;
                best = Math.Min(best, (a + ab * t - c).sqrMagnitude);
            }
            return inside || best < r * r;
        }
    }
}
