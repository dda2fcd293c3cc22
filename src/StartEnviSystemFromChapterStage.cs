/*
 * Starts the environment system chosen by the current chapter and stage: instantly on Awake, and
 * again with fadeTimeOnChapterChange whenever a chapter is selected. It subscribes to
 * OnChapterSelected in Awake and unsubscribes in OnDestroy.
 */
using UnityEngine;
using Sticky.Utils.Services;
using MazeRunner;
public class StartEnviSystemFromChapterStage : MonoBehaviour 
{
	/// <summary>
	/// Indexed first by zero-based chapter index, then by stage index.
	/// </summary>
	[SerializeField]
	private ChapterEnviSettings[] chapterEnvironmentSettings;

	[System.Serializable]
	public struct ChapterEnviSettings
	{
		public MazeRuntime.EnvironmentSettings[] stageEnvironmentSettings;
	}
	[SerializeField]
	private float fadeTimeOnChapterChange = -1.0f;

	private MazeRuntime.EnvironmentSettingsPlayer player;
	private ChapterService chapterService;
	private StageService   stageService;
	private MazeRuntime.ThemeGraphicService themeGraphicsService;

	protected void Awake()
	{
		chapterService   = ServiceLocator.Instance.Get<ChapterService>();
		stageService     = ServiceLocator.Instance.Get<StageService>();
		themeGraphicsService = ServiceLocator.Instance.Get<MazeRuntime.ThemeGraphicService>();
	
		chapterService.OnChapterSelected += OnChapterChanged;

		RestartEnviSystem(0.0f);

	}

	private void OnChapterChanged(ChapterService.Chapter prev, ChapterService.Chapter next)
	{
		RestartEnviSystem(fadeTimeOnChapterChange);
	}

	private void RestartEnviSystem(float fadeTime)
	{

		int chapterIndex = chapterService.CurrentChapter.ChapterIndex;
		int stageIndex   = stageService.CurrentStage.StageIndex;
		// Example: chapter 2, stage 3 selects
		// chapterEnvironmentSettings[1].stageEnvironmentSettings[2]; the stage comes from
		// StageService, not from the event arguments.
		themeGraphicsService.StartNewEnvironmentSystem(chapterEnvironmentSettings[chapterIndex].stageEnvironmentSettings[stageIndex], fadeTime, false);
	}

	protected void OnDestroy()
	{
		chapterService.OnChapterSelected -= OnChapterChanged;
	}
}
