/*
 * Writes a DataContainer as a JSON object and reads one back: nested objects become nested
 * containers, arrays object arrays and numbers doubles.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Sticky.Utils.Data
{
	public static class DataContainerJSONSerializer
	{
		static DataContainerJSONSerializer()
		{
			// Runs before the class is first used. JSON's encoder looks exporters up along the
			// base-type chain, so this one also covers DataPacket, which is then written as its
			// values dictionary rather than by its fields.
			JSON.RegisterExporter<Dictionary<string, object>, DataContainer>(container => container.values);
		}

		public static string Serialize(IDataContainer container)
		{
			return JSON.JsonEncode(container);
		}

		public static IDataContainer Deserialize(string json)
		{
			return Read((Hashtable)JSON.JsonDecode(json), new DataContainer());
		}

		/// <summary>
		/// Fills the container it is given, so a caller can pass a DataPacket. Keys already in the
		/// container stay unless the table has the same key.
		/// </summary>
		internal static T Read<T>(Hashtable table, T container) where T : DataContainer
		{
			foreach (DictionaryEntry entry in table)
			{
				container.values[(string)entry.Key] = ReadValue(entry.Value);
			}
			return container;
		}

		private static object ReadValue(object value)
		{
			if (value is Hashtable)
			{
				return Read((Hashtable)value, new DataContainer());
			}
			if (value is ArrayList)
			{
				return ((ArrayList)value).Cast<object>().Select(ReadValue).ToArray();
			}
			// JsonDecode yields numbers as floats; widening them to double matches what Set
			// stores, though it does not restore digits the float dropped.
			return value is float ? (double)(float)value : value;
		}
	}
}
