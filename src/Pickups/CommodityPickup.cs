/*
 * A pickup that adds a commodity to the checkpoint service. The commodity is chosen by identifier,
 * and the amount added defaults to 1. After adding it, the pickup raises a CommodityPickupEvent
 * naming itself and the commodity type.
 */
using UnityEngine;
using Sticky.Utils.Services;
using MazeRunner;
using Store;
using System;
using Sticky.Utils;

namespace Pickups
{
	public class CommodityPickup : Pickup
	{
        #region [serialized data]
        [SerializeField, CommodityDropdown("pickup")]
        private string commodityIdentifier;

		[SerializeField]
		private int commodityAmount = 1;
        #endregion

        #region [private data]
        private CheckpointService checkpointService;
		private GlobalEvents globalEvents;
        #endregion

        #region [public properties]
        /// <summary>
        /// Resolves the identifier on every access rather than caching it. An unknown identifier
        /// throws, and so does every caller, including OnPickedup and CommodityPickupGraphic.
        /// </summary>
        public CommodityType CommodityType {
            get
            {
                CommodityType commodityType;
                bool result;
                commodityType = Commodities.GetCommodityTypeByName(commodityIdentifier, out result);
                if (result)
                {
                    return commodityType;
                }
                else
                {
                    throw new Exception(string.Format("[CommodityPickup] No commodityType found for identifier: {0}.", commodityIdentifier));
                }
            }
        }
        #endregion

        #region [Unity hooks]
        protected void Awake()
		{
			IServiceLocator locator = ServiceLocator.Instance;

			this.checkpointService = locator.Get<CheckpointService>();
			this.globalEvents = locator.Get<GlobalEvents>();
        }
        #endregion

        #region [overrides]
        protected override void OnPickedup()
		{
            // No tier is passed. The CommodityType property is looked up twice in this method,
            // once here and once for the event.
            this.checkpointService.AddCommodityQuantity(CommodityType, commodityAmount, (Tier)null);

			this.globalEvents.Invoke(new CommodityPickupEvent(this, CommodityType));
		}
        #endregion

	}
}
