/*
 * A flow action whose activation adds nothing to the base FlowAction behaviour.
 */
using UnityEngine;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;

namespace GalvaVik
{
	public class CheckTapJoyAction : FlowAction
	{
		public CheckTapJoyAction()
		{
		}

		protected override void OnActivate()
		{
			base.OnActivate();
		}
	}
}
