/*
 * One serialized entry of the description library, keyed by the commodity name chosen in the
 * inspector.
 */
using System;
using UnityEngine;
using Sticky.Utils;


namespace Store
{
	[Serializable]
	public class CommodityDescriptionSettings
	{
		/// <summary>
		/// Must equal a CommodityType Identifier exactly, or the library lookup never finds this
		/// entry.
		/// </summary>
		[SerializeField, CommodityDropdown] private string commodityName;
		/// <summary>
		/// Exposed as Name, which the library returns from GetCommodityName.
		/// </summary>
		[SerializeField] private SerializedString boostName;
		[SerializeField] private SerializedString description;
		[SerializeField] private SerializedString activation;

		public string CommodityName 
		{
			get 
			{
				return commodityName;
			}
		}

		public SerializedString Name
		{
			get
			{
				return boostName;
			}
		}


		public SerializedString Description
		{
			get
			{
				return description;
			}
		}

		public SerializedString Activation
		{
			get
			{
				return activation;
			}
		}
	}
}
