/*
 * Offers a revive paid for by watching a rewarded video on the game-over screen. Start reads
 * services and config and shows the button only when the revive cost is between 1 and
 * maxReviveCostForFreeRevive and a rewarded ad is available. A click dims input, hides the screen,
 * disarms the countdown, registers with GameOverResolutionService to hold back game over, and
 * plays the video. The result either raises the next revive's cost and resurrects the whole party,
 * or unregisters and restarts the countdown. The channel and layer stack must be registered before a
 * video result arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Sticky.Utils;
using Sticky.Utils.Config;
using Sticky.Utils.Services;

using Sticky.Utils.Flow;

using Ads;

namespace MazeRunner
{
    public class IncentivisedReviveButtonHandler : MonoBehaviour, ICommunicant, ILayerStackInteractor
    {
        [SerializeField] private UIElement button;
        [SerializeField] private FlowCanvas dimCanvas;

        /// <summary>
        /// Holds the dim layers pushed by SetInput(false), so each enable removes the layer pushed
        /// last. An enable with nothing pushed does nothing.
        /// </summary>
        private Stack<FlowLayer> dimStack = new Stack<FlowLayer>();


        private IEventDispatcher communicationChannel;

        private PartyService party;
        private AdManager adManager;
        private GalvaVik.GameOverResolutionService resolutionService;
        private CountDownRadialTimer countDownTimer;

        protected FlowLayerStack flowLayerStack;

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            this.communicationChannel = communicationChannel;
        }

        public void RegisterFlowLayerStack(FlowLayerStack flowLayerStack)
        {
            this.flowLayerStack = flowLayerStack;
        }

        protected void Awake()
        {
            // Expects a CountDownRadialTimer on this object or its children; without one, the
            // subscription on the next line throws.
            countDownTimer = this.gameObject.GetComponentInChildren<CountDownRadialTimer>();
            countDownTimer.OnTimerExpired += HandleOnTimerExpired;    
        }

        protected void Start()
        {
            IServiceLocator srvLoc = ServiceLocator.Instance;
            this.adManager = srvLoc.Get<AdManager>();
            this.resolutionService = srvLoc.Get<GalvaVik.GameOverResolutionService>();
            this.party = srvLoc.Get<PartyService>();

            ConfigDataManager configDataManager = srvLoc.Get<ConfigDataManager>();
            Hashtable gameSettingsDataTable = configDataManager.GetHashtableForFileName("GameSettings.json");
            // Falls back to 10 when the key is absent.
            int maxFreeReviveCost = gameSettingsDataTable.GetInt("maxReviveCostForFreeRevive", 10);

            ReviveTransactionService reviveTransactionService = srvLoc.Get<ReviveTransactionService>();

            int reviveCost = reviveTransactionService.GetCost();

            UnityEngine.Debug.LogWarning("Disabled button disabling!" + reviveCost);
            // With the default limit of 10, a cost of 0 or 11 hides the button. A cost of 5 shows
            // it, but only while an incentivised ad is available.
            if (reviveCost == 0 || reviveCost > maxFreeReviveCost)
            {
                button.gameObject.SetActive(false);
            }
            else
            {
                button.Get<StickyButton>().Subscribe(OnClick);
                button.Get<StickyButton>().SetInteractive(adManager.IncentivisedAdAvailable);
                button.gameObject.SetActive(adManager.IncentivisedAdAvailable);
            }
        }

        private void OnClick()
        {
            SetInput(false);
            HideGameOverScreen();
            countDownTimer.PrintTime();
            countDownTimer.DisarmTimer();//prevent countdown "ZERO!" snd


            // Registering before the video plays makes RequestGameOver return false and send
            // nothing while the ad runs.
            resolutionService.RegisterReviver(this);
            RewardHandler rewardHandler = adManager.GetRewardHandler();
            adManager.SetRewardHandler(rewardHandler);
            adManager.PlayVideoForCurrency(new RewardCallback(OnIncentivisedVideoResult), false);
        }

        private void HandleOnTimerExpired()
        {
            StickyButton incentivisedReviveButton = button.Get<StickyButton>(null);
            incentivisedReviveButton.interactable = false;//WORKAROUND: for bug, timer expires after clicking

            // Unsubscribes, so any later expiry no longer reaches this handler.
            countDownTimer.OnTimerExpired -= HandleOnTimerExpired;
        }

        private void OnIncentivisedVideoResult(bool success, string name, int amount)
        {
            // The button is first refreshed from ad availability. On success it is then forced
            // non-interactive, so the revive cannot be taken a second time.
            button.Get<StickyButton>(null).SetInteractive(adManager.IncentivisedAdAvailable);
            button.gameObject.SetActive(adManager.IncentivisedAdAvailable);

            if (success)
            {
                button.Get<StickyButton>(null).SetInteractive(false);
                ServiceLocator.Instance.Get<ReviveTransactionService>().IncrementCost();

                // Resurrect is called on every party member. This handler stays registered on
                // success, so RequestGameOver keeps returning false.
                foreach (Character character in party)
                {
                    character.Resurrect();
                }

                communicationChannel.Invoke<CharacterSelected>(new CharacterSelected());
                ShowGameOverScreen();
                SetInput(true);
            }
            else
            {
                // On failure the hold on game over is released and the countdown restarts, giving
                // the player the normal timeout again.
                resolutionService.UnregisterReviver(this);
                ShowGameOverScreen();
                SetInput(true);
                countDownTimer.ResetAndRun();
            }
        }

        /// <summary>
        /// false pushes dimCanvas as a new layer and true removes the most recent one, so calls are
        /// meant to come in pairs.
        /// </summary>
        private void SetInput(bool enable)
        {
            if (enable)
            {
                if (dimStack.Count > 0)
                {
                    FlowLayer layer = dimStack.Pop();
                    flowLayerStack.RemoveLayer(layer);
                }
            }
            else
            {
                FlowLayer layer = flowLayerStack.PushLayer(dimCanvas);
                dimStack.Push(layer);
            }
        }

        /// <summary>
        /// Only alpha changes, and raycast and interactable settings on the CanvasGroup are left as
        /// they are. The CanvasGroup must sit on this same object.
        /// </summary>
        private void HideGameOverScreen()
        {
            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0.0f;
        }

        private void ShowGameOverScreen()
        {
            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.alpha = 1.0f;
        }
    }
}
