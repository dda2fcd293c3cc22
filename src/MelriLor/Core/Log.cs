/*
 * The library's log: debug lines and formatted errors go to the Unity console.
 */
namespace MelriLor.Core
{
    public static class Log
    {
        public static void Debug(string message)
        {
            UnityEngine.Debug.Log(message);
        }

        public static void Error(string format, params object[] args)
        {
            UnityEngine.Debug.LogError(string.Format(format, args));
        }
    }
}
