/*
 * A text set in the inspector: a key in a localization sheet, or, when the key is empty, the literal
 * text. Each read of value builds a fresh item with the chosen effect.
 */
using System;
using Sticky.Utils.Localization;
using UnityEngine;

namespace Sticky.Utils
{
	[Serializable]
	public class SerializedString
	{
		[SerializeField]
		private string sheet;
		[SerializeField]
		private string key;
		[SerializeField]
		private string text;
		[SerializeField]
		private StringItem.Effect effect;

		public StringItem value
		{
			get
			{
				if (string.IsNullOrEmpty(key))
				{
					return new UnlocalizedStringItem(text, effect);
				}
				return new LocalizedStringItem(sheet, key, effect);
			}
		}

		public static implicit operator StringItem(SerializedString serialized)
		{
			return serialized.value;
		}
	}
}
