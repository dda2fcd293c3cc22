/*
 * Names the datum of a UIElement's data that fills the marked field.
 */
using System;

namespace Sticky.Utils.Serialization
{
	[AttributeUsage(AttributeTargets.Field)]
	public class DataTagAttribute : Attribute
	{
		public DataTagAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
