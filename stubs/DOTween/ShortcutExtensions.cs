// Stand-in for DOTween's shortcut extensions (DOFade, DOScale, DOAnchorPos, DOKill, ...) on Unity components.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener To(object target, float duration, Func<float[]> getter, Action<float[]> setter, params float[] endValue)
        {
            return new Tweener(target, duration, getter, setter, endValue);
        }

        static float[] V(Vector3 v) { return new[] { v.x, v.y, v.z }; }

        static Vector3 V(float[] v) { return new Vector3(v[0], v[1], v[2]); }

        // Punch, jump and text tweens run a 0..1 progress and compute their value from the start they read.
        static Tweener Progress(object target, float duration, Action start, Action<float> setter)
        {
            return To(target, duration, () => { start(); return new[] { 0f }; }, v => setter(v[0]), 1f);
        }

        public static int DOKill(this Component target, bool complete = false) { return DOTweenDriver.Kill(target, complete); }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return To(target, duration, () => new[] { target.color.a }, v => { Color c = target.color; c.a = v[0]; target.color = c; }, endValue);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return To(target, duration, () => new[] { target.alpha }, v => target.alpha = v[0], endValue);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return To(target, duration, () => new[] { target.color.a }, v => { Color c = target.color; c.a = v[0]; target.color = c; }, endValue);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return To(target, duration, () => new[] { target.color.r, target.color.g, target.color.b, target.color.a },
                v => target.color = new Color(v[0], v[1], v[2], v[3]), endValue.r, endValue.g, endValue.b, endValue.a);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return To(target, duration, () => new[] { target.fillAmount }, v => target.fillAmount = v[0], endValue);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => V(target.localScale), v => target.localScale = V(v), V(endValue));
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            Tweener t = To(target, duration, () => new[] { target.anchoredPosition.x, target.anchoredPosition.y },
                v => target.anchoredPosition = new Vector2(v[0], v[1]), endValue.x, endValue.y);
            t.snapping = snapping;
            return t;
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            Tweener t = To(target, duration, () => new[] { target.anchoredPosition.x },
                v => target.anchoredPosition = new Vector2(v[0], target.anchoredPosition.y), endValue);
            t.snapping = snapping;
            return t;
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            Tweener t = To(target, duration, () => new[] { target.anchoredPosition.y },
                v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, v[0]), endValue);
            t.snapping = snapping;
            return t;
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => V(target.position), v => target.position = V(v), V(endValue));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => V(target.localPosition), v => target.localPosition = V(v), V(endValue));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => new[] { target.localPosition.y }, v =>
            {
                Vector3 p = target.localPosition;
                p.y = v[0];
                target.localPosition = p;
            }, endValue);
        }

        // Moves straight to endValue while hopping numJumps times jumpPower high on the local y.
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            Vector3 from = Vector3.zero;
            Tweener jump = Progress(target, duration, () => from = target.localPosition, p =>
            {
                float u = p * numJumps - MathF.Floor(p * numJumps);
                Vector3 pos = p == 1f ? endValue : from + (endValue - from) * p;
                pos.y += 4f * jumpPower * u * (1f - u);
                target.localPosition = pos;
            });
            Sequence s = DOTween.Sequence().Append(jump);
            s.target = target;
            return s;
        }

        /// <summary>
        /// The mode argument is ignored in this stub: each Euler angle is tweened straight from its
        /// current value to the end value. In DOTween, RotateMode sets the path, and Fast takes the
        /// shortest way round.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return To(target, duration, () => V(target.eulerAngles), v => target.eulerAngles = V(v), V(endValue));
        }

        // Oscillates about the start value with a shrinking swing (elasticity scales the swings past the start)
        // and ends exactly on the start value.
        static float Punch(float p, int vibrato, float elasticity)
        {
            float s = MathF.Sin(MathF.PI * vibrato * p) * (1f - p);
            return s < 0f ? s * elasticity : s;
        }

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 from = Vector3.zero;
            return Progress(target, duration, () => from = target.localEulerAngles,
                p => target.localEulerAngles = from + punch * Punch(p, vibrato, elasticity));
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 from = Vector3.zero;
            return Progress(target, duration, () => from = target.localScale,
                p => target.localScale = from + punch * Punch(p, vibrato, elasticity));
        }

        // Types endValue in over the old text, which stays visible beyond the typed part.
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true)
        {
            // The richTextEnabled argument is ignored in this stub, so rich text tags in endValue
            // are typed in character by character like plain text. DOTween, when the argument is
            // true (the default), treats tags as markup while the text animates.
            string from = "";
            return Progress(target, duration, () => from = target.text ?? "", p =>
            {
                int n = (int)MathF.Round(endValue.Length * p);
                target.text = endValue.Substring(0, n) + (from.Length > n ? from.Substring(n) : "");
            });
        }
    }
}
