/*
 * Inspector hint, read by the editor only: picks a type name deriving from the given type for a
 * string field.
 */
using System;
using UnityEngine;

namespace Sticky.Util.BiDirectionalLocalization
{
	public class TypeTagAttribute : PropertyAttribute
	{
		public TypeTagAttribute(Type baseType)
		{
		}
	}
}
