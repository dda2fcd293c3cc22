/*
 * Names the bones of a skinned character rig that other components follow, set in the inspector.
 */
using System;
using UnityEngine;

namespace SkinnedCharacter
{
	public class BoneLookup : MonoBehaviour
	{
		public enum Bone
		{
			Head,
			Pelvis,
			Foot_Left,
			Foot_Right,
			Toe_Left,
			Toe_Right
		}

		[Serializable]
		private class BoneEntry
		{
			public Bone bone;
			public Transform transform;
		}

		[SerializeField]
		private BoneEntry[] bones = new BoneEntry[0];

		public Transform GetBone(Bone bone)
		{
			foreach (var entry in bones)
			{
				if (entry.bone == bone)
				{
					return entry.transform;
				}
			}
			return null;
		}
	}
}
