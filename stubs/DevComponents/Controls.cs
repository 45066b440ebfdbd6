// Stand-in for the DevComponents DotNetBar library, written for this project only.
// It is not the original library: each control derives from the closest Windows Forms control and
// adds just the members the project's code uses.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>Form whose TitleText (which may contain simple markup) is shown as the caption.</summary>
    public class Office2007Form : Form
    {
        private string titleText = string.Empty;

        public string TitleText
        {
            get { return titleText; }
            set
            {
                titleText = value ?? string.Empty;
                // The caption gets TitleText with its markup tags removed and only &lt; &gt;
                // &nbsp; &amp; decoded, so formatting is lost. DotNetBar's Office2007Form renders
                // the markup in its own styled title bar instead.
                Text = MarkupText.ToPlain(titleText);
            }
        }
    }

    public class ButtonX : Button
    {
        /// <summary>
        /// In this stub ColorTable, Style and ThemeAware are only stored and never change how the
        /// button is drawn, because it paints as a plain Windows Forms Button. DotNetBar's ButtonX
        /// paints itself according to its style and colour table.
        /// </summary>
        public eButtonColor ColorTable { get; set; }
        public eDotNetBarStyle Style { get; set; }
        public bool ThemeAware { get; set; }
    }

    public class LabelX : Label
    {
        private bool wordWrap;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();

        /// <summary>When false (the default) a fixed-size label draws its text on a single line.</summary>
        public bool WordWrap
        {
            get { return wordWrap; }
            set { wordWrap = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (wordWrap || AutoSize || Image != null)
            {
                base.OnPaint(e);
                return;
            }
            TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | ToFlags(TextAlign);
            if (!UseMnemonic) flags |= TextFormatFlags.NoPrefix;
            else if (!ShowKeyboardCues) flags |= TextFormatFlags.HidePrefix;
            if (RightToLeft == RightToLeft.Yes) flags |= TextFormatFlags.RightToLeft;
            Color color = Enabled ? ForeColor : SystemColors.GrayText;
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, color, flags);
        }

        private static TextFormatFlags ToFlags(ContentAlignment align)
        {
            TextFormatFlags f;
            switch (align)
            {
                case ContentAlignment.TopCenter: case ContentAlignment.MiddleCenter: case ContentAlignment.BottomCenter:
                    f = TextFormatFlags.HorizontalCenter; break;
                case ContentAlignment.TopRight: case ContentAlignment.MiddleRight: case ContentAlignment.BottomRight:
                    f = TextFormatFlags.Right; break;
                default:
                    f = TextFormatFlags.Left; break;
            }
            switch (align)
            {
                case ContentAlignment.MiddleLeft: case ContentAlignment.MiddleCenter: case ContentAlignment.MiddleRight:
                    f |= TextFormatFlags.VerticalCenter; break;
                case ContentAlignment.BottomLeft: case ContentAlignment.BottomCenter: case ContentAlignment.BottomRight:
                    f |= TextFormatFlags.Bottom; break;
            }
            return f;
        }
    }

    /// <summary>MessageBox.Show with the overloads the code calls; everything is forwarded.</summary>
    public static class MessageBoxEx
    {
        /// <summary>
        /// Every overload shows the standard Windows Forms message box. DotNetBar's MessageBoxEx
        /// shows its own styled dialog instead.
        /// </summary>
        public static DialogResult Show(string text)
            => MessageBox.Show(text);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
            => MessageBox.Show(text, caption, buttons, icon);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
            => MessageBox.Show(text, caption, buttons, icon, defaultButton);
    }

    /// <summary>Panel that draws an optional single-line border and its Text.</summary>
    public class PanelEx : Panel
    {
        public PanelEx()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }

        /// <summary>
        /// In this stub CanvasColor and ColorSchemeStyle are only stored, and so are the colours,
        /// border colour and gradient of Style. Only Style.Alignment and whether Style.Border is
        /// None take effect, and any other border kind is drawn as one solid ControlDark line.
        /// DotNetBar's PanelEx paints the panel with these colours and border kinds.
        /// </summary>
        public Color CanvasColor { get; set; } = SystemColors.Control;
        public eDotNetBarStyle ColorSchemeStyle { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemStyle Style { get; } = new ItemStyle();

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle r = ClientRectangle;
            if (Style.Border != eBorderType.None && r.Width > 0 && r.Height > 0)
                ControlPaint.DrawBorder(e.Graphics, r, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            if (!string.IsNullOrEmpty(Text))
            {
                TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis;
                if (Style.Alignment == StringAlignment.Center) flags |= TextFormatFlags.HorizontalCenter;
                else if (Style.Alignment == StringAlignment.Far) flags |= TextFormatFlags.Right;
                r.Inflate(-2, -2);
                TextRenderer.DrawText(e.Graphics, Text, Font, r, Enabled ? ForeColor : SystemColors.GrayText, flags);
            }
        }
    }

    /// <summary>PanelEx with a title band of TitleHeight pixels above its client area.</summary>
    public class ExpandablePanel : PanelEx
    {
        private readonly NonClientFrame frame;
        private string titleText = string.Empty;
        private int titleHeight = 26;

        public ExpandablePanel()
        {
            frame = new NonClientFrame(this, () => new Padding(0, titleHeight, 0, 0), PaintTitle);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemStyle TitleStyle { get; } = new ItemStyle();

        /// <summary>
        /// ExpandButtonVisible is only stored. This stub draws no expand button, and the panel
        /// cannot be collapsed or expanded, unlike DotNetBar's ExpandablePanel, whose title bar has
        /// a button that collapses it.
        /// </summary>
        public bool ExpandButtonVisible { get; set; } = true;

        /// <summary>Title text; simple markup such as &lt;b&gt; or &lt;font&gt; is shown as plain text.</summary>
        public string TitleText
        {
            get { return titleText; }
            set { titleText = value ?? string.Empty; frame?.Invalidate(); }
        }

        public int TitleHeight
        {
            get { return titleHeight; }
            set { titleHeight = Math.Max(0, value); frame?.Recalculate(); }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            frame?.AfterMessage(ref m);
        }

        private void PaintTitle(Graphics g, Rectangle window, Rectangle client)
        {
            if (titleHeight <= 0) return;
            Rectangle band = new Rectangle(0, 0, window.Width, titleHeight);
            using (var brush = new System.Drawing.Drawing2D.LinearGradientBrush(band, SystemColors.GradientInactiveCaption, SystemColors.Control, 90f))
                g.FillRectangle(brush, band);
            using (var pen = new Pen(SystemColors.ControlDark))
                g.DrawRectangle(pen, 0, 0, window.Width - 1, titleHeight - 1);
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;
            if (TitleStyle.Alignment == StringAlignment.Center) flags |= TextFormatFlags.HorizontalCenter;
            else if (TitleStyle.Alignment == StringAlignment.Far) flags |= TextFormatFlags.Right;
            Rectangle textRect = Rectangle.Inflate(band, -4, 0);
            TextRenderer.DrawText(g, MarkupText.ToPlain(titleText), Font, textRect, SystemColors.ControlText, flags);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            frame?.Invalidate();
        }
    }

    /// <summary>Tab strip control; Tabs mirrors the TabPages of the underlying TabControl.</summary>
    public class TabControl : System.Windows.Forms.TabControl
    {
        public TabControl()
        {
            Tabs = new TabItemCollection(this);
        }

        public TabItemCollection Tabs { get; }
    }

    public class TabItem : Component
    {
        internal TabPage Page { get; } = new TabPage();
        public string Name { get { return Page.Name; } set { Page.Name = value; } }
        public string Text { get { return Page.Text; } set { Page.Text = value; } }
        public object Tag { get; set; }
    }

    public class TabItemCollection : Collection<TabItem>
    {
        private readonly TabControl owner;
        internal TabItemCollection(TabControl owner) { this.owner = owner; }

        protected override void InsertItem(int index, TabItem item)
        {
            base.InsertItem(index, item);
            owner.TabPages.Insert(index, item.Page);
        }

        protected override void RemoveItem(int index)
        {
            owner.TabPages.Remove(this[index].Page);
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, TabItem item)
        {
            owner.TabPages.Remove(this[index].Page);
            base.SetItem(index, item);
            owner.TabPages.Insert(index, item.Page);
        }

        protected override void ClearItems()
        {
            foreach (TabItem t in this) owner.TabPages.Remove(t.Page);
            base.ClearItems();
        }
    }

    /// <summary>Side bar container; only its list of panels is modelled.</summary>
    public class SideBar : Panel
    {
        public Collection<SideBarPanelItem> Panels { get; } = new Collection<SideBarPanelItem>();
    }

    /// <summary>
    /// Draws a caption band and border outside the client area of a control (non-client area),
    /// so that child control locations stay relative to the area below the caption.
    /// </summary>
    internal sealed class NonClientFrame
    {
        private const int WM_NCCALCSIZE = 0x0083;
        private const int WM_NCPAINT = 0x0085;
        private const uint SWP_NOSIZE = 0x1, SWP_NOMOVE = 0x2, SWP_NOZORDER = 0x4, SWP_NOACTIVATE = 0x10, SWP_FRAMECHANGED = 0x20;
        private const uint RDW_INVALIDATE = 0x1, RDW_FRAME = 0x400;

        // The frame uses Win32 window messages; elsewhere (e.g. Mono on Linux) the control stays a plain panel.
        private static readonly bool IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

        private readonly Control owner;
        private readonly Func<Padding> insets;
        private readonly Action<Graphics, Rectangle, Rectangle> paint;

        public NonClientFrame(Control owner, Func<Padding> insets, Action<Graphics, Rectangle, Rectangle> paint)
        {
            this.owner = owner;
            this.insets = insets;
            this.paint = paint;
            owner.HandleCreated += (s, e) => Recalculate();
            owner.EnabledChanged += (s, e) => Invalidate();
            owner.TextChanged += (s, e) => Invalidate();
        }

        /// <summary>Called after the control's default handling of a message.</summary>
        public void AfterMessage(ref Message m)
        {
            if (!IsWindows) return;
            if (m.Msg == WM_NCCALCSIZE)
            {
                Padding p = insets();
                if (m.WParam != IntPtr.Zero)
                {
                    var prm = (NCCALCSIZE_PARAMS)Marshal.PtrToStructure(m.LParam, typeof(NCCALCSIZE_PARAMS));
                    prm.rgrc0 = Shrink(prm.rgrc0, p);
                    Marshal.StructureToPtr(prm, m.LParam, false);
                }
                else
                {
                    var r = (RECT)Marshal.PtrToStructure(m.LParam, typeof(RECT));
                    Marshal.StructureToPtr(Shrink(r, p), m.LParam, false);
                }
            }
            else if (m.Msg == WM_NCPAINT)
            {
                PaintFrame();
            }
        }

        /// <summary>Makes Windows recompute the client area (after the caption size changed).</summary>
        public void Recalculate()
        {
            if (IsWindows && owner.IsHandleCreated)
                SetWindowPos(owner.Handle, IntPtr.Zero, 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE | SWP_NOZORDER | SWP_NOACTIVATE | SWP_FRAMECHANGED);
        }

        /// <summary>Repaints the caption and border.</summary>
        public void Invalidate()
        {
            if (IsWindows && owner.IsHandleCreated)
                RedrawWindow(owner.Handle, IntPtr.Zero, IntPtr.Zero, RDW_FRAME | RDW_INVALIDATE);
        }

        private void PaintFrame()
        {
            Padding p = insets();
            if (p == Padding.Empty) return;
            IntPtr hdc = GetWindowDC(owner.Handle);
            if (hdc == IntPtr.Zero) return;
            try
            {
                using (Graphics g = Graphics.FromHdc(hdc))
                {
                    Rectangle window = new Rectangle(Point.Empty, owner.Size);
                    Rectangle client = new Rectangle(p.Left, p.Top, Math.Max(0, window.Width - p.Horizontal), Math.Max(0, window.Height - p.Vertical));
                    g.ExcludeClip(client);
                    Color back = owner.BackColor.A < 255 && owner.Parent != null ? owner.Parent.BackColor : owner.BackColor;
                    using (var brush = new SolidBrush(back))
                        g.FillRectangle(brush, window);
                    paint(g, window, client);
                }
            }
            finally
            {
                ReleaseDC(owner.Handle, hdc);
            }
        }

        private static RECT Shrink(RECT r, Padding p)
        {
            r.Left += p.Left;
            r.Top += p.Top;
            r.Right = Math.Max(r.Left, r.Right - p.Right);
            r.Bottom = Math.Max(r.Top, r.Bottom - p.Bottom);
            return r;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT { public int Left, Top, Right, Bottom; }

        [StructLayout(LayoutKind.Sequential)]
        private struct NCCALCSIZE_PARAMS { public RECT rgrc0, rgrc1, rgrc2; public IntPtr lppos; }

        [DllImport("user32.dll")] private static extern IntPtr GetWindowDC(IntPtr hWnd);
        [DllImport("user32.dll")] private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
        [DllImport("user32.dll")] private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);
        [DllImport("user32.dll")] private static extern bool RedrawWindow(IntPtr hWnd, IntPtr rect, IntPtr region, uint flags);
    }
}

