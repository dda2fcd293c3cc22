/*
 * Unity component that instantiates a node canvas, either at once in Awake or across frames in the
 * Start coroutine, then starts it and drives it every frame. Update rebuilds the list of active
 * nodes and reports newly active ones. It then updates their conditions and lets the subclass
 * activate nodes through PerformNodeActivation. Finally it reports and drops nodes that went
 * inactive and updates the ones still active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sticky.Utils.Nodes
{
    public abstract class NodesMachine : MonoBehaviour
    {
        [SerializeField]
        protected NodeCanvas canvas;
        [SerializeField]
        protected bool instantiateOverTime;

        private InstanceTable instanceTable;

        private List<Node> deleteCache = new List<Node>();
        private List<Node> activeNodesCache = new List<Node>();
        /// <summary>
        /// Holds last frame's active nodes, so Update can tell which nodes have just become active.
        /// </summary>
        private HashSet<Node> activeNodesHistory = new HashSet<Node>();

        public NodeCanvas nodesInstance { get; private set; }
        public bool DataInitialized { get { return nodesInstance != null; } }
        public IEnumerable<Node> AllNodes { get { return nodesInstance.EnumerateNodesRecursively(); } }
        protected Tree<NodeCanvas> CanvasTree { get { return nodesInstance.GetCanvasTree(); } }
        public IEnumerable<Node> ActiveNodes { get { return activeNodesCache; } }

        /// <summary>
        /// With instantiateOverTime set, Awake does nothing, and nodesInstance stays null until the
        /// Start coroutine finishes.
        /// </summary>
        protected void Awake()
        {
            if (instantiateOverTime)
                return;

            instanceTable = new InstanceTable();
            nodesInstance = (NodeCanvas)canvas.Instantiate(instanceTable);
            StartNodeMachine();
        }

        public virtual IEnumerator Start()
        {
            if (!instantiateOverTime)
                yield break;

            instanceTable = new InstanceTable();

            // Disabling the component stops Unity from calling Update while nodesInstance is still
            // null.
            enabled = false;
            var handle = new Instantiable.InstantiableHandle();
            // This waits for the instantiation coroutine to finish, and the result comes back
            // through the handle.
            yield return StartCoroutine(canvas.InstantiateOverTime(instanceTable, handle));

            nodesInstance = (NodeCanvas)handle.instance;
            enabled = true;
            StartNodeMachine();
        }

        public void Inject<T>(string name, T data)
        {
            nodesInstance.Inject(name, data);
        }

        protected virtual void StartNodeMachine()
        {
            nodesInstance.Start();
        }

        protected virtual void OnDestroy()
        {
            instanceTable.Destroy();
        }

        protected abstract void PerformNodeActivation(IEnumerable<Node> currentActive);

        /// <summary>
        /// This relies on nodesInstance already being set, which Awake or Start does before Update
        /// is enabled.
        /// </summary>
        protected void Update()
        {
            activeNodesHistory.Clear();
            for (int count = 0; count < activeNodesCache.Count; ++count)
                activeNodesHistory.Add(activeNodesCache[count]);

            activeNodesCache.Clear();

            foreach (var item in nodesInstance.EnumerateNodesRecursively())
            {
                if (!item.active)
                    continue;

                activeNodesCache.Add(item);
                if (!activeNodesHistory.Contains(item))
                    NodeBecameActive(item);
            }

            deleteCache.Clear();
            // Conditions are updated before PerformNodeActivation, so link checks see this frame's
            // values.
            for (int count = 0; count < activeNodesCache.Count; ++count)
                activeNodesCache[count].UpdateConditions();

            PerformNodeActivation(activeNodesCache);

            // Nodes that went inactive during activation are collected first, because removing
            // items while indexing through the list would skip entries.
            for (int count = 0; count < activeNodesCache.Count; ++count)
            {
                if (!activeNodesCache[count].active)
                    deleteCache.Add(activeNodesCache[count]);
            }
            
            // Nodes that PerformNodeActivation turned on are not in the list yet. They are picked
            // up, and reported through NodeBecameActive, by the next frame's scan.
            for (int count = 0; count < deleteCache.Count; ++count)
            {
                activeNodesCache.Remove(deleteCache[count]);
                NodeBecameInactive(deleteCache[count]);
            }

            // Only nodes that are still active after activation get Update this frame.
            for (int count = 0; count < activeNodesCache.Count; ++count)
                activeNodesCache[count].Update();
        }

        protected virtual void NodeBecameActive(Node n) { }
        protected virtual void NodeBecameInactive(Node n) { }
    }
}
