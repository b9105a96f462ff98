// Stand-in for DOTween's Unity source modules (DOTweenModuleUI / DOTweenModuleSprite): fades and anchor moves src uses.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return ShortcutExtensions.Fade(target, endValue, duration, () => target.color, c => target.color = c);
        }

        /// <summary>
        /// snapping is ignored here and in DOAnchorPos3D, whereas DOTween rounds the tweened values
        /// to whole numbers when it is true.
        /// </summary>
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0;
            return ShortcutExtensions.Make(target, duration, () => from = target.anchoredPosition.y, f =>
            {
                Vector2 p = target.anchoredPosition;
                p.y = ShortcutExtensions.Lerp(from, endValue, f);
                target.anchoredPosition = p;
            });
        }

        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = default(Vector3);
            return ShortcutExtensions.Make(target, duration, () => from = target.anchoredPosition3D,
                f => target.anchoredPosition3D = ShortcutExtensions.Lerp(from, endValue, f));
        }
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return ShortcutExtensions.Fade(target, endValue, duration, () => target.color, c => target.color = c);
        }
    }
}
