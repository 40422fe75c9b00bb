/*
 * Extension helpers for UI Images: one matches the RectTransform pivot to the sprite's own pivot,
 * and one changes only the alpha of the image colour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ALVERIX.Utils
{
    public static class ImageUtils
    {
        public static void SetNativePivot(this Image img)
        {
            if(img.sprite == null)
                return;

            // The sprite pivot is in pixels, and dividing by the rect size normalizes it. For
            // example, pivot (32, 16) in a 64×64 sprite gives (0.5, 0.25).
            var normalizedPivot = new Vector2(
                img.sprite.pivot.x / img.sprite.rect.width,
                img.sprite.pivot.y / img.sprite.rect.height
            );

            img.rectTransform.pivot = normalizedPivot;
        }
        
        public static void SetAlpha(this Image image, float alpha)
        {
            // Color is a struct, so it is copied, changed and assigned back as a whole.
            var tempColor = image.color;
            tempColor.a = alpha;
            image.color = tempColor;
        }
    }
}
