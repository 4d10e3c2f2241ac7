// Stand-in for DOTween (DG.Tweening): Tween, Tweener, Sequence, the settings chain (SetEase, SetDelay, SetLoops,
// OnComplete, Append, AppendCallback) and the DOTween manager. The tweens run once a frame from the engine's player
// loop (after coroutines) with Time.deltaTime; a tween whose target was destroyed (or a sequence holding one) stops
// without callbacks, and an error in a tween's callback is logged and the tween dropped, as DOTween's safe mode does.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these eases exist here, numbered from 0 in this order, so Linear is also the enum's
    /// default value, unlike DOTween's Ease, which has many more members and starts with Unset.
    /// </summary>
    public enum Ease { Linear, InQuad, OutQuad, InOutQuart, InQuint, InOutQuint, InBack, OutBack, InOutBack }

    public enum RotateMode { Fast }

    public abstract class Tween
    {
        internal object target;
        internal float delay, duration, elapsedDelay, elapsed;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool started, completed, killed;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;
        internal virtual bool TargetGone => target is UnityEngine.Object o && o == null;

        // t: time since the end of the delay, loops included
        internal abstract void Goto(float t, bool withCallbacks);

        internal void Update(float dt)
        {
            if (TargetGone) { Kill(); return; }
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay + 1e-4f < delay) return;
                dt = Math.Max(0, elapsedDelay - delay);
                elapsedDelay = delay;
            }
            elapsed += dt;
            if (elapsed + 1e-4f >= FullDuration) Complete(true); else Goto(elapsed, true); // 1/30 s frames add up to whole seconds
        }

        internal void Complete(bool withCallbacks)
        {
            if (loops < 0 || killed) return;
            if (TargetGone) { Kill(); return; }
            elapsedDelay = delay;
            elapsed = FullDuration;
            Goto(elapsed, withCallbacks);
            completed = true;
            Kill();
            if (onComplete != null) onComplete();
        }

        internal void Kill() { killed = true; DOTween.tweens.Remove(this); }
    }

    public abstract class Tweener : Tween
    {
        internal abstract void Startup();
        internal abstract void Apply(float easedPosition);

        internal override void Goto(float t, bool withCallbacks)
        {
            if (TargetGone) return;
            if (!started) { started = true; Startup(); }
            float p = t >= FullDuration ? duration : duration > 0 ? t % duration : 0;
            Apply(duration > 0 ? EaseCurve.Evaluate(ease, p / duration) : 1);
        }
    }

    public sealed class Sequence : Tween
    {
        // a nested tween (its delay moves its place in the sequence) or a callback at a time
        readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
        int loop;
        float last = -1;

        internal Sequence() { ease = Ease.Linear; }

        // a sequence stops when a nested tween's target was destroyed
        internal override bool TargetGone => items.Exists(it => it.tween != null && it.tween.TargetGone);

        internal void Add(Tween t, TweenCallback callback)
        {
            if (t == null) { items.Add((duration, null, callback)); return; }
            DOTween.tweens.Remove(t);
            if (t.loops < 0) t.loops = 1;
            items.Add((duration + t.delay, t, null));
            duration += t.delay + t.FullDuration;
        }

        internal override void Goto(float t, bool withCallbacks)
        {
            started = true;
            int l;
            float p;
            if (t >= FullDuration) { l = loops - 1; p = duration; }
            else { l = duration > 0 ? (int)(t / duration) : 0; p = t - l * duration; }
            if (l > loop)
            {   // finish the loop that ran, put the nested tweens back at their start
                Render(duration, withCallbacks);
                for (int i = items.Count - 1; i >= 0; i--)
                    if (items[i].tween != null && items[i].tween.started) { items[i].tween.Goto(0, false); items[i].tween.completed = false; }
                last = -1;
                loop = l;
            }
            Render(p, withCallbacks);
        }

        void Render(float p, bool withCallbacks)
        {
            foreach (var it in items)
            {
                if (it.tween == null)
                {
                    if (withCallbacks && last < it.at && it.at <= p) it.callback();
                    continue;
                }
                Tween n = it.tween;
                if (p < it.at || last >= it.at + n.FullDuration) continue;
                n.Goto(Math.Min(p - it.at, n.FullDuration), withCallbacks);
                if (!n.completed && p - it.at >= n.FullDuration)
                {
                    n.completed = true;
                    if (n.onComplete != null) n.onComplete();
                }
            }
            last = p;
        }
    }

    static class EaseCurve
    {
        const float Overshoot = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return In(t, 2);
                case Ease.OutQuad: return Out(t, 2);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return In(t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InBack: return Back(t);
                case Ease.OutBack: return 1 - Back(1 - t);
                // Both halves use the plain overshoot of 1.70158 here, whereas DOTween's InOutBack
                // scales it by 1.525, so in this stub the curve dips below 0 and rises above 1
                // less than in DOTween.
                case Ease.InOutBack: return t < 0.5f ? Back(t * 2) / 2 : 1 - Back((1 - t) * 2) / 2;
                default: return t;
            }
        }

        static float In(float t, int p) => (float)Math.Pow(t, p);
        static float Out(float t, int p) => 1 - (float)Math.Pow(1 - t, p);
        static float InOut(float t, int p) => t < 0.5f ? In(t * 2, p) / 2 : 1 - In((1 - t) * 2, p) / 2;
        static float Back(float t) => t * t * ((Overshoot + 1) * t - Overshoot);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (!t.started) t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { if (!t.started) t.loops = loops; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static Sequence Append(this Sequence s, Tween t) { if (!s.started) s.Add(t, null); return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { if (!s.started) s.Add(null, callback); return s; }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        static DOTween() { Engine.AfterCoroutines += Update; }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed) continue;
                try { t.Update(dt); }
                catch (Exception e) { Debug.LogWarning("DOTween: an error in a tween or its callback was taken care of: " + e); }
            }
        }

        internal static T Add<T>(T t) where T : Tween { tweens.Add(t); return t; }

        public static Sequence Sequence() => Add(new Sequence());

        /// <summary>
        /// Only a tween's target is matched, by reference, because tweens here carry no id;
        /// DOTween's IsTweening also matches the id set on a tween.
        /// </summary>
        public static bool IsTweening(object targetOrId) => tweens.Exists(t => ReferenceEquals(t.target, targetOrId));

        public static int CompleteAll(bool withCallbacks = false)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
                if (!t.killed && t.loops >= 0) { t.Complete(withCallbacks); n++; }
            return n;
        }

        internal static int Complete(object target, bool kill)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || !ReferenceEquals(t.target, target)) continue;
                t.Complete(false);
                if (kill) t.Kill();
                n++;
            }
            return n;
        }

        internal static int Kill(object target)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
                if (ReferenceEquals(t.target, target)) { t.Kill(); n++; }
            return n;
        }
    }
}
