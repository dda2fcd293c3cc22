/*
 * Works out the first character commodity that the wallet holds no instance of and that the
 * catalog sells at a price the wallet can pay. Initalize runs the search once and stores both the
 * result and a validity flag; IsValid and AvailableCharacter only read what that search stored.
 */
using System.Collections.Generic;
using Store;
using Sticky.Utils.Services;
using UnityEngine;

namespace GalvaVik
{
	public class TutorialCanPurchaseRunner : ITutorialCondition
	{
		/// <summary>
		/// Holds a default-constructed CommodityType whenever IsValid is false.
		/// </summary>
		public CommodityType AvailableCharacter;

		private bool valid;

		public bool IsValid
		{
			get
			{
				return this.valid;
			}
		}

		public void Initalize(Component component)
		{
			this.valid = this.TryGetPurchaseableCharacters(out this.AvailableCharacter);
		}

		public void Consume()
		{
		}

		/// <summary>
		/// Missing characters are checked in the order GetMissingCharacters returns them, and each
		/// one is matched against every character-tagged transaction, so the first affordable match
		/// wins.
		/// </summary>
		private bool TryGetPurchaseableCharacters(out CommodityType commodity)
		{
			commodity = new CommodityType();
			Catalog catalog = ServiceLocator.Instance.Get<Catalog>();
			Wallet wallet = ServiceLocator.Instance.Get<Wallet>();
			List<Transaction> list = catalog.FindTransactions(new Tag[]
			{
				Tags.CharacterTag
			});
			List<CommodityType> missingCharacters = this.GetMissingCharacters();
			for (int i = 0; i < missingCharacters.Count; i++)
			{
				for (int j = 0; j < list.Count; j++)
				{
					// A transaction matches when its Identifier equals the commodity's Identifier
					// and buying a new instance reports no errors.
					if (list[j].Identifier == missingCharacters[i].Identifier && !wallet.CheckCanBuyNewInstance(list[j]).HasErrors)
					{
						commodity = missingCharacters[i];
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns every character-tagged commodity type that has no instance in the wallet. With
		/// no owned characters, the result is the whole tagged list.
		/// </summary>
		private List<CommodityType> GetMissingCharacters()
		{
			List<CommodityType> list = new List<CommodityType>();
			Wallet wallet = ServiceLocator.Instance.Get<Wallet>();
			IEnumerable<CommodityInstance> commodityInstanceByTag = wallet.GetCommodityInstanceByTag(Tags.CharacterTag);
			IEnumerable<CommodityType> commodityTypesByTag = Commodities.GetCommodityTypesByTag(Tags.CharacterTag);
			foreach (CommodityType commodityType in commodityTypesByTag)
			{
				bool flag = false;
				foreach (CommodityInstance commodityInstance in commodityInstanceByTag)
				{
					if (commodityInstance.CommodityType == commodityType)
					{
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					list.Add(commodityType);
				}
			}
			return list;
		}
	}
}
