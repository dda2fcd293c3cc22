/*
 * Abstract flow node that receives an event dispatcher and a flow layer stack through registration
 * calls and keeps them for subclasses such as Close. It also carries an IsInteractive flag that
 * only EnableInteraction and DisableInteraction change.
 */
using Sticky.Utils.Nodes;

namespace Sticky.Utils.Flow
{
    [Classification("FLOW")]
    public abstract class FlowInteractiveState : Node, IInteractive, ICommunicant, ILayerStackInteractor
    {
        /// <summary>
        /// This is false until EnableInteraction is called, because the auto-property starts at the
        /// default value.
        /// </summary>
        public bool IsInteractive { get; private set; }

        protected IEventDispatcher communicationChannel;
        protected FlowLayerStack flowLayerStack;

        protected FlowInteractiveState()
        {

        }

        public virtual void RegisterFlowLayerStack(FlowLayerStack flowLayerStack)
        {
            this.flowLayerStack = flowLayerStack;
        }

        public virtual void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            this.communicationChannel = communicationChannel;
        }

        public void EnableInteraction() { IsInteractive = true; }
        public void DisableInteraction() { IsInteractive = false; }
    }
}
