/*
 * Flow action that, when activated, points the camp site service and its camera at the campfire
 * area.
 */
using SyviLia.Story;
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using Sticky.Utils.Localization;
using Sticky.Utils.Rx;

namespace MazeRunner
{
    public class FocusOnCampFireAction : FocusOnSubsceneAction
    {
        protected override CampSite.Subscene subscene { get { return CampSite.Subscene.CampFire; } }
    }
}
