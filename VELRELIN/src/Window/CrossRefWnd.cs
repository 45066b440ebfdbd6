using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Common.Multilang;
using Config.Core;
using Data.Core;
using VELRELIN.ICore.Data;
using VELRELIN.ICore.Interfaces;
using Document = Data.Core.Document;
using DocumentManager = Data.DocumentManager;

namespace TCE.Window
{
    /// <summary>
    /// Cross-reference window: shows where one device is used, ladder programs in the upper grid
    /// and screens in the lower one. The rows are the LDR_CROSSREFERENCE and WNV_CROSSREFERENCE
    /// tables of the active document (a CRefDocument) of CrossRefManager's document manager, which
    /// it has pointed at the device. TCEMain keeps one instance, so closing only hides it.
    /// </summary>
    public class CrossRefWnd : Form
    {
        #region variable declaration
        /// <summary>
        /// Names of the cross-reference tables, as CRefDocument registers them.
        /// </summary>
        private const string LDR_TABLE = "LDR_CROSSREFERENCE";
        private const string WNV_TABLE = "WNV_CROSSREFERENCE";

        /// <summary>
        /// Raised when the refresh button is pressed, so the host can write the cross references
        /// anew before the window reads them again for the current device.
        /// </summary>
        public event EventHandler<EventArgs> RefreshCRWMessage;

        /// <summary>
        /// CrossRefManager's document manager of CRefDocuments, given with each display.
        /// </summary>
        private DocumentManager docMgr;

        /// <summary>
        /// List given by SetUnAloocatedTagList, taken over by the next display. It stays null when
        /// the caller did not set one for that display.
        /// </summary>
        private List<IDevice> pendingTagList;
        private int pendingTagIndex;

        /// <summary>
        /// The unallocated or out-of-range list of the current display, stepped through instead
        /// of the document's addresses; null for an allocated device.
        /// </summary>
        private List<IDevice> unAllocatedTagList;
        private int unAllocatedTagIndex;

        /// <summary>
        /// An AB tag shows the uses of one XML node, which has no neighbours to step to.
        /// </summary>
        private bool showingABTag;

        /// <summary>
        /// Set while the columns are built, so that applying the stored widths does not write them
        /// back.
        /// </summary>
        private bool applyingSettings;
        #endregion variable declaration

        #region Controls
        private ToolStrip toolBar;
        private ToolStripButton btnPrevious;
        private ToolStripButton btnNext;
        private ToolStripButton btnRefresh;
        private ToolStripLabel lblDevice;
        private SplitContainer splitUses;
        private DataGridView gridLadder;
        private DataGridView gridScreen;
        #endregion Controls

        #region CTOR
        public CrossRefWnd()
        {
            InitializeComponent();
        }
        #endregion

        private void InitializeComponent()
        {
            this.toolBar = new ToolStrip();
            this.btnPrevious = new ToolStripButton();
            this.btnNext = new ToolStripButton();
            this.btnRefresh = new ToolStripButton();
            this.lblDevice = new ToolStripLabel();
            this.splitUses = new SplitContainer();
            this.gridLadder = CreateGrid();
            this.gridScreen = CreateGrid();

            this.btnPrevious.Text = "<";
            this.btnPrevious.Enabled = false;
            this.btnPrevious.Click += new EventHandler(this.btnPrevious_Click);
            this.btnNext.Text = ">";
            this.btnNext.Enabled = false;
            this.btnNext.Click += new EventHandler(this.btnNext_Click);
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.Click += new EventHandler(this.btnRefresh_Click);
            this.toolBar.GripStyle = ToolStripGripStyle.Hidden;
            this.toolBar.Items.AddRange(new ToolStripItem[] { this.btnPrevious, this.btnNext, new ToolStripSeparator(), this.btnRefresh, new ToolStripSeparator(), this.lblDevice });

            this.gridLadder.ColumnWidthChanged += new DataGridViewColumnEventHandler(this.grid_ColumnWidthChanged);
            this.gridScreen.ColumnWidthChanged += new DataGridViewColumnEventHandler(this.grid_ColumnWidthChanged);

            this.splitUses.Dock = DockStyle.Fill;
            this.splitUses.Orientation = Orientation.Horizontal;
            this.splitUses.Panel1.Controls.Add(this.gridLadder);
            this.splitUses.Panel2.Controls.Add(this.gridScreen);

            // The fill control is added first so that the docked tool bar keeps its own strip.
            this.Controls.Add(this.splitUses);
            this.Controls.Add(this.toolBar);
            this.ClientSize = new Size(640, 400);
            this.splitUses.SplitterDistance = 200;
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = ResourceManager.Instance.GetString("CROSS_REFERENCE_0");
        }

