/*
 * Drives a phone-style keypad screen. It builds twelve keys and forwards digit presses to
 * SupplyCrateService. It then reacts to the service's key state by either buying a character
 * bundle or granting hard currency. Each digit press appends to the service's number and
 * immediately re-checks it, so a code redeems as soon as its last digit is typed. The lost-code
 * key asks the service through a callback and is blocked by a timer while a request is
 * outstanding. Results are shown by pushing the inputResult layer onto the flow stack, so
 * RegisterFlowLayerStack must have run before any press reaches a redemption path.
 */
using Store;
using Sticky.Utils;
using Sticky.Utils.Analytics;
using Sticky.Utils.Localization;
using Sticky.Utils.Services;
using System.Collections;
using UnityEngine;

namespace MazeRunner
{
    public class SupplyCrate : MonoBehaviour, IInteractive, ICommunicant, Sticky.Utils.Flow.ILayerStackInteractor
    {
        /// <summary>
        /// Element id handed to UIElementBuilderService to create each of the twelve keys.
        /// </summary>
        [SerializeField] [UIElementID] private string keypadKey;
        [SerializeField] private Transform keysArea;
        [SerializeField] private LocalizedText input;
        /// <summary>
        /// Layer pushed to show the outcome of any completed code check, whether it succeeded or
        /// not.
        /// </summary>
        [SerializeField] private Sticky.Utils.Flow.FlowCanvas inputResult;
        /// <summary>
        /// Object shown while a lost-code request is blocked; BlockRequestLostKey hides it again
        /// when the timer ends.
        /// </summary>
        [SerializeField] private GameObject disable;

        private UIElementBuilderService builderService;
        private SupplyCrateService supplyCrateService;
        private RecentTransactionsService recentTransactions;
        private IAnalyticsService analyticsService;
        private ChapterService chapterService;
        private StageService stageService;

        private Sticky.Utils.Flow.FlowLayerStack flStack;
        private Sticky.Utils.IEventDispatcher dispatcher;
        private Store.Catalog catalog;
        private Store.Wallet wallet;

        private bool interactive;
        /// <summary>
        /// Set only after a successful secret-code purchase; it makes the next EnableInteraction
        /// call close the screen.
        /// </summary>
        private bool bought;
        /// <summary>
        /// True from the start of a purchase until its callback fires, whatever the result; OnClick
        /// ignores every key meanwhile.
        /// </summary>
        private bool isAwaitingTransaction;

        /// <summary>
        /// Null until the first lost-code request; while it evaluates true, further lost-code
        /// presses are ignored.
        /// </summary>
        private Timer lostKeyRequestTimer;

        protected void Awake()
        {
            IServiceLocator serviceLocator = ServiceLocator.Instance;
            recentTransactions = serviceLocator.Get<RecentTransactionsService>();
            builderService = serviceLocator.Get<UIElementBuilderService>();
            supplyCrateService = serviceLocator.Get<SupplyCrateService>();
            recentTransactions = serviceLocator.Get<RecentTransactionsService>();
            analyticsService = serviceLocator.Get<AmazonAnalyticsService>();
            chapterService = serviceLocator.Get<ChapterService>();
            stageService = serviceLocator.Get<StageService>();
            catalog = serviceLocator.Get<Store.Catalog>();
            wallet = serviceLocator.Get<Store.Wallet>();
        }

        public void RegisterFlowLayerStack(Sticky.Utils.Flow.FlowLayerStack stack)
        {
            flStack = stack;
        }

