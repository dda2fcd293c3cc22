/*
 * Reflection helpers: creates an object from a type name, as flow events and actions are stored, and
 * lists the types that derive from or implement a base type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Sticky.Utils
{
	public static class Reflect
	{
		public static object Instantiate(string typeName, params object[] args)
		{
			return Activator.CreateInstance(Type.GetType(typeName), args);
		}

		public static IEnumerable<Type> AllTypesFrom<T>()
		{
			return AllTypesFrom(typeof(T), null, true, false);
		}

		// Without assemblies the base type's own assembly is searched. Concrete leaves out interfaces
		// and abstract classes; the base type itself is listed only when includeBase is set.
		public static IEnumerable<Type> AllTypesFrom(Type baseType, Assembly[] assemblies, bool concrete, bool includeBase)
		{
			foreach (var assembly in assemblies ?? new[] { baseType.Assembly })
			{
				foreach (var type in assembly.GetTypes())
				{
					if (baseType.IsAssignableFrom(type) && (includeBase || type != baseType) && !(concrete && (type.IsAbstract || type.IsInterface)))
						yield return type;
				}
			}
		}
	}
}