        private static DataGridView CreateGrid()
        {
            DataGridView grid = new DataGridView();
            grid.Dock = DockStyle.Fill;
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.AutoGenerateColumns = false;
            grid.RowHeadersVisible = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.BackgroundColor = SystemColors.Window;
            return grid;
        }

        #region Public methods
        /// <summary>
        /// Gives the unallocated or out-of-range list the next display steps through, with the
        /// position of the device shown. A null list leaves stepping to the document.
        /// </summary>
        public void SetUnAloocatedTagList(List<IDevice> deviceList, int index)
        {
            this.pendingTagList = deviceList;
            this.pendingTagIndex = index;
        }

        /// <summary>
        /// Shows a device with the uses in the active document's tables, after CrossRefManager
        /// has made the document fill them for it.
        /// </summary>
        internal void ShowDevice(DocumentManager crefDocMgr, Device device)
        {
            this.docMgr = crefDocMgr;
            // A list set for this display is taken over; without one, stepping goes back to the
            // document's addresses.
            this.unAllocatedTagList = this.pendingTagList;
            this.unAllocatedTagIndex = 0;
            if (this.unAllocatedTagList != null && this.pendingTagIndex >= 0 && this.pendingTagIndex < this.unAllocatedTagList.Count)
                this.unAllocatedTagIndex = this.pendingTagIndex;
            this.pendingTagList = null;
            this.showingABTag = false;

            this.BindTables(ActiveDocument);
            if (device == null)
                this.ShowDeviceCaption(string.Empty, string.Empty, string.Empty);
            else
                this.ShowDeviceCaption(device.AllocationNo, device.Tag, device.Comment);
            this.UpdateStepButtons();
        }

        /// <summary>
        /// Shows the uses of an AB tag, which the active document has read from the tag's XML
        /// node.
        /// </summary>
        internal void ShowABTag(DocumentManager crefDocMgr, string tagName)
        {
            this.docMgr = crefDocMgr;
            this.pendingTagList = null;
            this.unAllocatedTagList = null;
            this.showingABTag = true;

            this.BindTables(ActiveDocument);
            this.ShowDeviceCaption(string.Empty, tagName, string.Empty);
            this.UpdateStepButtons();
        }
        #endregion

        #region Private Accessor properties
        private Document ActiveDocument
        {
            get { return this.docMgr == null ? null : this.docMgr.ActiveDocument; }
        }
        #endregion

        #region Display
        /// <summary>
        /// Binds the grids to the document's tables. The columns are rebuilt only when the table
        /// changes (another program file); the stored widths and show flags are applied each time,
        /// since the FBD mode may have changed.
        /// </summary>
        private void BindTables(Document doc)
        {
            this.BindTable(this.gridLadder, doc == null ? null : doc.AssociatedDataTables(LDR_TABLE));
            this.BindTable(this.gridScreen, doc == null ? null : doc.AssociatedDataTables(WNV_TABLE));
        }

        private void BindTable(DataGridView grid, DataTable table)
        {
            this.applyingSettings = true;
            try
            {
                if (!object.ReferenceEquals(grid.DataSource, table))
                {
                    grid.DataSource = null;
                    grid.Columns.Clear();
                    if (table != null)
                    {
                        foreach (DataColumn column in table.Columns)
                        {
                            DataGridViewTextBoxColumn gridColumn = new DataGridViewTextBoxColumn();
                            gridColumn.DataPropertyName = column.ColumnName;
                            gridColumn.HeaderText = column.ColumnName;
                            gridColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
                            grid.Columns.Add(gridColumn);
                        }
                        grid.DataSource = table;
                    }
                }

                string tableName = grid == this.gridLadder ? LDR_TABLE : WNV_TABLE;
                foreach (DataGridViewColumn gridColumn in grid.Columns)
                {
                    int width;
                    bool visible;
                    // Columns the settings do not cover (program ID, point, object number,
                    // setting name) are the host's and stay hidden.
                    bool covered = GetColumnSetting(tableName, gridColumn.Index, out width, out visible);
                    if (covered)
                        gridColumn.Width = Math.Max(width, gridColumn.MinimumWidth);
                    gridColumn.Visible = covered && visible;
                }
            }
            finally
            {
                this.applyingSettings = false;
            }
        }

