// Stand-in for DOTween (DG.Tweening): a tween moves a value from where it is when the tween starts to its end value over its
// duration (OutQuad easing), advanced each frame by a hidden runner on the stand-in's player loop; OnComplete runs at the end.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float duration, elapsed;
        internal bool started, killed;
        internal TweenCallback onComplete;

        internal abstract void Begin();
        internal abstract void Apply(float t);

        // Moves the tween on by dt; returns true when it is over.
        internal bool Advance(float dt)
        {
            if (killed) return true;
            if (!started) { started = true; Begin(); }
            elapsed += dt;
            float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
            // Easing is always OutQuad here, so t = 0.5 gives 0.75. DOTween itself uses its
            // default ease type, OutQuad unless changed, and each tween can choose another ease
            // through SetEase.
            Apply(1f - (1f - t) * (1f - t));
            if (t < 1f) return false;
            killed = true;
            onComplete?.Invoke();
            return true;
        }
    }

    public class Tweener : Tween
    {
        private readonly Action begin;
        private readonly Action<float> apply;

        internal Tweener(Action begin, Action<float> apply) { this.begin = begin; this.apply = apply; }

        internal override void Begin() => begin();
        internal override void Apply(float t) => apply(t);

        internal static Tweener Of<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            T from = default;
            var tween = new Tweener(() => from = getter(), t => setter(lerp(from, endValue, t))) { duration = duration };
            DOTween.Add(tween);
            return tween;
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> active = new List<Tween>();
        private static GameObject runner;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Tweener.Of(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
            Tweener.Of(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            Tweener.Of(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);

        // Tweens only the alpha of a colour.
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration) =>
            Tweener.Of(getter, setter, new Color(0f, 0f, 0f, endValue), duration, (a, b, t) => new Color(a.r, a.g, a.b, a.a + (b.a - a.a) * t));

        internal static void Add(Tween tween)
        {
            if (!runner)
            {
                runner = new GameObject("[DOTween]") { hideFlags = HideFlags.HideAndDontSave };
                runner.AddComponent<DOTweenRunner>();
                UnityEngine.Object.DontDestroyOnLoad(runner);
            }
            active.Add(tween);
        }

        internal static void Step(float dt)
        {
            foreach (Tween tween in active.ToArray())
            {
                bool over;
                // As DOTween's safe mode: a tween whose target is gone is killed.
                try { over = tween.Advance(dt); }
                catch (Exception) { over = true; tween.killed = true; }
                if (over) active.Remove(tween);
            }
        }
    }

    internal sealed class DOTweenRunner : MonoBehaviour
    {
        private void Update() => DOTween.Step(Time.deltaTime);
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// Rotation always goes by Quaternion.Slerp along the shortest way. DOTween's DORotate also
        /// takes a RotateMode, for example to turn a full 360 degrees, which this stub cannot
        /// express.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            Tweener.Of(() => target.rotation, x => target.rotation = x, Quaternion.Euler(endValue), duration, Quaternion.Slerp);

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            Tweener.Of(() => target.anchoredPosition, x => target.anchoredPosition = snapping ? new Vector2(Mathf.Round(x.x), Mathf.Round(x.y)) : x,
                endValue, duration, (a, b, t) => a + (b - a) * t);
    }
}
