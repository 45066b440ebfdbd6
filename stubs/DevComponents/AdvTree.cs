// Stand-in for the DevComponents DotNetBar library, written for this project only.
// It is not the original library: AdvTree is a Windows Forms TreeView with owner-drawn cells laid out
// under a row of resizable column headers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using DevComponents.DotNetBar;

namespace DevComponents.AdvTree
{
    public delegate void AdvTreeNodeCancelEventHandler(object sender, AdvTreeNodeCancelEventArgs e);
    public delegate void TreeNodeMouseEventHandler(object sender, TreeNodeMouseEventArgs e);
    public delegate void AdvTreeCellEventHandler(object sender, AdvTreeCellEventArgs e);

    public class AdvTreeNodeCancelEventArgs : CancelEventArgs
    {
        public AdvTreeNodeCancelEventArgs(Node node) { Node = node; }
        public Node Node { get; }
    }

    public class TreeNodeMouseEventArgs : MouseEventArgs
    {
        public TreeNodeMouseEventArgs(Node node, MouseButtons button, int clicks, int x, int y)
            : base(button, clicks, x, y, 0)
        {
            Node = node;
        }
        public Node Node { get; }
    }

    public class AdvTreeCellEventArgs : EventArgs
    {
        public AdvTreeCellEventArgs(Cell cell) { Cell = cell; }
        public Cell Cell { get; }
    }

    /// <summary>Tree with columns. Each node shows its cells, cell i under column i.</summary>
    public class AdvTree : Control, ISupportInitialize
    {
        private const int MinColumnWidth = 8;
        private readonly InnerTreeView tree;
        private readonly HeaderBar header;
        private NodeConnector connector;
        private Cell selectedCell;
        private Node pendingNode;
        private int pendingColumn = -1;
        private bool gridRowLines;
        private Color gridLinesColor = SystemColors.ControlLight;
        private bool selectionPerCell;
        private bool fullRowSelect;

        public AdvTree()
        {
            Nodes = new NodeCollection(this);
            Columns = new ColumnHeaderCollection(this);
            tree = new InnerTreeView(this) { Dock = DockStyle.Fill, BorderStyle = BorderStyle.None };
            header = new HeaderBar(this) { Dock = DockStyle.Top, Visible = false };
            Controls.Add(tree);
            Controls.Add(header);
            BackColor = SystemColors.Window;

            tree.BeforeExpand += (s, e) => e.Cancel = OnTreeBeforeToggle(e.Node, true);
            tree.BeforeCollapse += (s, e) => e.Cancel = OnTreeBeforeToggle(e.Node, false);
            tree.AfterSelect += (s, e) => OnTreeAfterSelect(e.Node);
            tree.NodeMouseClick += (s, e) => OnTreeNodeMouseClick(e);
            tree.NodeMouseDoubleClick += (s, e) =>
            {
                if (e.Node?.Tag is Node node)
                    OnNodeDoubleClick(new TreeNodeMouseEventArgs(node, e.Button, e.Clicks, e.X, e.Y + tree.Top));
            };
            tree.KeyDown += (s, e) => OnKeyDown(e);
            tree.KeyUp += (s, e) => OnKeyUp(e);
            tree.KeyPress += (s, e) => OnKeyPress(e);
            tree.MouseDown += (s, e) => OnMouseDown(ToOwner(e));
            tree.MouseUp += (s, e) => OnMouseUp(ToOwner(e));
            tree.MouseClick += (s, e) => OnMouseClick(ToOwner(e));
            tree.MouseDoubleClick += (s, e) => OnMouseDoubleClick(ToOwner(e));
            tree.DragEnter += (s, e) => OnDragEnter(e);
            tree.DragOver += (s, e) => OnDragOver(e);
            tree.DragDrop += (s, e) => OnDragDrop(e);
            tree.DragLeave += (s, e) => OnDragLeave(e);
            tree.Enter += (s, e) => tree.Invalidate();
            tree.Leave += (s, e) => tree.Invalidate();
        }

