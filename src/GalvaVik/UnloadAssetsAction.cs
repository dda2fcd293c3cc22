/*
 * A flow action that calls Resources.UnloadUnusedAssets after the base handling, both when it is
 * activated and when it is deactivated.
 */
using UnityEngine;
using Sticky.Utils.Flow;
using Sticky.Utils.LifeCycle;

namespace GalvaVik
{
    public class UnloadAssetsAction : FlowAction
    {
		protected override void OnActivate()
		{
			base.OnActivate();
            Resources.UnloadUnusedAssets();
		}

		protected override void OnDeactivate()
		{
			base.OnDeactivate();
            Resources.UnloadUnusedAssets();
		}
	}
}
