// The store's services as the game's screens use them: an in-app purchase the billing stand-in leaves
// unpaid, the supply crate's keypad codes (the lost-code check against the backend stand-in), the daily gift and the
// revive's rising price.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ErrorHandling;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using Store;
using Store.IAP;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MazeRunner.Tests
{
    public class StoreServicesTests : TestScene
    {
        /// <summary>
        /// Filled by UIPrefab, then handed to UIElementBuilderService so screens can build elements
        /// by id.
        /// </summary>
        private readonly List<UIElementPrefab> prefabs = new List<UIElementPrefab>();
        private readonly Wallet wallet;
        private readonly Catalog catalog;
        private readonly TransactionFailedService failures;
        /// <summary>
        /// Gathers every ErrorEvent raised on GlobalEvents during a test.
        /// </summary>
        private readonly List<ErrorEvent> errors = new List<ErrorEvent>();

        public StoreServicesTests()
        {
            ServiceLocator.Instance = new ServiceLocator();
            wallet = ServiceLocator.Instance.Get<Wallet>();
            catalog = ServiceLocator.Instance.Get<Catalog>();
            failures = ServiceLocator.Instance.Get<TransactionFailedService>();
            ServiceLocator.Instance.Get<GlobalEvents>().Subscribe<ErrorEvent>(errors.Add);
            BuildPrefabs();
            // The builder is registered only after BuildPrefabs has created all four prefabs.
            ServiceLocator.Instance.TrySet(new UIElementBuilderService(prefabs));
        }

        // The UI elements the screens build by id, as the game's prefabs hold them.
        private void BuildPrefabs()
        {
            // The quantity field gets its count, icon and name children, each wired through Set.
            var quantity = UIPrefab("commodityquantity");
            quantity.AddComponent<RectTransform>();
            var field = quantity.AddComponent<CommodityQuantityField>();
            var count = Child<LocalizedText>(quantity, "count");
            Set(field, "count", count);
            Set(field, "countRoot", count.gameObject);
            var icon = Child<Image>(quantity, "icon");
            Set(field, "icon", icon);
            Set(field, "iconRoot", icon.gameObject);
            Set(field, "nameField", Child<LocalizedText>(quantity, "name"));
            quantity.AddComponent<UIElementTransformSetting>();

            UIPrefab("button").AddComponent<StickyButton>();

            var key = UIPrefab("keypadkey");
            Child<UIElementTextSetting>(key, "number");
            Child<UIElementTextSetting>(key, "letters");
            key.AddComponent<StickyButton>();

            var buy = UIPrefab("wallettransaction");
            TransactionButton(buy.AddComponent<WalletTransactionButton>());
        }

        /// <summary>
        /// The button's cost is shown by a child element built from the "commodityquantity" prefab,
        /// and a StickyButton is added for clicks.
        /// </summary>
        private static T TransactionButton<T>(T button) where T : TransactionButton
        {
            var element = Child<UIElement>(button.gameObject, "cost");
            Set(element, "id", "commodityquantity");
            Set(button, "commodityQuantityField", element);
            Set(button, "button", button.gameObject.AddComponent<StickyButton>());
            return button;
        }

        private GameObject UIPrefab(string id)
        {
            var prefab = Prefab(id);
            prefabs.Add(prefab.AddComponent<UIElementPrefab>());
            return prefab;
        }

        private static GameObject Node(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child;
        }

        private float Held(CommodityType type)
        {
            return wallet.GetCommodityQuantity(type).Quantity;
        }

        // A billing that confirms what it is asked to sell, as the platform's would for a paying player.
        private class PayingBilling : AppStoreBilling
        {
            public override void Purchase(string productId, Action<bool, string> answer)
            {
                answer(true, "receipt-" + productId);
            }
        }

        /// <summary>
        /// The element is built by id and given the transaction, and its result is forwarded to
        /// done. One frame is stepped before the button is returned.
        /// </summary>
        private WalletTransactionButton BuyButton(Transaction transaction, Action<TransactionResult> done)
        {
            var element = Element("wallettransaction");
            var button = element.Get<WalletTransactionButton>();
            button.SetData(transaction);
            button.OnTransactionResult += (inventory, bought, result) => done(result);
            FrameLoop.Step();
            return button;
        }

        [Fact]
        public void AnInAppPurchaseTheBillingLeavesUnpaidFailsIsKeptAndIsReported()
        {
            // The locator's own IapWrapper uses the default billing, which leaves purchases
            // unpaid.
            var store = ServiceLocator.Instance.Get<IapWrapper>();
            FrameLoop.Step();
            var pack = catalog.FindTransactionByIdentfier("hardcurrency_pack_1");
            TransactionResult result = null;
            var button = BuyButton(pack, r => result = r);

            Click(button.Button);
            // No result arrives during the click; it comes on the next frame.
            Assert.Null(result);
            FrameLoop.Step();

            Assert.NotNull(result.GetErrorObjectOfType<IapWrapper.NotPaidError>());
            // The failure is recorded with this exact transaction, and the same NotPaidError
            // object reaches the single ErrorEvent.
            Assert.Same(pack, failures.LastFailedEvent.Transaction);
            Assert.Same(result.GetErrorObjectOfType<IapWrapper.NotPaidError>(), Assert.Single(errors).errorData.GetErrorObjectOfType<IapWrapper.NotPaidError>());
            // Nothing is credited, and the store remains available after the failure.
            Assert.Equal(0f, Held(Commodities.HardCurrency));
            Assert.True(store.IsAvailable);
        }

        [Fact]
        public void APaidPurchaseCreditsThePackWithItsReceiptAndAStoreAskedWhileUnavailableIsReinitialized()
        {
            var store = new IapWrapper(new PayingBilling(), ServiceLocator.Instance.Get<GlobalEvents>());
            // Registering the paying wrapper before anything asks for IapWrapper makes the
            // services use it.
            ServiceLocator.Instance.TrySet(store);
            // Built only so that it exists while the store reports an error.
            ServiceLocator.Instance.Get<ReinitializeStoreOnErrorService>();
            TransactionResult unavailable = null;
            // The store is not yet available, so this purchase fails with IAPUnavailableError and
            // the store starts initializing. One frame later it is available.
            store.PurchaseProduct("gems_small", true, (id, r) => unavailable = r);
            Assert.NotNull(unavailable.GetErrorObjectOfType<Errors.IAPUnavailableError>());
            Assert.True(store.IsInitializing);
            FrameLoop.Step();
            Assert.True(store.IsAvailable);

            string delivered = null;
            store.onProductPurchased += id => delivered = id;
            TransactionResult result = null;
            // The click gives a result without stepping a frame, because PayingBilling answers at
            // once. Pack hardcurrency_pack_1 is bought as product "gems_small" and credits 50
            // gems.
            Click(BuyButton(catalog.FindTransactionByIdentfier("hardcurrency_pack_1"), r => result = r).Button);

            Assert.False(result.HasErrors);
            Assert.Equal("receipt-gems_small", result.GetMetaDataOfType<IAPReceiptMetaData>().Receipt);
            Assert.Equal("gems_small", delivered);
            Assert.Equal(50f, Held(Commodities.HardCurrency));
        }

        private SupplyCrate Keypad(FlowLayerStack stack)
        {
            var go = new GameObject("SupplyCrate");
            // The object stays inactive while the crate's fields are set, so nothing runs on the
            // crate until everything is wired.
            go.SetActive(false);
            var crate = go.AddComponent<SupplyCrate>();
            Set(crate, "keypadKey", "keypadkey");
            Set(crate, "keysArea", Node(go, "keys").transform);
            Set(crate, "input", Child<LocalizedText>(go, "input"));
            Set(crate, "inputResult", Canvas("InputResult"));
            Set(crate, "disable", Node(go, "disable"));
            go.SetActive(true);
            crate.RegisterFlowLayerStack(stack);
            crate.RegisterCommunicationChannel(new EventDispatcher("layer"));
            // One frame lets the crate build its keys from the "keypadkey" prefab.
            FrameLoop.Step();
            return crate;
        }

        // Keys 1 to 9 come first, then delete, 0 and the lost-code key.
        private static void Press(SupplyCrate crate, string keys)
        {
            var buttons = crate.GetComponentsInChildren<StickyButton>();
            foreach (char key in keys)
            {
                // Digits 1 to 9 map to indices 0 to 8, '<' to 9, '0' to 10 and '?' to 11. For
                // example, '8' clicks index 7.
                Click(buttons[key == '0' ? 10 : key == '<' ? 9 : key == '?' ? 11 : key - '1']);
            }
        }

        private static void AwaitAnswer(SupplyCrateService service)
        {
            // Waits at most 500 frames, 5 ms apart, for a lost-code answer.
            for (int frame = 0; frame < 500 && service.IsAwaitingLostKeyResponse(); frame++)
            {
                System.Threading.Thread.Sleep(5);
                FrameLoop.Step();
            }
        }

        [Fact]
        public void TheCratesSecretCodeAwardsItsRunnerOnceAndAWrongCodeIsRefused()
        {
            var server = StartBackend(Path.Combine(Resources.Root, "Config"));
            try
            {
                var service = ServiceLocator.Instance.Get<SupplyCrateService>();
                var crate = Keypad(Stack(Canvas("Base")));

                // Four digits sent as a lost code are refused by the backend.
                Press(crate, "1234?");
                AwaitAnswer(service);
                Assert.Equal(SupplyCrateService.State.INCORRECT_KEY, service.LastKeyState);
                // Four deletes clear "1234", then the crate's secret code is typed. It is accepted
                // with no backend wait.
                Press(crate, "<<<<8140527");

                Assert.Equal(SupplyCrateService.State.SECRET_KEY_FINE, service.LastKeyState);
                Assert.Single(wallet.GetCommodityInstanceByType("brenda"));
                Assert.Equal("brenda", ServiceLocator.Instance.Get<RecentTransactionsService>().Pop().Transaction.Identifier);
                // One delete and the last digit enter the same code again. It is now NOT_AVAILABLE
                // and grants no second "brenda".
                Press(crate, "<7");
                Assert.Equal(SupplyCrateService.State.NOT_AVAILABLE, service.LastKeyState);
                Assert.Single(wallet.GetCommodityInstanceByType("brenda"));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void ALostCodeTheBackendKnowsGivesItsGemsOnceAndNoAnswerIsAFailure()
        {
            // No try/finally here, because the test stops the server partway through.
            var server = StartBackend(Path.Combine(Resources.Root, "Config"));
            var service = ServiceLocator.Instance.Get<SupplyCrateService>();
            var crate = Keypad(Stack(Canvas("Base")));
            Press(crate, "301947?");
            AwaitAnswer(service);
            Assert.Equal(SupplyCrateService.State.LOST_KEY_FINE, service.LastKeyState);
            Assert.Equal(25f, Held(Commodities.HardCurrency));
            FrameLoop.Run(400);
            // Asking again after 400 frames is refused as NOT_AVAILABLE, so the 25 gems are not
            // given twice.
            Press(crate, "?");
            AwaitAnswer(service);
            Assert.Equal(SupplyCrateService.State.NOT_AVAILABLE, service.LastKeyState);

            server.Stop();
            // With the backend stopped, the question gets no answer. It ends as FAILURE and the
            // gem count stays at 25.
            FrameLoop.Run(400);
            Press(crate, "?");
            AwaitAnswer(service);
            Assert.Equal(SupplyCrateService.State.FAILURE, service.LastKeyState);
            Assert.Equal(25f, Held(Commodities.HardCurrency));
        }

        [Fact]
        public void TheDailyGiftGivesItsCurrencyAndIsSaved()
        {
            new AwardDailyGiftOnCloseAction().Deactivate();

            // A wallet built anew on a separate locator reads the saved state, so it shows the
            // gift was saved: 100 soft and 10 hard currency.
            var reloaded = new WalletServiceFactory().Construct(new ServiceLocator());
            Assert.Equal(100f, reloaded.GetCommodityQuantity(Commodities.SoftCurrency).Quantity);
            Assert.Equal(10f, reloaded.GetCommodityQuantity(Commodities.HardCurrency).Quantity);
        }

        [Fact]
        public void EachReviveCostsTwiceThePreviousUpToTheCapAndIsPaidInGems()
        {
            var revive = ServiceLocator.Instance.Get<ReviveTransactionService>();
            // Start sets the cost back to 1, as the final asserts also show.
            revive.Start();
            wallet.AddCommodityQuantity(new CommodityQuantity(Commodities.HardCurrency, 10f));
            var paid = new List<int>();
            for (int i = 0; i < 3; i++)
            {
                paid.Add(revive.GetCost());
                wallet.AttemptPerform(revive.GetTransaction(), (inventory, transaction, result) => Assert.False(result.HasErrors));
                revive.IncrementCost();
            }
            // The three revives cost 1, 2 and 4, a total of 7, so 10 gems leave 3.
            Assert.Equal(new[] { 1, 2, 4 }, paid);
            Assert.Equal(3f, Held(Commodities.HardCurrency));
            for (int i = 0; i < 20; i++)
            {
                revive.IncrementCost();
            }
            // After the loop the cost is 8. Twenty more doublings would go far past 1024, so the
            // cap holds it there until Start resets it to 1.
            Assert.Equal(1024, revive.GetCost());
            revive.Start();
            Assert.Equal(1, revive.GetCost());
        }
    }
}
