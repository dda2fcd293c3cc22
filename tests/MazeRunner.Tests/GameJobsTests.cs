// The game's side jobs through the game's own classes: the device quality helpers, the back button, quit
// and error popups, the tutorial and its conditions, and sharing the squad screenshot. Screens are flow canvases
// built here the way the node editor saves them, and their prefabs are shipped to Resources as the editor would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GalvaVik;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;
using Object = UnityEngine.Object;

namespace MazeRunner.Tests
{
    /// <summary>
    /// Each test gets a fresh ServiceLocator. SystemInfo, QualitySettings, screen size, input keys
    /// and log handlers are process-wide, so tests that change them put them back in finally
    /// blocks.
    /// </summary>
    public class GameJobsTests : TestScene
    {
        public GameJobsTests()
        {
            ServiceLocator.Instance = new ServiceLocator();
        }

        [Fact]
        public void ALowEndDeviceGetsTheLowestQualityThirtyFramesAndAReducedResolution()
        {
            // Saves the device values so the finally block can restore them; 2 cores and 2048 MB
            // make the helpers treat this run as a low-end device.
            int cores = SystemInfo.processorCount, memory = SystemInfo.systemMemorySize;
            try
            {
                SystemInfo.processorCount = 2;
                SystemInfo.systemMemorySize = 2048;
                var scene = new GameObject("Scene");
                var crate = new GameObject("crate");
                crate.AddComponent<Rigidbody>();
                crate.transform.SetParent(scene.transform);
                var wall = new GameObject("wall");
                wall.transform.SetParent(scene.transform);
                // DestroyObjectsOnLowEnd is added after the children are in place; the asserts
                // show it removes the child with a Rigidbody and keeps the plain one.
                scene.AddComponent<DestroyObjectsOnLowEnd>();

                // Activate sets quality, frame rate and resolution; the Step lets the end-of-frame
                // destroy of the crate take effect before the checks.
                new ApplyQualitySettings().Activate();
                FrameLoop.Step();

                Assert.Equal(0, QualitySettings.GetQualityLevel());
                Assert.Equal(30, Application.targetFrameRate);
                // 1080x1920 over the 480x800 target is 2.25, which the helper caps at 1.7.
                Assert.Equal(635, ScreenSize.CurrentWidth);
                Assert.Equal(1129, ScreenSize.CurrentHeight);
                // Rounding down, 1080 / 1.7 = 635.3 and 1920 / 1.7 = 1129.4, which gives 635x1129.
                // A second Activate must keep that size rather than divide again, which would give
                // about 373x664.
                new ApplyQualitySettings().Activate();
                Assert.Equal(635, ScreenSize.CurrentWidth);
                Assert.Equal(1129, ScreenSize.CurrentHeight);
                Assert.True(crate == null);
                Assert.True(wall != null);
            }
            finally
            {
                // Restores every changed global so later tests see the normal device, 1080x1920,
                // quality level 0 and the default frame rate of -1.
                SystemInfo.processorCount = cores;
                SystemInfo.systemMemorySize = memory;
                ScreenSize.SetResolution(1080, 1920);
                QualitySettings.SetQualityLevel(0);
                Application.targetFrameRate = -1;
            }
        }

