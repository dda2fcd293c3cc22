/*
 * Writes the current chapter number from ChapterService into the sibling LocalizedText's
 * replacementKey variable. Awake is the only place this happens, so later chapter changes are not
 * shown.
 */
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Localization;
using Sticky.Utils.Services;

namespace MazeRunner
{
	[RequireComponent(typeof(LocalizedText))]
	public class CurrentChapterText : MonoBehaviour
	{
		private LocalizedText textField;
		[SerializeField] private string replacementKey = "value";

		private int chapter
		{
			get
			{
				ChapterService chapterService = ServiceLocator.Instance.Get<ChapterService>();
				return chapterService.CurrentChapter.ChapterNumber;
			}
		}
		
		protected void Awake()
		{
			textField = GetComponent<LocalizedText>();
			textField.SetVariable(replacementKey, new UnlocalizedStringItem(chapter.ToString(), Sticky.Utils.StringItem.Effect.NoEffect));
		}
	}
}
