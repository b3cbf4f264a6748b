// Stand-in for UnityEngine.UI.Image (engine stand-in): a UI sprite with a fill amount.
namespace UnityEngine.UI
{
    /// <summary>Shows a sprite, filled from 0 to 1.</summary>
    public class Image : MaskableGraphic
    {
        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        /// <summary>How much of the image is shown, clamped to 0..1.</summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        /// <summary>Sets the RectTransform's size to the sprite's pixel size.</summary>
        public void SetNativeSize()
        {
            if (sprite != null && rectTransform != null)
            {
                rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            }
        }
    }
}