        [Fact]
        public void BackOnTheMainMenuOpensTheQuitPopupWhoseQuitClosesEveryLayerAndEndsTheGame()
        {
            // The quit popup prefab gets its QuitScreen wired to Stay and Quit buttons through
            // private fields, as the editor would serialize them.
            var quitPopup = Prefab("QuitPopup");
            var quitScreen = quitPopup.AddComponent<QuitScreen>();
            Set(quitScreen, "leftButton", Child<Button>(quitPopup, "Stay"));
            Set(quitScreen, "rightButton", Child<Button>(quitPopup, "Quit"));
            // The main menu's back handler is set to push the QuitLayer canvas as a popup layer
            // when back is pressed.
            var back = Prefab("MainMenu").AddComponent<AndroidBackButtonNavigation>();
            Set(back, "behaviour", AndroidBackButtonNavigation.Behaviour.PopupLayer);
            Set(back, "popupLayer", Closing("QuitLayer", Showing(State("AreYouSure"), "QuitPopup"), TypeOf<Quit>()));
            var stack = Stack(Closing("Base", Showing(State("MainMenu"), "MainMenu"), TypeOf<Quit>()));

            try
            {
                // Escape is held for exactly one frame and released in finally, so a failing step
                // cannot leave the key down for other tests.
                Input.SetKey(KeyCode.Escape, true);
                FrameLoop.Step();
            }
            finally
            {
                Input.SetKey(KeyCode.Escape, false);
            }
            FrameLoop.Run(3);
            Assert.Equal("QuitLayer", stack.Peek().name);
            // Opening the popup alone must not end the game.
            Assert.False(FrameLoop.QuitRequested);

            // Both the prefab kept for loading and the shown copy carry a QuitScreen; only the
            // copy in the active hierarchy is on screen.
            var shown = Object.FindObjectsOfType<QuitScreen>().Single(s => s.gameObject.activeInHierarchy);
            shown.transform.Find("Quit").GetComponent<Button>().onClick.Invoke();
            FrameLoop.Run(5);

            // After Quit, the stack has no layer left and the frame loop has recorded the quit
            // request.
            Assert.False(stack.HasInstances);
            Assert.True(FrameLoop.QuitRequested);
        }

        [Fact]
        public void AnErrorPopupPlaysTheErrorSoundAndItsOkayGoesBackToTheScreenBelow()
        {
            var sounds = new List<UIAudioType>();
            // Records every UI sound event published on the global events, so the test can check
            // that the error screen played exactly one Error sound.
            ServiceLocator.Instance.Get<GlobalEvents>().Subscribe<UIAudioEvent>(e => sounds.Add(e.UIAudioType));
            Prefab("NoInternet").AddComponent<ErrorNoInternetScreen>();
            var stack = Stack(Closing("Base", State("MainMenu"), TypeOf<Quit>()));
            var baseLayer = stack.Peek();

            // The error layer closes on Close, which brings back the base layer without quitting.
            var error = stack.PushLayer(Closing("ErrorLayer", Showing(State("NoInternet"), "NoInternet"), TypeOf<Close>()));
            FrameLoop.Run(3);
            Assert.Equal(new[] { UIAudioType.Error }, sounds);

            error.RootCommunicationChannel.Invoke(new Close());
            FrameLoop.Run(5);
            Assert.Same(baseLayer, stack.Peek());
            Assert.False(FrameLoop.QuitRequested);
        }
        // The help screen as the editor makes it: each hint group shows its objects once all of its conditions hold.
        private static GameObject[] HelpScreen(params string[][] conditionsPerHint)
        {
            var screen = new GameObject("HelpScreen");
            // The screen stays inactive while its groups are filled in, so the component's
            // enable-time work only runs once objectsToEnable is set at the end.
            screen.SetActive(false);
            var show = screen.AddComponent<TutorialShowObjects>();
            // ObjectGroup is a non-public nested type, so both the group objects and their typed
            // array are made through reflection.
            var groupType = typeof(TutorialShowObjects).GetNestedType("ObjectGroup", BindingFlags.NonPublic);
            var groups = Array.CreateInstance(groupType, conditionsPerHint.Length);
            var hints = new GameObject[conditionsPerHint.Length];
            for (int i = 0; i < hints.Length; i++)
            {
                hints[i] = new GameObject("hint" + i);
                hints[i].transform.SetParent(screen.transform);
                new GameObject("arrow").transform.SetParent(hints[i].transform);
                var group = Activator.CreateInstance(groupType, true);
                Set(group, "ObjectsToEnable", new[] { hints[i] });
                // Each condition name gets the namespace and the word Tutorial put in front,
                // forming a full type name string.
                Set(group, "Conditions", conditionsPerHint[i].Select(c => "GalvaVik.Tutorial" + c).ToArray());
                groups.SetValue(group, i);
            }
            Set(show, "objectsToEnable", groups);
            screen.SetActive(true);
            return hints;
        }

