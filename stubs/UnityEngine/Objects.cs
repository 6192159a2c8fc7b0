// Stand-in for Unity's engine (UnityEngine): Object / GameObject / Component / MonoBehaviour
// lifecycle and the Transform hierarchy. The frame loop lives in EngineHost.cs. See README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Base of every engine object; a destroyed object compares equal to null.</summary>
    public class Object
    {
        static int lastId;
        int id = ++lastId;
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) =>
            ReferenceEquals(a, null) ? !Alive(b) : ReferenceEquals(b, null) ? !Alive(a) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // Copy for Instantiate: assets (materials, meshes) only.
        internal virtual Object Clone()
        {
            var copy = (Object)MemberwiseClone();
            copy.id = ++lastId;
            copy.name = name + "(Clone)";
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)original.Clone();
        /// <summary>Destroys at the end of the frame (the next RunFrame when called between frames).</summary>
        public static void Destroy(GameObject obj) { if (Alive(obj)) EngineHost.pending.Add(obj); }
        public static void DontDestroyOnLoad(Object target) { } // one scene only: nothing is unloaded
        public static T FindObjectOfType<T>() where T : Object => (T)EngineHost.Find(typeof(T));
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            this.components.Add(new Transform { go = this });
            EngineHost.objects.Add(this);
            foreach (var type in components) AddComponent(type);
        }

        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity reports an error when the tag is not
        /// defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parentT is null || transform.parentT.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) EngineHost.ActivationChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Exists(req.m_Type0.IsInstanceOfType)) AddComponent(req.m_Type0);
            if (type == typeof(RectTransform)) return transform as RectTransform ?? transform.ReplaceWithRect();

            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb && activeInHierarchy)
            {
                mb.awoken = true;
                EngineHost.Send(mb, "Awake");
                if (mb.enabled && activeInHierarchy && !mb.destroyed) EngineHost.Send(mb, "OnEnable");
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children) Collect(child.go, includeInactive, found);
        }
        /// <summary>The first T on this active object or an active parent.</summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t is not null; t = t.parentT)
                if (t.go.activeInHierarchy)
                    foreach (var c in t.go.components) if (c is T found) return found;
            return default;
        }

        /// <summary>Calls the named method, whatever its access, on every script of an active object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) received |= EngineHost.Send(mb, methodName, value);
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go?.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && mb.awoken && !destroyed && go.activeInHierarchy)
                    EngineHost.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled => isEnabled && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Runs the routine to its first yield now; the frame loop resumes it.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return;
            }
            // Nothing is returned here, whereas Unity's StartCoroutine returns a Coroutine handle
            // that StopCoroutine can use.
            var c = new Coroutine { owner = this, routine = routine };
            coroutines.Add(c);
            EngineHost.Step(c);
        }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) c.Stop(); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // Only the constructor runs here, whereas Unity also calls Awake and OnEnable on a
            // ScriptableObject it creates.
            var so = (T)Activator.CreateInstance(typeof(T), true);
            EngineHost.assets.Add(so);
            return so;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    internal sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int resumeFrame;
        internal double resumeTime;
        internal bool done;
        internal void Stop() { done = true; owner.coroutines.Remove(this); }
    }

    /// <summary>No rotation is set by the game, so a transform is a position and a scale.</summary>
    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; } = Vector3.zero;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            bool was = go.activeInHierarchy;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                localScale = Div(scale, p is null ? Vector3.one : p.lossyScale);
            }
            if (was != go.activeInHierarchy) EngineHost.ActivationChanged(go, !was);
        }
        static Vector3 Div(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);

        public Vector3 position
        {
            get => parentT is null ? localPosition : parentT.localToWorldMatrix.MultiplyPoint(localPosition);
            set => localPosition = parentT is null ? value : parentT.InverseTransformPoint(value);
        }
        public Vector3 lossyScale => parentT is null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var m = Matrix4x4.TS(localPosition, localScale);
                return parentT is null ? m : parentT.localToWorldMatrix * m;
            }
        }
        Vector3 InverseTransformPoint(Vector3 p) =>
            Div((parentT is null ? p : parentT.InverseTransformPoint(p)) - localPosition, localScale);
        /// <summary>Moves by that many world units (no rotation: the object's axes are the world's).</summary>
        public void Translate(float x, float y, float z) => position += new Vector3(x, y, z);

        // AddComponent<RectTransform>() swaps the object's Transform for a RectTransform.
        internal RectTransform ReplaceWithRect()
        {
            var rt = new RectTransform { go = go, parentT = parentT, children = children, localPosition = localPosition, localScale = localScale };
            foreach (var c in children) c.parentT = rt;
            if (parentT is not null) parentT.children[parentT.children.IndexOf(this)] = rt;
            go.components[0] = rt;
            destroyed = true;
            return rt;
        }
    }

    /// <summary>UI transform: no anchors are modelled, anchoredPosition is the local x/y, the pivot is the centre.</summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        public Vector2 sizeDelta { get; set; }
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }
}
