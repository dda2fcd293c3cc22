/*
 * A reference to a System.Type that the inspector can store: it keeps the type's name, picked with
 * [TypeDropdown], gives the name back from ToString and converts to the Type, or to null when the
 * name does not resolve.
 */
using System;
using UnityEngine;

namespace Sticky.Utils
{
	[Serializable]
	public class SerializedType
	{
		[SerializeField]
		private string typeName = string.Empty;

		public override string ToString()
		{
			return typeName;
		}

		public static implicit operator Type(SerializedType serializedType)
		{
			return Type.GetType(serializedType.typeName);
		}
	}
}
