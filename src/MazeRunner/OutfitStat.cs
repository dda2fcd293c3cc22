/*
 * Shows one stat's name as text, fetching the description library from the ServiceLocator on each
 * SetStat call.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using Store;
using UnityEngine;

namespace MazeRunner
{
	public class OutfitStat : MonoBehaviour
	{
		[SerializeField]
		LocalizedText description;
		CommodityDescriptionLibrary descriptionLibrary;

		#region Methods
		public void SetStat(CommodityQuantity cq)
		{
			descriptionLibrary = ServiceLocator.Instance.Get<CommodityDescriptionLibrary>();
			description.UpdateText(descriptionLibrary.GetCommodityName(cq));
		}
		#endregion //Methods
	}
}
