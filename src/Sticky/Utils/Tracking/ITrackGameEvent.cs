/*
 * Contract for an event tracker that can start and stop listening, and be destroyed.
 */
namespace Sticky.Utils.Tracking
{
	public interface ITrackGameEvent 
	{
		bool isListening { get; }
		void StartListening();
		void StopListening();

		void Destroy();
	}
}
