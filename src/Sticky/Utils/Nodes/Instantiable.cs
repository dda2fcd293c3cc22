/*
 * Base of the node-graph assets (canvases, nodes, slots, links, conditions). Instantiate clones this
 * object and every Instantiable its serialized fields reach, each one once, recording original and
 * clone in the InstanceTable so that references inside the graph point at the clones; serialized
 * lists and plain serializable classes are copied on the way. InstantiateOverTime does the same, one
 * object per frame, and leaves the result in the handle. OnCreated runs on every new clone once the
 * whole graph is built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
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
				CopyFields(created[i], table.clones[created[i]], table, created);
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
				clone = (Instantiable)CreateInstance(original.GetType());
				clone.name = original.name;
				table.clones.Add(original, clone);
				created.Add(original);
			}
			return clone;
		}

		private static void CopyFields(object source, object target, InstanceTable table, List<Instantiable> created)
		{
			for (var type = source.GetType(); type != typeof(ScriptableObject) && type != typeof(object); type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((field.IsPublic || field.IsDefined(typeof(SerializeField), true)) && !field.IsNotSerialized)
					{
						field.SetValue(target, Copy(field.GetValue(source), table, created));
					}
				}
			}
		}

		private static object Copy(object value, InstanceTable table, List<Instantiable> created)
		{
			if (value is Instantiable)
			{
				return Clone((Instantiable)value, table, created);
			}
			if (value is IList)
			{
				var list = (IList)(value is Array ? ((Array)value).Clone() : Activator.CreateInstance(value.GetType(), value));
				for (int i = 0; i < list.Count; i++)
				{
					list[i] = Copy(list[i], table, created);
				}
				return list;
			}
			if (value != null && value.GetType().IsClass && value.GetType().Assembly == typeof(Instantiable).Assembly && !(value is UnityEngine.Object))
			{
				var copy = RuntimeHelpers.GetUninitializedObject(value.GetType());
				CopyFields(value, copy, table, created);
				return copy;
			}
			return value;
		}
	}
}
