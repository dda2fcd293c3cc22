/*
 * Moves the skinned meshes of a character onto another rig with the same bone names (a ragdoll), so
 * the rig shows the character: each renderer goes under the rig and its bones are swapped for the
 * rig's bones of the same name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MazeRunner
{
	public static class SkinnedMeshMerger
	{
		public static void Merge(GameObject target, GameObject source)
		{
			var targetBones = new Dictionary<string, Transform>();
			foreach (var bone in target.GetComponentsInChildren<Transform>(true))
			{
				targetBones[bone.name] = bone;
			}
			foreach (var renderer in source.GetComponentsInChildren<SkinnedMeshRenderer>(true))
			{
				var bones = renderer.bones;
				for (int i = 0; i < bones.Length; i++)
				{
					Transform bone;
					if (bones[i] != null && targetBones.TryGetValue(bones[i].name, out bone))
					{
						bones[i] = bone;
					}
				}
				renderer.bones = bones;
				renderer.transform.SetParent(target.transform, false);
			}
		}
	}
}
