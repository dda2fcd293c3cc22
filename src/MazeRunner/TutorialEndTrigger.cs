/*
 * Raises a tutorial finish event on the global event service each time a Runner-tagged collider
 * enters this trigger. It outlines its box collider in cyan in the scene view.
 */
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
    public class TutorialEndTrigger : MonoBehaviour
    {
        private void OnTriggerEnter(Collider other)
        {
            if (other.tag == "Runner")
            {
                ServiceLocator.Instance.Get<Sticky.Utils.GlobalEvents>().Invoke(new TutorialFinishLineEvent());
            }
        }

        private void OnDrawGizmos()
        {
            var collider = GetComponent<BoxCollider>();

            if (collider)
            {
                Gizmos.matrix = transform.localToWorldMatrix;
                Gizmos.color = Color.cyan;
                Gizmos.DrawWireCube(collider.center, collider.size);
            }
        }
    }
}
