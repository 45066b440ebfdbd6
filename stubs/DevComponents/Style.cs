// Stand-in for the DevComponents DotNetBar library, written for this project only.
// It is not the original library: style objects here only hold the values the designer code sets.
using System.ComponentModel;
using System.Drawing;
using System.Text;

namespace DevComponents.DotNetBar
{
    /// <summary>Visual style values (colours, borders, corners) assigned by designer code.</summary>
    [ToolboxItem(false)]
    public class ElementStyle : Component
    {
        public string Name { get; set; } = "";
        public string Class { get; set; } = "";
        public eCornerType CornerType { get; set; } = eCornerType.Inherit;
        public int CornerDiameter { get; set; }
        public Color BackColor { get; set; } = Color.Empty;
        public Color BackColor2 { get; set; } = Color.Empty;
        public Color TextColor { get; set; } = Color.Empty;
        public eColorSchemePart BackColorSchemePart { get; set; }
        public eColorSchemePart BackColor2SchemePart { get; set; }
        public int BackColorGradientAngle { get; set; }
        public eColorSchemePart BorderColorSchemePart { get; set; }
        public eColorSchemePart TextColorSchemePart { get; set; }
        public eStyleBorderType BorderTop { get; set; }
        public eStyleBorderType BorderBottom { get; set; }
        public eStyleBorderType BorderLeft { get; set; }
        public eStyleBorderType BorderRight { get; set; }
        public int BorderTopWidth { get; set; }
        public int BorderBottomWidth { get; set; }
        public int BorderLeftWidth { get; set; }
        public int BorderRightWidth { get; set; }
        public eStyleTextAlignment TextLineAlignment { get; set; }
    }

    /// <summary>A colour that is either explicit or taken from a colour-scheme part.</summary>
    public class ColorEx
    {
        public Color Color { get; set; } = Color.Empty;
        public eColorSchemePart ColorSchemePart { get; set; }
    }

    /// <summary>Style of PanelEx / ExpandablePanel and of the ExpandablePanel title.</summary>
    public class ItemStyle
    {
        public StringAlignment Alignment { get; set; } = StringAlignment.Near;
        public ColorEx BackColor1 { get; } = new ColorEx();
        public ColorEx BackColor2 { get; } = new ColorEx();
        public ColorEx BorderColor { get; } = new ColorEx();
        public ColorEx ForeColor { get; } = new ColorEx();
        public eBorderType Border { get; set; }
        public int GradientAngle { get; set; }
    }

    /// <summary>Describes a rounded-rectangle button shape.</summary>
    public class RoundRectangleShapeDescriptor
    {
        public RoundRectangleShapeDescriptor() { }
        public RoundRectangleShapeDescriptor(int cornerSize)
        {
            TopLeft = TopRight = BottomLeft = BottomRight = cornerSize;
        }
        public int TopLeft { get; set; }
        public int TopRight { get; set; }
        public int BottomLeft { get; set; }
        public int BottomRight { get; set; }
    }

    /// <summary>Turns the small markup used in titles ("&lt;b&gt;", "&lt;font ...&gt;") into plain text.</summary>
    internal static class MarkupText
    {
        public static string ToPlain(string markup)
        {
            if (string.IsNullOrEmpty(markup) || markup.IndexOf('<') < 0)
                return markup ?? string.Empty;
            StringBuilder sb = new StringBuilder(markup.Length);
            bool inTag = false;
            foreach (char c in markup)
            {
                if (c == '<') inTag = true;
                else if (c == '>' && inTag) inTag = false;
                else if (!inTag) sb.Append(c);
            }
            return sb.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&nbsp;", " ").Replace("&amp;", "&").ToString();
        }
    }
}

namespace DevComponents.DotNetBar.Metro.Theming
{
    /// <summary>Placeholder so that "using DevComponents.DotNetBar.Metro.Theming" compiles; not used by the project.</summary>
    public static class MetroThemingInfo
    {
        public const string Description = "Metro theming is not provided by this stand-in.";
    }
}

namespace DevComponents.DotNetBar.Rendering
{
    /// <summary>Placeholder so that "using DevComponents.DotNetBar.Rendering" compiles; not used by the project.</summary>
    public static class RenderingInfo
    {
        public const string Description = "Custom renderers are not provided by this stand-in.";
    }
}
