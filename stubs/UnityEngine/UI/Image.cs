// Stand-in for Unity's Image and RawImage: hold what they would draw; sizes come from the sprite.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private float m_FillAmount = 1;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public bool preserveAspect { get; set; }

        public virtual float preferredWidth
        {
            get { return sprite == null ? 0 : sprite.rect.width; }
        }

        public virtual float preferredHeight
        {
            get { return sprite == null ? 0 : sprite.rect.height; }
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }
}
