/*
 * The states of the device's network connection that a connectivity monitor reports.
 */
namespace MelriLor.Core.Platform
{
	public class NetworkState
	{
		public enum Status
		{
			NotReachable,
			ReachableViaWiFi,
			ReachableViaCarrier
		}
	}
}
