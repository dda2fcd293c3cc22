/*
 * Marks a class whose objects are sent as events through an event dispatcher or GlobalEvents.
 */
namespace Sticky.Utils
{
	public interface IEvent
	{
	}
}
