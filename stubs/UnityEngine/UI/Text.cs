// Stand-in for Unity's Text: holds the string and font settings; generating fills in only the best-fit size.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private string m_Text = "";
        private TextGenerator m_TextCache;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public int fontSize { get; set; } = 14;

        public bool resizeTextForBestFit { get; set; }

        public int resizeTextMinSize { get; set; } = 10;

        public int resizeTextMaxSize { get; set; } = 40;

        public TextAnchor alignment { get; set; }

        public HorizontalWrapMode horizontalOverflow { get; set; }

        public VerticalWrapMode verticalOverflow { get; set; }

        public bool supportRichText { get; set; } = true;

        public float pixelsPerUnit
        {
            get
            {
                Canvas canvas = GetComponentInParent<Canvas>();
                return canvas != null ? canvas.scaleFactor : 1;
            }
        }

        public TextGenerator cachedTextGenerator
        {
            get { return m_TextCache ?? (m_TextCache = new TextGenerator()); }
        }

        // Sizes are in pixels, as Unity's generator sees them; any text is taken to fit at the largest size.
        protected override void UpdateGeometry()
        {
            cachedTextGenerator.fontSizeUsedForBestFit = (int)((resizeTextForBestFit ? resizeTextMaxSize : fontSize) * pixelsPerUnit);
        }
    }
}
