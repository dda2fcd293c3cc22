/*
 * Waits until the config server sync is done and a flow layer stack has been registered, then
 * pushes the BaseLayer canvas from Resources onto that stack. The constructor subscribes to sync
 * completion only when a sync is underway, and otherwise treats config as ready at once. A
 * coroutine under this service's context polls both conditions every frame, so the stack may be
 * registered before or after the sync finishes.
 */
using System.Collections;
using Sticky.Utils;
using Sticky.Utils.Config;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;

namespace MazeRunner
{
    public class InitializationService : BasicRunnableService, ILayerStackInteractor
    {
        CoroutineService coroutineService;
        ConfigDataManager configDataManager;

        bool configSyncDone;

        FlowLayerStack flowLayerStack;

        public InitializationService(CoroutineService coroutineService, ConfigDataManager configDataManager)
        {
            Logger.Log("[System]", this, "Initializating...");

            this.coroutineService = coroutineService;
            this.configDataManager = configDataManager;

            if (configDataManager.IsSyncing)
            {
                configDataManager.ServerSyncCompletedEvent += OnServerSyncCompletedEvent;
            }
            else
            {
                configSyncDone = true;
            }

            coroutineService.StartCoroutine(Update(), this);
        }

        public void RegisterFlowLayerStack(FlowLayerStack flowLayerStack)
        {
            this.flowLayerStack = flowLayerStack;
        }

        IEnumerator Update()
        {
            while (!configSyncDone || flowLayerStack == null)
            {
                yield return null;
            }

            Logger.Log("[System]", this, "Initialization complete!");

            FlowCanvas baseLayer = (FlowCanvas) UnityEngine.Resources.Load("BaseLayer");
            flowLayerStack.PushLayer(baseLayer);

            // If successful, this will not return to this method, since we change the game's root layer
            coroutineService.StopContext(this);
        }

        /// <summary>
        /// Completion counts whatever the success flag says; unsubscribing first makes the handler
        /// run only once.
        /// </summary>
        void OnServerSyncCompletedEvent(bool success)
        {
            configDataManager.ServerSyncCompletedEvent -= OnServerSyncCompletedEvent;

            configSyncDone = true;

            Logger.Log("[System]", this, "Config sync complete.");
        }
    }
}
