// UI and audio building blocks, through the first-commit components that use them: buttons and
// their flow events, world anchors, dimmers and the UI sounds.
using System.Collections.Generic;
using GalvaVik;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace MazeRunner.Tests
{
    public class UITests : TestScene
    {
        // A prefab as the game keeps one: a tree outside the running scene, so that only its clones wake.
        private static GameObject Prefab(string name)
        {
            var shelf = new GameObject("prefabs");
            shelf.SetActive(false);
            var prefab = new GameObject(name);
            prefab.transform.SetParent(shelf.transform);
            return prefab;
        }

        private static void Click(Component target)
        {
            ExecuteEvents.Execute(target.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }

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
            ServiceLocator.Instance = new ServiceLocator();
            var go = new GameObject("PlayButton");
            go.SetActive(false);
            var button = go.AddComponent<StickyButton>();
            var sender = go.AddComponent<ButtonEventSender>();
            var eventType = new SerializedType();
            Set(eventType, "typeName", typeof(ToMainMenu).FullName);
            Set(sender, "button", button);
            Set(sender, "eventOnClick", eventType);
            go.SetActive(true);

            var channel = new EventDispatcher("layer");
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
            button.ClearOnPressedData();
            button.onPointerPressed += () => presses++;
            bool announced = false;
            ServiceLocator.Instance.Get<GlobalEvents>().Subscribe<ButtonPressedEvent>(e => announced = true);

            button.SetInteractive(false);
            Click(button);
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
            go.SetActive(false);
            var anchor = go.AddComponent<UIWorldAnchor>();
            go.transform.SetParent(canvas.transform);
            go.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            Set(anchor, "identifier", "runner");
            go.SetActive(true);
            var camera = Make<Camera>();
            camera.transform.position = new Vector3(1f, 2f, 3f);

            var service = ServiceLocator.Instance.Get<UIWorldAnchorService>();
            Vector3 position;
            Assert.True(service.TryGetWorldPosition("runner", camera, 10f, out position));
            Assert.Equal(13f, position.z, 3);
            Assert.Equal(1f, position.x, 3);

            go.SetActive(false);
            Assert.False(service.TryGetWorldPosition("runner", camera, 10f, out position));
        }

        [Fact]
        public void OnlyTheLatestDimmerShowsAndTheOneBelowShowsAgainWhenItGoes()
        {
            ServiceLocator.Instance = new ServiceLocator();
            var below = Make<Dimmer>();
            var above = Make<Dimmer>();
            Assert.False(below.IsVisible);
            Assert.True(above.IsVisible);

            above.gameObject.SetActive(false);
            Assert.True(below.IsVisible);
        }

        [Fact]
        public void AUIAudioEventPlaysOnTheUIChannelsOfTheAudioService()
        {
            ServiceLocator.Instance = new ServiceLocator();
            var click = Sound();
            var config = new UIAudio.UIAudioConfig();
            Set(config, "type", UIAudioType.ButtonConfirm);
            Set(config, "asset", click);
            var uiPrefab = Prefab("UIAudio");
            Set(uiPrefab.AddComponent<UIAudio>(), "audioConfigs", new[] { config });
            new AudioService(Prefab("Generic"), uiPrefab, Prefab("Ambient"), Prefab("Music"), Prefab("SoundEffects"));

            var events = ServiceLocator.Instance.Get<GlobalEvents>();
            events.Invoke(new UIAudioEvent(UIAudioType.ButtonConfirm));
            events.Invoke(new UIAudioEvent(UIAudioType.Error));
            var playing = System.Array.FindAll(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying);
            Assert.Single(playing);
            Assert.Same(click.PickClip(), playing[0].clip);
        }

        [Fact]
        public void TheResultScreenCounterClicksUntilTheLongestCounterEnds()
        {
            ServiceLocator.Instance = new ServiceLocator();
            var config = new UIAudio.UIAudioConfig();
            Set(config, "type", UIAudioType.ProgressCounterStart);
            Set(config, "asset", Sound(loop: true));
            var uiAudio = Make<UIAudio>();
            uiAudio.gameObject.SetActive(false);
            Set(uiAudio, "audioConfigs", new[] { config });
            uiAudio.gameObject.SetActive(true);
            var counter = uiAudio.transform.Find("ResultScreenCounter0").GetComponent<AudioSource>();
            var events = ServiceLocator.Instance.Get<GlobalEvents>();

            events.Invoke(new UIAudioEvent(UIAudioType.ProgressCounterStart, 2f));
            events.Invoke(new UIAudioEvent(UIAudioType.ProgressCounterStart, 0.2f));
            FrameLoop.Run(15, 0.1f);
            Assert.True(counter.isPlaying);
            FrameLoop.Run(10, 0.1f);
            Assert.False(counter.isPlaying);
        }
    }
}
