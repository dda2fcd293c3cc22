/*
 * A node canvas holding a flow's serialized settings: an event remapping filter, runnable service
 * and action names picked from type dropdowns, and whether interaction is blocked. It exposes
 * these read-only and reports that it does not support inner canvases.
 */
using Sticky.Utils.Nodes;
using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils.Flow
{
    public class FlowCanvas : NodeCanvas
    {
        [SerializeField]
        FlowEventRemapper.Filter filter = new FlowEventRemapper.Filter();

        [SerializeField, TypeDropdown(typeof(IRunnableService))]
        string[] runnableServices = new string[] { };

        [SerializeField, TypeDropdown(typeof(FlowAction))]
        string[] actions = new string[] { };

        [SerializeField]
        bool blockInteraction = true;

        protected FlowCanvas() { }

        public bool BlockInteraction { get { return blockInteraction; } }
        public override bool SupportsInnerCanvas { get { return false; } }
        public FlowEventRemapper.Filter Filter { get { return filter; } }
        /// <summary>
        /// The array itself is returned, so changes a caller makes to it affect the serialized
        /// field.
        /// </summary>
        public string[] RunnableServices { get { return runnableServices; } }
        public string[] Actions { get { return actions; } }
    }
}
