/*
 * Shows all chapters as a snapping horizontal carousel of tiles. Start builds one tile per chapter
 * in AllChapters order, tells the scroller how many tiles there are and jumps to the current
 * chapter. Scrolling changes the current chapter only when the shown chapter is available and
 * unlocked, but it always points the leaderboard override at the shown chapter. Selecting a tile
 * sets the current chapter and dispatches ToGame. A tile's leaderboard action pushes the
 * leaderboard layer and clears the override when that layer closes. The next and previous buttons
 * are hooked only while the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Sticky.Utils;
using Sticky.Utils.Analytics;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using Sticky.Utils.UnityUI;
using MazeRuntime;

namespace MazeRunner
{
	public class ChapterSelectionUI : MonoBehaviour, ICommunicant, ILayerStackInteractor
	{
		[UIElementID]
		[SerializeField]
		private string chapterTilePrefab = "ChapterTile";
		[SerializeField]
		private UIElement nextButton;
		[SerializeField]
		private UIElement prevButton;
		[SerializeField]
		private FlowCanvas leaderboardLayer;
		[SerializeField]
		private Transform chapterTileContainer;

		private FlowLayerStack layerStack;
		private UIElementBuilderService builder;
		private ChapterService chapterService;
		private ScrollRectSnap scroller;
		private List<ChapterTile> spawnedTiles = new List<ChapterTile>();
		private IEventDispatcher events;
		private EnvironmentSettingsPlayer enviSettingsPlayer;
		
		public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
		{
			events = communicationChannel;
		}
		
		public void RegisterFlowLayerStack(FlowLayerStack flowLayerStack)
		{
			layerStack = flowLayerStack;
		}

		protected void Start()
		{
			builder = ServiceLocator.Instance.Get<UIElementBuilderService>();
			chapterService = ServiceLocator.Instance.Get<ChapterService>();
			scroller = GetComponentInChildren<ScrollRectSnap>();
			// Subscribed before the tiles are built and the starting position is set.
			scroller.IndexChangedEvent += OnIndexChanged;
			
			SpawnChapterTiles();
			
			// The index is taken in AllChapters order, which matches tile order because
			// SpawnChapterTiles walks the same sequence.
			scroller.SetTo(chapterService.AllChapters.ToList().IndexOf(chapterService.CurrentChapter));
		}
		
		protected void OnEnable()
		{
			// Paired with OnDisable so that repeated enable cycles never stack duplicate
			// listeners.
			nextButton.Get<StickyButton>().onClick.AddListener(OnNext);
			prevButton.Get<StickyButton>().onClick.AddListener(OnPrev);
		}

		protected void OnDisable()
		{
			nextButton.Get<StickyButton>().onClick.RemoveListener(OnNext);
			prevButton.Get<StickyButton>().onClick.RemoveListener(OnPrev);

			StopCoroutine("DelayedSet");
		}
		
		protected void OnIndexChanged(ScrollRectSnap scrollRectSnap)
		{
			// The scroller index maps straight back to a chapter because tiles were spawned in
			// AllChapters order.
			var chapter = chapterService.AllChapters.ToList()[scrollRectSnap.CurrentIndex];
			if(chapter.available && !chapter.isLocked)
			{
				chapterService.CurrentChapter = chapter;
			}
			
			// Set even for a locked chapter, so the leaderboard always follows the tile on screen.
			LeaderboardScreen.OverrideChapter = chapter;
		}
		
		protected void Update()
		{
			// Example: with 5 tiles, index 4 disables next and index 0 disables previous. Any
			// index in between enables both.
			nextButton.Get<StickyButton>().interactable = scroller.CurrentIndex < scroller.NumberOfElements - 1;
			prevButton.Get<StickyButton>().interactable = scroller.CurrentIndex > 0;
		}

		private void OnNext()
		{
			scroller.SnapTo(scroller.CurrentIndex + 1);
		}
		
		private void OnPrev()
		{
			scroller.SnapTo(scroller.CurrentIndex - 1);
		}

		private void OnTileSelectedEvent(ChapterTile tile)
		{
			chapterService.CurrentChapter = tile.Chapter;
			events.Invoke(new ToGame());
		}
		
		private void OnTileLeaderboardClicked(ChapterTile tile)
		{
			LeaderboardScreen.OverrideChapter = tile.Chapter;
			var layer = layerStack.PushLayer(leaderboardLayer);
			// Removing before adding avoids a second handler if the same layer instance is
			// returned again.
			layer.FlowLayerClosed -= OnLeaderboardLayerClosed;
			layer.FlowLayerClosed += OnLeaderboardLayerClosed;
		}
		
		private void OnLeaderboardLayerClosed(FlowLayer layer)
		{
			layer.FlowLayerClosed -= OnLeaderboardLayerClosed;
			// Clearing the override on close lets the leaderboard return to its default chapter.
			LeaderboardScreen.OverrideChapter = null;
		}
		
		private void SpawnChapterTiles()
		{
			RemoveTiles();
			
			foreach(var chapter in chapterService.AllChapters)
			{
				var tilePrefab = builder.Build(chapterTilePrefab, chapterTileContainer);
				var tile = tilePrefab.Get<ChapterTile>();
				
				tile.SetData(chapter);
				
				tile.SelectEvent += OnTileSelectedEvent;
				tile.ToLeaderboardEvent += OnTileLeaderboardClicked;
				spawnedTiles.Add(tile);
			}
			
			// The count comes from the container's children after building, and the scroller's
			// snapping range relies on it.
			scroller.NumberOfElements = chapterTileContainer.childCount;
		}
		
		private void RemoveTiles()
		{
			foreach(var tile in spawnedTiles)
			{
				tile.SelectEvent -= OnTileSelectedEvent;
			}
			
			// The old tiles are destroyed immediately, so childCount counts only the new tiles.
			chapterTileContainer.DestroyChildrenImmediate();
		}
	}
}