        [Fact]
        public void HelpHintsShowOnTheFirstVisitOneAfterTheOtherAndOnlyTheLaterHintOnTheNextVisit()
        {
            string[][] conditions = { new[] { "ConditionScreenActivateCountOnce" }, new[] { "PreviousConditionMet" }, new[] { "NotFirstTimeVisible" } };
            var hints = HelpScreen(conditions);
            // On the first visit only the once-per-activation hint shows; the second waits on the
            // first, and the third is for later visits.
            FrameLoop.Step();
            Assert.Equal(new[] { true, false, false }, hints.Select(h => h.activeSelf));

            // Per the assert, hiding the first hint meets the condition the second one waits on,
            // so the next step shows the second.
            hints[0].SetActive(false);
            FrameLoop.Step();
            Assert.True(hints[1].activeSelf);

            // The screen is destroyed, and a step lets that take effect before the second screen
            // is built. What the rebuilt screen shows depends on the earlier visit, so only the
            // not-first-time hint appears.
            Object.Destroy(hints[0].transform.parent.gameObject);
            FrameLoop.Step();
            hints = HelpScreen(conditions);
            FrameLoop.Step();
            Assert.Equal(new[] { false, false, true }, hints.Select(h => h.activeSelf));
        }

        [Fact]
        public void AHelpPopupOpensOnceAndItsStepIsDoneWhenItCloses()
        {
            var stack = Stack(Closing("Base", State("MainMenu"), TypeOf<Quit>()));
            // The help canvas is shipped to Resources under MainMenuHelp, the name the pushed
            // layer turns out to have.
            Ship("MainMenuHelp", Closing("MainMenuHelp", State("Help"), TypeOf<Close>()));
            var tutorial = ServiceLocator.Instance.Get<TutorialStateService>();
            var popups = ServiceLocator.Instance.Get<StartTutorialPopupService>();
            // Registers the stack that the popup service pushes its popups onto.
            popups.RegisterFlowLayerStack(stack);

            Assert.True(popups.AttemptTriggerPopup(TutorialStateService.TutorialState.MainMenuHelpPopup));
            FrameLoop.Run(3);
            var help = stack.Peek();
            Assert.Equal("MainMenuHelp", help.name);
            Assert.True(tutorial.IsActive(TutorialStateService.TutorialState.MainMenuHelpPopup));
            // While the step is active, a second attempt returns false and pushes nothing.
            Assert.False(popups.AttemptTriggerPopup(TutorialStateService.TutorialState.MainMenuHelpPopup));

            help.RootCommunicationChannel.Invoke(new Close());
            FrameLoop.Run(5);
            Assert.Equal("Base", stack.Peek().name);
            // Closing the popup marks the step complete; after that, neither this step nor the
            // Introduction step triggers.
            Assert.True(tutorial.IsComplete(TutorialStateService.TutorialState.MainMenuHelpPopup));
            Assert.False(popups.AttemptTriggerPopup(TutorialStateService.TutorialState.MainMenuHelpPopup));
            Assert.False(popups.AttemptTriggerPopup(TutorialStateService.TutorialState.Introduction));
        }
        /// <summary>
        /// Creates an instance of a non-public nested type and sets its private fields from name
        /// and value pairs. The arguments must alternate a string name and a value; an odd count
        /// runs past the end of the array.
        /// </summary>
        private static object Entry(Type owner, string nested, params object[] fieldsAndValues)
        {
            var entry = Activator.CreateInstance(owner.GetNestedType(nested, BindingFlags.NonPublic), true);
            for (int i = 0; i < fieldsAndValues.Length; i += 2)
            {
                Set(entry, (string)fieldsAndValues[i], fieldsAndValues[i + 1]);
            }
            return entry;
        }

        /// <summary>
        /// Copies the boxed entries into an array typed as the nested type, which a serialized
        /// field of that array type needs; Array.Copy fails if an entry has another type.
        /// </summary>
        private static Array Entries(Type owner, string nested, params object[] entries)
        {
            var array = Array.CreateInstance(owner.GetNestedType(nested, BindingFlags.NonPublic), entries.Length);
            Array.Copy(entries, array, entries.Length);
            return array;
        }

