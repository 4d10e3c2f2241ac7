// Stand-in for DOTween's shortcut extensions (DG.Tweening.ShortcutExtensions, and the UI ones of DOTween46): the DO...
// tweens the game starts on Transform, Graphic (Image, Text), Image, Text and SpriteRenderer, plus DOComplete/DOKill.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Builds each tween as a TweenerCore handed to DOTween.Add, with a getter and setter on the
    /// target's property and a blend of start, end and progress. Floats, vectors and colors blend
    /// linearly. Rotations turn each Euler axis the short way, text is typed in, and shakes follow
    /// a random point path fixed when the tween is made.
    /// </summary>
    public static class ShortcutExtensions
    {
        // ---- Transform ----
        // (snapping: the game passes false only, so it is taken and ignored)
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration)
            => Vec(target, () => target.position, v => target.position = v, endValue, duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration)
            => Vec(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        public static TweenerCore<float, float, FloatOptions> DOLocalMoveX(this Transform target, float endValue, float duration)
            => Float(target, () => target.localPosition.x, v => { Vector3 p = target.localPosition; p.x = v; target.localPosition = p; }, endValue, duration);
        public static TweenerCore<float, float, FloatOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => Float(target, () => target.localPosition.y, v => { Vector3 p = target.localPosition; p.y = v; target.localPosition = p; }, endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
            => Vec(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
            => DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        public static TweenerCore<float, float, FloatOptions> DOScaleX(this Transform target, float endValue, float duration)
            => Float(target, () => target.localScale.x, v => { Vector3 s = target.localScale; s.x = v; target.localScale = s; }, endValue, duration);
        public static TweenerCore<float, float, FloatOptions> DOScaleY(this Transform target, float endValue, float duration)
            => Float(target, () => target.localScale.y, v => { Vector3 s = target.localScale; s.y = v; target.localScale = s; }, endValue, duration);

        // Fast: each axis turns the short way (never more than 180 degrees)
        public static TweenerCore<Vector3, Vector3, VectorOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration);
        /// <summary>
        /// The mode argument is ignored in this stub, as in DORotate and DOBlendableRotateBy, so
        /// every call turns the Fast way. DOTween also honours other modes, such as FastBeyond360
        /// and the axis-add modes.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration);

        // turns by byValue, applying only its own change each frame so other rotations add up
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOBlendableRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 applied = Vector3.zero;
            return Vec(target, () => applied, v => { target.rotation = target.rotation * Quaternion.Euler(v - applied); applied = v; }, byValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
            => Shake(target, () => target.localPosition, v => target.localPosition = v, duration, strength, vibrato, randomness, fadeOut);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
            => Shake(target, () => target.localScale, v => target.localScale = v, duration, strength, vibrato, randomness, fadeOut);

        /// <summary>
        /// withCallbacks is ignored here and false is always passed on, unlike DOTween, whose
        /// DOComplete forwards it so that the completed tweens' callbacks can fire.
        /// </summary>
        public static int DOComplete(this Component target, bool withCallbacks = false) => DOTween.Complete(target, false);
        public static int DOKill(this Component target, bool complete = false) => complete ? DOTween.Complete(target, true) : DOTween.Kill(target);

        // ---- UI and sprites ----
        public static TweenerCore<float, float, FloatOptions> DOFade(this Graphic target, float endValue, float duration)
            => Float(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration);
        public static TweenerCore<float, float, FloatOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
            => Float(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration);
        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration)
            => Float(target, () => target.fillAmount, v => target.fillAmount = v, Mathf.Clamp01(endValue), duration);
        public static TweenerCore<Color, Color, NoOptions> DOColor(this Graphic target, Color endValue, float duration)
            => DOTween.Add(new TweenerCore<Color, Color, NoOptions>(target, () => target.color, c => target.color = c, endValue, duration,
                (a, b, e) => new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e)));

        // types the text: the first characters of the end text replace the start text's as time goes
        public static TweenerCore<string, string, NoOptions> DOText(this Text target, string endValue, float duration)
            => DOTween.Add(new TweenerCore<string, string, NoOptions>(target, () => target.text ?? "", s => target.text = s, endValue ?? "", duration,
                (a, b, e) =>
                {
                    int n = Math.Max(0, Math.Min(b.Length, (int)Math.Round(b.Length * e)));
                    return b.Substring(0, n) + (a.Length > n ? a.Substring(n) : "");
                }));

        // ---- helpers ----
        static TweenerCore<float, float, FloatOptions> Float(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => DOTween.Add(new TweenerCore<float, float, FloatOptions>(target, getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e));

        static TweenerCore<Vector3, Vector3, VectorOptions> Vec(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => Vec(target, getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e);

        static TweenerCore<Vector3, Vector3, VectorOptions> Vec(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration,
            Func<Vector3, Vector3, float, Vector3> lerp)
            => DOTween.Add(new TweenerCore<Vector3, Vector3, VectorOptions>(target, getter, setter, endValue, duration, lerp));

        static TweenerCore<Vector3, Vector3, VectorOptions> Rotate(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => Vec(target, getter, setter, endValue, duration,
                (a, b, e) => new Vector3(a.x + Turn(a.x, b.x) * e, a.y + Turn(a.y, b.y) * e, a.z + Turn(a.z, b.z) * e));

        static float Turn(float from, float to)
        {
            float d = (to - from) % 360;
            return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
        }

        // a path of random offsets around the start, each about opposite the last (give or take randomness degrees),
        // shrinking to nothing when fadeOut; it ends back at the start
        static TweenerCore<Vector3, Vector3, VectorOptions> Shake(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter,
            float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            var points = new Vector3[n + 1];
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 1; i < n; i++)
            {
                float s = fadeOut ? strength * (n - i) / n : strength;
                angle += 180 + UnityEngine.Random.Range(-randomness, randomness);
                float r = angle * Mathf.Deg2Rad;
                points[i] = new Vector3((float)Math.Cos(r) * s, (float)Math.Sin(r) * s, 0);
            }
            var t = Vec(target, getter, setter, Vector3.zero, duration, (a, b, e) =>
            {
                float f = Mathf.Clamp01(e) * n;
                int i = Math.Min((int)f, n - 1);
                return a + points[i] + (points[i + 1] - points[i]) * (f - i);
            });
            t.ease = Ease.Linear;
            return t;
        }
    }
}
