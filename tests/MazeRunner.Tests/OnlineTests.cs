// Outside services as the game joins them: sign-in through Facebook and the backend stand-in
// (stubs/Server, started here on a free port), the session across starts, rename, the leaderboard,
// the tournament panel, rewarded videos, interstitials, the banner, the offer wall, the trailer reward, the support link and
// page, rate-the-app and run tracking, on the SDK stand-ins.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Ads;
using Facebook.Unity;
using GalvaVik;
using MazeRunner.AdActions;
using MazeRunner.ResultScreen;
using MazeRunner.Server;
using Sticky.GameServices;
using Sticky.Utils;
using Sticky.Utils.Data;
using Sticky.Utils.Flow;
using Sticky.Utils.Nodes;
using Sticky.Utils.PELSARA;
using Sticky.Utils.Score;
using Sticky.Utils.Server;
using Sticky.Utils.Services;
using Sticky.Utils.UI;
using Store;
using UnityEngine;
using UnityEngine.UI;
using WebService;
using Xunit;

namespace MazeRunner.Tests
{
    public class OnlineTests : TestScene, IDisposable
    {
        /// <summary>
        /// The backend started for this test. Offline tests call Stop on it partway through, and
        /// Dispose stops it again.
        /// </summary>
        private readonly Backend server;

        /// <summary>
        /// The backend is started and Facebook signed out before StartGame, because StartGame waits
        /// on the first ping and the start should not find a Facebook session left by an earlier
        /// test.
        /// </summary>
        public OnlineTests()
        {
            server = StartBackend(".");
            FB.LogOut();
            StartGame();
        }

        /// <summary>
        /// Because the class lists IDisposable again, the interface maps to this method, which
        /// hides TestScene's Dispose. It calls base.Dispose last, so the scene's own teardown runs
        /// after the backend is stopped and Facebook is signed out.
        /// </summary>
        public new void Dispose()
        {
            server.Stop();
            FB.LogOut();
            base.Dispose();
        }

        // A start of the game: the scene gone, the main scene's start building fresh services over what was saved, until
        // the timed events it builds after the config sync have had the backend's clock.
        private static void StartGame()
        {
            // The frame loop is reset before GameStart is made, so the start's frames are the
            // first ones stepped.
            FrameLoop.Reset();
            Make<GameStart>();
            bool pinged = false;
            // The handler ignores the success flag, so a failed ping ends the wait just as a
            // successful one does.
            ServiceLocator.Instance.Get<PingServer>().PingCompletedEvent += (ping, success, time) => pinged = true;
            RunUntil(() => pinged);
        }