        // The camp of the first chapter as the editor ships it: a camera on a camera layer with a view per spot,
        // a place for each party slot and a spot where the squad screenshot is taken.
        private void ShipCamp()
        {
            var prefab = Prefab("Camp");
            var site = prefab.AddComponent<CampSite>();
            var camera = Child<Camera>(prefab, "Camera");
            camera.gameObject.AddComponent<CameraLayer>();
            var fire = Child<StaticCameraBehaviour>(prefab, "FireView");
            var squad = Child<StaticCameraBehaviour>(prefab, "SquadView");
            // This position is what the camp test expects the camera to reach after switching to
            // the runner selection spot.
            squad.transform.position = new Vector3(4f, 2f, -6f);
            // Each subscene is paired with its camera behaviour and a 1 s crossfade;
            // camerBehaviour is the field's actual name.
            Set(site, "subsceneCameras", Entries(typeof(CampSite), "SubsceneCamera",
                Entry(typeof(CampSite), "SubsceneCamera", "scene", CampSite.Subscene.CampFire, "camerBehaviour", fire, "crossfadeDuration", 1f),
                Entry(typeof(CampSite), "SubsceneCamera", "scene", CampSite.Subscene.RunnerSelection, "camerBehaviour", squad, "crossfadeDuration", 1f)));
            var places = new List<CampSiteCharacterDisplay>();
            // Adds one display per Slots value, named after the slot, so the site has as many
            // places as the enum has slots.
            foreach (PartyService.Slots slot in Enum.GetValues(typeof(PartyService.Slots)))
            {
                var place = Child<CampSiteCharacterDisplay>(prefab, slot.ToString());
                Set(place, "slot", slot);
                places.Add(place);
            }
            Set(site, "characterDisplays", places);
            Set(site, "characterScreenshotLocation", Child<Transform>(prefab, "Photo"));
            // The library's only chapter entry lists the Camp prefab, and the library itself is
            // shipped under CampSiteLibrary.
            var library = ScriptableObject.CreateInstance<CampSiteLibrary>();
            Set(library, "campGraphics", Entries(typeof(CampSiteLibrary), "ChapterCamps", Entry(typeof(CampSiteLibrary), "ChapterCamps", "prefabs", new[] { "Camp" })));
            Ship("CampSiteLibrary", library);
        }

        private static void BuyRunnerIntoSlot(string runner, PartyService.Slots slot)
        {
            // Tops up the wallet with 250 hard currency first so the purchase can go through; the
            // purchase callback then puts the bought character in the given slot.
            var wallet = ServiceLocator.Instance.Get<Store.Wallet>();
            wallet.AddCommodityQuantity(new Store.CommodityQuantity(Store.Commodities.HardCurrency, 250f));
            wallet.AttemptBuyNewInstance(ServiceLocator.Instance.Get<Store.Catalog>().FindTransactionByIdentfier(runner),
                (bought, transaction, result) => ServiceLocator.Instance.Get<PartyService>().AddCharacter((Store.CommodityInstance)bought, slot));
        }

