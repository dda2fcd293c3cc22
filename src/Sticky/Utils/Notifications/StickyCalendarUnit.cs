/*
 * How often a local notification comes again: None fires it once.
 */
namespace Sticky.Utils.Notifications
{
	public enum StickyCalendarUnit
	{
		None
	}
}