        private void ShowDeviceCaption(string allocationNo, string tag, string comment)
        {
            List<string> parts = new List<string>();
            if (!string.IsNullOrEmpty(allocationNo))
                parts.Add(string.Format("{0}: {1}", ResourceManager.Instance.GetString("ALLOCATION_NO_0"), allocationNo));
            if (!string.IsNullOrEmpty(tag))
                parts.Add(string.Format("{0}: {1}", ResourceManager.Instance.GetString("TAG_NAME_0"), tag));
            if (!string.IsNullOrEmpty(comment))
                parts.Add(string.Format("{0}: {1}", ResourceManager.Instance.GetString("COMMENT_0"), comment.Replace("\n", " ")));
            this.lblDevice.Text = string.Join("   ", parts.ToArray());
            // Mono does not lay the strip out again when a label's text changes.
            this.toolBar.PerformLayout();
        }

        private void UpdateStepButtons()
        {
            if (this.unAllocatedTagList != null)
            {
                this.btnPrevious.Enabled = this.unAllocatedTagIndex > 0;
                this.btnNext.Enabled = this.unAllocatedTagIndex < this.unAllocatedTagList.Count - 1;
                return;
            }
            bool canStep = !this.showingABTag && CanStepDocument(ActiveDocument);
            this.btnPrevious.Enabled = canStep;
            this.btnNext.Enabled = canStep;
        }

        /// <summary>
        /// The document can step only from an address it has parsed, which leaves its device
        /// property set; other kinds of document do not step at all.
        /// </summary>
        private static bool CanStepDocument(Document doc)
        {
            CRefDocument crefDoc = doc as CRefDocument;
            return crefDoc != null && crefDoc.ActiveDevProp != null;
        }
        #endregion

        #region Stepping
        private void StepDevice(StepOperand step)
        {
            Document doc = ActiveDocument;
            if (doc == null || this.showingABTag)
                return;

            Device device = null;
            if (this.unAllocatedTagList != null)
            {
                int index = this.unAllocatedTagIndex + (step == StepOperand.Increment ? 1 : -1);
                if (index < 0 || index >= this.unAllocatedTagList.Count)
                    return;
                device = this.unAllocatedTagList[index] as Device;
                if (device != null)
                    this.unAllocatedTagIndex = index;
            }
            else if (CanStepDocument(doc))
            {
                // The document moves its counters and hands back the device at the new address, a
                // new empty one when the address has no entry.
                device = doc.AdjustOperand(step);
            }
            if (device == null)
            {
                this.UpdateStepButtons();
                return;
            }

            doc.ActiveDevice = device;
            // Clears both tables and fills them with the uses of the device found under its key.
            doc.DisplayCRWInformation(device);
            this.ShowDeviceCaption(device.AllocationNo, device.Tag, device.Comment);
            this.UpdateStepButtons();
        }

        private void btnPrevious_Click(object sender, EventArgs e)
        {
            this.StepDevice(StepOperand.Decrement);
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            this.StepDevice(StepOperand.Increment);
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            if (this.RefreshCRWMessage != null)
                this.RefreshCRWMessage(this, e);

            // The handler may have written the xref file anew; the document reads its files again
            // and shows the uses of the device shown. An AB tag is left as the host shows it.
            Document doc = ActiveDocument;
            if (doc == null || this.showingABTag || doc.ActiveDevice == null)
                return;
            doc.Open(true);
            doc.DisplayCRWInformation(doc.ActiveDevice);
        }
        #endregion

