// Stand-in for DOTween (DG.Tweening): tweens, sequences and the manager that advances them on the
// engine's frames (EngineHost.TweenTick, by Time.deltaTime). See README.md.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, OutBack, OutBounce }

    public enum LoopType { Yoyo }

    public abstract class Tween
    {
        internal object target;
        internal float delay, duration, position;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onPlay, onComplete;
        internal Sequence parent;
        internal bool active = true, paused, started, completed;

        // Nested tweens are driven by their sequence and can't be killed on their own.
        public void Kill() { if (parent == null) active = false; }

        internal Tween Root => parent == null ? this : parent.Root;

        internal virtual bool TargetDestroyed => target is UnityEngine.Object o && o == null;

        internal virtual void Startup() { }
        internal abstract void Apply(int loop, float fraction);

        // Puts the tween at pos seconds after it was started (its delay included).
        internal void Goto(float pos)
        {
            if (completed || pos < delay) return;
            if (!started)
            {
                started = true;
                DOTween.Run(Startup);
                DOTween.Call(onPlay);
                if (!Root.active) return;
            }
            float t = pos - delay;
            float total = duration <= 0 ? 0 : loops < 0 ? float.PositiveInfinity : duration * loops;
            bool done = t >= total;
            int loop = done ? Math.Max(loops - 1, 0) : (int)(t / duration);
            float fraction = done ? 1 : t / duration - loop;
            DOTween.Run(() => Apply(loop, fraction));
            if (done && Root.active)
            {
                completed = true;
                if (parent == null) active = false;
                DOTween.Call(onComplete);
            }
        }
    }

    public abstract class Tweener : Tween { }

    internal sealed class TweenerCore<T> : Tweener
    {
        private readonly Func<T> getter;
        private readonly Action<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly T end;
        private T start;

        internal TweenerCore(Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.getter = getter; this.setter = setter; this.end = end; this.duration = duration; this.lerp = lerp;
        }

        // The start value is read once, when the tween first starts.
        internal override void Startup() => start = getter();

        // Loops are Yoyo: every second loop runs backward.
        internal override void Apply(int loop, float fraction)
        {
            float e = loop % 2 == 1 ? 1 - fraction : fraction;
            setter(lerp(start, end, e >= 1 ? 1 : e <= 0 ? 0 : Easing.Evaluate(ease, e)));
        }
    }

    internal sealed class CallbackTween : Tween
    {
        internal override void Apply(int loop, float fraction) { }
    }

    // Drives the tweens put into it on its own timeline; they no longer run on their own.
    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        private float lastStart;

        internal Sequence() { }

        internal override bool TargetDestroyed => base.TargetDestroyed || items.Exists(i => i.tween.TargetDestroyed);

        /// <summary>
        /// The loop number is ignored, and a completed nested tween stays completed, so a looping
        /// sequence plays its contents only once; DOTween replays them on every loop, backward on
        /// Yoyo loops.
        /// </summary>
        internal override void Apply(int loop, float fraction)
        {
            float local = fraction * duration;
            foreach (var (at, tween) in items.ToArray())
            {
                if (!Root.active) return;
                // At its end the sequence completes every tween in it (whatever float rounding says).
                tween.Goto(fraction >= 1 ? float.PositiveInfinity : local - at);
            }
        }

        private Sequence Add(float at, Tween tween)
        {
            tween.parent = this;
            lastStart = at;
            items.Add((at, tween));
            duration = Math.Max(duration, at + tween.delay + tween.duration);
            return this;
        }

        public Sequence Append(Tween t) => Add(duration, t);
        public Sequence Join(Tween t) => Add(lastStart, t);
        public Sequence Insert(float atPosition, Tween t) => Add(atPosition, t);
        public Sequence AppendCallback(TweenCallback callback) => InsertCallback(duration, callback);
        public Sequence InsertCallback(float atPosition, TweenCallback callback) => Add(atPosition, new CallbackTween { onComplete = callback });
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        static DOTween() => EngineHost.TweenTick += Tick;

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) =>
            To(getter, setter, endValue, duration, ShortcutExtensions.F, null);

        internal static Tweener To<T>(Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, object target)
        {
            var tween = new TweenerCore<T>(getter, setter, endValue, duration, lerp) { target = target };
            tweens.Add(tween);
            return tween;
        }

        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            tweens.Add(sequence);
            return sequence;
        }

        // Kills the running tweens whose target is targetOrId, or the tween itself when given one
        // (without completing them: complete is never asked for here).
        public static void Kill(object targetOrId, bool complete = false)
        {
            foreach (var t in tweens)
                if (targetOrId != null && (ReferenceEquals(t, targetOrId) || ReferenceEquals(t.target, targetOrId))) t.Kill();
        }

        public static void KillAll()
        {
            foreach (var t in tweens) t.Kill();
            tweens.Clear();
        }

        private static void Tick()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || t.parent != null) continue;
                // A tween whose target was destroyed is killed without callbacks.
                if (t.TargetDestroyed) { t.active = false; continue; }
                if (t.paused) continue;
                t.position += Time.deltaTime;
                t.Goto(t.position);
            }
            tweens.RemoveAll(t => !t.active || t.parent != null);
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback != null) Run(() => callback());
        }

        internal static void Run(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    internal static class Easing
    {
        internal static float Evaluate(Ease ease, float t)
        {
            const float c1 = 1.70158f, c3 = c1 + 1;
            float u = 1 - t;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutBack: return 1 - c3 * u * u * u + c1 * u * u;
                case Ease.OutBounce: return Bounce(t);
                default: return t * (2 - t); // OutQuad, DOTween's default
            }
        }

        private static float Bounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
