/*
 * Event carrying the FlowState that has just become active.
 */
namespace Sticky.Utils.Flow
{
    public class FlowStateBecameActiveEvent : IEvent
    { 
        public readonly FlowState State;

        public FlowStateBecameActiveEvent(FlowState state)
        {
            this.State = state;
        }
    }
}
