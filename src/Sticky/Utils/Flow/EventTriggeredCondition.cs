/*
 * A link condition that becomes true once an event of the configured FlowEvent type is dispatched
 * on the registered channel. It goes back to false when its link is used or its node becomes
 * active.
 */
using Sticky.Utils.Nodes;
using UnityEngine;

namespace Sticky.Utils.Flow
{
    [Classification("FLOW")]
    public class EventTriggeredCondition : FlowCondition
    {
        [SerializeField, TypeDropdown(typeof(FlowEvent))]
        SerializedType type;

        bool triggered = false;

        protected override bool IsValid { get { return triggered; } }

        public override void RegisterCommunicationChannel(IEventDispatcher events)
        {
            base.RegisterCommunicationChannel(events);

            // A serialized type that no longer resolves casts to null. Registration then fails
            // with the stored name instead of subscribing to nothing.
            if((System.Type)type == null)
                throw new System.InvalidOperationException("type cannot be null. If it's been renamed then the reference was probably lost. Reconfigure it in the canvas. Its type name was: " + type.ToString());

            // The subscription stays in place while the node is inactive, so events can set the
            // flag at any time.
            eventSystem.SubscribeToType(type, OnEvent);
        }

        public override void OnLinkUsed()
        {
            triggered = false;
        }

        public override void NodeBecameActive()
        {
            // Resetting here discards any event that arrived while the node was inactive.
            triggered = false;
        }

        void OnEvent() { triggered = true; }


        public override string DisplayName() { return "Evt: " + type.ToString(); }
    }
}
