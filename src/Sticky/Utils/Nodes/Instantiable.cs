/*
 * Base of the node-graph assets (canvases, nodes, slots, links, conditions). Instantiate clones this
 * object and every Instantiable its serialized fields reach, each one once (Object.Instantiate copies
 * its fields, lists and plain serializable classes), recording original and clone in the InstanceTable
 * and pointing the references inside the graph at the clones. InstantiateOverTime does the same, one
 * object per frame, and leaves the result in the handle. OnCreated runs on every new clone once the
 * whole graph is built.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Sticky.Utils.Nodes
{
	public abstract class Instantiable : ScriptableObject
	{
		public class InstantiableHandle
		{
			public Instantiable instance;
		}

		public Instantiable Instantiate(InstanceTable table)
		{
			var handle = new InstantiableHandle();
			var routine = InstantiateOverTime(table, handle);
			while (routine.MoveNext())
			{
			}
			return handle.instance;
		}

		public IEnumerator InstantiateOverTime(InstanceTable table, InstantiableHandle handle)
		{
			var created = new List<Instantiable>();
			var root = Clone(this, table, created);
			// The list grows while it is walked: each copied field may reach originals not cloned yet.
			for (int i = 0; i < created.Count; i++)
			{
				RemapFields(table.clones[created[i]], table, created);
				yield return null;
			}
			foreach (var original in created)
			{
				table.clones[original].OnCreated();
			}
			handle.instance = root;
		}

		protected virtual void OnCreated()
		{
		}

		private static Instantiable Clone(Instantiable original, InstanceTable table, List<Instantiable> created)
		{
			Instantiable clone;
			if (!table.clones.TryGetValue(original, out clone))
			{
				clone = UnityEngine.Object.Instantiate(original);
				clone.name = original.name;
				table.clones.Add(original, clone);
				created.Add(original);
			}
			return clone;
		}

		private static void RemapFields(object target, InstanceTable table, List<Instantiable> created)
		{
			for (var type = target.GetType(); type != typeof(ScriptableObject) && type != typeof(object); type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((field.IsPublic || field.IsDefined(typeof(SerializeField), true)) && !field.IsNotSerialized)
					{
						field.SetValue(target, Remap(field.GetValue(target), table, created));
					}
				}
			}
		}

		private static object Remap(object value, InstanceTable table, List<Instantiable> created)
		{
			if (value is Instantiable)
			{
				return Clone((Instantiable)value, table, created);
			}
			if (value is IList)
			{
				var list = (IList)value;
				for (int i = 0; i < list.Count; i++)
				{
					list[i] = Remap(list[i], table, created);
				}
			}
			else if (value != null && value.GetType().IsClass && value.GetType().Assembly == typeof(Instantiable).Assembly && !(value is UnityEngine.Object))
			{
				RemapFields(value, table, created);
			}
			return value;
		}
	}
}
