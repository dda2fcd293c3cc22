/*
 * Fills a confirmation panel with the transaction that was most recently queued in the
 * recent-transactions service. Services are fetched in Awake. Each time the object is enabled, it
 * pops one pair. For transactions with the instanced tag, it sets the icon and a
 * name-and-description text, hands the transaction to the purchase button, and subscribes to the
 * button's result. A result without errors sends Close through the channel set by
 * RegisterCommunicationChannel, and the pair's callback receives every result.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using Store;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
    public class TransactionConfirmation : MonoBehaviour, ICommunicant
    {
        [SerializeField] private LocalizedText text;
        [SerializeField] private UIElement     button;
        [SerializeField] private Image icon;

        private RecentTransactionsService   recentTransactions;
        private CommodityDescriptionLibrary descriptionLibrary;
        private CommoditySpriteLibrary      spriteLibrary;
        private IEventDispatcher            communicationChannel;

        private void Awake()
        {
            recentTransactions = ServiceLocator.Instance.Get<RecentTransactionsService>();
            descriptionLibrary = ServiceLocator.Instance.Get<CommodityDescriptionLibrary>();
            spriteLibrary      = ServiceLocator.Instance.Get<CommoditySpriteLibrary>();
        }

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            this.communicationChannel = communicationChannel;
        }

        private void OnEnable()
        {
            // Runs on every enable. Pairs without the instanced tag leave the icon, text and
            // button as they were.
            RecentTransactionsService.TransactionCallbackPair pair = recentTransactions.Pop();
            if (pair.Transaction.HasTags(Tags.InstancedTag))
            {
                var commodity = new CommodityType(pair.Transaction.Identifier);
                icon.sprite = spriteLibrary.GetSprite(commodity);
                // GetComponentInChildren also checks the serialized object itself. The new string
                // is a blank line, then the name in a gold color tag, then the description on the
                // next line.
                var newText = text.GetComponentInChildren<LocalizedText>();
                newText.UpdateText(new Sticky.Utils.Localization.UnlocalizedStringItem 
                        (string.Format("\n<color=#E3A62BFF>{0}</color>\n{1}",
                                       descriptionLibrary.GetCommodityName(commodity).Value,
                                       descriptionLibrary.GetCommodityDescription(commodity).Value),
                         StringItem.Effect.NoEffect));
                WalletTransactionButton purchaseButton = button.Get<WalletTransactionButton>();
                purchaseButton.SetData(pair.Transaction);
                // Close goes out only when the result has no errors, and before the pair's
                // callback runs.
                purchaseButton.OnTransactionResult += (i, t, tr) => {
                    if (!tr.HasErrors)
                    {
                        communicationChannel.Invoke(new Close());
                    }
                    pair.Callback(i, t, tr);
                };
            }
        }
    }
}
