// Stand-in for DOTween (no DOTween here): the Transform shortcuts src uses (move, scale, jump, shake, path) and DOKill.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored here and in every other shortcut below that takes it, whereas
        /// DOTween rounds the tweened values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = default(Vector3);
            return Make(target, duration, () => from = target.position, f => target.position = Lerp(from, endValue, f));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return MoveY(target, endValue, duration, () => target.position, p => target.position = p);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return MoveY(target, endValue, duration, () => target.localPosition, p => target.localPosition = p);
        }

        // The y of a position (world or local) tweened to endValue.
        static Tweener MoveY(Transform target, float endValue, float duration, Func<Vector3> get, Action<Vector3> set)
        {
            float from = 0;
            return Make(target, duration, () => from = get().y, f =>
            {
                Vector3 p = get();
                p.y = Lerp(from, endValue, f);
                set(p);
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default(Vector3);
            return Make(target, duration, () => from = target.localScale, f => target.localScale = Lerp(from, endValue, f));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Jump(target, false, endValue, jumpPower, numJumps, duration);
        }

        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Jump(target, true, endValue, jumpPower, numJumps, duration);
        }

        // Ends at the scale it started from; strength shrinks to 0 over the duration when fadeOut.
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            Vector3 from = default(Vector3);
            return Make(target, duration, () => from = target.localScale, f =>
            {
                if (f >= 1)
                {
                    target.localScale = from;
                    return;
                }
                // randomness is ignored: all three axes get the same sine offset, with vibrato
                // times duration (at least 1) full swings over the tween, whereas DOTween shakes
                // in random directions shaped by randomness.
                float amount = strength * (fadeOut ? 1 - f : 1) * (float)Math.Sin(2 * Math.PI * Math.Max(1, vibrato * duration) * f);
                target.localScale = new Vector3(from.x + amount, from.y + amount, from.z + amount);
            });
        }

        // Straight segments from the start position through the waypoints, at constant speed.
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution = 10, Color? gizmoColor = null)
        {
            Vector3[] points = null;
            float[] lengths = null;
            // pathType, pathMode, resolution and gizmoColor are ignored, so even CatmullRom gives
            // straight segments here, whereas DOTween's CatmullRom curves through the waypoints.
            return Make(target, duration, () =>
            {
                points = new Vector3[path.Length + 1];
                points[0] = target.localPosition;
                Array.Copy(path, 0, points, 1, path.Length);
                lengths = new float[points.Length];
                for (int i = 1; i < points.Length; i++)
                {
                    lengths[i] = lengths[i - 1] + Distance(points[i - 1], points[i]);
                }
            }, f => target.localPosition = PointOnPath(points, lengths, f));
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        static Sequence Jump(Transform target, bool local, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            int jumps = Math.Max(1, numJumps);
            Vector3 from = default(Vector3);
            Tweener arc = Make(target, duration, () => from = local ? target.localPosition : target.position, f =>
            {
                Vector3 p = Lerp(from, endValue, f);
                if (f < 1)
                {
                    float j = f * jumps;
                    j -= (float)Math.Floor(j);
                    p.y += jumpPower * 4 * j * (1 - j);
                }
                if (local)
                {
                    target.localPosition = p;
                }
                else
                {
                    target.position = p;
                }
            });
            Sequence sequence = DOTween.Sequence();
            sequence.target = target;
            sequence.Add(0, arc, null);
            return sequence;
        }

        internal static Tweener Make(UnityEngine.Object target, float duration, Action start, Action<float> apply)
        {
            // The tween keeps Ease.Unset, which Tween.Eased runs as linear, whereas DOTween's
            // default ease is OutQuad. So tweens made here move at a steady rate where DOTween's
            // would slow toward the end.
            Tweener tweener = new Tweener();
            tweener.target = target;
            tweener.duration = duration;
            tweener.start = start;
            tweener.apply = apply;
            return DOTween.Register(tweener);
        }

        // The alpha of a colour (an Image's, a SpriteRenderer's) tweened to endValue.
        internal static Tweener Fade(UnityEngine.Object target, float endValue, float duration, Func<Color> get, Action<Color> set)
        {
            Color from = default(Color);
            return Make(target, duration, () => from = get(), f =>
            {
                Color c = from;
                c.a = Lerp(from.a, endValue, f);
                set(c);
            });
        }

        internal static float Lerp(float a, float b, float f)
        {
            return f >= 1 ? b : a + (b - a) * f;
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float f)
        {
            return f >= 1 ? b : new Vector3(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f, a.z + (b.z - a.z) * f);
        }

        static float Distance(Vector3 a, Vector3 b)
        {
            float x = b.x - a.x, y = b.y - a.y, z = b.z - a.z;
            return (float)Math.Sqrt(x * x + y * y + z * z);
        }

        static Vector3 PointOnPath(Vector3[] points, float[] lengths, float f)
        {
            float total = lengths[lengths.Length - 1];
            if (f >= 1 || total <= 0)
            {
                return points[points.Length - 1];
            }
            float d = f * total;
            int i = 1;
            while (i < points.Length - 1 && lengths[i] < d)
            {
                i++;
            }
            float segment = lengths[i] - lengths[i - 1];
            return segment <= 0 ? points[i] : Lerp(points[i - 1], points[i], (d - lengths[i - 1]) / segment);
        }
    }
}
