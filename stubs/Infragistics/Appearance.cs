// Stand-in for the Infragistics.Win appearance types that the project's designer code sets.
// Written from the project's calls only; the explorer bar stand-in draws with BackColor and
// ForeColor.
using System.Drawing;

namespace Infragistics.Win
{
    public enum DefaultableBoolean
    {
        Default,
        True,
        False
    }

    public enum GradientStyle
    {
        Default,
        None
    }

    public enum BackHatchStyle
    {
        Default,
        None
    }

    public enum UIElementBorderStyle
    {
        Default,
        None,
        Solid
    }

    public class FontData
    {
        public string BoldAsString { get; set; }
    }

    public class Appearance
    {
        private readonly FontData _fontData = new FontData();

        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public Color ForeColor { get; set; }
        public Color BorderColor { get; set; }
        public GradientStyle BackGradientStyle { get; set; }
        public BackHatchStyle BackHatchStyle { get; set; }
        public FontData FontData { get { return _fontData; } }
    }
}
