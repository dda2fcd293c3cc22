/*
 * A tree of values: each node holds its data and its children, and ConvertToTree maps every value
 * into a new tree of the same shape.
 */
using System;
using System.Collections.Generic;

namespace Sticky.Utils
{
	public class Tree<T>
	{
		private readonly List<Tree<T>> children = new List<Tree<T>>();

		public Tree(T data)
		{
			Data = data;
		}

		public T Data { get; private set; }

		public void AddChild(Tree<T> child)
		{
			children.Add(child);
		}

		public Tree<TOut> ConvertToTree<TOut>(Func<T, TOut> convert)
		{
			var tree = new Tree<TOut>(convert(Data));
			foreach (var child in children)
				tree.AddChild(child.ConvertToTree(convert));
			return tree;
		}
	}
}
