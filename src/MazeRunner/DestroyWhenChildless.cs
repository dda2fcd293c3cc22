/*
 * Waits until the end of the first frame, then destroys the listed objects if target has no
 * children, and removes this component either way.
 */
using UnityEngine;
using System.Collections;

namespace MazeRunner
{
    public class DestroyWhenChildless : MonoBehaviour
    {
        [SerializeField] private Transform target;
        [SerializeField] private GameObject[] objectsToDestroy; 

        protected IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();
            if (target.childCount == 0)
            {
                for (int i = 0; i < objectsToDestroy.Length; ++i) {
                    Destroy(objectsToDestroy[i]);

                }
            }
            Destroy(this);
        }
    }
}
