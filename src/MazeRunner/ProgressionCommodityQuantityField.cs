/*
 * A commodity quantity field that also fills a bar with how much of the required quantity is held.
 */
using Sticky.Utils;
using Store;
using UnityEngine;

namespace MazeRunner
{
	public class ProgressionCommodityQuantityField : CommodityQuantityField
	{
		[SerializeField] private ProgressBar progressBar;

		public void SetProgress(CommodityQuantity required, CommodityQuantity held)
		{
			SetData(required);
			progressBar.Progress = held.Quantity / required.Quantity;
		}
	}
}