        #region Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public NodeCollection Nodes { get; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ColumnHeaderCollection Columns { get; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyleCollection Styles { get; } = new ElementStyleCollection();

        /// <summary>
        /// BackgroundStyle is only kept in this stub and is never read when painting. DevComponents
        /// AdvTree, by contrast, draws the control's background from it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();

        /// <summary>Style of node text; its TextColor (when set) is used for the cell text.</summary>
        public ElementStyle NodeStyle { get; set; }

        public NodeConnector NodesConnector
        {
            get { return connector; }
            set
            {
                if (connector != null) connector.Changed -= OnConnectorChanged;
                connector = value;
                if (connector != null) connector.Changed += OnConnectorChanged;
                OnConnectorChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>Separator used by Node.FullPath.</summary>
        public string PathSeparator
        {
            get { return tree.PathSeparator; }
            set { tree.PathSeparator = value; }
        }

        public bool HideSelection
        {
            get { return tree.HideSelection; }
            set { tree.HideSelection = value; tree.Invalidate(); }
        }

        /// <summary>When true a mouse click selects the cell under the pointer, otherwise the node.</summary>
        public bool SelectionPerCell
        {
            get { return selectionPerCell; }
            set { selectionPerCell = value; tree.Invalidate(); }
        }

        /// <summary>When true the selection highlight covers every cell of the row.</summary>
        public bool FullRowSelect
        {
            get { return fullRowSelect; }
            set { fullRowSelect = value; tree.Invalidate(); }
        }

        public bool GridRowLines
        {
            get { return gridRowLines; }
            set { gridRowLines = value; tree.Invalidate(); }
        }

        public Color GridLinesColor
        {
            get { return gridLinesColor; }
            set { gridLinesColor = value; tree.Invalidate(); }
        }

        /// <summary>When false a double click on a node does not expand or collapse it.</summary>
        public bool DoubleClickTogglesNode { get; set; } = true;

        /// <summary>Kept for compatibility; columns in this tree are not edited in place.</summary>
        public bool CellEdit { get; set; }
        /// <summary>
        /// DragDropEnabled and DragDropNodeCopyEnabled are only stored in this stub, which drags no
        /// nodes itself and only passes the inner tree's drag events on. DevComponents AdvTree
        /// moves nodes by drag and drop when DragDropEnabled is true.
        /// </summary>
        public bool DragDropEnabled { get; set; } = true;
        public bool DragDropNodeCopyEnabled { get; set; } = true;
        /// <summary>
        /// This stub stores the key and never checks it, whereas DotNetBar controls read their
        /// LicenseKey for licensing.
        /// </summary>
        public string LicenseKey { get; set; } = string.Empty;

        public override bool AllowDrop
        {
            get { return base.AllowDrop; }
            set { base.AllowDrop = value; tree.AllowDrop = value; }
        }

        [Browsable(false)]
        public Node SelectedNode
        {
            get { return tree.SelectedNode?.Tag as Node; }
            set { tree.SelectedNode = value?.TreeNode; }
        }

        #endregion

        #region Events

        public event AdvTreeNodeCancelEventHandler BeforeExpand;
        public event TreeNodeMouseEventHandler NodeDoubleClick;
        public event EventHandler ColumnResized;
        public event AdvTreeCellEventHandler CellSelected;

        protected virtual void OnBeforeExpand(AdvTreeNodeCancelEventArgs e) => BeforeExpand?.Invoke(this, e);
        protected virtual void OnNodeDoubleClick(TreeNodeMouseEventArgs e) => NodeDoubleClick?.Invoke(this, e);
        protected virtual void OnCellSelected(AdvTreeCellEventArgs e) => CellSelected?.Invoke(this, e);

        /// <summary>Raised after the user resized a column; the sender is the ColumnHeader.</summary>
        protected internal virtual void OnColumnResized(ColumnHeader column) => ColumnResized?.Invoke(column, EventArgs.Empty);

        #endregion

        #region Methods

        /// <summary>Returns the first node (depth first) whose Text equals the given text, or null.</summary>
        public Node FindNodeByText(string text)
        {
            return FindNodeByText(Nodes, text);
        }

        private static Node FindNodeByText(NodeCollection nodes, string text)
        {
            foreach (Node node in nodes)
            {
                if (node.Text == text) return node;
                Node found = FindNodeByText(node.Nodes, text);
                if (found != null) return found;
            }
            return null;
        }

        public void BeginUpdate() => tree.BeginUpdate();
        public void EndUpdate() => tree.EndUpdate();

        public void BeginInit() { }

        public void EndInit() => OnColumnsChanged();

        #endregion

        #region Internals

        internal InnerTreeView InnerTree => tree;

        internal void OnColumnsChanged()
        {
            header.Visible = Columns.Count > 0;
            header.Height = Font.Height + 6;
            header.Invalidate();
            tree.Invalidate();
        }

        internal void InvalidateNode(Node node)
        {
            tree.Invalidate();
        }

        internal void OnNodeRemoved(Node node)
        {
            if (selectedCell != null && selectedCell.Parent == node) selectedCell = null;
        }

        internal struct ColumnSpan
        {
            public int Index;
            public int Left;
            public int Right;
        }

        /// <summary>Visible columns from left to right; Index is the column (and cell) index.</summary>
        internal List<ColumnSpan> GetColumnLayout()
        {
            var spans = new List<ColumnSpan>();
            int x = 0;
            for (int i = 0; i < Columns.Count; i++)
            {
                ColumnHeader col = Columns[i];
                if (!col.Visible) continue;
                int w = Math.Max(0, col.Width.Absolute);
                spans.Add(new ColumnSpan { Index = i, Left = x, Right = x + w });
                x += w;
            }
            return spans;
        }

        private int ColumnAt(int x)
        {
            List<ColumnSpan> spans = GetColumnLayout();
            foreach (ColumnSpan s in spans)
                if (x >= s.Left && x < s.Right) return s.Index;
            return spans.Count > 0 && x < spans[0].Left ? spans[0].Index : -1;
        }

        private void OnConnectorChanged(object sender, EventArgs e)
        {
            if (connector != null && !connector.LineColor.IsEmpty)
                tree.LineColor = connector.LineColor;
        }

        private bool OnTreeBeforeToggle(TreeNode treeNode, bool expanding)
        {
            if (tree.InDoubleClick && !DoubleClickTogglesNode) return true;
            if (!expanding || !(treeNode?.Tag is Node node)) return false;
            var args = new AdvTreeNodeCancelEventArgs(node);
            OnBeforeExpand(args);
            return args.Cancel;
        }

        /// <summary>Called by the inner tree before it handles a mouse button press.</summary>
        internal void OnTreeMouseButtonDown(Point p, MouseButtons button)
        {
            TreeViewHitTestInfo hit = tree.HitTest(p);
            if (hit.Node == null) return;
            pendingNode = hit.Node.Tag as Node;
            pendingColumn = ColumnAt(p.X);
            bool onRow = hit.Location == TreeViewHitTestLocations.Label || hit.Location == TreeViewHitTestLocations.RightOfLabel
                || hit.Location == TreeViewHitTestLocations.Image;
            if (button == MouseButtons.Right || (onRow && hit.Location != TreeViewHitTestLocations.Label))
            {
                if (tree.SelectedNode != hit.Node) tree.SelectedNode = hit.Node;
            }
            if (onRow && tree.SelectedNode == hit.Node)
                SelectCell(pendingNode, pendingColumn);
        }

        private void OnTreeAfterSelect(TreeNode treeNode)
        {
            Node node = treeNode?.Tag as Node;
            int column;
            if (node != null && node == pendingNode)
                column = pendingColumn;
            else
                column = selectedCell?.Parent != null ? selectedCell.Parent.Cells.IndexOf(selectedCell) : 0;
            pendingNode = null;
            SelectCell(node, column);
            tree.Invalidate();
        }

        private void OnTreeNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            Node node = e.Node?.Tag as Node;
            if (node != null && tree.SelectedNode == e.Node)
                SelectCell(node, ColumnAt(e.X));
        }

        private void SelectCell(Node node, int column)
        {
            if (node == null)
            {
                selectedCell = null;
                return;
            }
            if (!selectionPerCell || column < 0 || column >= node.Cells.Count) column = 0;
            Cell cell = node.Cells.Count > 0 ? node.Cells[column] : null;
            if (cell == null || cell == selectedCell) return;
            selectedCell = cell;
            tree.Invalidate();
            OnCellSelected(new AdvTreeCellEventArgs(cell));
        }

        private MouseEventArgs ToOwner(MouseEventArgs e) => new MouseEventArgs(e.Button, e.Clicks, e.X + tree.Left, e.Y + tree.Top, e.Delta);

        /// <summary>Paints the cells of one node row (called from the inner tree's owner drawing).</summary>
        internal void PaintNode(Graphics g, Node node, Rectangle label)
        {
            Font font = tree.Font;
            bool focused = tree.Focused;
            bool showSelection = tree.SelectedNode == node.TreeNode && (focused || !tree.HideSelection);
            Color textColor = NodeStyle != null && !NodeStyle.TextColor.IsEmpty ? NodeStyle.TextColor : tree.ForeColor;
            List<ColumnSpan> spans = GetColumnLayout();

            if (spans.Count == 0)
            {
                Size size = TextRenderer.MeasureText(g, node.Text, font);
                Rectangle r = new Rectangle(label.X, label.Y, Math.Max(label.Width, size.Width + 4), label.Height);
                DrawCell(g, node.Text, r, showSelection, focused, textColor, font);
                return;
            }

            int selectedIndex = selectedCell != null && selectedCell.Parent == node ? node.Cells.IndexOf(selectedCell) : 0;
            foreach (ColumnSpan span in spans)
            {
                Rectangle r = span.Index == 0
                    ? Rectangle.FromLTRB(label.Left, label.Top, Math.Max(label.Left, span.Right), label.Bottom)
                    : Rectangle.FromLTRB(span.Left, label.Top, span.Right, label.Bottom);
                string text = span.Index < node.Cells.Count ? node.Cells[span.Index].Text : string.Empty;
                bool selected = showSelection && (fullRowSelect || !selectionPerCell || selectedIndex == span.Index);
                DrawCell(g, text, r, selected, focused, textColor, font);
                if (gridRowLines)
                {
                    using (var pen = new Pen(gridLinesColor))
                        g.DrawLine(pen, span.Right - 1, label.Top, span.Right - 1, label.Bottom - 1);
                }
            }
            if (gridRowLines)
            {
                using (var pen = new Pen(gridLinesColor))
                    g.DrawLine(pen, 0, label.Bottom - 1, spans[spans.Count - 1].Right - 1, label.Bottom - 1);
            }
        }

        private void DrawCell(Graphics g, string text, Rectangle r, bool selected, bool focused, Color textColor, Font font)
        {
            if (r.Width <= 0 || r.Height <= 0) return;
            Color back = selected ? (focused ? SystemColors.Highlight : SystemColors.Control) : tree.BackColor;
            Color fore = selected ? (focused ? SystemColors.HighlightText : SystemColors.ControlText) : textColor;
            using (var brush = new SolidBrush(back))
                g.FillRectangle(brush, r);
            Rectangle textRect = Rectangle.FromLTRB(r.Left + 2, r.Top, Math.Max(r.Left + 2, r.Right - 2), r.Bottom);
            TextRenderer.DrawText(g, text, font, textRect, fore,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            tree.BackColor = BackColor;
        }

        protected override void OnContextMenuStripChanged(EventArgs e)
        {
            base.OnContextMenuStripChanged(e);
            tree.ContextMenuStrip = ContextMenuStrip;
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            OnColumnsChanged();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            tree.Focus();
        }

        #endregion

        /// <summary>Row of column headers; dragging a header's right edge resizes the column.</summary>
        private sealed class HeaderBar : Control
        {
            private readonly AdvTree owner;
            private ColumnHeader resizing;
            private int resizeLeft;

            public HeaderBar(AdvTree owner)
            {
                this.owner = owner;
                SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
                SetStyle(ControlStyles.Selectable, false);
                BackColor = SystemColors.Control;
                Height = 20;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                Graphics g = e.Graphics;
                g.Clear(BackColor);
                bool themed = VisualStyleRenderer.IsSupported && VisualStyleRenderer.IsElementDefined(VisualStyleElement.Header.Item.Normal);
                foreach (ColumnSpan span in owner.GetColumnLayout())
                {
                    Rectangle r = new Rectangle(span.Left, 0, span.Right - span.Left, Height);
                    if (r.Width <= 0) continue;
                    if (themed)
                        new VisualStyleRenderer(VisualStyleElement.Header.Item.Normal).DrawBackground(g, r);
                    else
                        ControlPaint.DrawBorder3D(g, r, Border3DStyle.RaisedInner);
                    TextRenderer.DrawText(g, owner.Columns[span.Index].Text, Font, Rectangle.Inflate(r, -4, 0), ForeColor,
                        TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                }
            }

            private ColumnHeader DividerAt(int x, out int left)
            {
                left = 0;
                ColumnHeader hit = null;
                foreach (ColumnSpan span in owner.GetColumnLayout())
                {
                    if (Math.Abs(x - span.Right) <= 3)
                    {
                        hit = owner.Columns[span.Index];
                        left = span.Left;
                    }
                }
                return hit;
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                if (e.Button != MouseButtons.Left) return;
                resizing = DividerAt(e.X, out resizeLeft);
                if (resizing != null) Capture = true;
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);
                if (resizing != null)
                    resizing.Width.Absolute = Math.Max(MinColumnWidth, e.X - resizeLeft);
                else
                    Cursor = DividerAt(e.X, out _) != null ? Cursors.VSplit : Cursors.Default;
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                if (resizing == null) return;
                ColumnHeader column = resizing;
                resizing = null;
                Capture = false;
                owner.OnColumnResized(column);
            }
        }
    }

    /// <summary>The TreeView inside AdvTree; it shows the nodes and leaves the cell drawing to AdvTree.</summary>
    internal sealed class InnerTreeView : TreeView
    {
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONDBLCLK = 0x0203;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int TVS_NOHSCROLL = 0x8000;

        public InnerTreeView(AdvTree owner)
        {
            Owner = owner;
            DrawMode = TreeViewDrawMode.OwnerDrawText;
        }

        public AdvTree Owner { get; }

        public bool InDoubleClick { get; private set; }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Cells are laid out under fixed column headers, so the tree must not scroll sideways.
                if (Owner != null && Owner.Columns.Count > 0) cp.Style |= TVS_NOHSCROLL;
                return cp;
            }
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_RBUTTONDOWN)
            {
                int lp = unchecked((int)m.LParam.ToInt64());
                Point p = new Point((short)(lp & 0xFFFF), (short)((lp >> 16) & 0xFFFF));
                Owner.OnTreeMouseButtonDown(p, m.Msg == WM_LBUTTONDOWN ? MouseButtons.Left : MouseButtons.Right);
            }
            if (m.Msg == WM_LBUTTONDBLCLK)
            {
                InDoubleClick = true;
                try { base.WndProc(ref m); }
                finally { InDoubleClick = false; }
                return;
            }
            base.WndProc(ref m);
        }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            if (e.Bounds.Width <= 0 && e.Bounds.Height <= 0) return;
            if (e.Node?.Tag is Node node)
                Owner.PaintNode(e.Graphics, node, e.Bounds);
            else
                e.DrawDefault = true;
            base.OnDrawNode(e);
        }
    }

    /// <summary>A tree node with cells; cell 0 holds the node's own Text.</summary>
    public class Node
    {
        public Node() : this(string.Empty)
        {
        }

        public Node(string text)
        {
            TreeNode = new TreeNode(text ?? string.Empty) { Tag = this };
            Cells = new CellCollection(this);
            Nodes = new NodeCollection(this);
            Cells.Add(new Cell(text));
        }

        internal TreeNode TreeNode { get; }
        internal NodeCollection OwnerCollection { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CellCollection Cells { get; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public NodeCollection Nodes { get; }

        /// <summary>Parent node, or null for a top-level node.</summary>
        public Node Parent { get; internal set; }

        public string Name { get; set; } = string.Empty;

        public object Tag { get; set; }

        /// <summary>Text of the node, which is the text of its first cell.</summary>
        public string Text
        {
            get { return Cells.Count > 0 ? Cells[0].Text : string.Empty; }
            set
            {
                if (Cells.Count == 0) Cells.Add(new Cell(value));
                else Cells[0].Text = value;
            }
        }

        public bool HasChildNodes => Nodes.Count > 0;

        public bool Expanded
        {
            get { return TreeNode.IsExpanded; }
            set { if (value) Expand(); else Collapse(); }
        }

        public void Expand() => TreeNode.Expand();
        public void Collapse() => TreeNode.Collapse();

        /// <summary>The tree that shows this node, or null.</summary>
        public AdvTree TreeControl => (TreeNode.TreeView as InnerTreeView)?.Owner;

        /// <summary>Texts of the nodes from the top-level node down to this one, joined by the tree's PathSeparator.</summary>
        public string FullPath
        {
            get
            {
                string separator = TreeControl?.PathSeparator ?? "\\";
                var parts = new List<string>();
                for (Node n = this; n != null; n = n.Parent)
                    parts.Insert(0, n.Text);
                return string.Join(separator, parts);
            }
        }

        /// <summary>Removes the node from the collection that holds it.</summary>
        public void Remove() => OwnerCollection?.Remove(this);

        public override string ToString() => Text;

        internal void OnCellChanged(Cell cell)
        {
            if (Cells.Count > 0 && Cells[0] == cell && TreeNode.Text != cell.Text)
                TreeNode.Text = cell.Text;
            TreeControl?.InvalidateNode(this);
        }
    }

    /// <summary>One cell of a node; its Text is shown under the column with the same index.</summary>
    public class Cell
    {
        private string text;

        public Cell() : this(string.Empty)
        {
        }

        public Cell(string text)
        {
            this.text = text ?? string.Empty;
        }

        public string Text
        {
            get { return text; }
            set
            {
                text = value ?? string.Empty;
                Parent?.OnCellChanged(this);
            }
        }

        public string Name { get; set; } = string.Empty;
        public object Tag { get; set; }

        /// <summary>The node that owns this cell.</summary>
        public Node Parent { get; internal set; }

        public override string ToString() => text;
    }

    public class CellCollection : Collection<Cell>
    {
        private readonly Node owner;

        internal CellCollection(Node owner) { this.owner = owner; }

        public void AddRange(Cell[] cells)
        {
            foreach (Cell cell in cells) Add(cell);
        }

        protected override void InsertItem(int index, Cell item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            base.InsertItem(index, item);
            item.Parent = owner;
            owner.OnCellChanged(this[0]);
        }

        protected override void SetItem(int index, Cell item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            this[index].Parent = null;
            base.SetItem(index, item);
            item.Parent = owner;
            owner.OnCellChanged(this[0]);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
            if (Count > 0) owner.OnCellChanged(this[0]);
        }

        protected override void ClearItems()
        {
            foreach (Cell cell in this) cell.Parent = null;
            base.ClearItems();
        }
    }

    /// <summary>Child nodes of a node or the top-level nodes of a tree.</summary>
    public class NodeCollection : Collection<Node>
    {
        private readonly Node parentNode;
        private readonly AdvTree tree;

        internal NodeCollection(Node parentNode) { this.parentNode = parentNode; }
        internal NodeCollection(AdvTree tree) { this.tree = tree; }

        private TreeNodeCollection Target => parentNode != null ? parentNode.TreeNode.Nodes : tree.InnerTree.Nodes;

        public void AddRange(Node[] nodes)
        {
            foreach (Node node in nodes) Add(node);
        }

        protected override void InsertItem(int index, Node item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            if (item.OwnerCollection != null)
            {
                if (item.OwnerCollection == this && IndexOf(item) < index) index--;
                item.OwnerCollection.Remove(item);
            }
            base.InsertItem(index, item);
            item.OwnerCollection = this;
            item.Parent = parentNode;
            Target.Insert(index, item.TreeNode);
        }

        protected override void SetItem(int index, Node item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            Node node = this[index];
            base.RemoveItem(index);
            Detach(node);
            node.TreeNode.Remove();
        }

        protected override void ClearItems()
        {
            foreach (Node node in this) Detach(node);
            base.ClearItems();
            Target.Clear();
        }

        private void Detach(Node node)
        {
            node.TreeControl?.OnNodeRemoved(node);
            node.OwnerCollection = null;
            node.Parent = null;
        }
    }

    /// <summary>Column of an AdvTree.</summary>
    public class ColumnHeader
    {
        private string text = string.Empty;
        private bool visible = true;

        public ColumnHeader() : this(string.Empty)
        {
        }

        public ColumnHeader(string text)
        {
            this.text = text ?? string.Empty;
            Width = new ColumnWidth(this);
        }

        internal AdvTree Tree { get; set; }

        public string Name { get; set; } = string.Empty;
        public object Tag { get; set; }
        /// <summary>
        /// Editable is never read in this stub, where cells are not edited in place. In
        /// DevComponents AdvTree it decides whether the cells under this column can be edited when
        /// CellEdit is on.
        /// </summary>
        public bool Editable { get; set; } = true;

        public string Text
        {
            get { return text; }
            set { text = value ?? string.Empty; Changed(); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; Changed(); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ColumnWidth Width { get; }

        internal void Changed() => Tree?.OnColumnsChanged();
    }

    /// <summary>Width of a column in pixels (Absolute).</summary>
    public class ColumnWidth
    {
        private readonly ColumnHeader column;
        private int absolute = 100;

        internal ColumnWidth(ColumnHeader column) { this.column = column; }

        public int Absolute
        {
            get { return absolute; }
            set { absolute = Math.Max(0, value); column.Changed(); }
        }
    }

    public class ColumnHeaderCollection : Collection<ColumnHeader>
    {
        private readonly AdvTree tree;

        internal ColumnHeaderCollection(AdvTree tree) { this.tree = tree; }

        protected override void InsertItem(int index, ColumnHeader item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            base.InsertItem(index, item);
            item.Tree = tree;
            tree.OnColumnsChanged();
        }

        protected override void SetItem(int index, ColumnHeader item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            this[index].Tree = null;
            base.SetItem(index, item);
            item.Tree = tree;
            tree.OnColumnsChanged();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Tree = null;
            base.RemoveItem(index);
            tree.OnColumnsChanged();
        }

        protected override void ClearItems()
        {
            foreach (ColumnHeader c in this) c.Tree = null;
            base.ClearItems();
            tree.OnColumnsChanged();
        }
    }

    /// <summary>Lines that connect nodes; LineColor is used for the tree lines.</summary>
    public class NodeConnector
    {
        private Color lineColor = Color.Empty;

        public Color LineColor
        {
            get { return lineColor; }
            set { lineColor = value; Changed?.Invoke(this, EventArgs.Empty); }
        }

        internal event EventHandler Changed;
    }

    public class ElementStyleCollection : Collection<ElementStyle>
    {
    }
}
