/*
 * A field of a node or link condition marked [DataInjection(name)], found by reflection on the
 * object, so NodeCanvas.Inject can set a value into it by name. SetValue only takes values the field
 * can hold.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Sticky.Utils.Nodes
{
	public class Injectable
	{
		private readonly object target;
		private readonly FieldInfo field;
		private readonly string name;

		private Injectable(object target, FieldInfo field, string name)
		{
			this.target = target;
			this.field = field;
			this.name = name;
		}

		public static IEnumerable<Injectable> CreateFromObject(object target)
		{
			for (var type = target.GetType(); type != null; type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					foreach (DataInjectionAttribute attribute in field.GetCustomAttributes(typeof(DataInjectionAttribute), false))
					{
						yield return new Injectable(target, field, attribute.Name);
					}
				}
			}
		}

		public bool HasName(string name)
		{
			return this.name == name;
		}

		public bool SetValue<T>(T value)
		{
			if (!field.FieldType.IsAssignableFrom(typeof(T)))
			{
				return false;
			}
			field.SetValue(target, value);
			return true;
		}
	}
}
