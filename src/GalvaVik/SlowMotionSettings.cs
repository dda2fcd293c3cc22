/*
 * Asset holding a serialized animation curve, exposed read-only as EffectStrengthCurve.
 */
using UnityEngine;

namespace GalvaVik
{
	public class SlowMotionSettings : ScriptableObject
	{ 
		[SerializeField]
		private AnimationCurve effectStrengthCurve;
		public AnimationCurve EffectStrengthCurve { get { return effectStrengthCurve; } }
	}
}
