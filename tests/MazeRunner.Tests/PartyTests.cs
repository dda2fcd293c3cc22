// The party screens and buying runners, and outfit crafting and colours, through the game's screens: the
// party's slots, the runner overview with its runner, outfit and buy tiles, the main menu's runner buttons and the
// crafting table with its part costs and colour swatches, and the popups a shortfall there opens. The UI element
// library and the screens' fields are made here as the editor's prefabs would hold them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GalvaVik;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using Store;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace MazeRunner.Tests
{
    /// <summary>
    /// Each test starts the game and builds the UI element library, then keeps the wallet, catalog,
    /// party and overview services. Every event the screens raise on the shared channel is recorded
    /// in raised, in order.
    /// </summary>
    public class PartyTests : TestScene
    {
        private readonly Wallet wallet;
        private readonly Catalog catalog;
        private readonly PartyService party;
        private readonly OverviewRendererService overview;
        /// <summary>
        /// Every screen built here is registered on this one channel.
        /// </summary>
        private readonly EventDispatcher channel = new EventDispatcher("layer");
        private readonly List<object> raised = new List<object>();

        public PartyTests()
        {
            Make<GameStart>();
            UILibrary();
            // Fetched only so the service is built before the wallet is read; the result is not
            // used.
            ServiceLocator.Instance.Get<AssignDefaultWalletContentService>();
            wallet = ServiceLocator.Instance.Get<Wallet>();
            catalog = ServiceLocator.Instance.Get<Catalog>();
            party = ServiceLocator.Instance.Get<PartyService>();
            overview = ServiceLocator.Instance.Get<OverviewRendererService>();
            channel.SubscribeToAll(raised.Add);
        }

        private static SerializedString Literal(string text)
        {
            // The text goes through JSON into a SerializedString, which fills it as serialized
            // data would.
            return JsonUtility.FromJson<SerializedString>("{\"text\":\"" + text + "\"}");
        }

        private static LocalizedText Text(Component parent, string name, string text = "")
        {
            var go = new GameObject(name);
            // The label is made inactive and its text set before activation, so it shows that text
            // from its first OnEnable.
            go.SetActive(false);
            go.transform.SetParent(parent.transform);
            var label = go.AddComponent<LocalizedText>();
            Set(label, "locText", Literal(text));
            go.SetActive(true);
            return label;
        }

        // An entry of a component's private serializable class, and a one-entry array of it, as the inspector keeps them.
        private static object Entry(Type owner, string nested, params object[] fieldsAndValues)
        {
            // The nested type is private, so it is found with NonPublic binding and built through
            // Activator's nonPublic flag. fieldsAndValues alternate name and value, so
            // ("camerBehaviour", view) sets one field. The result is a one-element array of the
            // nested type, the form the component's array field takes.
            var entry = Activator.CreateInstance(owner.GetNestedType(nested, BindingFlags.NonPublic), true);
            for (int i = 0; i < fieldsAndValues.Length; i += 2)
            {
                Set(entry, (string)fieldsAndValues[i], fieldsAndValues[i + 1]);
            }
            var array = Array.CreateInstance(entry.GetType(), 1);
            array.SetValue(entry, 0);
            return array;
        }

        // The camp as the editor ships it, started: its camera looking down the z axis at a place for each party slot.
        private void Camp()
        {
            var site = Prefab("Camp").AddComponent<CampSite>();
            Child<Camera>(site, "Camera").gameObject.AddComponent<CameraLayer>();
            // The camera field is spelled "camerBehaviour", as the class has it.
            Set(site, "subsceneCameras", Entry(typeof(CampSite), "SubsceneCamera", "camerBehaviour", Child<StaticCameraBehaviour>(site, "View")));
            var places = new List<CampSiteCharacterDisplay>();
            // One place per Slots value, ten units out along z. With Slot1 as 0 and Slot2 as 1, as
            // the first test's positions bear out, they stand at x -1 and x 1.
            foreach (PartyService.Slots slot in Enum.GetValues(typeof(PartyService.Slots)))
            {
                var place = Child<CampSiteCharacterDisplay>(site, slot.ToString());
                Set(place, "slot", slot);
                place.transform.position = new Vector3(2f * (int)slot - 1f, 1f, 10f);
                places.Add(place);
            }
            Set(site, "characterDisplays", places);
            var library = ScriptableObject.CreateInstance<CampSiteLibrary>();
            Set(library, "campGraphics", Entry(typeof(CampSiteLibrary), "ChapterCamps", "prefabs", new[] { "Camp" }));
            Ship("CampSiteLibrary", library);
            // The library is shipped before the service starts, so the camp it builds is this one.
            ServiceLocator.Instance.Get<CampSiteService>().Start();
        }

        // The UI element library: a commodity tile, a colour swatch, a button, a part cost, the buy button, a store offer
        // and the outfit's ability panel.
        private void UILibrary()
        {
            // Tile and Swatch are built alike; the swatch also gets a colour setting below.
            foreach (var id in new[] { "Tile", "Swatch" })
            {
                var tile = Prefab(id).AddComponent<UIElementCommodityInstanceButton>();
                tile.gameObject.AddComponent<StickyButton>();
                Set(tile, "icon", Child<Image>(tile, "icon"));
                Set(tile, "typeIcon", Child<Image>(tile, "typeIcon"));
                Set(tile, "nameText", Text(tile, "name"));
                Set(tile, "cost", Child<CommodityQuantityField>(tile, "cost"));
                Set(tile, "highlight", Child<Transform>(tile, "highlight").gameObject);
                Set(tile, "overlay", Child<Image>(tile, "overlay"));
            }
            Shelf.Find("Swatch").gameObject.AddComponent<UIElementSpriteColorSetting>();
            var button = Prefab("Button");
            button.AddComponent<StickyButton>();
            button.AddComponent<UIElementSpriteColorSetting>();
            button.AddComponent<UIElementTextSetting>();
            // The button's label reads "Button".
            Set(button.GetComponent<LocalizedText>(), "locText", Literal("Button"));
            var cost = Prefab("Cost").AddComponent<ProgressionCommodityQuantityField>();
            Set(cost, "count", Text(cost, "count"));
            Set(cost, "countRoot", cost.gameObject);
            var bar = Child<ProgressBar>(cost, "bar");
            Set(bar, "fill", Child<Image>(bar, "fill"));
            Set(cost, "progressBar", bar);
            // The buy button shows its price through a child UIElement whose id is "Cost", the
            // same id as the cost prefab above.
            var buy = Prefab("BuyButton").AddComponent<WalletTransactionButton>();
            Set(buy, "button", buy.gameObject.AddComponent<StickyButton>());
            var price = Child<UIElement>(buy, "Cost");
            Set(price, "id", "Cost");
            Set(buy, "commodityQuantityField", price);
            cost.gameObject.AddComponent<UIElementTransformSetting>();
            // A store offer, used in the popup that sells gems.
            var offer = Prefab("Offer").AddComponent<CurrencyStoreTransactionUI>();
            var pay = Child<TransactionButton>(offer, "buy");
            Set(pay, "button", pay.gameObject.AddComponent<StickyButton>());
            var payPrice = Child<UIElement>(pay, "Cost");
            Set(payPrice, "id", "Cost");
            Set(pay, "commodityQuantityField", payPrice);
            Set(offer, "button", pay);
            Set(offer, "icon", Child<Image>(offer, "icon"));
            Set(offer, "benefit", Text(offer, "benefit"));
            Set(offer, "highlight", Child<Transform>(offer, "highlight").gameObject);
            // The outfit info panel has one area for an ability and a "none" area for an outfit
            // without one.
            var info = Prefab("Info").AddComponent<OutfitInfo>();
            Set(info, "abilityIcon", Child<Image>(info, "icon"));
            foreach (var text in new[] { "abilityName", "abilityDescription", "activationDescription" })
            {
                Set(info, text, Text(info, text));
            }
            Set(info, "hasAbilityVisible", Child<Transform>(info, "ability").gameObject);
            Set(info, "hasNoAbilityVisible", Child<Transform>(info, "none").gameObject);
            // Direct children only, so each prefab on the shelf becomes a library entry, but its
            // parts do not.
            foreach (Transform prefab in Shelf)
            {
                prefab.gameObject.AddComponent<UIElementPrefab>();
            }
            ServiceLocator.Instance.TrySet(new UIElementBuilderService(Shelf.GetComponentsInChildren<UIElementPrefab>(true)));
        }

        private static void Press(Component button)
        {
            // Tiles are pressed with a pointer-down event rather than clicked.
            ExecuteEvents.Execute(button.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
        }

        private static UIElementCommodityInstanceButton[] Tiles(object screen, string area)
        {
            // Inactive tiles are included.
            return Field<Transform>(screen, area).GetComponentsInChildren<UIElementCommodityInstanceButton>(true);
        }

        private static UIElementCommodityInstanceButton Tile(object screen, string area, string name)
        {
            // Single fails when no tile, or more than one, carries the name.
            return Tiles(screen, area).Single(t => Field<LocalizedText>(t, "nameText").text == name);
        }

        private static bool Highlighted(UIElementCommodityInstanceButton tile)
        {
            return Field<GameObject>(tile, "highlight").activeSelf;
        }

        private float Held(string identifier)
        {
            return wallet.GetCommodityQuantity(new CommodityType(identifier)).Quantity;
        }

        private CommodityInstance Buy(string identifier)
        {
            CommodityInstance bought = null;
            // The result is read right after the call returns, so this relies on the callback
            // having run by then.
            wallet.AttemptBuyNewInstance(catalog.FindTransactionByIdentfier(identifier), (inventory, t, result) => bought = inventory as CommodityInstance, true);
            return bought;
        }

        // A slot on a world-space canvas halfway between the cameras and the camp's places, seen through a UI camera
        // where the camp's camera stands.
        private CharacterSlot Slot(PartyService.Slots place)
        {
            // The canvas sits at z 5, halfway to the places at z 10, and is scaled by half. A
            // place at (-1, 1, 10) seen from the origin crosses the canvas at (-0.5, 0.5, 5), and
            // a counter scale of 2 undoes the canvas's half.
            var canvas = new GameObject("Canvas").AddComponent<RectTransform>();
            canvas.gameObject.AddComponent<Canvas>();
            canvas.position = new Vector3(0f, 0f, 5f);
            canvas.localScale = Vector3.one * 0.5f;
            var go = new GameObject(place.ToString());
            go.SetActive(false);
            go.transform.SetParent(canvas);
            var slot = go.AddComponent<CharacterSlot>();
            Set(slot, "slot", place);
            // The UI camera stays at the origin, where the camp's camera stands.
            Set(slot, "uiCamera", new GameObject("UICamera").AddComponent<Camera>());
            Set(slot, "counterScale", Child<RectTransform>(slot, "silhouette"));
            Set(slot, "silhouetteRootTransform", Child<RectTransform>(slot, "silhouetteRoot"));
            Set(slot, "gloweRootTransform", Child<RectTransform>(slot, "glow"));
            Set(slot, "lockedRoot", Child<Transform>(slot, "locked").gameObject);
            // "{value}" is filled with the stage needed, giving "Stage 2" for the second slot.
            Set(slot, "stageRequirement", Text(slot, "requirement", "Stage {value}"));
            Set(slot, "unlockedIndicatorGameObjects", new[] { Child<Transform>(slot, "new").gameObject });
            Set(slot, "characterName", Text(slot, "name"));
            Set(slot, "lockedName", Text(slot, "lockedName"));
            Set(slot, "outfitLogo", Child<Image>(slot, "logo"));
            Set(slot, "outfitObject", Child<Transform>(slot, "outfit").gameObject);
            slot.RegisterCommunicationChannel(channel);
            go.SetActive(true);
            return slot;
        }

        private RunnerOverview Overview(FlowLayerStack stack)
        {
            var go = new GameObject("RunnerOverview");
            // Fields are set while the screen is inactive, and one frame is stepped after
            // activation before the test reads it.
            go.SetActive(false);
            var screen = go.AddComponent<RunnerOverview>();
            foreach (var area in new[] { "outfitArea", "buyCharacterArea", "partyButtonArea", "outfitButtonArea" })
            {
                Set(screen, area, Child<Transform>(screen, area));
            }
            foreach (var text in new[] { "characterDescription", "characterName", "outfitName" })
            {
                Set(screen, text, Text(screen, text));
            }
            Set(screen, "tileButtonPrefab", "Tile");
            // The buy button sits inside the buy area, which shows for an empty slot.
            Set(screen, "buybutton", Element("BuyButton", Field<Transform>(screen, "buyCharacterArea")));
            Set(screen, "boughtCharacterLayer", Canvas("BoughtRunner"));
            Set(screen, "doneButton", Element("Button", screen));
            Set(screen, "cancelButton", Element("Button", screen));
            screen.RegisterCommunicationChannel(channel);
            screen.RegisterFlowLayerStack(stack);
            go.SetActive(true);
            FrameLoop.Step();
            return screen;
        }

        private OutfitCrafting Crafting(FlowLayerStack stack)
        {
            var go = new GameObject("OutfitCrafting");
            go.SetActive(false);
            var table = go.AddComponent<OutfitCrafting>();
            Set(table, "tileButtonPrefab", "Tile");
            Set(table, "colorTileButton", "Swatch");
            var palette = Child<Transform>(table, "palette");
            // The palette starts hidden; the colour button opens it.
            palette.gameObject.SetActive(false);
            Set(table, "colorPaletteContainer", palette.gameObject);
            Set(table, "colorPaletteArea", Child<Transform>(palette, "swatches"));
            Set(table, "outfitButtonArea", Child<Transform>(table, "outfits"));
            Set(table, "partCostArea", Child<Transform>(table, "costs"));
            Set(table, "craftButton", Element("Button", table));
            Set(table, "colorButton", Element("Button", table));
            Set(table, "outfitInfo", Element("Info", table));
            Set(table, "outfitImage", Child<RawImage>(table, "preview"));
            Set(table, "enableOnUnlocked", Child<Transform>(table, "unlocked").gameObject);
            Set(table, "enableOnLocked", Child<Transform>(table, "locked").gameObject);
            Set(table, "lockedAtStageText", Text(table, "lockedAt", "Stage {value}"));
            Set(table, "boughtItemLayer", Canvas("Crafted"));
            // Every commodity cost of every outfit transaction becomes a part to display, so the
            // same part may appear more than once.
            var parts = catalog.FindTransactions(Tags.OutfitTag).SelectMany(t => t.GetCosts(wallet)).OfType<CommodityCost>().Select(c => c.CommodityType.Identifier).ToList();
            // One part display setting shows those parts with the Cost prefab in the part cost
            // area.
            Set(table, "costDisplaySettings", Entry(typeof(OutfitCrafting), "PartDisplaySetting", "DisplayPrefab", "Cost", "PickupTypes", parts, "DisplayArea", Field<Transform>(table, "partCostArea")));
            table.RegisterCommunicationChannel(channel);
            table.RegisterFlowLayerStack(stack);
            go.SetActive(true);
            FrameLoop.Step();
            return table;
        }

        [Fact]
        public void TheSlotsShowTheirRunnersALockedSlotItsStageAndAClickOnAnOpenSlotTurnsTheOverviewToIt()
        {
            Camp();
            var first = Slot(PartyService.Slots.Slot1);
            var second = Slot(PartyService.Slots.Slot2);

            // Slot1 holds Thomas, so neither the silhouette nor the outfit object shows.
            Assert.Equal("Thomas", Field<LocalizedText>(first, "characterName").text);
            Assert.False(Field<RectTransform>(first, "counterScale").gameObject.activeSelf);
            Assert.False(Field<GameObject>(first, "outfitObject").activeSelf);
            Assert.True(Field<GameObject>(second, "lockedRoot").activeSelf);
            Assert.True(Field<RectTransform>(second, "counterScale").gameObject.activeSelf);
            // The locked Slot2 shows its stage requirement, and a click on it raises nothing.
            Assert.Equal("Stage 2", Field<LocalizedText>(second, "stageRequirement").text);
            Click(second);
            Assert.Empty(raised);

            Click(first);
            // A click on the open slot raises one ToRunnerOverview and points the overview at that
            // slot and runner.
            Assert.IsType<ToRunnerOverview>(Assert.Single(raised));
            Assert.Equal(PartyService.Slots.Slot1, overview.CurrentSlot);
            Assert.Equal("thomas", overview.CurrentCharacter.Identifier);

            // Giving the unlock commodity and toggling the slot makes it read its state again: it
            // is now open, with its new indicator shown.
            wallet.AddCommodityQuantity(new CommodityQuantity(Commodities.UnlockRunnerSlot2, 1));
            second.gameObject.SetActive(false);
            second.gameObject.SetActive(true);
            Assert.False(Field<GameObject>(second, "lockedRoot").activeSelf);
            Assert.True(Field<GameObject[]>(second, "unlockedIndicatorGameObjects")[0].activeSelf);
            Click(second);
            Assert.Equal(2, raised.OfType<ToRunnerOverview>().Count());
            Assert.Equal(PartyService.Slots.Slot2, overview.CurrentSlot);
            // The open but empty Slot2 turns the overview to a null runner.
            Assert.True(overview.IsNullCharacter);

            // One frame later the slots have followed the camp's places through the cameras;
            // Slot's comment traces the numbers.
            FrameLoop.Step();
            Assert.Equal(Vector3.one * 2f, Field<RectTransform>(first, "counterScale").localScale);
            Assert.True(Vector3.Distance(new Vector3(-0.5f, 0.5f, 5f), Field<RectTransform>(first, "silhouetteRootTransform").position) < 0.001f);
            Assert.True(Vector3.Distance(new Vector3(0.5f, 0.5f, 5f), Field<RectTransform>(second, "gloweRootTransform").position) < 0.001f);
        }

        [Fact]
        public void AnOwnedRunnerPickedInTheOverviewTakesTheSlotAndTheOutfitAndTheOneLeavingGetsItsOwnBack()
        {
            // The 250 gems buy Brenda; the tutorial's resources are handed out before the Runner
            // outfit is bought.
            wallet.AddCommodityQuantity(new CommodityQuantity(Commodities.HardCurrency, 250));
            var brenda = Buy("brenda");
            new TutorialGiveResources().Consume();
            var outfit = Buy("outfit_runner");
            var thomas = party[0];
            overview.SetRenderFromCharacter(thomas);
            overview.CurrentSlot = PartyService.Slots.Slot1;
            var screen = Overview(Stack(Canvas("Camp")));

            // The party area lists Thomas and the bought Brenda, with Thomas highlighted as the
            // runner in the slot.
            Assert.Equal(new[] { "Thomas", "Brenda" }, Tiles(screen, "partyButtonArea").Select(t => Field<LocalizedText>(t, "nameText").text));
            Assert.True(Highlighted(Tile(screen, "partyButtonArea", "Thomas")));
            Assert.True(Highlighted(Tile(screen, "outfitButtonArea", "Glade Clothes")));
            // The press on Brenda takes effect on the next frame.
            Press(Tile(screen, "partyButtonArea", "Brenda"));
            FrameLoop.Step();

            // Brenda replaces Thomas in slot 1 and becomes the selection; Thomas is no longer in
            // the party.
            Assert.True(party[0].CompareTo(brenda));
            Assert.Same(party[0], party.CurrentSelection);
            Assert.DoesNotContain(thomas, party);
            Assert.Equal("Brenda", Field<LocalizedText>(screen, "characterName").text);
            // The overview takes Brenda's default colour.
            Assert.Equal(ServiceLocator.Instance.Get<PaletteService>().GetDefaultColorForCharacter(brenda.AssociatedTransaction), overview.CurrentOutfitColor);
            Assert.Equal(new[] { "Glade Clothes", "Runner" }, Tiles(screen, "outfitButtonArea").Select(t => Field<LocalizedText>(t, "nameText").text));
            // Wearing the Runner outfit sets Brenda's outfit instance and stores its instance id
            // in her custom data.
            Press(Tile(screen, "outfitButtonArea", "Runner"));

            Assert.Same(outfit, party[0].OutfitInstance);
            Assert.Equal(outfit.InstanceIdentifier, brenda.CustomData.GetString(Character.OUTFIT_DATA, null));
            Assert.Equal("outfit_runner", overview.CurrentOutfitType.Identifier);
            Assert.Equal("Runner", Field<LocalizedText>(screen, "outfitName").text);
            var runner = party[0];
            // Swapping Thomas back in leaves Brenda with the default outfit, and the Runner outfit
            // stays with the slot, now on Thomas.
            Press(Tile(screen, "partyButtonArea", "Thomas"));
            FrameLoop.Step();

            Assert.Equal(Commodities.OutfitDefault, runner.OutfitInstance.CommodityType);
            Assert.Same(outfit, party[0].OutfitInstance);
            // Done raises one ToPartySelect.
            Click(Field<UIElement>(screen, "doneButton").Get<StickyButton>());
            Assert.IsType<ToPartySelect>(Assert.Single(raised));
        }

        [Fact]
        public void ARunnerBoughtFromItsTileInAnEmptySlotJoinsThePartyAndWithTooFewGemsTheShortfallIsKept()
        {
            // Slot2 is unlocked so the overview can open on an empty slot.
            wallet.AddCommodityQuantity(new CommodityQuantity(Commodities.UnlockRunnerSlot2, 1));
            Camp();
            var slot = Slot(PartyService.Slots.Slot2);
            Click(slot);
            slot.gameObject.SetActive(false);
            var stack = Stack(Canvas("Camp"));
            var screen = Overview(stack);
            var buy = Field<UIElement>(screen, "buybutton").Get<WalletTransactionButton>().Button;

            // For an empty slot the buy area shows and the outfit area stays hidden.
            Assert.True(Field<Transform>(screen, "buyCharacterArea").gameObject.activeSelf);
            Assert.False(Field<Transform>(screen, "outfitArea").gameObject.activeSelf);
            Assert.True(Highlighted(Assert.Single(Tiles(screen, "partyButtonArea"))));
            Assert.Contains("Found in the supply crate.", Field<LocalizedText>(screen, "characterDescription").text);
            // Brenda's price reads 250.
            Assert.Equal("250", buy.GetComponentInChildren<ProgressionCommodityQuantityField>().GetComponentInChildren<LocalizedText>().text);
            Assert.Equal(Commodities.OutfitDefault, overview.CurrentOutfitType);
            float gems = Held("hardcurrency");
            var failed = ServiceLocator.Instance.Get<TransactionFailedService>();
            // With fewer than 250 gems the click fails, and the shortfall recorded is 250 minus
            // what is held.
            Click(buy);

            // GetMissingQuantities on the last failed event gives one entry: the gems.
            var missing = failed.GetMissingQuantities(failed.LastFailedEvent).Single();
            Assert.Equal(Commodities.HardCurrency, missing.Type);
            Assert.Equal(250f - gems, missing.Quantity);
            Assert.Null(party[1]);
            // Cancel leaves with slot 2 still empty.
            Click(Field<UIElement>(screen, "cancelButton").Get<StickyButton>());
            Assert.IsType<ToPartySelect>(raised.Last());
            Assert.Null(party[1]);

            // Adding exactly the missing gems lets the purchase through and leaves 0.
            wallet.AddCommodityQuantity(missing);
            Click(buy);
            FrameLoop.Run(3);

            Assert.Equal("brenda", party[1].CharacterIdentifier.Identifier);
            Assert.Equal(0f, Held("hardcurrency"));
            // The BoughtRunner canvas opens on top, and the purchase is the latest in
            // RecentTransactionsService.
            Assert.Equal("BoughtRunner", stack.Peek().name);
            Assert.Equal("brenda", ServiceLocator.Instance.Get<RecentTransactionsService>().Pop().Transaction.Identifier);
            // With a runner in the slot, the outfit area and done button show, and the one outfit
            // is highlighted.
            Assert.True(Field<Transform>(screen, "outfitArea").gameObject.activeSelf);
            Assert.True(Field<UIElement>(screen, "doneButton").gameObject.activeSelf);
            Assert.True(Highlighted(Assert.Single(Tiles(screen, "outfitButtonArea"))));
        }

        [Fact]
        public void TheMainMenuShowsAButtonPerRunnerOfThePartyAndTheOnePressedRunsNext()
        {
            wallet.AddCommodityQuantity(new CommodityQuantity(Commodities.HardCurrency, 250));
            // Brenda fills Slot2, so two of the slots hold runners.
            party.AddCharacter(Buy("brenda"), PartyService.Slots.Slot2);
            var menu = new GameObject("MainMenu");
            menu.SetActive(false);
            var buttons = menu.AddComponent<MainMenuCharacterButtons>();
            var graphics = new List<Image>();
            var bars = new List<ProgressBar>();
            var type = new SerializedType();
            Set(type, "typeName", typeof(CharacterSelected).FullName);
            // One button and one progress bar per slot; each sender's characterIdentifier is its
            // slot index.
            for (int i = 0; i < party.MaxSlots; i++)
            {
                var button = Child<StickyButton>(menu.transform, "Runner" + i);
                var sender = button.gameObject.AddComponent<CharacterOutfitButtonSender>();
                Set(sender, "button", button);
                // Each click raises CharacterSelected through eventOnClick.
                Set(sender, "eventOnClick", type);
                Set(sender, "characterIdentifier", i);
                sender.RegisterCommunicationChannel(channel);
                graphics.Add(Child<Image>(button, "outfit"));
                bars.Add(Child<ProgressBar>(menu.transform, "Bar" + i));
            }
            Set(buttons, "buttonGraphics", graphics);
            Set(buttons, "progressBars", bars);
            menu.SetActive(true);

            // There are three slots: the two filled ones show their buttons and bars, and the
            // empty third hides them.
            Assert.Equal(new[] { true, true, false }, graphics.Select(g => g.transform.parent.gameObject.activeSelf));
            Assert.Equal(new[] { true, true, false }, bars.Select(b => b.gameObject.activeSelf));
            // Clicking the second button selects the runner at slot index 1 and raises one
            // CharacterSelected.
            Click(graphics[1].transform.parent);
            Assert.Same(party[1], party.CurrentSelection);
            Assert.IsType<CharacterSelected>(Assert.Single(raised));
        }

        [Fact]
        public void CraftingSpendsThePartsOnTheSelectedOutfitInThePickedColourAndALockedOutfitShowsItsStage()
        {
            // Two colours are bought; Brenda's colour is the one that will be picked.
            Buy("color_red");
            var picked = new PaletteService.PaletteColor(Buy("color_brenda"));
            // This gives 3 of part 1 and 1 of part 2. The Runner needs 3 and 2, as the all-spent
            // check below shows, so the bars read 3/3 = 1 and 1/2 = 0.5.
            wallet.AddCommodityQuantity(new CommodityQuantity(new CommodityType("part_common_1"), 3));
            wallet.AddCommodityQuantity(new CommodityQuantity(new CommodityType("part_common_2"), 1));
            var stack = Stack(Canvas("Camp"));
            var table = Crafting(stack);
            var colour = Field<UIElement>(table, "colorButton");

            Assert.Equal(new[] { "Runner", "Guard", "Scavenger" }, Tiles(table, "outfitButtonArea").Select(t => Field<LocalizedText>(t, "nameText").text));
            Assert.True(Highlighted(Tile(table, "outfitButtonArea", "Runner")));
            Assert.Equal("Sprint", Field<LocalizedText>(Field<UIElement>(table, "outfitInfo").Get<OutfitInfo>(), "abilityName").text);
            var costs = Field<Transform>(table, "partCostArea").GetComponentsInChildren<ProgressionCommodityQuantityField>();
            Assert.Equal(new[] { 1f, 0.5f }, costs.Select(c => Field<ProgressBar>(c, "progressBar").Progress));
            // The first swatch starts highlighted.
            Assert.Equal(new[] { true, false }, Tiles(table, "colorPaletteArea").Select(Highlighted));
            // The colour button opens the palette and hides the part costs.
            Click(colour.Get<StickyButton>());
            Assert.True(Field<GameObject>(table, "colorPaletteContainer").activeSelf);
            Assert.False(Field<Transform>(table, "partCostArea").gameObject.activeSelf);
            Press(Tiles(table, "colorPaletteArea")[1]);
            FrameLoop.Step();
            Assert.Equal(new[] { false, true }, Tiles(table, "colorPaletteArea").Select(Highlighted));
            // The colour button takes the picked colour's primary.
            Assert.Equal((Color)picked.Primary, colour.Get<UIElementSpriteColorSetting>().CurrentColor);

            // Crafting with a part missing raises nothing and makes no outfit; no shortfall popups
            // are shipped in this test.
            Click(Field<UIElement>(table, "craftButton").Get<StickyButton>());
            Assert.Empty(raised);
            Assert.Empty(wallet.GetCommodityInstanceByType("outfit_runner"));
            // One more part 2 covers the cost.
            wallet.AddCommodityQuantity(new CommodityQuantity(new CommodityType("part_common_2"), 1));
            Click(Field<UIElement>(table, "craftButton").Get<StickyButton>());
            FrameLoop.Run(3);

            // The crafted outfit carries the picked colour, and every part is spent.
            var outfit = wallet.GetCommodityInstanceByType("outfit_runner").Single();
            Assert.Equal(picked, ServiceLocator.Instance.Get<PaletteService>().GetOutfitColor(outfit));
            Assert.Equal(0f, Held("part_common_1") + Held("part_common_2"));
            // A single Close is raised and the Crafted canvas opens on top.
            Assert.IsType<Close>(Assert.Single(raised));
            Assert.Equal("Crafted", stack.Peek().name);
            // Guard is locked and shows "Stage 3".
            Press(Tile(table, "outfitButtonArea", "Guard"));
            FrameLoop.Step();
            Assert.True(Field<GameObject>(table, "enableOnLocked").activeSelf);
            Assert.Equal("Stage 3", Field<LocalizedText>(table, "lockedAtStageText").text);
        }

        // The popups a shortfall opens, as the editor ships their canvases: a state showing the popup, closed by a retry or
        // a close.
        private void ShortfallPopups()
        {
            // The gem popup wraps a currency store of offers with a back button, and its missing
            // field fills "{value}" with the shortfall.
            var popup = Prefab("NotEnoughCurrency");
            var store = Child<CurrencyStoreUI>(popup, "store");
            Set(store, "containerRoot", store.transform);
            Set(store, "backButtonElement", Element("Button", store));
            Set(store, "transactionUIPrefab", "Offer");
            Set(store, "dimCanvas", Canvas("Dim"));
            var screen = popup.AddComponent<PopRunner.PopupNotEnoughCurrency>();
            Set(screen, "currencyStoreUI", store);
            Set(screen, "missingCurrencyField", Text(popup.transform, "missing", "{value}"));
            Set(screen, "missingCurrencyIcon", Child<Image>(popup, "icon"));
            // The buyout screen lists what is missing with the Cost prefab and buys it with its
            // buy button.
            var buyout = Prefab("Buyout").AddComponent<BuyoutWithGemsScreen>();
            Set(buyout, "commodityDisplayPrefab", "Cost");
            Set(buyout, "commodityArea", Child<Transform>(buyout, "area"));
            Set(buyout, "buyButton", Element("BuyButton", buyout));
            Set(buyout, "transactionIcon", Child<Image>(buyout, "icon"));
            // Each popup is shipped as a flow canvas under the name it is looked up by, and is
            // closed by PopupRetry or Close.
            Ship("PopupNotEnoughCurrency", Closing("PopupNotEnoughCurrency", Showing(State("NotEnoughCurrency"), "NotEnoughCurrency"), TypeOf<PopupRetry>(), TypeOf<Close>()));
            Ship("BuyoutWithGemsScreen", Closing("BuyoutWithGemsScreen", Showing(State("Buyout"), "Buyout"), TypeOf<PopupRetry>(), TypeOf<Close>()));
        }

        [Fact]
        public void GemsFallingShortOpenThePopupSellingThemAndPartsFallingShortTheBuyOutThatLetsTheCraftingThrough()
        {
            ShortfallPopups();
            // Gems are set to exactly 120, whatever the default wallet held.
            wallet.AddCommodityQuantity(new CommodityQuantity(Commodities.HardCurrency, 120f - Held("hardcurrency")));
            // 1 of part 1 and 2 of part 2 leave the Runner short by 2 of part 1.
            wallet.AddCommodityQuantity(new CommodityQuantity(new CommodityType("part_common_1"), 1));
            wallet.AddCommodityQuantity(new CommodityQuantity(new CommodityType("part_common_2"), 2));
            overview.SetRenderFromCharacter(null);
            overview.CurrentSlot = PartyService.Slots.Slot2;
            var stack = Stack(Canvas("Camp"));
            var screen = Overview(stack);
            // Brenda costs 250, so buying with 120 opens the gem popup asking for 130.
            Click(Field<UIElement>(screen, "buybutton").Get<WalletTransactionButton>().Button);
            FrameLoop.Run(3);

            Assert.Equal("PopupNotEnoughCurrency", stack.Peek().name);
            var popup = UnityEngine.Object.FindObjectOfType<PopRunner.PopupNotEnoughCurrency>();
            Assert.Equal("130", Field<LocalizedText>(popup, "missingCurrencyField").text);
            var offers = popup.GetComponentsInChildren<CurrencyStoreTransactionUI>();
            // There are two offers, 50 and 300 gems, and the 300 one is highlighted.
            Assert.Equal(new[] { "50", "300" }, offers.Select(o => Field<LocalizedText>(o, "benefit").text));
            Assert.Equal(new[] { false, true }, offers.Select(o => Field<GameObject>(o, "highlight").activeSelf));
            // The in-app offer is left unpaid, which no popup helps.
            Click(Field<TransactionButton>(offers[1], "button").Button);
            FrameLoop.Run(3);
            // The unpaid offer leaves the popup open.
            Assert.Equal("PopupNotEnoughCurrency", stack.Peek().name);
            // The back button closes the popup back to the Camp layer.
            Click(Field<UIElement>(popup.GetComponentInChildren<CurrencyStoreUI>(), "backButtonElement").Get<StickyButton>());
            FrameLoop.Run(3);
            Assert.Equal("Camp", stack.Peek().name);

            var table = Crafting(stack);
            Click(Field<UIElement>(table, "craftButton").Get<StickyButton>());
            FrameLoop.Run(3);
            // Crafting while short of parts opens the buyout, priced at 8 gems for the 2 missing
            // parts.
            Assert.Equal("BuyoutWithGemsScreen", stack.Peek().name);
            var buyout = UnityEngine.Object.FindObjectOfType<BuyoutWithGemsScreen>().GetComponentInChildren<WalletTransactionButton>();
            Assert.Equal("8", buyout.GetComponentInChildren<ProgressionCommodityQuantityField>().GetComponentInChildren<LocalizedText>().text);
            // Buying out the parts returns to Camp, and the next craft goes through.
            Click(buyout.Button);
            FrameLoop.Run(3);
            Assert.Equal("Camp", stack.Peek().name);
            Click(Field<UIElement>(table, "craftButton").Get<StickyButton>());
            FrameLoop.Run(3);

            // 2 parts at 4 gems each leave 120 - 8 = 112.
            Assert.Equal(120f - 2 * 4, Held("hardcurrency"));
            Assert.Single(wallet.GetCommodityInstanceByType("outfit_runner"));
            Assert.Equal("Crafted", stack.Peek().name);
            // Nor does any help a locked outfit's missing unlock.
            Press(Tile(table, "outfitButtonArea", "Guard"));
            FrameLoop.Step();
            Click(Field<UIElement>(table, "craftButton").Get<StickyButton>());
            FrameLoop.Run(3);
            // The locked Guard opens no popup, so Crafted stays on top.
            Assert.Equal("Crafted", stack.Peek().name);
        }
    }
}
