/*
 * While the top flow layer has an active node named MainMenu, a mouse click whose ray hits hitMask
 * within 1000 units pushes layerCanvas onto the stack. The pushed layer is remembered and blocks
 * further pushes until it is no longer on top. RegisterFlowLayerStack must run before the first
 * Update.
 */
using UnityEngine;
using Sticky.Utils.Flow;
using Sticky.Utils.Nodes;

public class SecretChest : MonoBehaviour, ILayerStackInteractor   
{


	[SerializeField] private LayerMask hitMask;
	[SerializeField] private FlowCanvas layerCanvas;
	[SerializeField] private Camera cam;
	private FlowLayerStack flowLayerStack;

	private FlowLayer pushedLayer = null;

	public void RegisterFlowLayerStack(FlowLayerStack flowLayerStack) 
	{
		this.flowLayerStack = flowLayerStack;
	}


	protected void Update()
	{
		FlowLayer curLayer = flowLayerStack.Peek();
		if(curLayer != null) 
		{
			bool isOnMainMenu = false;
			foreach(Node mainMenuFlowNode in curLayer.ActiveNodes) {
				if(mainMenuFlowNode.DisplayName() == "MainMenu") {
					isOnMainMenu = true;
					break;
				}
			}

			if(isOnMainMenu == false) {
				return;
			}


			if(pushedLayer == null && Input.GetKeyDown(KeyCode.Mouse0)) {
				Ray ray = cam.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if(Physics.Raycast(ray, out hit, 1000, hitMask.value)) {
					pushedLayer = flowLayerStack.PushLayer(layerCanvas);
				}
			} else if(pushedLayer != null && pushedLayer != flowLayerStack.Peek()) {
				pushedLayer = null;
			}

		}
	}


}