        #region Column settings
        /// <summary>
        /// Width and show flag of a table column in ConfigManager's CRWDispSettting; false for the
        /// columns it has no setting for. The ordinals follow CRefDocument.CreateCRefTableSchema.
        /// Ladder listing columns show outside FBD mode and FBD columns only in it.
        /// </summary>
        private static bool GetColumnSetting(string tableName, int ordinal, out int width, out bool visible)
        {
            CRWDisplaySettings settings = Config.ConfigManager.Instance.CRWDispSettting;
            bool fbd = CrossRefManager.Instance.IsApplicationInFBDMode;
            width = 0;
            visible = true;
            if (tableName == WNV_TABLE)
            {
                switch (ordinal)
                {
                    case 0: width = settings.ScreenTypeWidth; visible = settings.ShowScreenTypeColumn; return true;
                    case 1: width = settings.ScreenNoWidth; visible = settings.ShowScreenNoColumn; return true;
                    case 3: width = settings.PartNameWidth; visible = settings.ShowPartNameCoulmn; return true;
                }
                return false;
            }
            switch (ordinal)
            {
                case 1: width = settings.ProgramNameWidth; visible = !fbd && settings.ShowProgramNameColumn; return true;
                case 2: width = settings.RungWidth; visible = !fbd && settings.ShowRungCoulmn; return true;
                case 3: width = settings.LineWidth; visible = !fbd && settings.ShowLineCoulmn; return true;
                case 4: width = settings.SymbolWidth; visible = !fbd && settings.ShowSymbolCoulmn; return true;
                case 5: width = settings.TagNameWidth; visible = !fbd && settings.ShowTagNameCoulmn; return true;
                case 6: width = settings.DataTypeWidth; visible = !fbd && settings.ShowDataTypeCoulmn; return true;
                case 7: width = settings.RepeatWidth; visible = !fbd && settings.ShowRepeatCoulmn; return true;
                case 8: width = settings.CommentWidth; visible = !fbd && settings.ShowCommentCoulmn; return true;
                case 10: width = settings.FbdProgramNameWidth; visible = fbd && settings.FbdShowProgramNameColumn; return true;
                case 11: width = settings.FbdBlockTypeWidth; visible = fbd && settings.FbdShowBlockTypeCoulmn; return true;
                case 12: width = settings.FbdDeviceAddressWidth; visible = fbd && settings.FbdShowDeviceAddrColumn; return true;
                case 13: width = settings.FbdParameterWidth; visible = fbd && settings.FbdShowParameterCoulmn; return true;
                case 14: width = settings.FbdDataTypeWidth; visible = fbd && settings.FbdShowDataTypeCoulmn; return true;
            }
            return false;
        }

        /// <summary>
        /// Puts a width the user gave a column back into CRWDispSettting, which WriteINIConfig
        /// saves in [CRWGRIDDETTINGS].
        /// </summary>
        private static void StoreColumnWidth(string tableName, int ordinal, int width)
        {
            CRWDisplaySettings settings = Config.ConfigManager.Instance.CRWDispSettting;
            if (tableName == WNV_TABLE)
            {
                switch (ordinal)
                {
                    case 0: settings.ScreenTypeWidth = width; break;
                    case 1: settings.ScreenNoWidth = width; break;
                    case 3: settings.PartNameWidth = width; break;
                }
                return;
            }
            switch (ordinal)
            {
                case 1: settings.ProgramNameWidth = width; break;
                case 2: settings.RungWidth = width; break;
                case 3: settings.LineWidth = width; break;
                case 4: settings.SymbolWidth = width; break;
                case 5: settings.TagNameWidth = width; break;
                case 6: settings.DataTypeWidth = width; break;
                case 7: settings.RepeatWidth = width; break;
                case 8: settings.CommentWidth = width; break;
                case 10: settings.FbdProgramNameWidth = width; break;
                case 11: settings.FbdBlockTypeWidth = width; break;
                case 12: settings.FbdDeviceAddressWidth = width; break;
                case 13: settings.FbdParameterWidth = width; break;
                case 14: settings.FbdDataTypeWidth = width; break;
            }
        }

        private void grid_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if (this.applyingSettings)
                return;
            StoreColumnWidth(sender == this.gridLadder ? LDR_TABLE : WNV_TABLE, e.Column.Index, e.Column.Width);
        }
        #endregion

        /// <summary>
        /// Closing by the user only hides the window, since TCEMain shows the same instance again.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
                return;
            }
            base.OnFormClosing(e);
        }
    }
}
