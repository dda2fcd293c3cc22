/*
 * Carries the playing state of one legacy Animation over to another with clips of the same names,
 * as when a runner's graphics are swapped in the middle of a run.
 */
using UnityEngine;

namespace MazeRunner
{
	public static class AnimationExtensions
	{
		public static void CopyState(Animation target, Animation source)
		{
			foreach (AnimationState sourceState in source)
			{
				var state = target[sourceState.name];
				if (state == null)
				{
					continue;
				}
				state.enabled = sourceState.enabled;
				state.weight = sourceState.weight;
				state.time = sourceState.time;
				state.speed = sourceState.speed;
				state.layer = sourceState.layer;
				state.wrapMode = sourceState.wrapMode;
			}
		}
	}
}
