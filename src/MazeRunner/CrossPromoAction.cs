/*
 * A flow action that resumes the shared CrossPromoService when its flow state activates and pauses
 * it when the state deactivates.
 */
using UnityEngine;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using MelriLor.CrossPromo;

namespace MazeRunner
{
	public class CrossPromoAction : FlowAction
	{
		private CrossPromoService crossPromo;
		
		public CrossPromoAction()
		{
			// Resolved once, when the action is constructed, not at activation.
			crossPromo = ServiceLocator.Instance.Get<CrossPromoService>();
		}

		protected override void OnActivate()
		{
			base.OnActivate();
			crossPromo.SetActive();
		}
		
		protected override void OnDeactivate()
		{
			base.OnDeactivate();
			crossPromo.SetInactive();
		}
	}
}