        public void RegisterCommunicationChannel(Sticky.Utils.IEventDispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public bool IsInteractive
        {
            get { return interactive; }
        }

        /// <summary>
        /// Once a secret code has been bought, regaining interaction closes the screen through the
        /// dispatcher, so RegisterCommunicationChannel must have run before this.
        /// </summary>
        public void EnableInteraction()
        {
            interactive = true;
            if (bought)
            {
                dispatcher.Invoke(new Close());
            }
        }

        public void DisableInteraction()
        {
            interactive = false;
        }

        protected void Start()
        {
            SetupGraphics();
            // Shows whatever number the service already holds, so a number still kept by the
            // service reappears when the screen opens.
            input.UpdateText(new UnlocalizedStringItem(supplyCrateService.CurrentNumber, StringItem.Effect.NoEffect));
        }

        /// <summary>
        /// Builds keys 1 to 12 in order and lays out letters like a phone pad by advancing
        /// currentChar. Keys 2-6 take three letters each (ABC, DEF, GHI, JKL, MNO), key 7 takes
        /// PQRS, key 8 TUV and key 9 WXYZ. Keys 1 and 11 hide their letters. Keys 10 and 12 get
        /// neither a number nor letters here and keep what the prefab shows.
        /// </summary>
        private void SetupGraphics()
        {
            char currentChar = 'A';
            for (int i = 1; i <= 12; ++i)
            {
                UIElementPrefab prefab = builderService.Build(keypadKey, keysArea);

                var textItems = prefab.GetAll<UIElementTextSetting>();
                UIElementTextSetting numberText = textItems[0];
                UIElementTextSetting lettersText = textItems[1];
                StickyButton button = prefab.Get<StickyButton>();

                // Copies the loop variable so each listener captures its own key index rather than
                // the final value of i.
                int iCopy = i;
                button.onClick.AddListener(() => OnClick(iCopy));
                if (i != 10 && i != 12)
                {
                    numberText.SetData(new UnlocalizedStringItem(i.ToString(), StringItem.Effect.NoEffect));
                }

                // Key 11 is the zero key: its listener is replaced so it reports 0 instead of 11,
                // leaving 10 and 12 as the only indices OnClick treats as commands.
                if (i == 11)
                {
                    numberText.SetData(new UnlocalizedStringItem("0", StringItem.Effect.NoEffect));
                    button.onClick.RemoveAllListeners();
                    button.onClick.AddListener(() => OnClick(0));
                    lettersText.gameObject.SetActive(false);
                }

                if (i == 1)
                {
                    lettersText.gameObject.SetActive(false);
                    continue;
                }

                // Only key 1 reaches continue; keys 10, 11 and 12 fall through both branches below
                // and leave currentChar unchanged.
                if (i >= 2 && i <= 6 || i== 8)
                {
                    string s = string.Format("{0}{1}{2}", currentChar, (char)(currentChar + 1), (char)(currentChar + 2));
                    currentChar = (char)(currentChar+3);
                    lettersText.SetData(new UnlocalizedStringItem(s, StringItem.Effect.NoEffect));
                }
                else if (i == 7 || i == 9)
                {
                    string s = string.Format("{0}{1}{2}{3}", currentChar, (char)(currentChar + 1), (char)(currentChar + 2), (char)(currentChar + 3));
                    currentChar = (char)(currentChar + 4);
                    lettersText.SetData(new UnlocalizedStringItem(s, StringItem.Effect.NoEffect));
                }
            }
        }

        /// <summary>
        /// Handles every key: 10 deletes a digit, 12 requests a lost-code check, and 0-9 append a
        /// digit. All presses are ignored while a lost-code response or a purchase is pending. The
        /// display is refreshed at the end even when nothing changed.
        /// </summary>
        private void OnClick(int i)
        {
            if (supplyCrateService.IsAwaitingLostKeyResponse() || isAwaitingTransaction)
            {
                return;
            }
            if (i == 10)
            {
                supplyCrateService.RemoveDigit();
            }
            else if (i == 12)
            {
                // A second key-12 press while the timer started by the first still runs does
                // nothing.
                if (!lostKeyRequestTimer)
                {
                    // RedeemLostCode is passed as the callback and receives the quantity of hard
                    // currency to grant.
                    supplyCrateService.UpdateLostKeyState(RedeemLostCode);
                    disable.SetActive(true);
                    StartCoroutine(BlockRequestLostKey());
                }
            }
            else if (supplyCrateService.CurrentNumber.Length < 15)
            {
                // Digits are capped at 15; a sixteenth digit press is ignored and the display just
                // refreshes.
                supplyCrateService.AddDigit(i);
                // The state is recomputed after every digit so RedeemSecretKey can react as soon
                // as the number matches; a NONE state shows nothing.
                supplyCrateService.UpdateSecretKeyState();
                RedeemSecretKey();
            }


            input.UpdateText(new UnlocalizedStringItem(supplyCrateService.CurrentNumber, StringItem.Effect.NoEffect));
        }

        /// <summary>
        /// Grants the given quantity of hard currency and logs the code only when the state is
        /// LOST_KEY_FINE. Any other state still pushes the result layer, so an unsuccessful lookup
        /// is shown too.
        /// </summary>
        private void RedeemLostCode(int quantity)
        {
            if (supplyCrateService.LastKeyState == SupplyCrateService.State.LOST_KEY_FINE)
            {
                wallet.AddCommodityQuantity(new CommodityQuantity(Commodities.HardCurrency, quantity), null);
                analyticsService.SendEvent("LostCode_Redeemed",
                    new System.Collections.Generic.Dictionary<string, System.IConvertible>
                    {
                        {"code", supplyCrateService.CurrentNumber.ToString()},
                        {"chapter", chapterService.CurrentChapter.ChapterNumber.ToString()},
                        {"stage", stageService.CurrentStage.StageNumber.ToString()}
                    });
            }
            flStack.PushLayer(inputResult);
        }

        private void RedeemSecretKey()
        {
            if (supplyCrateService.LastKeyState == SupplyCrateService.State.SECRET_KEY_FINE)
            {
                // Builds a fresh instance transaction and copies every tier of the catalog
                // transaction tagged secret_chest, so the purchase grants the same contents under
                // this transaction's own tags.
                Transaction t = new Transaction("brenda", true);
                t.AddTags(new Tag("instanced"), new Tag("character"), new Tag("track"), new Tag("analyse"), new Tag("color_brenda"));
                var transaction = catalog.FindTransaction(new Tag("secret_chest"));
                foreach (Tier tier in transaction.Tiers)
                {
                    t.AddTier(tier);
                }
                isAwaitingTransaction = true;
                wallet.AttemptBuyNewInstance(t, (Inventory inv, Transaction trans, TransactionResult tr) =>
                {
                    // Saving the award, recording the transaction, showing the result and setting
                    // bought all happen only on success; a failed purchase just releases the key
                    // lock below.
                    if (!tr.HasErrors)
                    {
                        analyticsService.SendEvent("Promo_ChestRedeemed",
                            new System.Collections.Generic.Dictionary<string, System.IConvertible>
                            {
                                {"chapter", chapterService.CurrentChapter.ChapterNumber.ToString()},
                                {"stage", stageService.CurrentStage.StageNumber.ToString()}
                            });
                        supplyCrateService.SaveAward();
                        recentTransactions.Push(t);
                        flStack.PushLayer(inputResult);
                        bought = true;
                    }
                    isAwaitingTransaction = false;
                }, true);
            }
            else if (supplyCrateService.LastKeyState != SupplyCrateService.State.NONE)
            {
                // Any state other than NONE and SECRET_KEY_FINE shows the result layer without
                // buying anything.
                flStack.PushLayer(inputResult);
            }
        }

        /// <summary>
        /// Starts the five-second timer and polls it once per frame. When it stops evaluating true,
        /// the blocking object is hidden and key 12 can request again.
        /// </summary>
        private IEnumerator BlockRequestLostKey()
        {
            lostKeyRequestTimer = new Timer(5.0f, true);
            while (lostKeyRequestTimer)
            {
                yield return null;
            }
            disable.SetActive(false);
        }
    }
}
