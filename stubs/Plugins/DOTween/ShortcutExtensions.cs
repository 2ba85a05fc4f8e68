// Stand-in for DOTween's shortcut extensions (DG.Tweening, Demigiant): the DO... methods the game calls on
// transforms, UI graphics, canvas groups and materials, each a tween from the value found when it starts to the
// value given. DOPath runs from the current position through the waypoints (straight lines, or a Catmull-Rom
// curve through them), at an even pace along the path.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float e) => Vector3.LerpUnclamped(a, b, e);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, duration, t => { Vector3 from = target.position; return e => target.position = Lerp(from, endValue, e); });

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            new Tweener(target, duration, t =>
            {
                float from = target.position.y;
                return e => { Vector3 p = target.position; p.y = from + (endValue - from) * e; target.position = p; };
            });

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, duration, t => { Vector3 from = target.localPosition; return e => target.localPosition = Lerp(from, endValue, e); });

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            new Tweener(target, duration, t =>
            {
                float from = target.localPosition.x;
                return e => { Vector3 p = target.localPosition; p.x = from + (endValue - from) * e; target.localPosition = p; };
            });

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            new Tweener(target, duration, t =>
            {
                float from = target.localPosition.y;
                return e => { Vector3 p = target.localPosition; p.y = from + (endValue - from) * e; target.localPosition = p; };
            });

        /// <summary>Moves by byValue, adding only its own change each step, so other tweens on the same transform still count.</summary>
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false) =>
            new Tweener(target, duration, t =>
            {
                Vector3 done = Vector3.zero;
                return e =>
                {
                    Vector3 now = byValue * e;
                    if (snapping) now = new Vector3(Mathf.Round(now.x), Mathf.Round(now.y), Mathf.Round(now.z));
                    target.localPosition += now - done;
                    done = now;
                };
            });

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, duration, t => { Vector3 from = target.localScale; return e => target.localScale = Lerp(from, endValue, e); });

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        /// <summary>Turns the shortest way to the given euler angles.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, duration, t =>
            {
                Vector3 from = target.eulerAngles, delta = ShortestTurn(from, endValue);
                return e => target.eulerAngles = from + delta * e;
            });

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, duration, t =>
            {
                Vector3 from = target.localEulerAngles, delta = ShortestTurn(from, endValue);
                return e => target.localEulerAngles = from + delta * e;
            });

        static Vector3 ShortestTurn(Vector3 from, Vector3 to) => new Vector3(Turn(from.x, to.x), Turn(from.y, to.y), Turn(from.z, to.z));

        static float Turn(float from, float to)
        {
            float d = (to - from) % 360;
            return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
        }

        /// <summary>The offset of a punch at a point of its run: vibrato swings that die out, ending at zero; the swings
        /// back are scaled by elasticity.</summary>
        static Vector3 Punch(Vector3 punch, float e, int vibrato, float elasticity)
        {
            float swing = (float)Math.Sin(e * Math.Max(1, vibrato) * Math.PI);
            if (swing < 0) swing *= elasticity;
            return punch * (swing * (1 - e));
        }

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            new Tweener(target, duration, t =>
            {
                Vector3 from = target.localPosition;
                return e => target.localPosition = from + Punch(punch, e, vibrato, elasticity);
            });

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            new Tweener(target, duration, t =>
            {
                Vector3 from = target.localEulerAngles;
                return e => target.localEulerAngles = from + Punch(punch, e, vibrato, elasticity);
            });

        /// <summary>Moves through the waypoints (world positions) from where the target is when the tween starts.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null) =>
            new Tweener(target, duration, t =>
            {
                // This stub ignores pathMode, resolution and gizmoColor: a Catmull-Rom path is
                // worked out exactly at each step rather than split into resolution segments per
                // curve, as DOTween does. Its length is also summed over the straight chords
                // between waypoints, not along the curve, so a speed-based duration (pathLength
                // divided by the speed) and the pace along a curved path can differ from
                // DOTween's.
                var points = new List<Vector3> { target.position };
                points.AddRange(path);
                var lengths = new float[points.Count];
                for (int i = 1; i < points.Count; i++) lengths[i] = lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]);
                t.pathLength = lengths[lengths.Length - 1];
                Func<float, Vector3> at = e => PointAt(points, lengths, pathType, e);
                return e =>
                {
                    target.position = at(e);
                    if (t.lookAhead > 0 && e < 1)
                    {
                        Vector3 ahead = at(Math.Min(1, e + t.lookAhead));
                        if (ahead != target.position) target.LookAt(ahead);
                    }
                };
            });

        static Vector3 PointAt(List<Vector3> points, float[] lengths, PathType type, float e)
        {
            float total = lengths[lengths.Length - 1];
            if (points.Count == 1 || total <= 0) return points[points.Count - 1];
            float distance = Mathf.Clamp(e, 0, 1) * total;
            int i = 1;
            while (i < points.Count - 1 && lengths[i] < distance) i++;
            float span = lengths[i] - lengths[i - 1];
            float u = span <= 0 ? 1 : (distance - lengths[i - 1]) / span;
            Vector3 p1 = points[i - 1], p2 = points[i];
            if (type == PathType.Linear) return Vector3.LerpUnclamped(p1, p2, u);
            Vector3 p0 = i >= 2 ? points[i - 2] : p1, p3 = i + 1 < points.Count ? points[i + 1] : p2;
            float u2 = u * u, u3 = u2 * u;
            return 0.5f * (2 * p1 + (p2 - p0) * u + (2 * p0 - 5 * p1 + 4 * p2 - p3) * u2 + (3 * p1 - p0 - 3 * p2 + p3) * u3);
        }

        /// <summary>Kills the tweens on this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            new Tweener(target, duration, t => { float from = target.alpha; return e => target.alpha = from + (endValue - from) * e; });

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            new Tweener(target, duration, t =>
            {
                float from = target.color.a;
                return e => { Color c = target.color; c.a = from + (endValue - from) * e; target.color = c; };
            });

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            new Tweener(target, duration, t =>
            {
                Color from = target.color;
                return e => target.color = from + (endValue - from) * e;
            });

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            new Tweener(target, duration, t => { float from = target.fillAmount; return e => target.fillAmount = from + (endValue - from) * e; });

        public static Tweener DOFade(this Material target, float endValue, float duration) =>
            new Tweener(target, duration, t =>
            {
                float from = target.color.a;
                return e => { Color c = target.color; c.a = from + (endValue - from) * e; target.color = c; };
            });

        /// <summary>The material floats these tweens set (the material stand-in does not read floats back); an unknown one starts at 0.</summary>
        static readonly ConditionalWeakTable<Material, Dictionary<string, float>> floats = new ConditionalWeakTable<Material, Dictionary<string, float>>();

        /// <summary>
        /// Unlike DOTween, whose DOFloat starts from the material's current value read with
        /// GetFloat, this stub starts from the last value one of its own tweens set for that
        /// material and property, or 0.
        /// </summary>
        public static Tweener DOFloat(this Material target, float endValue, string property, float duration) =>
            new Tweener(target, duration, t =>
            {
                Dictionary<string, float> known = floats.GetOrCreateValue(target);
                known.TryGetValue(property, out float from);
                return e => { known[property] = from + (endValue - from) * e; target.SetFloat(property, known[property]); };
            });
    }
}
