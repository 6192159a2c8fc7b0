// Stand-in for DOTween (DG.Tweening): tweens, sequences and the manager that advances them on the
// engine's frames (EngineHost.TweenTick, by Time.deltaTime). See README.md.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InBack, OutBack, InBounce, OutBounce }

    public enum LoopType { Restart, Yoyo, Incremental }

    public abstract class Tween
    {
        internal object target;
        internal float delay, duration, position;
        internal int loops = 1, lastLoop;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onPlay, onComplete;
        internal Sequence parent;
        internal bool active = true, paused, started, completed;

        public bool IsActive() => active;
        public bool IsPlaying() => active && !paused;

        // Nested tweens are driven by their sequence and can't be killed on their own.
        public void Kill(bool complete = false)
        {
            if (!active || parent != null) return;
            if (complete)
            {
                if (loops < 0) loops = 1;
                Goto(float.MaxValue);
            }
            active = false;
        }

        internal Tween Root => parent == null ? this : parent.Root;

        // Delay plus all loops (an infinite loop counts once, as inside a sequence).
        internal float Span => delay + duration * Math.Max(loops, 1);

        internal virtual bool TargetDestroyed => target is UnityEngine.Object o && o == null;

        internal virtual void Startup() { }
        internal abstract void Apply(int loop, float fraction);

        internal virtual void Reset()
        {
            started = completed = false;
            lastLoop = 0;
        }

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
            if (loop != lastLoop)
            {
                Reset();
                started = true;
                lastLoop = loop;
            }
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
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly T end;
        private T start;
        private bool initialized;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.getter = getter; this.setter = setter; this.end = end; this.duration = duration; this.lerp = lerp;
        }

        // The start value is read once, when the tween first starts.
        internal override void Startup()
        {
            if (initialized) return;
            initialized = true;
            start = getter();
        }

        internal override void Apply(int loop, float fraction)
        {
            float e = loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - fraction : fraction;
            float v = e >= 1 ? 1 : e <= 0 ? 0 : Easing.Evaluate(ease, e);
            if (loopType == LoopType.Incremental) v += loop;
            setter(lerp(start, end, v));
        }
    }

    internal sealed class CallbackTween : Tween
    {
        internal override void Apply(int loop, float fraction) { }
    }

    // Drives the tweens put into it on its own timeline; they no longer run on their own.
    // Its loops restart it (a Yoyo sequence restarts as well).
    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        private float lastStart;

        internal Sequence() { }

        internal override bool TargetDestroyed => base.TargetDestroyed || items.Exists(i => i.tween.TargetDestroyed);

        internal override void Reset()
        {
            base.Reset();
            foreach (var item in items) item.tween.Reset();
        }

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
            if (tween == null || tween.parent != null || !tween.active || ReferenceEquals(tween, this)) return this;
            tween.parent = this;
            lastStart = at;
            items.Add((at, tween));
            duration = Math.Max(duration, at + tween.Span);
            return this;
        }

        public Sequence Append(Tween t) => Add(duration, t);
        public Sequence Join(Tween t) => Add(lastStart, t);
        public Sequence Insert(float atPosition, Tween t) => Add(atPosition, t);
        public Sequence AppendInterval(float interval) { duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback callback) => InsertCallback(duration, callback);

        public Sequence InsertCallback(float atPosition, TweenCallback callback) => Add(atPosition, new CallbackTween { onComplete = callback });
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        private static T Add<T>(T tween) where T : Tween
        {
            // Subscribed again each time, so it stays subscribed exactly once even after a reset.
            EngineHost.TweenTick -= Tick;
            EngineHost.TweenTick += Tick;
            tweens.Add(tween);
            return tween;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return To(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, null);
        }

        internal static Tweener To<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, object target)
        {
            return Add(new TweenerCore<T>(getter, setter, endValue, duration, lerp) { target = target });
        }

        public static Sequence Sequence() => Add(new Sequence());

        // Kills the running tweens whose target is targetOrId, or the tween itself when given one.
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null) return 0;
            int n = 0;
            foreach (var t in tweens.ToArray())
            {
                if (t.active && t.parent == null && (ReferenceEquals(t, targetOrId) || ReferenceEquals(t.target, targetOrId)))
                {
                    t.Kill(complete);
                    n++;
                }
            }
            return n;
        }

        public static int KillAll(bool complete = false)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
            {
                if (t.active && t.parent == null) { t.Kill(complete); n++; }
            }
            tweens.Clear();
            return n;
        }

        private static void Tick()
        {
            float dt = Time.deltaTime;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || t.parent != null) continue;
                // A tween whose target was destroyed is killed without callbacks.
                if (t.TargetDestroyed) { t.active = false; continue; }
                if (t.paused) continue;
                t.position += dt;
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
                case Ease.InSine: return 1 - MathF.Cos(t * MathF.PI / 2);
                case Ease.OutSine: return MathF.Sin(t * MathF.PI / 2);
                case Ease.InOutSine: return (1 - MathF.Cos(MathF.PI * t)) / 2;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * u * u;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - u * u * u;
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - 4 * u * u * u;
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack: return 1 - c3 * u * u * u + c1 * u * u;
                case Ease.InBounce: return 1 - Bounce(u);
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
