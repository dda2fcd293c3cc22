/*
 * A flow action that, once activated, stops the device screen from dimming or sleeping.
 */
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;

namespace MazeRunner
{
	public class ScreenNeverSleepAction :
		FlowAction
	{
		protected override void OnActivate() 
		{
			base.OnActivate();

			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		} 
	}
}
