/*
 * Starts and stops network monitoring for a named message receiver and reports the current network
 * status.
 */
namespace MelriLor.Core.Platform
{
	public interface INetworkConnectivity
	{
		void Start (string messageReceiverName);
		void Stop ();
		NetworkState.Status GetNetworkState ();
	}
}
