/*
 * Turns left and right arrow or A and D key presses, and horizontal swipes, into
 * onHorizontalMovement events. Each swipe from the SwipeManager service is watched by its own
 * coroutine until the drag is long enough and mostly sideways; it then fires once and consumes the
 * handle. Both paths are ignored while timeScale is 0.1 or below.
 */
using System;
using System.Collections;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeMovement
{
    public class HorizontalInput : MonoBehaviour
    {
        public enum Direction
        {
            forward,
            left,
            right
        }

        private SwipeManager swipeManager;

        /// <summary>
        /// The empty default delegate lets the event be raised with no subscribers.
        /// </summary>
        public event Action<Direction> onHorizontalMovement = delegate { };

        private void Awake()
        {
            swipeManager = ServiceLocator.Instance.Get<SwipeManager>();
        }

        private void OnEnable()
        {
            // Relies on Awake having already fetched swipeManager.
            swipeManager.onSwipeDetected += OnSwipe;
        }

        private void OnDisable()
        {
            swipeManager.onSwipeDetected -= OnSwipe;
        }

        private void OnSwipe(SwipeManager.SwipeHandle handle)
        {
            if (Time.timeScale <= 0.1f)
            {
                return;
            }

            StartCoroutine(TrackSwipe(handle));
        }

        private void Update()
        {
            if (Time.timeScale <= 0.1f)
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))
            {
                onHorizontalMovement(Direction.left);
            }

            if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
            {
                onHorizontalMovement(Direction.right);
            }
        }

        private IEnumerator TrackSwipe(SwipeManager.SwipeHandle handle)
        {
            while (handle)
            {
                Vector2 dir = handle.LastPosition - handle.FirstPosition;

                float pixels = SwipeInput.minimumPixelsForSwipe;
                // Example with a minimum of 50 pixels: a drag of (60, 20) fires right. A drag of
                // (40, 30) keeps waiting, because its length is exactly 50 and must be greater.
                if (dir.sqrMagnitude > pixels * pixels && Mathf.Abs(dir.x) > Mathf.Abs(dir.y))
                {
                    onHorizontalMovement(dir.x > 0f ? Direction.right : Direction.left);
                    handle.Consume();
                    break;
                }

                yield return null;
            }
        }
    }
}
