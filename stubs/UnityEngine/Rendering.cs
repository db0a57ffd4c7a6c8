// Stand-in for the Unity engine: renderers, meshes, materials and textures; nothing is drawn, they keep their data.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool instanced;

        public bool enabled { get; set; }
        public bool castShadows { get; set; }
        public bool receiveShadows { get; set; }
        public string sortingLayerName { get; set; }
        public int sortingOrder { get; set; }

        public Renderer()
        {
            enabled = true;
            castShadows = true;
            receiveShadows = true;
            sortingLayerName = "Default";
        }

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { shared = new Material[] { value }; instanced = false; }
        }

        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get { Instance(); return (Material[])shared.Clone(); }
            set { shared = (Material[])value.Clone(); instanced = false; }
        }

        void Instance()
        {
            if (instanced)
                return;
            for (int i = 0; i < shared.Length; i++)
            {
                if (shared[i] != null)
                {
                    shared[i] = new Material(shared[i]);
                    shared[i].name += " (Instance)";
                }
            }
            instanced = true;
        }

        internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
        {
            Renderer s = (Renderer)source;
            shared = (Material[])s.shared.Clone();
            enabled = s.enabled;
            castShadows = s.castShadows;
            receiveShadows = s.receiveShadows;
            sortingLayerName = s.sortingLayerName;
            sortingOrder = s.sortingOrder;
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        static Material defaultMaterial;

        public Color color { get; set; }

        public SpriteRenderer()
        {
            color = Color.white;
            if (defaultMaterial == null)
            {
                defaultMaterial = new Material(Shader.Find("Sprites/Default"));
                defaultMaterial.name = "Sprites-Default";
            }
            sharedMaterial = defaultMaterial;
        }

        internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
        {
            base.CopyFrom(source, map);
            color = ((SpriteRenderer)source).color;
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh _mesh;

        public Mesh mesh
        {
            get
            {
                if (_mesh == null)
                    _mesh = new Mesh();
                return _mesh;
            }
            set { _mesh = value; }
        }

        internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
        {
            Mesh m = ((MeshFilter)source)._mesh;
            _mesh = m == null ? null : new Mesh(m);
        }
    }

    public sealed class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        Color[] _colors = new Color[0];
        Vector2[] _uv = new Vector2[0];
        List<int[]> subMeshes = new List<int[]>();
        internal Vector3 boundsMin;
        internal Vector3 boundsMax;

        public Mesh()
        {
            subMeshes.Add(new int[0]);
        }

        internal Mesh(Mesh source)
        {
            name = source.name;
            _vertices = source._vertices;
            _colors = source._colors;
            _uv = source._uv;
            subMeshes = new List<int[]>(source.subMeshes);
            boundsMin = source.boundsMin;
            boundsMax = source.boundsMax;
        }

        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set { _vertices = (Vector3[])value.Clone(); }
        }

        public Color[] colors
        {
            get { return (Color[])_colors.Clone(); }
            set { _colors = (Color[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])_uv.Clone(); }
            set { _uv = (Vector2[])value.Clone(); }
        }

        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (int[] tris in subMeshes)
                    all.AddRange(tris);
                return all.ToArray();
            }
            set
            {
                subMeshes.Clear();
                subMeshes.Add((int[])value.Clone());
            }
        }

        public int subMeshCount
        {
            get { return subMeshes.Count; }
            set
            {
                while (subMeshes.Count < value)
                    subMeshes.Add(new int[0]);
                if (subMeshes.Count > value)
                    subMeshes.RemoveRange(value, subMeshes.Count - value);
            }
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            subMeshes[submesh] = (int[])triangles.Clone();
        }

        public void Clear()
        {
            _vertices = new Vector3[0];
            _colors = new Color[0];
            _uv = new Vector2[0];
            for (int i = 0; i < subMeshes.Count; i++)
                subMeshes[i] = new int[0];
            boundsMin = boundsMax = Vector3.zero;
        }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0)
            {
                boundsMin = boundsMax = Vector3.zero;
                return;
            }
            boundsMin = boundsMax = _vertices[0];
            foreach (Vector3 v in _vertices)
            {
                boundsMin = new Vector3(Math.Min(boundsMin.x, v.x), Math.Min(boundsMin.y, v.y), Math.Min(boundsMin.z, v.z));
                boundsMax = new Vector3(Math.Max(boundsMax.x, v.x), Math.Max(boundsMax.y, v.y), Math.Max(boundsMax.z, v.z));
            }
        }
    }

    public class Material : Object
    {
        readonly Shader shader;
        readonly Dictionary<string, float> floats;

        public Color color { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
            floats = new Dictionary<string, float>();
            color = Color.white;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            floats = new Dictionary<string, float>(source.floats);
            color = source.color;
        }

        public void SetFloat(string propertyName, float value)
        {
            floats[propertyName] = value;
        }

        public float GetFloat(string propertyName)
        {
            float value;
            floats.TryGetValue(propertyName, out value);
            return value;
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            Shader s;
            if (!shaders.TryGetValue(name, out s))
            {
                s = new Shader();
                s.name = name;
                shaders[name] = s;
            }
            return s;
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat
    {
        RGB24 = 3
    }

    public sealed class Texture2D : Texture
    {
        readonly Color[] pixels;
        internal Color[] applied;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            applied = new Color[width * height];
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            Color screen = new Color(0f, 0f, 0f, 1f);
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (sx < 0 || sy < 0 || sx >= Screen.width || sy >= Screen.height || dx >= width || dy >= height)
                        continue;
                    pixels[dy * width + dx] = screen;
                }
            }
        }

        public void Apply()
        {
            Array.Copy(pixels, applied, pixels.Length);
        }
    }

    public sealed class Font : Object
    {
    }

    public sealed class Animator : Behaviour
    {
    }
}
