/*
 * Holds the shared FLOW_CLASSIFICATION string constant for the flow namespace.
 */
namespace Sticky.Utils.Flow
{
	public static class Constants
	{
		public const string FLOW_CLASSIFICATION = "FLOW";
	}
}