namespace DevComponents.DotNetBar.Controls
{
    public class DataGridViewX : DataGridView
    {
        /// <summary>
        /// Both flags are only stored, and the grid paints exactly as a plain DataGridView. In
        /// DotNetBar's DataGridViewX they switch its enhanced selection painting and its select-all
        /// sign in the corner.
        /// </summary>
        public bool PaintEnhancedSelection { get; set; } = true;
        public bool SelectAllSignVisible { get; set; } = true;

        /// <summary>Mono's DataGridView leaves FirstDisplayedCell null until it is set, so the cell is taken from the first displayed scrolling row and column, as Windows Forms gives it.</summary>
        public new DataGridViewCell FirstDisplayedCell
        {
            get { return FirstDisplayedScrollingRowIndex < 0 || FirstDisplayedScrollingColumnIndex < 0 ? base.FirstDisplayedCell : this[FirstDisplayedScrollingColumnIndex, FirstDisplayedScrollingRowIndex]; }
            set { base.FirstDisplayedCell = value; }
        }
    }

    public class TextBoxX : TextBox
    {
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle Border { get; } = new ElementStyle();
    }

    /// <summary>ComboBox that draws its own items when an owner-draw mode is chosen.</summary>
    public class ComboBoxEx : ComboBox
    {
        public eDotNetBarStyle Style { get; set; }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                bool selected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
                Color color = !Enabled ? SystemColors.GrayText : selected ? SystemColors.HighlightText : ForeColor;
                TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font ?? Font, e.Bounds, color,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }

    public class CheckBoxX : CheckBox
    {
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public eDotNetBarStyle Style { get; set; }
    }

    public class ListViewEx : ListView
    {
    }

    /// <summary>Panel with a caption (its Text) and a border drawn around the client area.</summary>
    public class GroupPanel : Panel
    {
        private readonly NonClientFrame frame;
        private bool drawTitleBox = true;

        public GroupPanel()
        {
            frame = new NonClientFrame(this, GetInsets, PaintFrame);
        }

        /// <summary>
        /// In this stub CanvasColor, ColorSchemeStyle, IsShadowEnabled and the Style,
        /// StyleMouseDown and StyleMouseOver objects are only stored. The caption and border are
        /// always drawn in fixed system colours, with no shadow and no change on mouse over or
        /// mouse down. DotNetBar's GroupPanel draws itself from these styles.
        /// </summary>
        public Color CanvasColor { get; set; } = SystemColors.Control;
        public eDotNetBarStyle ColorSchemeStyle { get; set; }
        public bool IsShadowEnabled { get; set; }

        public bool DrawTitleBox
        {
            get { return drawTitleBox; }
            set { drawTitleBox = value; frame?.Invalidate(); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle Style { get; } = new ElementStyle();
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle StyleMouseDown { get; } = new ElementStyle();
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle StyleMouseOver { get; } = new ElementStyle();

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
        public override string Text
        {
            get { return base.Text; }
            set
            {
                bool hadTitle = !string.IsNullOrEmpty(base.Text);
                base.Text = value;
                if (hadTitle != !string.IsNullOrEmpty(value)) frame?.Recalculate();
                else frame?.Invalidate();
            }
        }

        private int TitleHeight => string.IsNullOrEmpty(Text) ? 1 : TextRenderer.MeasureText("Ag", Font).Height + 4;

        private Padding GetInsets() => new Padding(1, TitleHeight, 1, 1);

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            frame?.AfterMessage(ref m);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            frame?.Recalculate();
        }

        private void PaintFrame(Graphics g, Rectangle window, Rectangle client)
        {
            int title = TitleHeight;
            if (drawTitleBox && title > 1)
            {
                using (var brush = new SolidBrush(SystemColors.GradientInactiveCaption))
                    g.FillRectangle(brush, 0, 0, window.Width, title);
            }
            using (var pen = new Pen(SystemColors.ControlDark))
                g.DrawRectangle(pen, 0, 0, window.Width - 1, window.Height - 1);
            if (title > 1)
            {
                Rectangle textRect = new Rectangle(4, 0, Math.Max(0, window.Width - 8), title);
                TextRenderer.DrawText(g, Text, Font, textRect, Enabled ? ForeColor : SystemColors.GrayText,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
            }
        }
    }
}

namespace DevComponents.Editors
{
    using DevComponents.DotNetBar;

