/*
 * Runs the chapter leaderboard screen. Each time it is enabled it picks the chapter, derives the
 * leaderboard id, sets the title and loads the world top board; the static OverrideChapter takes
 * precedence over the chapter service. When that board loads, its total entry count is copied to
 * the ranked board and the login is checked. A logged-in player gets the ranked board; otherwise
 * the login display appears, whose button logs in behind a dim layer and loads the ranked board on
 * success. Errors from either board push an error popup whose closing sends Close over the
 * communication channel.
 */
using System.Collections.Generic;
using Sticky.GameServices;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Localization;
using Sticky.Utils.PELSARA;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using UnityEngine;

namespace MazeRunner
{
    public class LeaderboardScreen : MonoBehaviour, ICommunicant, ILayerStackInteractor
    {
        /// <summary>
        /// Hex colour wrapped around the chapter number in the title's rich text.
        /// </summary>
        private const string CHAPTER_NUMBER_COLOR = "#DEA20E";

        [Tooltip("The screen title, which displays the leaderboard id.")]
        [SerializeField] private LocalizedText title;

        [Tooltip("The popup canvas to diplay when the leaderboards could not be loaded.")]
        [SerializeField] FlowCanvas errorCanvas;

        /// <summary>
        /// A response code with this name selects errorNotImplementedCanvas instead of errorCanvas.
        /// </summary>
        private const string INTERNAL_ERROR = "INTERNAL_ERROR";
        [Tooltip("The popup canvas to diplay when the leaderboards could not be loaded when chapter is not in the game.")]
        [SerializeField] FlowCanvas errorNotImplementedCanvas;

        [SerializeField, Tooltip("The top leaderboard display, which shows the best scores world wide.")]
        private LeaderboardDisplay topLeaderboard;

        [SerializeField, Tooltip("The ranked leaderboard display, which shows scores close to that of the player's best score.")]
        private LeaderboardDisplayRanked playerLeaderboard;

        [SerializeField] private GameObject loginDisplay;
        [SerializeField] private UIElement loginButton;

        private IEventDispatcher events;
        private ChapterService chapters;
        private LeaderboardService leaderboardService;
        private PELSARALoginService loginService;

        private string currentLeaderboardId;

        /// <summary>
        /// Static, so it is shared by every instance and also read by ErrorNotImplementedChapter;
        /// while it is null, the chapter service's current chapter is used.
        /// </summary>
        public static ChapterService.Chapter OverrideChapter { get; set; }

        [SerializeField] private FlowCanvas dimCanvas;

        private FlowLayerStack layerStack;
        /// <summary>
        /// Dim layers pushed by SetInput(false); each SetInput(true) removes only the last one
        /// pushed, and does nothing when the stack is empty.
        /// </summary>
        private Stack<FlowLayer> dimStack = new Stack<FlowLayer>();


        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            events = communicationChannel;
        }

        public void RegisterFlowLayerStack(FlowLayerStack flowLayerStack)
        {
            layerStack = flowLayerStack;
        }

        protected void Awake()
        {
            leaderboardService = ServiceLocator.Instance.Get<LeaderboardService>();
            loginService = ServiceLocator.Instance.Get<PELSARALoginService>();
            chapters = ServiceLocator.Instance.Get<ChapterService>();

            loginButton.Get<StickyButton>().onClick.AddListener(OnLoginButtonClicked);
        }

        protected void OnEnable()
        {
            ChapterService.Chapter currentChapter =
                OverrideChapter ?? chapters.CurrentChapter;

            currentLeaderboardId = leaderboardService.GetChapterLeaderboardId(currentChapter);

            SetScreenTitle(currentChapter.ChapterNumber);
            LoadLeaderboards();
        }

        /// <summary>
        /// Detaches from the boards so a load finishing while the screen is disabled does not
        /// continue the flow.
        /// </summary>
        protected void OnDisable()
        {
            topLeaderboard.LeaderboardLoadedEvent -= OnTopLeaderboardLoadedEvent;
            topLeaderboard.LeaderboardErrorEvent -= OnLeaderboardLoadingError;
            playerLeaderboard.LeaderboardErrorEvent -= OnLeaderboardLoadingError;
        }

        protected void OnDestroy()
        {
            loginButton.Get<StickyButton>().onClick.RemoveListener(OnLoginButtonClicked);
        }

        private void OnLoginButtonClicked()
        {
            SetInput(false);

            // The dim layer blocks input until the login callback runs SetInput(true), whatever
            // the result.
            loginService.Login(OnLoginCompleted);
        }

