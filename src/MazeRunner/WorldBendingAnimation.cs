/*
 * Asset holding three curves sampled at a given time. GetOffset pairs the horizontal and vertical
 * curves into a Vector2, GetDistance reads the third, and WorldBendingService writes both to
 * shader globals.
 */
using UnityEngine;

namespace MazeRunner
{
    public class WorldBendingAnimation : ScriptableObject, IWorldBendingAnimation
    {
        [SerializeField] private AnimationCurve horizontalOffsetCurve;
        [SerializeField] private AnimationCurve verticalOffsetCurve;
        [SerializeField] private AnimationCurve offsetDistanceCurve;

        public Vector2 GetOffset(float time)
        {
            float horizontalValue = horizontalOffsetCurve.Evaluate(time);
            float verticalValue = verticalOffsetCurve.Evaluate(time);
            return new Vector2(horizontalValue, verticalValue);
        }

        public float GetDistance(float time)
        {
            return offsetDistanceCurve.Evaluate(time);
        }
    }
}
