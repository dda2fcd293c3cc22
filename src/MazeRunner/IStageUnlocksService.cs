/*
 * Lists the commodity quantities that are unlocked.
 */
using System.Collections.Generic;

using Store;

namespace MazeRunner
{
	public interface IStageUnlocksService
	{
		IEnumerable<CommodityQuantity> Unlocks { get; }
	}
}
