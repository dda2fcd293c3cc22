// Stand-in for Unity's TextGenerator and text layout enums: no glyphs are laid out, best fit picks the largest allowed size.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public enum HorizontalWrapMode
    {
        Wrap,
        Overflow
    }

    public enum VerticalWrapMode
    {
        Truncate,
        Overflow
    }

    public class TextGenerator
    {
        public int fontSizeUsedForBestFit { get; internal set; }

        // Nothing is cached between generations, so there is nothing to throw away.
        public void Invalidate()
        {
        }
    }
}
