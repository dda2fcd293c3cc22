/*
 * Turns up and down arrow or W and S key presses, and vertical swipes, into onVerticalMovement
 * events. Input is ignored only when timeScale is zero or below. Each swipe is tracked by a
 * coroutine until its drag is longer than SwipeInput.minimumPixelsForSwipe and more vertical than
 * horizontal; the event then fires once and the handle is consumed.
 */
using System;
using System.Collections;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeMovement
{
    public class VerticalInput : MonoBehaviour
    {
        public enum Direction
        {
            forward,
            up,
            down
        }

        private SwipeManager swipeManager;

        public event Action<Direction> onVerticalMovement = delegate { };

        private void Awake()
        {
            swipeManager = ServiceLocator.Instance.Get<SwipeManager>();
        }

        private void OnEnable()
        {
            swipeManager.onSwipeDetected += OnSwipe;
        }

        private void OnDisable()
        {
            swipeManager.onSwipeDetected -= OnSwipe;
        }

        private void OnSwipe(SwipeManager.SwipeHandle handle)
        {
            if (Time.timeScale <= 0f)
            {
                return;
            }
            StartCoroutine(TrackSwipe(handle));
        }

        private void Update()
        {
            if (Time.timeScale <= 0f)
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W))
            {
                onVerticalMovement(Direction.up);
            }

            if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S))
            {
                onVerticalMovement(Direction.down);
            }
        }

        private IEnumerator TrackSwipe(SwipeManager.SwipeHandle handle)
        {
            while (handle)
            {
                // Both positions are flipped with Screen.height minus y, so dir.y has the opposite
                // sign to the raw handle difference.
                Vector2 lastPosition = new Vector2(handle.LastPosition.x, Screen.height - handle.LastPosition.y);
                Vector2 firstPosition = new Vector2(handle.FirstPosition.x, Screen.height - handle.FirstPosition.y);
                Vector2 dir = lastPosition - firstPosition;

                float pixels = SwipeInput.minimumPixelsForSwipe;
                // Example: a raw drag from y 100 to y 300 becomes a flipped difference of -200,
                // which raises Direction.up as long as the horizontal part is smaller.
                if (dir.sqrMagnitude > pixels * pixels && Mathf.Abs(dir.y) > Mathf.Abs(dir.x))
                {
                    //all directions are inverted because of some reason... don't dig too deep
                    onVerticalMovement(dir.y < 0f ? Direction.up : Direction.down);
                    handle.Consume();
                    break;
                }

                yield return null;
            }
        }
    }
}
