// Replacement for DOTween (not DOTween's code): DOTween.To and the per-frame tween manager.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only the float, Vector3 and Color overloads of To exist in this stub; DOTween also offers To
    /// for int, Vector2, Quaternion and other types.
    /// </summary>
    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenManager.Make(null, getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e);
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return TweenManager.Make(null, getter, setter, endValue, duration, TweenManager.Lerp);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return TweenManager.Make(null, getter, setter, endValue, duration, TweenManager.Lerp);
        }
    }

    // Holds the live tweens; advanced once a frame from Host.Updating with the scaled delta time.
    static class TweenManager
    {
        static readonly List<Tween> _tweens = new List<Tween>();
        static bool _hooked;
        /// <summary>
        /// Shakes draw their offsets from this fixed-seed generator, and Reset recreates it, so a
        /// shake comes out the same on every run and after every Host reset, unlike DOTween, whose
        /// shakes differ each time.
        /// </summary>
        const int Seed = 1234;
        internal static System.Random random = new System.Random(Seed);

        internal static void Add(Tween t)
        {
            if (!_hooked)
            {
                _hooked = true;
                Host.Updating += Update;
                Host.Resetting += Reset;
            }
            t.bornFrame = Time.frameCount;
            _tweens.Add(t);
        }

        static void Reset()
        {
            foreach (var t in _tweens) t.active = false;
            _tweens.Clear();
            random = new System.Random(Seed);
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            int frame = Time.frameCount;
            int count = _tweens.Count; // tweens made during this update wait for the next frame
            for (int i = 0; i < count && i < _tweens.Count; i++)
            {
                var t = _tweens[i];
                if (!t.active || t.bornFrame == frame) continue;
                try { t.Step(dt); }
                catch (Exception e)
                {
                    t.active = false;
                    Debug.LogException(e);
                }
            }
            _tweens.RemoveAll(t => !t.active);
        }

        internal static int KillTarget(UnityEngine.Object target, bool complete)
        {
            int n = 0;
            foreach (var t in _tweens.ToArray())
            {
                if (t.active && ReferenceEquals(t.target, target))
                {
                    t.Kill(complete);
                    n++;
                }
            }
            return n;
        }

        // A tween from the getter's value (read when it starts) to endValue.
        internal static Tweener Make<T>(UnityEngine.Object target, DOGetter<T> getter, DOSetter<T> setter, T endValue,
            float duration, Func<T, T, float, T> lerp)
        {
            T start = default;
            return new Tweener(target, duration,
                () => start = getter(),
                (e, end) => setter(end ? endValue : lerp(start, endValue, e)));
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float e)
        {
            return new Vector3(a.x + (b.x - a.x) * e, a.y + (b.y - a.y) * e, a.z + (b.z - a.z) * e);
        }

        internal static Color Lerp(Color a, Color b, float e)
        {
            return new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e);
        }
    }
}
