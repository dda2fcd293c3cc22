/*
 * Fills every assigned progress bar with the share of the chapter's stages reached. Chapter falls
 * back to the service's current chapter until one is set. SetData or the setter re-renders only
 * when the chapter actually changes, and OnEnable renders again each time the bar becomes active.
 */
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Tutorial;

namespace MazeRunner
{
	public class ChapterProgressionBar : MonoBehaviour, IUIElementSetting, IUIElementSetting<ChapterService.Chapter>
	{
		public string Id { get { return "chapter";}}
		
		[SerializeField]
		private UIElement[] progressBars;
		
		private ChapterService chapterService;
		private StageService stageService;
		private ChapterService.Chapter chapter;
		
		public ChapterService.Chapter Chapter
		{
			get
			{
				// Read lazily. Setting null makes the next read fall back to the current chapter
				// again.
				if(chapter == null)
				{
					chapter = chapterService.CurrentChapter;
				}
				
				return chapter;
			}
			
			set
			{
				if(value != chapter)
				{
					chapter = value;
					Render();
				}
			}
		}
		
		protected void Awake()
		{
			var serviceLocator = ServiceLocator.Instance;
			chapterService = serviceLocator.Get<ChapterService>();
			stageService = serviceLocator.Get<StageService>();
		}
		
		protected void OnEnable()
		{
			Render();
		}
		
		public void SetData(ChapterService.Chapter data)
		{
			Chapter = data;
		}
		
		public void Render()
		{
			var progress = GetProgress();

			for(int i = 0; i < progressBars.Length; ++i)
			{
				progressBars[i].Get<UIElementProgressSetting>().SetProgress(progress);
			}
		}
		
		private float GetProgress()
		{
			if(Chapter.CompletedAllStages)
			{
				// A chapter with all stages completed always shows full, whatever its current
				// stage is.
				return 1;
			}
			
			var stage = stageService.GetCurrentStageForChapter(Chapter);
			// Example: current stage index 2 in a chapter of 5 stages gives 0.4. With no current
			// stage the result is 0. Clamp01 keeps the value within 0 to 1.
			float progress = stage == null ? 0 : stage.StageIndex;
			
			progress /= Chapter.stages.Count;
			return Mathf.Clamp01(progress);
		}
	}
}
