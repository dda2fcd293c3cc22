/*
 * Service that keeps the FlowLayerStack handed to it through RegisterFlowLayerStack and logs each
 * call it receives.
 */
using UnityEngine;

public class NotificationScreenCreator : 
	MonoBehaviour, Sticky.Utils.Flow.ILayerStackInteractor, Sticky.Utils.Services.IService
{
    /// <summary>
    /// Null until RegisterFlowLayerStack runs; protected so subclasses can reach the stack.
    /// </summary>
    protected Sticky.Utils.Flow.FlowLayerStack flowLayerStack;

	public NotificationScreenCreator()
	{
		Debug.Log("Notification Screen Creator Constructor");
	}

	public virtual void RegisterFlowLayerStack(Sticky.Utils.Flow.FlowLayerStack flowLayerStack)
    {
        this.flowLayerStack = flowLayerStack;
        Debug.Log("RegisterFlowLayerStack");
    }

    public void CreateNotificationScreen(Sticky.Utils.Flow.FlowLayer layer)
    {
        Debug.Log("Create Notification Screen");
    }
}
