/*
 * A commodity quantity field that can be highlighted, as a part the player is short of is.
 */
using UnityEngine;

namespace MazeRunner
{
	public class HighlightedCommodityQuantityField : CommodityQuantityField
	{
		[SerializeField] private GameObject highlight;

		public void SetHighlight(bool highlighted)
		{
			highlight.SetActive(highlighted);
		}
	}
}
