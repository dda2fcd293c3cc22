/*
 * Shows a confirmation panel for buying an outfit, listing each required commodity against what
 * the wallet holds. Awake fetches the services and wires the buy button to OnBuy. Each enable pops
 * the latest transaction pair, and for instanced-tag transactions shows the outfit sprite and
 * rebuilds the cost rows. OnBuy asks the wallet to buy a new instance of the stored transaction.
 * On success it sends Close through the channel given by RegisterCommunicationChannel, and it
 * forwards every result to the pair's callback.
 */
using System;
using Sticky.Utils;
using Sticky.Utils.Services;
using Store;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
    public class TransactionOutfitConfirmation : MonoBehaviour, ICommunicant
    {
        [SerializeField] private Image outfit;
        [SerializeField] private UIElement buyButton;
        [SerializeField] private Transform commodityDisplayArea;
        [SerializeField, UIElementID] private string partsDisplayPrefab;

        private RecentTransactionsService           recentTransactions;
        private IEventDispatcher                    communicationChannel;
        private CommoditySpriteLibrary              spriteLibrary;
        private CostVisualizationService            costVisualizationService;
        private RecentTransactionsService.TransactionCallbackPair transactionPair;
        private Wallet                              wallet;
        private UIElementBuilderService             builderService;

        protected void Awake()
        {
            recentTransactions =
                ServiceLocator.Instance.Get<RecentTransactionsService>();
            spriteLibrary = ServiceLocator.Instance.Get<CommoditySpriteLibrary>();
            // The listener is added once. OnBuy then acts on whichever pair the most recent enable
            // stored.
            buyButton.Get<StickyButton>().onClick.AddListener(OnBuy);
            wallet = ServiceLocator.Instance.Get<Wallet>();
            builderService = ServiceLocator.Instance.Get<UIElementBuilderService>();
            costVisualizationService =
                ServiceLocator.Instance.Get<CostVisualizationService>();
        }

        protected void OnEnable()
        {
            // Kept in a field because OnBuy runs later, when the button is clicked.
            transactionPair = recentTransactions.Pop();
            if (transactionPair.Transaction.HasTags(Tags.InstancedTag))
            {
                var commodity = new CommodityType(transactionPair.Transaction.Identifier);
                outfit.sprite = spriteLibrary.GetSprite(commodity);
                SetupGraphics();
            }
        }

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            this.communicationChannel = communicationChannel;
        }

        private void SetupGraphics()
        {
            bool canBuy = true;
            // Removes the rows from an earlier enable. Unity defers Destroy to the end of the
            // frame, so the old rows still exist while the new ones are built.
            foreach (Transform child in commodityDisplayArea)
            {
                Destroy(child.gameObject);
            }
            // Costs come from the tier the wallet can currently buy. Each cost is cast to
            // CommodityCost, so any other ICost type throws InvalidCastException.
            foreach (ICost cost in transactionPair.Transaction.GetCurrentBuyableTier(wallet).GetCosts())
            {
                CommodityQuantity requiredCommodity = ((CommodityCost)cost).Quantity;
                CommodityQuantity currentCommodity = wallet.GetCommodityQuantity(requiredCommodity.Type);
                // Controls the row highlight. Holding 3 of 5 needed highlights the row; holding
                // exactly 5 does not.
                bool hasEnough = currentCommodity.Quantity >= requiredCommodity.Quantity;
                if (canBuy && !hasEnough)
                {
                    canBuy = false;
                }
                UIElementPrefab element = builderService.Build
                        (partsDisplayPrefab, commodityDisplayArea);
                var field = element.Get<HighlightedCommodityQuantityField>();
                // Items other than soft and hard currency show held/required next to the item's
                // sprite. The currencies take the plain required quantity instead.
                if (requiredCommodity.Type != Commodities.SoftCurrency &&
                    requiredCommodity.Type != Commodities.HardCurrency)
                {
                    string formattedRequiredQuantity =
                        costVisualizationService.GetFormattedQuantity(requiredCommodity);
                    string formattedCurrentQuantity =
                        costVisualizationService.GetFormattedQuantity(currentCommodity);
                    // Caps the held figure at the requirement. Holding 8 of 5 shows 5/5, while
                    // holding 3 shows 3/5.
                    if (currentCommodity.Quantity > requiredCommodity.Quantity)
                    {
                        formattedCurrentQuantity = formattedRequiredQuantity;
                    }
                    Sprite commoditySprite =
                        spriteLibrary.GetSprite(currentCommodity.Type);
                    field.SetData(new SpriteStringPair
                                  (commoditySprite, formattedCurrentQuantity + "/" +
                                                    formattedRequiredQuantity));
                }
                else
                {
                    field.SetData(requiredCommodity);
                }
                field.SetHighlight(!hasEnough);
            }
        }

        private void OnBuy()
        {
            // A result without errors closes the panel through the registered channel. The pair's
            // callback receives the result either way.
            wallet.AttemptBuyNewInstance(transactionPair.Transaction,(i, t, tr) => {
                if (!tr.HasErrors)
                {
                    communicationChannel.Invoke(new Close());
                }
                transactionPair.Callback(i, t, tr);
            }, true);
        }
    }
}
