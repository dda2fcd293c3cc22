/*
 * Flow action that, when activated, points the camp site service and its camera at the runner
 * overview.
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
    public class FocusOnRunnerOverviewAction : FocusOnSubsceneAction
    {
        protected override CampSite.Subscene subscene { get { return CampSite.Subscene.RunnerOverview; } }
    }
}
