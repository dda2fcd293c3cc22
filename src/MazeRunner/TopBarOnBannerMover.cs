/*
 * Moves the top bar down while an ad banner is shown and back to its starting place when the
 * banner is hidden. Start records the bar's resting anchored position, snaps the bar to the
 * current banner state and subscribes to the ad manager's banner events; OnDestroy stops any move
 * and unsubscribes. The handlers animate only when the banner state changes, and otherwise they
 * snap the layout; ShowingBanner tracks which side the bar is on. Moves run through a single
 * coroutine, started by name and restarted on each change, which eases over 0.1 seconds.
 */
using Sticky.Utils;
using Utils;
using Sticky.Utils.Services;
using UnityEngine;
using Ads;
using System.Collections;

namespace MazeRunner
{
    public class TopBarOnBannerMover : MonoBehaviour
    {
        /// <summary>
        /// This is the reference banner height: a banner of this height moves the bar 0.4 inches,
        /// and taller banners move it proportionally further.
        /// </summary>
        private const int DEFAULT_BANNER_HEIGHT = 50;

        [SerializeField] private Animation animationComponent;
        [SerializeField] private AnimationClip moveInClip;
        [SerializeField] private AnimationClip moveOutClip;
        [SerializeField] private RectTransform canvasTransform;
        [SerializeField] private RectTransform topBarTransform;
        [SerializeField] private Camera canvasCamera;

        private Ads.AdManager adManager;

        private Vector2 startPosition;

        /// <summary>
        /// Holds the height from the last hidden-to-visible event; until such an event arrives, the
        /// default is used.
        /// </summary>
        private float adHeight = DEFAULT_BANNER_HEIGHT;

        private string moveInAnimation
        {
            get { return moveInClip.name; }
        }
        private string moveOutAnimation
        {
            get { return moveOutClip.name; }
        }

        private bool BannerVisible
        {
            get
            {
                // Fetches the ad manager lazily. Start depends on this, because ForceLayout reads
                // BannerVisible and so sets adManager before the events are subscribed.
                if (adManager == null)
                    adManager = ServiceLocator.Instance.Get<Ads.AdManager>();
                
                return adManager.BannerVisible;
            }
        }

        private bool ShowingBanner { get; set; }

        protected void Start()
        {
            startPosition = topBarTransform.anchoredPosition;
            ForceLayout();

            adManager.OnBannerBecameInvisible += HandleOnBannerBecameInvisible;
            adManager.OnBannerBecameVisible += HandleOnBannerBecameVisible;
        }

        protected void OnDestroy()
        {
            // Stopping by name works because Show and Hide start the coroutine with the string
            // overload.
            StopCoroutine("MoveBar");

            adManager.OnBannerBecameInvisible -= HandleOnBannerBecameInvisible;
            adManager.OnBannerBecameVisible -= HandleOnBannerBecameVisible;
        }

        #region Banner Event Handling

        private void HandleOnBannerBecameVisible(float adHeight)
        {
            if (!ShowingBanner)
            {
                // The height is stored only on a change from hidden to visible; repeated visible
                // events re-layout with the stored height.
                this.adHeight = adHeight;

                Show();

                ShowingBanner = true;
            }
            else
            {
                ForceLayout();
            }
        }

        private void HandleOnBannerBecameInvisible()
        {
            if (ShowingBanner)
            {
                Hide();

                ShowingBanner = false;
            }
            else
            {
                ForceLayout();
            }
        }

        #endregion

        private void Show()
        {
            // Stopping first keeps a single move running, so a reversed move starts from wherever
            // the bar currently is.
            StopCoroutine("MoveBar");

            var offset = GetOffset();

            StartCoroutine("MoveBar", startPosition + offset);
        }

        private void Hide()
        {
            StopCoroutine("MoveBar");

            StartCoroutine("MoveBar", startPosition);
        }

        private IEnumerator MoveBar(Vector2 destination)
        {
            if (topBarTransform)
            {
                // The origin is captured once so the lerp runs from a fixed start. The transform
                // is checked again each frame because it may be destroyed mid-move.
                Vector2 currentPos = topBarTransform.anchoredPosition;

                var timer = new Timer(0.1f, true);

                while (timer)
                {
                    var frac = Easing.EaseOutCubic(0, 1, timer.progress);

                    if (topBarTransform)
                        topBarTransform.anchoredPosition = Vector3.Lerp(currentPos, destination, frac);

                    yield return null;
                }

                if (topBarTransform)
                    topBarTransform.anchoredPosition = destination;
            }
        }

        private Vector2 GetOffset()
        {
            // For example, a 100-unit banner gives a ratio of 2 and 0.8 inches, which is 128
            // pixels at 160 dpi. A dpi below 0.01 is replaced by 160 so the offset never collapses
            // to zero.
            float heightRatio = adHeight / DEFAULT_BANNER_HEIGHT;
            float inchesOffset = 0.4f * heightRatio;
            float dpi = ScreenSize.CurrentDpi;
            if (dpi < 0.01f)
                dpi = 160f;

            float pixelOffset = inchesOffset * dpi;

            Vector2 startPoint;
            // Converting both screen points into canvas-local space turns the pixel distance into
            // canvas units, which takes the canvas scaling into account.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasTransform, Vector2.zero, canvasCamera, out startPoint);

            Vector2 endPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasTransform, new Vector2(0, pixelOffset), canvasCamera, out endPoint);

            // The offset is a negative y, so the bar moves downward.
            return new Vector2(0, -Vector2.Distance(startPoint, endPoint));
        }

        private void ForceLayout()
        {
            if (BannerVisible)
            {
                var offset = GetOffset();

                if (topBarTransform)
                    topBarTransform.anchoredPosition = startPosition + offset;
            }
            else
            {
                if (topBarTransform)
                    topBarTransform.anchoredPosition = startPosition;
            }

            // Re-syncs ShowingBanner with the actual banner state, so the next event is classed as
            // a change or a re-layout according to where the bar now sits.
            ShowingBanner = BannerVisible;
        }
    }
}
