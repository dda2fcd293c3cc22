/*
 * Debug logging with a tag and the object that logs. Sticky.Utils.Logging is imported for it too.
 */
namespace Sticky.Utils
{
	public static class Logger
	{
		public static void Log(string tag, object context, string message)
		{
			UnityEngine.Debug.Log(tag + " " + context + ": " + message);
		}
	}
}

namespace Sticky.Utils.Logging
{
}
