/*
 * Runs one layer of the screen flow: it turns a configured canvas's node graph into a tree of
 * event dispatchers, creates its layer-wide actions and services, and moves between states by
 * playing an outro on the old state before the new one's intro. Configure must run first, then
 * InitializeFlow, then RegisterFlowLayerStack, and finally StartFlowLayer, because each step reads
 * fields the earlier one fills. Every activation passes through OnNodeActivation, which pushes the
 * node onto nodeStack so that Back and the intro code can find the previous state. LateUpdate
 * enables or disables interaction on the layer's nodes and services each frame, based on the layer
 * stack.
 */
using System;
using System.Collections;
using System.Linq;
using History;
using Sticky.Utils.Nodes;
using Sticky.Utils.Services;
using System.Collections.Generic;
using UnityEngine;
using TreeCollections;

namespace Sticky.Utils.Flow
{
    public class FlowLayer : NodesMachine, ILayerStackInteractor, ITransitionable
    {
        /// <summary>
        /// Activation history, newest on top. OnNodeActivation pushes onto it and Back pops from
        /// it. Jump never clears it, so earlier entries stay below the jumped-to node.
        /// </summary>
        private Stack<Node> nodeStack = new Stack<Node>();
        private HashSet<FlowAction> actionInstances = new HashSet<FlowAction>(); 

        /// <summary>
        /// Filled on first access to RunnableServices and then reused, so the type strings are
        /// resolved only once.
        /// </summary>
        private IEnumerable<IRunnableService> servicesCache;

        /// <summary>
        /// Holds one dispatcher per canvas in the canvas tree. The root's dispatcher is the channel
        /// shared by the whole layer.
        /// </summary>
        private Tree<IEventDispatcher> dispatchers;
        private FlowLayerStack flowLayerStack;
        private FlowEventRemapper remapper;
        private RunnableServiceManager serviceManager;
        private CoroutineService coroutineService;

        /// <summary>
        /// Starts with an empty handler, so OnDestroy can raise the event without a null check.
        /// </summary>
        public event Action<FlowLayer> FlowLayerClosed = a => { };

        //CACHED FROM FlowChart
        private FlowEventRemapper.Filter filter;
        /// <summary>
        /// Copied from the canvas in Configure. Until then these stay null, and InitLayerActions
        /// and EnumerateServices would have nothing to enumerate.
        /// </summary>
        private string[] runnableServices;
        private string[] actions;

        public string Name { get { return name; } }

        public IEnumerable<IRunnableService> RunnableServices
        {
            get
            {
                if (servicesCache == null)
                {
                    // ToList forces the whole iterator to run at once, so an unresolvable type
                    // string throws on this first access rather than partway through a later loop.
                    servicesCache = EnumerateServices().ToList();
                }
                return servicesCache;
            }
        }

        public IEventDispatcher RootCommunicationChannel { get { return dispatchers.Data; } }

        public int LayerDepth { get; private set; }

        public bool IsInteractive { get; private set; }

        public FlowCanvas Canvas
        {
            get { return canvas as FlowCanvas; }
        }

        /// <summary>
        /// Must run before InitializeFlow, because InitLayerActions reads the actions it copies
        /// here.
        /// </summary>
        public void Configure(FlowCanvas canvas)
        {
            this.canvas = canvas;
            this.filter = canvas.Filter;
            this.runnableServices = canvas.RunnableServices;
            this.actions = canvas.Actions;
        }

        public void InitializeFlow(int layerDepth = 0)
        {
            serviceManager = new RunnableServiceManager();
            coroutineService = ServiceLocator.Instance.Get<CoroutineService>();

            // Has to be set before the tree is built, because DispatchConvertor copies LayerDepth
            // into every FlowState.
            LayerDepth = layerDepth;

            dispatchers = CanvasTree.ConvertToTree(DispatchConvertor);

            // Runs after the dispatcher tree exists, because each action is handed the root
            // dispatcher.
            InitLayerActions();
        }

        public void RegisterForCloseEvent<T>(Action<T> handler) where T : IEvent
        {
            if (remapper != null)
                remapper.RegisterForCloseEvent(handler);
        }

        private void InitLayerActions()
        {
            actionInstances.Clear();
            foreach (var aName in actions)
            {
                var action = (FlowAction)Reflect.Instantiate(aName);
                actionInstances.Add(action);

                if (action is ICommunicant)
                    ((action as ICommunicant)).RegisterCommunicationChannel(RootCommunicationChannel);

                action.Activate();
            }
        }

        /// <summary>
        /// Every active node is deactivated before the target is activated. The target is then
        /// pushed onto nodeStack and gets its intro through OnNodeActivation.
        /// </summary>
        public void Jump(Node targetNode)
        {
            foreach (var node in AllNodes)
            {
                if (node.active)
                {
                    node.Deactivate(true);
                }
            }
            targetNode.Activate();

            OnNodeActivation(targetNode);
        }

