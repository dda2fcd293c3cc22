/*
 * Raised on GlobalEvents when a StickyButton is clicked, naming the button.
 */
namespace Sticky.Utils
{
	public class ButtonPressedEvent : IEvent
	{
		public readonly StickyButton button;

		public ButtonPressedEvent(StickyButton button)
		{
			this.button = button;
		}
	}
}
