/*
 * Places a shadow under the bone it is parented to by casting a ray down from that parent onto the
 * ground layers every LateUpdate. On Awake it sets the sorting order of the first MeshRenderer
 * found in its children.
 */
using UnityEngine;

namespace MazeRunner
{
    public class CharacterBoneShadow : MonoBehaviour
    {
        [SerializeField]
        private LayerMask groundLayers;
        [SerializeField]
        private int blobSortingOrder = 20;

        protected void Awake()
        {
            var mf = GetComponentInChildren<MeshRenderer>();
            if(null != mf)
            {
                mf.sortingOrder = blobSortingOrder;
            }
        }

        protected void LateUpdate()
        {
            // we need some bone to track
            var bone = transform.parent;
            // Without a parent there is no bone to follow, so the shadow is left where it is.
            if(null == bone)
            {
                return;
            }

            // find hit point
            RaycastHit hit;
            if(Physics.Raycast(bone.position, Vector3.down, out hit, float.MaxValue, groundLayers.value))
            {
                // On a miss this branch is skipped, so the shadow keeps its last position and
                // facing.
                transform.position = hit.point;
                transform.forward = Sticky.Utils.Math.FlattenY(bone.up);

                Debug.DrawRay(bone.position, (hit.point - bone.position).normalized, Color.yellow, 0.1f);
            }
        }
    }
}
