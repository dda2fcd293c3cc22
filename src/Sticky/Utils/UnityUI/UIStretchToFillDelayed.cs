/*
 * Covers the parent with an Image at the image's aspect ratio, but waits until the Image has a
 * sprite. Because it runs in edit mode, Awake, Update and LateUpdate all call Fit. Fit does
 * nothing until Initialize succeeds. The first successful Fit sizes the rect and then destroys the
 * component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sticky.Utils.UnityUI
{
    /// <summary>
    /// Stretches an Image to fill its parent while preserving the aspect ratio
    /// </summary>
    [ExecuteInEditMode]
    public class UIStretchToFillDelayed : MonoBehaviour
    {
        private RectTransform rectTransform;
        private RectTransform canvasRectTransform;

        [SerializeField] private bool preserveAspect = true;
        [SerializeField] private float imageAspect = 1f;

        /// <summary>
        /// Guards the one-time caching in Initialize, so the aspect and transforms are read only by
        /// the first call that finds a sprite.
        /// </summary>
        private bool initialized = false;

        protected void Awake()
        {
            Fit();
        }

        private Vector2 canvasSize { get { return canvasRectTransform.rect.max - canvasRectTransform.rect.min; } }
        private float canvasAspect { get { return canvasSize.x / canvasSize.y; } }

        /// <summary>
        /// Same covering maths as UIStretchToFill: the axis where the parent is relatively larger
        /// is filled and the other axis overflows.
        /// </summary>
        private Vector2 wideOffset { get { return new Vector2(canvasSize.x, canvasSize.y * canvasAspect / imageAspect) / 2f; } }
        private Vector2 tallOffset { get { return new Vector2(canvasSize.x * imageAspect / canvasAspect, canvasSize.y) / 2f; } }

        protected void LateUpdate()
        {
            Fit();
        }

        protected void Update()
        {
            Fit();
        }

        private bool Initialize()
        {
            var rawImage = GetComponent<Image>();
            // The sprite check comes before the initialized check, so Fit skips whenever the
            // sprite is missing, even after caching.
            if (rawImage.sprite == null) return false;
            if (initialized) return true;
            initialized = true;
            rawImage.preserveAspect = preserveAspect;
            if (preserveAspect)
            {
                imageAspect = rawImage.preferredWidth / rawImage.preferredHeight;
            }
            canvasRectTransform = rawImage.transform.parent.GetComponent<RectTransform>();
            rectTransform = GetComponent<RectTransform>();
            return true;
        }

        private void Fit()
        {
            if (Initialize())
            {
                var aspect = canvasAspect;
                if (aspect > imageAspect)
                {
                    rectTransform.offsetMin = -wideOffset;
                    rectTransform.offsetMax = wideOffset;
                }
                else
                {
                    rectTransform.offsetMin = -tallOffset;
                    rectTransform.offsetMax = tallOffset;
                }
                if (Application.isPlaying) Destroy(this);
            }
        }
    }
}
