/*
 * Keeps a blob shadow under a skinned character each frame. The bone lookup comes from the
 * inspector or the CharacterBones setter, and either path caches the two feet, the head and the
 * pelvis. LateUpdate then turns the shadow along the flattened sum of those bones' up axes. It
 * drops the shadow onto the ground found by a downward raycast from their averaged position.
 */
using UnityEngine;
using Sticky.Utils;
using SkinnedCharacter;

namespace MazeRunner
{
    public class CharacterBlobShadow : MonoBehaviour
    {
        public BoneLookup CharacterBones
        {
            get
            {
                return bones;
            }
            set
            {
                bones = value;
                // Setting the lookup re-caches the bones at once, so the averaged position and
                // heading follow the new skeleton.
                CacheBones();
            }
        }
        [SerializeField]
        private BoneLookup bones;

        [SerializeField]
        private LayerMask groundLayers;

        private Transform leftFoot;
        private Transform rightFoot;
        private Transform head;
        private Transform pelvis;

        /// <summary>
        /// Mean of the four cached bone positions, used both as the ray origin and as the fallback
        /// position when no ground is hit.
        /// </summary>
        protected Vector3 characterPosition { get { return (leftFoot.position + rightFoot.position + pelvis.position + head.position) / 4; } }
        /// <summary>
        /// The bones' up axes, not their forward axes, are treated as the character's facing.
        /// </summary>
        protected Vector3 characterForward { get { return (leftFoot.up + rightFoot.up + pelvis.up + head.up).normalized; } }

        protected void Awake()
        {
            if(CharacterBones)
            { 
                CacheBones();
            }
        }

        protected void LateUpdate()
        {
            // skip if we don't have the bones
            if (bones == null)
                return;
            
            // let's orient the blob
            transform.forward = Math.FlattenY(characterForward);
            
            // find hit point
            RaycastHit hit;

            // Infinite ray length; only colliders on groundLayers can be hit.
            if(Physics.Raycast(characterPosition, Vector3.down, out hit, float.PositiveInfinity,groundLayers.value))
            {
                transform.position = hit.point;
            }
            else
            {
                // No ground was hit, so the shadow falls back to the character centre, with its
                // local position then passed through FlattenY.
                transform.position = characterPosition;
                transform.localPosition = Math.FlattenY(transform.localPosition);
            }
            Debug.DrawRay(characterPosition, Vector3.down * 100, Color.grey * 0.5f);
        }

        private void CacheBones()
        {
            leftFoot    = bones == null ? null : bones.GetBone(BoneLookup.Bone.Foot_Left);
            rightFoot   = bones == null ? null : bones.GetBone(BoneLookup.Bone.Foot_Right);
            head        = bones == null ? null : bones.GetBone(BoneLookup.Bone.Head);
            pelvis      = bones == null ? null : bones.GetBone(BoneLookup.Bone.Pelvis);
        }
    }
}
