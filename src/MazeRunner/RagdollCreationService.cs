/*
 * Swaps a character for a physics ragdoll: a prefab copy is made, its bone tree is posed to match
 * the character, the skinned meshes are merged from the character, every rigidbody is launched
 * forward at 4 units per second, and the character is destroyed. The service is an asset loaded from Resources.
 */
using System.Collections.Generic;
using UnityEngine;
using Sticky.Utils.Services;

namespace MazeRunner {
    public class RagdollCreationService : ScriptableObject, IService
    {
        [SerializeField]
        GameObject ragdoll;
        Dictionary<Transform, string> characterJointLinkup = new Dictionary<Transform, string>();
        Dictionary<Transform, CharacterJoint> characterJointAnchors = new Dictionary<Transform, CharacterJoint>();

        public GameObject TurnIntoRagdoll(GameObject graphic) {
            characterJointLinkup.Clear();
            characterJointAnchors.Clear();

            GameObject ragdollObj = (GameObject)Instantiate(ragdoll);
            ragdollObj.name = graphic.name;

            // Posing before the velocities are set makes the ragdoll start from the character's
            // stance rather than the prefab's.
            CopyTransformTree(ragdollObj.transform, graphic.transform);

            SkinnedMeshMerger.Merge(ragdollObj, graphic);
                        
            foreach (Rigidbody r in ragdollObj.GetComponentsInChildren<Rigidbody>()) {
                r.velocity = ragdollObj.transform.forward * 4;
            }
            Destroy(graphic);
            return ragdollObj;
        }

        /// <summary>
        /// Walks the ragdoll's hierarchy, matching each child by name among the graphic's direct
        /// children; a bone with no match ends the recursion on that branch.
        /// </summary>
        void CopyTransformTree(Transform target, Transform graphic) {
            if (target == null || graphic == null) {
                return;
            }
            target.localPosition = graphic.localPosition;
            target.localRotation = graphic.localRotation;
            foreach (Transform child in target) {
                CopyTransformTree(child, graphic.Find(child.name));
            }
        }
    }

    public class RagdollCreationServiceFactory : ResourceServiceFactory<RagdollCreationService>
    {
        protected override string AssetPath { get { return "RagdollCreationService"; } }
    }
}
