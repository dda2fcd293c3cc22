/*
 * A tree of named values kept as save data or read from config: strings, bools, numbers, nested
 * containers and arrays of these. A getter converts what it finds to the type asked for and gives
 * the default (or null for an array) when the key is absent.
 */
using System.Collections.Generic;

namespace Sticky.Utils.Data
{
	public interface IDataContainer
	{
		bool ContainsKey(string key);
		IEnumerable<string> GetKeys();
		void Clear();

		string GetString(string key, string defaultValue);
		bool GetBool(string key, bool defaultValue);
		int GetInt(string key, int defaultValue);
		float GetFloat(string key, float defaultValue);
		IDataContainer GetDataContainer(string key, DataContainer defaultValue);
		int[] GetIntArray(string key);
		string[] GetStringArray(string key);
		IDataContainer[] GetDataContainerArray(string key, DataContainer[] defaultValue);

		void Set(string key, string value);
		void Set(string key, int value);
		void Set(string key, float value);
		void Set(string key, DataContainer value);
		void Set(string key, int[] value);
		void Set(string key, DataContainer[] value);
	}
}
