// Stand-in for the Unity engine: Transform, local position, rotation and scale under a parent.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each node's local position, rotation and scale and derives world values by walking up
    /// the parent chain. Reparenting keeps the world position, rotation and approximate scale and
    /// updates both child lists.
    /// </summary>
    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; }
        public Vector3 localScale { get; set; }

        public Transform()
        {
            localRotation = Quaternion.identity;
            localScale = Vector3.one;
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.localToWorldMatrix.MultiplyPoint3x4(localPosition); }
            set { localPosition = _parent == null ? value : _parent.localToWorldMatrix.inverse.MultiplyPoint3x4(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScale;
                if (_parent != null)
                {
                    Vector3 p = _parent.lossyScale;
                    s = new Vector3(s.x * p.x, s.y * p.y, s.z * p.z);
                }
                return s;
            }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = FromToRotation(Vector3.up, value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Transform parent
        {
            get { return _parent; }
            set
            {
                if ((object)value == _parent)
                    return;
                Vector3 p = position;
                Quaternion r = rotation;
                Vector3 s = lossyScale;
                SetParentLocal(value);
                position = p;
                rotation = r;
                Vector3 ps = value == null ? Vector3.one : value.lossyScale;
                localScale = new Vector3(Divide(s.x, ps.x), Divide(s.y, ps.y), Divide(s.z, ps.z));
                gameObject.RefreshTree();
            }
        }

        internal void SetParentLocal(Transform value)
        {
            if (_parent != null)
                _parent.children.Remove(this);
            _parent = value;
            if (value != null)
                value.children.Add(this);
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return _parent == null ? m : _parent.localToWorldMatrix * m;
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return localToWorldMatrix.MultiplyPoint3x4(point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            return localToWorldMatrix.inverse.MultiplyPoint3x4(point);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        static float Divide(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            Vector3 t = to.normalized;
            if (t.sqrMagnitude == 0f)
                return Quaternion.identity;
            float d = Mathf.Clamp(Vector3.Dot(from, t), -1f, 1f);
            Vector3 axis = Vector3.Cross(from, t);
            if (axis.sqrMagnitude < 1e-10f)
                return d > 0f ? Quaternion.identity : Quaternion.AngleAxis(180f, Vector3.forward);
            return Quaternion.AngleAxis(Mathf.Acos(d) * Mathf.Rad2Deg, axis);
        }
    }
}
