/*
 * Base flow action whose activation writes the subclass's chosen subscene to the camp site
 * service. That setter moves the camera only if a camp site is currently spawned, and otherwise
 * keeps the subscene for later.
 */
using UnityEngine;
using SyviLia.Story;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using Sticky.Utils.Localization;
using Sticky.Utils.Rx;

namespace MazeRunner
{
    public abstract class FocusOnSubsceneAction : FlowAction
    {
        protected abstract CampSite.Subscene subscene { get; }

        protected override void OnActivate()
        {
            base.OnActivate();

            CampSiteService campSiteService = ServiceLocator.Instance.Get<CampSiteService>();
            campSiteService.CurrentCampSiteSubscene = subscene;
        }
    }
}
