/*
 * The debug settings, as readers and writers store them: screens of groups of values.
 */
namespace MelriLor.Core.Settings
{
	public class DebugConfig
	{
		public class Screen
		{
		}

		public class Group
		{
		}

		public class Value
		{
		}
	}
}
