/*
 * Shows the outcome of the supply crate service's last keypad entry each time the screen is
 * enabled. Awake resolves the shared services and maps each key state to a localized string.
 * OnEnable then shows one of three panels: an error description for an invalid key, a
 * premium-currency bonus with a rendered character portrait for the special key, or a redeem
 * amount for other valid keys. OnDisable frees the render texture and renderer made for the
 * portrait.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
    public class KeypadAward : MonoBehaviour
    {
        /// <summary>
        /// Portrait render size in pixels, passed to the RenderTexture as width then height, giving
        /// a 512 by 640 image.
        /// </summary>
        private const int TEXTURE_HEIGHT = 640;
        private const int TEXTURE_WIDTH = 512;
#pragma warning disable 0649
        [SerializeField] private RawImage characterImage;
        [SerializeField] private UIElement titleElement;
        [SerializeField] private Sticky.Utils.LocalizedText secretKeyOk;
        [SerializeField] private Sticky.Utils.LocalizedText lostKeyOk;
        [SerializeField] private Sticky.Utils.LocalizedText descriptionLabelNotOk;
        [SerializeField] private GameObject portrait;
        [SerializeField] private UIElement backButton;
        [SerializeField] private UIElement toSquadButton;
#pragma warning restore 0649

        /// <summary>
        /// Created once in Awake from the graphic library; it draws the portrait into texture.
        /// </summary>
        private GalvaVik.CharacterDisplayRenderer characterRenderer;
        /// <summary>
        /// Only set on the special-key path and null otherwise, which OnDisable checks before
        /// releasing it.
        /// </summary>
        private RenderTexture texture;
        private SupplyCrateService supplyCrateService;
        private RecentTransactionsService transactions;
        private Store.Wallet wallet;
        /// <summary>
        /// Title and description strings, indexed by the integer value of a key state.
        /// </summary>
        private Sticky.Utils.Localization.LocalizedStringItem[] localizedItems;

        protected void Awake()
        {
            supplyCrateService = Sticky.Utils.Services.ServiceLocator.Instance.Get<SupplyCrateService>();
            transactions = Sticky.Utils.Services.ServiceLocator.Instance.Get<RecentTransactionsService>();
            wallet = Sticky.Utils.Services.ServiceLocator.Instance.Get<Store.Wallet>();
            var commodityGraphicLibrary = Sticky.Utils.Services.ServiceLocator.Instance.Get<CommodityGraphicLibrary>();

            characterRenderer = new GalvaVik.CharacterDisplayRenderer(commodityGraphicLibrary);

            // The array is sized to the number of State values. Casting a state to int works as an
            // index only while those values run from zero without gaps, and any state not assigned
            // below leaves a null slot.
            localizedItems = new Sticky.Utils.Localization.LocalizedStringItem[Enum.GetValues(typeof(SupplyCrateService.State)).Length];

            localizedItems[(int)SupplyCrateService.State.INCORRECT_KEY] = new Sticky.Utils.Localization.LocalizedStringItem("game", "promo_keypad_incorrect", Sticky.Utils.StringItem.Effect.NoEffect);
            localizedItems[(int)SupplyCrateService.State.NOT_AVAILABLE] = new Sticky.Utils.Localization.LocalizedStringItem("game", "promo_keypad_expired", Sticky.Utils.StringItem.Effect.NoEffect);
            // FAILURE and UNKNOWN reuse the expired text, so every non-key failure reads the same
            // to the player.
            localizedItems[(int)SupplyCrateService.State.FAILURE] = new Sticky.Utils.Localization.LocalizedStringItem("game", "promo_keypad_expired", Sticky.Utils.StringItem.Effect.NoEffect);
            localizedItems[(int)SupplyCrateService.State.UNKNOWN] = new Sticky.Utils.Localization.LocalizedStringItem("game", "promo_keypad_expired", Sticky.Utils.StringItem.Effect.NoEffect);
            localizedItems[(int)SupplyCrateService.State.SECRET_KEY_FINE] = new Sticky.Utils.Localization.LocalizedStringItem("game", "promo_keypad_correct", Sticky.Utils.StringItem.Effect.NoEffect);
            localizedItems[(int)SupplyCrateService.State.ENTERED_KEY] = new Sticky.Utils.Localization.LocalizedStringItem("game", "promo_keypad_correct", Sticky.Utils.StringItem.Effect.NoEffect);
        }

        protected void OnEnable()
        {
            var titleText = titleElement.Get<UIElementTextSetting>().GetComponentInChildren<Sticky.Utils.LocalizedText>();
            // The title follows LastKeyState in every branch, so it always matches the state even
            // when the body panel differs.
            titleText.UpdateText(localizedItems[(int)supplyCrateService.LastKeyState]);

            descriptionLabelNotOk.gameObject.SetActive(false);
            secretKeyOk.gameObject.SetActive(false);
            lostKeyOk.gameObject.SetActive(false);
            toSquadButton.gameObject.SetActive(false);
            portrait.SetActive(false);

            if (!supplyCrateService.IsEnteredKeyValid())
            {
                // An invalid key shows only this description, which uses the same state string as
                // the title.
                descriptionLabelNotOk.gameObject.SetActive(true);
                descriptionLabelNotOk.UpdateText(localizedItems[(int)supplyCrateService.LastKeyState]);
            }
            else if (supplyCrateService.LastKeyState == SupplyCrateService.State.SECRET_KEY_FINE)
            {
                secretKeyOk.gameObject.SetActive(true);
                secretKeyOk.UpdateText(new Sticky.Utils.Localization.LocalizedStringItem("game", "promo_keypad_brenda_body", Sticky.Utils.StringItem.Effect.NoEffect));
                // Takes the transaction from transactions.Pop() and credits only its first
                // hard-currency benefit to the wallet. The break stops after one benefit, so that
                // benefit's quantity, rounded to a whole number, is the value shown.
                var rewardTransaction = transactions.Pop().Transaction;
                foreach (var reward in rewardTransaction.GetBenefitsWithCommodityType(wallet, Store.Commodities.HardCurrency))
                {
                    wallet.AddCommodityQuantity(reward, null);
                    secretKeyOk.SetVariable("value", new Sticky.Utils.Localization.UnlocalizedStringItem(Mathf.RoundToInt(reward.Quantity).ToString(), Sticky.Utils.StringItem.Effect.NoEffect));
                    break;
                }
                var characterType = new Store.CommodityType("brenda");

                // A new render target with a 16-bit depth buffer is made each time this branch
                // runs, and OnDisable releases it.
                texture = new RenderTexture(TEXTURE_WIDTH, TEXTURE_HEIGHT, 16);
                texture.format = RenderTextureFormat.ARGB32;

                // Draws the fixed character type in its default outfit into texture, which the
                // RawImage then displays.
                characterRenderer.Begin(characterType, Store.Commodities.OutfitDefault, texture);
                characterImage.texture = texture;

                toSquadButton.gameObject.SetActive(true);
                portrait.SetActive(true);
            }
            else
            {
                // Other valid keys show the service's redeem quantity rather than an amount from a
                // transaction.
                lostKeyOk.SetVariable("value", new Sticky.Utils.Localization.UnlocalizedStringItem(supplyCrateService.LostKeyRedeemQuantity.ToString(), Sticky.Utils.StringItem.Effect.NoEffect));
                lostKeyOk.gameObject.SetActive(true);
            }
        }

        protected void OnDisable()
        {
            if (texture != null)
            {
                // Release frees the GPU memory before Destroy removes the texture object.
                texture.Release();
                Destroy(texture);
            }

            if (characterRenderer != null) characterRenderer.Dispose();
        }
    }
}
