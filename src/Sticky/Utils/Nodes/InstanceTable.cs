/*
 * The originals of a node graph and their clones, filled while Instantiable.Instantiate runs, so
 * each original is cloned once. Destroy destroys every clone the table holds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sticky.Utils.Nodes
{
	public class InstanceTable
	{
		internal readonly Dictionary<Instantiable, Instantiable> clones = new Dictionary<Instantiable, Instantiable>();

		public void Destroy()
		{
			foreach (var clone in clones.Values)
			{
				Object.Destroy(clone);
			}
			clones.Clear();
		}
	}
}
