// Stand-in for DOTween (DG.Tweening): tweens, sequences, their settings and the hidden object that runs them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, OutSine, InBack, OutBack, OutBounce }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { FastBeyond360 }

    public abstract class Tween
    {
        internal object target;
        internal float delay, duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, started, killed, sequenced;
        internal TweenCallback onStart, onComplete;

        /// <summary>
        /// Every tween registers with the driver as it is built and plays by itself; unlike
        /// DOTween, this stub has no Play, Pause, time scale or SetUpdate.
        /// </summary>
        internal Tween() { DOTweenDriver.Add(this); }

        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; } }

        internal virtual bool TargetGone { get { return target is UnityEngine.Object o && o == null; } }

        internal abstract void Begin();

        // p is the eased position inside the current loop: 0 = start value, 1 = end value.
        internal abstract void Apply(float p);

        // Puts the tween at `time` seconds after its creation, delay included; a tween that ends here fires OnComplete.
        internal void Goto(float time)
        {
            if (killed) return;
            if (TargetGone) { killed = true; return; }
            if (time < delay) return;
            if (!started)
            {
                started = true;
                Begin();
                if (onStart != null) onStart();
                if (killed) return;
            }
            float t = time - delay;
            if (loops >= 0 && t >= duration * loops)
            {
                Apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f);
                killed = true;
                if (onComplete != null) onComplete();
                return;
            }
            int loop = (int)(t / duration);
            float q = t / duration - loop;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) q = 1f - q;
            Apply(Evaluate(ease, q));
        }

        static float Evaluate(Ease e, float p)
        {
            const float c1 = 1.70158f, c3 = c1 + 1f;
            switch (e)
            {
                case Ease.InQuad: return p * p;
                case Ease.OutQuad: return p * (2f - p);
                case Ease.InOutQuad: return p < 0.5f ? 2f * p * p : 1f - 2f * (1f - p) * (1f - p);
                case Ease.InCubic: return p * p * p;
                case Ease.OutCubic: return 1f - (1f - p) * (1f - p) * (1f - p);
                case Ease.OutSine: return MathF.Sin(p * MathF.PI / 2f);
                case Ease.InBack: return c3 * p * p * p - c1 * p * p;
                case Ease.OutBack: return 1f + c3 * (p - 1f) * (p - 1f) * (p - 1f) + c1 * (p - 1f) * (p - 1f);
                case Ease.OutBounce:
                    const float n = 7.5625f, d = 2.75f;
                    if (p < 1f / d) return n * p * p;
                    if (p < 2f / d) { p -= 1.5f / d; return n * p * p + 0.75f; }
                    if (p < 2.5f / d) { p -= 2.25f / d; return n * p * p + 0.9375f; }
                    p -= 2.625f / d; return n * p * p + 0.984375f;
                default: return p;
            }
        }
    }

    // A tween of one value taken as an array of floats (a float, a vector or a color).
    public class Tweener : Tween
    {
        readonly Func<float[]> getter;
        readonly Action<float[]> setter;
        readonly float[] endValue;
        float[] from, to;
        internal bool snapping;

        internal Tweener(object target, float duration, Func<float[]> getter, Action<float[]> setter, float[] endValue)
        {
            this.target = target;
            this.duration = duration;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
        }

        internal override void Begin()
        {
            from = getter();
            to = (float[])endValue.Clone();
            if (relative) for (int i = 0; i < to.Length; i++) to[i] += from[i];
        }

        internal override void Apply(float p)
        {
            float[] v = new float[to.Length];
            for (int i = 0; i < v.Length; i++)
            {
                v[i] = p == 1f ? to[i] : p == 0f ? from[i] : from[i] + (to[i] - from[i]) * p;
                if (snapping) v[i] = MathF.Round(v[i]);
            }
            setter(v);
        }
    }

    // Nested tweens run on the sequence's clock only; the sequence itself has no target unless given one.
    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t) { return Insert(duration, t); }

        public Sequence Insert(float atPosition, Tween t)
        {
            t.sequenced = true;
            items.Add(new KeyValuePair<float, Tween>(atPosition, t));
            duration = Math.Max(duration, atPosition + t.FullDuration);
            return this;
        }

        internal override bool TargetGone { get { return base.TargetGone || items.Exists(i => i.Value.TargetGone); } }

        internal override void Begin() { }

        internal override void Apply(float p)
        {
            foreach (KeyValuePair<float, Tween> i in items) i.Value.Goto(p == 1f ? i.Value.FullDuration : p * duration - i.Key);
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() { return new Sequence(); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    // The hidden kept object whose Update advances every tween; the list dies with it when the engine is reset.
    sealed class DOTweenDriver : MonoBehaviour
    {
        static DOTweenDriver instance;
        readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenDriver>();
            }
            instance.tweens.Add(t);
        }

        internal static int Kill(object target, bool complete)
        {
            if (instance == null) return 0;
            int count = 0;
            foreach (Tween t in instance.tweens.ToArray())
            {
                if (t.killed || t.sequenced || t.target != target) continue;
                if (complete && t.loops >= 0) t.Goto(t.FullDuration);
                t.killed = true;
                count++;
            }
            return count;
        }

        // Tweens made during this pass are appended and wait for the next frame; removal happens only after the pass.
        void Update()
        {
            int n = tweens.Count;
            for (int i = 0; i < n; i++)
            {
                Tween t = tweens[i];
                if (t.killed || t.sequenced) continue;
                // Progress comes from Time.deltaTime only, so a tween cannot run on unscaled or
                // fixed-update time here, as it can in DOTween.
                t.elapsed += Time.deltaTime;
                t.Goto(t.elapsed);
            }
            tweens.RemoveAll(t => t.killed || t.sequenced);
        }
    }
}
