// Stand-in for Unity's Input: key, pointer and tilt state that a host or test sets; no device is read.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        A = 97,
        D = 100,
        S = 115,
        W = 119,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Mouse0 = 323
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly Dictionary<KeyCode, int> pressFrames = new Dictionary<KeyCode, int>();

        public static Vector3 acceleration { get; set; }
        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get; set; }

        public static void SetKey(KeyCode key, bool down)
        {
            if (!down)
            {
                held.Remove(key);
            }
            else if (held.Add(key))
            {
                pressFrames[key] = -1;
            }
        }

        internal static void Reset()
        {
            held.Clear();
            pressFrames.Clear();
            mousePosition = acceleration = Vector3.zero;
            touchCount = 0;
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            if (!pressFrames.TryGetValue(key, out int frame))
            {
                return false;
            }
            // A press counts for the frame of the first GetKeyDown query after SetKey, not, as in
            // Unity, for the frame in which the key went down.
            if (frame < 0)
            {
                pressFrames[key] = frame = Time.frameCount;
            }
            return frame == Time.frameCount;
        }
    }
}
