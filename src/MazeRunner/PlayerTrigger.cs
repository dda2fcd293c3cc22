/*
 * Base for triggers that react only to colliders tagged Runner, handing them to OnRunnerEnter. It
 * also outlines its box collider in the scene view in a color subclasses can change.
 */
using UnityEngine;

namespace MazeRunner
{
    public abstract class PlayerTrigger : MonoBehaviour
    {
        protected virtual Color GizmoColor
        {
            get { return Color.blue; }
        }

        protected abstract void OnRunnerEnter(Collider runner);

        private void OnTriggerEnter(Collider other)
        {
            if (other.tag == "Runner")
            {
                OnRunnerEnter(other);
            }
        }

        private void OnDrawGizmos()
        {
            var collider = GetComponent<BoxCollider>();

            if (collider)
            {
                // The local-to-world matrix lets the collider's local center and size draw with
                // the object's position, rotation and scale.
                Gizmos.matrix = transform.localToWorldMatrix;
                Gizmos.color = GizmoColor;
                Gizmos.DrawWireCube(collider.center, collider.size);
            }
        }
    }
}
