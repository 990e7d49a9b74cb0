// Replacement for DOTween (not DOTween's code): the shortcut extensions (move, rotate, scale, path, shake, color, kill).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v;
        }

        static Tweener V3(UnityEngine.Object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration, bool snapping)
        {
            return TweenManager.Make(target, get, v => set(Snap(v, snapping)), end, duration, TweenManager.Lerp);
        }

        static Tweener F(UnityEngine.Object target, DOGetter<float> get, DOSetter<float> set, float end, float duration, bool snapping)
        {
            return TweenManager.Make(target, get, v => set(snapping ? MathF.Round(v) : v), end, duration, (a, b, e) => a + (b - a) * e);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.localPosition.x, v => { var p = target.localPosition; p.x = v; target.localPosition = p; }, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.localPosition.y, v => { var p = target.localPosition; p.y = v; target.localPosition = p; }, endValue, duration, snapping);
        }

        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(target, () => target.anchoredPosition3D, v => target.anchoredPosition3D = v, endValue, duration, snapping);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return V3(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return TweenManager.Make(target, () => target.color, c => target.color = c, endValue, duration, TweenManager.Lerp);
        }

        // World rotation, spherically interpolated from the rotation at start.
        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            Quaternion start = Quaternion.identity;
            return new Tweener(target, duration, () => start = target.rotation,
                (e, end) => target.rotation = end ? endValue : Quaternion.Slerp(start, endValue, e));
        }

        // Fast: each Euler angle goes the shortest way to the end angle. LocalAxisAdd: turns by
        // endValue (Euler degrees) about the local axes, starting from the rotation at start.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // Only LocalAxisAdd gets its own handling in this stub; every other mode,
            // FastBeyond360 and WorldAxisAdd included, turns each Euler angle the short way,
            // whereas DOTween's FastBeyond360 turns the full amount past 360 degrees and
            // WorldAxisAdd turns about the world axes.
            if (mode == RotateMode.LocalAxisAdd)
            {
                Quaternion from = Quaternion.identity;
                return new Tweener(target, duration, () => from = target.localRotation,
                    (e, end) => target.localRotation = from * Quaternion.Euler(endValue * (end ? 1f : e)));
            }
            Vector3 start = Vector3.zero, delta = Vector3.zero;
            return new Tweener(target, duration,
                () =>
                {
                    start = target.localEulerAngles;
                    delta = new Vector3(DeltaAngle(start.x, endValue.x), DeltaAngle(start.y, endValue.y), DeltaAngle(start.z, endValue.z));
                },
                (e, end) => target.localEulerAngles = end ? endValue : start + delta * e);
        }

        static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        // Catmull-Rom path through the current position and the given points, at constant speed
        // along the curve (arc length measured with `resolution` samples per segment).
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            // pathType and pathMode are ignored in this stub, so a Linear path still follows the
            // Catmull-Rom curve here, whereas DOTween moves in straight lines between the points
            // for PathType.Linear.
            var pts = new List<Vector3>();
            int res = Math.Max(1, resolution);
            var samples = new List<Vector3>();
            var lengths = new List<float>();
            return new Tweener(target, duration,
                () =>
                {
                    Vector3 cur = target.position;
                    pts.Add(cur);
                    foreach (var p in path)
                        if ((p - pts[pts.Count - 1]).sqrMagnitude > 1e-8f) pts.Add(p);
                    float total = 0f;
                    for (int seg = 0; seg < pts.Count - 1; seg++)
                        for (int k = 0; k < res; k++)
                        {
                            Vector3 s = CatmullRom(pts, seg, (float)k / res);
                            if (samples.Count > 0) total += (s - samples[samples.Count - 1]).magnitude;
                            samples.Add(s);
                            lengths.Add(total);
                        }
                    Vector3 last = pts[pts.Count - 1];
                    if (samples.Count > 0) total += (last - samples[samples.Count - 1]).magnitude;
                    samples.Add(last);
                    lengths.Add(total);
                },
                (e, end) =>
                {
                    if (end || pts.Count < 2) { target.position = pts[pts.Count - 1]; return; }
                    float total = lengths[lengths.Count - 1];
                    float want = Math.Clamp(e, 0f, 1f) * total;
                    int i = lengths.BinarySearch(want);
                    if (i < 0) i = ~i - 1;
                    i = Math.Clamp(i, 0, lengths.Count - 2);
                    float span = lengths[i + 1] - lengths[i];
                    float f = span > 0f ? (want - lengths[i]) / span : 0f;
                    float u = (i + Math.Clamp(f, 0f, 1f)) / res; // curve parameter: segment index + fraction
                    int seg = Math.Min((int)u, pts.Count - 2);
                    target.position = CatmullRom(pts, seg, u - seg);
                });
        }

        // Uniform Catmull-Rom between pts[seg] and pts[seg+1]; the ends are mirrored.
        static Vector3 CatmullRom(List<Vector3> pts, int seg, float t)
        {
            Vector3 p1 = pts[seg], p2 = pts[seg + 1];
            Vector3 p0 = seg > 0 ? pts[seg - 1] : p1 + (p1 - p2);
            Vector3 p3 = seg + 2 < pts.Count ? pts[seg + 2] : p2 + (p2 - p1);
            float t2 = t * t, t3 = t2 * t;
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }

        // Shake keys: vibrato*duration random offsets, each turned from the reverse of the previous
        // one by up to `randomness` degrees, scaled per axis by strength, fading to 0 if fadeOut; the
        // last key is 0, so a shake ends where it began.
        static Vector3[] ShakeKeys(float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut)
        {
            var rnd = TweenManager.random;
            int n = Math.Max(2, (int)(vibrato * duration));
            var keys = new Vector3[n];
            Vector3 dir = RandomUnit(rnd);
            for (int k = 0; k < n - 1; k++)
            {
                if (k > 0)
                {
                    float angle = (float)(rnd.NextDouble() * 2 - 1) * randomness;
                    dir = Quaternion.AngleAxis(angle, RandomUnit(rnd)) * -dir;
                }
                float fade = fadeOut ? 1f - (float)k / (n - 1) : 1f;
                keys[k] = Vector3.Scale(dir, strength) * fade;
            }
            keys[n - 1] = Vector3.zero;
            return keys;
        }

        static Vector3 RandomUnit(System.Random rnd)
        {
            while (true)
            {
                var v = new Vector3((float)(rnd.NextDouble() * 2 - 1), (float)(rnd.NextDouble() * 2 - 1), (float)(rnd.NextDouble() * 2 - 1));
                float m = v.magnitude;
                if (m > 0.01f && m <= 1f) return v / m;
            }
        }

        // Offset at eased position e: straight between the keys, from 0 at e = 0.
        static Vector3 ShakeAt(Vector3[] keys, float e)
        {
            float x = Math.Clamp(e, 0f, 1f) * keys.Length;
            int i = Math.Min((int)x, keys.Length - 1);
            Vector3 a = i == 0 ? Vector3.zero : keys[i - 1];
            return TweenManager.Lerp(a, keys[i], x - i);
        }

        static Tweener Shake(Transform target, float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut,
            DOGetter<Vector3> get, Action<Vector3, Vector3, bool> set)
        {
            var keys = ShakeKeys(duration, strength, vibrato, randomness, fadeOut);
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration, () => start = get(),
                (e, end) => set(start, end ? Vector3.zero : ShakeAt(keys, e), end));
        }

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return Shake(target, duration, strength, vibrato, randomness, fadeOut, () => target.localPosition,
                (s, o, end) => target.localPosition = end ? s : Snap(s + o, snapping));
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return DOShakePosition(target, duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut);
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            Quaternion start = Quaternion.identity;
            return Shake(target, duration, strength, vibrato, randomness, fadeOut,
                () => { start = target.localRotation; return Vector3.zero; },
                (s, o, end) => target.localRotation = end ? start : start * Quaternion.Euler(o));
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, float strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return DOShakeRotation(target, duration, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut);
        }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            var s3 = new Vector3(strength, strength, strength);
            return Shake(target, duration, s3, vibrato, randomness, fadeOut, () => target.localScale,
                (s, o, end) => target.localScale = end ? s : s + o);
        }

        // Kills the tweens whose target is this component; returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.KillTarget(target, complete);
        }
    }
}
