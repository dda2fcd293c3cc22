/*
 * Fills a purchase confirmation panel each time it is enabled and raises an event each time it is
 * disabled. Awake fetches the services and OnEnable pops the most recent transaction, writing its
 * icon and first benefit into localized texts. OnDisable then reports that same transaction
 * through the global events.
 */
namespace MazeRunner {

    using UnityEngine;
    using UnityEngine.UI;

    using Sticky;
    using Sticky.Utils;
    using Sticky.Utils.Services;
    using Sticky.Utils.Localization;

    using SLinq;

    using Store;

    public class IAPTransactionSuccessful : MonoBehaviour {
        [SerializeField] private Image transactionIcon;
        [SerializeField] private UIElement descriptionTextElement;
        [SerializeField] private UIElement background;

        private CommodityDescriptionLibrary commodityDescriptionLibrary;
        private RecentTransactionsService recentTransactions;
        private GlobalEvents globalEvents;
        private TransactionDescriptionLibrary transactionDescriptionLibrary;
        private BenefitVisualizationService benefitVisualizationService;
        /// <summary>
        /// Set in OnEnable and read in OnDisable, so the event carries the transaction that was
        /// displayed.
        /// </summary>
        private Transaction currentTransaction;
        private Wallet wallet;

        /// <summary>
        /// Carries the transaction whose panel was just disabled, for listeners on the global
        /// events.
        /// </summary>
        public class TransactionHandledEvent : IEvent {
            public readonly Transaction Transaction;
            public TransactionHandledEvent(Transaction transaction) {
                this.Transaction = transaction;
            }
        }

        // Use this for initialization
        void Awake() {
            recentTransactions = ServiceLocator.Instance.Get<RecentTransactionsService>();
            transactionDescriptionLibrary = ServiceLocator.Instance.Get<TransactionDescriptionLibrary>();
            globalEvents = ServiceLocator.Instance.Get<GlobalEvents>();
            benefitVisualizationService = ServiceLocator.Instance.Get<BenefitVisualizationService>();
            wallet = ServiceLocator.Instance.Get<Wallet>();
            commodityDescriptionLibrary = ServiceLocator.Instance.Get<CommodityDescriptionLibrary>();
        }

        void OnEnable() {
            // Pops rather than peeks, so every enable consumes one recent transaction, and
            // enabling the panel twice shows two different transactions.
            currentTransaction = recentTransactions.Pop().Transaction;
            transactionIcon.sprite = transactionDescriptionLibrary.GetSprite(currentTransaction);

            // Only the first benefit and the first visualization string are shown, and any further
            // benefits of the transaction are left out.
            var benefits = currentTransaction.GetBenefits(wallet);
            var benefitValue = benefits.First();
            var benefitDescription = benefitVisualizationService.GetVisualizations(currentTransaction, wallet)[0].String;
            var commodityDescription = (string)commodityDescriptionLibrary.GetCommodityName(benefitValue.Type);

            var localized = this.descriptionTextElement.Get<UIElementTextSetting>().GetComponentInChildren<LocalizedText>();
            // The "value" variable receives the commodity name and "number" receives the benefit
            // string, both passed as already-final text with no effect applied.
            localized.SetVariable("value", new UnlocalizedStringItem(commodityDescription, StringItem.Effect.NoEffect));
            localized.SetVariable("number", new UnlocalizedStringItem(benefitDescription, StringItem.Effect.NoEffect));

            // The background text receives only the commodity name.
            var backgroundLocalized = this.background.Get<UIElementTextSetting>().GetComponentInChildren<LocalizedText>();
            backgroundLocalized.SetVariable("value", new UnlocalizedStringItem(commodityDescription,
                                                                               StringItem.Effect.NoEffect));
            
        }

        void OnDisable() {
            // Unity calls this on every disable, including when the object is destroyed while
            // active or when its parent is turned off.
            globalEvents.Invoke(new TransactionHandledEvent(currentTransaction));
        }
    }
}
