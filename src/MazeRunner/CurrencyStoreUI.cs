/*
 * Lists store offers as built UI rows, dims input while a purchase runs, and shows a success popup
 * before reporting the result. ShowTransactions clears the container, builds optional extra
 * buttons and one CurrencyStoreTransactionUI per transaction, and subscribes to each row's buy and
 * result events. A buy pushes a dim layer on the flow layer stack. The result pops that layer and,
 * on success, records the transaction and pushes the success canvas, raising OnTransactionResult
 * only once that popup closes. RegisterFlowLayerStack must run before anything is bought or extra
 * buttons are built, and the services fetched in OnEnable must exist before ShowTransactions.
 */
using System;
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using Store;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
    public class CurrencyStoreUI : MonoBehaviour, ICommunicant, ILayerStackInteractor
    {
        [SerializeField]
        private Transform containerRoot;

        [SerializeField]
        private UIElement backButtonElement;

        [SerializeField, UIElementID]
        private string transactionUIPrefab;

        [SerializeField]
        private FlowCanvas dimCanvas;

        [SerializeField]
        private FlowCanvas purchaseSucceededCanvas;
		
        private IEventDispatcher communicationChannel;
        private Wallet wallet;
        private TransactionDescriptionLibrary transactionDescriptionLibrary;
        private BenefitVisualizationService benefitVisualizationService;
        private UIElementBuilderService builderService;
        private RecentTransactionsService recentTransactions;

        /// <summary>
        /// One dim layer per purchase in flight. Each buy pushes one and each result pops one, so
        /// overlapping purchases keep the screen dimmed until the last one finishes.
        /// </summary>
        private Stack<FlowLayer> dimStack = new Stack<FlowLayer>();
        /// <summary>
        /// Rows currently under containerRoot; emptied by RemoveCurrentTransactions together with
        /// extraButtons.
        /// </summary>
        private readonly List<CurrencyStoreTransactionUI> activeUIs = new List<CurrencyStoreTransactionUI>();
        private readonly List<UIElementPrefab> extraButtons = new List<UIElementPrefab>();

        private Button BackButton => backButtonElement.Get<StickyButton>();

        protected FlowLayerStack flowLayerStack;

        /// <summary>
        /// Starts with an empty handler so it can be invoked without a null check.
        /// </summary>
        public event Action onInitialized = () => { };

        public void RegisterFlowLayerStack(FlowLayerStack flowLayerStack)
        {
            this.flowLayerStack = flowLayerStack;
        }

        private void Awake()
        {
            BackButton.onClick.AddListener(OnBackButtonClickedEvent);
        }

        /// <summary>
        /// Services are fetched on every enable, and onInitialized fires afterwards so listeners
        /// can call ShowTransactions with them in place.
        /// </summary>
        protected void OnEnable()
        {
            wallet = ServiceLocator.Instance.Get<Wallet>();
            transactionDescriptionLibrary = ServiceLocator.Instance.Get<TransactionDescriptionLibrary>();
            benefitVisualizationService = ServiceLocator.Instance.Get<BenefitVisualizationService>();
            builderService = ServiceLocator.Instance.Get<UIElementBuilderService>();
            recentTransactions = ServiceLocator.Instance.Get<RecentTransactionsService>();

            onInitialized();
        }

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            if (communicationChannel == null)
            {
                throw new ArgumentNullException("communicationChannel cannot be null.");
            }

            this.communicationChannel = communicationChannel;
        }

        /// <summary>
        /// Extra buttons are built before the offers, so they come first under containerRoot. Each
        /// transaction is compared with highlight using ==, and a null highlight marks nothing.
        /// </summary>
        public void ShowTransactions(List<Transaction> transactions, IEnumerable<string> extraButtonIDs, Transaction highlight = null)
        {
            RemoveCurrentTransactions();

            foreach (string extraUiId in extraButtonIDs)
            {
                UIElementPrefab extraButton = builderService.Build(extraUiId, containerRoot);
                // Passes this UI's flow layer stack to every ILayerStackInteractor on the built
                // button, so it can push layers on the same stack.
                foreach (MonoBehaviour behaviour in extraButton.GetComponents<MonoBehaviour>())
                {
                    if (behaviour is ILayerStackInteractor)
                    {
                        (behaviour as ILayerStackInteractor).RegisterFlowLayerStack(flowLayerStack);
                    }
                }
                extraButtons.Add(extraButton);
            }

            foreach (Transaction transaction in transactions)
            {
                UIElementPrefab prefab = builderService.Build(transactionUIPrefab, containerRoot);
                CurrencyStoreTransactionUI ui = prefab.Get<CurrencyStoreTransactionUI>();

                // The row raises BuyEvent when a purchase starts and OnTransactionResult when it
                // ends; these drive SetInput(false) and SetInput(true).
                ui.OnTransactionResult += HandleOnTransactionResult;
                ui.BuyEvent += HandleBuyEvent;

                ui.Initialize(wallet, transaction, benefitVisualizationService, transactionDescriptionLibrary);
                ui.SetHighlight(transaction == highlight);

                activeUIs.Add(ui);
            }
        }

        private void HandleBuyEvent(CurrencyStoreTransactionUI instance, Transaction transaction)
        {
            SetInput(false);
        }

        /// <summary>
        /// A failed result only lifts the dim; a successful one also records the transaction and
        /// shows the popup.
        /// </summary>
        private void HandleOnTransactionResult(Inventory inventory, Transaction transaction, TransactionResult result)
        {
            if (!result.HasErrors)
            {
                recentTransactions.Push(transaction);
                // The popup is pushed before SetInput(true) removes the dim layer.
                FlowLayer popupLayer = flowLayerStack.PushLayer(purchaseSucceededCanvas);
				// Declared as null first so the lambda can refer to itself and unsubscribe on its
				// first call, which makes the forward fire once per purchase.
				Action<FlowLayer> callback = null;
                callback = f =>
                {
                    popupLayer.FlowLayerClosed -= callback;
                    if (OnTransactionResult != null)
                    {
                        OnTransactionResult(inventory, transaction, result);
                    }
                };
                popupLayer.FlowLayerClosed += callback;
            }

            SetInput(true);
        }

        public event TransactionResultHandler OnTransactionResult;
        public delegate void TransactionResultHandler(Inventory inventory, Transaction transaction, TransactionResult result);

        private void RemoveCurrentTransactions()
        {
            // DestroyImmediate removes the old objects from containerRoot at once rather than at
            // the end of the frame as Destroy would, so a rebuild in the same frame starts from an
            // empty container.
            foreach (UIElementPrefab extraButton in extraButtons)
            {
                DestroyImmediate(extraButton.gameObject);
            }
            extraButtons.Clear();

            for (int i = activeUIs.Count - 1; i >= 0; i--)
            {
                CurrencyStoreTransactionUI ui = activeUIs[i];
                ui.BuyEvent -= HandleBuyEvent;
                ui.OnTransactionResult -= HandleOnTransactionResult;
                DestroyImmediate(ui.gameObject);
            }
            activeUIs.Clear();
        }

        private void OnBuyEvent(CurrencyStoreTransactionUI instance, Transaction transaction)
        {
        }

        /// <summary>
        /// Enabling pops at most one dim layer and does nothing if none is stacked; disabling
        /// always pushes a new one.
        /// </summary>
        private void SetInput(bool enable)
        {
            Debug.Log("Set Input: " + enable);
            if (enable)
            {
                if (dimStack.Count > 0)
                {
                    Debug.Log("Poppin' the stack.");
                    flowLayerStack.RemoveLayer(dimStack.Pop());
                }
            }
            else
            {
                Debug.Log("Pushin' the stack.");
                dimStack.Push(flowLayerStack.PushLayer(dimCanvas));
            }
        }

        private void OnBackButtonClickedEvent()
        {
            // Closing is left to whatever listens on the channel, so RegisterCommunicationChannel
            // must have run first.
            communicationChannel.Invoke(new Close());
        }

        private static void Log(string message)
        {
            Debug.Log(string.Format("<color=yellow>[CurrencyStoreUI] {0}</color>", message));
        }

    }
}
