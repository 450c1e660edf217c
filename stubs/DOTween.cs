// Stand-in for the DOTween tween library (DG.Tweening): value tweens, sequences, the chained
// settings and the shortcut extensions the game scripts use, driven each frame by a hidden runner.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, OutBack, InBack }

    // Base of every tween: delay, loops, ease, callbacks and the per-frame stepping.
    public abstract class Tween
    {
        const float Eps = 1e-5f;

        internal float duration, delay, delayLeft, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1, loopsDone;
        internal bool independentUpdate, autoKill = true;
        internal bool started, playing, complete, killed, inSequence;
        internal Action onStart, onComplete;

        public bool IsPlaying() { return playing; }

        // Plays again from the start (the start value is read again after the delay).
        public void Restart() { Begin(); if (!inSequence) TweenRunner.Add(this); }

        internal void Begin()
        {
            delayLeft = delay; elapsed = 0f; loopsDone = 0;
            started = complete = killed = false;
            playing = true;
            Rewind();
        }

        // Advances by dt seconds; true once the tween has ended (completed or killed).
        internal bool Step(float dt)
        {
            if (!playing) return complete || killed;
            if (TargetGone()) { killed = true; playing = false; return true; }
            if (delayLeft > Eps)
            {
                if ((delayLeft -= dt) > Eps) return false;
                dt = Math.Max(0f, -delayLeft); delayLeft = 0f;
            }
            if (!started) { started = true; Startup(); if (onStart != null) onStart(); }
            elapsed += dt;
            while (elapsed >= duration - Eps)
            {
                Render(duration);
                loopsDone++;
                if (loops >= 0 && loopsDone >= loops)
                {
                    playing = false; complete = true;
                    if (onComplete != null) onComplete();
                    return true;
                }
                // Next loop restarts from the start value.
                elapsed = Math.Max(0f, elapsed - duration);
                Rewind();
                if (duration <= Eps) return false;
            }
            Render(elapsed);
            return false;
        }

        // Full length when played inside a sequence.
        internal float Length { get { return delay + duration * Math.Max(1, loops); } }

        internal virtual bool TargetGone() { return false; }
        internal virtual void Startup() { }
        internal virtual void Rewind() { }
        internal abstract void Render(float time);
    }

    // Tweens one value: reads its start when it starts, then sets the eased progress each frame.
    public class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly Action capture;
        readonly Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Action capture, Action<float> apply)
        {
            this.target = target; this.duration = duration;
            this.capture = capture; this.apply = apply;
            Restart();
        }

        // A destroyed target kills its tween (no OnComplete).
        internal override bool TargetGone() { return (object)target != null && target == null; }
        internal override void Startup() { capture(); }

        internal override void Render(float time) { apply(Evaluate(ease, duration > 0f ? Mathf.Clamp01(time / duration) : 1f)); }

        static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;   // how far the back eases overshoot
            if (ease == Ease.Linear) return t;
            if (ease == Ease.OutBack) { t -= 1f; return 1f + t * t * ((s + 1f) * t + s); }
            if (ease == Ease.InBack) return t * t * ((s + 1f) * t - s);
            return t * (2f - t);   // OutQuad
        }
    }

    // Plays its parts one after another; appended tweens are driven by the sequence only.
    public sealed class Sequence : Tween
    {
        sealed class Part { public float at; public Tween tween; public float fed; public bool begun, done; }

        readonly List<Part> parts = new List<Part>();

        internal Sequence() { Restart(); }

        public Sequence AppendInterval(float interval) { duration += interval; return this; }

        public Sequence Append(Tween t)
        {
            t.inSequence = true;
            t.playing = false;
            parts.Add(new Part { at = duration, tween = t });
            duration += t.Length;
            return this;
        }

        internal override void Rewind()
        {
            foreach (Part p in parts) { p.fed = 0f; p.begun = p.done = p.tween.playing = false; }
        }

        internal override void Render(float time)
        {
            foreach (Part p in parts)
            {
                float local = Math.Min(time - p.at, p.tween.Length);
                if (p.done || local < 0f) continue;
                if (!p.begun) { p.begun = true; p.tween.Begin(); }
                p.done = p.tween.Step(local - p.fed);
                p.fed = local;
            }
        }
    }

    public static class DOTween
    {
        public static Tweener To(Func<int> getter, Action<int> setter, int endValue, float duration)
        {
            return ShortcutExtensions.Float(null, duration, endValue, () => getter(), x => setter(Mathf.RoundToInt(x)));
        }

        public static Sequence Sequence() { return new DG.Tweening.Sequence(); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independentUpdate = isIndependentUpdate; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T OnStart<T>(this T t, Action action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, Action action) where T : Tween { t.onComplete = action; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKill) where T : Tween { t.autoKill = autoKill; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; if (!t.started) t.delayLeft = delay; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return Float(target, duration, endValue, () => target.anchoredPosition.y,
                y => { Vector2 p = target.anchoredPosition; p.y = y; target.anchoredPosition = p; });
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Float(target, duration, endValue, () => target.localPosition.x,
                x => { Vector3 p = target.localPosition; p.x = x; target.localPosition = p; });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Float(target, duration, endValue, () => target.localPosition.y,
                y => { Vector3 p = target.localPosition; p.y = y; target.localPosition = p; });
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Float(target, duration, endValue, () => target.color.a,
                a => { Color c = target.color; c.a = a; target.color = c; });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration, () => start = target.localScale,
                t => target.localScale = start + (Vector3.one * endValue - start) * t);
        }

        // Shakes the scale around its start with a damped sine and ends back at the start.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 start = Vector3.zero;
            Tweener tw = new Tweener(target, duration, () => start = target.localScale, t =>
            {
                float wave = Mathf.Sin(t * Mathf.PI * Math.Max(1, vibrato));
                if (wave < 0f) wave *= elasticity;
                target.localScale = t >= 1f ? start : start + punch * (wave * (1f - t));
            });
            tw.ease = Ease.Linear;
            return tw;
        }

        // One float from its start (read when the tween starts) to endValue; unclamped, so
        // OutBack / InBack can overshoot.
        internal static Tweener Float(UnityEngine.Object target, float duration, float endValue, Func<float> get, Action<float> set)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = get(), t => set(start + (endValue - start) * t));
        }
    }

    // Hidden object that steps the live tweens each frame; a world reset destroys it and its list.
    internal sealed class TweenRunner : MonoBehaviour
    {
        static TweenRunner runner;
        readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            if (!runner.tweens.Contains(t)) runner.tweens.Add(t);
        }

        private void Update()
        {
            // A copy, since callbacks may start or restart tweens.
            foreach (Tween t in tweens.ToArray())
            {
                if (t.playing) t.Step(t.independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
                if (t.inSequence || t.killed || (t.complete && t.autoKill)) tweens.Remove(t);
            }
        }
    }
}
