// The store: buying with currency, falling short, buying runners and outfits, upgrading, banking a
// run at a checkpoint, and the rules these rest on (unlocks, in-app payments, saving).
using System;
using System.Collections.Generic;
using System.Linq;
using GalvaVik;
using Sticky.Utils;
using Sticky.Utils.Data;
using Sticky.Utils.Services;
using Store;
using Store.Events;
using Store.IAP;
using Xunit;

namespace MazeRunner.Tests
{
    public class StoreTests : TestScene
    {
        /// <summary>
        /// The service locator's wallet, so every purchase below and every Held check reads and
        /// changes the same inventory.
        /// </summary>
        private readonly Wallet wallet;
        private readonly Catalog catalog;
        /// <summary>
        /// Every success and failure event, in the order raised. The constructor subscribes it
        /// before any test acts, so Assert.Single here means exactly one event was raised.
        /// </summary>
        private readonly List<TransactionEvent> announced = new List<TransactionEvent>();
        /// <summary>
        /// Set by Done from the wallet's callback. Tests assert on it straight after the wallet
        /// call, so they rely on the callback having run before that call returns.
        /// </summary>
        private TransactionResult result;
        private Inventory receiver;

        /// <summary>
        /// The base constructor leaves ServiceLocator.Instance null, so a fresh locator is made
        /// here before the wallet, catalog and events are fetched from it.
        /// </summary>
        public StoreTests()
        {
            ServiceLocator.Instance = new ServiceLocator();
            wallet = ServiceLocator.Instance.Get<Wallet>();
            catalog = ServiceLocator.Instance.Get<Catalog>();
            var events = ServiceLocator.Instance.Get<GlobalEvents>();
            events.Subscribe<TransactionSuccesfulEvent>(announced.Add);
            events.Subscribe<TransactionFailedEvent>(announced.Add);
        }

        /// <summary>
        /// The callback handed to every wallet call. It keeps the inventory the wallet reports (the
        /// wallet itself, or the new or upgraded instance) and the result, for the asserts that
        /// follow.
        /// </summary>
        private void Done(Inventory inventory, Transaction transaction, TransactionResult result)
        {
            receiver = inventory;
            this.result = result;
        }

        private static CommodityType Type(string identifier)
        {
            return new CommodityType(identifier);
        }

        /// <summary>
        /// Quantity of the identified commodity held in the inventory. It reads 0 when none is
        /// held, as the asserts after spending show.
        /// </summary>
        private float Held(Inventory inventory, string identifier)
        {
            return inventory.GetCommodityQuantity(Type(identifier)).Quantity;
        }

        /// <summary>
        /// A wallet built against a new locator, so it reads what was saved in this test's data
        /// folder rather than the wallet in memory.
        /// </summary>
        private static Wallet Reloaded()
        {
            return new WalletServiceFactory().Construct(new ServiceLocator());
        }

        private void Give(string identifier, float quantity)
        {
            wallet.AddCommodityQuantity(new CommodityQuantity(Type(identifier), quantity));
        }

        [Fact]
        public void BuyingWithCurrencyDebitsTheWalletCreditsTheGoodsSavesAndAnnounces()
        {
            new AwardDailyGiftOnCloseAction().Deactivate();
            // Picks one pack by identifier among the transactions tagged both soft currency and
            // store.
            var pack = catalog.FindTransactions(Tags.SoftCurrencyTag, Tags.StoreTag).First(t => t.Identifier == "softcurrency_pack_1");

            wallet.AttemptPerform(pack, Done);

            Assert.False(result.HasErrors);
            Assert.Same(wallet, receiver);
            // After the purchase the wallet holds 0 hard currency and 1100 soft currency.
            Assert.Equal(0f, Held(wallet, "hardcurrency"));
            Assert.Equal(1100f, Held(wallet, "softcurrency"));
            var success = Assert.IsType<TransactionSuccesfulEvent>(Assert.Single(announced));
            // The success event carries the very transaction that was performed.
            Assert.Same(pack, success.Transaction);
            // A freshly loaded wallet shows the same balances, so the purchase was saved without
            // an explicit Save call.
            Assert.Equal(0f, Held(Reloaded(), "hardcurrency"));
            Assert.Equal(1100f, Held(Reloaded(), "softcurrency"));
        }

