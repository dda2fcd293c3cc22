/*
 * Lets an object be handed the event dispatcher it communicates through.
 */
namespace Sticky.Utils
{
	public interface ICommunicant
	{
		void RegisterCommunicationChannel (IEventDispatcher communicationChannel);
	}
}
