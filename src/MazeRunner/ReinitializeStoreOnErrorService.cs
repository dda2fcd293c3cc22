/*
 * Listens on the global event bus for error events and, whenever one carries an IAP-unavailable
 * error object, asks the IAP wrapper to reinitialize the store. The subscription is made in the
 * constructor and lasts until Destroy is called, so every constructed instance reacts to errors
 * from then on.
 */
using System;
using Sticky.Utils;
using Sticky.Utils.Services;

namespace MazeRunner
{
public class ReinitializeStoreOnErrorService : IService
{
    private GlobalEvents globalEvents;
    private Store.IAP.IapWrapper iapWrapper;
    
    public ReinitializeStoreOnErrorService(Store.IAP.IapWrapper pingServer, GlobalEvents globalEvents)
    {
        iapWrapper = pingServer;
        this.globalEvents = globalEvents;
        this.globalEvents.Subscribe<ErrorHandling.ErrorEvent>(OnErrorEvent, false);
    }

    public void Destroy()
    {
        globalEvents.Unsubscribe<ErrorHandling.ErrorEvent>(OnErrorEvent);
    }

    private void OnErrorEvent(ErrorHandling.ErrorEvent errorEvent)
    {
        // Errors that carry no IAP-unavailable object are ignored.
        if (errorEvent.errorData.GetErrorObjectOfType<Store.Errors.IAPUnavailableError>() != null)
        {
            UnityEngine.Debug.Log("<color=magenta> IAP Unavailable trouble! Try to Reinitialize.</color>");
            iapWrapper.ReinitializeStore();
        }
    }
}
}
