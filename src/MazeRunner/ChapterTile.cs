using System;
using Sticky.Utils;
using Sticky.Utils.Localization;
using Sticky.Utils.Services;
using Sticky.Utils.PELSARA;
using Sticky.Utils.Users;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
	/// <summary>
	/// This class represents a chapter tile. Not to be confused with the chapter menu tile.
	/// </summary>
	public class ChapterTile : MonoBehaviour, IUIElementSetting, IUIElementSetting<ChapterService.Chapter>
	{
		#region Data
		/// <summary>
		/// Called when this tile has been selected for play.
		/// </summary>
		public event Action<ChapterTile> SelectEvent;

		/// <summary>
		/// Called when the leaderboard button is clicked.
		/// </summary>
		public event Action<ChapterTile> ToLeaderboardEvent;

		private const string LOCALIZATION_SHEET = "chapters";

		[SerializeField] private UIElement window = null;
		[SerializeField] private UIElement progressBar = null;
		[SerializeField] private UIElement runButton = null;
		[SerializeField] private UIElement chapterLock = null;
		[SerializeField] private GameObject progressRoot = null;	// Contains the progress bar, locked icon, and play button.
		[SerializeField] private Button tileButton = null;
		[SerializeField] private Button leaderboardButton = null;
		[SerializeField] private Image image = null;
		[SerializeField] private AspectRatioFitter imageAspect = null;
		[SerializeField] private GameObject comingSoonUI = null;
		[SerializeField] private string id = "chapter_tile";

		/// <summary>
		/// Gets the id of this tile.
		/// </summary>
		/// <value>The identifier.</value>
		public string Id  { get { return this.id; } }

		/// <summary>
		/// Gets the chapter assigned to this tile during the last SetData call.
		/// </summary>
		public ChapterService.Chapter Chapter { get; private set; }
		#endregion

		#region Functionality
		/// <summary>
		/// Sets the data for this tile.
		/// </summary>
		/// <param name="chapter">Chapter.</param>
		public void SetData(ChapterService.Chapter chapter)
		{
			this.Chapter = chapter;

			StringItem title = new LocalizedStringItem(LOCALIZATION_SHEET, chapter.titleLocalizationKey);
			this.window.Get<UIElementTitleBarSettings>().SetText(title);
		
			this.progressBar.Get<ChapterProgressionBar>().SetData(chapter);

			Sprite sprite = chapter.Thumbnail;
			this.image.sprite = sprite;
			this.imageAspect.aspectRatio = sprite.rect.Aspect();

			this.SetAvailability(chapter);
		}

		/// <summary>
		/// Raises the enable event.
		/// </summary>
		protected void OnEnable()
		{
			this.runButton.Get<StickyButton>().onClick.AddListener(this.OnRunButtonClicked);
			this.tileButton.onClick.AddListener(this.OnRunButtonClicked);
			this.leaderboardButton.onClick.AddListener(this.OnLeaderboardButtonClicked);
		}

		/// <summary>
		/// Raises the disable event.
		/// </summary>
		protected void OnDisable()
		{
			this.runButton.Get<StickyButton>().onClick.RemoveListener(this.OnRunButtonClicked);
			this.tileButton.onClick.RemoveListener(this.OnRunButtonClicked);
			this.leaderboardButton.onClick.RemoveListener(this.OnLeaderboardButtonClicked);
		}

		private void SetAvailability(ChapterService.Chapter chapter)
		{

			PELSARALoginService loginService = ServiceLocator.Instance.Get<PELSARALoginService>();

			bool isLocked = !chapter.isLocked;  // use inverse to make code read cleaner. 
			bool isAvailable = chapter.available;

			this.progressRoot.gameObject.SetActive(isLocked && isAvailable);
			this.runButton.gameObject.SetActive(isLocked && isAvailable);
			this.tileButton.gameObject.SetActive(isLocked && isAvailable);
			this.leaderboardButton.gameObject.SetActive(this.leaderboardButton.gameObject.activeSelf && isLocked && isAvailable && loginService.IsAvailable);
			this.chapterLock.gameObject.SetActive(!isLocked && isAvailable);

			this.comingSoonUI.SetActive(!isAvailable);

			if (!isLocked)
			{
				// set lock description
				LocalizedText lockText = this.chapterLock.Get<UIElementTextSetting>().GetComponent<LocalizedText>();
				lockText.SetVariable("stage", new UnlocalizedStringItem(chapter.LockedByStage.ToString()));
				lockText.SetVariable("chapter", new UnlocalizedStringItem(chapter.LockedByChapter.ToString()));
			}
		}

		private void OnRunButtonClicked()
		{
			if (this.SelectEvent != null)
			{
				this.SelectEvent(this);
			}
		}

		private void OnLeaderboardButtonClicked()
		{
			if (this.ToLeaderboardEvent != null)
			{
				this.ToLeaderboardEvent(this);
			}
		}
		#endregion
	}
}
