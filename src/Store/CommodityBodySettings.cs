/*
 * Inspector-editable outfit entry that ties an outfit commodity name to gender-specific body
 * prefabs and a head override.
 */
using System;
using UnityEngine;
using Sticky.Utils;
using MazeRunner;

namespace Store
{
	[Serializable]
	public class CommodityBodySettings
	{
		[SerializeField, CommodityDropdown("outfit")] private string outfitName;
		[SerializeField] private GameObject maleOutfitPrefab;
		[SerializeField] private GameObject femaleOutfitPrefab;
		[SerializeField] private GameObject headOverride;

		public string OutfitName
		{
			get
			{
				return outfitName;
			}
		}

		public GameObject HeadOverride
		{
			get
			{
				return headOverride;
			}
		}

		/// <summary>
		/// Only FEMALE selects the female prefab; every other Gender value falls back to the male
		/// prefab. An unassigned field returns null.
		/// </summary>
		public GameObject Prefab(Gender gender)
		{
			if(gender == Gender.FEMALE)
			{
				return femaleOutfitPrefab;
			}

			return maleOutfitPrefab;
		}
	}
}
