/*
 * The player's own inventory, a service: currencies, parts, unlocks and progress, and the runners,
 * outfits and colours owned as instances. It lives in the "wallet" data packet and is saved after
 * every change. It performs transactions at their current tier: it checks that the wallet holds
 * what the tier requires and costs (each shortfall is an error carrying the missing amount), pays
 * the in-app costs through the platform's store, takes the commodity costs and gives the benefits
 * to itself, to a new instance or to the instance upgraded. The outcome is announced on the global
 * events (succeeded or failed) and then handed to the callback. What the player already owns (an
 * instance of the type, or every tier) is refused unless more than one is allowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sticky.Utils;
using Sticky.Utils.Data;
using Sticky.Utils.Services;
using Store.IAP;

namespace Store
{
	/// <summary>
	/// The currency, part, unlock and progress quantities live in the base Inventory, built on the
	/// same packet; the instances are kept here, each with its own data container in the packet's
	/// instances section.
	/// </summary>
	public class Wallet : Inventory, IService
	{
		private const string INSTANCES = "instances";

		private readonly DataPacket packet;
		private readonly LocalDataManager localDataManager;
		private readonly GlobalEvents globalEvents;
		private readonly Catalog catalog;
		/// <summary>
		/// Mirrors Section(INSTANCES); NewInstance adds to both, so the list and the saved section
		/// stay in step.
		/// </summary>
		private readonly List<CommodityInstance> instances;

		public Wallet(DataPacket packet, LocalDataManager localDataManager, GlobalEvents globalEvents, Catalog catalog) : base(packet)
		{
			this.packet = packet;
			this.localDataManager = localDataManager;
			this.globalEvents = globalEvents;
			this.catalog = catalog;
			IDataContainer saved = Section(INSTANCES);
			// Each key of the saved section is an instance identifier, and its container holds
			// that instance's type and state.
			instances = saved.GetKeys().Select(key => new CommodityInstance(key, saved.GetDataContainer(key, null), catalog)).ToList();
		}

		public CommodityInstance GetCommodityInstanceByID(string identifier)
		{
			return instances.FirstOrDefault(instance => instance.InstanceIdentifier == identifier);
		}

		public IEnumerable<CommodityInstance> GetCommodityInstanceByType(string identifier)
		{
			return instances.Where(instance => instance.CommodityType.Identifier == identifier);
		}

		public IEnumerable<CommodityInstance> GetCommodityInstanceByTag(Tag tag)
		{
			return instances.Where(instance => instance.CommodityType.HasTag(tag));
		}

		public TransactionResult CheckCanBuyNewInstance(Transaction transaction)
		{
			// Nothing changes and no event fires. Owns is always passed, so any instance of the
			// type gives AlreadyOwnedError here, even where AttemptBuyNewInstance with
			// allowMultiple would go ahead.
			return Check(transaction.GetCurrentBuyableTier(this), Owns(transaction));
		}

		public void AttemptPerform(Transaction transaction, Action<Inventory, Transaction, TransactionResult> callback, bool allowMultiple = false)
		{
			// A null tier ends in AlreadyOwnedError in Check. With allowMultiple the last tier is
			// bought again instead; with no tiers at all, LastOrDefault is null as well.
			Tier tier = transaction.GetCurrentBuyableTier(this) ?? (allowMultiple ? transaction.Tiers.LastOrDefault() : null);
			Attempt(transaction, tier, false, null, () => this, callback);
		}

		public void AttemptBuyNewInstance(Transaction transaction, Action<Inventory, Transaction, TransactionResult> callback, bool allowMultiple = false)
		{
			// The instance is made only when target runs, after the checks and payments pass, so a
			// failed purchase leaves no empty instance behind.
			Attempt(transaction, transaction.GetCurrentBuyableTier(this), !allowMultiple && Owns(transaction), null, () => NewInstance(transaction), callback);
		}

		public void AttemptUpgradeInstance(Transaction transaction, CommodityInstance instance, Action<Inventory, Transaction, TransactionResult> callback)
		{
			// The tier is read from the instance rather than the wallet, and the instance both
			// receives the benefits and is the failure context.
			Attempt(transaction, transaction.GetCurrentBuyableTier(instance), false, instance, () => instance, callback);
		}

		/// <summary>
		/// No checks, costs or events: quantities are added with no tier. Each instanced
		/// transaction becomes a new instance, given the tier the wallet would buy next. The other
		/// inventory is emptied and the wallet saved once.
		/// </summary>
		public void TakeAllFromInventory(Inventory other)
		{
			foreach (CommodityQuantity quantity in other.Quantities)
			{
				ChangeQuantity(quantity.Type, quantity.Quantity, null);
			}
			foreach (Transaction transaction in other.instancedTransactions)
			{
				Give(transaction, transaction.GetCurrentBuyableTier(this), NewInstance(transaction));
			}
			other.Clear();
			OnChanged();
		}

		protected override void OnChanged()
		{
			// Saving the packet also saves the instances, since they are a section of it.
			localDataManager.Save(packet);
		}

		private bool Owns(Transaction transaction)
		{
			return GetCommodityInstanceByType(transaction.Identifier).Any();
		}

		/// <summary>
		/// Requirements and commodity costs are checked one by one, not summed: holding 10 gold
		/// meets both a 10-gold requirement and a 10-gold cost. In-app costs are not checked here.
		/// </summary>
		private TransactionResult Check(Tier tier, bool owned)
		{
			TransactionResult result = new TransactionResult();
			if (tier == null || owned)
			{
				result.AddError(new Errors.AlreadyOwnedError());
				return result;
			}
			foreach (CommodityRequirement requirement in tier.GetRequirements())
			{
				CheckHolds(requirement.Quantity, result);
			}
			foreach (CommodityCost cost in tier.GetCosts().OfType<CommodityCost>())
			{
				CheckHolds(cost.Quantity, result);
			}
			return result;
		}

		private void CheckHolds(CommodityQuantity needed, TransactionResult result)
		{
			// Needing 50 and holding 30 gives missing 20, so the error carries 20 of that
			// commodity; holding 60 gives -10 and no error.
			float missing = needed.Quantity - GetCommodityQuantity(needed.Type).Quantity;
			if (missing > 0f)
			{
				result.AddError(new Errors.NotEnoughCommodityError(new CommodityQuantity(needed.Type, missing)));
			}
		}

		private void Attempt(Transaction transaction, Tier tier, bool owned, CommodityInstance instance, Func<Inventory> target, Action<Inventory, Transaction, TransactionResult> callback)
		{
			// The steps run in order: check, in-app payments, then commodity costs. Commodity
			// costs are taken only once every payment has answered without error.
			TransactionResult result = Check(tier, owned);
			if (result.HasErrors)
			{
				Fail(transaction, instance, result, callback);
				return;
			}
			// The same enumerator goes through each call, so purchases run one after another, each
			// waiting for the store's answer.
			PayIAPCosts(tier.GetCosts().OfType<IAPCost>().GetEnumerator(), result, () =>
			{
				if (result.HasErrors)
				{
					Fail(transaction, instance, result, callback);
					return;
				}
				foreach (CommodityCost cost in tier.GetCosts().OfType<CommodityCost>())
				{
					ChangeQuantity(cost.CommodityType, -cost.Quantity.Quantity, tier);
				}
				Inventory receiver = target();
				Give(transaction, tier, receiver);
				// Saved once, after the costs and benefits, and before listeners and the callback
				// run.
				OnChanged();
				globalEvents.Invoke(new TransactionSuccesfulEvent(receiver, transaction, result));
				callback(receiver, transaction, result);
			});
		}

		private void Fail(Transaction transaction, CommodityInstance instance, TransactionResult result, Action<Inventory, Transaction, TransactionResult> callback)
		{
			// The cast lets ?? join the two types: a failed upgrade reports the instance, anything
			// else the wallet. The failed event also carries the callback and the instance.
			Inventory context = (Inventory)instance ?? this;
			globalEvents.Invoke(new TransactionFailedEvent(context, transaction, result, callback, instance));
			callback(context, transaction, result);
		}

		/// <summary>
		/// Each purchase's result, errors and metadata alike, is merged into result. An error stops
		/// the chain at the next call, which then runs done without buying more.
		/// </summary>
		private void PayIAPCosts(IEnumerator<IAPCost> costs, TransactionResult result, Action done)
		{
			if (result.HasErrors || !costs.MoveNext())
			{
				done();
				return;
			}
			// Looked up on every call, so a store registered or unavailable at that moment decides
			// whether the payment is tried.
			IIapInterface store = ServiceLocator.Instance.Get(typeof(IIapInterface)) as IIapInterface;
			if (store == null || !store.IsAvailable)
			{
				result.AddError(new Errors.IAPUnavailableError());
				done();
				return;
			}
			store.PurchaseProduct(costs.Current.Identifier, costs.Current.Consumable, (identifier, purchase) =>
			{
				result.Add(purchase);
				PayIAPCosts(costs, result, done);
			});
		}

		/// <summary>
		/// Not saved here; the callers save through OnChanged after giving the benefits.
		/// </summary>
		private CommodityInstance NewInstance(Transaction transaction)
		{
			DataContainer data = new DataContainer();
			data.Set(CommodityInstance.TYPE, transaction.Identifier);
			string identifier = Guid.NewGuid().ToString();
			Section(INSTANCES).Set(identifier, data);
			CommodityInstance instance = new CommodityInstance(identifier, data, catalog);
			instances.Add(instance);
			return instance;
		}

		/// <summary>
		/// The benefits go to the receiver with the tier as context, then the tier bought is
		/// recorded on the receiver.
		/// </summary>
		private static void Give(Transaction transaction, Tier tier, Inventory receiver)
		{
			foreach (CommodityQuantity benefit in tier.GetBenefits())
			{
				receiver.ChangeQuantity(benefit.Type, benefit.Quantity, tier);
			}
			receiver.RecordTier(transaction, tier);
		}
	}

	public class WalletServiceFactory : IServiceFactory<Wallet>
	{
		public Wallet Construct(IServiceLocator serviceLocator)
		{
			LocalDataManager localDataManager = serviceLocator.Get<LocalDataManager>();
			return new Wallet(localDataManager.GetDataPacket("wallet", true), localDataManager, serviceLocator.Get<GlobalEvents>(), serviceLocator.Get<Catalog>());
		}
	}
}
