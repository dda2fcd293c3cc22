/*
 * Base link condition for flows that keeps the dispatcher handed to it in eventSystem, so
 * subclasses can subscribe through it.
 */
using Sticky.Utils.Nodes;

namespace Sticky.Utils.Flow
{
    [Classification("All")]
    public abstract class FlowCondition : LinkCondition, ICommunicant
    {
        protected IEventDispatcher eventSystem;


        protected FlowCondition() { }

        public virtual void RegisterCommunicationChannel(IEventDispatcher events) { eventSystem = events; }
    }
}
