/*
 * Pushes a configured FlowCanvas as a new layer onto the FlowLayerStack passed to
 * RegisterFlowLayerStack when its Unity button or StickyButton is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sticky.Utils.Flow
{
    public class ButtonLayerStarter : MonoBehaviour, ILayerStackInteractor
    {
        [SerializeField] private MazeRunner.UIElement buttonElement;
        [SerializeField] private Button button;
        [SerializeField] private FlowCanvas popupLayer;

        protected FlowLayerStack flowLayerStack;
        /// <summary>
        /// This falls back to the instance ID when no popup canvas is set, so Name is never null.
        /// </summary>
        public string Name { get { return popupLayer == null ? GetInstanceID().ToString() : popupLayer.name; } }

        public virtual void RegisterFlowLayerStack(FlowLayerStack flowLayerStack)
        {
            this.flowLayerStack = flowLayerStack;
        }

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

        /// <summary>
        /// The stack is normally registered by FlowLayerStack.PushLayer for each node of the layer
        /// that holds this component.
        /// </summary>
        protected virtual void OnEvent()
        {
            flowLayerStack.PushLayer(popupLayer);
        }
    }
}
