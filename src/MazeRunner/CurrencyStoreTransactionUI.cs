/*
 * One offer row of the currency store: the offer's picture, what it gives and a button that buys
 * it. A click on the button raises BuyEvent before the purchase starts, and OnTransactionResult
 * passes on the purchase's outcome.
 */
using System;
using Sticky.Utils;
using Sticky.Utils.Localization;
using Store;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
	public class CurrencyStoreTransactionUI : MonoBehaviour, IUIElementSetting
	{
		[SerializeField] private string id = "currencystoretransaction";
		[SerializeField] private TransactionButton button;
		[SerializeField] private Image icon;
		[SerializeField] private LocalizedText benefit;
		[SerializeField] private GameObject highlight;

		public event Action<CurrencyStoreTransactionUI, Transaction> BuyEvent = delegate {};
		public event Action<Inventory, Transaction, TransactionResult> OnTransactionResult = delegate {};

		public string Id { get { return id; } }

		public void Initialize(Wallet wallet, Transaction transaction, BenefitVisualizationService benefitVisualization, TransactionDescriptionLibrary descriptionLibrary)
		{
			icon.sprite = descriptionLibrary.GetSprite(transaction);
			benefit.UpdateText(new UnlocalizedStringItem(benefitVisualization.GetVisualizations(transaction, wallet)[0].String));
			button.Button.Subscribe(() => BuyEvent(this, transaction));
			button.OnTransactionResult += (inventory, done, result) => OnTransactionResult(inventory, done, result);
			button.SetData(transaction, null);
		}

		public void SetHighlight(bool highlighted)
		{
			highlight.SetActive(highlighted);
		}
	}
}
