/*
 * Event carrying the FlowState that has just become inactive.
 */
namespace Sticky.Utils.Flow
{
    public class FlowStateBecameInactiveEvent : IEvent
    {
        public readonly FlowState State;

        public FlowStateBecameInactiveEvent(FlowState state)
        {
            this.State = state;
        }
    }
}
