/*
 * Shows the icon of the outfit from the most recent transaction when the screen is enabled. When
 * disabled, it broadcasts that transaction as handled through the global events service. OnEnable
 * must run before OnDisable so that currentTransaction is already set from Pop. The palette
 * service supplies the color chosen for instanced outfits.
 */
using UnityEngine;
using UnityEngine.UI;
using GalvaVik;

namespace MazeRunner
{
    public class OutfitTransactionSuccessful : MonoBehaviour
    {
        /// <summary>
        /// Carries the transaction this screen displayed and is raised on every disable, so
        /// listeners act only after the screen closes.
        /// </summary>
        public class TransactionHandledEvent : Sticky.Utils.IEvent
        {
            public readonly Store.Transaction Transaction;

            public TransactionHandledEvent(Store.Transaction transaction)
            {
                this.Transaction = transaction;
            }
        }

#pragma warning disable 0649
        [SerializeField] private Image icon;
        [SerializeField] private UIElement text;
#pragma warning restore 0649

        private RecentTransactionsService recentTransactions;
        private Store.OutfitSpriteLibrary outfitSpriteLibrary;
        private PaletteService paletteService;
        private Sticky.Utils.GlobalEvents globalEvents;
        private Store.Transaction currentTransaction;

        private void Awake()
        {
            outfitSpriteLibrary = Sticky.Utils.Services.ServiceLocator.Instance.Get<Store.OutfitSpriteLibrary>();
            recentTransactions = Sticky.Utils.Services.ServiceLocator.Instance.Get<RecentTransactionsService>();
            globalEvents = Sticky.Utils.Services.ServiceLocator.Instance.Get<Sticky.Utils.GlobalEvents>();
            paletteService = Sticky.Utils.Services.ServiceLocator.Instance.Get<PaletteService>();
        }

        private void OnEnable()
        {
            currentTransaction = recentTransactions.Pop().Transaction;

            // Only instanced transactions change the icon; any other transaction leaves the
            // Image's existing sprite in place.
            if (currentTransaction.HasTags(new Store.Tag[] { Store.Tags.InstancedTag}))
            {
                var paletteSelector = paletteService.PopRecentPalette();
                // The transaction identifier is also used as the outfit's commodity type.
                var outfitType = new Store.CommodityType(currentTransaction.Identifier);

                // With a recent palette, its SelectedColor for this transaction picks the tinted
                // sprite; without one, the library's default sprite for the outfit type is used.
                if (paletteSelector != null)
                {
                    icon.sprite = outfitSpriteLibrary.GetSprite(outfitType, paletteSelector.SelectedColor(currentTransaction));
                }
                else
                {
                    icon.sprite = outfitSpriteLibrary.GetSprite(outfitType);
                }
            }
        }

        private void OnDisable()
        {
            // Sends the transaction captured in OnEnable. It is null if Pop was never reached.
            globalEvents.Invoke(new TransactionHandledEvent(currentTransaction));
        }

    }
}
