/*
 * Defines one state in the flow graph. Activating it instantiates its prefabs and its actions by
 * type name, then connects each resulting component or action to the state's channel, the layer
 * stack and the layer. The collected transitionables play intro and outro routines, and these
 * routines skip prefabs that the neighbouring state also uses, so shared visuals do not replay.
 * While active, Update keeps every interactive element in step with the state's own IsInteractive.
 * Deactivating reverses the setup by destroying visuals and actions. CurrentTransition is set for
 * the length of a transition; it drives BlockInteractivity and tells the flow layer to leave the
 * state alone until the transition ends.
 */
using SLinq;
using Sticky.Utils.Nodes;
using Sticky.Utils.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Sticky.Utils.Flow
{
    [Classification("FLOW")]
    public class FlowState : FlowInteractiveState, IRunnableServiceRequester, IFlowLayerInteractor, ITransitionable
    {
        [SerializeField]
        private string stateName;
        
        [WeakResource(typeof(GameObject))]
        [SerializeField]
        private List<string> prefabs;

        [TypeDropdown(typeof(FlowAction))]
        [SerializeField]
        private string[] actions;

        [TypeDropdown(typeof(IRunnableService))]
        [SerializeField]
        private string[] runnableServices;

        private Dictionary<string, GameObject> visualInstances = new Dictionary<string, GameObject>();
        private List<GameObject> duplicateVisualInstances = new List<GameObject>();
        /// <summary>
        /// Maps each transitionable to the prefab key it came from, or to the action type name for
        /// actions. The intro and outro routines compare this value with the neighbouring state's
        /// prefab list.
        /// </summary>
        private Dictionary<ITransitionable, string> transitionables = new Dictionary<ITransitionable, string>();
        private HashSet<FlowAction> actionInstances = new HashSet<FlowAction>();
        /// <summary>
        /// Collects visuals, actions and runnable services alike. Update and OnDeactivate treat
        /// them all the same way, except that services are gated by controlRunnableServices.
        /// </summary>
        private HashSet<IInteractive> interactiveElements = new HashSet<IInteractive>();
        private IEnumerable<IRunnableService> servicesCache;

        private CoroutineService coroutineService;
        private GlobalEvents globalEvents;

        private string debugName;

        /// <summary>
        /// A null stateName falls back to the Unity instance ID as text.
        /// </summary>
        public string Name { get { return stateName == null? GetInstanceID().ToString() : stateName; } }
        public int Depth { get; set; }

        public ITransitionHandle CurrentTransition { get; private set; }

        /// <summary>
        /// Reports true only while a transition is running and that transition itself asks to block
        /// input.
        /// </summary>
        public bool BlockInteractivity
        {
            get
            {
                if (CurrentTransition == null)
                {
                    return false;
                }
                return CurrentTransition.BlockInteractivity;
            }
        }

        private FlowLayer flowLayer;
        /// <summary>
        /// Is true from the end of OnActivate until the outro's switch point or deactivation. While
        /// it is false, this state no longer toggles runnable services, which come from the shared
        /// ServiceLocator.
        /// </summary>
        private bool controlRunnableServices;
        public IEnumerable<IRunnableService> RunnableServices
        {
            get
            {
                if (servicesCache == null)
                {
                    servicesCache = EnumerateServices().ToList();
                }
                return servicesCache;
            }
        }

        protected override void OnCreated()
        {
            base.OnCreated();
            coroutineService = ServiceLocator.Instance.Get<CoroutineService>();
            globalEvents = ServiceLocator.Instance.Get<GlobalEvents>();
        }

        public override string DisplayName()
        {
            return Name;
        }

        public string DebugName()
        {
            if (debugName == null)
            {
                // Spaces are removed, so a name of "Main Menu" gives "StateMainMenu". The result
                // is cached on first call.
                debugName = "State" + Name.Replace(" ", string.Empty);
            }
            return debugName;
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // Each collection is cleared first, so activating again starts from scratch instead of
            // adding to the results of the previous activation.
            visualInstances.Clear();
            duplicateVisualInstances.Clear();
            transitionables.Clear();
            actionInstances.Clear();
            interactiveElements.Clear();

            //Create the Visuals from prefabs
            var depth = 0;
            foreach (var prefabKey in prefabs)
            {
                var resourceHandle = ResourceHandle.Load<GameObject>(prefabKey);
                var visualInstance = Object.Instantiate(resourceHandle.Value);
                // A repeated prefab key is still instantiated and wired, but only the first
                // instance is stored in visualInstances.
                if (visualInstances.ContainsKey(prefabKey))
                {
                    Debug.LogError("Duplicate key: " + prefabKey);
                    duplicateVisualInstances.Add(visualInstance);
                }
                else
                {
                    visualInstances.Add(prefabKey, visualInstance);
                }
                foreach (var behavior in visualInstance.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    if (behavior is ICommunicant)
                        (behavior as ICommunicant).RegisterCommunicationChannel(communicationChannel);

                    if (behavior is ITransitionable)
                        transitionables.Add((behavior as ITransitionable), prefabKey);

                    if (behavior is ILayerStackInteractor)
                        (behavior as ILayerStackInteractor).RegisterFlowLayerStack(flowLayerStack);

                    if (behavior is IFlowLayerInteractor)
                        (behavior as IFlowLayerInteractor).RegisterFlowLayer(flowLayer);

                    if (behavior is IInteractive)
                        interactiveElements.Add(behavior as IInteractive);
                }

                // Camera depths are offset by the layer depth plus the prefab's position in the
                // list. Example: with Depth 2, the cameras of the third prefab (index 2) have 4
                // added to their depth.
                foreach (var cam in visualInstance.GetComponentsInChildren<Camera>(true))
                {
                    cam.depth += (Depth + depth);
                }

                depth++;
            }

            //Create the Actions from the Type strings
            foreach (var aName in actions)
            {
                // Reflect.Instantiate builds each action from its type name, and the cast assumes
                // the created object is a FlowAction.
                var action = (FlowAction)Reflect.Instantiate(aName);
                actionInstances.Add(action);

                if (action is ICommunicant)
                    ((action as ICommunicant)).RegisterCommunicationChannel(communicationChannel);

                if (action is ILayerStackInteractor)
                    (action as ILayerStackInteractor).RegisterFlowLayerStack(flowLayerStack);

                if (action is IFlowLayerInteractor)
                    (action as IFlowLayerInteractor).RegisterFlowLayer(flowLayer);

                if (action is IInteractive)
                    interactiveElements.Add(action as IInteractive);

                if (action is ITransitionable)
                    transitionables.Add(action as ITransitionable, aName);

                action.Activate();
            }

            // Reading RunnableServices may resolve the type strings here for the first time, and
            // may throw if one is missing.
            foreach (var service in RunnableServices)
            {
                if (service is IInteractive)
                {
                    interactiveElements.Add(service as IInteractive);
                }
            }

            globalEvents.Invoke(new FlowStateBecameActiveEvent(this));

            // Set last, so Update starts driving runnable services only once the setup is
            // complete.
            controlRunnableServices = true;
        }

        public void RegisterFlowLayer(FlowLayer flowLayer)
        {
            this.flowLayer = flowLayer;
        }

        protected override void OnWillDeactivate()
        {
            globalEvents.Invoke(new FlowStateBecameInactiveEvent(this));
        }

        public override void Update()
        {
            base.Update();
            // Each element is switched only when it differs from the state's IsInteractive, so
            // enable and disable are not called every frame.
            foreach (var element in interactiveElements)
            {
                if (element is IRunnableService && !controlRunnableServices)
                    continue;

                if (element.IsInteractive != IsInteractive)
                {
                    if (IsInteractive)
                        element.EnableInteraction();
                    else
                        element.DisableInteraction();
                }
            }
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();

            // Elements that are still interactive are disabled before the visuals are destroyed.
            // Runnable services are skipped when this state no longer controls them.
            foreach (var element in interactiveElements)
            {
                if (element is IRunnableService && !controlRunnableServices)
                    continue;

                if (element.IsInteractive)
                    element.DisableInteraction();
            }

            foreach (var visualPair in visualInstances)
            {
                Destroy(visualPair.Value);
            }

            foreach (var duplicateVisual in duplicateVisualInstances)
            {
                Destroy(duplicateVisual);
            }

            // Every action is deactivated and then destroyed before the set is cleared.
            foreach (var action in actionInstances)
            {
                action.Deactivate();
                action.Destroy();
            }

            controlRunnableServices = false;
            actionInstances.Clear();
        }

        public IEnumerator GetIntroRoutine(ITransitionHandle handle, FlowState previousState)
        {
            // Set before the transitions start and cleared when the handle ends. The flow layer
            // reads it to avoid starting a competing transition.
            CurrentTransition = handle;

            handle.Ended+= () => CurrentTransition = null;

            var handles = new List<ITransitionHandle>();
            foreach (var tr in transitionables)
            {
                // A transitionable whose prefab the previous state also used is skipped, unless it
                // is an AnimationTransitionable that allows consecutive plays. Example: if the
                // previous state had "HUD" and this one has "HUD" and "Shop", only the Shop
                // transitionables play an intro.
                if (previousState != null && previousState.prefabs.Contains(tr.Value))
                {
                    var isReloadable = tr.Key is AnimationTransitionable && (tr.Key as AnimationTransitionable).AllowConsecutivePlays;
                    if (!isReloadable)
                        continue;
                }
                handles.Add(ITransitionableUtils.ExecuteIntro(tr.Key, coroutineService));
            }

            return ITransitionableUtils.TransitionBundleRoutine(handle, handles);
        }

        public IEnumerator GetIntroRoutine(ITransitionHandle handle)
        {
            return GetIntroRoutine(handle, null);
        }

        public IEnumerator GetOutroRoutine(ITransitionHandle handle, FlowState nextState)
        {
            CurrentTransition = handle;

            handle.Ended += ()=> CurrentTransition = null;
            // At the switch point this state gives up control of runnable services, so the
            // incoming state can drive them.
            handle.AllowedToSwitch += () => controlRunnableServices = false;

            var handles = new List<ITransitionHandle>();

            foreach (var tr in transitionables)
            {
                // Applies the same rule as the intro, this time against the next state's prefabs,
                // so a shared visual does not play an outro either.
                if (nextState != null && nextState.prefabs.Contains(tr.Value))
                {
                    var isReloadable = tr.Key is AnimationTransitionable && (tr.Key as AnimationTransitionable).AllowConsecutivePlays;
                    if (!isReloadable)
                        continue;
                }
                handles.Add(ITransitionableUtils.ExecuteOutro(tr.Key, coroutineService));
            }

            return ITransitionableUtils.TransitionBundleRoutine(handle, handles);
        }

        public IEnumerator GetOutroRoutine(ITransitionHandle handle)
        {
            return GetOutroRoutine(handle, null);
        }

        private IEnumerable<IRunnableService> EnumerateServices()
        {
            foreach (var service in runnableServices)
            {
                // An empty type string or an unresolved type name both end in the exception below.
                var type = string.IsNullOrEmpty(service)? null : Type.GetType(service);
                if (type == null)
                {
                    throw new ArgumentNullException("Could not find type for type string: " + service + ", for flow state: ");
                }
                yield return ServiceLocator.Instance.Get(type) as IRunnableService;
            }
        }
    }
}
