/*
 * Event types published around store transactions. The base event pairs a transaction with the
 * inventory it ran against and derives the tier index and IAP flag from both. Subclasses mark
 * cancellation, success and failure. One success variant also carries the TransactionResult, and
 * failure carries the error result, a callback and an optional commodity instance. The two success
 * types differ only by a double "l"; CommodityAnalyticsService subscribes to the single-"l" one.
 */
using System;
using Sticky.Utils;
using Store;

namespace MazeRunner
{
    public class TransactionEvent : IEvent
    {
        public readonly Inventory Context;
        public readonly Transaction Transaction;
        
        public TransactionEvent(Inventory context, Transaction transaction)
        {
            Context = context;
            Transaction = transaction;
        }

        /// <summary>
        /// Recomputed by the transaction on every access; nothing is cached.
        /// </summary>
        public int TierIndex
        {
            get
            {
                return Transaction.GetTierIndex(Context);
            }
        }

        public bool IsIAP
        {
            get
            {
                return Transaction.IsIAP(Context);
            }
        }
    }

    public class TransactionCancelledEvent : TransactionEvent
    {
        public TransactionCancelledEvent(Inventory context, Transaction transaction)
            : base(context, transaction)
        {
        }
    }
}
namespace Store {
    public class TransactionSuccesfullEvent : MazeRunner.TransactionEvent
    {
        public TransactionSuccesfullEvent(Inventory context, Transaction transaction) 
            : base(context, transaction)
        {
        }
    }
}

namespace Store {
    public class TransactionSuccesfulEvent : MazeRunner.TransactionEvent
    {
        /// <summary>
        /// Source of the IAP metadata that CommodityAnalyticsService reads.
        /// </summary>
        public readonly TransactionResult Result;

        public TransactionSuccesfulEvent(Inventory context, Transaction transaction, TransactionResult result) 
            : base(context, transaction)
        {
            Result = result;
        }
    }
}
namespace Store {
    public class TransactionFailedEvent : MazeRunner.TransactionEvent
    {
        public readonly CommodityInstance Instance;
        /// <summary>
        /// CommodityAnalyticsService reports its ToString, passed through ClampIfOver(255), as the
        /// "errors" parameter.
        /// </summary>
        public readonly TransactionResult error;
		public readonly Action<Inventory, Transaction, TransactionResult> callback;

		/// <summary>
		/// The commodity instance is optional and defaults to null.
		/// </summary>
		public TransactionFailedEvent(Inventory context, Transaction transaction, TransactionResult error, Action<Inventory, Transaction, TransactionResult> callback, CommodityInstance instance = null) 
            : base(context, transaction)
        {
            Instance = instance;
            this.error = error;
			this.callback = callback;
        }
    }
}
