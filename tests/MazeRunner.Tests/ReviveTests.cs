// Death, revive and game over through the game's own classes as the game joins them: the game state runs the
// GameService and the lose actions, the revive screen holds the CountDownRadialTimer, the IncentivisedReviveButtonHandler
// and the PaidReviveButtonHandler's pay button, and the rewarded video plays on the SDK stand-in. Canvases, the screen and
// a one-segment maze with a rock ahead, which the runner dies on, are made here as the editor would make them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MazeMovement;
using MazeRunner.AdActions;
using Player;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Nodes;
using Sticky.Utils.Services;
using Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace MazeRunner.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each fact, so the constructor below runs again before every
    /// test and each test starts on a new locator.
    /// </summary>
    public class ReviveTests : TestScene
    {
        /// <summary>
        /// Installed as the global ServiceLocator.Instance, so services the game classes resolve
        /// and those fetched here through Get are the same objects.
        /// </summary>
        private readonly ServiceLocator locator;
        /// <summary>
        /// Set only by StartRun, so Die and any assertion on game or player need StartRun to have
        /// run first.
        /// </summary>
        private GameService game;
        private PlayerService player;

        public ReviveTests()
        {
            ServiceLocator.Instance = locator = new ServiceLocator();
            // The revive action keeps its layer in a static; a new start of the game finds it empty.
            typeof(StartReviveLayerOnLoseAction).GetField("currentPrefab", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        // A party of one, a maze of one segment, and the game state that runs the game with the given actions.
        private FlowLayerStack StartRun(params Type[] actions)
        {
            Party("thomas");
            // The floor box is centred at z 30 and is 60 deep, so it spans z 0 to 60 under the
            // whole segment. Its top is at y 0.
            var segment = StraightSegment("Segment", 60f);
            Box(segment, "Floor", new Vector3(0f, -0.5f, 30f), new Vector3(10f, 1f, 60f));
            // The rock spans z 11.5 to 12.5 and y 0 to 2, so it stands on the floor in the
            // runner's path.
            Box(segment, "Rock", new Vector3(0f, 1f, 12f), new Vector3(1.5f, 2f, 1f));
            locator.Get<StageSelectorService>().OverrideLevel = new Corridor(segment);
            RunnerPrefab();
            Prefab("Ragdoll");
            Prefab("GameCamera");
            AbilityEffects();

            var stack = Make<FlowLayerStack>();
            // A revived or next runner plays on in a game state entered anew, its actions active again.
            var state = State("Game", actions, typeof(GameService), typeof(Ads.RewardHandler));
            var next = State("Game", actions, typeof(GameService), typeof(Ads.RewardHandler));
            // Each CharacterSelected switches between the two states in either direction, so the
            // game state is left and entered again on every selection.
            Set(stack, "baseLayer", Canvas("Base", new Node[] { state, next }, On<CharacterSelected>(state, next), On<CharacterSelected>(next, state)));
            game = locator.Get<GameService>();
            player = locator.Get<PlayerService>();
            locator.Get<CharacterHealthInstantService>();
            FrameLoop.Run(3);
            // This loop has no frame cap, so a load that never finishes hangs the test instead of
            // failing it. The three frames on either side let the runner spawn and start moving
            // before the stack is returned.
            while (game.IsLoading)
            {
                FrameLoop.Step();
            }
            FrameLoop.Run(3);
            return stack;
        }

        // The revive layer: its screen counts down to ReviveTimeoutEvent and offers the video, and either event closes it.
        private void ReviveLayer()
        {
            var library = new GameObject("UIElements");
            // The library object is inactive, so its button templates are never activeInHierarchy.
            // The searches in the tests that filter on that flag therefore find only the buttons
            // the screen builds.
            library.SetActive(false);
            var button = new GameObject("Button");
            button.transform.SetParent(library.transform);
            button.AddComponent<StickyButton>();
            var cost = new GameObject("Cost");
            cost.transform.SetParent(library.transform);
            cost.AddComponent<CommodityQuantityField>();
            var pay = new GameObject("PayButton");
            pay.transform.SetParent(library.transform);
            var payButton = pay.AddComponent<WalletTransactionButton>();
            Set(payButton, "button", pay.AddComponent<StickyButton>());
            var price = Child<UIElement>(pay, "Cost");
            // The pay template's price field carries the id "Cost", matching the "Cost" template
            // in the library.
            Set(price, "id", "Cost");
            Set(payButton, "commodityQuantityField", price);
            locator.TrySet(new UIElementBuilderService(new[] { button, cost, pay }.Select(p => p.AddComponent<UIElementPrefab>()).ToArray()));

            var screen = Prefab("ReviveScreen");
            screen.AddComponent<CanvasGroup>();
            var timer = Child<CountDownRadialTimer>(screen, "Timer");
            Set(timer, "progressBarFill", Child<Image>(timer, "Fill"));
            Set(timer, "eventOnCountDownComplete", TypeOf<ReviveTimeoutEvent>());
            var video = screen.AddComponent<IncentivisedReviveButtonHandler>();
            var element = Child<UIElement>(screen, "Video");
            // The video element asks for the "Button" template and the pay element below asks for
            // "PayButton". Both are resolved through the UIElementBuilderService set just above.
            Set(element, "id", "Button");
            Set(video, "button", element);
            Set(video, "dimCanvas", Canvas("Dim"));
            var payElement = Child<UIElement>(screen, "Pay");
            Set(payElement, "id", "PayButton");
            Set(screen.AddComponent<PaidReviveButtonHandler>(), "button", payElement);
            // The revive layer closes on either a CharacterSelected or a ReviveTimeoutEvent. While
            // it is open, its Revive state runs a GameOverResolutionService.
            Ship("ReviveLayer", Closing("ReviveLayer", Showing(State("Revive", null, typeof(GalvaVik.GameOverResolutionService)), "ReviveScreen"),
                TypeOf<CharacterSelected>(), TypeOf<ReviveTimeoutEvent>()));
        }

        // The runner runs into the rock.
        private GameObject Die()
        {
            // The runner's GameObject is captured before death so a caller can check that a
            // respawn makes a new one.
            var runner = player.PlayerGameObject;
            var character = player.CurrentCharacter;
            // The loop is capped at 60 frames. If the rock is not reached by then, the assertion
            // below fails instead of looping forever.
            for (int i = 0; i < 60 && character.IsAlive; i++)
            {
                FrameLoop.Step();
            }
            FrameLoop.Run(3);
            Assert.False(character.IsAlive);
            return runner;
        }

        [Fact]
        public void WhenTheReviveCountdownRunsOutTheOfferEndsAndTheRunnerStaysDead()
        {
            var stack = StartRun(typeof(StartReviveLayerOnLoseAction), typeof(RespawnOnCharacterSelectedAction));
            ReviveLayer();
            var heard = new List<object>();
            // The listener is attached to the Base layer's root channel before the death, so every
            // event of the run reaches it.
            stack.Peek().RootCommunicationChannel.SubscribeToAll(heard.Add);

            Die();
            Assert.Equal("ReviveLayer", stack.Peek().name);
            // This relies on the timer's fill being the only active Image in the scene.
            var fill = Object.FindObjectsOfType<Image>().Single(i => i.gameObject.activeInHierarchy);
            // The figures fit a 300-frame count. After 240 frames the fill rounds to 0.8 at one
            // decimal place, and 65 more frames pass the end.
            FrameLoop.Run(4 * 60);
            Assert.Equal("ReviveLayer", stack.Peek().name);
            Assert.Equal(0.8f, fill.fillAmount, 1);

            FrameLoop.Run(60 + 5);
            Assert.Equal("Base", stack.Peek().name);
            Assert.Single(heard.OfType<ReviveTimeoutEvent>());
            Assert.Equal(0, game.Respawns);
            Assert.False(player.IsSpawned);
        }

        [Fact]
        public void ARewardedVideoOnTheReviveScreenOutlastsTheCountdownAndRespawnsTheDeadRunnerAliveWhoseNextDeathEndsInGameOver()
        {
            var stack = StartRun(typeof(CheckAdAvailabilityAction), typeof(StartReviveLayerOnLoseAction), typeof(RespawnOnCharacterSelectedAction));
            ReviveLayer();
            Ship("AdReward", Canvas("AdReward"));
            var dead = Die();

            // This picks the only active, interactable StickyButton that is not a pay button,
            // which is the video button.
            Object.FindObjectsOfType<StickyButton>().Single(b => b.gameObject.activeInHierarchy && b.interactable && b.GetComponent<WalletTransactionButton>() == null).onClick.Invoke();
            FrameLoop.Run(3);
            Assert.Equal("AdReward", stack.Peek().name);
            // This is longer than the 300-frame count, yet the revive layer is still on the stack
            // under Dim and AdReward.
            FrameLoop.Run(6 * 60);
            Assert.Equal(new[] { "Base", "ReviveLayer", "Dim", "AdReward" }, stack.Instances.Select(l => l.name));
            stack.RemoveLayer(stack.Peek()); // the reward screen's button
            FrameLoop.Run(5);

            Assert.Equal("Base", stack.Peek().name);
            Assert.Equal(1, game.Respawns);
            Assert.True(player.IsSpawned);
            Assert.NotSame(dead, player.PlayerGameObject);
            Assert.True(player.CurrentCharacter.IsAlive);
            Assert.Equal(5f, locator.Get<Wallet>().GetCommodityQuantity(Commodities.HardCurrency).Quantity);

            // The closed revive layer stopped its GameOverResolutionService, so the next countdown ends the run.
            var heard = new List<object>();
            // Base is on top again here, so the listener is attached after the revive, ready for
            // the second death.
            stack.Peek().RootCommunicationChannel.SubscribeToAll(heard.Add);
            Die();
            Assert.Equal("ReviveLayer", stack.Peek().name);
            FrameLoop.Run(5 * 60 + 5);
            Assert.Equal("Base", stack.Peek().name);
            Assert.Single(heard.OfType<ReviveTimeoutEvent>());
            Assert.False(player.IsSpawned);
        }

        private static void Pay()
        {
            // The template pay button in the inactive library is excluded by the activeInHierarchy
            // filter. The five frames let the transaction and any layer change settle.
            Click(Object.FindObjectsOfType<WalletTransactionButton>().Single(b => b.gameObject.activeInHierarchy).Button);
            FrameLoop.Run(5);
        }

        [Fact]
        public void PayingGemsOnTheReviveScreenRespawnsTheRunnerAliveAndRaisesTheNextCostWhichTooFewGemsCannotPay()
        {
            var stack = StartRun(typeof(StartReviveLayerOnLoseAction), typeof(RespawnOnCharacterSelectedAction));
            ReviveLayer();
            var wallet = locator.Get<Wallet>();
            // Two gems: the first revive leaves 1, and the raised second cost is then more than 1.
            wallet.SetCommodityQuantity(new CommodityQuantity(Commodities.HardCurrency, 2f));

            Die();
            Pay();
            Assert.Equal("Base", stack.Peek().name);
            Assert.Equal(1, game.Respawns);
            Assert.True(player.CurrentCharacter.IsAlive);
            Assert.Equal(1f, wallet.GetCommodityQuantity(Commodities.HardCurrency).Quantity);

            Die();
            Pay();
            Assert.Equal("ReviveLayer", stack.Peek().name);
            // The payment did not go through: the revive screen is still up and the wallet still
            // holds 1.
            Assert.Equal(1f, wallet.GetCommodityQuantity(Commodities.HardCurrency).Quantity);
            // Without a payment the countdown ends the revive offer, and no second respawn is
            // counted.
            FrameLoop.Run(5 * 60);
            Assert.Equal("Base", stack.Peek().name);
            Assert.Equal(1, game.Respawns);
            Assert.False(player.IsSpawned);
        }

        [Fact]
        public void OneDeathGivesOneLoseThoughTheNextRunnerTakesOverAtOnceAndALayerComesAndGoes()
        {
            // A second character in Slot2 gives a living runner to take over after the first
            // death.
            locator.Get<PartyService>().AddCharacter(Take("brenda"), PartyService.Slots.Slot2);
            var stack = StartRun(typeof(StartGameoverLayerOnLoseAction), typeof(RespawnOnCharacterSelectedAction));
            var heard = new List<object>();
            stack.Peek().RootCommunicationChannel.SubscribeToAll(heard.Add);
            var first = player.CurrentCharacter;

            Die();
            // The pause layer makes Base be left and entered again. The single Lose shows that
            // this re-entry does not raise a second one.
            stack.PushLayer(Canvas("Pause"));
            FrameLoop.Run(3);
            stack.RemoveLayer(stack.Peek());
            FrameLoop.Run(3);

            Assert.Single(heard.OfType<Lose>());
            // The next runner taking over counts as one respawn.
            Assert.Equal(1, game.Respawns);
            Assert.NotSame(first, player.CurrentCharacter);
            Assert.True(player.CurrentCharacter.IsAlive);
        }

        [Fact]
        public void WithNoLivingRunnerLeftTheGameOverLayerEndsTheRun()
        {
            var stack = StartRun(typeof(StartGameoverLayerOnLoseAction), typeof(RespawnOnCharacterSelectedAction));
            // With a party of one, the death leaves no living runner, so after 60 frames the game
            // over layer is on top and nothing respawns.
            Ship("GameOverLayer", Canvas("GameOverLayer"));

            Die();
            FrameLoop.Run(60);
            Assert.Equal("GameOverLayer", stack.Peek().name);
            Assert.Equal(0, game.Respawns);
            Assert.False(player.IsSpawned);
        }
    }
}
