/*
 * Inspector hint, read by the editor only: picks a commodity type id for a string field, from the
 * commodities with the given tag or from all.
 */
using UnityEngine;

namespace Store
{
	public class CommodityDropdownAttribute : PropertyAttribute
	{
		public CommodityDropdownAttribute(string tag = null)
		{
		}
	}
}
