/*
 * One frame after enabling, reads the last failed transaction from TransactionFailedService and
 * takes the missing quantity from its NotEnoughCommodityError. It shows that amount with its
 * currency icon and fills the embedded CurrencyStoreUI with store offers for that commodity. The
 * highlighted offer is the one granting the least of that commodity that still covers the
 * shortfall, judged with the failed event's inventory as context. When CurrencyStoreUI reports a
 * successful purchase, after its success popup closes, a PopupRetry is sent on the communication
 * channel. A failed event carrying that error type must be present whenever the popup opens.
 */
using MazeRunner;
using Store;
using Sticky.Utils;
using Sticky.Utils.Localization;
using UnityEngine;
using UnityEngine.UI;
using Sticky.Utils.Services;
using System;
using SLinq;
using System.Collections;
using System.Collections.Generic;

namespace PopRunner
{
    /// <summary>
    /// When some part of the game requires a number of currency, but the player has insufficient
    /// funds, this popup will appear (if appropriate) and show the player a quick way to get the
    /// missing currency .. and get back to what they were doing!
    /// </summary>
    public class PopupNotEnoughCurrency : MonoBehaviour, ICommunicant
    {
        [SerializeField]
        private CurrencyStoreUI currencyStoreUI;

        [SerializeField]
        private LocalizedText missingCurrencyField;

        [SerializeField]
        private Image missingCurrencyIcon;

        private IEventDispatcher communicationChannel;
        private CoroutineService coroutineService;
        private CommoditySpriteLibrary spriteLibrary;
        private Catalog catalog;
        private CommodityQuantity missingQuantity;
        private TransactionFailedService transactionFailedService;

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            if (communicationChannel == null)
            {
                throw new ArgumentNullException("communicationChannel cannot be null.");
            }
            this.communicationChannel = communicationChannel;
        }

        private void Awake()
        {
            IServiceLocator services = ServiceLocator.Instance;
            coroutineService = services.Get<CoroutineService>();
            catalog = services.Get<Catalog>();
            spriteLibrary = services.Get<CommoditySpriteLibrary>();
            transactionFailedService = services.Get<TransactionFailedService>();
            // Subscribed once in Awake rather than per enable, so it stays attached while the
            // popup is disabled.
            currencyStoreUI.OnTransactionResult += OnTransactionResult;
        }

        private void OnEnable()
        {
            // Defers setup one frame; the failure data is read there.
            coroutineService.StartCoroutine(WaitAndInitialize(), this);
        }

        private void OnTransactionResult(Inventory inventory, Transaction transaction, TransactionResult result)
        {
            if (!result.HasErrors)
            {
                communicationChannel.Invoke(new PopupRetry());
            }
        }

        private IEnumerator WaitAndInitialize()
        {
            yield return null;
            // Clears this popup's coroutine context, checking first that one is registered.
            if (coroutineService.HasContext(this))
            {
                coroutineService.StopContext(this);
            }

            missingQuantity = DetermineMissingQuantity();
            DisplayMissingQuantityDescriptions();

            SetupCurrencyStore(missingQuantity);
        }

        private CommodityQuantity DetermineMissingQuantity()
        {
            TransactionFailedEvent lastEvent = transactionFailedService.LastFailedEvent;
            Errors.NotEnoughCommodityError error = lastEvent.error.GetErrorObjectOfType<Errors.NotEnoughCommodityError>();
            // Both the displayed amount and the offer search use this value.
            return error.MissingQuantity;
        }

        private void SetupCurrencyStore(CommodityQuantity cq)
        {
            // The tag is made from the commodity type's identifier, so offers must be tagged with
            // that identifier plus the store tag.
            Tag commodityTag = new Tag(cq.Type.Identifier);
            List<Transaction> transactions = catalog.FindTransactions(commodityTag, Tags.StoreTag);
            Transaction highlightedTransaction = GetMostAppropriateTransaction(transactions, cq);
            // No extra buttons here, unlike the hard currency tab.
            currencyStoreUI.ShowTransactions(transactions, new string[] { }, highlightedTransaction);
        }

        /// <summary>
        /// Offers are sorted ascending by how much of the missing commodity they grant, and the
        /// first that covers the requirement is returned. Example: offers granting 100, 500 and
        /// 1200 with 300 missing sort as 100, 500, 1200, and 500 is chosen. With 2000 missing none
        /// qualify, so the last, 1200, the largest, is returned.
        /// </summary>
        private Transaction GetMostAppropriateTransaction(List<Transaction> transactions, CommodityQuantity requiredQuantity)
        {
            List<Transaction> sortedTransactions = new List<Transaction>();
            // Sorting a copy leaves the caller's list, and so the display order, unchanged.
            sortedTransactions.AddRange(transactions);
            sortedTransactions.Sort(new Comparison<Transaction>(SortScore));

            for (int i = 0; i < sortedTransactions.Count; ++i)
            {
                Transaction transaction = sortedTransactions[i];
                if (HasSufficientCommodityQuantity(transaction, transactionFailedService.LastFailedEvent.Context, requiredQuantity))
                {
                    return transaction;
                }
            }
            return sortedTransactions.Last<Transaction>();
        }

        /// <summary>
        /// Comparison for List.Sort that returns 1, -1 or 0 so the lower benefit sorts first. It
        /// looks up the context and missing type again on every call.
        /// </summary>
        private int SortScore(Transaction a, Transaction b)
        {
            Inventory context = transactionFailedService.LastFailedEvent.Context;
            CommodityQuantity missingQuantity = DetermineMissingQuantity();
            CommodityType commodityType = missingQuantity.Type;

            // Offers with no benefit of that type count as zero and sort to the front.
            CommodityQuantity aQuantity = a.GetBenefitsWithCommodityType(context, commodityType).FirstOrThis(new CommodityQuantity(commodityType, 0f));
            CommodityQuantity bQuantity = b.GetBenefitsWithCommodityType(context, commodityType).FirstOrThis(new CommodityQuantity(commodityType, 0f));

            if (aQuantity > bQuantity)
            {
                return 1;
            }

            if (bQuantity > aQuantity)
            {
                return -1;
            }

            return 0;
        }

        private void DisplayMissingQuantityDescriptions()
        {
            // N0 formats with group separators and no decimals, e.g. 1500 shows as "1,500" under
            // an English culture.
            missingCurrencyField.SetVariable("value", new UnlocalizedStringItem(missingQuantity.Quantity.ToString("N0")));
            missingCurrencyIcon.sprite = spriteLibrary.GetSprite(missingQuantity.Type);
        }

        private bool HasSufficientCommodityQuantity(Transaction transaction, Inventory context, CommodityQuantity requiredQuantity)
        {
            CommodityType commodityType = requiredQuantity.Type;
            // An offer with no benefit of the required type counts as zero, which fails unless the
            // requirement is zero or less.
            CommodityQuantity earnedQuantity = transaction.GetBenefitsWithCommodityType(context, commodityType).FirstOrThis(new CommodityQuantity(commodityType, 0f));

            if (earnedQuantity.Type != requiredQuantity.Type)
            {
                return false;
            }

            // Equal amounts count as enough.
            return earnedQuantity >= requiredQuantity;
        }
    }
}
