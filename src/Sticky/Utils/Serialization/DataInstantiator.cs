/*
 * Builds an object of a type from a DataEntry: a class entry fills the fields named by their
 * DataTag, or else by their own names, an array entry fills an array element by element, and a
 * plain value is converted to the type, an int becoming the enum member it numbers.
 */
using System;
using System.Reflection;

namespace Sticky.Utils.Serialization
{
	public static class DataInstantiator
	{
		public static object Instantiate(Type type, DataEntry entry)
		{
			switch (entry.Type)
			{
				case DataEntry.DataType.Class:
					object instance = Activator.CreateInstance(type, true);
					var values = ((DataEntry.ClassEntry)entry.Data).Value;
					foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					{
						var tag = field.GetCustomAttribute<DataTagAttribute>();
						DataEntry value;
						if (values.TryGetValue(tag != null ? tag.Name : field.Name, out value))
						{
							field.SetValue(instance, Instantiate(field.FieldType, value));
						}
					}
					return instance;
				case DataEntry.DataType.Array:
					var items = (DataEntry[])entry.Data;
					var array = Array.CreateInstance(type.GetElementType(), items.Length);
					for (int i = 0; i < items.Length; i++)
					{
						array.SetValue(Instantiate(type.GetElementType(), items[i]), i);
					}
					return array;
				default:
					return type.IsEnum ? Enum.ToObject(type, entry.Data) : Convert.ChangeType(entry.Data, type);
			}
		}
	}
}