        /// <summary>
        /// Needs at least two entries on nodeStack, or Pop throws. Example: with stack [A, B] and B
        /// on top, B and A are both popped, and OnNodeActivation pushes A back, leaving [A].
        /// </summary>
        public void Back()
        {
            var currentNode = nodeStack.Pop();
            var nextNode = nodeStack.Pop();

            // Only a FlowState-to-FlowState return gets an outro. Any other pair switches at once.
            if (currentNode is FlowState && nextNode is FlowState)
            {
                var handle = (currentNode as FlowState).ExecuteOutro(coroutineService, nextNode as FlowState);

                // The swap waits for the outro's switch point. The old node is fully deactivated
                // only when the outro ends.
                handle.AllowedToSwitch += ()=>
                {
                    currentNode.WillDeactivate();
                    nextNode.Activate();
                    OnNodeActivation(nextNode);
                };
                
                handle.Ended += () => currentNode.Deactivate(true);
            }
            else
            {
                currentNode.Deactivate(true);
                nextNode.Activate();
                OnNodeActivation(nextNode);
            }
           
        }

        public virtual void RegisterFlowLayerStack(FlowLayerStack flowLayerStack)
        {
            this.flowLayerStack = flowLayerStack;
            
            // The remapper is created only when some layers are interactive. Otherwise it stays
            // null, which is why Deactivate and OnDestroy check for it.
            if (flowLayerStack.InteractiveLayers.Count() > 0)
            {
                var eventChannels = flowLayerStack.InteractiveLayers.Select(l => l.RootCommunicationChannel).ToArray();
                remapper = new FlowEventRemapper(RootCommunicationChannel, eventChannels, filter);
            }

            // Reading RunnableServices here may be its first access, so type resolution and its
            // possible exception happen at this point.
            foreach (var service in RunnableServices)
            {
                if (service is ILayerStackInteractor)
                {
                    (service as ILayerStackInteractor).RegisterFlowLayerStack(flowLayerStack);
                }
            }
        }

        /// <summary>
        /// Runs OnNodeActivation for each node already active, which pushes it onto nodeStack,
        /// wires its services and starts its FlowState intro. The returned routine waits on the
        /// bundle of those handles.
        /// </summary>
        public IEnumerator GetIntroRoutine(ITransitionHandle handle)
        {
            var handles = new List<ITransitionHandle>();
            foreach (var node in AllNodes)
            {
                if (node.active)
                {
                    var h = OnNodeActivation(node);
                    if (h != null)
                    {
                        handles.Add(h);
                    }
                }
            }

            return ITransitionableUtils.TransitionBundleRoutine(handle, handles);
        }

        public IEnumerator GetOutroRoutine(ITransitionHandle handle)
        {
            var handles = new List<ITransitionHandle>();
            // A state already in a transition gives its current handle instead of starting a
            // second outro, so the bundle waits for the running one.
            foreach (var node in ActiveNodes)
            {
                var flowState = node as FlowState;
                if (flowState != null)
                {
                    if (flowState.CurrentTransition != null)
                    {
                        handles.Add(flowState.CurrentTransition);
                    }
                    else
                    {
                        handles.Add(((node as ITransitionable).ExecuteOutro(coroutineService)));
                    }
                }
            }
            return ITransitionableUtils.TransitionBundleRoutine(handle, handles);
        }

        protected override void StartNodeMachine()
        {
            //DO NOTHING!! We need to have control over this flowchart 
            //to start it as a layer
        }

        public void StartFlowLayer()
        {
            base.StartNodeMachine();
        }

