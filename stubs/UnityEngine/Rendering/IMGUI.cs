// Stand-in for Unity's immediate-mode GUI: holds its state and draws nothing; a button is pressed only when a host or
// test queues a press for its text (GUILayout.Press), which the next enabled button with that text takes.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle box { get; set; } = new GUIStyle();
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle label { get; set; } = new GUIStyle();
    }

    public static class GUI
    {
        private static GUISkin defaultSkin;

        public static GUISkin skin
        {
            get { return defaultSkin ??= ScriptableObject.CreateInstance<GUISkin>(); }
        }

        public static bool enabled { get; set; } = true;
        public static Color color { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;

        public static void Label(Rect position, string text)
        {
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static void BeginGroup(Rect position)
        {
        }

        public static void EndGroup()
        {
        }
    }

    public static class GUILayout
    {
        private static readonly GUILayoutOption option = new GUILayoutOption();
        private static readonly List<string> presses = new List<string>();

        public static void Press(string text)
        {
            presses.Add(text);
        }

        internal static void Reset()
        {
            presses.Clear();
        }

        private static bool Pressed(string text)
        {
            return GUI.enabled && presses.Remove(text);
        }

        /// <summary>
        /// Ignores the number and gives back one shared option, unlike Unity, whose option carries
        /// the value; Height, MinHeight and ExpandWidth do the same.
        /// </summary>
        public static GUILayoutOption Width(float width)
        {
            return option;
        }

        public static GUILayoutOption Height(float height)
        {
            return option;
        }

        public static GUILayoutOption MinHeight(float minHeight)
        {
            return option;
        }

        public static GUILayoutOption ExpandWidth(bool expand)
        {
            return option;
        }

        public static void Space(float pixels)
        {
        }

        public static void FlexibleSpace()
        {
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
        }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return Pressed(text);
        }

        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return Pressed(text);
        }

        /// <summary>
        /// True once for each queued press, unlike Unity's RepeatButton, which stays true on every
        /// frame the button is held.
        /// </summary>
        public static bool RepeatButton(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return Pressed(text);
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void BeginVertical(params GUILayoutOption[] options)
        {
        }

        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options)
        {
        }

        public static void EndVertical()
        {
        }

        public static void BeginArea(Rect screenRect, GUIStyle style)
        {
        }

        public static void EndArea()
        {
        }

        /// <summary>
        /// Gives back the position it was given, since no scrolling happens.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }
    }
}
