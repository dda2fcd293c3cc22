/*
 * Shows the first ability of an outfit in the UI. Each SetOutfit overload turns its input into a
 * list of ability-tagged commodity quantities and passes it to SetAbilities, which fills the icon
 * and texts and switches between the has-ability and no-ability objects. The libraries, wallet and
 * catalog are fetched from the ServiceLocator on every access, not cached.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using Store;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
	public class OutfitInfo : MonoBehaviour, IUIElementSetting
	{
		[SerializeField]
		Image abilityIcon;
		[SerializeField]
		LocalizedText abilityName;
		[SerializeField]
		LocalizedText abilityDescription;
		[SerializeField]
		LocalizedText activationDescription;
		[SerializeField]
		GameObject hasAbilityVisible;
		[SerializeField]
		GameObject hasNoAbilityVisible;
		public string Id { get { return "outfitInfo"; } }

		private CommoditySpriteLibrary spriteLibrary
		{
			get { return ServiceLocator.Instance.Get<CommoditySpriteLibrary>(); }
		}

		private CommodityDescriptionLibrary descriptionLibrary
		{
			get { return ServiceLocator.Instance.Get<CommodityDescriptionLibrary>(); }
		}

		private Wallet wallet
		{
			get { return ServiceLocator.Instance.Get<Wallet>(); }
		}

		private Catalog catalog
		{
			get { return ServiceLocator.Instance.Get<Catalog>(); }
		}

		public void SetOutfit(CommodityInstance outfit)
		{
			SetAbilities(outfit.GetStats(Tags.AbilityTag).ToList() );
		}

		/// <summary>
		/// A bare type is wrapped as a quantity of 1, matched to a catalog transaction tagged as an
		/// outfit, and then shown through the Transaction overload.
		/// </summary>
		public void SetOutfit(CommodityType outfitType)
		{
			var outfitQ = new CommodityQuantity(outfitType, 1);
			var transaction = catalog.FindTransactionWithTagsAndBenefits(new Tag[] { Tags.OutfitTag }, new CommodityQuantity[] { outfitQ });
			SetOutfit(transaction);
		}

		public void SetOutfit(Transaction outfitTransaction)
		{
			// Uses the stats the wallet would gain from this transaction, keeping only those whose
			// type carries the ability tag.
			SetAbilities( outfitTransaction.GetUpcomingStats(wallet).Where(cq=>cq.Type.HasTag(Tags.AbilityTag)).ToList() );
		}

		private void SetAbilities(List<CommodityQuantity> abilities)
		{
			// Only the first entry is shown. An empty list, or AbilityNone in first place, counts
			// as no ability, and then the icon and texts keep whatever they last showed.
			bool hasAbility = abilities.Count > 0 && abilities[0].Type != Commodities.AbilityNone;
			if (hasAbility)
			{
				abilityIcon.sprite = spriteLibrary.GetSprite(abilities[0].Type, string.Empty);
				abilityName.UpdateText(descriptionLibrary.GetCommodityName(abilities[0]));
				abilityDescription.UpdateText(descriptionLibrary.GetCommodityDescription(abilities[0]));
				activationDescription.UpdateText(descriptionLibrary.GetCommodityActivation(abilities[0]));
			}
			hasAbilityVisible.SetActive(hasAbility);
			hasNoAbilityVisible.SetActive(!hasAbility);
		}
	}
}