        [Fact]
        public void ARevivePricedAboveTheWalletFailsWithTheShortfallAndChangesNothing()
        {
            new AwardDailyGiftOnCloseAction().Deactivate();
            // Start comes before the increments. After four calls to IncrementCost, the revive's
            // hard currency price is 16.
            var revive = ServiceLocator.Instance.Get<ReviveTransactionService>();
            revive.Start();
            for (int i = 0; i < 4; i++)
            {
                revive.IncrementCost();
            }
            var transaction = revive.GetTransaction();
            // Kept in a variable so that the failed event's callback can be checked with
            // Assert.Same. Passing Done directly a second time would make a different delegate
            // object.
            Action<Inventory, Transaction, TransactionResult> callback = Done;

            wallet.AttemptPerform(transaction, callback);

            var missing = result.GetErrorObjectOfType<Errors.NotEnoughCommodityError>().MissingQuantity;
            Assert.Equal(Commodities.HardCurrency, missing.Type);
            // The wallet holds 10 hard currency and the price is 16, so the error reports a
            // shortfall of 6 of that type.
            Assert.Equal(16f - 10f, missing.Quantity);
            var failed = Assert.IsType<TransactionFailedEvent>(Assert.Single(announced));
            Assert.Same(wallet, failed.Context);
            Assert.Same(transaction, failed.Transaction);
            // The event holds the same result object the callback received, not a copy.
            Assert.Same(result, failed.error);
            Assert.Same(callback, failed.callback);
            // A failed purchase leaves the balance at its starting 10.
            Assert.Equal(10f, Held(wallet, "hardcurrency"));
        }

        [Fact]
        public void BuyingARunnerAndAnOutfitMakesInstancesThatAreSavedWithTheirData()
        {
            // The 250 hard currency given here is spent to exactly 0 by the two purchases that
            // follow.
            Give("hardcurrency", 250);
            wallet.AttemptBuyNewInstance(catalog.FindTransactionByIdentfier("brenda"), Done);
            var brenda = Assert.IsType<CommodityInstance>(receiver);
            new TutorialGiveResources().Consume();
            var outfitForSale = catalog.FindTransactions(Tags.OutfitTag, Tags.TutorialTag).Single();
            wallet.AttemptBuyNewInstance(outfitForSale, Done, true);
            var outfit = Assert.IsType<CommodityInstance>(receiver);
            // The outfit is linked to the runner by its instance identifier in the runner's custom
            // data. Save is called so the reloaded wallet sees that data.
            brenda.CustomData.Set("outfit", outfit.InstanceIdentifier);
            ServiceLocator.Instance.Get<LocalDataManager>().Save();

            Assert.Equal(0f, Held(wallet, "hardcurrency"));
            // The wallet holds exactly one brenda instance, and it is the same object the callback
            // returned.
            Assert.Same(brenda, wallet.GetCommodityInstanceByType("brenda").Single());
            Assert.Same(catalog.FindTransactionByIdentfier("brenda"), brenda.AssociatedTransaction);
            // The outfit's only ability-tagged stat is sprint. Its sprint score multiplier is 0.5.
            Assert.Equal(new[] { Commodities.AbilitySprint }, outfit.GetStats(Tags.AbilityTag).Select(stat => stat.Type));
            Assert.Equal(0.5f, outfit.GetStat(Commodities.SprintScoreMultiplier).Quantity);
            Assert.Equal(0f, Held(wallet, "part_common_1"));
            var saved = Reloaded().GetCommodityInstanceByID(brenda.InstanceIdentifier);
            // A reloaded instance is matched by instance identifier. Its type compares equal to a
            // new CommodityType of the same identifier.
            Assert.Equal(Type("brenda"), saved.CommodityType);
            Assert.Equal(outfit.InstanceIdentifier, saved.CustomData.GetString("outfit", null));
        }

