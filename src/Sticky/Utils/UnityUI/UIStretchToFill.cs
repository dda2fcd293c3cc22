/*
 * Sizes an Image's rect so it covers its parent at the image's aspect ratio, letting one axis
 * overflow. In play mode it measures once in Awake, fits, and then removes itself. While not
 * playing, OnDrawGizmos initialises on demand and refits, so the scene view previews the result.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sticky.Utils.UnityUI
{
    /// <summary>
    /// Stretches an Image to fill its parent while preserving the aspect ratio
    /// </summary>
    public class UIStretchToFill : MonoBehaviour
    {
        private RectTransform rectTransform;
        private RectTransform canvasRectTransform;

        [SerializeField] private bool preserveAspect = true;
        [SerializeField] private float imageAspect = 1f;

        protected void Awake()
        {
            Initialize();
            Fit();
            Destroy(this);
        }

        private Vector2 canvasSize { get { return canvasRectTransform.rect.max - canvasRectTransform.rect.min; } }
        private float canvasAspect { get { return canvasSize.x / canvasSize.y; } }

        /// <summary>
        /// Covers a parent wider than the image: full width, with height scaled up. A 200x100
        /// parent (aspect 2) with image aspect 1 gives half-extents (100, 100), so centred anchors
        /// yield a 200x200 rect.
        /// </summary>
        private Vector2 wideOffset { get { return new Vector2(canvasSize.x, canvasSize.y * canvasAspect / imageAspect) / 2f; } }
        /// <summary>
        /// Covers a taller parent: full height, with width scaled up; a 100x200 parent with aspect
        /// 1 also gives (100, 100).
        /// </summary>
        private Vector2 tallOffset { get { return new Vector2(canvasSize.x * imageAspect / canvasAspect, canvasSize.y) / 2f; } }

        protected void LateUpdate()
        {
            Fit();
        }

        private void Initialize()
        {
            var rawImage = GetComponent<Image>();
            rawImage.preserveAspect = preserveAspect;
            if (preserveAspect)
            {
                // Aspect comes from the image's preferred size; with preserveAspect off, the
                // serialized imageAspect is used as is.
                imageAspect = rawImage.preferredWidth / rawImage.preferredHeight;
            }
            canvasRectTransform = rawImage.transform.parent.GetComponent<RectTransform>();
            rectTransform = GetComponent<RectTransform>();
        }

        private void Fit()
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
        }

        protected void OnDrawGizmos()
        {
            if (!Application.isPlaying)
            {
                if (rectTransform == null || canvasRectTransform == null)
                {
                    Initialize();
                }
                Fit();
            }
        }
    }
}