    /// <summary>Settings of an input control's extra button.</summary>
    public class InputButtonSettings
    {
        public bool Visible { get; set; }
        public eShortcut Shortcut { get; set; }
    }

    /// <summary>
    /// Integer up/down box. Value is an int; the text may also be empty (IsEmpty), for example after
    /// Text is set to null or the user clears it.
    /// </summary>
    public class IntegerInput : NumericUpDown
    {
        private bool showUpDown;

        public IntegerInput()
        {
            Minimum = int.MinValue;
            Maximum = int.MaxValue;
            Value = 0;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public InputButtonSettings ButtonFreeText { get; } = new InputButtonSettings();

        public bool FocusHighlightEnabled { get; set; }

        public new int Value
        {
            get { return (int)base.Value; }
            set
            {
                decimal v = Math.Max(Minimum, Math.Min(Maximum, value));
                bool refreshText = IsEmpty && v == base.Value;
                base.Value = v;
                if (refreshText) UpdateEditText();
            }
        }

        public int MinValue
        {
            get { return (int)Minimum; }
            set { Minimum = value; }
        }

        public int MaxValue
        {
            get { return (int)Maximum; }
            set { Maximum = value; }
        }

        /// <summary>True when the text box holds no text.</summary>
        [Browsable(false)]
        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(base.Text); }
            set
            {
                if (value) base.Text = string.Empty;
                else if (IsEmpty) UpdateEditText();
            }
        }

        /// <summary>Shows or hides the up/down buttons.</summary>
        public bool ShowUpDown
        {
            get { return showUpDown; }
            set { showUpDown = value; PerformLayout(); Invalidate(); }
        }

        /// <summary>The text shows the new value before ValueChanged handlers read it.</summary>
        protected override void OnValueChanged(EventArgs e)
        {
            if (!IsEmpty)
                UpdateEditText();
            base.OnValueChanged(e);
        }

        protected override void ValidateEditText()
        {
            // An empty box stays empty instead of being refilled with the last value.
            if (IsEmpty)
            {
                UserEdit = false;
                return;
            }
            base.ValidateEditText();
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            Control edit = Controls.OfType<TextBox>().FirstOrDefault();
            Control buttons = Controls.Cast<Control>().FirstOrDefault(c => !(c is TextBox));
            if (buttons == null) return;
            buttons.Visible = showUpDown;
            if (!showUpDown && edit != null)
                edit.Width = Math.Max(0, ClientSize.Width - edit.Left);
        }
    }
}
