/*
 * Keeps the environment system matched to the selected chapter. Awake starts the entry for the
 * current chapter with no fade, and each OnChapterSelected event starts the new chapter's entry
 * with fadeTimeOnChapterChange. The subscription is removed in OnDestroy.
 */
using UnityEngine;
using Sticky.Utils.Services;
using MazeRunner;
public class StartEnviSystemOnSelectedChapter : MonoBehaviour 
{
	/// <summary>
	/// One entry per chapter, indexed by zero-based chapter index, so chapter 3 uses element 2.
	/// </summary>
	[SerializeField]
	private MazeRuntime.EnvironmentSettings[] chapterEnvironmentSettings;

	[SerializeField]
	private float fadeTimeOnChapterChange = -1.0f;

	private MazeRuntime.EnvironmentSettingsPlayer player;
	private ChapterService chapterService;
	private MazeRuntime.ThemeGraphicService themeGraphicsService;

	protected void Awake()
	{
		chapterService       = ServiceLocator.Instance.Get<ChapterService>();
		themeGraphicsService = ServiceLocator.Instance.Get<MazeRuntime.ThemeGraphicService>();
	
		chapterService.OnChapterSelected += OnChapterChanged;

		themeGraphicsService.StartNewEnvironmentSystem(chapterEnvironmentSettings[chapterService.CurrentChapter.ChapterIndex], 0.0f, false);
	}

	private void OnChapterChanged(ChapterService.Chapter prev, ChapterService.Chapter next)
	{
		themeGraphicsService.StartNewEnvironmentSystem(chapterEnvironmentSettings[chapterService.CurrentChapter.ChapterIndex], fadeTimeOnChapterChange, false);
	}

	protected void OnDestroy()
	{
		chapterService.OnChapterSelected -= OnChapterChanged;
	}
}