        private void OnLoginCompleted(bool success, string errorType, IAuthenticationData authenticationData)
        {
            SetInput(true);
            if (success){
                LoadPlayerLeaderBoard();
            }


        }

        private void LoadLeaderboards()
        {
            loginDisplay.SetActive(false);

            // Removing before adding keeps exactly one subscription even when OnEnable runs again
            // before a previous load finished.
            topLeaderboard.LeaderboardLoadedEvent -= OnTopLeaderboardLoadedEvent;
            topLeaderboard.LeaderboardErrorEvent -= OnLeaderboardLoadingError;

            topLeaderboard.LeaderboardLoadedEvent += OnTopLeaderboardLoadedEvent;
            topLeaderboard.LeaderboardErrorEvent += OnLeaderboardLoadingError;

            topLeaderboard.Load(currentLeaderboardId);
        }

        private void OnTopLeaderboardLoadedEvent(LeaderboardDisplay leaderboardDisplay)
        {
            // Detaching first means a later reload of the top board does not rerun the login check
            // unless LoadLeaderboards subscribes again.
            topLeaderboard.LeaderboardLoadedEvent -= OnTopLeaderboardLoadedEvent;
            topLeaderboard.LeaderboardErrorEvent -= OnLeaderboardLoadingError;
            playerLeaderboard.TotalScores = topLeaderboard.LeaderboardData.TotalEntries;

            loginService.CheckLogin(OnLoginChecked);
        }
        
        private void OnLoginChecked(bool success, string errorType, IAuthenticationData authenticationData)
        {
            // The callback's own arguments are not used; the login service's IsLoggedIn decides
            // which branch runs.
            if (loginService.IsLoggedIn)
            {
                LoadPlayerLeaderBoard();
            } 
            else
            {
                loginDisplay.SetActive(true);
            }
        }

        /// <summary>
        /// Public, so it can be called from outside as well as after login. It hides the login
        /// prompt, keeps the error handler subscribed exactly once, and loads the ranked board with
        /// the same id as the top board.
        /// </summary>
        public void LoadPlayerLeaderBoard()
        {
            loginDisplay.SetActive(false);

            playerLeaderboard.LeaderboardErrorEvent -= OnLeaderboardLoadingError;
            playerLeaderboard.LeaderboardErrorEvent += OnLeaderboardLoadingError;

            playerLeaderboard.Load(currentLeaderboardId);
        }

        private void SetScreenTitle(int chapterNumber)
        {
            // E.g. chapter 12 gives "<color=#DEA20E>12</color>"; N0 adds group separators for
            // large numbers and shows no decimals.
            string chapterColor = string.Format("<color={0}>{1:N0}</color>", CHAPTER_NUMBER_COLOR, chapterNumber);
            title.SetVariable("number", new UnlocalizedStringItem(chapterColor, StringItem.Effect.ForcedUpper));
        }

        private void OnLeaderboardLoadingError(LeaderboardDisplay leaderboard)
        {
            // Without leaderboard data the code string is null, which never equals INTERNAL_ERROR,
            // so the generic error canvas is shown.
            string responsCodeString = leaderboard.LeaderboardData != null
                ? leaderboard.LeaderboardData.ResponseCode.ToString()
                : null;
            if (responsCodeString != INTERNAL_ERROR)
            {
                FlowLayer errorLayer = layerStack.PushLayer(errorCanvas);
                errorLayer.FlowLayerClosed += OnErrorLayerClosed;
            }
            else
            {
                FlowLayer errorLayer = layerStack.PushLayer(errorNotImplementedCanvas);
                errorLayer.FlowLayerClosed += OnErrorLayerClosed;
            }
        }

        private void OnErrorLayerClosed(FlowLayer errorLayer)
        {
            // Unsubscribes first so the handler runs once per layer, then sends a Close event over
            // the registered channel.
            errorLayer.FlowLayerClosed -= OnErrorLayerClosed;
            events.Invoke(new Close());
        }

        private void SetInput(bool enable)
        {
            if (enable)
            {
                if (dimStack.Count > 0)
                {
                    FlowLayer dimLayer = dimStack.Pop();
                    layerStack.RemoveLayer(dimLayer);
                }
            }
            else
            {
                FlowLayer dimLayer = layerStack.PushLayer(dimCanvas);
                dimStack.Push(dimLayer);
            }
        }
    }
}
