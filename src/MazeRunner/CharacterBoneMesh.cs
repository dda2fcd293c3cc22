/*
 * Debug helper that logs the object's name, its SkinnedMeshRenderer bone count, and each bone's
 * name, printing <null> for empty bone slots.
 */
using UnityEngine;

namespace MazeRunner
{
    public class CharacterBoneMesh : MonoBehaviour
    {
        void Start()
        {
            Debug.Log("Name: " + name);
            Debug.Log("Bones: " + GetComponent<SkinnedMeshRenderer>().bones.Length);
            foreach (var bone in GetComponent<SkinnedMeshRenderer>().bones)
            {
                Debug.Log(bone == null ? "<null>" : bone.name);
            }
        }
    }
}
