/*
 * Lays out a node tree for immediate-mode GUI drawing. UpdateTree walks down from the root and
 * gives each node a horizontal offset from its parent, sized by leaf counts. Draw then turns each
 * stored position into a rect and passes it to a callback supplied by the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MazeEngine
{
	public class TreeDrawer<T> where T : TreeDrawer<T>.TreeNode
	{
		public interface TreeNode {
			IEnumerable<TreeNodeConnection> connections {get;}
		}

		public interface TreeNodeConnection {
			T node { get; }
		}

		public delegate void DrawNode(Rect totalArea, T node, Rect rect, Func<T, Rect> getNodeRect);

		private List<VisualNode> visuals = new List<VisualNode>();

		public TreeDrawer(T beginNode)
		{
			UpdateTree(beginNode);
		}

		public void UpdateTree(T beginNode)
		{
			visuals.Clear();
			
			if (beginNode == null)
				return;
			
			var root = new VisualNode(beginNode, null);
			visuals.Add(root);
			AddChildren(root);
		}

		private void AddChildren(VisualNode visual)
		{
			var children = GetChildren(visual.data);
			// A node is as wide as its leaves, and children are laid side by side, centred under
			// the parent: widths of 1 and 2 give a total of 3, a start of -1.5 and offsets of -1
			// and 0.5.
			int totalWidth = children.Select(child => GetWidth(child)).Sum();
			float currentX = -(totalWidth / 2.0f);

			foreach (var child in children)
			{
				var childWidth = GetWidth(child);
				var xOffset = currentX + childWidth / 2.0f;

				var childVisual = new VisualNode(child, visual, xOffset);
				visuals.Add(childVisual);

				AddChildren(childVisual);
				currentX += childWidth;
			}
		}

		private int GetWidth(T beginNode)
		{
			var children = GetChildren(beginNode);
			// A leaf takes one unit of width.
			if (children.Any() == false)
			{
				return 1;
			}

			return children.Select(child => GetWidth(child)).Sum();
		}

		public void Draw(Rect drawArea, Vector2 drawOffset, Rect nodeSize, DrawNode drawNode)
		{
			GUI.BeginGroup(drawArea);
			
			for (int i = 0; i < visuals.Count; i++)
			{
				// The extra callback lets drawNode look up any other node's rect; a node not in
				// the tree maps to an empty rect.
				drawNode(drawArea, visuals[i].data, GetNodeRect(drawArea, drawOffset, nodeSize, visuals[i]), 
					(data) => GetNodeRect(drawArea, drawOffset, nodeSize, GetVisualNode(data)));
			}
			
			GUI.EndGroup();
		}

		private Rect GetNodeRect(Rect drawArea, Vector2 drawOffset, Rect nodeSize, VisualNode visualNode)
		{
			if (visualNode == null)
			{
				return new Rect(0, 0, 0, 0);
			}
			
			
			Vector2 middlePoint = new Vector2(drawArea.width * 0.5f, nodeSize.height * 0.5f);
			// Units are scaled by 1.1 node widths across and 1.3 node heights down, with x = 0 at
			// the horizontal centre of drawArea.
			var left = middlePoint.x + (visualNode.position.x * nodeSize.width) * 1.1f;
			var up = middlePoint.y + (visualNode.position.y * nodeSize.height) * 1.3f;
			Vector2 pos = new Vector2(left, up) + drawOffset;

			return nodeSize.SetCenter(pos);
		}

		private IEnumerable<T> GetChildren(T node)
		{
			// Skips null connections and Unity objects that compare equal to null, such as
			// destroyed ones.
			return node.connections
				.Where(c => c.node != null && ((c.node is UnityEngine.Object == false) || ((UnityEngine.Object)(c.node as UnityEngine.Object) != null)))
				.Select(c => c.node);
		}

		private VisualNode GetVisualNode(T data)
		{
			// Linear search; if one node appears twice, the first visual wins.
			return visuals.Where(v => v.data.Equals(data)).FirstOrDefault();
		}

		private class VisualNode
		{
			public readonly T data;
			public readonly VisualNode parent;
			public readonly float xOffset;
			
			public VisualNode(T data, VisualNode parent, float xOffset = 0)
			{
				this.data = data;
				this.parent = parent;
				this.xOffset = xOffset;
			}

			public Vector2 position
			{
				get
				{
					if (parent == null)
					{
						// Depth becomes y, with the root at 0.1 and each level below adding 1,
						// while x sums the offsets along the path from the root.
						return new Vector2(xOffset, 0.1f);
					}
					
					return parent.position + new Vector2(xOffset, 1);
				}
			}
		}


	}
}
