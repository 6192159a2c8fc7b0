// Stand-in for Unity's engine (UnityEngine): meshes, renderers, materials, textures, camera and
// audio. Nothing is drawn or played: these objects keep what is set on them. See README.md.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        int[] tris = new int[0];
        Vector2[] uvs = new Vector2[0];

        // Like Unity, the getters return copies.
        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set { verts = (Vector3[])value.Clone(); RecalculateBounds(); } }
        public int[] triangles
        {
            get => (int[])tris.Clone();
            set
            {
                if (Array.Exists(value, i => i < 0 || i >= verts.Length))
                    Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
                else { tris = (int[])value.Clone(); RecalculateBounds(); }
            }
        }
        public Vector2[] uv
        {
            get => (Vector2[])uvs.Clone();
            set
            {
                if (value.Length != verts.Length && value.Length != 0)
                    Debug.LogError("Mesh.uv is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
                else uvs = (Vector2[])value.Clone();
            }
        }
        public int vertexCount => verts.Length;
        public Bounds bounds { get; set; }

        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();
        public void Clear() { verts = new Vector3[0]; tris = new int[0]; uvs = new Vector2[0]; bounds = default; }
        public void RecalculateBounds() => bounds = BoundsOf(verts, Matrix4x4.identity);

        internal static Bounds BoundsOf(Vector3[] points, Matrix4x4 m)
        {
            if (points.Length == 0) return new Bounds(m.MultiplyPoint3x4(Vector3.zero), Vector3.zero);
            var b = new Bounds(m.MultiplyPoint3x4(points[0]), Vector3.zero);
            foreach (var p in points) b.Encapsulate(m.MultiplyPoint3x4(p));
            return b;
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh shared;
        bool owned;
        /// <summary>This filter's own mesh: made on first access, or a copy of the shared one.</summary>
        public Mesh mesh
        {
            get
            {
                if (!owned) shared = shared == null ? new Mesh { name = go.name + " Instance" } : (Mesh)Object.Instantiate(shared);
                owned = true;
                return shared;
            }
            set { shared = value; owned = true; }
        }
        public Mesh sharedMesh { get => shared; set { shared = value; owned = false; } }
    }

    public class Renderer : Component
    {
        Material material0;
        bool instanced;
        internal readonly Dictionary<string, object> block = new Dictionary<string, object>();

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get => material0; set { material0 = value; instanced = false; } }
        /// <summary>A copy of the shared material owned by this renderer, made on first access.</summary>
        public Material material
        {
            get
            {
                if (!instanced && material0 != null) { material0 = (Material)Object.Instantiate(material0); instanced = true; }
                return material0;
            }
            set => sharedMaterial = value;
        }
        /// <summary>World-space box around the filter's mesh under this transform.</summary>
        public Bounds bounds
        {
            get
            {
                var mesh = GetComponent<MeshFilter>()?.sharedMesh;
                return Mesh.BoundsOf(mesh != null ? mesh.vertices : new Vector3[0], transform.localToWorldMatrix);
            }
        }
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            block.Clear();
            foreach (var kv in properties.values) block[kv.Key] = kv.Value;
        }
        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.values.Clear();
            foreach (var kv in block) dest.values[kv.Key] = kv.Value;
        }
    }

    public sealed class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public sealed class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }

    internal static class Props
    {
        internal static T Get<T>(Dictionary<string, object> d, string name) => d.TryGetValue(name, out var v) && v is T t ? t : default;
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public bool isEmpty => values.Count == 0;
        public void Clear() => values.Clear();
        public void SetFloat(string name, float value) => values[name] = value;
        public float GetFloat(string name) => Props.Get<float>(values, name);
        public void SetVector(string name, Vector4 value) => values[name] = value;
        public Vector4 GetVector(string name) => Props.Get<Vector4>(values, name);
        public void SetColor(string name, Color value) => values[name] = (Vector4)value;
        public Color GetColor(string name) => Props.Get<Vector4>(values, name);
        public void SetTexture(string name, Texture value) => values[name] = value;
        public Texture GetTexture(string name) => Props.Get<Texture>(values, name);
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            values = new Dictionary<string, object>(source.values);
        }
        internal override Object Clone() => new Material(this) { name = name + "(Clone)" };

        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetFloat(string name, float value) => values[name] = value;
        public float GetFloat(string name) => Props.Get<float>(values, name);
        public void SetVector(string name, Vector4 value) => values[name] = value;
        public Vector4 GetVector(string name) => Props.Get<Vector4>(values, name);
        public void SetColor(string name, Color value) => values[name] = (Vector4)value;
        public Color GetColor(string name) => Props.Get<Vector4>(values, name);
        public void SetTexture(string name, Texture value) => values[name] = value;
        public Texture GetTexture(string name) => Props.Get<Texture>(values, name);
    }

    public sealed class Shader : Object
    {
        internal static readonly Dictionary<string, float> globals = new Dictionary<string, float>();
        public static Shader Find(string name) => new Shader { name = name };
        public static void SetGlobalFloat(string name, float value) => globals[name] = value;
        public static float GetGlobalFloat(string name) => globals.TryGetValue(name, out var v) ? v : 0f;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, name = texture != null ? texture.name : "" };
    }

    public sealed class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
        public override string ToString() => text;
    }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float volume { get; set; } = 1f;
        /// <summary>True from Play until Stop: no audio runs here.</summary>
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public sealed class Camera : Behaviour
    {
        public Color backgroundColor { get; set; } = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0f);
        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in EngineHost.objects)
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                        foreach (var c in go.components) if (c is Camera cam && cam.enabled) return cam;
                return null;
            }
        }
    }
}
