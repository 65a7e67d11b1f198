// Stand-in for the DOTween plug-in (DG.Tweening): a tween moves its value from start to end over
// its duration in the engine's frame loop, then fires OnComplete. Only what the game calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InBack, OutBack, InOutBack }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum LoopType { Restart, Yoyo, Incremental }
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public abstract class Tween
    {
        internal object mTarget;
        internal float mDuration, mDelay, mElapsed;
        internal int mLoops = 1, mDone;
        internal Ease mEase = Ease.OutQuad;
        internal bool mPlaying = true, mStarted, mKilled, mFrom;
        internal Action mCapture;
        internal Action<float> mApply;
        internal TweenCallback mOnStart, mOnComplete, mOnUpdate;

        internal static float Eval(Ease e, float t)
        {
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.OutBack: { const float s = 1.70158f; var u = t - 1; return u * u * ((s + 1) * u + s) + 1; }
                // InOutQuad, InOutCubic, InBack and InOutBack fall back to this OutQuad curve in
                // this stub, unlike DOTween, which gives each its own curve.
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        internal void Update(float dt)
        {
            if (mTarget is UnityEngine.Object o && o == null) { mKilled = true; return; }
            if (mDelay > 0) { mDelay -= dt; if (mDelay > 0) return; dt = -mDelay; }
            if (!mStarted)
            {
                mStarted = true;
                if (!mFrom) mCapture?.Invoke();
                mOnStart?.Invoke();
            }
            mElapsed += dt;
            float t = mDuration <= 0 ? 1 : Math.Min(1, mElapsed / mDuration);
            mApply?.Invoke(Eval(mEase, t));
            mOnUpdate?.Invoke();
            if (t < 1) return;
            mDone++;
            if (mLoops < 0 || mDone < mLoops) { mElapsed = 0; return; }
            mKilled = true;
            mOnComplete?.Invoke();
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> sTweens = new List<Tween>();
        static bool sHooked;

        internal static Tweener Add(object target, float duration, Action capture, Action<float> apply)
        {
            if (!sHooked) { sHooked = true; EngineLoop.Frame += Update; }
            var t = new Tweener { mTarget = target, mDuration = duration, mCapture = capture, mApply = apply };
            sTweens.Add(t);
            return t;
        }

        static void Update()
        {
            foreach (var t in sTweens.ToArray())
            {
                if (!t.mKilled && t.mPlaying)
                {
                    try { t.Update(Time.deltaTime); }
                    catch (Exception ex) { Debug.LogException(ex); t.mKilled = true; }
                }
                if (t.mKilled) sTweens.Remove(t);
            }
        }

        internal static Tweener Lerp<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            T start = default;
            var tw = Add(target, duration, null, null);
            tw.mCapture = () => start = getter();
            tw.mApply = k => setter(lerp(start, end, k));
            return tw;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) => Lerp(setter.Target, getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k);
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) => Lerp(setter.Target, getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k);
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) => Lerp(setter.Target, getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k);
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration) =>
            Lerp(setter.Target, getter, setter, endValue, duration, (a, b, k) => { var c = getter(); c.a = a.a + (b - a.a) * k; return c; });
        static Tweener Lerp(object target, DOGetter<Color> getter, DOSetter<Color> setter, float end, float duration, Func<Color, float, float, Color> f)
        {
            Color start = default;
            var tw = Add(target, duration, null, null);
            tw.mCapture = () => start = getter();
            tw.mApply = k => setter(f(start, end, k));
            return tw;
        }

        public static bool IsTweening(object targetOrId) => sTweens.Any(t => !t.mKilled && t.mPlaying && Equals(t.mTarget, targetOrId));
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in sTweens.Where(t => Equals(t.mTarget, targetOrId) && !t.mKilled).ToArray()) { t.Kill(complete); n++; }
            return n;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.mEase = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.mLoops = loops == int.MaxValue ? -1 : loops; return t; }
        /// <summary>
        /// The loop type is ignored here, so every loop restarts from the start, unlike DOTween,
        /// which plays Yoyo and Incremental loops differently.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween => t.SetLoops(loops);
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.mDelay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.mOnComplete = action; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.mOnStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.mOnUpdate = action; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.mTarget = target; return t; }
        /// <summary>The value jumps to the given end and tweens back to where it was.</summary>
        public static T From<T>(this T t) where T : Tweener
        {
            if (t.mStarted || t.mFrom) return t;
            t.mCapture?.Invoke();
            t.mApply?.Invoke(1f);
            var apply = t.mApply;
            t.mApply = k => apply(1 - k);
            t.mFrom = true;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.mKilled) return;
            t.mKilled = true;
            if (complete) { t.mApply?.Invoke(1f); t.mOnComplete?.Invoke(); }
        }
        public static T Play<T>(this T t) where T : Tween { if (t != null) t.mPlaying = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.mPlaying = false; return t; }
        public static bool IsPlaying(this Tween t) => t != null && !t.mKilled && t.mPlaying;
        public static bool IsActive(this Tween t) => t != null && !t.mKilled;
        public static void Complete(this Tween t) => t.Kill(true);
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// Snapping is ignored by these shortcuts, unlike DOTween, which rounds the values to whole
        /// numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform tr, Vector3 endValue, float duration, bool snapping = false) => DOTween.Lerp(tr, () => tr.position, v => tr.position = v, endValue, duration, Vector3.LerpUnclamped);
        public static Tweener DOLocalMove(this Transform tr, Vector3 endValue, float duration, bool snapping = false) => DOTween.Lerp(tr, () => tr.localPosition, v => tr.localPosition = v, endValue, duration, Vector3.LerpUnclamped);
        public static Tweener DOLocalMoveX(this Transform tr, float endValue, float duration, bool snapping = false) => DOTween.Lerp(tr, () => tr.localPosition.x, x => tr.localPosition = new Vector3(x, tr.localPosition.y, tr.localPosition.z), endValue, duration, (a, b, k) => a + (b - a) * k);
        public static Tweener DOScale(this Transform tr, Vector3 endValue, float duration) => DOTween.Lerp(tr, () => tr.localScale, v => tr.localScale = v, endValue, duration, Vector3.LerpUnclamped);
        public static Tweener DOScale(this Transform tr, float endValue, float duration) => tr.DOScale(new Vector3(endValue, endValue, endValue), duration);
        /// <summary>
        /// The rotate mode is ignored and Euler angles are lerped directly, so going from 350 to 10
        /// degrees turns through 340 degrees, unlike DOTween's Fast mode, which takes the shorter
        /// way.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform tr, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => DOTween.Lerp(tr, () => tr.localEulerAngles, v => tr.localEulerAngles = v, endValue, duration, Vector3.LerpUnclamped);
        /// <summary>
        /// Vibrato, randomness and fadeOut are ignored: each frame picks a new random offset that
        /// shrinks linearly to zero, unlike DOTween, which uses them to shape the shake.
        /// </summary>
        public static Tweener DOShakePosition(this Transform tr, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            Vector3 start = default;
            var tw = DOTween.Add(tr, duration, () => start = tr.position, null);
            tw.mApply = k => tr.position = k >= 1 ? start : start + Vector3.Scale(strength, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f))) * (1 - k);
            return tw;
        }
        /// <summary>
        /// Elasticity is ignored here, unlike DOTween, where it sets how far the punch swings back.
        /// </summary>
        public static Tweener DOPunchPosition(this Transform tr, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
        {
            Vector3 start = default;
            var tw = DOTween.Add(tr, duration, () => start = tr.localPosition, null);
            tw.mApply = k => tr.localPosition = start + punch * (float)(Math.Sin(k * Math.PI * vibrato / 2) * (1 - k));
            return tw;
        }
        public static Tweener DOFade(this Graphic g, float endValue, float duration) => DOTween.Lerp(g, () => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, endValue, duration, (a, b, k) => a + (b - a) * k);
        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) => DOTween.Lerp(g, () => g.alpha, a => g.alpha = a, endValue, duration, (a, b, k) => a + (b - a) * k);
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// <summary>A path of way points (named by a using line; not tweened by the game).</summary>
    public class Path { }
}
