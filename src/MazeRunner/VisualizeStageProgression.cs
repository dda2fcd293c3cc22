/*
 * Drives a progress bar toward the distance service's progress to the next checkpoint, rising at a
 * fixed rate instead of jumping.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using Store;
using UIElements;
using UnityEngine;

namespace MazeRunner
{
	public class VisualizeStageProgression : MonoBehaviour
	{
		#region Variables
		private const float PERCENTAGE_PER_SECOND = 0.1f;

		[SerializeField]
		private UIElement progressBarElement = null;

		private DistanceToCheckpointService distance = null;
		private UIElementProgressSetting progressSetting = null;
		private float progress = 0;
		#endregion

		#region Unity Methods
		protected void Awake()
		{
			distance = ServiceLocator.Instance.Get<DistanceToCheckpointService>();
		}

		protected void OnEnable()
		{
			// Starts from the current value on enable, so only changes made while the bar is
			// active are animated.
			progress = distance.ProgressToNextCheckpoint;
			progressSetting = progressBarElement.Get<UIElementProgressSetting>();
		}

		protected void Update()
		{
			// Rises at 0.1 per second, so going from 0.2 to 0.5 takes three seconds. Any drop, or
			// the frame after passing the target, snaps to the target.
			if (progress < distance.ProgressToNextCheckpoint)
			{
				progress += PERCENTAGE_PER_SECOND * Time.deltaTime;
			}
			else
			{
				progress = distance.ProgressToNextCheckpoint;
			}

			progressSetting.SetProgress(1 - progress);
		}
		#endregion
	}
}