        /// <summary>
        /// Only notifies the remapper. The layer's nodes are left as they are.
        /// </summary>
        public void Deactivate()
        {
            if (remapper != null)
            {
                remapper.SendEvent();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (remapper != null)
            {
                remapper.Dispose();
            }

            // The layer's services stop with it, as the manager's finalizer would stop them once
            // the layer is collected.
            if (serviceManager != null)
            {
                serviceManager.UpdateServices(new IRunnableService[0]);
            }

            FlowLayerClosed(this);
        }

        private IEnumerable<IRunnableService> EnumerateServices()
        {
            foreach (var service in runnableServices)
            {
                var type = string.IsNullOrEmpty(service) ? null : Type.GetType(service);
                if (type == null)
                {
                    // Raised for an empty string as well as for a type name that does not resolve.
                    throw new ArgumentNullException("Could not find type for type string: " + service + ", for flow state: ");
                }
                yield return ServiceLocator.Instance.Get(type) as IRunnableService;
            }
        }

        /// <summary>
        /// Pushes first, so Skip(1) below returns the node that was on top before this one.
        /// Example: with stack [X] and n being Y, the stack becomes [Y, X] and Y's intro receives X
        /// as its previous state when X is a FlowState.
        /// </summary>
        protected ITransitionHandle OnNodeActivation(Node n)
        {
            nodeStack.Push(n);

            ITransitionHandle handle = null;

            if (n is FlowState)
            {
                handle = (n as FlowState).ExecuteIntro(coroutineService, nodeStack.Skip(1).FirstOrDefault() as FlowState);
            }

            if (n is IRunnableServiceRequester)
            {
                var requester = n as IRunnableServiceRequester;
                if (requester.RunnableServices != null)
                foreach (var service in requester.RunnableServices)
                {
                    if (service is ICommunicant)
                    {
                        (service as ICommunicant).RegisterCommunicationChannel(RootCommunicationChannel);
                    }
                    if (service is ILayerStackInteractor)
                    {
                        (service as ILayerStackInteractor).RegisterFlowLayerStack(flowLayerStack);
                    }
                    if (service is IFlowLayerInteractor)
                    {
                        (service as IFlowLayerInteractor).RegisterFlowLayer(this);
                    }
                }
                if (requester.RunnableServices != null)
                {
                    // The manager receives the node's services plus the layer-wide ones, so layer
                    // services stay included in every update.
                    serviceManager.UpdateServices(requester.RunnableServices.Concat(RunnableServices));
                }
            }
            return handle;
        }

        protected void LateUpdate()
        {
            if (flowLayerStack == null)
                return;

            // A node becomes interactive only when the layer is interactive and the node is not
            // blocked by its own transition. Calls happen only when the state has to change, so
            // enable and disable are not repeated every frame.
            var layerInteractable = flowLayerStack.CheckLayerInteractivity(this);

            foreach (var node in ActiveNodes)
            {
                if (node is IInteractive)
                {
                    var flowStateInteractiveOverride = true;
                    if (node is FlowState)
                    {
                        var fs = (FlowState)node;
                        flowStateInteractiveOverride = fs.BlockInteractivity == false;
                    }

                    var interactive = layerInteractable && flowStateInteractiveOverride;
                    if (interactive != (node as IInteractive).IsInteractive)
                    {
                        if (interactive)
                            (node as IInteractive).EnableInteraction();
                        else
                            (node as IInteractive).DisableInteraction();
                    }
                }
            }
            // Layer services follow the layer's interactivity alone. The per-state transition
            // block does not apply to them.
            foreach (var service in RunnableServices)
            {
                if (service is IInteractive)
                {
                    var s = (service as IInteractive);
                    if (layerInteractable != s.IsInteractive)
                    {
                        if (layerInteractable)
                        {
                            s.EnableInteraction();
                        }
                        else
                        {
                            s.DisableInteraction();
                        }
                    }
                }
            }
        }

        protected override void NodeBecameInactive(Node n)
        {
            base.NodeBecameInactive(n);
        }

        /// <summary>
        /// States already in a transition are skipped, so a link is never followed twice while an
        /// outro is still playing.
        /// </summary>
        protected override void PerformNodeActivation(IEnumerable<Node> currentActive)
        {
            foreach (var node in currentActive)
            {
                if (node is FlowState)
                {
                    var state = node as FlowState;
                    if (state.CurrentTransition != null)
                        continue;

                    //We will assume only one link can be valid at any given time.
                    var validLink = node.GetFirstValidLink();
                    if (validLink != null)
                    {
                        // If the destination is itself still transitioning, nothing happens this
                        // pass and the link is checked again on a later call.
                        if (validLink.Destination is FlowState)
                        {
                            if ((validLink.Destination as FlowState).CurrentTransition != null)
                            {
                                continue;
                            }
                            var transition = state.ExecuteOutro(coroutineService, validLink.Destination as FlowState);

                            transition.AllowedToSwitch += () =>
                            {
                                state.WillDeactivate();
                                validLink.Activate();
                                OnNodeActivation(validLink.Destination as Node);
                            };
                            // The source state is deactivated only when its outro fully ends,
                            // which can be after the destination has already been activated at the
                            // switch point.
                            transition.Ended += () => state.Deactivate(false);
                        }
                        else
                        {
                            // A non-FlowState destination is activated and pushed at once, with no
                            // outro and without deactivating the source state here.
                            validLink.Activate();
                            OnNodeActivation(validLink.Destination as Node);
                        }
                    }
                }
            }
        }

        //This method is two things. It is the convertor function to get the correct dispatcher data into the tree,
        //Along with hooking a communication channel to the Node's FlowConditions
        private IEventDispatcher DispatchConvertor(NodeCanvas nodeCanvas)
        {
            // The name built from the canvas labels this dispatcher. All of the canvas's nodes and
            // their conditions share this one dispatcher.
            var dispatcher = new EventDispatcher("dispatcher: " + nodeCanvas.name);

            foreach (var node in nodeCanvas.EnumerateNodes())
            {
                var icomm = node as ICommunicant;
                if (icomm != null)
                {
                    icomm.RegisterCommunicationChannel(dispatcher);
                }

                if (node is FlowState)
                {
                    ((FlowState)node).Depth = LayerDepth;
                }

                foreach (var condition in node.EnumerateConditions())
                {
                    ((ICommunicant)condition).RegisterCommunicationChannel(dispatcher);
                }
            }

            return dispatcher;
        }
    }
}
