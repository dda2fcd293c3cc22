/*
 * Wires a Unity Button, a StickyButton element, or both, so that a click calls Back on the
 * FlowLayer handed in through RegisterFlowLayer. Either serialized field may be left empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sticky.Utils.Flow
{
    public class ButtonBack : MonoBehaviour, IFlowLayerInteractor
    {
        [SerializeField] private Button button;
        [SerializeField] private MazeRunner.UIElement buttonElement;
        private FlowLayer flowLayer;

        void Awake()
        {
            if (button != null)
            {
                button.onClick.AddListener(this.OnEvent);
            }
            if (buttonElement != null)
            {
                buttonElement.Get<StickyButton>().Subscribe(this.OnEvent);
            }
        }

        public void RegisterFlowLayer(FlowLayer flowLayer)
        {
            this.flowLayer = flowLayer;
        }

        protected virtual void OnEvent()
        {

            // The layer is set from outside, normally by FlowLayerStack.PushLayer, so a click that
            // arrives before then only logs a warning.
            if (flowLayer == null)
            {
                Debug.LogWarning("Warning: No FlowLayer for button: " + (button != null ? button.name : name));
                return;
            }
            flowLayer.Back();
        }
    }
}