        [Fact]
        public void TheCampSeatsTheSquadAtTheirPlacesAndTurnsTheCameraToTheChosenSpot()
        {
            ShipCamp();
            // Fetching this service sets up the default wallet contents, which per the next assert
            // leaves a runner in party slot 0.
            ServiceLocator.Instance.Get<AssignDefaultWalletContentService>();
            var party = ServiceLocator.Instance.Get<PartyService>();
            var camp = ServiceLocator.Instance.Get<CampSiteService>();

            camp.Start();
            var site = camp.CurrentCampSite;
            var places = site.CharacterDisplays;
            Assert.NotNull(party[0]);
            // Only slot 0 is filled at start, so the other two places show no character.
            Assert.Equal(new[] { party[0], null, null }, places.Select(p => p.CurrentCharacter));

            BuyRunnerIntoSlot("brenda", PartyService.Slots.Slot2);
            // Buying into Slot2 fills party index 1, and its place updates without another Start.
            Assert.Equal(new[] { party[0], party[1], null }, places.Select(p => p.CurrentCharacter));
            Assert.Equal("brenda", party[1].CharacterIdentifier.Identifier);

            // Switches the camp camera to the runner selection view. 70 frames are about 1.17 s,
            // past the 1 s crossfade, so the camera ends at the squad view's position.
            new FocusOnRunnerSelectionAction().Activate();
            FrameLoop.Run(70);
            var view = site.GetComponentInChildren<CameraLayer>().GetPositionAndOrientation(new CameraBehaviour.CameraPositioning());
            Assert.Equal(new Vector3(4f, 2f, -6f), view.position);

            camp.Stop();
            // Stop destroys the site; the step lets the destroy take effect before the checks.
            FrameLoop.Step();
            Assert.True(site == null);
            Assert.Null(camp.CurrentCampSite);
        }
        [Fact]
        public void SharingTheSquadSavesTheirPhotoAsAJpegAndAsksAndroidToShareIt()
        {
            ShipCamp();
            ServiceLocator.Instance.Get<AssignDefaultWalletContentService>();
            var camp = ServiceLocator.Instance.Get<CampSiteService>();
            camp.Start();
            var photo = Prefab("SquadPhoto");
            var taker = photo.AddComponent<SquadScreenshotTaker>();
            Set(taker, "usedCamera", Child<Camera>(photo, "SquadCamera"));
            Set(taker, "uiCamera", Child<Camera>(photo, "UICamera"));
            Set(taker, "texturetoSet", Child<RawImage>(photo, "Squad"));
            Set(taker, "uiRoot", Child<Transform>(photo, "UI").gameObject);
            Set(taker, "hashtag", Child<LocalizedText>(photo, "Hashtag"));
            Set(taker, "onePlayerPose", new[] { "pose" });
            var button = Prefab("ShareButton");
            var share = button.AddComponent<ShareButtonHandler>();
            Set(share, "button", button.AddComponent<Button>());
            Set(share, "screenshotTakerPrefab", photo);
            Set(share, "dimCanvas", Closing("Dim", State("Dim"), TypeOf<Close>()));
            var stack = Stack(Closing("Base", Showing(State("CampFire"), "ShareButton"), TypeOf<Quit>()));
            // Any leftover file is deleted first, so only a file written during this run can pass
            // the checks.
            string saved = Path.Combine(Application.temporaryCachePath, "GalvaVikRunner.jpg");
            File.Delete(saved);
            var log = new List<string>();
            // Collects log lines so the test can check that starting the Android activity was
            // logged. The handler is removed in finally together with the resolution reset.
            Application.LogCallback record = (text, trace, type) => log.Add(text);
            Application.logMessageReceived += record;
            Screen.SetResolution(90, 160, true);
            try
            {
                // The share button is the only active Button; clicking it pushes the Dim layer at
                // once.
                Object.FindObjectsOfType<Button>().Single(b => b.gameObject.activeInHierarchy).onClick.Invoke();
                FrameLoop.Step();
                Assert.Equal("Dim", stack.Peek().name);
                // Over these frames, the photo is taken and saved, the dim layer closes and the
                // chooser is started.
                FrameLoop.Run(10);
            }
            finally
            {
                Application.logMessageReceived -= record;
                Screen.SetResolution(1080, 1920, true);
            }

            Assert.Equal("Base", stack.Peek().name);
            // The first character display is active again after the photo.
            Assert.True(camp.CurrentCampSite.CharacterDisplays[0].gameObject.activeSelf);
            byte[] jpeg = File.ReadAllBytes(saved);
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2));
            // The share is a chooser intent wrapping a SEND intent, with the JPEG type and the
            // saved file as a file URI stream.
            var chooser = AndroidJavaObject.StartedActivity;
            Assert.Equal("android.intent.action.CHOOSER", chooser.Action);
            var intent = (AndroidJavaObject)chooser.Extras["android.intent.extra.INTENT"];
            Assert.Equal("android.intent.action.SEND", intent.Action);
            Assert.Equal("image/jpeg", intent.Type);
            Assert.Equal("file://" + saved, intent.Extras["android.intent.extra.STREAM"].ToString());
            Assert.Contains(log, l => l.StartsWith("[AndroidJavaObject] startActivity: "));
        }
    }
}
