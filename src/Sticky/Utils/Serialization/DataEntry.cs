/*
 * One value of a UIElement's saved data: a bool, int, float or string, an array of entries, or a
 * class entry holding an entry per field name.
 */
using System.Collections.Generic;

namespace Sticky.Utils.Serialization
{
	public class DataEntry
	{
		public enum DataType
		{
			Class,
			Array,
			Bool,
			Int,
			Float,
			String
		}

		public class ClassEntry
		{
			private readonly Dictionary<string, DataEntry> fields = new Dictionary<string, DataEntry>();

			public Dictionary<string, DataEntry> Value { get { return fields; } }

			public bool HasField(string name)
			{
				return fields.ContainsKey(name);
			}

			public void RemoveField(string name)
			{
				fields.Remove(name);
			}
		}

		public DataEntry(DataType type, object data)
		{
			Type = type;
			Data = data;
		}

		public DataType Type { get; private set; }

		public object Data { get; private set; }
	}
}
