/*
 * Shows chapter completion as a whole-number percentage in the sibling LocalizedText. Awake
 * computes it once from the current stage index plus the progress within that stage, divided by
 * the chapter's stage count.
 */
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Localization;
using Sticky.Utils.Services;

namespace MazeRunner
{
	[RequireComponent(typeof(LocalizedText))]
	public class ChapterProgressionText : MonoBehaviour
	{
		private LocalizedText textField;
		[SerializeField] private string replacementKey = "value";
		
		private int totalStageCount
		{
			get
			{
				ChapterService chapterService = ServiceLocator.Instance.Get<ChapterService>();
				return chapterService.CurrentChapter.stages.Count;
			}
		}

		private void Awake()
		{
			StageService stageService = ServiceLocator.Instance.Get<StageService>();
			
			float progress = stageService.CurrentStage.StageIndex;
			
			StageProgressionService stageProgressionService = ServiceLocator.Instance.Get<StageProgressionService>();
			progress += stageProgressionService.CurrentProgress;

			// With StageIndex 2, CurrentProgress 0.5 and 5 stages, 2.5 / 5 = 0.5. That is clamped
			// to 0..1, scaled to 50 and floored, so the text shows "50".
			progress = progress / totalStageCount;
			progress = Mathf.Clamp01(progress);
			progress *= 100f;
			
			textField = GetComponent<LocalizedText>();
			textField.SetVariable(replacementKey, new UnlocalizedStringItem( Mathf.Floor(progress).ToString(), Sticky.Utils.StringItem.Effect.NoEffect ));
		}
	}
}
