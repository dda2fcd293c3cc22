/*
 * A text looked up by sheet and key in the current language each time it is read; a key that the
 * sheet lacks shows as the key itself.
 */
using Sticky.Utils.Services;

namespace Sticky.Utils.Localization
{
	public class LocalizedStringItem : StringItem
	{
		private readonly string sheet;
		private readonly string key;

		public LocalizedStringItem(string sheet, string key, Effect effect = Effect.NoEffect) : base(effect)
		{
			this.sheet = sheet;
			this.key = key;
		}

		protected override string Text
		{
			get { return ServiceLocator.Instance.Get<LocalizationService>().GetString(sheet, key) ?? key; }
		}
	}
}
