/*
 * The in-memory IDataContainer. Numbers are kept as doubles, arrays as object arrays; nested
 * containers are kept by reference, so a container taken out and changed changes its parent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Sticky.Utils.Data
{
	public class DataContainer : IDataContainer
	{
		/// <summary>
		/// Internal so DataContainerJSONSerializer can fill it directly and its registered exporter
		/// can hand it to the JSON encoder as a plain dictionary.
		/// </summary>
		internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public bool ContainsKey(string key)
		{
			return values.ContainsKey(key);
		}

		public IEnumerable<string> GetKeys()
		{
			return values.Keys;
		}

		public void Clear()
		{
			values.Clear();
		}

		public string GetString(string key, string defaultValue)
		{
			return Get(key, defaultValue, value => Convert.ToString(value, CultureInfo.InvariantCulture));
		}

		public bool GetBool(string key, bool defaultValue)
		{
			// On a stored double, any nonzero value reads as true, so 2.0 gives true. A stored
			// string must read "true" or "false", in any case.
			return Get(key, defaultValue, value => Convert.ToBoolean(value, CultureInfo.InvariantCulture));
		}

		public int GetInt(string key, int defaultValue)
		{
			// A stored double is rounded to the nearest int, with ties going to the even number:
			// 2.5 gives 2 and 3.5 gives 4.
			return Get(key, defaultValue, value => Convert.ToInt32(value, CultureInfo.InvariantCulture));
		}

		public float GetFloat(string key, float defaultValue)
		{
			// Numbers are stored as doubles, so narrowing one to float can drop digits.
			return Get(key, defaultValue, value => Convert.ToSingle(value, CultureInfo.InvariantCulture));
		}

		public IDataContainer GetDataContainer(string key)
		{
			// A null default, so a missing key gives null.
			return GetDataContainer(key, null);
		}

		public IDataContainer GetDataContainer(string key, DataContainer defaultValue)
		{
			// A key holding anything other than a DataContainer (a number, say) throws
			// InvalidCastException. A DataPacket passes the cast.
			return Get(key, defaultValue, value => (DataContainer)value);
		}

		public int[] GetIntArray(string key)
		{
			// Arrays are held as object[], whether stored by Set or by the deserializer. Set(key,
			// new[] {1, 2}) stores {1.0, 2.0}, which reads back as {1, 2}.
			return Get(key, null, value => Array.ConvertAll((object[])value, item => Convert.ToInt32(item, CultureInfo.InvariantCulture)));
		}

		public string[] GetStringArray(string key)
		{
			return Get(key, null, value => Array.ConvertAll((object[])value, item => Convert.ToString(item, CultureInfo.InvariantCulture)));
		}

		public IDataContainer[] GetDataContainerArray(string key, DataContainer[] defaultValue)
		{
			return Get(key, defaultValue, value => Array.ConvertAll((object[])value, item => (DataContainer)item));
		}

		public void Set(string key, string value)
		{
			values[key] = value;
		}

		public void Set(string key, int value)
		{
			// Ints and floats are widened to double, the same type the deserializer produces, so a
			// number reads back the same way whichever path stored it.
			values[key] = (double)value;
		}

		public void Set(string key, float value)
		{
			values[key] = (double)value;
		}

		public void Set(string key, DataContainer value)
		{
			values[key] = value;
		}

		public void Set(string key, int[] value)
		{
			// Copies into a new object[], so later changes to the caller's int[] don't reach the
			// container.
			values[key] = Array.ConvertAll(value, item => (object)(double)item);
		}

		public void Set(string key, DataContainer[] value)
		{
			values[key] = Array.ConvertAll(value, item => (object)item);
		}

		private T Get<T>(string key, T defaultValue, Func<object, T> convert)
		{
			object value;
			// The converter runs only when the key exists. A wrong stored type therefore throws
			// only for present keys, and a missing key returns the default untouched.
			return values.TryGetValue(key, out value) ? convert(value) : defaultValue;
		}
	}
}
