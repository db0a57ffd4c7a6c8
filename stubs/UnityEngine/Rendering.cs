// Stand-in for the Unity engine: renderers, meshes, materials and textures; nothing is drawn, they keep their data.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Renderers, meshes, materials, shaders and textures here only hold the values their callers
    /// set: the renderer gives a private copy of its materials on first access of material, and a
    /// copied component clones its meshes and material list.
    /// </summary>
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

        /// <summary>
        /// Copies only the materials, enabled and sortingOrder, so shadow flags and
        /// sortingLayerName keep their defaults on the copy; Unity's Instantiate copies those too.
        /// </summary>
        internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
        {
            Renderer s = (Renderer)source;
            shared = (Material[])s.shared.Clone();
            enabled = s.enabled;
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
        }

        /// <summary>
        /// Does nothing in this stub; Unity recomputes the mesh bounds from its vertices.
        /// </summary>
        public void RecalculateBounds()
        {
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats;

        public Color color { get; set; }

        /// <summary>
        /// The shader argument is ignored here; a Unity material keeps it as its shader.
        /// </summary>
        public Material(Shader shader)
        {
            floats = new Dictionary<string, float>();
            color = Color.white;
        }

        public Material(Material source)
        {
            name = source.name;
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

        /// <summary>
        /// Any name yields a shader in this stub; Unity returns null for a shader it cannot find.
        /// </summary>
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
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Leaves the texture unchanged; Unity copies screen pixels into it.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        /// <summary>
        /// Does nothing in this stub; Unity uploads the pixel changes to the GPU.
        /// </summary>
        public void Apply()
        {
        }
    }

    public sealed class Font : Object
    {
    }

    public sealed class Animator : Behaviour
    {
    }
}
