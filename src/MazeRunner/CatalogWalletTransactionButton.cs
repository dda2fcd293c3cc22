/*
 * A button configured from serialized data that holds a transaction identifier. SetData looks the
 * transaction up in the Catalog and passes it on to the inherited SetData(Transaction).
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Sticky.Utils;
using Sticky.Utils.Events;
using Sticky.Utils.Audio;
using Sticky.Utils.Logging;
using Sticky.Utils.Serialization;
using Sticky.Utils.Services;
using Store;



namespace MazeRunner
{
	public class CatalogWalletTransactionButton : WalletTransactionButton,
								IUIElementSetting, IUIElementSetting<CatalogWalletTransactionButton.Data>
	{
		public class Data
		{
			[SerializeField]
			[DataTag("transactionIdentifier")]
			private string identfier;

			public string Identfier {
				get { return this.identfier; }
			}
		}

		public void SetData (CatalogWalletTransactionButton.Data data) {
			IServiceLocator services = ServiceLocator.Instance;
			Catalog catalog = services.Get<Catalog>();
			Transaction transaction = catalog.FindTransactionByIdentfier(data.Identfier);

			if (transaction == null) {
				// An unknown identifier throws instead of leaving the button without a
				// transaction.
				throw new Exception("[CatalogWalletTransactionButton] No transaction found for id: " + data.Identfier);
			}

			this.SetData(transaction);
		}

	}

}
