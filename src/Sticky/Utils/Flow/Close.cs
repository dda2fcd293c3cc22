/*
 * A flow node that, when activated, removes its registered flow layer from the layer stack. The
 * triggered flag makes repeated OnActivate calls remove the layer only once, and deactivation
 * clears the flag so the next activation removes it again.
 */
using Sticky.Utils.Nodes;

namespace Sticky.Utils.Flow
{
    [Classification("FLOW")]
    public class Close : FlowInteractiveState, IFlowLayerInteractor
    {
        bool triggered = false;
        FlowLayer flowLayer;


        public string Name { get { return "CLOSE"; } }

        protected override void OnCreated()
        {
            base.OnCreated();
        }

        public void RegisterFlowLayer(FlowLayer flowLayer)
        {
            this.flowLayer = flowLayer;
        }

        public override string DisplayName() { return Name; }

        protected override void OnActivate()
        {
            // RegisterFlowLayer and the base RegisterFlowLayerStack must both have run before
            // this. Otherwise the stack field is null and the call throws a
            // NullReferenceException.
            if (!triggered)
            {
                flowLayerStack.RemoveLayer(flowLayer);
                triggered = true;
            }

            base.OnActivate();
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();

            // This is cleared after the base call, so the removal can happen again on the next
            // activation.
            triggered = false;
        }
    }
}
