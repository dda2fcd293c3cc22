/*
 * Defines a wall-run zone as a line from origin to destination and tells entering and leaving
 * colliders about it through their own LocalEventSystem. Its queries take a MazeView and first
 * orient the line to run the way the view faces. The line then turns a position into progress,
 * turns progress back into a point, or tells which side of the view the wall lies on.
 */
using MazeMovement;
using Sticky.Utils;
using UnityEngine;

namespace MazeRuntime
{
    public class WallrunAreaEntered
    {
        public readonly WallrunArea area;

        public WallrunAreaEntered(WallrunArea area)
        {
            this.area = area;
        }
    }

    public class WallrunAreaLeft
    {
        public readonly WallrunArea area;

        public WallrunAreaLeft(WallrunArea area)
        {
            this.area = area;
        }
    }

    public class WallrunArea : MonoBehaviour
    {
        public enum Side
        {
            None,
            Left,
            Right
        }

        [SerializeField]
        private Transform origin;

        [SerializeField]
        private Transform destination;

        protected void OnDrawGizmos()
        {
            if (origin != null && destination != null)
            {
                Gizmos.color = Color.cyan;
                Gizmos.DrawSphere(origin.position, 0.2f);

                Gizmos.color = Color.magenta;
                Gizmos.DrawSphere(destination.position, 0.2f);

                Gizmos.DrawLine(origin.position, destination.position);
            }
        }

        protected void OnTriggerEnter(Collider c)
        {
            // Only colliders carrying a LocalEventSystem are told. The event goes to that object's
            // dispatcher, not a global one.
            var localEventSystem = c.GetComponent<LocalEventSystem>();

            if (localEventSystem != null)
            {
                localEventSystem.Dispatcher.Invoke(new WallrunAreaEntered(this));
            }
        }

        protected void OnTriggerExit(Collider c)
        {
            var localEventSystem = c.GetComponent<LocalEventSystem>();

            if (localEventSystem != null)
            {
                localEventSystem.Dispatcher.Invoke(new WallrunAreaLeft(this));
            }
        }

        public float GetProgress(MazeView view)
        {
            var line = GetLine(view);
            var viewPosition = view.Data.position;
            var vectorToViewPosition = viewPosition - line.origin;
            // The dot product of the line direction with the offset from the line start, divided
            // by the line length. Nothing clamps it, so a position behind the start gives a
            // negative value.
            var pointOnLine = Vector3.Dot(line.GetDirection(), vectorToViewPosition);
            return pointOnLine / line.GetLength();
        }

        public Vector3 GetPosition(MazeView view, float prog)
        {
            var line = GetLine(view);
            var direction = line.GetDirection();
            // Inverse of GetProgress along the same oriented line: prog 0 is the line start, and
            // prog 0.5 lands at start + direction × 0.5 × length.
            return (line.origin + (direction * prog * line.GetLength()));
        }

        public Side GetSide(MazeView view)
        {
            var line = GetLine(view);

            // The plane passes through the view position with the view's right as normal. A line
            // center on the positive side gives Right; anything else, including a center exactly
            // on the plane, gives Left. None never comes from here.
            var plane = new Plane(view.Data.right, view.Data.position);
            return plane.GetSide(line.GetCenter()) ? Side.Right : Side.Left;
        }

        private LineUtils.Line GetLine(MazeView view)
        {
            var shouldFlip = ShouldFlip(view);

            return new LineUtils.Line(
                shouldFlip ? destination.position : origin.position,
                shouldFlip ? origin.position : destination.position
            );
        }

        private bool ShouldFlip(MazeView view)
        {
            var lineDirection = (destination.position - origin.position).normalized;
            var dotProductWithView = Vector3.Dot(view.Data.forward, lineDirection);

            // Flips when the origin-to-destination direction points away from the view's forward.
            // Exactly perpendicular keeps the stored order.
            return dotProductWithView < 0f;
        }
    }
}
