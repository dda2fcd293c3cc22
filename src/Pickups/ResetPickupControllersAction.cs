/*
 * A flow action that resets the pickup selector service when activated. The service is looked up
 * in RegisterCommunicationChannel, which therefore has to run before OnActivate.
 */
using UnityEngine;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using MazeRunner;
using MazeMovement;
using Sticky.Utils;

namespace Pickups
{
	public class ResetPickupControllersAction : FlowAction, ICommunicant
	{
		private PickupSelectorService pickupSelectorService;

		public void RegisterCommunicationChannel(IEventDispatcher dispatcher)
		{
			var sl = ServiceLocator.Instance;
			this.pickupSelectorService = sl.Get<PickupSelectorService>();
		}

		protected override void OnActivate()
		{
			base.OnActivate();

			this.pickupSelectorService.Reset();
		}
	}
}
