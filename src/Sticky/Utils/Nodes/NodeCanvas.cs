/*
 * Holds positioned nodes and links, and nests further canvases through nodes that own one. It lets
 * the graph be started, activated, deactivated and given named values. Start is allowed only on a
 * root canvas: it activates the first input slot and then runs each node's start step at every
 * nesting level. Walks over nodes, links and nested canvases are built once into cached lists or a
 * tree and then reused. Named values reach fields on nodes and link conditions, which are
 * collected when the canvas is created.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sticky.Utils.Nodes{
	public class NodeCanvas : SlotProvider {
		public enum InjectType {
			Required,
			Optional
		}
		
		[Serializable]
		public class NodeEntry {
			public Node node;
			public Vector2 position;
			
			public NodeEntry(Node n, Vector2 p) {
				node = n;
				position = p;
			}
		}
		
		[Serializable]
		public class LinkEntry {
			public Link link;
			public List<Vector2> customPositions = new List<Vector2>();
			public LinkEntry(Link l) {
				link = l;
			}
		}
		
		public virtual bool SupportsInnerCanvas {
			get {return true;}
		}
		
		[SerializeField]
		[HideInInspector]
		private string classification;
		[HideInInspector]
		[SerializeField]
		private Node containingNode;
		/// <summary>
		/// Built on the first GetCanvasTree call and reused after that.
		/// </summary>
		private Tree<NodeCanvas> canvasTree;
		[HideInInspector]
		[SerializeField]
		private List<NodeEntry> nodes = new List<NodeEntry>();
		[HideInInspector]
		[SerializeField]
		private List<LinkEntry> links = new List<LinkEntry>();
		
		// injectable retrieval
		private List<Injectable> injectables = new List<Injectable>();
		
		/// <summary>
		/// These caches count as unbuilt while empty, so an empty canvas walks its entries again on
		/// every call.
		/// </summary>
		private List<Node> recursiveNodeEnumeration = new List<Node>();
		private List<Node> nodeEnumeration = new List<Node>();
		
		private List<Link> recursiveLinkEnumeration = new List<Link>();
		private List<Link> linkEnumeration = new List<Link>();
		
		private IEnumerable<Link> EnumerateLinksRecursivelyImpl() {
			foreach (LinkEntry le in links) {
				yield return le.link;
			}
			
			// This canvas's own links come first, then the links of each nested canvas in node
			// order.
			foreach (NodeEntry nd in nodes) {
				if (nd.node.InternalCanvas != null) {
					foreach (Link l in nd.node.InternalCanvas.EnumerateLinksRecursively()) {
						yield return l;	
					}
				}
			}
		}
		
		public IEnumerable<Link> EnumerateLinksRecursively() {
			if (recursiveLinkEnumeration.Count <= 0) {
				recursiveLinkEnumeration = new List<Link>(EnumerateLinksRecursivelyImpl());
			}
			return recursiveLinkEnumeration;
		}
		
		public IEnumerable<Link> EnumerateLinks() {
			if (linkEnumeration.Count <= 0) {
				linkEnumeration = new List<Link>();
				foreach (LinkEntry le in links) {
					linkEnumeration.Add(le.link);
				}
			}
			return linkEnumeration;
		}
		
		/// <summary>
		/// Pre-order: each node is followed directly by everything nested inside it, before its
		/// next sibling.
		/// </summary>
		private IEnumerable<Node> EnumerateNodesRevursivelyImpl() {
			foreach (NodeEntry nd in nodes) {
				yield return nd.node;
				
				if (nd.node.InternalCanvas != null) {
					foreach (Node n in nd.node.InternalCanvas.EnumerateNodesRecursively()) {
						yield return n;	
					}
				}
			}		
		}
		
		public IEnumerable<Node> EnumerateNodesRecursively() {
			if (recursiveNodeEnumeration.Count <= 0) {
				recursiveNodeEnumeration = new List<Node>(EnumerateNodesRevursivelyImpl());
			}
			return recursiveNodeEnumeration;
		}
		
		public IEnumerable<Node> EnumerateNodes() {
			if (nodeEnumeration.Count <= 0) {
				nodeEnumeration = new List<Node>();
				foreach (NodeEntry nd in nodes) {
					nodeEnumeration.Add(nd.node);
				}
			}
			
			return nodeEnumeration;
		}
		
		/// <summary>
		/// Each nested canvas builds its own subtree through EnumerateCanvasesImpl, which calls
		/// back here. The recursion ends at canvases whose nodes have no inner canvas.
		/// </summary>
		private void AddChildrenRecursive(Tree<NodeCanvas> tree) {
			foreach (NodeEntry nd in tree.Data.nodes) {
				if (nd.node.InternalCanvas != null) {
					Tree<NodeCanvas> node = nd.node.InternalCanvas.EnumerateCanvasesImpl();
					tree.AddChild(node);
				}
			}
		}
		
		private Tree<NodeCanvas> EnumerateCanvasesImpl() {
			Tree<NodeCanvas> t = new Tree<NodeCanvas>(this);
			AddChildrenRecursive(t);
			return t;
		}
		
		public Tree<NodeCanvas> GetCanvasTree() {
			if (this.canvasTree == null) {
				canvasTree = EnumerateCanvasesImpl();	
			}
			return canvasTree;
		}
		
		protected NodeCanvas() {
		
		}

		public void Start() {
			// A canvas owned by a node is driven through that node's activation instead.
			if (this.containingNode != null) {
				throw new Exception("NodeCanvas is not a root canvas!");
			}
			
			// Needs at least one input slot. That slot is activated before any node's start step
			// runs.
			this.inputSlots[0].Activate();
			
			foreach (Node n in EnumerateNodesRecursively()) {
				n.PerformStart();
			}
		}
		
		public override void Activate ()
		{
			// Reached from Node.Activate for a nested canvas; needs at least one input slot.
			this.inputSlots[0].Activate();
		}
		
		public void Deactivate() {
			// Only the direct nodes are deactivated here, and each of them deactivates its own
			// inner canvas in turn.
			foreach (NodeEntry nd in nodes) {
				nd.node.Deactivate();
			}
		}
		
		private List<Injectable> GetInjectables() {
			// clear should only be executed on the top-most canvas, but should be safe nonetheless.
			injectables.Clear();
			
			foreach (NodeEntry nd in nodes) {
				injectables.AddRange(Injectable.CreateFromObject(nd.node));
				
				if (nd.node.InternalCanvas != null) {
					// The nested canvas clears and refills its own list and returns it; its items
					// are then copied into this one.
					injectables.AddRange(nd.node.InternalCanvas.GetInjectables());	
				}
			}
			
			foreach (LinkEntry lk in links) {
				foreach (LinkCondition lc in lk.link) {
					injectables.AddRange(Injectable.CreateFromObject(lc));
				}
			}
			
			return injectables;
		}
		
		public int Inject<T>(string name, T data) {
			return Inject(name, data, InjectType.Required);
		}
		
		/// <summary>
		/// Each injectable whose name matches and whose SetValue returns true counts once. With
		/// Required, zero matches throws; with Optional, it returns 0.
		/// </summary>
		public int Inject<T>(string name, T data, InjectType type) {
			int amount = 0;
			
			foreach (Injectable i in injectables) {
				if (i.HasName(name) && i.SetValue(data)) {
					amount++;
				}
			}
			if (type == InjectType.Required) {
				if (amount < 1) {
					throw new MissingFieldException("No Inject for " + name + " of type " + typeof(T).ToString() + " found");		
				}
			}
			
			return amount;
		}
		
		protected override void OnCreated() {
			base.OnCreated ();
			
			// cache injectables
			GetInjectables();
		}
		
		private void OnDestroy() {
			recursiveLinkEnumeration.Clear();
			recursiveNodeEnumeration.Clear();
			injectables.Clear();
							
			links.Clear();
			nodes.Clear();
		}
	}
}
