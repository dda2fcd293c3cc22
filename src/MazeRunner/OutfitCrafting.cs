/*
 * Builds and refreshes the outfit shop: it lists the outfits for sale as buttons, shows the
 * selected outfit's part costs and colour swatches, and renders a turning 3D preview into a
 * texture. State is shared through the selected transaction and the PaletteSelector; every tap on
 * an outfit or colour, and every finished purchase, calls Configure, which destroys the built
 * children and rebuilds them from that state. Start must run before anything else, because it
 * fetches the services, filters the outfits and creates the preview renderer and texture that the
 * rebuild uses. Buying goes through the wallet, closes the shop on success, saves the data and
 * pushes the bought-item layer.
 */
using SLinq;

using Store;

using GalvaVik;

using Sticky;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Data;
using Sticky.Utils.Flow;
using Sticky.Utils.Localization;

using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
    public class OutfitCrafting : MonoBehaviour, ICommunicant, ILayerStackInteractor
    {

        [SerializeField, UIElementID]
        private string tileButtonPrefab;

        [SerializeField, UIElementID]
        private string colorTileButton;

        [SerializeField]
        private Transform outfitButtonArea;

        [SerializeField]
        private UIElement craftButton;

        [SerializeField]
        private UIElement outfitInfo;

        [SerializeField]
        private UIElement colorButton;

        [SerializeField]
        private RawImage outfitImage;

        [SerializeField]
        private PartDisplaySetting[] costDisplaySettings;

        [SerializeField]
        private Transform colorPaletteArea;

        [SerializeField]
        private Transform partCostArea;

        [SerializeField]
        private GameObject colorPaletteContainer;

        [SerializeField]
        private SerializedString craftButtonText;

        [SerializeField]
        private SerializedString lockedButtonText;

        [SerializeField]
        private FlowCanvas boughtItemLayer;

        [SerializeField]
        private FlowCanvas craftConfirmLayer;

        [SerializeField]
        private GameObject enableOnUnlocked;

        [SerializeField]
        private GameObject enableOnLocked;

        [SerializeField]
        private LocalizedText lockedAtStageText;

        /// <summary>
        /// Fetched from the ServiceLocator in Start and used for the rest of the component's life.
        /// </summary>
        private Catalog catalog;
        private Wallet wallet;
        private CommodityGraphicLibrary graphicLibrary;
        /// <summary>
        /// The outfit whose costs, colours and preview are shown. The first button build sets it to
        /// the first outfit for sale, and outfit taps replace it. If the list is empty it stays
        /// null.
        /// </summary>
        private Transaction selected;

        private FlowLayerStack flowLayerStack;
        private IEventDispatcher communicationChannel;
        private RecentTransactionsService recentTransactions;
        private UIElementBuilderService builderService;
        private OutfitSpriteLibrary outfitLibrary;
        private PaletteService.PaletteColor selectedColor;
        private PaletteService paletteService;
        private PaletteSelector paletteSelector;
        /// <summary>
        /// Filled once in Start, so outfits added to the catalog later do not appear until the
        /// screen is created again.
        /// </summary>
        private List<Transaction> forSale;
        /// <summary>
        /// Degrees around the vertical axis. It only grows, by ten per unscaled second, so one full
        /// turn takes 36 seconds.
        /// </summary>
        private float previewAngle;
        private RenderTexture previewRenderTex;
        private CharacterDisplayRenderer previewDisplayRenderer;

        #region PublicMethods

        /// <summary>
        /// Must be called before a purchase is attempted, because OnBuyOutfitCompleted pushes the
        /// bought-item layer onto this stack.
        /// </summary>
        public void RegisterFlowLayerStack(FlowLayerStack flowLayerStack)
        {
            this.flowLayerStack = flowLayerStack;
        }

        /// <summary>
        /// Must be called before a purchase succeeds, because OnTryBuyOutfit sends Close through
        /// this channel.
        /// </summary>
        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            this.communicationChannel = communicationChannel;
        }

        /// <summary>
        /// Builds a fresh condition on each read, tests it and then consumes it, so every read
        /// counts as a use. In Start it sits to the left of the ||, so it is read once for each
        /// non-default outfit.
        /// </summary>
        private bool ShowTutorialOutfit
        {
            get
            {
                ITutorialCondition tutorialCondition = new TutorialConditionScreenActivateCountOnce();
                tutorialCondition.Initalize(this);
                bool valid = tutorialCondition.IsValid;
                tutorialCondition.Consume();
                return valid;
            }
        }

        #endregion

        #region Update
        /// <summary>
        /// Order matters here. The services come first, the filtered list is needed to build the
        /// PaletteSelector, and the renderer and texture must exist before Configure, because
        /// SetupGraphics ends by drawing the preview.
        /// </summary>
        protected void Start()
        {
            catalog = ServiceLocator.Instance.Get<Catalog>();
            wallet = ServiceLocator.Instance.Get<Wallet>();
            graphicLibrary = ServiceLocator.Instance.Get<CommodityGraphicLibrary>();
            recentTransactions = ServiceLocator.Instance.Get<RecentTransactionsService>();
            builderService = ServiceLocator.Instance.Get<UIElementBuilderService>();
            outfitLibrary = ServiceLocator.Instance.Get<OutfitSpriteLibrary>();

            craftButton.Get<StickyButton>().onClick.AddListener(OnCraft);
            colorButton.Get<StickyButton>().onClick.AddListener(OnColorPanel);

            paletteService = ServiceLocator.Instance.Get<PaletteService>();

            var outfits = catalog.FindTransactions(Tags.OutfitTag);
            // Default outfits are never sold. Tutorial-tagged outfits appear only while the
            // tutorial condition still reports valid.
            forSale = outfits.Where(t => !t.HasTags(Tags.DefaultTag) && (ShowTutorialOutfit || !t.HasTags(Tags.TutorialTag))).ToList();
            paletteSelector = new PaletteSelector(paletteService, forSale);

            previewDisplayRenderer = new CharacterDisplayRenderer(graphicLibrary);
            // 512 by 512 colour target with a 16-bit depth buffer and 2x multisampling. The GPU
            // side is created lazily in UpdatePreviewGraphic.
            previewRenderTex = new RenderTexture(512, 512, 16, RenderTextureFormat.ARGB32);
            previewRenderTex.antiAliasing = 2;

            Configure();
        }

        /// <summary>
        /// Clears everything SetupGraphics builds (cost displays, colour tiles and outfit buttons)
        /// so that repeated rebuilds do not stack duplicates.
        /// </summary>
        private void Configure()
        {
            var costSettingsCount = costDisplaySettings.Length;
            for (int i = 0; i < costSettingsCount; i++)
            {
                costDisplaySettings[i].DisplayArea.DestroyChildren();
            }

            colorPaletteArea.DestroyChildren();
            outfitButtonArea.DestroyChildren();

            SetupGraphics(forSale);
        }

        private void CreateTransactionButtons(List<Transaction> transactions)
        {
            foreach (var transaction in transactions)
            {
                // Only the first outfit in the list is picked by default. A selection that already
                // exists is kept across rebuilds.
                if (selected == null)
                    selected = transaction;

                // A per-iteration copy, so each button's handler captures its own transaction
                // rather than the shared foreach variable, which this compiler reuses across
                // iterations.
                var avoidForeachDelegateError = transaction;
                var button = builderService.Build(tileButtonPrefab, outfitButtonArea);
                var stickyButton = button.Get<StickyButton>();
                stickyButton.ClearOnPressedData();
                stickyButton.onPointerPressed += () => OnSelectOutfit(avoidForeachDelegateError, wallet);
                var instanceButton = button.Get<UIElementCommodityInstanceButton>();
                instanceButton.SetData(avoidForeachDelegateError);
                instanceButton.SetHighlight(transaction == selected);
            }
        }

        private void SetupGraphics(List<Transaction> transactions)
        {
            CreateTransactionButtons(transactions);

            var info = outfitInfo.Get<OutfitInfo>();
            info.SetOutfit(selected);

            selectedColor = paletteSelector.SelectedColor(selected);
            colorButton.Get<UIElementSpriteColorSetting>().SetColor(selectedColor.Primary);

            // Costs come from the tier the wallet can currently buy. Each cost is shown in the
            // display area whose setting lists its commodity type, and costs with no matching
            // setting are skipped with a warning.
            var cost = selected.GetCurrentBuyableTier(wallet);
            foreach (CommodityCost ctCost in cost.GetCosts())
            {
                PartDisplaySetting setting;
                if (!TryGetDisplaySetting(ctCost.CommodityType, out setting))
                {
                    Debug.LogWarning("[OutfitCrafting] Could not find setting for " + ctCost.CommodityType);
                    continue;
                }

                // Adds Spacing empty RectTransform objects before the display to push it along the
                // layout. For example, Spacing 2 adds Spacing_0 and Spacing_1 first.
                for (int i = 0; i < setting.Spacing; ++i)
                {
                    var spacing = new GameObject("Spacing_" + i);
                    spacing.transform.parent = setting.DisplayArea;
                    spacing.transform.Reset();
                    spacing.AddComponent<RectTransform>();
                }

                var display = builderService.Build(setting.DisplayPrefab, setting.DisplayArea);
                var quantity = ctCost.Quantity;
                var walletQuantity = wallet.GetCommodityQuantity(quantity.Type);
                var progressField = display.Get<ProgressionCommodityQuantityField>();
                // A progress field shows how much of the cost the wallet already holds. Otherwise
                // the plain quantity is shown.
                if (progressField != null)
                    progressField.SetProgress(quantity, walletQuantity);
                else
                {
                    var field = display.Get<CommodityQuantityField>();
                    field.SetData(quantity);
                }

            }

            // One tile per colour the selected outfit offers. Only the tile equal to the current
            // choice is highlighted and gets a white overlay.
            foreach (var palleteColor in paletteSelector.ColorsForOutfit(selected))
            {
                var prefab = builderService.Build(colorTileButton, colorPaletteArea);
                prefab.Get<StickyButton>().ClearOnPressedData();
                // A new PaletteColor is built from the loop value, so each tile's handler keeps
                // its own colour.
                var colorCopy = new PaletteService.PaletteColor(palleteColor);
                prefab.Get<StickyButton>().onPointerPressed += () => OnSelectColor(colorCopy);
                bool highlight = palleteColor.Equals(selectedColor);
                foreach (var field in prefab.GetAll<UIElementSpriteColorSetting>())
                {
                    // The swatch is brightened so that dark palette colours still read clearly on
                    // the tile.
                    field.SetColor(MaximizeColor(palleteColor.Primary));
                }
                prefab.Get<UIElementCommodityInstanceButton>().SetHighlight(highlight);

                if (highlight)
                {
                    prefab.Get<UIElementCommodityInstanceButton>().SetOverlayColor(Color.white);
                }
            }

            UpdatePreviewGraphic(true);

            // Locked outfits swap which object is active and show the stage that unlocks them.
            // When unlocked, the text is still set, with 0.
            int lockedStageNumber = 0;
            bool locked = TryGetLockedStageNumber(selected, out lockedStageNumber);
            enableOnUnlocked.SetActive(!locked);
            enableOnLocked.SetActive(locked);
            lockedAtStageText.SetVariable("value", new Sticky.Utils.Localization.UnlocalizedStringItem((lockedStageNumber).ToString(), StringItem.Effect.NoEffect));
        }

        /// <summary>
        /// Scales the colour so its largest channel becomes 1 while the channels keep their ratios.
        /// For example, (0.2, 0.4, 0.1) has a maximum of 0.4, so it is multiplied by 2.5 to give
        /// (0.5, 1, 0.25). Near-black colours are returned unchanged to avoid dividing by almost
        /// zero.
        /// </summary>
        private Color MaximizeColor(Color c)
        {
            float maxVal = Mathf.Max(c.r, Mathf.Max(c.g, c.b));
            if (maxVal < .001f)
                return c;

            float mul = 1f / maxVal;
            return c * mul;
        }

        /// <summary>
        /// Stores the choice for the current outfit, then rebuilds so the swatch highlight, the
        /// colour button and the preview all follow it.
        /// </summary>
        private void OnSelectColor(PaletteService.PaletteColor color)
        {
            paletteSelector.SelectColor(selected, color);
            Configure();
        }

        protected void Update()
        {
            UpdatePreviewGraphic(false);
        }

        /// <summary>
        /// With isInitialize true (on every rebuild), the old renderer is disposed and a new one is
        /// started for the selected outfit and colour. With false (every frame), only the rotation
        /// and aspect ratio are updated. If the texture cannot be created, a static sprite is shown
        /// instead.
        /// </summary>
        private void UpdatePreviewGraphic(bool isInitialize)
        {
            if (!previewRenderTex.IsCreated())
            {
                previewRenderTex.Create();
            }

            var charType = new CommodityType(selected.Identifier);

            if (previewRenderTex.IsCreated())
            {
                previewAngle += Time.unscaledDeltaTime * 10;
                var lookToRotation = Quaternion.AngleAxis(previewAngle, Vector3.up);

                float width = outfitImage.rectTransform.rect.width;
                float height = outfitImage.rectTransform.rect.height;
                // Aspect ratio of the preview image. For example, a 300 by 400 rect gives 0.75.
                float ratio = (width / height);

                if (isInitialize)
                {
                    previewDisplayRenderer.Dispose();
                    previewDisplayRenderer = new CharacterDisplayRenderer(graphicLibrary);
                    previewDisplayRenderer.Begin(charType, selectedColor, previewRenderTex, new Vector3(0, 1.24f, 1f), lookToRotation, ratio);

                    // Animations are stopped, so the preview only turns.
                    previewDisplayRenderer.StopAnims();
                }
                else
                {
                    previewDisplayRenderer.RenderUpdated(lookToRotation, ratio);
                }

                outfitImage.texture = previewRenderTex;
                outfitImage.enabled = true;
            }
            else
            {
                // Fallback when the render texture is unavailable. The image is hidden if no
                // sprite exists for this outfit and colour.
                var loadedSprite = outfitLibrary.GetSprite(charType, selectedColor);
                outfitImage.texture = loadedSprite != null ? loadedSprite.texture : null;
                outfitImage.enabled = loadedSprite != null;
            }
        }

        #endregion

        #region SignalReceivers

        /// <summary>
        /// Runs only on success. The chosen colour is written onto the new outfit instance before
        /// saving, so the save includes it. Then the screen is rebuilt, the palette and transaction
        /// are recorded as recent, and the bought-item layer is shown.
        /// </summary>
        private void OnBuyOutfitCompleted(Inventory context, Transaction transaction, TransactionResult errorData)
        {
            if (!errorData.HasErrors)
            {
                paletteSelector.AssignColor((CommodityInstance)context);
                LocalDataManager dataManager = ServiceLocator.Instance.Get<LocalDataManager> ();
                dataManager.Save(null);

                Configure();

                paletteService.PushRecentPalette(paletteSelector);

                recentTransactions.Push(transaction);

                flowLayerStack.PushLayer(boughtItemLayer);
            }
        }

        /// <summary>
        /// Returns the first setting whose PickupTypes contains the identifier, so the order of the
        /// settings decides ties. On a miss, it returns false with a default setting.
        /// </summary>
        private bool TryGetDisplaySetting(CommodityType commodityType, out PartDisplaySetting setting)
        {
            setting = new PartDisplaySetting();
            bool result = false;

            for (int i = 0; i < costDisplaySettings.Length; ++i)
            {
                if (costDisplaySettings[i].PickupTypes.Contains(commodityType.Identifier))
                {
                    setting = costDisplaySettings[i];
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Maps pickup commodity types to the prefab and area that show their cost, with Spacing
        /// empty slots added before each one.
        /// </summary>
        [System.Serializable]
        private struct PartDisplaySetting
        {
            [UnityEngine.SerializeField, UIElementID]
            public string DisplayPrefab;
            [CommodityDropdown("pickup")]
            public List<string> PickupTypes;
            [UnityEngine.SerializeField]
            public Transform DisplayArea;
            [UnityEngine.SerializeField]
            public int Spacing;
        }

        #endregion

        #region Callbacks

        private void OnCraft()
        {
            OnTryBuyOutfit(selected);
        }

        /// <summary>
        /// Toggles between the colour palette and the part costs, and relabels the button to match
        /// the panel that is open.
        /// </summary>
        private void OnColorPanel()
        {
            if (!colorPaletteContainer.activeSelf)
            {
                colorPaletteContainer.SetActive(true);
                partCostArea.gameObject.SetActive(false);
                colorButton.Get<UIElementTextSetting>().SetData(new LocalizedStringItem("game", "outfitstore_selectcolor_button", StringItem.Effect.ForcedUpper));
            }
            else
            {
                colorPaletteContainer.SetActive(false);
                partCostArea.gameObject.SetActive(true);
                colorButton.Get<UIElementTextSetting>().SetData(new LocalizedStringItem("game", "outfitstore_color_button", StringItem.Effect.ForcedUpper));
            }
        }

        /// <summary>
        /// The context argument is not used. Selection alone drives the rebuild.
        /// </summary>
        private void OnSelectOutfit(Transaction transaction, Inventory context)
        {
            selected = transaction;
            Configure();
        }

        /// <summary>
        /// On success, the shop is closed through the communication channel before the completion
        /// handler runs, and that handler also runs on failure, where it does nothing.
        /// </summary>
        private void OnTryBuyOutfit(Transaction transaction)
        {
            // store the colors that are assigned for potential add later
            paletteService.PushRecentPalette (paletteSelector);

            this.wallet.AttemptBuyNewInstance(transaction, (inventory, trans, result) =>
                {
                    if (!result.HasErrors)
                    {
                    // close shop on success
                        communicationChannel.Invoke<Close>(new Close());
                    }

                    this.OnBuyOutfitCompleted(inventory, trans, result);
                }, true);
        }

        /// <summary>
        /// Treats the outfit as locked when the wallet's buy check reports a missing commodity
        /// whose identifier contains "unlock". The stage that grants it is returned plus one; for
        /// example, StageNumber 4 gives 5. The first such error found wins.
        /// </summary>
        private bool TryGetLockedStageNumber(Transaction transaction, out int stageNumber)
        {
            stageNumber = 0;
            ChapterService chapters = ServiceLocator.Instance.Get<ChapterService>();
            var errors = wallet.CheckCanBuyNewInstance(transaction).GetErrorObjectsOfType<Store.Errors.NotEnoughCommodityError>();
            foreach (var error in errors)
            {
                if (error.MissingQuantity.Type.Identifier.Contains("unlock"))
                {
                    var stageTuple = chapters.GetUnlockStage(error.MissingQuantity.Type);
                    stageNumber = stageTuple.Item2.StageNumber;
                    stageNumber += 1;
                    return true;
                }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Releases the preview renderer created in Start or on the last rebuild.
        /// </summary>
        protected void OnDestroy()
        {
            previewDisplayRenderer.Dispose();
            previewRenderTex.Release();
            Destroy(previewRenderTex);
        }
    }
}