        /// <summary>
        /// The condition is checked before each step, so one that already holds steps no frame.
        /// After 30 seconds of wall time the assert fails and reports the last text the Web client
        /// parsed.
        /// </summary>
        private static void RunUntil(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed.TotalSeconds < 30, "timed out; last answer: " + Web.lastParsedText);
                FrameLoop.Step();
                // The 1 ms sleep keeps the loop from spinning flat out while it waits on answers.
                Thread.Sleep(1);
            }
        }

        private static void Click(UIElement element)
        {
            // Buttons built from the library are UIElements, so the click goes to their
            // StickyButton component.
            Click(element.Get<StickyButton>());
        }

        // The UI element library as the editor keeps it (prefabs outside the scene, built by id): a
        // button, and the leaderboard's table and entry.
        private static void UILibrary()
        {
            // The shelf is inactive, so its prefabs never come alive in the scene themselves:
            // components on an inactive object get no Awake or OnEnable, and the builder only
            // looks them up by id.
            var shelf = new GameObject("UIElements");
            shelf.SetActive(false);
            // Each prefab is named by the id the other settings refer to, as the table's
            // entryPrefab names "Entry".
            GameObject Prefab(string id, Transform parent)
            {
                var prefab = new GameObject(id);
                prefab.transform.SetParent(parent);
                return prefab;
            }
            Prefab("Button", shelf.transform).AddComponent<StickyButton>();
            var table = Prefab("Table", shelf.transform).AddComponent<UIElementLeaderboardTableSettings>();
            Set(table, "entryPrefab", "Entry");
            // Rows the table builds go under its Entries child.
            Set(table, "entryContainer", Prefab("Entries", table.transform).transform);
            var entry = Prefab("Entry", shelf.transform).AddComponent<UIElementLeaderboardEntrySettings>();
            // The rank, player and score texts each sit on their own child of the entry; the
            // leaderboard test reads the rank back.
            foreach (var text in new[] { "rank", "player", "score" })
            {
                Set(entry, text, Prefab(text, entry.transform).AddComponent<LocalizedText>());
            }
            Set(entry, "profilePicture", Prefab("picture", entry.transform).AddComponent<RawImage>());
            Set(entry, "highlightBackground", Prefab("highlight", entry.transform));
            // Iterating a Transform visits only its direct children, so the button, table and
            // entry each get a UIElementPrefab, while the Entries container and the entry's texts
            // do not.
            foreach (Transform prefab in shelf.transform)
            {
                prefab.gameObject.AddComponent<UIElementPrefab>();
            }
            // Passing true to GetComponentsInChildren includes inactive objects; without it
            // nothing would be found, since the whole shelf is inactive.
            ServiceLocator.Instance.TrySet(new UIElementBuilderService(shelf.GetComponentsInChildren<UIElementPrefab>(true)));
        }

        private static bool Active(FlowLayerStack stack, string state)
        {
            // Only the top layer's active FlowState nodes are looked at, matched by display name,
            // so a state on a layer below never counts.
            return stack.Peek().ActiveNodes.OfType<FlowState>().Any(s => s.DisplayName() == state);
        }

        private static SettingsMenuFacebookHandler SettingsMenu(FlowLayerStack stack)
        {
            // The object stays inactive while its fields are filled and the stack is registered,
            // so the handler's Awake and OnEnable run with everything in place when it is
            // activated at the end.
            var go = new GameObject("Settings");
            go.SetActive(false);
            var menu = go.AddComponent<SettingsMenuFacebookHandler>();
            foreach (var area in new[] { "loginArea", "logoutArea", "noInternetText", "loadingArea" })
            {
                Set(menu, area, new GameObject(area));
            }
            Set(menu, "loginButton", Element("Button"));
            Set(menu, "logoutButton", Element("Button"));
            Set(menu, "dimCanvas", Canvas("Dim"));
            menu.RegisterFlowLayerStack(stack);
            go.SetActive(true);
            return menu;
        }

        private static GameObject Area(SettingsMenuFacebookHandler menu, string area)
        {
            return Field<GameObject>(menu, area);
        }

        private static bool Shows(SettingsMenuFacebookHandler menu, string area)
        {
            // The loading area must be hidden too, so an area shown while the menu is still
            // loading does not end a wait early.
            return !Area(menu, "loadingArea").activeSelf && Area(menu, area).activeSelf;
        }

        // The signed-in player's id, asked of the user service as PELSARALoginAction asks (signing in if
        // need be).
        private static string SignedInPlayer()
        {
            // The callback stores the id whatever the success flag says, and the wait runs until
            // one has been stored.
            string id = null;
            ServiceLocator.Instance.Get<PELSARAUserService>().GetCurrentUser((success, user) => id = user.ID, true);
            RunUntil(() => id != null);
            return id;
        }

        [Fact]
        public void SignInThroughFacebookAndTheBackendIsResumedAtTheNextStartUntilSignedOut()
        {
            // Signs in through the menu and checks that the session survives two restarts. It then
            // signs out and checks that a restart neither caches a user nor resumes a login.
            UILibrary();
            var stack = Stack(Canvas("Base"));
            var menu = SettingsMenu(stack);
            RunUntil(() => Shows(menu, "loginArea"));
            Assert.False(Area(menu, "logoutArea").activeSelf);

            Click(Field<UIElement>(menu, "loginButton"));
            RunUntil(() => Shows(menu, "logoutArea"));
            Assert.True(FB.IsLoggedIn);
            // After sign-in only the base layer is left, so no layer opened on the way, such as
            // the dim canvas, stays on top.
            Assert.Single(stack.Instances);
            // The id is kept to compare with the cached user after the next start.
            string id = SignedInPlayer();

            StartGame();
            Assert.Equal(id, ServiceLocator.Instance.Get<PELSARAUserService>().GetCachedCurrentUser().ID);
            StartGame();
            // StartGame builds fresh services, so the UI element builder is set up again before
            // the new menu asks for its buttons.
            UILibrary();
            menu = SettingsMenu(Stack(Canvas("Base")));
            RunUntil(() => Shows(menu, "logoutArea"));
            Assert.True(ServiceLocator.Instance.Get<PELSARALoginService>().IsLoggedIn);

            Click(Field<UIElement>(menu, "logoutButton"));
            RunUntil(() => Shows(menu, "loginArea"));
            Assert.False(FB.IsLoggedIn);
            Assert.Null(ServiceLocator.Instance.Get<PELSARAUserService>().GetCachedCurrentUser());

            StartGame();
            Assert.Null(ServiceLocator.Instance.Get<PELSARAUserService>().GetCachedCurrentUser());
            bool? resumed = null;
            // Assert.False on a bool? also fails on null, and no frame is stepped before it. So
            // this asserts that CheckLogin answers at once, and with false.
            ServiceLocator.Instance.Get<PELSARALoginService>().CheckLogin((success, error, data) => resumed = success);
            Assert.False(resumed);
        }

        [Fact]
        public void WithTheBackendOutOfReachTheSettingsTellThereIsNoInternet()
        {
            // The backend is stopped before the menu exists, so its first check fails. The menu
            // must settle on the no-internet text with neither the login nor the logout area
            // shown.
            server.Stop();
            UILibrary();
            var menu = SettingsMenu(Stack(Canvas("Base")));
            RunUntil(() => !Area(menu, "loadingArea").activeSelf && Area(menu, "noInternetText").activeSelf);
            Assert.False(Area(menu, "loginArea").activeSelf);
            Assert.False(Area(menu, "logoutArea").activeSelf);
        }

        [Fact]
        public void RenameFiltersProfanityAndRenamesThePlayerOnTheBackend()
        {
            // The player signs in first, so the rename goes to a player the backend knows.
            SignedInPlayer();
            var go = new GameObject("Rename");
            go.SetActive(false);
            var input = go.AddComponent<InputField>();
            Set(go.AddComponent<LeaderboardRenameInputField>(), "inputField", input);
            go.SetActive(true);

            // Ending the edit with surrounding spaces and a profane word gives a stored name that
            // is trimmed, with that word masked by four asterisks.
            input.onEndEdit.Invoke("  Sh1t Runner ");
            var user = ServiceLocator.Instance.Get<PELSARAUserService>();
            // A freshly signed-in player's name starts empty, so a non-empty one shows the rename
            // has reached the cache.
            RunUntil(() => user.GetCachedCurrentUser().FirstName != "");
            Assert.Equal("**** Runner", user.GetCachedCurrentUser().FirstName);

            string onServer = null;
            // Reads the player straight from the backend, to show the masked name was stored there
            // and not only cached.
            Web.Invoke<PELSARAApiResponse<PELSARAUser>>("players/me", null, (code, response) => onServer = response.Data.Name);
            RunUntil(() => onServer != null);
            Assert.Equal("**** Runner", onServer);

            // With the backend stopped, the rename reports failure and the cached name stays as it
            // was.
            server.Stop();
            bool? renamedOffline = null;
            user.RenameCurrentUser("Runner", success => renamedOffline = success);
            RunUntil(() => renamedOffline != null);
            Assert.False(renamedOffline);
            Assert.Equal("**** Runner", user.GetCachedCurrentUser().FirstName);
        }

        // Another player signed in on the backend, with the score posted on the board; the player's id.
        private static string Rival(string board, int score)
        {
            // Signs the rival up with a POST to players carrying a Facebook token, then posts its
            // score with that session in the X-Session header. The wait ends only on an OK answer,
            // so any other answer runs into the 30-second limit.
            string rivalSession = null, rivalId = null;
            Web.Invoke<PELSARAApiResponse<PELSARAAuthenticationData>>("players", new Dictionary<string, object> { { "type", "facebook" }, { "data", "rival-token" } }, (code, response) =>
            {
                rivalSession = response.Data.AccessToken;
                rivalId = response.Data.UserID;
            }, Web.RequestMethod.POST);
            RunUntil(() => rivalSession != null);
            bool rivalPosted = false;
            Web.Invoke<object>("apps/" + Configuration.ApiAppId + "/leaderboards/" + board + "/scores", new Dictionary<string, object> { { "player_id", rivalId }, { "score", score } }, (code, response) => rivalPosted = code == Web.ResponseCode.OK, Web.RequestMethod.POST, new Dictionary<string, string> { { "X-Session", rivalSession } });
            RunUntil(() => rivalPosted);
            return rivalId;
        }

        [Fact]
        public void APostedScoreShowsOnTheLeaderboardPageAndInThePlayersRank()
        {
            var leaderboards = ServiceLocator.Instance.Get<LeaderboardService>();
            // This is the board the game currently posts to; the rival posts 500 on it first.
            string board = leaderboards.CurrentLeaderboardID;
            string rivalId = Rival(board, 500);

            string me = SignedInPlayer();
            var tracker = ServiceLocator.Instance.Get<ScoreTrackerService>();
            tracker.Start();
            // One distance event of 20 after the tracker starts gives this run its score, rounded
            // to compare with the whole-number scores the board returns.
            ServiceLocator.Instance.Get<GlobalEvents>().Invoke(new DistanceRunEvent(20f, 20f));
            int score = Mathf.RoundToInt(tracker.Score);
            bool? posted = null;
            int postedRank = 0;
            float postedScore = 0f;
            leaderboards.PostScore((success, rank, best) =>
            {
                posted = success;
                postedRank = rank;
                postedScore = best;
            });
            RunUntil(() => posted != null);
            Assert.True(posted);
            // Rank 2 follows because this run's score stays below the rival's 500. The callback's
            // third value is the best score, here this run's.
            Assert.Equal(2, postedRank);
            Assert.Equal(score, postedScore);

            // A fresh page of ten entries read from the backend; it is ready once it leaves the
            // Loading status.
            var page = new Leaderboard(Configuration.ApiAppId, board, 10);
            RunUntil(() => page.CurrentStatus != Leaderboard.Status.Loading);
            Assert.Equal(2, page.TotalEntries);
            // Entries come in rank order, so the rival is first.
            Assert.Equal(new[] { rivalId, me }, page.CurrentPage.Select(e => e.User.id));
            Assert.Equal(score, page.CurrentPage[1].Score);

            UILibrary();
            var go = new GameObject("Ranked");
            go.SetActive(false);
            var ranked = go.AddComponent<LeaderboardDisplayRanked>();
            foreach (var display in new[] { "loadingDisplay", "contentDisplay", "notListedDisplay" })
            {
                Set(ranked, display, new GameObject(display));
            }
            var table = Element("Table");
            Set(ranked, "scoreTable", table);
            go.SetActive(true);
            bool loaded = false;
            // The wait is on LeaderboardLoadedEvent, since Load returns before the rows exist.
            ranked.LeaderboardLoadedEvent += display => loaded = true;
            ranked.Load(board);
            RunUntil(() => loaded);

            var rows = table.GetComponentsInChildren<UIElementLeaderboardEntrySettings>();
            Assert.Equal(2, rows.Length);
            var mine = rows.Single(row => row.Data.User.id == me);
            // Rank 2 is shown as "02", padded to two digits.
            Assert.Equal("02", Field<LocalizedText>(mine, "rank").text);
            // Only the signed-in player's row has its highlight on.
            Assert.True(mine.transform.Find("highlight").gameObject.activeSelf);
            Assert.False(rows.Single(row => row != mine).transform.Find("highlight").gameObject.activeSelf);
        }

        // One row of the tournament panel, its widgets as the scene holds them.
        private static TournamentScore Row(string name)
        {
            var row = Make<TournamentScore>(name);
            foreach (var text in new[] { "rank", "userName", "score" })
            {
                // The rank, name and score texts are loose objects, not children of the row; only
                // the fields point at them.
                Set(row, text, new GameObject(text).AddComponent<LocalizedText>());
            }
            Set(row, "scoreImage", new GameObject("scoreImage").AddComponent<Image>());
            Set(row, "scoreRewardImage", new GameObject("scoreRewardImage").AddComponent<Image>());
            return row;
        }

        private static string Text(TournamentScore row, string field)
        {
            return Field<LocalizedText>(row, field).text;
        }

        [Fact]
        public void ThePanelShowsTheSignedInPlayersNameAndYouWhenSignInFails()
        {
            // Renaming to "Ana" first gives the panel a name to show, and the wait needs the
            // rename to succeed.
            bool renamed = false;
            ServiceLocator.Instance.Get<PELSARAUserService>().RenameCurrentUser("Ana", success => renamed = success);
            RunUntil(() => renamed);
            var go = new GameObject("Tournament");
            go.SetActive(false);
            var panel = go.AddComponent<TournamentUI>();
            var you = Row("You");
            var friends = Enumerable.Range(0, 4).Select(i => Row("Friend" + i)).ToArray();
            Set(panel, "yourScore", you);
            Set(panel, "scores", friends);

            // Activating the panel with its rows in place starts it filling them.
            go.SetActive(true);
            RunUntil(() => Text(you, "userName") == "Ana");
            // The backend keeps no friends lists, so no standings are asked for and the rows stay as they were.
            FrameLoop.Run(3);
            Assert.True(string.IsNullOrEmpty(Text(you, "rank")));
            Assert.All(friends, row => Assert.True(row.gameObject.activeSelf));

            // Signing out and stopping the backend make the next sign-in fail. Toggling the panel
            // off and on runs its OnEnable again, and the name shown becomes "You".
            ServiceLocator.Instance.Get<PELSARALoginService>().Logout((success, error, data) => { });
            server.Stop();
            go.SetActive(false);
            go.SetActive(true);
            RunUntil(() => Text(you, "userName") == "You");
        }

        // The result screen's rank panel, its widgets as the scene holds them.
        private static RankDisplay RankPanel()
        {
            var go = new GameObject("Rank");
            go.SetActive(false);
            var panel = go.AddComponent<RankDisplay>();
            foreach (var text in new[] { "noConnectionText", "notLoggedInText", "failedSubmitText", "failedFbLoginText", "viewhighScoreText", "scoreValueText", "scoreCaptionText", "highscoreValueText", "highscoreCaptionText" })
            {
                Set(panel, text, new GameObject(text).AddComponent<LocalizedText>());
            }
            // The score caption carries a GradientOverlay child, as in the scene.
            new GameObject("Gradient").AddComponent<GradientOverlay>().transform.SetParent(Field<LocalizedText>(panel, "scoreCaptionText").transform);
            foreach (var widget in new[] { "spinner", "warningSign", "hotspot", "leaderboardButton", "highscoreLow" })
            {
                Set(panel, widget, new GameObject(widget));
            }
            Set(panel, "facebookButton", Element("Button"));
            return panel;
        }

        [Fact]
        public void ARunsScoreSubmittedOnTheResultScreenShowsInTheStandings()
        {
            string board = ServiceLocator.Instance.Get<LeaderboardService>().CurrentLeaderboardID;
            // The rival's 900 stays above this run's score, so the player ranks 2.
            Rival(board, 900);
            string me = SignedInPlayer();
            UILibrary();
            var tracker = ServiceLocator.Instance.Get<ScoreTrackerService>();
            tracker.Start();
            // A distance of 40 gives the score the result screen submits.
            ServiceLocator.Instance.Get<GlobalEvents>().Invoke(new DistanceRunEvent(40f, 40f));
            int score = Mathf.RoundToInt(tracker.Score);

            var panel = RankPanel();
            panel.gameObject.SetActive(true);
            // The test waits for the leaderboard button to show, which marks the submission as
            // done.
            RunUntil(() => Field<GameObject>(panel, "leaderboardButton").activeSelf);
            // The submitted score is also kept locally for the board.
            Assert.Equal(score, ServiceLocator.Instance.Get<ScoreService>().GetLocalScore(board));

            HighscoreData standings = null;
            ServiceLocator.Instance.Get<ScoreService>().GetScores(board, (success, data) => standings = data, null);
            RunUntil(() => standings != null);
            Assert.Equal(2, standings.Rank);
            Assert.Equal(score, standings.Score);
            // The top ten come in rank order, with the rival's 900 first.
            Assert.Equal(new[] { 900, score }, standings.Top10.Select(s => s.Score));
            Assert.Equal(me, standings.Top10[1].User.ID);
            // IsYou marks only the player's own entry.
            Assert.True(standings.Top10[1].User.IsYou);
            Assert.False(standings.Top10[0].User.IsYou);
        }

        // A run whose state runs AdLimiter and the reward handler, and the main menu; the reward screen
        // is the AdReward canvas, as the asset would load.
        private static FlowLayerStack RunWithRewards()
        {
            UILibrary();
            // The AdReward canvas is loaded as the asset and pointed at a test canvas named
            // AdReward, the name CloseRewardScreen waits for on top.
            var adReward = ResourceHandle.Load<FlowCanvas>("AdReward");
            Set(adReward, "value", Canvas("AdReward"));
            // RewardHandler credits into the same wallet that HardCurrency reads.
            ServiceLocator.Instance.TrySet(new RewardHandler(adReward, ServiceLocator.Instance.Get<Wallet>()));
            // The Run state runs AdLimiter, which the video test shows allows one reward per run,
            // and the reward handler.
            var run = State("Run", null, typeof(AdLimiter), typeof(RewardHandler));
            var menu = State("Menu");
            // ToMainMenu leads from Run to Menu and ToGame leads back, which is how a test starts
            // a new run.
            return Stack(Canvas("Base", new Node[] { run, menu }, On<ToMainMenu>(run, menu), On<ToGame>(menu, run)));
        }

        // The reward screen shows on top and is closed as its button would close it.
        private static void CloseRewardScreen(FlowLayerStack stack)
        {
            // Waits for the reward screen to be on top and removes it. The second wait makes sure
            // only the base layer remains before the wallet is read.
            RunUntil(() => stack.Peek().name == "AdReward");
            stack.RemoveLayer(stack.Peek());
            RunUntil(() => stack.Instances.Count() == 1);
        }

        private static float HardCurrency()
        {
            return ServiceLocator.Instance.Get<Wallet>().GetCommodityQuantity(Commodities.HardCurrency).Quantity;
        }

        [Fact]
        public void ARewardedVideoCreditsHardCurrencyThroughTheRewardScreenOncePerRun()
        {
            var stack = RunWithRewards();
            var go = new GameObject("Video");
            go.SetActive(false);
            var video = go.AddComponent<IncentivisedVideoButton>();
            var button = Element("Button");
            Set(video, "button", button);
            Set(video, "dimCanvas", Canvas("Dim"));
            Set(video, "noVideoCanvas", Canvas("NoVideo"));
            video.RegisterFlowLayerStack(stack);
            go.SetActive(true);
            var ads = ServiceLocator.Instance.Get<AdManager>();

            // The wait is on an ad being available, since a click before that has nothing to show.
            RunUntil(() => ads.IncentivisedAdAvailable);
            Click(button);
            CloseRewardScreen(stack);
            // One video credits 5 gems from an empty start.
            Assert.Equal(5f, HardCurrency());

            RunUntil(() => ads.IncentivisedAdAvailable);
            Click(button);
            // A second video in the same run opens no reward screen within five frames, and the
            // balance is still 5.
            FrameLoop.Run(5);
            Assert.Single(stack.Instances);
            Assert.Equal(5f, HardCurrency());

            // Going to the menu and back starts a new run, and the third video brings the balance
            // to 10.
            stack.Peek().RootCommunicationChannel.Invoke(new ToMainMenu());
            FrameLoop.Run(3);
            stack.Peek().RootCommunicationChannel.Invoke(new ToGame());
            RunUntil(() => Active(stack, "Run") && ads.IncentivisedAdAvailable);
            Click(button);
            CloseRewardScreen(stack);
            Assert.Equal(10f, HardCurrency());
        }

        [Fact]
        public void APreparedInterstitialIsShownAndEndsInTheMainMenu()
        {
            // Result prepares the interstitial on entry. ToNextScreen moves to Ad, which shows it,
            // and its dismissal leads on to Menu.
            var result = State("Result", new[] { typeof(PrepareInterstitialAction) });
            var ad = State("Ad", new[] { typeof(ShowInterstitialAction) });
            var menu = State("Menu");
            var stack = Stack(Canvas("Base", new Node[] { result, ad, menu }, On<ToNextScreen>(result, ad), On<ToMainMenu>(ad, menu)));
            int shown = 0;
            Action dismissed = () => shown++;
            // The dismiss handler goes on a static event, so it is removed in finally to keep it
            // from counting in later tests.
            MoPubManager.onInterstitialDismissedEvent += dismissed;
            try
            {
                // A few frames pass in Result before the move on.
                FrameLoop.Run(3);
                stack.Peek().RootCommunicationChannel.Invoke(new ToNextScreen());
                RunUntil(() => Active(stack, "Menu"));
                // Exactly one interstitial was shown and dismissed.
                Assert.Equal(1, shown);
            }
            finally
            {
                MoPubManager.onInterstitialDismissedEvent -= dismissed;
            }
        }

        [Fact]
        public void TheBannerShowsWhileItsStateRunsWithTheTopBarMovedBelowIt()
        {
            // The mover needs a canvas with the top bar under it; the bar's anchored y starts at
            // 0.
            var go = new GameObject("TopBar");
            go.SetActive(false);
            var mover = go.AddComponent<TopBarOnBannerMover>();
            var canvas = new GameObject("Canvas").AddComponent<RectTransform>();
            var bar = new GameObject("Bar").AddComponent<RectTransform>();
            bar.SetParent(canvas);
            Set(mover, "canvasTransform", canvas);
            Set(mover, "topBarTransform", bar);
            go.SetActive(true);
            // Only Menu runs ShowBannerService, so the banner shows while Menu is active.
            var menu = State("Menu", null, typeof(ShowBannerService));
            var game = State("Game");
            var stack = Stack(Canvas("Base", new Node[] { menu, game }, On<ToGame>(menu, game)));
            var ads = ServiceLocator.Instance.Get<AdManager>();

            // A visible banner pushes the bar down to a negative y.
            RunUntil(() => ads.BannerVisible && bar.anchoredPosition.y < 0);
            stack.Peek().RootCommunicationChannel.Invoke(new ToGame());
            // Leaving Menu hides the banner and puts the bar back at exactly 0.
            RunUntil(() => !ads.BannerVisible && bar.anchoredPosition.y == 0f);
        }

        [Fact]
        public void TheOfferWallsCurrencyIsCreditedThroughTheRewardScreen()
        {
            // The offer wall adaptor is registered first, since the wait below needs the offer
            // wall to be available.
            ServiceLocator.Instance.TrySet(new TapjoyOfferwallAdaptor(new GameObject("TapjoyUnity")));
            var stack = RunWithRewards();
            RunUntil(() => ServiceLocator.Instance.Get<AdManager>().OfferWallAvailable);
            var go = new GameObject("Offers");
            go.SetActive(false);
            var offers = go.AddComponent<OfferwallButton>();
            var button = Element("Button");
            Set(offers, "button", button);
            Set(offers, "dimCanvas", Canvas("Dim"));
            offers.RegisterFlowLayerStack(stack);
            go.SetActive(true);
            // One frame lets the button take up the wall's availability before its state is
            // checked.
            FrameLoop.Step();
            Assert.True(button.Get<StickyButton>().interactable);

            Click(button);
            CloseRewardScreen(stack);
            // The offer wall credits 20 gems through the same reward screen.
            Assert.Equal(20f, HardCurrency());
        }

        // The promo button of the settings page, its widgets as the scene holds them.
        private static TrailerButton Trailer(FlowLayerStack stack)
        {
            var go = new GameObject("Trailer");
            go.SetActive(false);
            var trailer = go.AddComponent<TrailerButton>();
            // hideRoot holds the reward badge, which is hidden once the trailer has been watched.
            Set(trailer, "hideRoot", new GameObject("reward"));
            Set(trailer, "button", new GameObject("button").AddComponent<Button>());
            Set(trailer, "rewardText", new GameObject("rewardText").AddComponent<LocalizedText>());
            Set(trailer, "errorCanvas", Canvas("NoInternet"));
            trailer.RegisterFlowLayerStack(stack);
            go.SetActive(true);
            return trailer;
        }

        private static int TimesTrailerWatched()
        {
            // The watch count is kept in a local data packet and is 0 when the trailer was never
            // watched.
            return ServiceLocator.Instance.Get<LocalDataManager>().GetDataPacket(TrailerButton.PROMO_DATAPACKET_NAME, true).GetInt(TrailerButton.PROMO_TRAILER_WATCHED_KEY, 0);
        }

        [Fact]
        public void WatchingTheTrailerCreditsItsGemsOnceAndOfflineShowsTheErrorPopup()
        {
            var trailer = Trailer(Stack(Canvas("Base")));
            var reward = Field<GameObject>(trailer, "hideRoot");
            Assert.True(reward.activeSelf);
            // The badge shows the reward as "+5".
            Assert.Equal("+5", Field<LocalizedText>(trailer, "rewardText").text);

            Click(Field<Button>(trailer, "button"));
            // Watching once credits 5 gems and hides the badge.
            RunUntil(() => TimesTrailerWatched() == 1);
            Assert.Equal(5f, HardCurrency());
            Assert.False(reward.activeSelf);
            Click(Field<Button>(trailer, "button"));
            // A second watch is counted but credits nothing more.
            RunUntil(() => TimesTrailerWatched() == 2);
            Assert.Equal(5f, HardCurrency());

            // After a restart the badge stays hidden, so the watched count was kept across the
            // start.
            StartGame();
            var stack = Stack(Canvas("Base"));
            trailer = Trailer(stack);
            Assert.False(Field<GameObject>(trailer, "hideRoot").activeSelf);
            // Offline, a click opens the NoInternet canvas and the count stays at 2.
            server.Stop();
            Click(Field<Button>(trailer, "button"));
            RunUntil(() => stack.Peek().name == "NoInternet");
            Assert.Equal(2, TimesTrailerWatched());
        }

        [Fact]
        public void TheSupportPagesLinkAndCustomerSupportOpenAndTheRatePopupMovesOnAfterRatingOrNever()
        {
            UILibrary();
            var go = new GameObject("Support");
            var link = go.AddComponent<UIElementButtonOpenUrl>();
            var linkButton = Element("Button");
            Set(link, "button", linkButton);
            var url = new SerializedString();
            Set(url, "text", "http://support.studio.example/faq.html");
            Set(link, "locText", url);
            // The link gets one frame to hook up its button before the click.
            FrameLoop.Step();
            Click(linkButton);
            Assert.Equal("http://support.studio.example/faq.html", Application.OpenedURL);

            go = new GameObject("CustomerSupport");
            go.SetActive(false);
            var supportButton = Element("Button");
            Set(go.AddComponent<UIElementButtonCustomerSupport>(), "button", supportButton);
            go.SetActive(true);
            Click(supportButton);
            // The customer support URL carries the os as the player's platform; locale and device
            // are empty here.
            Assert.StartsWith("http://support.studio.example/landing_page.html?os=LinuxPlayer&", Application.OpenedURL);
            Assert.EndsWith("&locale=&device=", Application.OpenedURL);

            go = new GameObject("Rate");
            var rate = go.AddComponent<RateThisApp>();
            var rateButton = Element("Button");
            // The never-again button is a plain StickyButton, not a library element.
            var never = new GameObject("Never").AddComponent<StickyButton>();
            Set(rate, "rateButton", rateButton);
            Set(rate, "neverAgainButton", never);
            var next = new SerializedType();
            // eventOnClick names the ToMainMenu type, so each click raises one on the registered
            // channel.
            Set(next, "typeName", typeof(ToMainMenu).FullName);
            Set(rate, "eventOnClick", next);
            var channel = new EventDispatcher("layer");
            int movedOn = 0;
            channel.Subscribe<ToMainMenu>(e => movedOn++);
            rate.RegisterCommunicationChannel(channel);
            FrameLoop.Step();
            foreach (var button in new[] { rateButton.Get<StickyButton>(), never })
            {
                // WasRated is reset before each click, so each button is shown on its own to mark
                // the app rated.
                RateThisAppPlugin.WasRated = false;
                Click(button);
                Assert.True(RateThisAppPlugin.WasRated);
            }
            // Both buttons move on, with one ToMainMenu each.
            Assert.Equal(2, movedOn);
        }

        [Fact]
        public void ATrackedAttemptIsSavedAndItsRunnerDeathsAreLoaded()
        {
            // One attempt ending in a death by the saw hazard, after an earlier revive by it.
            var attempt = new TrackingAttempt
            {
                AreaId = "desert",
                MissionId = "stage_3",
                TotalTime = 42f,
                Version = "1.0",
                Events = new List<TrackingEvent>
                {
                    new TrackingEvent { Type = TrackingEvent.TrackingEventType.Revive, SegmentId = "3", HazardId = "saw", PositionX = 1, PositionZ = 2, Time = 20f },
                    new TrackingEvent { Type = TrackingEvent.TrackingEventType.Death, SegmentId = "3", HazardId = "saw", PositionX = 1, PositionZ = 2, Time = 42f },
                },
            };
            Web.ResponseCode? saved = null;
            WebServiceClient.SaveAttempt(attempt, code => saved = code);
            RunUntil(() => saved != null);
            Assert.Equal(Web.ResponseCode.OK, saved);

            TrackRunnerDeathResult[] deaths = null;
            // Deaths are loaded by the hazard and version the attempt was saved with.
            WebServiceClient.LoadRunnerDeath("saw", "1.0", result => deaths = result);
            RunUntil(() => deaths != null);
            var death = Assert.Single(deaths);
            Assert.Equal("desert", death.AreaId);
            // The segment id saved as "3" comes back as the number 3.
            Assert.Equal(3, death.SegmentId);
            // Only the death counts; the revive at the same spot does not.
            Assert.Equal(1, death.TotalDeath);
            // The saved attempt records the platform it was sent from.
            Assert.Equal(Application.platform, death.Platform);
        }
    }
}
