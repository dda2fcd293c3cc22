/*
 * The framework's JSON codec. JsonDecode reads text into Hashtables, ArrayLists, strings, floats,
 * bools and nulls; JsonEncode writes such trees, lists, dictionaries and objects back as text. An
 * object maps to JSON by its public and serialized fields, each under its JsonName or else its own
 * name: ToObject fills one from JSON (reading numbers from text as doubles, so none loses
 * precision), and JsonEncode writes one out, through the exporter registered for its type if any.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Sticky.Utils
{
	public static class JSON
	{
		/// <summary>
		/// Fields uses it to rename a field in JSON, and its presence alone also brings a
		/// non-public field into both reading and writing.
		/// </summary>
		[AttributeUsage(AttributeTargets.Field)]
		public class JsonNameAttribute : Attribute
		{
			public JsonNameAttribute(string name)
			{
				Name = name;
			}

			public string Name { get; private set; }
		}

		/// <summary>
		/// Keyed by exact type. Encode tries the value's own type and then its base types in turn,
		/// so the nearest registered type wins; registering a type again replaces its exporter.
		/// </summary>
		private static readonly Dictionary<Type, Func<object, object>> exporters = new Dictionary<Type, Func<object, object>>();

		public static void RegisterExporter<TJson, TValue>(Func<TValue, TJson> exporter)
		{
			exporters[typeof(TValue)] = value => exporter((TValue)value);
		}

		public static object JsonDecode(string json)
		{
			int index = 0;
			// Numbers come out as floats here. Only the first value in the text is read; anything
			// after it is not looked at.
			return Parse(json, ref index, false);
		}

		public static string JsonEncode(object value)
		{
			var builder = new StringBuilder();
			Encode(value, builder);
			return builder.ToString();
		}

		public static T ToObject<T>(string json)
		{
			int index = 0;
			// Numbers are parsed as doubles so long integers keep their digits until ToObject
			// converts them to the field's type.
			return (T)ToObject(Parse(json, ref index, true), typeof(T));
		}

		public static T ToObject<T>(Hashtable table)
		{
			return (T)ToObject(table, typeof(T));
		}

		private static char Next(string json, ref int index)
		{
			// Skips whitespace but does not consume the character it returns. On empty or
			// all-whitespace text, indexing past the end throws IndexOutOfRangeException.
			while (char.IsWhiteSpace(json[index]))
			{
				index++;
			}
			return json[index];
		}

		private static object Parse(string json, ref int index, bool doubles)
		{
			char c = Next(json, ref index);
			if (c == '{')
			{
				var table = new Hashtable();
				// The loop ends on the closing brace, which the index++ after it consumes. A comma
				// after a member is stepped over when present.
				for (index++; Next(json, ref index) != '}'; )
				{
					// Keys go through the general parser and are cast to string, so a non-string
					// key throws InvalidCastException.
					string key = (string)Parse(json, ref index, doubles);
					if (Next(json, ref index) != ':')
					{
						throw new FormatException("JSON: ':' expected at " + index);
					}
					index++;
					// For a duplicate key, the later value overwrites the earlier one.
					table[key] = Parse(json, ref index, doubles);
					if (Next(json, ref index) == ',')
					{
						index++;
					}
				}
				index++;
				return table;
			}
			if (c == '[')
			{
				var list = new ArrayList();
				for (index++; Next(json, ref index) != ']'; )
				{
					list.Add(Parse(json, ref index, doubles));
					if (Next(json, ref index) == ',')
					{
						index++;
					}
				}
				index++;
				return list;
			}
			if (c == '"')
			{
				var text = new StringBuilder();
				for (index++; json[index] != '"'; index++)
				{
					c = json[index];
					if (c == '\\')
					{
						// After a backslash, u takes four hex digits; b, f, n, r and t become
						// control characters; any other character stands for itself, so \/ gives
						// '/'.
						c = json[++index];
						if (c == 'u')
						{
							c = (char)Convert.ToInt32(json.Substring(index + 1, 4), 16);
							// Leaves the index on the last hex digit, so the loop's own index++
							// moves past it.
							index += 4;
						}
						else
						{
							c = c == 'b' ? '\b' : c == 'f' ? '\f' : c == 'n' ? '\n' : c == 'r' ? '\r' : c == 't' ? '\t' : c;
						}
					}
					text.Append(c);
				}
				index++;
				return text.ToString();
			}
			foreach (var literal in new[] { "true", "false", "null" })
			{
				if (string.CompareOrdinal(json, index, literal, 0, literal.Length) == 0)
				{
					index += literal.Length;
					return literal == "null" ? null : (object)(literal == "true");
				}
			}
			int start = index;
			// Takes any run of these characters and lets double.Parse check it: "-1.5e3" gives
			// -1500, while "1-2" throws FormatException.
			while (index < json.Length && "+-.0123456789eE".IndexOf(json[index]) >= 0)
			{
				index++;
			}
			if (start == index)
			{
				throw new FormatException("JSON: unexpected '" + c + "' at " + index);
			}
			double number = double.Parse(json.Substring(start, index - start), NumberStyles.Float, CultureInfo.InvariantCulture);
			return doubles ? number : (object)(float)number;
		}

		private static void Encode(object value, StringBuilder builder)
		{
			Func<object, object> exporter = null;
			for (Type type = value == null ? null : value.GetType(); type != null && exporter == null; type = type.BaseType)
			{
				exporters.TryGetValue(type, out exporter);
			}
			if (exporter != null)
			{
				Encode(exporter(value), builder);
			}
			else if (value == null)
			{
				builder.Append("null");
			}
			else if (value is string)
			{
				builder.Append('"');
				foreach (char c in (string)value)
				{
					if (c == '"' || c == '\\')
					{
						builder.Append('\\').Append(c);
					}
					else if (c < ' ')
					{
						builder.Append("\\u").Append(((int)c).ToString("x4"));
					}
					else
					{
						builder.Append(c);
					}
				}
				builder.Append('"');
			}
			else if (value is bool)
			{
				builder.Append((bool)value ? "true" : "false");
			}
			else if (value is Enum)
			{
				builder.Append(Convert.ToInt64(value));
			}
			else if (value is IConvertible)
			{
				// Strings, bools and enums are tested first because they are IConvertible too:
				// Convert.ToString would give True and enum names, which Parse can't read back.
				// Invariant culture keeps '.' as the decimal point.
				builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			}
			else if (value is IDictionary)
			{
				// Tested before IEnumerable, since a dictionary would otherwise be written as an
				// array of its entries. Each key becomes its ToString text.
				var pairs = new List<KeyValuePair<string, object>>();
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					pairs.Add(new KeyValuePair<string, object>(entry.Key.ToString(), entry.Value));
				}
				EncodeObject(pairs, builder);
			}
			else if (value is IEnumerable)
			{
				builder.Append('[');
				string separator = "";
				foreach (object item in (IEnumerable)value)
				{
					builder.Append(separator);
					Encode(item, builder);
					separator = ",";
				}
				builder.Append(']');
			}
			else
			{
				var pairs = new List<KeyValuePair<string, object>>();
				foreach (var field in Fields(value.GetType()))
				{
					pairs.Add(new KeyValuePair<string, object>(field.Key, field.Value.GetValue(value)));
				}
				EncodeObject(pairs, builder);
			}
		}

		private static void EncodeObject(List<KeyValuePair<string, object>> pairs, StringBuilder builder)
		{
			builder.Append('{');
			for (int i = 0; i < pairs.Count; i++)
			{
				// Keys go through Encode as strings, so they are quoted and escaped like values.
				Encode(pairs[i].Key, builder.Append(i == 0 ? "" : ","));
				Encode(pairs[i].Value, builder.Append(':'));
			}
			builder.Append('}');
		}

		private static object ToObject(object value, Type type)
		{
			if (value == null)
			{
				// Null into a value type gives its default, e.g. 0 for an int field.
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type.IsInstanceOfType(value))
			{
				return value;
			}
			if (type.IsEnum)
			{
				return value is string ? Enum.Parse(type, (string)value) : Enum.ToObject(type, Convert.ToInt64(value));
			}
			if (typeof(IConvertible).IsAssignableFrom(type))
			{
				// A double into an int field is rounded: 2.5 gives 2.
				return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			}
			var list = value as ArrayList;
			if (list != null)
			{
				// Arrays take their element type; any other list type takes its first generic
				// argument. Items are first gathered in a List<T>, which is returned as is unless
				// the target is an array.
				Type itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
				foreach (object item in list)
				{
					items.Add(ToObject(item, itemType));
				}
				if (!type.IsArray)
				{
					return items;
				}
				var array = Array.CreateInstance(itemType, items.Count);
				items.CopyTo(array, 0);
				return array;
			}
			// Any other value must be a Hashtable; the cast throws otherwise.
			var table = (Hashtable)value;
			// Uses non-public constructors too. Fields the table lacks keep whatever the
			// constructor set.
			object instance = Activator.CreateInstance(type, true);
			foreach (var field in Fields(type))
			{
				if (table.ContainsKey(field.Key))
				{
					field.Value.SetValue(instance, ToObject(table[field.Key], field.Value.FieldType));
				}
			}
			return instance;
		}

		private static IEnumerable<KeyValuePair<string, FieldInfo>> Fields(Type type)
		{
			for (; type != null; type = type.BaseType)
			{
				// DeclaredOnly while walking up the base types lists each field once, with derived
				// fields before inherited ones.
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var name = (JsonNameAttribute)Attribute.GetCustomAttribute(field, typeof(JsonNameAttribute));
					if (field.IsPublic || name != null || Attribute.IsDefined(field, typeof(SerializeField)))
					{
						yield return new KeyValuePair<string, FieldInfo>(name != null ? name.Name : field.Name, field);
					}
				}
			}
		}
	}
}
