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

        // Like Unity, the getters return copies.
        public Vector3[] vertices => (Vector3[])verts.Clone();
        public int[] triangles
        {
            get => (int[])tris.Clone();
            set
            {
                if (Array.Exists(value, i => i < 0 || i >= verts.Length))
                    Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
                else tris = (int[])value.Clone();
            }
        }
        // Nothing is drawn: the texture coordinates are only checked.
        public Vector2[] uv
        {
            set
            {
                if (value.Length != verts.Length && value.Length != 0)
                    Debug.LogError("Mesh.uv is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
            }
        }
        public int vertexCount => verts.Length;

        /// <summary>
        /// The vertices are replaced without checking the triangles already set, so those indices
        /// can point past the new array, whereas Unity reports an error when the vertex array is
        /// smaller than the triangles reference.
        /// </summary>
        public void SetVertices(List<Vector3> inVertices) => verts = inVertices.ToArray();
        public void Clear() { verts = new Vector3[0]; tris = new int[0]; }
    }

    public sealed class MeshFilter : Component
    {
        internal Mesh own;
        /// <summary>This filter's own mesh, made on first access.</summary>
        public Mesh mesh => own ?? (own = new Mesh());
    }

    public sealed class MeshRenderer : Component
    {
        MaterialPropertyBlock block = new MaterialPropertyBlock();

        public Material sharedMaterial { get; set; }
        /// <summary>World-space box around the filter's mesh under this transform.</summary>
        public Bounds bounds
        {
            get
            {
                var m = transform.localToWorldMatrix;
                var points = GetComponent<MeshFilter>()?.own?.vertices ?? new Vector3[0];
                var first = m.MultiplyPoint(points.Length > 0 ? points[0] : Vector3.zero);
                var b = new Bounds { min = first, max = first };
                foreach (var p in points) b.Encapsulate(m.MultiplyPoint(p));
                return b;
            }
        }
        public void SetPropertyBlock(MaterialPropertyBlock properties) => block = properties.Copy();
        public void GetPropertyBlock(MaterialPropertyBlock dest) => dest.values = block.Copy().values;
    }

    public sealed class MeshCollider : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public sealed class MaterialPropertyBlock
    {
        internal Dictionary<string, object> values = new Dictionary<string, object>();
        internal MaterialPropertyBlock Copy() => new MaterialPropertyBlock { values = new Dictionary<string, object>(values) };
        T Get<T>(string name) => values.TryGetValue(name, out var v) && v is T t ? t : default;

        public void SetFloat(string name, float value) => values[name] = value;
        public float GetFloat(string name) => Get<float>(name);
        public void SetVector(string name, Vector4 value) => values[name] = value;
        public Color GetColor(string name) => Get<Vector4>(name);
        public void SetTexture(string name, Texture2D value) => values[name] = value;
        public Texture2D GetTexture(string name) => Get<Texture2D>(name);
    }

    public class Material : Object
    {
        Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        internal override Object Clone()
        {
            var copy = (Material)base.Clone();
            copy.vectors = new Dictionary<string, Vector4>(vectors);
            return copy;
        }

        public void SetVector(string name, Vector4 value) => vectors[name] = value;
        public Vector4 GetVector(string name) => vectors.GetValueOrDefault(name);
    }

    public static class Shader
    {
        internal static readonly Dictionary<string, float> globals = new Dictionary<string, float>();
        public static void SetGlobalFloat(string name, float value) => globals[name] = value;
        public static float GetGlobalFloat(string name) => globals.GetValueOrDefault(name);
    }

    public sealed class Texture2D : Object { }

    public sealed class Sprite : Object { }

    public sealed class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public override string ToString() => text;
    }

    public sealed class AudioClip : Object { }

    /// <summary>No audio is played here.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool playOnAwake { get; set; } = true;
        public void Play() { }
        public void Stop() { }
        public void PlayOneShot(AudioClip clip) { }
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
