/*
 * A magnet that attracts only commodity pickups whose type is in the given set; the base class's
 * trigger check skips every other pickup.
 */
using Store;
using System.Collections.Generic;
using Hippo;
using SLinq;
using UnityEngine;

namespace Pickups
{
	public class CommodityPickupMagnet : PickupMagnet
	{
		private readonly IEnumerable<CommodityType> typesToAttract;

		public CommodityPickupMagnet(IEnumerable<CommodityType> typesToAttract, GameObject player, float range, float speed) : base(player, range, speed)
		{
			this.typesToAttract = typesToAttract;
		}

		protected override bool ValidatePickup(Pickup pickup)
		{
			var commodityPickup = pickup as CommodityPickup;
			return commodityPickup != null && this.typesToAttract.Contains(commodityPickup.CommodityType);
		}
	}
}
