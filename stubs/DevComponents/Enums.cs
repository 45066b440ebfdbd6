// Stand-in for the DevComponents DotNetBar library, written for this project only.
// It is not the original library: it contains just the enumerations the project's code uses.
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>Keyboard shortcuts; each value is the matching System.Windows.Forms.Keys combination.</summary>
    public enum eShortcut
    {
        None = 0,
        Del = (int)Keys.Delete,
        CtrlDel = (int)(Keys.Control | Keys.Delete),
        CtrlC = (int)(Keys.Control | Keys.C),
        CtrlD = (int)(Keys.Control | Keys.D),
        CtrlE = (int)(Keys.Control | Keys.E),
        CtrlF = (int)(Keys.Control | Keys.F),
        CtrlI = (int)(Keys.Control | Keys.I),
        CtrlV = (int)(Keys.Control | Keys.V),
        CtrlX = (int)(Keys.Control | Keys.X),
        F2 = (int)Keys.F2
    }

    public enum eCornerType { Inherit, Square, Rounded, Diagonal }

    public enum eDotNetBarStyle { OfficeXP, Office2000, Office2003, VS2005, Office2007, Windows7, Metro, StyleManagerControlled }

    public enum eButtonColor { Blue, Magenta, Office2007WithBackground, Orange, OrangeWithBackground, BlueWithBackground, Flat }

    public enum eColorSchemePart
    {
        None, PanelBackground, PanelBackground2, PanelBorder, PanelText, ItemText,
        BarBackground, BarBackground2, ItemHotBackground, ItemPressedBackground, ItemCheckedBackground
    }

    public enum eStyleBorderType { None, Solid, Dash, Dot, DashDot, DashDotDot, Double, Etched, Raised }

    public enum eBorderType { None, SingleLine, DoubleLine, Sunken, Raised, Etched, Bump, RaisedInner }

    public enum eDockSide { None, Left, Right, Top, Bottom, Document }

    public enum eGrabHandleStyle { None, Office2003, Office2003SingleDot, ResizeHandle, Stripe, StripeFlat }

    public enum eStyleTextAlignment { Near, Center, Far }
}