        [Fact]
        public void ARunnerIsOwnedOnceWhileMoreOutfitsOfATypeMayBeBoughtWhenAllowed()
        {
            var runner = catalog.FindTransactionByIdentfier("thomas");
            var defaultOutfit = catalog.FindTransaction(Tags.OutfitTag, Tags.DefaultTag);

            wallet.AttemptBuyNewInstance(runner, Done);
            // Buying the same runner a second time fails with AlreadyOwnedError, and the wallet
            // still holds a single thomas.
            wallet.AttemptBuyNewInstance(runner, Done);
            Assert.NotNull(result.GetErrorObjectOfType<Errors.AlreadyOwnedError>());
            // Called with true, the default outfit can be bought twice, and both calls succeed.
            wallet.AttemptBuyNewInstance(defaultOutfit, Done, true);
            wallet.AttemptBuyNewInstance(defaultOutfit, Done, true);

            Assert.False(result.HasErrors);
            Assert.Single(wallet.GetCommodityInstanceByType("thomas"));
            Assert.Equal(2, wallet.GetCommodityInstanceByType(Commodities.OutfitDefault.Identifier).Count());
        }

        [Fact]
        public void UpgradingAnInstanceBuysItsNextTierUntilNoneIsLeft()
        {
            var magnet = catalog.FindTransactionByIdentfier("outfit_magnet");
            // Parts given here pay for the purchase and the upgrade. The 3 rare parts are all used
            // up by the upgrade.
            Give("part_common_2", 5);
            Give("part_rare_1", 3);
            wallet.AttemptBuyNewInstance(magnet, Done);
            // A hard cast: if the purchase did not yield a CommodityInstance, this throws.
            var outfit = (CommodityInstance)receiver;

            wallet.AttemptUpgradeInstance(magnet, outfit, Done);

            Assert.False(result.HasErrors);
            Assert.Same(outfit, receiver);
            Assert.Equal(12f, outfit.GetStat(Commodities.CoinMagnetActiveTime).Quantity);
            Assert.Equal(0f, Held(wallet, "part_rare_1"));
            // Tier index is kept per inventory: the upgraded outfit is at tier 2 while the wallet
            // itself is at tier 0.
            Assert.Equal(2, magnet.GetTierIndex(outfit));
            Assert.Equal(0, magnet.GetTierIndex(wallet));
            // With no next tier left, upgrading again fails with AlreadyOwnedError, and the failed
            // event names the outfit instance.
            wallet.AttemptUpgradeInstance(magnet, outfit, Done);
            Assert.NotNull(result.GetErrorObjectOfType<Errors.AlreadyOwnedError>());
            Assert.Same(outfit, Assert.IsType<TransactionFailedEvent>(announced.Last()).Instance);
        }

        [Fact]
        public void ACheckpointBanksTheRunsPickupsAndColoursIntoTheWallet()
        {
            // Built against the current locator and started before any pickups are banked, so it
            // counts them.
            var tracker = new CommodityTrackerServiceFactory().Construct(ServiceLocator.Instance);
            tracker.Start();
            var run = new Inventory(new DataContainer());
            // Two adds of the same type, 3 and 1, leave the run holding 4 part_common_1. Together
            // with 2 part_common_2, that makes 6 part-tagged pickups.
            run.AddCommodityQuantity(Type("part_common_1"), 3, null);
            run.AddCommodityQuantity(Type("part_common_1"), 1, null);
            run.AddCommodityQuantity(Type("part_common_2"), 2, null);
            run.AddInstancedTransaction(catalog.FindTransactionByIdentfier("color_red"));

            wallet.TakeAllFromInventory(run);
            // The second take finds the run already empty, so the tracker still counts 4 and 6
            // rather than double.
            wallet.TakeAllFromInventory(run);
            wallet.AttemptBuyNewInstance(catalog.FindTransactionByIdentfier("outfit_runner"), Done);

            // The wallet held 4 after banking, and buying the outfit leaves 1.
            Assert.Equal(1f, Held(wallet, "part_common_1"));
            Assert.Equal(0f, Held(run, "part_common_1"));
            Assert.Equal(4, tracker.GetCount(Type("part_common_1")));
            Assert.Equal(6, tracker.GetCount(Tags.PartTag));
            // The colour bought as an instanced transaction was saved, and appears exactly once in
            // a reloaded wallet.
            Assert.Single(Reloaded().GetCommodityInstanceByType("color_red"));
        }

