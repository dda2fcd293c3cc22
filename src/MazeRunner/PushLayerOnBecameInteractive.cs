/*
 * Pushes popupLayer onto the registered FlowLayerStack when interaction becomes enabled. Only a
 * false-to-true change counts, so repeated EnableInteraction calls push at most once until
 * DisableInteraction clears the flag. RegisterFlowLayerStack must run first.
 */
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Flow;

namespace MazeRunner
{
	public class PushLayerOnBecameInteractive : MonoBehaviour, IInteractive, ILayerStackInteractor
	{
		private const int FRAME_BUFFER = 5;
		
		[SerializeField] private FlowCanvas popupLayer;

		protected FlowLayerStack flowLayerStack;

		private bool isInteractive;
		private int activationTime;

		public virtual void RegisterFlowLayerStack(FlowLayerStack flowLayerStack)
		{
			this.flowLayerStack = flowLayerStack;
		}

		public virtual void EnableInteraction()
		{
			if (!isInteractive)
			{
				isInteractive = true;
				
				// Only activate this layer once all the showTime for all animations in the stack has passed
				if (global::UnityEngine.Time.frameCount > activationTime + FRAME_BUFFER)
				{
					flowLayerStack.PushLayer(popupLayer);
				}
			}
		}

		public virtual void DisableInteraction()
		{
			if (isInteractive)
			{
				isInteractive = false;
			}
		}

		public bool IsInteractive
		{
			get { return isInteractive; }
		}

		protected void Awake()
		{
			// If Awake runs at frame 100, enabling at frame 105 pushes nothing, while enabling at
			// frame 106 pushes the layer.
			activationTime = global::UnityEngine.Time.frameCount;
		}
	}
}
