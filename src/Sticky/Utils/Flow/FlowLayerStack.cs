/*
 * Keeps an ordered list of FlowLayer instances built from FlowCanvas prefabs, with the bottom
 * layer first and the top layer last. Start creates the optional event system and background
 * camera, fetches the CoroutineService and pushes the base layer. PushLayer builds a layer, wires
 * its nodes, starts it and plays its intro. RemoveLayer plays the outro and drops the layer from
 * the list when the transition allows. InteractiveLayers and CheckLayerInteractivity decide which
 * layers may take input, based on blocking canvases above them and on pause or focus state.
 */
using System.Collections.Generic;
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Sticky.Utils.Flow
{
    public class FlowLayerStack : MonoBehaviour
    {
        [SerializeField] private FlowCanvas baseLayer;
        [SerializeField] private bool createUnityEventSystem = true;
        [SerializeField] private bool createBackgroundCamera = true;
        [SerializeField] private Color backgroundColor = Color.black;

        List<FlowLayer> instances = new List<FlowLayer>();

        private CoroutineService coroutineService;

        public bool HasInstances { get { return instances.Count > 0; } }

        public IEnumerable<FlowLayer> Instances { get { return this.instances; } }

        public FlowCanvas EditorBaseLayerPrefab { get { return this.baseLayer; } }

        public FlowLayer Peek()
        {
            return instances.Count > 0 ? instances[instances.Count - 1] : null;
        }

        FlowLayer CreateFlowLayerFromCanvas(FlowCanvas fl)
        {
            if (fl == null)
            {
                Debug.LogError("[FlowLayerStack] 'fl' is null!");
                return null;
            }
            GameObject layerGo = new GameObject(fl.name);

            // The object stays inactive until Configure has run, so Unity does not enable the new
            // FlowLayer before it has its canvas.
            layerGo.SetActive(false);
            FlowLayer layer = layerGo.AddComponent<FlowLayer>();

            layer.Configure(fl);
            layerGo.SetActive(true);
            return layer;
        }

        public void RemoveLayer(FlowLayer layer)
        {
            var transitionHandle = layer.ExecuteOutro(this.coroutineService);

            // The layer leaves the list and is deactivated once the transition allows switching.
            // Its object is destroyed only after the outro has ended. Removing the last layer
            // quits the application.
            transitionHandle.AllowedToSwitch += () =>
            {
                instances.Remove(layer);
                if (instances.Count == 0)
                {
                    Application.Quit();
                }
                layer.Deactivate();
            };

            transitionHandle.Ended += () =>
            {
                layer.nodesInstance.Deactivate();
                Destroy(layer.gameObject);
            };

        }
        
        public FlowLayer PushLayer(FlowCanvas fl)
        {
            FlowLayer layer = CreateFlowLayerFromCanvas(fl);
            // Priorities go up by ten for each level of depth: the base layer pushed on an empty
            // list gets (0+1)*10 = 10, the next layer 20.
            int priority = (instances.Count + 1) * 10;
            layer.InitializeFlow(priority);
            layer.RegisterFlowLayerStack(this);

            // Every node that takes the stack or the layer gets them before StartFlowLayer, so the
            // button classes have their references when the flow starts.
            foreach (var node in layer.nodesInstance.EnumerateNodesRecursively())
            {
                if (node is ILayerStackInteractor)
                    ((ILayerStackInteractor)node).RegisterFlowLayerStack(this);

                if (node is IFlowLayerInteractor)
                    ((IFlowLayerInteractor)node).RegisterFlowLayer(layer);
            }

            layer.StartFlowLayer();

            layer.ExecuteIntro(coroutineService);

            // The layer is listed only after its intro has begun, so Peek returns it from this
            // point on.
            instances.Add(layer);

            return layer;
        }

        protected void Start()
        {
            if (createUnityEventSystem)
            {
                GameObject eventSystem = new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule), typeof(TouchInputModule));
                DontDestroyOnLoad(eventSystem);
            }

            if (createBackgroundCamera)
            {
                GameObject cameraObject = new GameObject("BackgroundCamera");
                Camera cam = cameraObject.AddComponent<Camera>();
                cam.backgroundColor = backgroundColor;
                // Depth -100 makes this camera render before any camera with a higher depth, and a
                // culling mask of 0 stops it from drawing any objects.
                cam.depth = -100;
                cam.cullingMask = 0;
                DontDestroyOnLoad(cameraObject);
            }
            // The stack outlives scene loads, together with the event system and camera it
            // created.
            DontDestroyOnLoad(this.gameObject);

            // The service must be fetched before the base layer is pushed, because PushLayer
            // passes it to ExecuteIntro.
            coroutineService = ServiceLocator.Instance.Get<CoroutineService>();
            PushLayer(this.baseLayer);
        }

        public IEnumerable<FlowLayer> InteractiveLayers
        {
            get
            {
                // Walks from the top layer down and stops after the first layer whose canvas
                // blocks interaction. For example, with A, B (blocking) and C on top, it yields C
                // and then B.
                for (int i = instances.Count - 1; i >= 0; i--)
                {
                    yield return instances[i];
                    if (instances[i].Canvas.BlockInteraction)
                        yield break;
                }
            }
        }

        /// <summary>
        /// This is true while the application is paused or out of focus, and
        /// CheckLayerInteractivity then reports every layer as not interactive.
        /// </summary>
        private bool isTombStoning = false;
        protected void OnApplicationPause(bool b)
        {
            isTombStoning = b;
        }

        protected void OnApplicationFocus(bool b)
        {
            isTombStoning = !b;
        }

        public bool CheckLayerInteractivity(FlowLayer layer)
        {
            if(isTombStoning)
            {
                return false;
            }

            // A layer is interactive unless some layer after it in the list, which means above it,
            // has a blocking canvas. Layers below it are ignored, and a layer not in the list
            // counts as interactive.
            bool isTop = false;
            foreach (var i in instances)
            {
                if (i == layer)
                {
                    isTop = true;
                    continue;
                }

                if (isTop)
                {
                    if (i && i.Canvas.BlockInteraction)
                        return false;
                }
            }

            return true;
        }
    }
}
