/*
 * Turns this object each frame to face a point that trails the Math.Average of the two toe bones
 * found through boneLookup.
 */
using UnityEngine;

using SkinnedCharacter;
using Sticky.Utils;

public class ShadowFollowBip : MonoBehaviour
{
	[SerializeField]
	private BoneLookup boneLookup;

	private Transform _trans;
	private Transform trans
	{
		get
		{
			if (_trans == null)
			{
				_trans = transform;
			}
			return _trans;
		}
	}

	private Transform foot_r;
	private Transform foot_l;

	private Vector3 startPosition;
	private Vector3 targetPos;

	protected void Awake()
	{
		foot_r = boneLookup.GetBone(BoneLookup.Bone.Toe_Right);
		foot_l = boneLookup.GetBone(BoneLookup.Bone.Toe_Left);

		Vector3 a = foot_r.position;
		Vector3 b = foot_l.position;

		targetPos = Math.Average(a, b);
	}
	
	protected void LateUpdate()
	{
		Vector3 a = foot_r.position;
		Vector3 b = foot_l.position;

		Vector3 middle = Math.Average(a, b);
		// Vector3.Lerp clamps its factor to 1, so below 40 fps the target snaps straight to the
		// average. At 60 fps it covers two thirds of the gap per frame. Unscaled time keeps it
		// moving while the game is slowed or paused.
		targetPos = Vector3.Lerp(targetPos, middle, Time.unscaledDeltaTime * 40);

		trans.LookAt(targetPos, Vector3.up);
	}
}
