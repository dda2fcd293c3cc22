/*
 * Marks a node or condition field that NodeCanvas.Inject fills by the given name.
 */
using System;

namespace Sticky.Utils.Nodes
{
	[AttributeUsage(AttributeTargets.Field)]
	public class DataInjectionAttribute : Attribute
	{
		public DataInjectionAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
