// Stand-in for the Unity engine: an orthographic Camera with its viewport and screen/world conversions.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; }
        public Rect rect { get; set; }

        public Camera()
        {
            orthographicSize = 5f;
            rect = new Rect(0f, 0f, 1f, 1f);
        }

        public static Camera main
        {
            get
            {
                foreach (Component c in Scene.components)
                {
                    Camera cam = c as Camera;
                    if (cam != null && cam.live && cam.gameObject.tag == "MainCamera")
                        return cam;
                }
                return null;
            }
        }

        public Rect pixelRect
        {
            get
            {
                Rect r = rect;
                return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height);
            }
        }

        public float aspect
        {
            get
            {
                Rect p = pixelRect;
                return p.height == 0f ? 1f : p.width / p.height;
            }
        }

        /// <summary>
        /// Always orthographic here; a Unity camera made by AddComponent is perspective unless
        /// orthographic is set, and would then project through its field of view.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect p = pixelRect;
            float u = (position.x - p.x) / p.width * 2f - 1f;
            float v = (position.y - p.y) / p.height * 2f - 1f;
            Vector3 local = new Vector3(u * orthographicSize * aspect, v * orthographicSize, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Rect p = pixelRect;
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float x = p.x + (local.x / (orthographicSize * aspect) + 1f) * 0.5f * p.width;
            float y = p.y + (local.y / orthographicSize + 1f) * 0.5f * p.height;
            return new Vector3(x, y, local.z);
        }

        internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
        {
            base.CopyFrom(source, map);
            Camera s = (Camera)source;
            orthographicSize = s.orthographicSize;
            rect = s.rect;
        }
    }
}
