/*
 * Builds a screen that offers to buy, with gems, the commodities a failed transaction lacked.
 * Every helper peeks at the same head of the failed-transaction service without removing it.
 * GetTransaction wraps the missing quantities as the benefit of a new "buyout." transaction, and
 * prices it at the sum of their gem conversions. That transaction is handed to the buy button. The
 * icon and one display row per missing commodity describe the purchase, and a successful result
 * sends PopupRetry over the communication channel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Sticky.Utils;
using Sticky.Utils.Services;
using Store;

namespace MazeRunner
{
    public class BuyoutWithGemsScreen : MonoBehaviour, ICommunicant
    {
        [SerializeField]
        private int commodityDisplayHeight = 120;
        [SerializeField]
        [UIElementID]
        private string commodityDisplayPrefab;
        [SerializeField]
        private Transform commodityArea;
        [SerializeField]
        private UIElement buyButton;
        [SerializeField]
        private Image transactionIcon;
        
        private TransactionFailedService transactionFailedService;
		private CommodityConversionService commodityConversionService;
        private GalvaVik.PaletteService paletteService;
        private OutfitSpriteLibrary outfitSpriteLibrary;
        private CommoditySpriteLibrary commoditySpriteLibrary;
        private UIElementBuilderService builderService;
        private IEventDispatcher communicationChannel;

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            this.communicationChannel = communicationChannel;
        }

        protected void Start()
        {
            // Hooking up the screen with the correct transaction
            transactionFailedService = ServiceLocator.Instance.Get<TransactionFailedService>();
            commodityConversionService = ServiceLocator.Instance.Get<CommodityConversionService>();
            outfitSpriteLibrary = ServiceLocator.Instance.Get<OutfitSpriteLibrary>();
            commoditySpriteLibrary = ServiceLocator.Instance.Get<CommoditySpriteLibrary>();
            builderService = ServiceLocator.Instance.Get<UIElementBuilderService>();
            paletteService = ServiceLocator.Instance.Get<GalvaVik.PaletteService>();

            // The transaction, the icon and the rows all read the event from Peek, so they
            // describe the same failure only if the service head does not change during Start.
            var tx = GetTransaction();

            buyButton.Get<WalletTransactionButton>().SetData(tx);
            // Subscribed after SetData, so the callback is tied to the buyout transaction just
            // assigned.
            buyButton.Get<WalletTransactionButton>().OnTransactionResult += Callback;
            
            transactionIcon.sprite = GetIcon();
            FillCommodityArea();
        }

        /// <summary>
        /// Gets the icon for the transaction.
        /// </summary>
        /// <returns>The icon.</returns>
        private Sprite GetIcon()
        {
            var failedEvent = transactionFailedService.Peek();
            Sprite iconSprite;
            
            // The sprite libraries are keyed by a commodity type built from the failed
            // transaction's identifier.
            var commodityType = new CommodityType(failedEvent.Transaction.Identifier);
            if(failedEvent.Transaction.HasTags(Store.Tags.OutfitTag))
            {
                // When a palette picker is returned, the outfit icon uses the color that picker
                // selected for this transaction. A null result falls back to the outfit's default
                // sprite.
                var palettePicker = paletteService.PopRecentPalette();
                if(palettePicker != null)
                {
                    var pickerColor = palettePicker.SelectedColor(failedEvent.Transaction);
                    iconSprite = outfitSpriteLibrary.GetSprite(commodityType, pickerColor);
                }
                else
                {
                    iconSprite = outfitSpriteLibrary.GetSprite(commodityType);
                }
            }
            else
            {
                iconSprite = commoditySpriteLibrary.GetSprite(commodityType);
            }
            
            return iconSprite;
        }

        /// <summary>
        /// Checks the tier cost and returns the corresponding cost object.
        /// </summary>
        /// <returns>The cost.</returns>
        private ICost GetCost()
        {
            var failedEvent = transactionFailedService.Peek();
            // The cost is a single hard currency quantity, the total gem value of everything
            // missing.
            var quantity = Convert(failedEvent);
            
            return new CommodityCost(quantity);
        }

        /// <summary>
        /// Gets the missing commodities in an array of commodity quantity.
        /// </summary>
        /// <returns>The missing commodities.</returns>
        /// <param name="evt">Evt.</param>
        private List<CommodityQuantity> GetMissingCommodities(TransactionFailedEvent evt)
        {
            var missingCommodities = new List<CommodityQuantity>();
            
            // Find out what commodities we are missing
            foreach (var quantity in transactionFailedService.GetMissingQuantities(evt))
            {
				// Copies the missing quantities unchanged; these become the benefit the buyout
				// grants.
				missingCommodities.Add(quantity);
            }
            
            return missingCommodities;
        }
        
        private CommodityQuantity Convert(TransactionFailedEvent e)
        {
            float missingHardCurrency = 0.0f;
            
            // Find out what commodities we are missing
            foreach (var quantity in transactionFailedService.GetMissingQuantities(e))
            {
				// Each missing quantity is converted to gems and the results are summed. Example:
				// if 300 coins convert to 15 gems and 2 keys to 10 gems, the buyout costs 25 gems.
				missingHardCurrency += commodityConversionService.ConvertToGems(quantity).Quantity;
            }
            
            return new CommodityQuantity(Commodities.HardCurrency, missingHardCurrency);
        }

        /// <summary>
        /// Fills the commodity area with the commodity display prefabs.
        /// </summary>
        private void FillCommodityArea()
        {
            var failedEvent = transactionFailedService.Peek();
            
            // Find out what commodities we are missing
            foreach (var quantity in transactionFailedService.GetMissingQuantities(failedEvent))
            {
                // One display row is built under commodityArea for each missing quantity, in the
                // order the service returns them.
                var resultPrefab = builderService.Build(commodityDisplayPrefab, commodityArea);
                var field = resultPrefab.Get<CommodityQuantityField>();
                field.SetData(quantity);
                
                var resultTransform = resultPrefab.Get<UIElementTransformSetting>();
                // A layout element is added before its preferred height is set, so every row gets
                // commodityDisplayHeight, 120 by default.
                resultTransform.AddLayoutElement();
                resultTransform.GetComponent<LayoutElement>().preferredHeight = commodityDisplayHeight;
            }
        }

        /// <summary>
        /// Gets the transaction to trigger from this menu.
        /// </summary>
        /// <returns>The transaction.</returns>
        private Transaction GetTransaction()
        {
            var failedEvent = transactionFailedService.Peek();
            // The "buyout." prefix gives this purchase its own identifier, separate from the
            // transaction that failed.
            var tx = new Transaction("buyout." + failedEvent.Transaction.Identifier);
            tx.AddTags(Store.Tags.AnalyseTag);
            
            // Create a new tier that will be the one with all the benefits, taking care of these resources!
            var tier = new Tier();
            tier.SetRepeatable(true);
            
            var cost = GetCost();
            var missingCommodities = GetMissingCommodities(failedEvent);

            // The tier grants exactly the missing quantities in return for their summed gem cost.
            tier.AddBenefit(missingCommodities);
            tier.AddCost(cost);
            
            tx.AddTier(tier);
            return tx;
        }
        
        private void Callback(Inventory inventory, Transaction transaction, TransactionResult errorData)
		{
			// Only a result without errors sends PopupRetry. A failed buyout sends nothing from
			// here.
			if(!errorData.HasErrors)
			{
				// Trigger successfull transaction event.
				this.communicationChannel.Invoke(new PopupRetry());
			}
		}
    }
}
