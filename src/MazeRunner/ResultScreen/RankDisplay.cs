/*
 * Shows this run's score, rounded, next to the stored best for the current leaderboard, and
 * submits the score when it beats that best. It also runs a small status state machine that
 * decides which message, warning sign, leaderboard button and login button are visible. Awake
 * works out the best and submits; OnEnable then pings the server. A failed ping gives NO_INTERNET,
 * and a successful one asks the login service for its state. Login checks, the login button and
 * the submit callback all end in SetScoreSubmitState, the only place that toggles those widgets.
 * Callbacks return early once spinner compares null, which with Unity's overloaded equality also
 * covers a destroyed spinner.
 */
using System.Collections;

using Sticky.GameServices;
using Sticky.Utils;
using Sticky.Utils.UI;
using Sticky.Utils.Flow;
using Sticky.Utils.PELSARA;
using Sticky.Utils.Score;
using Sticky.Utils.Server;
using Sticky.Utils.Services;
using Sticky.Utils.Localization;

using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner.ResultScreen {

	public class RankDisplay : ResultScreenSlide, IInteractive, ILayerStackInteractor {
		
		// --- SERIALIZED FIELDS

		[SerializeField] private Sprite normalScore;
		/// <summary>
		/// Assigned to every Image under hotspot when the run sets a new best; normalScore is used
		/// otherwise.
		/// </summary>
		[SerializeField] private Sprite newScore;

		[SerializeField] private GameObject spinner;
		[SerializeField] private GameObject warningSign;

		[SerializeField] private GameObject hotspot;
		[SerializeField] private LocalizedText noConnectionText;
		[SerializeField] private LocalizedText notLoggedInText;
		[SerializeField] private LocalizedText failedSubmitText;
		[SerializeField] private LocalizedText failedFbLoginText;
		[SerializeField] private LocalizedText viewhighScoreText;

		[SerializeField] private LocalizedText scoreValueText;
		[SerializeField] private LocalizedText scoreCaptionText;

		[SerializeField] private LocalizedText highscoreValueText;
		[SerializeField] private LocalizedText highscoreCaptionText;

		[SerializeField] private GameObject leaderboardButton;
		[SerializeField] private GameObject highscoreLow;

		[SerializeField] private UIElement facebookButton;

		[SerializeField] private FlowCanvas dimCanvas;

		[SerializeField] private UIElementButtonKiipThenEventSender kiipButton;

		// --- PRIVATE FIELDS

		private ScoreService scoreService;
		private ScoreTrackerService scoreTrackerService;
		private FlowLayerStack flowLayerStack;
		
		/// <summary>
		/// Last value passed to SetScoreSubmitState. Callbacks read it so that NO_INTERNET,
		/// FAILED_FB_LOGIN and DONE are not overwritten by a later, less specific result.
		/// </summary>
		private SubmitScoreState submitScoreState;

		private PingServer pingService;
		private LeaderboardService leaderboardService;
		private PELSARALoginService loginService;

		/// <summary>
		/// Non-null while a login is in progress; it holds the dim layer that OnLoginCompleted must
		/// pop.
		/// </summary>
		private FlowLayer loginLayer;

		private bool isInteractive;

		// -- nested types

		public enum SubmitScoreState {
			/// <summary>
			/// Recorded as state but never changes widget visibility, so whatever is showing stays
			/// as it is.
			/// </summary>
			UNKNOWN,
			NO_INTERNET,
			NOT_LOGGED_IN,
			FAILED_SUBMIT,
			FAILED_FB_LOGIN,
			DONE
		}

		protected override IEnumerator DoDisplayRoutine() {
			Timer t = new Timer(0.5f);
			// Holds this slide for about half a second, yielding once per frame while the timer
			// converts to true.
			while (t) {
				yield return null;
			}
		}

		// -- UNITY LIFECYCLE

		protected override void Awake() {
			base.Awake();

			scoreService = ServiceLocator.Instance.Get<ScoreService>();
			scoreTrackerService = ServiceLocator.Instance.Get<ScoreTrackerService>();
			loginService = ServiceLocator.Instance.Get<PELSARALoginService>();

			leaderboardService = ServiceLocator.Instance.Get<LeaderboardService>();

			pingService = ServiceLocator.Instance.Get<PingServer>();

			// Runs before OnEnable's ping, so a new best can be submitted before connectivity is
			// known; OnScorePosted may then set the state first. The UNKNOWN call that follows
			// only records state and leaves the scene's default visibility alone.
			UpdateHighscore(scoreTrackerService.Score);
			SetScoreSubmitState(SubmitScoreState.UNKNOWN);
		}

		public void RegisterFlowLayerStack(FlowLayerStack flowLayerStack) {
			this.flowLayerStack = flowLayerStack;
		}

		public override void OnInitialize(){
		}

		protected override void DisplayEnd() {
		}

		// -- MONOBEHAVIOUR

		protected void OnEnable() {
			facebookButton.Get<StickyButton>().onClick.AddListener(OnLoginButtonClicked);
			pingService.PingCompletedEvent += OnPingCompleted;
			// Pings on every enable. OnDisable removes both handlers so they don't pile up across
			// enables.
			pingService.Ping();
		}

		protected void OnDisable() {
			facebookButton.Get<StickyButton>().onClick.RemoveListener(OnLoginButtonClicked);
			pingService.PingCompletedEvent -= OnPingCompleted;
		}

		private void OnPingCompleted(PingServer instance, bool success, double serverTime) {
			if (spinner == null) {
				return;
			}

			if (!success) {
				SetScoreSubmitState(SubmitScoreState.NO_INTERNET);
			} else {
				// Clears an earlier NO_INTERNET, which would otherwise make CheckFBState ignore
				// the result.
				SetScoreSubmitState(SubmitScoreState.UNKNOWN);
				loginService.CheckLogin(CheckFBState);
			}
		}

		private void CheckFBState(bool success, string error, Sticky.Utils.Users.IAuthenticationData data) {
			if (spinner == null || this.submitScoreState == SubmitScoreState.NO_INTERNET) {
				return;
			}

			if (loginService.IsLoggedIn) {
				SetScoreSubmitState(SubmitScoreState.DONE);
			} else if (submitScoreState != SubmitScoreState.FAILED_FB_LOGIN){
				SetScoreSubmitState(SubmitScoreState.NOT_LOGGED_IN);
			}
		}

		private void SetScoreSubmitState(SubmitScoreState submitscoreState) {
			// Visibility table, e.g. NOT_LOGGED_IN shows notLoggedInText and the login button with
			// no warning sign, and NO_INTERNET shows noConnectionText and the warning sign with no
			// login button.
			if (submitscoreState != SubmitScoreState.UNKNOWN) {
				noConnectionText.gameObject.SetActive(submitscoreState == SubmitScoreState.NO_INTERNET);
				notLoggedInText.gameObject.SetActive(submitscoreState == SubmitScoreState.NOT_LOGGED_IN);
				failedFbLoginText.gameObject.SetActive(submitscoreState == SubmitScoreState.FAILED_FB_LOGIN);
				failedSubmitText.gameObject.SetActive(submitscoreState == SubmitScoreState.FAILED_SUBMIT);
				leaderboardButton.gameObject.SetActive(submitscoreState == SubmitScoreState.DONE);
				viewhighScoreText.gameObject.SetActive(submitscoreState == SubmitScoreState.DONE);
				facebookButton.gameObject.SetActive(submitscoreState == SubmitScoreState.NOT_LOGGED_IN || submitscoreState == SubmitScoreState.FAILED_FB_LOGIN);
				warningSign.SetActive(submitscoreState == SubmitScoreState.NO_INTERNET || submitscoreState == SubmitScoreState.FAILED_SUBMIT);
			}

			this.submitScoreState = submitscoreState;
		}

		private void OnLoginButtonClicked() {
			// Refuses a second login while one is pending. flowLayerStack must have been set
			// through RegisterFlowLayerStack before the first click.
			if (!loginService.IsLoggedIn && loginLayer == null){
				loginLayer = flowLayerStack.PushLayer(dimCanvas);
				loginService.Login(OnLoginCompleted);
			}
		}

		private void OnLoginCompleted(bool success, string errorType, Sticky.Utils.Users.IAuthenticationData authenticationData) {
			// The dim layer is popped before the spinner check, so it is removed even when the
			// rest of the callback is skipped.
			if (this.loginLayer != null) {
				flowLayerStack.RemoveLayer(loginLayer);
				loginLayer = null;
			}

			if (spinner == null) {
				return;
			}

			if (success) {
				SetScoreSubmitState(SubmitScoreState.DONE);
			} else {
				SetScoreSubmitState(SubmitScoreState.FAILED_FB_LOGIN);
			}
		}

		private void UpdateHighscore(float leaderboardScore) {
			// For example, 1234.6 becomes 1235.
			int currentScore = Mathf.RoundToInt(leaderboardScore);
			int currentHighScore = scoreService.GetLocalScore(leaderboardService.CurrentLeaderboardID);
			bool newHighScore = false;			

			// A negative stored best counts as none, so any score replaces it. A tie does not: 500
			// against a best of 500 is not a new best and is not submitted.
			if (currentHighScore < 0 || currentScore > currentHighScore) {
				currentHighScore = currentScore;
				newHighScore = true;
				scoreService.SubmitScore(leaderboardService.CurrentLeaderboardID, 
				                         currentHighScore, 
				                         OnScorePosted);
			}

			// "n0" gives no decimals plus the culture's group separator, e.g. 12,345.
			scoreValueText.UpdateText(
				new UnlocalizedStringItem(
					currentScore.ToString("n0")
				)
			);

			highscoreValueText.UpdateText(
				new UnlocalizedStringItem(
					currentHighScore.ToString("n0")
				)
			);

			// Check if new highscore and set caption accordingly
			if (newHighScore) {
				scoreCaptionText.UpdateText(
					new LocalizedStringItem(
						"game",
						"resultscreen_new_highscore"
					)
				);
				scoreCaptionText.gameObject.SetActive(true);
				scoreCaptionText.gameObject.GetComponentInChildren<GradientOverlay>().enabled = true;
				foreach (Image img in hotspot.GetComponentsInChildren<Image>()) {
					img.sprite = newScore;
				}
			} else {
				highscoreCaptionText.UpdateText(
					new LocalizedStringItem(
						"game",
						"resultscreen_highest_score"
					)
				);
				foreach (Image img in hotspot.GetComponentsInChildren<Image>()) {
					img.sprite = normalScore;
				}
				// Shown only when no new best was set.
				highscoreLow.SetActive(true);
			}
		}

		private void OnScorePosted(bool success) {
			// Once DONE, a late submit result can't downgrade the state, and a failed submit
			// leaves NO_INTERNET in place.
			if (spinner == null || submitScoreState == SubmitScoreState.DONE
			    || (!success && submitScoreState == SubmitScoreState.NO_INTERNET)) {
				return;
			}

			if (success) {
				SetScoreSubmitState(SubmitScoreState.DONE);
			} else if (!loginService.IsLoggedIn) {
				SetScoreSubmitState(SubmitScoreState.NOT_LOGGED_IN);
			} else {
				SetScoreSubmitState(SubmitScoreState.FAILED_SUBMIT);
			}
		}

		public void EnableInteraction() {
			isInteractive = true;

			// Re-checks login each time interaction is enabled, except when already known to be
			// offline.
			if (submitScoreState != SubmitScoreState.NO_INTERNET) {
				loginService.CheckLogin(CheckFBState);
			}
		}

		public void DisableInteraction() {
			isInteractive = false;
		}

		public bool IsInteractive {
			get {
				return this.isInteractive;
			}
		}
	}
}
