/*
 * The transactions just bought or about to be bought, newest on top, each with the callback that
 * wants its outcome, so the screen that shows or confirms a purchase can take it from the screen
 * that made it.
 */
using System;
using System.Collections.Generic;
using Sticky.Utils.Services;
using Store;

namespace MazeRunner
{
	public class RecentTransactionsService : IService
	{
		public class TransactionCallbackPair
		{
			public readonly Transaction Transaction;
			public readonly Action<Inventory, Transaction, TransactionResult> Callback;

			public TransactionCallbackPair(Transaction transaction, Action<Inventory, Transaction, TransactionResult> callback)
			{
				Transaction = transaction;
				Callback = callback;
			}
		}

		private readonly Stack<TransactionCallbackPair> transactions = new Stack<TransactionCallbackPair>();

		public void Push(Transaction transaction, Action<Inventory, Transaction, TransactionResult> callback = null)
		{
			transactions.Push(new TransactionCallbackPair(transaction, callback ?? delegate { }));
		}

		public TransactionCallbackPair Pop()
		{
			return transactions.Pop();
		}
	}
}
