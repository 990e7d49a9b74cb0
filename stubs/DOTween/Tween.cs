// Replacement for DOTween (not DOTween's code): tween types, callbacks, enums and the chained setters.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Linear, InQuad, OutQuad, InOutQuad, InCubic, InExpo, OutExpo, OutBack, OutCirc, OutQuint, InCirc, InOutSine, Flash }
    public enum RotateMode { Fast, LocalAxisAdd }
    public enum PathType { CatmullRom }
    public enum PathMode { Full3D }

    public abstract class Tween
    {
        // Target of a shortcut tween (the Transform, Graphic, ...); null for DOTween.To.
        internal readonly UnityEngine.Object target;
        readonly bool _hasTarget;
        readonly float _duration;
        readonly Action _begin;              // reads the start value(s)
        readonly Action<float, bool> _apply; // (eased position, is the exact end)
        internal float delay;
        internal int loops = 1;              // -1 or int.MaxValue: endless
        internal Ease ease = Ease.OutQuad;   // DOTween's documented default ease
        internal AnimationCurve curve;
        internal TweenCallback onStart, onComplete;
        internal int bornFrame;
        internal bool active = true;
        bool _started;
        float _elapsed;
        int _doneLoops;

        internal Tween(UnityEngine.Object target, float duration, Action begin, Action<float, bool> apply)
        {
            this.target = target;
            _hasTarget = !ReferenceEquals(target, null);
            _duration = duration;
            _begin = begin;
            _apply = apply;
            TweenManager.Add(this);
        }

        internal void Kill(bool complete)
        {
            if (!active) return;
            if (!complete) { active = false; return; }
            try
            {
                if (!_started) { _started = true; _begin(); onStart?.Invoke(); }
                if (active) _apply(1f, true);
            }
            finally { active = false; }
            onComplete?.Invoke();
        }

        // One frame; exceptions go to the manager, which logs and kills.
        internal void Step(float dt)
        {
            if (_hasTarget && target == null) { active = false; return; }
            if (delay > 0f)
            {
                delay -= dt;
                if (delay > 0f) return;
                dt = -delay;
                delay = 0f;
            }
            if (!_started)
            {
                _started = true;
                _begin();
                onStart?.Invoke();
                if (!active) return;
            }
            _elapsed += dt;
            const float eps = 1e-5f; // 60 steps of 1/60 s add up to a hair under 1
            while (_elapsed >= _duration - eps)
            {
                _doneLoops++;
                if (loops >= 0 && loops != int.MaxValue && _doneLoops >= loops)
                {
                    _apply(1f, true);
                    if (!active) return; // killed by its own setter
                    active = false;
                    onComplete?.Invoke();
                    return;
                }
                // Restart loop: back to the start value, carrying the time left over.
                if (_duration <= eps) { _elapsed = 0f; break; }
                _elapsed -= _duration;
            }
            _apply(Eval(_elapsed / _duration), false);
        }

        float Eval(float t)
        {
            if (curve != null) return curve.Evaluate(t);
            return Easing.Evaluate(ease, t);
        }
    }

    public sealed class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration, Action begin, Action<float, bool> apply)
            : base(target, duration, begin, apply) { }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween { t.curve = curve; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    // Penner's easing equations on t in 0..1.
    static class Easing
    {
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2f - t);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.InExpo: return t <= 0f ? 0f : MathF.Pow(2f, 10f * (t - 1f));
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
                case Ease.OutBack: { const float s = 1.70158f; float u = t - 1f; return 1f + u * u * ((s + 1f) * u + s); }
                case Ease.OutCirc: { float u = t - 1f; return MathF.Sqrt(MathF.Max(0f, 1f - u * u)); }
                case Ease.InCirc: return 1f - MathF.Sqrt(MathF.Max(0f, 1f - t * t));
                case Ease.OutQuint: { float u = 1f - t; return 1f - u * u * u * u * u; }
                case Ease.InOutSine: return 0.5f * (1f - MathF.Cos(MathF.PI * t));
                // Flash: DOTween documents it as flashing `overshoot` times with `period` as its power;
                // the project never sets either, so this stand-in runs it as a plain linear ease that
                // ends at the end value.
                default: return t; // Linear, Flash
            }
        }
    }

    // Kill and IsPlaying are extensions, so a tween that was never made (null) is ignored.
    public static class TweenExtensions
    {
        public static bool IsPlaying(this Tween t) { return t != null && t.active; }

        public static void Kill(this Tween t, bool complete = false) { if (t != null) t.Kill(complete); }
    }
}
