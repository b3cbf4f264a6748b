// Stand-in for DOTween's UI module (DG.Tweening.DOTweenModuleUI): tweens on RectTransform and Graphic.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>Shortcut tweens for UI objects.</summary>
    public static class DOTweenModuleUI
    {
        /// <summary>Tweens anchoredPosition to endValue.</summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return new ValueTweener<Vector2>(target, () => target.anchoredPosition,
                v => target.anchoredPosition = v, endValue, duration, Interpolate.Vec2);
        }

        /// <summary>Tweens anchoredPosition.x to endValue.</summary>
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.anchoredPosition.x,
                x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y),
                endValue, duration, Interpolate.Float);
        }

        /// <summary>Tweens the alpha of the graphic's color, leaving r, g and b as they are.</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.color.a, a =>
            {
                var c = target.color;
                target.color = new Color(c.r, c.g, c.b, a);
            }, endValue, duration, Interpolate.Float);
        }
    }
}
