using Sticky.Utils.Flow;
using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// Sends an event or opens a popup depending on Input.KeyCode.Escape for android
	/// </summary>
	public class AndroidBackButtonNavigation : MonoBehaviour, IInteractive, ICommunicant, IFlowLayerInteractor, ILayerStackInteractor
	{
		public enum Behaviour
		{
			Event,
			PopupLayer,
			PreviousNode
		}
		
		[SerializeField] private Behaviour behaviour;
		//if behaviour is set to PopupLayer make sure to set this parameter
		[SerializeField] private FlowCanvas popupLayer;
		//if behaviour is set to Event make sure to set this parameter
		[SerializeField, TypeDropdown(typeof(FlowEvent))] protected SerializedType eventToSend;

		protected FlowLayerStack flowLayerStack;
		protected IEventDispatcher dispatcher;
		protected FlowLayer flowLayer;
		
		public bool IsInteractive { get; private set; }

		protected void Update()
		{
			if(!IsInteractive)
				return;
			
			//check for android back button being pressed
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				if (behaviour == Behaviour.PopupLayer)
				{
					flowLayerStack.PushLayer(popupLayer);
				}
				else if (behaviour == Behaviour.Event)
				{
					dispatcher.Invoke(eventToSend, Reflect.Instantiate(eventToSend.ToString()));
				}
				else if (behaviour == Behaviour.PreviousNode)
				{
					if (flowLayer == null)
					{
						Debug.LogWarning("[AndroidBackButtonNavigation] No FlowLayer " + name);
					}
					else
					{
						flowLayer.Back();
					}
				}
			}
		}

		public virtual void RegisterFlowLayerStack(FlowLayerStack flowLayerStack)
		{
			this.flowLayerStack = flowLayerStack;
		}

		public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
		{
			dispatcher = communicationChannel;
		}

		public void RegisterFlowLayer(FlowLayer flowLayer)
		{
			this.flowLayer = flowLayer;
		}

		public void EnableInteraction()
		{
			IsInteractive = true;
		}

		public void DisableInteraction()
		{
			IsInteractive = false;
		}
	}
}
