// Stand-in for Unity's engine (UnityEngine): the player loop (EngineHost, not Unity's API: the host
// steps frames with it), message dispatch by name, Time, Debug and Application. See README.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<ScriptableObject> assets = new List<ScriptableObject>();
        internal static readonly List<GameObject> pending = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static double now;
        static int frame;

        /// <summary>The DOTween stand-in advances its tweens here, once per frame after the coroutines.</summary>
        public static event Action TweenTick;

        /// <summary>One frame: Start, Update, coroutines, tweens, LateUpdate, then the deferred destroys.</summary>
        public static void RunFrame(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            now += deltaTime;
            var scripts = Behaviours();
            foreach (var mb in scripts)
                if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled) { mb.started = true; Send(mb, "Start"); }
            foreach (var mb in scripts)
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Send(mb, "Update");
            foreach (var mb in scripts)
                foreach (var c in mb.coroutines.ToArray())
                    if (!c.done && frame >= c.resumeFrame && now + 1e-6 >= c.resumeTime) Step(c);
            TweenTick?.Invoke();
            foreach (var mb in scripts)
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Send(mb, "LateUpdate");
            for (int i = 0; i < pending.Count; i++) DestroyNow(pending[i]);
            pending.Clear();
        }

        /// <summary>Destroys every object at once, forgets engine state and the in-memory PlayerPrefs.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray())
                if (go.transform.parentT is null) DestroyNow(go);
            foreach (var so in assets) so.destroyed = true;
            objects.Clear(); assets.Clear(); pending.Clear();
            now = 0; frame = 0; Time.deltaTime = 0f;
            Shader.globals.Clear();
            PlayerPrefs.Drop();
            DG.Tweening.DOTween.KillAll();
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in objects)
                foreach (var c in go.components) if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }

        internal static void SendToAll(string message)
        {
            foreach (var mb in Behaviours()) if (!mb.destroyed && mb.go.activeInHierarchy) Send(mb, message);
        }

        /// <summary>Calls the method of that name declared by the script's own classes, whatever its access.</summary>
        internal static bool Send(MonoBehaviour target, string name, object arg = null)
        {
            var type = target.GetType();
            if (!methods.TryGetValue((type, name), out var method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length <= 1) { method = m; break; }
                methods[(type, name)] = method;
            }
            if (method == null) return false;
            try { method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        // Awake (first time), OnEnable / OnDisable for an object whose activeInHierarchy flipped, then its children.
        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (nowActive != go.activeInHierarchy) return;
                if (nowActive)
                {
                    if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
                    if (mb.enabled && go.activeInHierarchy && !mb.destroyed) Send(mb, "OnEnable");
                }
                else
                {
                    mb.StopAllCoroutines();
                    if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
                }
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.go.activeSelf && !child.go.destroyed) ActivationChanged(child.go, nowActive);
        }

        // Runs a coroutine to its next yield (null: the next frame; WaitForSeconds: that much later).
        internal static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (c.done) return;
            if (!more) { c.Stop(); return; }
            c.resumeFrame = frame + 1;
            c.resumeTime = now + (c.routine.Current is WaitForSeconds w ? w.seconds : 0f);
        }

        // OnDisable, OnDestroy, then the children; then detached.
        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            Kill(go, go.activeInHierarchy);
            go.transform.parentT?.children.Remove(go.transform);
        }

        static void Kill(GameObject go, bool active)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    if (active && mb.awoken && mb.enabled) Send(mb, "OnDisable");
                }
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
            foreach (var child in go.transform.children.ToArray()) Kill(child.go, active && child.go.activeSelf);
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
        }

        internal static Object Find(Type type)
        {
            foreach (var go in objects)
                if (go.activeInHierarchy)
                    foreach (var c in go.components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time => (float)EngineHost.now;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    /// <summary>Writes to standard error and raises Application.logMessageReceived.</summary>
    public static class Debug
    {
        /// <summary>
        /// Read from the UNITY_DEVELOPMENT_BUILD environment variable, where Unity reports whether
        /// the player was built as a development build.
        /// </summary>
        public static bool isDebugBuild => Environment.GetEnvironmentVariable("UNITY_DEVELOPMENT_BUILD") == "1";

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception);
            Application.RaiseLog(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }

        static void Write(LogType type, object message)
        {
            var text = message?.ToString() ?? "Null";
            Console.Error.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.RaiseLog(text, type == LogType.Log ? "" : Environment.StackTrace, type);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Fixed here; Unity returns the version set in the player settings.
        /// </summary>
        public static string version => "1.0";
        /// <summary>
        /// Only stored: the host steps frames through RunFrame, so unlike in Unity nothing caps the
        /// frame rate.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify),
            "RENVEVIA");
        public static event Action<string, string, LogType> logMessageReceived;
        internal static void RaiseLog(string condition, string stackTrace, LogType type) =>
            logMessageReceived?.Invoke(condition, stackTrace, type);

        /// <summary>
        /// Only prints the URL, where Unity opens it with the system's default handler.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);

        /// <summary>Sends OnApplicationQuit to the active scripts and saves PlayerPrefs; the process goes on.</summary>
        public static void Quit()
        {
            EngineHost.SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
        }
    }
}
