/*
 * Base class for buttons that run a store transaction. Subclasses call InitializeData first to set
 * the transaction, the optional commodity instance, the inventory used as context and the cost
 * visualizations. PerformTransaction then chooses which Wallet attempt to make and passes
 * OnTransactionResult along as its callback.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using Store;
using Sticky.Utils;
using Sticky.Utils.Dictionaries;
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;



namespace MazeRunner
{
	public abstract class BaseTransactionButton : MonoBehaviour
	{
		/// <summary>
		/// The empty delegate lets the event be handed to the wallet even when nobody has
		/// subscribed.
		/// </summary>
		public event Action<Inventory, Transaction, TransactionResult> OnTransactionResult = delegate {};
		
		protected BaseTransactionButton() {}


		
		protected Transaction transaction { get; private set; }
		protected CommodityInstance instance { get; private set; }
		
		protected Inventory context { get; private set; }
		protected IEnumerable<CostVisualizationData> costVisualizations { get; private set; }
		
		
		
		protected void InitializeData (Transaction transaction, CommodityInstance instance) {
			this.transaction = transaction;
			this.instance = instance;
			
			// With no instance, the Wallet is the context; the cast gives both operands of ?? the
			// Inventory type.
			this.context = instance ?? (Inventory)ServiceLocator.Instance.Get<Wallet>();
			this.costVisualizations = this.GetVisualizationData();
		}
		
		private IEnumerable<CostVisualizationData> GetVisualizationData() {
			IServiceLocator services = ServiceLocator.Instance;
			CostVisualizationService visSvc = services.Get<CostVisualizationService>();

			return visSvc.GetVisualizationsWithName(this.transaction, this.context);
		}
		
		
		
		protected void PerformTransaction() {
			Wallet wallet = ServiceLocator.Instance.Get<Wallet>();
			if (!this.transaction.IsInstanced) {
				wallet.AttemptPerform(
					this.transaction,
					this.OnTransactionResult);
			} else {
				// An upgrade needs both an instance and more than one tier; a single-tier
				// instanced transaction always buys a new instance.
				if (this.instance != null && this.transaction.TotalNumberOfTiers > 1) {
					wallet.AttemptUpgradeInstance(
						this.transaction,
						this.instance,
						this.OnTransactionResult);
				} else {
					wallet.AttemptBuyNewInstance(
						this.transaction,
						this.OnTransactionResult);
				}
			}
		}

	}
}
