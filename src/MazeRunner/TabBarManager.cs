/*
 * Keeps tab buttons in step with the flow layer. Every frame it re-enables all tabs, then disables
 * each tab whose state name matches the display name of an active node. It also moves that tab to
 * the end of its sibling list.
 */
using System.Collections.Generic;
using Sticky.Utils.Flow;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
    public class TabBarManager : MonoBehaviour, IFlowLayerInteractor
    {
        private FlowLayer flowLayer;

        [System.Serializable]
        public class TabSetting
        {
            public Button button;
            public string stateName;
        }

        [SerializeField] private List<TabSetting> settings = new List<TabSetting>();

        public void RegisterFlowLayer(FlowLayer flowLayer)
        {
            this.flowLayer = flowLayer;
        }

        /// <summary>
        /// Requires RegisterFlowLayer to have run first; tabs with no matching active node stay
        /// enabled.
        /// </summary>
        private void Update()
        {
            foreach (var setting in settings)
            {
                setting.button.enabled = true;
            }
            foreach (var node in flowLayer.ActiveNodes)
            { 
                foreach (var setting in settings)
                {
                    if (node.DisplayName() == setting.stateName)
                    {
                        setting.button.enabled = false;
                        setting.button.transform.SetAsLastSibling();
                    }
                }
            }
        }
    }
}
