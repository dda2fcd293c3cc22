/*
 * Fills the window's "text" element with the localized title of a chapter, taken from the chapters
 * sheet. The leaderboard screen's static OverrideChapter, when set, wins over the chapter
 * service's current chapter.
 */
using UnityEngine;
using Sticky.Utils.Services;

namespace MazeRunner
{
    public class ErrorNotImplementedChapter : MonoBehaviour
    {
        private const string LOCALIZATION_SHEET = "chapters";

        [SerializeField] private UIElement window;

        private Sticky.Utils.Localization.LocalizedStringItem title;

        protected void Start()
        {
            ChapterService chapters = ServiceLocator.Instance.Get<ChapterService>();
            ChapterService.Chapter currentChapter =
                LeaderboardScreen.OverrideChapter ?? chapters.CurrentChapter;

            // NoEffect leaves the title's casing as localized.
            title = new Sticky.Utils.Localization.LocalizedStringItem(
                LOCALIZATION_SHEET, currentChapter.titleLocalizationKey,
                Sticky.Utils.StringItem.Effect.NoEffect);

            UIElementTextSetting text = window.Get<UIElementTextSetting>("text");
            text.SetData(title);
        }
    }
}
