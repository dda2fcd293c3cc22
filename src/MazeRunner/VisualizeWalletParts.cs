/*
 * Shows the wallet's quantity of every part-tagged commodity, with one display per commodity type
 * placed under the common, uncommon or rare area according to its rarity. Each time the object is
 * enabled, it refreshes displays already built and creates only the missing ones, which are kept
 * by type in a dictionary.
 */
using System.Collections.Generic;
using Sticky.Utils.Services;
using Store;
using UIElements;
using UnityEngine;

namespace MazeRunner
{
	public class VisualizeWalletParts : MonoBehaviour
	{
		#region Variables
		[UIElementID]
		[SerializeField]
		private string commodityDisplayPrefab = null;

		[SerializeField]
		private Transform commonCommodityArea = null;

		[SerializeField]
		private Transform uncommonCommodityArea = null;

		[SerializeField]
		private Transform rareCommodityArea = null;

		private UIElementBuilderService builderService;
		private PartRarityService partRarity;
		private Wallet wallet;
		private readonly Dictionary<CommodityType, CommodityQuantityField> displays = new Dictionary<CommodityType, CommodityQuantityField>();
		#endregion

		#region Unity Methods
		private void Awake()
		{
			wallet = ServiceLocator.Instance.Get<Wallet>();
			builderService = ServiceLocator.Instance.Get<UIElementBuilderService>();
			partRarity = ServiceLocator.Instance.Get<PartRarityService>();
		}

		private void OnEnable()
		{
			CommodityType[] types = Commodities.GetCommodityTypesByTag(Tags.PartTag);
			foreach (var type in types)
			{
				CommodityQuantity q = wallet.GetCommodityQuantity(type);
				CommodityQuantityField existing;
				// Reusing the stored display prevents duplicates when the object is enabled again.
				if (displays.TryGetValue(type, out existing))
				{
					existing.SetData(q);
					continue;
				}
				Transform parent = null;

				switch (partRarity.GetRarity(q.Type))
				{
					case RarityMetaData.UNCOMMON:
						parent = uncommonCommodityArea;
						break;
					case RarityMetaData.RARE:
						parent = rareCommodityArea;
						break;
					// Any rarity other than uncommon or rare, including common, goes to the common
					// area.
					default:
						parent = commonCommodityArea;
						break;
				}
				// The element is built from the prefab ID and is expected to carry a
				// CommodityQuantityField.
				var uiPart = builderService.Build(commodityDisplayPrefab, parent);
				CommodityQuantityField comDisplay = uiPart.Get<CommodityQuantityField>();
				comDisplay.SetData(q);
				displays[type] = comDisplay;
			}
		}
		#endregion
	}
}
