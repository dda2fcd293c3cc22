/*
 * Keeps, for each CharacterState, an optional animation name that replaces the state's default, in
 * an array indexed by the state's integer value and sized to the enum's value count.
 */
using Sticky.Utils.Services;

using System;

namespace MazeMovement
{
	public class AnimationOverrideService : IService
	{
		private OverrideAnimInfo[] overrideAnimInfo;

		public AnimationOverrideService()
		{
			overrideAnimInfo = new OverrideAnimInfo[Enum.GetValues(typeof(CharacterState)).Length];
		}

		public bool HasOverrideAnim(CharacterState inState)
		{
			return overrideAnimInfo[(int)inState].doOverride;
		}

		public string GetOverrideAnim(CharacterState inState)
		{
			return overrideAnimInfo[(int)inState].animName;
		}

		public void OverrideAnim(CharacterState inState, string anim)
		{
			overrideAnimInfo[(int)inState].animName = anim;
			overrideAnimInfo[(int)inState].doOverride = true;
		}

		/// <summary>
		/// Only clears the flag: the stored name stays and is still returned by GetOverrideAnim
		/// until it is replaced.
		/// </summary>
		public void RemoveOverride(CharacterState inState)
		{
			overrideAnimInfo[(int)inState].doOverride = false;
		}
	}
}
