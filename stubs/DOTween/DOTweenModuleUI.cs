// Stand-in for DOTween: the UI module shortcuts (DOAnchorPos on RectTransform, DOColor on Graphic, DOFade on Image).
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector2, Vector2, VectorOptions>(target, () => target.anchoredPosition, v =>
            {
                if (snapping) v = new Vector2((float)System.Math.Round(v.x), (float)System.Math.Round(v.y));
                target.anchoredPosition = v;
            }, endValue, duration, Values.Same, Values.Lerp);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration)
        {
            return Values.ColorTween(target, () => target.color, v => target.color = v, endValue, duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration)
        {
            return Values.Alpha(target, () => target.color, v => target.color = v, endValue, duration);
        }
    }
}
