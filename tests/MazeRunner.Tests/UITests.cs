// UI and audio building blocks, through the game's components that use them: buttons and
// their flow events, world anchors, dimmers, the UI and effect sounds, the chapter list and the loading hints.
using System.Collections.Generic;
using System.Linq;
using GalvaVik;
using Sticky.Utils;
using Sticky.Utils.Config;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using Sticky.Utils.UnityUI;
using Store;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace MazeRunner.Tests
{
    public class UITests : TestScene
    {
        /// <summary>
        /// An audio asset with one clip one second long, looping only when asked.
        /// </summary>
        private static AudioAsset Sound(bool loop = false)
        {
            var asset = ScriptableObject.CreateInstance<AudioAsset>();
            Set(asset, "clips", new List<AudioClip> { new AudioClip { length = 1f } });
            Set(asset, "loop", loop);
            return asset;
        }

        [Fact]
        public void AClickReachesTheButtonsListenersAndItsSenderRaisesTheFlowEventOnTheChannel()
        {
            // The base constructor leaves the locator null. Each test makes its own before any
            // component or service looks one up.
            ServiceLocator.Instance = new ServiceLocator();
            var go = new GameObject("PlayButton");
            // The object stays inactive while the sender's fields are set, so its components see
            // them when it is activated.
            go.SetActive(false);
            var button = go.AddComponent<StickyButton>();
            var sender = go.AddComponent<ButtonEventSender>();
            var eventType = new SerializedType();
            Set(eventType, "typeName", typeof(ToMainMenu).FullName);
            Set(sender, "button", button);
            Set(sender, "eventOnClick", eventType);
            go.SetActive(true);

            var channel = new EventDispatcher("layer");
            // One click reaches three listeners: the button's own subscriber, the ToMainMenu event
            // raised on this channel, and the ButtonPressedEvent on the global events.
            sender.RegisterCommunicationChannel(channel);
            ToMainMenu raised = null;
            channel.Subscribe<ToMainMenu>(e => raised = e);
            StickyButton pressed = null;
            ServiceLocator.Instance.Get<GlobalEvents>().Subscribe<ButtonPressedEvent>(e => pressed = e.button);
            int clicks = 0;
            button.Subscribe(() => clicks++);

            Click(button);
            Assert.Equal(1, clicks);
            Assert.NotNull(raised);
            Assert.Same(button, pressed);
        }

        [Fact]
        public void AButtonSetNotInteractiveIgnoresClicksAndPressesAndClearedPressHandlersAreGone()
        {
            ServiceLocator.Instance = new ServiceLocator();
            var button = Make<StickyButton>();
            int clicks = 0, oldPresses = 0, presses = 0;
            button.Subscribe(() => clicks++);
            button.onPointerPressed += () => oldPresses++;
            // Clearing drops the press handler added before it, so only the one added afterwards
            // counts.
            button.ClearOnPressedData();
            button.onPointerPressed += () => presses++;
            bool announced = false;
            ServiceLocator.Instance.Get<GlobalEvents>().Subscribe<ButtonPressedEvent>(e => announced = true);

            // While not interactive, both a click and a pointer-down are ignored, and no
            // ButtonPressedEvent is raised.
            button.SetInteractive(false);
            Click(button);
            // A PointerEventData with no event system is enough to drive the handler directly.
            ExecuteEvents.Execute(button.gameObject, new PointerEventData(null), ExecuteEvents.pointerDownHandler);
            Assert.Equal(0, clicks + presses);
            Assert.False(announced);

            button.SetInteractive(true);
            ExecuteEvents.Execute(button.gameObject, new PointerEventData(null), ExecuteEvents.pointerDownHandler);
            Assert.Equal(1, presses);
            Assert.Equal(0, oldPresses);
        }

        [Fact]
        public void AWorldAnchorRegistersWhileEnabledAndPlacesThePointSeenThroughIt()
        {
            ServiceLocator.Instance = new ServiceLocator();
            var canvas = Make<Canvas>();
            var go = new GameObject("anchor");
            // The anchor is inactive while its identifier is set. It registers with the service
            // only while enabled.
            go.SetActive(false);
            var anchor = go.AddComponent<UIWorldAnchor>();
            go.transform.SetParent(canvas.transform);
            // Placed at the screen centre on the canvas, so the point seen through it lies
            // straight ahead of the camera.
            go.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            Set(anchor, "identifier", "runner");
            go.SetActive(true);
            var camera = Make<Camera>();
            camera.transform.position = new Vector3(1f, 2f, 3f);

            var service = ServiceLocator.Instance.Get<UIWorldAnchorService>();
            Vector3 position;
            // The camera sits at (1, 2, 3) facing +z. At distance 10 the centre point is at z 3 +
            // 10 = 13 and x stays 1.
            Assert.True(service.TryGetWorldPosition("runner", camera, 10f, out position));
            Assert.Equal(13f, position.z, 3);
            Assert.Equal(1f, position.x, 3);

            // Disabling the anchor unregisters it, so the lookup fails.
            go.SetActive(false);
            Assert.False(service.TryGetWorldPosition("runner", camera, 10f, out position));
        }

        [Fact]
        public void OnlyTheLatestDimmerShowsAndTheOneBelowShowsAgainWhenItGoes()
        {
            ServiceLocator.Instance = new ServiceLocator();
            // The dimmer made last is the only one visible. Deactivating it makes the one below
            // visible again.
            var below = Make<Dimmer>();
            var above = Make<Dimmer>();
            Assert.False(below.IsVisible);
            Assert.True(above.IsVisible);

            above.gameObject.SetActive(false);
            Assert.True(below.IsVisible);
        }

        [Fact]
        public void AUIAudioEventAndASoundEffectPlayOnTheChannelsOfTheAudioService()
        {
            ServiceLocator.Instance = new ServiceLocator();
            var click = Sound();
            var config = new UIAudio.UIAudioConfig();
            Set(config, "type", UIAudioType.ButtonConfirm);
            Set(config, "asset", click);
            var uiPrefab = Prefab("UIAudio");
            // Only ButtonConfirm has a config here, so of the two UI events only that one plays a
            // sound.
            Set(uiPrefab.AddComponent<UIAudio>(), "audioConfigs", new[] { config });
            var reachCamp = Sound();
            var effectsPrefab = Prefab("SoundEffects");
            Set(effectsPrefab.AddComponent<SoundEffectsAudio>(), "reachCampAsset", reachCamp);
            // Built from five prefabs. The sources checked below are children of the UIAudio and
            // SoundEffects clones.
            new AudioService(Prefab("Generic"), uiPrefab, Prefab("Ambient"), Prefab("Music"), effectsPrefab);

            var events = ServiceLocator.Instance.Get<GlobalEvents>();
            events.Invoke(new UIAudioEvent(UIAudioType.ButtonConfirm));
            events.Invoke(new UIAudioEvent(UIAudioType.Error));
            // A won run's end plays the reach-camp sound on the effects clone.
            events.Invoke(new RunnerEndEvent(RunnerEndEvent.Result.WIN));
            var playing = System.Array.FindAll(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying);
            // Exactly two sources play: the confirm click and the reach-camp sound. The Error
            // event plays nothing.
            Assert.Equal(2, playing.Length);
            Assert.Contains(playing, s => s.clip == click.PickClip() && s.transform.parent.name == "UIAudio(Clone)");
            Assert.Contains(playing, s => s.clip == reachCamp.PickClip() && s.transform.parent.name == "SoundEffects(Clone)");
        }

        [Fact]
        public void TheResultScreenCounterClicksUntilTheLongestCounterEnds()
        {
            ServiceLocator.Instance = new ServiceLocator();
            var config = new UIAudio.UIAudioConfig();
            Set(config, "type", UIAudioType.ProgressCounterStart);
            Set(config, "asset", Sound(loop: true));
            var uiAudio = Make<UIAudio>();
            // The configs are set while inactive. On activation UIAudio builds the
            // ResultScreenCounter0 child read below.
            uiAudio.gameObject.SetActive(false);
            Set(uiAudio, "audioConfigs", new[] { config });
            uiAudio.gameObject.SetActive(true);
            var counter = uiAudio.transform.Find("ResultScreenCounter0").GetComponent<AudioSource>();
            var events = ServiceLocator.Instance.Get<GlobalEvents>();

            // Two counters start, of 2 and 0.2 seconds. The looping sound follows the longer one.
            events.Invoke(new UIAudioEvent(UIAudioType.ProgressCounterStart, 2f));
            events.Invoke(new UIAudioEvent(UIAudioType.ProgressCounterStart, 0.2f));
            // After 15 frames of 0.1 s (1.5 s) the 2-second counter is still running. Ten more
            // frames reach 2.5 s and the sound has stopped.
            FrameLoop.Run(15, 0.1f);
            Assert.True(counter.isPlaying);
            FrameLoop.Run(10, 0.1f);
            Assert.False(counter.isPlaying);
        }
    

        [Fact]
        public void ADraggedChapterListSnapsToTheNearestTileWhoseChapterIsSelectedAndPlayed()
        {
            ServiceLocator.Instance = new ServiceLocator();
            var wallet = ServiceLocator.Instance.Get<Wallet>();
            // Unlocks for chapters 2 and 3, so those tiles can be selected and played.
            wallet.AddCommodityQuantity(new CommodityQuantity(new CommodityType("unlock_chapter_2"), 1));
            wallet.AddCommodityQuantity(new CommodityQuantity(new CommodityType("unlock_chapter_3"), 1));
            var database = ScriptableObject.CreateInstance<ChapterDatabase>();
            var thumbnail = Sprite.Create(new Texture2D(4, 2), new Rect(0, 0, 4, 2), Vector2.zero);
            // The database holds one chapter entry with a 4 by 2 thumbnail.
            Set(database, "chapters", new[] { new ChapterDatabase.Chapter { thumbnail = thumbnail, levels = new Object[0] } });
            var chapters = new ChapterService(ServiceLocator.Instance.Get<ConfigDataManager>().GetJSONStringForFileName("Chapters.json"), database, wallet);
            ServiceLocator.Instance.TrySet(chapters);

            var button = Prefab("Button");
            button.AddComponent<StickyButton>();
            var titleBar = Prefab("TitleBar");
            titleBar.AddComponent<UIElementTitleBarSettings>();
            Child<LocalizedText>(titleBar.transform);
            var progress = Prefab("Progress");
            Set(progress.AddComponent<ChapterProgressionBar>(), "progressBars", new UIElement[0]);
            var chapterLock = Prefab("Lock");
            var tile = Prefab("ChapterTile");
            var tileSetting = tile.AddComponent<ChapterTile>();
            Set(tileSetting, "window", Element("TitleBar", tile.transform));
            Set(tileSetting, "progressBar", Element("Progress", tile.transform));
            Set(tileSetting, "runButton", Element("Button", tile.transform));
            Set(tileSetting, "chapterLock", Element("Lock", tile.transform));
            Set(tileSetting, "progressRoot", Child<Transform>(tile.transform).gameObject);
            Set(tileSetting, "comingSoonUI", Child<Transform>(tile.transform).gameObject);
            Set(tileSetting, "tileButton", Child<Button>(tile.transform));
            Set(tileSetting, "leaderboardButton", Child<Button>(tile.transform));
            Set(tileSetting, "image", Child<Image>(tile.transform));
            Set(tileSetting, "imageAspect", Child<AspectRatioFitter>(tile.transform));
            // UIElementPrefab is added after each prefab's own components, and the builder service
            // is given all five.
            foreach (var prefab in new[] { button, titleBar, progress, chapterLock, tile })
                prefab.AddComponent<UIElementPrefab>();
            ServiceLocator.Instance.TrySet(new UIElementBuilderService(new[] { button, titleBar, progress, chapterLock, tile }.Select(p => p.GetComponent<UIElementPrefab>())));

            var root = new GameObject("ChapterSelection");
            root.SetActive(false);
            var selection = root.AddComponent<ChapterSelectionUI>();
            var scroller = Child<ScrollRectSnap>(root.transform);
            var tiles = Child<Transform>(scroller.transform);
            Set(selection, "chapterTileContainer", tiles);
            // Placeholders built from the Button prefab when the selection wakes, as Element does
            // for every id.
            Set(selection, "nextButton", Element("Button", root.transform));
            Set(selection, "prevButton", Element("Button", root.transform));
            root.SetActive(true);
            var channel = new EventDispatcher("layer");
            selection.RegisterCommunicationChannel(channel);
            bool toGame = false;
            channel.Subscribe<ToGame>(e => toGame = true);
            // One frame runs before the drag.
            FrameLoop.Step();

            scroller.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0.4f;
            // Released at 0.4, the list snaps over 30 frames to 0.5, the nearest tile position.
            // The tile there belongs to chapter_2, which becomes current.
            scroller.OnEndDrag(new PointerEventData(null));
            FrameLoop.Run(30);
            Assert.Equal(0.5f, scroller.GetComponent<ScrollRect>().horizontalNormalizedPosition);
            Assert.Equal("chapter_2", chapters.CurrentChapter.identifier);

            // The current chapter is reset to the first, so the click below is what selects
            // chapter_2 again.
            chapters.CurrentChapter = chapters.GetChapter(0);
            // Clicking the second tile's button selects its chapter and raises ToGame on the
            // channel.
            Click(tiles.GetChild(1).GetComponent<UIElementPrefab>().Get<ChapterTile>().GetComponentInChildren<StickyButton>());
            Assert.Equal("chapter_2", chapters.CurrentChapter.identifier);
            Assert.True(toGame);
        }

        [Fact]
        public void TheHintCarouselShowsAShippedHintAndAnotherOneFiveSecondsLater()
        {
            ServiceLocator.Instance = new ServiceLocator();
            // The hint prefab sits on the inactive shelf, so only the carousel's clones wake.
            var hint = Child<LocalizedText>(Shelf, "Hint");
            hint.gameObject.AddComponent<UIElementTransformSetting>();
            hint.gameObject.AddComponent<UIElementTextAlignmentSetting>();
            ServiceLocator.Instance.TrySet(new UIElementBuilderService(new[] { hint.gameObject.AddComponent<UIElementPrefab>() }));
            var go = new GameObject("Hints");
            go.SetActive(false);
            var carousel = go.AddComponent<HintCarousel>();
            // The carousel builds its text from the prefab of this id, filled with a shipped hint
            // whose text starts with "Swipe ".
            Set(carousel, "hintElement", "Hint");
            go.SetActive(true);
            FrameLoop.Run(20);
            var first = carousel.GetComponentInChildren<LocalizedText>().text;
            Assert.StartsWith("Swipe ", first);

            // One frame of 5 seconds passes the interval. The frames after it let the next hint be
            // built.
            FrameLoop.Run(1, 5f);
            FrameLoop.Run(30);
            // A single text remains, so the earlier hint was replaced rather than kept. Its text
            // differs from the first.
            var second = Assert.Single(carousel.GetComponentsInChildren<LocalizedText>()).text;
            Assert.StartsWith("Swipe ", second);
            Assert.NotEqual(first, second);
        }
    }
}
