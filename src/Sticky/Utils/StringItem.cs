/*
 * A text to show, literal or looked up in the localization sheets. Value applies the effect to the
 * text, then fills each {name} placeholder with the Value of the item set for that name, which keeps
 * its own effect.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Sticky.Utils
{
	public abstract class StringItem
	{
		public enum Effect
		{
			NoEffect,
			ForcedUpper,
		}

		private static readonly Regex placeholder = new Regex(@"\{(\w+)\}");

		private readonly Dictionary<string, StringItem> parameters = new Dictionary<string, StringItem>(System.StringComparer.OrdinalIgnoreCase);

		protected StringItem(Effect effect)
		{
			TextEffect = effect;
		}

		public Effect TextEffect { get; set; }

		protected abstract string Text { get; }

		public string Value
		{
			get
			{
				string text = TextEffect == Effect.ForcedUpper ? Text.ToUpper() : Text;
				return placeholder.Replace(text, match =>
				{
					StringItem parameter;
					return parameters.TryGetValue(match.Groups[1].Value, out parameter) ? parameter.Value : match.Value;
				});
			}
		}

		public void SetParameter(string name, StringItem value)
		{
			parameters[name] = value;
		}

		public static explicit operator string(StringItem item)
		{
			return item.Value;
		}
	}
}
