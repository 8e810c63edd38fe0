// Stands in for DOTween (DG.Tweening): the DO... shortcuts on Transform, RectTransform, Graphic, Image and CanvasGroup.
// Each tween's target is the object the shortcut was called on.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => TweenValues.Of(target.localScale),
                v => target.localScale = TweenValues.V3(v), TweenValues.Of(endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => new[] { target.localScale.x }, v =>
            {
                var s = target.localScale;
                target.localScale = new Vector3(v[0], s.y, s.z);
            }, new[] { endValue }, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => new[] { target.localScale.y }, v =>
            {
                var s = target.localScale;
                target.localScale = new Vector3(s.x, v[0], s.z);
            }, new[] { endValue }, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => TweenValues.Of(target.localPosition),
                v => target.localPosition = TweenValues.V3(v), TweenValues.Of(endValue), duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => new[] { target.localPosition.x }, v =>
            {
                var p = target.localPosition;
                target.localPosition = new Vector3(v[0], p.y, p.z);
            }, new[] { endValue }, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => new[] { target.localPosition.y }, v =>
            {
                var p = target.localPosition;
                target.localPosition = new Vector3(p.x, v[0], p.z);
            }, new[] { endValue }, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => new[] { target.position.x }, v =>
            {
                var p = target.position;
                target.position = new Vector3(v[0], p.y, p.z);
            }, new[] { endValue }, duration);
        }

        /// <summary>
        /// Tweens eulerAngles from the current angles (read as -180..180) to endValue as given, so
        /// -720 turns twice; LocalAxisAdd adds endValue to the current angles.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(new Tweener(target, () => TweenValues.Of(target.eulerAngles),
                v => target.eulerAngles = TweenValues.V3(v), TweenValues.Of(endValue), duration), mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(new Tweener(target, () => TweenValues.Of(target.localEulerAngles),
                v => target.localEulerAngles = TweenValues.V3(v), TweenValues.Of(endValue), duration), mode);
        }

        /// <summary>
        /// In this stub, RotateMode.Fast goes straight to endValue instead of taking DOTween's
        /// shortest path. FastBeyond360 acts just as Fast does, and LocalAxisAdd adds to the euler
        /// angles instead of turning around the local axes.
        /// </summary>
        private static Tweener Rotate(Tweener t, RotateMode mode)
        {
            t.rotate = true;
            t.addToStart = mode == RotateMode.LocalAxisAdd;
            return t;
        }

        /// <summary>
        /// Unlike DOTween, where randomness turns the direction of each shake, here it only shrinks
        /// the size of each swing along the axes given.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90, bool snapping = false)
        {
            var t = new Tweener(target, () => TweenValues.Of(target.position),
                v => target.position = TweenValues.V3(v), null, duration);
            t.snapping = snapping;
            t.SetShake(TweenValues.Of(strength), vibrato, randomness);
            return t;
        }

        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90)
        {
            var t = new Tweener(target, () => TweenValues.Of(target.localScale),
                v => target.localScale = TweenValues.V3(v), null, duration);
            t.SetShake(TweenValues.Of(strength), vibrato, randomness);
            return t;
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return new Tweener(target, () => TweenValues.Of(target.sizeDelta),
                v => target.sizeDelta = TweenValues.V2(v), TweenValues.Of(endValue), duration);
        }

        /// <summary>Tweens only the alpha of the graphic's color.</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new Tweener(target, () => new[] { target.color.a }, v =>
            {
                var c = target.color;
                target.color = new Color(c.r, c.g, c.b, v[0]);
            }, new[] { endValue }, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return new Tweener(target, () => TweenValues.Of(target.color),
                v => target.color = TweenValues.C(v), TweenValues.Of(endValue), duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new Tweener(target, () => new[] { target.alpha }, v => target.alpha = v[0],
                new[] { endValue }, duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return new Tweener(target, () => new[] { target.fillAmount }, v => target.fillAmount = v[0],
                new[] { endValue }, duration);
        }

        /// <summary>Kills the running tweens whose target is this component (DOTween.Kill(target, complete)).</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
