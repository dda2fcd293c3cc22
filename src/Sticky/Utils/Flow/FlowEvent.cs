/*
 * Empty base type for flow events, used as the filter for the flow event type dropdowns.
 */
namespace Sticky.Utils.Flow
{
    public abstract class FlowEvent : IEvent
    {
    }
}
