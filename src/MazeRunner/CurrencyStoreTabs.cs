/*
 * Builds the soft/hard currency tab bar above a CurrencyStoreUI list. One frame after enabling, a
 * coroutine wires the two tab buttons and preselects a tab from the commodity the player last
 * wanted. Every selection then refreshes the description text, reorders and disables the tab
 * buttons, and asks the catalog for store offers tagged with the tab's currency. The hard tab also
 * passes the ad button's UI ID to CurrencyStoreUI as an extra button. Listeners are added in the
 * delayed setup and removed in OnDisable, so each enable cycle holds one subscription per button.
 */
using PopRunner;
using System;
using System.Collections;
using System.Collections.Generic;
using Sticky.Utils;
using Store;
using Sticky.Utils.Localization;
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
    public class CurrencyStoreTabs : MonoBehaviour
    {
        [SerializeField]
        private UIElement softCurrencyButton;

        [SerializeField]
        private UIElement hardCurrencyButton;

        /// <summary>
        /// A UI element ID rather than an instance; CurrencyStoreUI builds a fresh copy under its
        /// container each time the hard tab is shown.
        /// </summary>
        [SerializeField, UIElementID]
        private string incentivisedAdsButton;

        [SerializeField]
        private LocalizedText currencyDescription;

        [SerializeField]
        private CurrencyStoreUI currencyStoreUI;

        private StickyButton SoftCurrencyButton => softCurrencyButton.Get<StickyButton>();
        private StickyButton HardCurrencyButton => hardCurrencyButton.Get<StickyButton>();

        public enum CurrencyStoreTab
        {
            NONE,
            SOFT,
            HARD,
            BOOSTS
        }

        private CoroutineService coroutineService;
        private Catalog catalog;
        /// <summary>
        /// Last chosen tab; starts as NONE and is kept across enables when the desired commodity is
        /// neither currency.
        /// </summary>
        private CurrencyStoreTab selectedTab;
        private CommodityDescriptionLibrary commodityLibrary;

        private void Awake()
        {
            coroutineService = ServiceLocator.Instance.Get<CoroutineService>();
            catalog = ServiceLocator.Instance.Get<Catalog>();
            commodityLibrary = ServiceLocator.Instance.Get<CommodityDescriptionLibrary>();
        }

        private void OnEnable()
        {
            coroutineService.StartCoroutine(WaitAndInitialize(CurrencyStoreTab.SOFT), this);
        }

        private void OnDisable()
        {
            if (SoftCurrencyButton != null)
            {
                SoftCurrencyButton.onClick.RemoveListener(OnSoftCurrencyButtonClickedEvent);
            }

            if (HardCurrencyButton != null)
            {
                HardCurrencyButton.onClick.RemoveListener(OnHardCurrencyButtonClickedEvent);
            }
        }

        private void InitializeTabs()
        {
            if (SoftCurrencyButton != null)
            {
                SoftCurrencyButton.onClick.AddListener(OnSoftCurrencyButtonClickedEvent);
            }


            if (HardCurrencyButton != null)
            {
                HardCurrencyButton.onClick.AddListener(OnHardCurrencyButtonClickedEvent);
            }

            PreselectTab();
        }

        /// <summary>
        /// Rebuilds the offer list from scratch, since ShowTransactions destroys the previous rows
        /// and extra buttons first. NONE and BOOSTS search with Tags.NoneTag and add no extra
        /// button.
        /// </summary>
        private void SetSelectedTab(CurrencyStoreTab selectedTab)
        {
            this.selectedTab = selectedTab;
            SetTabButtonActive(selectedTab);

            List<string> extraButtons = new List<string>();

            Tag currencySupertag = Tags.NoneTag;
            if (selectedTab == CurrencyStoreTab.SOFT)
            {
                currencySupertag = Tags.SoftCurrencyTag;
            }
            else if (selectedTab == CurrencyStoreTab.HARD)
            {
                currencySupertag = Tags.HardCurrencyTag;
                extraButtons.Add(incentivisedAdsButton);
            }

            // Offers must carry both the currency tag and the store tag to appear.
            List<Transaction> transactions = catalog.FindTransactions(currencySupertag, Tags.StoreTag);
            currencyStoreUI.ShowTransactions(transactions, extraButtons, highlight: null);
        }

        private IEnumerator WaitAndInitialize(CurrencyStoreTab tab)
        {
            // Waits one frame before wiring buttons and filling the list.
            yield return null;
            InitializeTabs();
            // Releases this component's coroutine context once setup is done.
            coroutineService.StopContext(this);
        }

        private void PreselectTab()
        {
            LatestDesiredCommodityService latestDesiredCommodityService = ServiceLocator.Instance.Get<LatestDesiredCommodityService>();
            // If the desired type is HardCurrency the store opens on HARD; any type other than the
            // two currencies leaves selectedTab as it was.
            CommodityQuantity cq = latestDesiredCommodityService.DesiredCommodityQuantity;
            if (cq.Type == Commodities.SoftCurrency)
            {
                selectedTab = CurrencyStoreTab.SOFT;
            }
            else if (cq.Type == Commodities.HardCurrency)
            {
                selectedTab = CurrencyStoreTab.HARD;
            }
            SetSelectedTab(selectedTab);
        }

        private void SetTabButtonActive(CurrencyStoreTab selectedTab)
        {
            // Any tab other than SOFT shows the hard currency description.
            CommodityType commodityType = selectedTab == CurrencyStoreTab.SOFT ? Commodities.SoftCurrency : Commodities.HardCurrency;

            currencyDescription.UpdateText(commodityLibrary.GetCommodityDescription(commodityType));

            if (SoftCurrencyButton == null || HardCurrencyButton == null)
            {
                return;
            }

            // The active tab's button is disabled so clicking it cannot re-run the query; the
            // other one stays clickable.
            SoftCurrencyButton.enabled = selectedTab != CurrencyStoreTab.SOFT;
            HardCurrencyButton.enabled = selectedTab != CurrencyStoreTab.HARD;

            // With two siblings, the selected button moves to index 1, and Unity UI draws later
            // siblings on top, so the active tab overlaps the inactive one.
            softCurrencyButton.transform.SetSiblingIndex(selectedTab == CurrencyStoreTab.SOFT ? 1 : 0);
            hardCurrencyButton.transform.SetSiblingIndex(selectedTab == CurrencyStoreTab.HARD ? 1 : 0);
        }

        private void OnSoftCurrencyButtonClickedEvent()
        {
            SetSelectedTab(CurrencyStoreTab.SOFT);
        }

        private void OnHardCurrencyButtonClickedEvent()
        {
            SetSelectedTab(CurrencyStoreTab.HARD);
		}
	}
}
