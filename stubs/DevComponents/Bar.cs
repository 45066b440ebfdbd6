// Stand-in for the DevComponents DotNetBar library, written for this project only.
// It is not the original library: Bar is a ToolStrip and every item wraps a real ToolStripItem.
// Item shortcuts (eShortcut) are caught with a message filter while the focus is inside the
// UserControl or Form that contains the bar, even when the bar itself is hidden.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>Tool bar. Items holds the DotNetBar-style items; they are shown as ToolStrip items.</summary>
    public class Bar : ToolStrip, ISupportInitialize
    {
        private readonly ShortcutFilter filter;
        private eGrabHandleStyle grabHandleStyle = eGrabHandleStyle.None;
        private int initCount;

        public Bar()
        {
            Items = new SubItemsCollection(this);
            GripStyle = ToolStripGripStyle.Hidden;
            filter = new ShortcutFilter(this);
            Application.AddMessageFilter(filter);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new SubItemsCollection Items { get; }

        /// <summary>
        /// In this stub the docking, auto-hide, customizing and tab-reordering flags, like DockSide
        /// below, are only stored and change nothing on screen, whereas in DotNetBar they decide
        /// where and how a user can dock, hide, customize and reorder the bar.
        /// </summary>
        public bool CanAutoHide { get; set; }
        public bool CanCustomize { get; set; }
        public bool CanDockBottom { get; set; }
        public bool CanDockLeft { get; set; }
        public bool CanDockRight { get; set; }
        public bool CanDockTab { get; set; }
        public bool CanDockTop { get; set; }
        public bool CanReorderTabs { get; set; }
        public eDockSide DockSide { get; set; }
        /// <summary>
        /// RoundCorners, Style and ItemSpacing are only stored here and have no effect on drawing
        /// or layout, unlike DotNetBar, where they change the bar's look and the gap between its
        /// items.
        /// </summary>
        public bool RoundCorners { get; set; } = true;
        public eDotNetBarStyle Style { get; set; }
        public int ItemSpacing { get; set; }

        public eGrabHandleStyle GrabHandleStyle
        {
            get { return grabHandleStyle; }
            set
            {
                grabHandleStyle = value;
                // Every value other than None gives the same ToolStrip grip here, whereas
                // DotNetBar draws a different grab handle for each eGrabHandleStyle value.
                GripStyle = value == eGrabHandleStyle.None ? ToolStripGripStyle.Hidden : ToolStripGripStyle.Visible;
            }
        }

        public int PaddingLeft { get { return Padding.Left; } set { Padding = new Padding(value, Padding.Top, Padding.Right, Padding.Bottom); } }
        public int PaddingTop { get { return Padding.Top; } set { Padding = new Padding(Padding.Left, value, Padding.Right, Padding.Bottom); } }
        public int PaddingRight { get { return Padding.Right; } set { Padding = new Padding(Padding.Left, Padding.Top, value, Padding.Bottom); } }
        public int PaddingBottom { get { return Padding.Bottom; } set { Padding = new Padding(Padding.Left, Padding.Top, Padding.Right, value); } }

        public void BeginInit() { initCount++; }

        public void EndInit()
        {
            if (initCount > 0 && --initCount == 0)
                RebuildStrip();
        }

        /// <summary>Puts the strip items of Items (with group separators) on the ToolStrip.</summary>
        internal void RebuildStrip()
        {
            if (initCount > 0 || IsDisposed) return;
            SuspendLayout();
            try
            {
                base.Items.Clear();
                bool first = true;
                foreach (BaseItem item in Items)
                {
                    foreach (ToolStripItem stripItem in item.GetStripItems())
                    {
                        if (!first && stripItem.Tag is BaseItem owner && owner.BeginGroup && stripItem == owner.StripItem)
                            base.Items.Add(owner.GroupSeparator);
                        base.Items.Add(stripItem);
                        first = false;
                    }
                }
            }
            finally
            {
                ResumeLayout(true);
            }
        }

        /// <summary>Clicks the first enabled item (searching sub items too) that has the key as shortcut.</summary>
        internal bool ProcessShortcut(Keys keyData, IntPtr targetWindow)
        {
            if (IsDisposed || !Enabled) return false;
            Control scope = GetShortcutScope();
            if (scope == null || !scope.ContainsFocus) return false;
            Control target = Control.FromChildHandle(targetWindow);
            if (target != null && IsTextEditingKey(target, keyData)) return false;

            eShortcut shortcut = (eShortcut)(int)keyData;
            BaseItem item = FindShortcutItem(Items, shortcut);
            if (item == null) return false;
            item.PerformShortcutClick();
            return true;
        }

        private static BaseItem FindShortcutItem(IEnumerable<BaseItem> items, eShortcut shortcut)
        {
            foreach (BaseItem item in items)
            {
                if (item.Enabled && item.Visible && item.Shortcuts.Contains(shortcut))
                    return item;
                BaseItem sub = FindShortcutItem(item.SubItems, shortcut);
                if (sub != null) return sub;
            }
            return null;
        }

        /// <summary>The nearest UserControl or Form around the bar; shortcuts work while it has the focus.</summary>
        private Control GetShortcutScope()
        {
            Control c = Parent;
            Control last = null;
            while (c != null)
            {
                if (c is UserControl || c is Form) return c;
                last = c;
                c = c.Parent;
            }
            return last;
        }

        /// <summary>Keys that a focused text editor needs itself (delete, clipboard, undo).</summary>
        private static bool IsTextEditingKey(Control target, Keys keyData)
        {
            bool editor = target is TextBoxBase || (target is ComboBox combo && combo.DropDownStyle != ComboBoxStyle.DropDownList);
            if (!editor) return false;
            switch (keyData)
            {
                case Keys.Delete:
                case Keys.Back:
                case Keys.Control | Keys.Delete:
                case Keys.Control | Keys.Back:
                case Keys.Shift | Keys.Delete:
                case Keys.Shift | Keys.Insert:
                case Keys.Control | Keys.Insert:
                case Keys.Control | Keys.A:
                case Keys.Control | Keys.C:
                case Keys.Control | Keys.V:
                case Keys.Control | Keys.X:
                case Keys.Control | Keys.Y:
                case Keys.Control | Keys.Z:
                    return true;
                default:
                    return false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Application.RemoveMessageFilter(filter);
            base.Dispose(disposing);
        }

        private sealed class ShortcutFilter : IMessageFilter
        {
            private const int WM_KEYDOWN = 0x0100;
            private const int WM_SYSKEYDOWN = 0x0104;
            private readonly Bar bar;

            public ShortcutFilter(Bar bar) { this.bar = bar; }

            public bool PreFilterMessage(ref Message m)
            {
                if (m.Msg != WM_KEYDOWN && m.Msg != WM_SYSKEYDOWN) return false;
                Keys keyData = (Keys)(int)(m.WParam.ToInt64() & 0xFFFF) | Control.ModifierKeys;
                return bar.ProcessShortcut(keyData, m.HWnd);
            }
        }
    }

    /// <summary>List of items of a Bar or sub items of an item; changes are shown on the bar.</summary>
    public class SubItemsCollection : Collection<BaseItem>
    {
        private readonly Bar bar;
        private readonly BaseItem parent;

        internal SubItemsCollection(Bar bar) { this.bar = bar; }
        internal SubItemsCollection(BaseItem parent) { this.parent = parent; }

        public void AddRange(BaseItem[] items)
        {
            foreach (BaseItem item in items)
                Add(item);
        }

        protected override void InsertItem(int index, BaseItem item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            base.InsertItem(index, item);
            item.ParentItem = parent;
            Changed();
        }

        protected override void SetItem(int index, BaseItem item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            this[index].ParentItem = null;
            base.SetItem(index, item);
            item.ParentItem = parent;
            Changed();
        }

        protected override void RemoveItem(int index)
        {
            BaseItem item = this[index];
            base.RemoveItem(index);
            item.ParentItem = null;
            item.StripItem.Owner?.Items.Remove(item.StripItem);
            Changed();
        }

        protected override void ClearItems()
        {
            foreach (BaseItem item in this)
            {
                item.ParentItem = null;
                item.StripItem.Owner?.Items.Remove(item.StripItem);
            }
            base.ClearItems();
            Changed();
        }

        private void Changed()
        {
            bar?.RebuildStrip();
            parent?.OnSubItemsChanged();
        }
    }

    /// <summary>Shortcut keys of an item.</summary>
    public class ShortcutsCollection : Collection<eShortcut>
    {
    }

    /// <summary>Base of all bar items. Each item is shown through a ToolStripItem (StripItem).</summary>
    [ToolboxItem(false), DesignTimeVisible(false)]
    public class BaseItem : Component
    {
        private string name = string.Empty;
        private bool beginGroup;
        private ToolStripSeparator groupSeparator;

        public BaseItem() : this(new ToolStripLabel())
        {
        }

        protected BaseItem(ToolStripItem stripItem)
        {
            StripItem = stripItem ?? throw new ArgumentNullException(nameof(stripItem));
            StripItem.Tag = this;
            StripItem.Click += (s, e) => OnStripItemClick();
            SubItems = new SubItemsCollection(this);
        }

        /// <summary>The ToolStripItem that shows this item.</summary>
        [Browsable(false)]
        public ToolStripItem StripItem { get; }

        /// <summary>The item whose SubItems contain this item, if any.</summary>
        [Browsable(false)]
        public BaseItem ParentItem { get; internal set; }

        public string Name
        {
            get { return name; }
            set { name = value ?? string.Empty; StripItem.Name = name; }
        }

        public virtual string Text
        {
            get { return StripItem.Text; }
            set { StripItem.Text = value; }
        }

        public object Tag { get; set; }

        public bool Enabled
        {
            get { return StripItem.Enabled; }
            set { StripItem.Enabled = value; }
        }

        public bool Visible
        {
            get { return StripItem.Available; }
            set { StripItem.Available = value; }
        }

        public string Tooltip
        {
            get { return StripItem.ToolTipText; }
            set { StripItem.ToolTipText = value; }
        }

        public string AccessibleDescription
        {
            get { return StripItem.AccessibleDescription; }
            set { StripItem.AccessibleDescription = value; }
        }

        /// <summary>When true a separator is shown before the item.</summary>
        public bool BeginGroup
        {
            get { return beginGroup; }
            set
            {
                if (beginGroup == value) return;
                beginGroup = value;
                FindBar()?.RebuildStrip();
            }
        }

        public bool Stretch { get; set; }
        public bool ShowSubItems { get; set; } = true;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SubItemsCollection SubItems { get; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ShortcutsCollection Shortcuts { get; } = new ShortcutsCollection();

        public event EventHandler Click;

        internal ToolStripSeparator GroupSeparator => groupSeparator ?? (groupSeparator = new ToolStripSeparator());

        /// <summary>The ToolStrip items that represent this item on a bar.</summary>
        internal virtual IEnumerable<ToolStripItem> GetStripItems()
        {
            yield return StripItem;
        }

        internal virtual void OnSubItemsChanged()
        {
        }

        /// <summary>Runs the item's click as if it had been clicked with the mouse.</summary>
        internal virtual void PerformShortcutClick()
        {
            StripItem.PerformClick();
        }

        protected virtual void OnStripItemClick()
        {
            OnClick(EventArgs.Empty);
        }

        protected virtual void OnClick(EventArgs e)
        {
            Click?.Invoke(this, e);
        }

        internal Bar FindBar()
        {
            BaseItem top = this;
            while (top.ParentItem != null) top = top.ParentItem;
            return top.StripItem.Owner as Bar ?? (top is ItemContainer ? FindOwnerOfChildren(top) : null);
        }

        private static Bar FindOwnerOfChildren(BaseItem container)
        {
            foreach (BaseItem child in container.SubItems)
                if (child.StripItem.Owner is Bar bar) return bar;
            return null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                StripItem.Dispose();
                groupSeparator?.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>Push button item; with AutoCheckOnClick it toggles Checked. Sub items open as a drop-down.</summary>
    public class ButtonItem : BaseItem
    {
        private Image image;
        private Icon icon;
        private Size imageFixedSize = Size.Empty;
        private ContextMenuStrip dropDown;

        public ButtonItem() : base(new ToolStripButton())
        {
        }

        private ToolStripButton Button => (ToolStripButton)StripItem;

        public bool Checked
        {
            get { return Button.Checked; }
            set { Button.Checked = value; }
        }

        public bool AutoCheckOnClick
        {
            get { return Button.CheckOnClick; }
            set { Button.CheckOnClick = value; }
        }

        public Image Image
        {
            get { return image; }
            set { image = value; UpdateImage(); }
        }

        public Icon Icon
        {
            get { return icon; }
            set { icon = value; UpdateImage(); }
        }

        /// <summary>When not empty the image is shown at this size.</summary>
        public Size ImageFixedSize
        {
            get { return imageFixedSize; }
            set { imageFixedSize = value; UpdateImage(); }
        }

        /// <summary>
        /// The shape is only kept in this stub, and the button is drawn as a plain ToolStripButton,
        /// unlike DotNetBar, which uses the shape to round the button's corners.
        /// </summary>
        public RoundRectangleShapeDescriptor Shape { get; set; }

        private void UpdateImage()
        {
            Image shown = image ?? icon?.ToBitmap();
            if (shown != null && !imageFixedSize.IsEmpty)
            {
                shown = new Bitmap(shown, imageFixedSize);
                Button.ImageScaling = ToolStripItemImageScaling.None;
            }
            else
            {
                Button.ImageScaling = ToolStripItemImageScaling.SizeToFit;
            }
            Button.Image = shown;
        }

        protected override void OnStripItemClick()
        {
            base.OnStripItemClick();
            if (ShowSubItems && SubItems.Count > 0 && Button.Owner != null)
            {
                if (dropDown == null) dropDown = new ContextMenuStrip();
                dropDown.Items.Clear();
                foreach (BaseItem sub in SubItems)
                    foreach (ToolStripItem stripItem in sub.GetStripItems())
                        dropDown.Items.Add(stripItem);
                Rectangle b = Button.Bounds;
                dropDown.Show(Button.Owner, new Point(b.Left, b.Bottom));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) dropDown?.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>Check box shown on a bar (a real CheckBox hosted in the ToolStrip).</summary>
    public class CheckBoxItem : BaseItem
    {
        public CheckBoxItem() : base(new ToolStripControlHost(new CheckBox { AutoSize = true, BackColor = Color.Transparent }))
        {
            CheckBox.CheckedChanged += (s, e) => CheckedChanged?.Invoke(this, EventArgs.Empty);
        }

        private CheckBox CheckBox => (CheckBox)((ToolStripControlHost)StripItem).Control;

        public bool Checked
        {
            get { return CheckBox.Checked; }
            set { CheckBox.Checked = value; }
        }

        public CheckState CheckState
        {
            get { return CheckBox.CheckState; }
            set { CheckBox.CheckState = value; }
        }

        public event EventHandler CheckedChanged;

        internal override void PerformShortcutClick()
        {
            CheckBox.Checked = !CheckBox.Checked;
            OnClick(EventArgs.Empty);
        }
    }

    /// <summary>Text label on a bar.</summary>
    public class LabelItem : BaseItem
    {
        public LabelItem() : base(new ToolStripLabel())
        {
        }
    }

    /// <summary>Groups sub items; on a bar its sub items are shown in its place.</summary>
    public class ItemContainer : BaseItem
    {
        public ItemContainer() : base(new ToolStripLabel())
        {
        }

        internal override IEnumerable<ToolStripItem> GetStripItems()
        {
            foreach (BaseItem item in SubItems)
                foreach (ToolStripItem stripItem in item.GetStripItems())
                    yield return stripItem;
        }

        internal override void OnSubItemsChanged()
        {
            FindBar()?.RebuildStrip();
        }
    }

    /// <summary>Item that holds a docked window; only its caption is modelled.</summary>
    public class DockContainerItem : BaseItem
    {
        public DockContainerItem() : base(new ToolStripLabel())
        {
        }
    }

    /// <summary>Panel of a SideBar; only its caption is modelled.</summary>
    public class SideBarPanelItem : BaseItem
    {
        public SideBarPanelItem() : base(new ToolStripLabel())
        {
        }
    }

    /// <summary>Text box on a bar, with a watermark shown while it is empty.</summary>
    public class TextBoxItem : BaseItem
    {
        public delegate void TextChangedEventHandler(object sender);

        public TextBoxItem() : base(new TextBoxHost())
        {
            Host.Item = this;
            TextBox.TextChanged += (s, e) => InputTextChanged?.Invoke(this);
            TextBox.KeyDown += (s, e) => KeyDown?.Invoke(this, e);
        }

        private TextBoxHost Host => (TextBoxHost)StripItem;

        /// <summary>The hosted text box.</summary>
        public TextBox TextBox => Host.TextBox;

        public override string Text
        {
            get { return TextBox.Text; }
            set { TextBox.Text = value; }
        }

        public int MaxLength
        {
            get { return TextBox.MaxLength; }
            set { TextBox.MaxLength = value; }
        }

        public string WatermarkText
        {
            get { return Host.TextBox.Watermark; }
            set { Host.TextBox.Watermark = value; }
        }

        public Color WatermarkColor
        {
            get { return Host.TextBox.WatermarkColor; }
            set { Host.TextBox.WatermarkColor = value; }
        }

        /// <summary>Raised whenever the text changes.</summary>
        public event TextChangedEventHandler InputTextChanged;

        public event KeyEventHandler KeyDown;

        public bool Focus() => TextBox.Focus();

        internal override void PerformShortcutClick()
        {
            TextBox.Focus();
            OnClick(EventArgs.Empty);
        }

        /// <summary>Hosts the text box; with Stretch it takes the width the other items leave free.</summary>
        private sealed class TextBoxHost : ToolStripControlHost
        {
            private const int FixedWidth = 100;
            private const int MinStretchWidth = 40;

            public TextBoxHost() : base(new WatermarkTextBox { BorderStyle = BorderStyle.FixedSingle, Width = FixedWidth })
            {
                AutoSize = true;
            }

            public TextBoxItem Item { get; set; }

            public WatermarkTextBox TextBox => (WatermarkTextBox)Control;

            public override Size GetPreferredSize(Size constrainingSize)
            {
                int height = base.GetPreferredSize(constrainingSize).Height;
                ToolStrip owner = Owner;
                if (Item == null || !Item.Stretch || owner == null || owner.Orientation != Orientation.Horizontal)
                    return new Size(FixedWidth, height);
                int used = 0;
                foreach (ToolStripItem other in owner.Items)
                {
                    if (other == this || !other.Available) continue;
                    used += (other.AutoSize ? other.GetPreferredSize(Size.Empty).Width : other.Width) + other.Margin.Horizontal;
                }
                int free = owner.DisplayRectangle.Width - used - Margin.Horizontal - 2;
                return new Size(Math.Max(MinStretchWidth, free), height);
            }
        }

        /// <summary>TextBox that paints a watermark text while it is empty and not focused.</summary>
        internal sealed class WatermarkTextBox : TextBox
        {
            private const int WM_PAINT = 0x000F;
            private string watermark = string.Empty;
            private Color watermarkColor = SystemColors.GrayText;

            public string Watermark
            {
                get { return watermark; }
                set { watermark = value ?? string.Empty; Invalidate(); }
            }

            public Color WatermarkColor
            {
                get { return watermarkColor; }
                set { watermarkColor = value; Invalidate(); }
            }

            protected override void WndProc(ref Message m)
            {
                base.WndProc(ref m);
                if (m.Msg == WM_PAINT && TextLength == 0 && watermark.Length > 0 && !Focused)
                {
                    using (Graphics g = CreateGraphics())
                    {
                        TextRenderer.DrawText(g, watermark, Font, ClientRectangle, watermarkColor, BackColor,
                            TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                    }
                }
            }

            protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
            protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }
            protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Invalidate(); }
        }
    }
}
