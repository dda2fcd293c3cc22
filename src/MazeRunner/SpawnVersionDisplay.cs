/*
 * Flow action whose activation runs only the base FlowAction behaviour.
 */
using UnityEngine;
using Sticky.Utils.Flow;

namespace MazeRunner
{
    public class SpawnVersionDisplay : FlowAction
    {
        private const string RESOURCE_PATH = "VersionDisplay";
        protected override void OnActivate()
        {
            base.OnActivate();
        }
    }
}
