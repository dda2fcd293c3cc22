/*
 * Inspector hints of the framework, read by the editor only: a type picker for type names and
 * SerializedType fields, an asset picker storing a Resources path, and a warning for a reference
 * left empty.
 */
using System;
using UnityEngine;

namespace Sticky.Utils
{
	public class TypeDropdownAttribute : PropertyAttribute
	{
		public TypeDropdownAttribute(Type baseType, string filter = null)
		{
		}
	}

	public class WeakResourceAttribute : PropertyAttribute
	{
		public WeakResourceAttribute(Type assetType)
		{
		}
	}

	public class ValidateNotNullAttribute : PropertyAttribute
	{
	}
}
