/*
 * A cutscene component that can be disabled.
 */
using UnityEngine;
using Sticky.Utils;

namespace MazeRunner
{
	public interface ICutsceneComponent
	{
		void Disable ();
	}
}
