/*
 * Shows a floating "+N" label with the score bonus earned during the current sprint. Each
 * distance-run event while the sprint ability is active restarts a sustain timer. The first such
 * event starts a count by recording the current bonus, and every event shows the bonus gained
 * since then. Update watches the sustain timer, and once it runs out the label fades out and eases
 * upward by one screen height over floatDuration. It then resets, hidden, at its start position.
 */
namespace GalvaVik
{
	using UnityEngine;
	using Sticky.Utils;
	using Sticky.Utils.Localization;
	using Sticky.Utils.Services;
	using MazeRunner;

	public class SprintScoreBonusDisplay : MonoBehaviour
	{
		[SerializeField]
		private CanvasGroup canvasGroup;

		[SerializeField]
		private LocalizedText text;

		[SerializeField]
		private float sustainDuration;

		[SerializeField]
		private float floatDuration;

		private GlobalEvents globalEvents;
		private SprintAbility sprintAbility;
		private ScoreTrackerService scoreTrackerService;
		private SprintScoreBonus sprintScoreBonus;
		private Timer sustainTimer;
		/// <summary>
		/// Bonus at the moment counting began; the label shows CurrentBonus minus this value, e.g.
		/// 140.6 - 100 rounds to +41.
		/// </summary>
		private float startBonus;
		private bool counting;

		private Vector2 bonusStartPosition;

		private RectTransform CanvasGroupTransform
		{
			get { return canvasGroup.transform as RectTransform; }
		}

		protected void Awake()
		{
			globalEvents         = ServiceLocator.Instance.Get<GlobalEvents>();
			sprintAbility        = ServiceLocator.Instance.Get<SprintAbility>();
			scoreTrackerService  = ServiceLocator.Instance.Get<ScoreTrackerService>();
			sprintScoreBonus     = scoreTrackerService.GetScoreModifier<SprintScoreBonus>();
			bonusStartPosition   = CanvasGroupTransform.anchoredPosition;
			globalEvents.Subscribe<DistanceRunEvent>(OnDistanceRunEvent);
			Reset();
		}

		protected void OnDestroy()
		{
			globalEvents.Unsubscribe<DistanceRunEvent>(OnDistanceRunEvent);
		}

		protected void Update()
		{
			if(sustainTimer.expired && counting)
			{
				FinishCounting();
			}
		}

		private void Reset()
		{
			canvasGroup.alpha = 0f;
			CanvasGroupTransform.anchoredPosition = bonusStartPosition;
		}

		private void StartCounting()
		{
			Reset();
			// Cancels a fade-out that is still running, because that coroutine ends with Reset and
			// would hide a count that started during the float.
			StopCoroutine("DoFinishCounting");
			counting    = true;
			startBonus  = sprintScoreBonus.CurrentBonus;
			canvasGroup.alpha = 1f;
		}

		private void FinishCounting()
		{
			counting = false;
			StopCoroutine("DoFinishCounting");
			StartCoroutine("DoFinishCounting");
		}

		private System.Collections.IEnumerator DoFinishCounting()
		{
			Vector2 bonusEndPosition = bonusStartPosition + Vector2.up * Screen.height;
			Timer t = new Timer(floatDuration);
			while(t)
			{
				// Position eases in quadratically while alpha falls linearly, so the label starts
				// slowly and speeds up as it fades at a steady rate.
				float easedProgress = Easing.EaseInQuad(0f, 1f, t.progress);
				canvasGroup.alpha = 1f - t.progress;
				CanvasGroupTransform.anchoredPosition = Vector2.Lerp(bonusStartPosition, bonusEndPosition, easedProgress);
				yield return null;
			}
			Reset();
		}

		private void OnDistanceRunEvent(DistanceRunEvent e)
		{
			if(sprintScoreBonus != null && sprintAbility.AbilityActive)
			{
				sustainTimer = new Timer(sustainDuration);
				if(!counting)
				{
					StartCounting();
				}
				var currentBonus = new UnlocalizedStringItem("+" + Mathf.RoundToInt(sprintScoreBonus.CurrentBonus - startBonus));
				text.UpdateText(currentBonus);
			}
		}
	}


}
