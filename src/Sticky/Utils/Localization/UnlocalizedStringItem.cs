/*
 * A literal text that is shown as it is, apart from its effect and placeholders.
 */
namespace Sticky.Utils.Localization
{
	public class UnlocalizedStringItem : StringItem
	{
		public string text;

		public UnlocalizedStringItem(string text, Effect effect = Effect.NoEffect) : base(effect)
		{
			this.text = text;
		}

		protected override string Text
		{
			get { return text ?? string.Empty; }
		}
	}
}
