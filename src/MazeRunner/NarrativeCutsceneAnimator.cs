/*
 * Slides the character row and the background of a narrative cutscene between two framings. Start
 * records their initial x positions and the spacing between the first two characters. AnimateTo
 * restarts two coroutines that ease each transform from where it currently is to either that
 * initial x or, for image index 1, a shifted x. Because the coroutines are stopped and started by
 * name, a new call interrupts a running slide and continues from the current position.
 */
using System.Collections;
using UnityEngine;
using Sticky.Utils;

namespace MazeRunner
{
    public class NarrativeCutsceneAnimator : MonoBehaviour
    {
        [SerializeField]
        private Transform background;
        [SerializeField]
        private Transform backgroundArea;
        [SerializeField]
        private Transform characterHolder;
        [SerializeField]
        private Transform[] characters;
        [SerializeField]
        private float animationTime = 1f;
        [SerializeField]
        private float characterOffset;

        private float delta;

        private float initialCharacterPosition;
        private float initialBackgroundPosition;

        protected void Start()
        {
            // With fewer than two characters delta stays 0, so image 1 shifts the characters by
            // characterOffset only.
            if (characters.Length >= 2)
            {
                delta = characters[0].transform.position.x - characters[1].transform.position.x;
            }

            initialCharacterPosition = characterHolder.position.x;
            initialBackgroundPosition = background.localPosition.x;
        }

        public void AnimateTo( int imageIndex )
        {
            StopCoroutine("AnimateCharacters");
            StartCoroutine("AnimateCharacters", imageIndex);
            StopCoroutine("AnimateBackground");
            StartCoroutine("AnimateBackground", imageIndex);
        }

        IEnumerator AnimateCharacters(int imageIndex)
        {
            // The characters move in world space, while the background below moves in local space.
            var position = characterHolder.position;

            var startPosition = position.x;
            var targetPosition = initialCharacterPosition;

            if (imageIndex == 1)
            {
                // Only index 1 shifts; every other index returns to the initial x. For example,
                // characters at x 4 and 1 give a delta of 3, and an offset of 0.5 moves the holder
                // to its initial x plus 3.5.
                targetPosition += delta  + characterOffset;
            }

            var t = new Timer(animationTime, true);
            while(t)
            {
                position.x = Easing.EaseOutQuad(startPosition, targetPosition, t.progress);
                characterHolder.position = position;
                yield return null;
            }

            // Snaps to the exact target once the timer ends, since the last eased frame may stop
            // short of it.
            position.x = targetPosition;
            characterHolder.position = position;
        }

        IEnumerator AnimateBackground(int imageIndex)
        {
            var position = background.localPosition;

            var startPosition = position.x;
            var targetPosition = initialBackgroundPosition;

            var backgroundRect = background.GetComponent<RectTransform>();
            var areaRect = backgroundArea.GetComponent<RectTransform>();

            if (imageIndex == 1)
            {
                // Shifts by the area width minus the image width; for example, an area of 800 and
                // a background of 1200 move the background by -400, bringing its other edge into
                // view.
                targetPosition += areaRect.rect.width - backgroundRect.rect.width;
            }

            var t = new Timer(animationTime, true);
            while(t)
            {
                position.x = Easing.EaseOutQuad(startPosition, targetPosition, t.progress);
                background.localPosition = position;
                yield return null;
            }

            position.x = targetPosition;
            background.localPosition = position;
        }
    }
}