        [Fact]
        public void AnOutfitStaysLockedUntilItsUnlockIsHeldWhichBuyingDoesNotUseUp()
        {
            var locked = catalog.FindTransactionByIdentfier("outfit_guard");
            // Constructed before any purchase so it can answer IsUnlocked afterwards.
            var unlocks = new UnlocksServiceFactory().Construct(ServiceLocator.Instance);
            Give("part_common_1", 5);
            Give("part_uncommon_1", 2);

            // CheckCanBuyNewInstance only reports, it does not buy. With the parts given, the
            // single missing commodity is one tagged as an outfit unlock.
            var missing = wallet.CheckCanBuyNewInstance(locked).GetErrorObjectsOfType<Errors.NotEnoughCommodityError>().Single().MissingQuantity;
            Assert.True(missing.Type.HasTag(Tags.OutfitUnlockTag));
            // Giving one of exactly that missing type clears every error from the check.
            Give(missing.Type.Identifier, 1);
            Assert.False(wallet.CheckCanBuyNewInstance(locked).HasErrors);
            wallet.AttemptBuyNewInstance(locked, Done);

            Assert.False(result.HasErrors);
            // After the purchase the unlock is still reported as unlocked, while the 2 uncommon
            // parts were spent to 0.
            Assert.True(unlocks.IsUnlocked(missing.Type));
            Assert.Equal(0f, Held(wallet, "part_uncommon_1"));
        }

        [Fact]
        public void AnInAppPackIsPaidThroughThePlatformStoreOnlyWhenItTakesPayments()
        {
            var pack = catalog.FindTransactions(Tags.HardCurrencyTag, Tags.StoreTag).First();

            var store = new PlatformStore();
            // The fake platform store is registered in the locator, and the wallet uses it for
            // in-app packs.
            ServiceLocator.Instance.TrySet(store);

            // While the store reports unavailable, the purchase fails with IAPUnavailableError,
            // announces an IAP failure, and never reaches PurchaseProduct.
            wallet.AttemptPerform(pack, Done);
            Assert.NotNull(result.GetErrorObjectOfType<Errors.IAPUnavailableError>());
            Assert.True(announced.Single().IsIAP);
            store.Available = true;
            // The store now takes payments but answers with an error, so the purchase fails even
            // though PurchaseProduct ran.
            store.Answer.AddError("cancelled");
            wallet.AttemptPerform(pack, Done);
            Assert.True(result.HasErrors);
            // A fresh result replaces the one still holding the "cancelled" error.
            store.Answer = new TransactionResult();
            store.Answer.AddMetaData(new IAPReceiptMetaData("receipt"));
            wallet.AttemptPerform(pack, Done);

            Assert.False(result.HasErrors);
            Assert.Equal("receipt", result.GetMetaDataOfType<IAPReceiptMetaData>().Receipt);
            // Only the two attempts made while the store was available reached it. The wallet ends
            // at 50 hard currency.
            Assert.Equal(2, store.Bought.Count);
            Assert.Equal(50f, Held(wallet, "hardcurrency"));
        }

        /// <summary>
        /// Stands in for the platform's payment store. Available drives IsAvailable.
        /// PurchaseProduct records the product id and answers at once with whatever result Answer
        /// holds.
        /// </summary>
        private class PlatformStore : IIapInterface, IService
        {
            public bool Available;
            public TransactionResult Answer = new TransactionResult();
            public readonly List<string> Bought = new List<string>();

            public event Action<string> onProductPurchased = delegate { };

            public bool IsAvailable
            {
                get { return Available; }
            }

            public bool IsInitializing
            {
                get { return false; }
            }

            public void Initialize(string[] productIds, Action callback = null)
            {
            }

            public void Reinitialize()
            {
            }

            public string GetPrice(string productIdentifier)
            {
                return null;
            }

            public void PurchaseProduct(string storeIdentifier, bool consumable, IAPTransactionHandler callback = null)
            {
                Bought.Add(storeIdentifier);
                // The callback runs synchronously with the shared Answer, so the wallet sees the
                // outcome before AttemptPerform returns.
                callback(storeIdentifier, Answer);
            }

            public void RestorePurchases(Action<bool> callback = null)
            {
            }
        }
    }
}
