/*
 * Refreshes the score and multiplier labels every 0.4 seconds for the object's lifetime. Start
 * runs as an endless coroutine that formats the score with group separators and no decimals, e.g.
 * 12,346 for 12345.6. It shows "X" plus the stage multiplier, or X0 without that modifier.
 */
namespace MazeRunner
{
	using System.Collections;
	using UnityEngine;
	using Sticky.Utils;
	using Sticky.Utils.Localization;
	using Sticky.Utils.Services;

	public class ScoreFeedback : MonoBehaviour
	{
		[SerializeField]
		private LocalizedText scoreText;

		[SerializeField]
		private LocalizedText multiplierText;

		private ScoreTrackerService scoreTracker;
		private int lastWarn;

		protected void Awake()
		{
			IServiceLocator serviceLocator = ServiceLocator.Instance;
			scoreTracker   = serviceLocator.Get<ScoreTrackerService>();
		}

		protected IEnumerator Start()
		{
			// The same WaitForSeconds is reused on every pass.
			var waiter = new WaitForSeconds(0.4f);
			for(;;)
			{
				float score				= scoreTracker.Score;
				scoreText.text			= score.ToString("n0");

				StageScoreMultiplier scoreMultiplier = scoreTracker.GetScoreModifier<StageScoreMultiplier>();
				float multiplier		= scoreMultiplier != null ? scoreMultiplier.CurrentMultiplier : 0f;
				multiplierText.UpdateText(new UnlocalizedStringItem("X" + multiplier));

				yield return waiter;
			}
		}
	}


}
