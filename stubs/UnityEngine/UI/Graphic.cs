// Stand-in for Unity's Graphic and MaskableGraphic: a UI element's colour and RectTransform; builds no mesh.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        // Unity tweens the CanvasRenderer's alpha, which only tints the drawn mesh; color is left alone.
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
        }

        protected virtual void UpdateGeometry()
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
