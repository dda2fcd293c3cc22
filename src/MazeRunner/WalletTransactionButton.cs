/*
 * A transaction button that can be given a bare Transaction through the generic UI setting
 * interface, with no commodity instance.
 */
using UnityEngine;
using Sticky.Utils;
using Store;

namespace MazeRunner
{
	public class WalletTransactionButton : TransactionButton, IUIElementSetting<Transaction>
	{
		/// <summary>
		/// Exposed via Id; serialized, so each instance can override the default in the inspector.
		/// </summary>
		[SerializeField] private string id = "wallettransaction";

		public string Id { get { return id; } }
		
		public void SetData(Transaction data)
		{
			SetData(data, null);
		}
	}
}
