namespace VELRELIN.Controls
{
    partial class TCEMain
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TCEMain));
            this.TCEGridView = new DevComponents.DotNetBar.Controls.DataGridViewX();
            this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
            this.ColImage = new System.Windows.Forms.DataGridViewImageColumn();
            this.ctxtGridMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuCut = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuFind = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuImport = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuExport = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuCrossReference = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuDeviceAddressformat = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAllenBradleyFormat = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuIDECPLCFormat = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuShowHideTag = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuShowHideDatatype = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuShowHideComment = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSeparatorOnTop = new System.Windows.Forms.ToolStripSeparator();
            this.mnuOnTop = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuShowHide = new System.Windows.Forms.ToolStripMenuItem();
            this.FindBar = new DevComponents.DotNetBar.Bar();
            this.FindClose = new DevComponents.DotNetBar.ButtonItem();
            this.FindLabel = new DevComponents.DotNetBar.LabelItem();
            this.FindBox = new DevComponents.DotNetBar.TextBoxItem();
            this.FindFilter = new DevComponents.DotNetBar.ButtonItem();
            this.FindPrev = new DevComponents.DotNetBar.ButtonItem();
            this.FindNext = new DevComponents.DotNetBar.ButtonItem();
            this.ToolBar = new DevComponents.DotNetBar.Bar();
            this.Cut = new DevComponents.DotNetBar.ButtonItem();
            this.Copy = new DevComponents.DotNetBar.ButtonItem();
            this.Paste = new DevComponents.DotNetBar.ButtonItem();
            this.Delete = new DevComponents.DotNetBar.ButtonItem();
            this.Import = new DevComponents.DotNetBar.ButtonItem();
            this.Export = new DevComponents.DotNetBar.ButtonItem();
            this.CrossRef = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem1 = new DevComponents.DotNetBar.ButtonItem();
            this.btnAddABTag = new DevComponents.DotNetBar.ButtonItem();
            this.btnEditABTag = new DevComponents.DotNetBar.ButtonItem();
            this.TCETreeView = new DevComponents.AdvTree.AdvTree();
            this.TagName = new DevComponents.AdvTree.ColumnHeader();
            this.DataType = new DevComponents.AdvTree.ColumnHeader();
            this.Used = new DevComponents.AdvTree.ColumnHeader();
            this.nodeConnector1 = new DevComponents.AdvTree.NodeConnector();
            this.elementStyle1 = new DevComponents.DotNetBar.ElementStyle();
            this.elementStyle2 = new DevComponents.DotNetBar.ElementStyle();
            this.elementStyle3 = new DevComponents.DotNetBar.ElementStyle();
            this.TCEMainTooltip = new System.Windows.Forms.ToolTip(this.components);
            this.Findpanel = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.FindBarCheckBox = new DevComponents.DotNetBar.Bar();
            this.chkAllocation = new DevComponents.DotNetBar.CheckBoxItem();
            this.chkTag = new DevComponents.DotNetBar.CheckBoxItem();
            this.chkCommnet = new DevComponents.DotNetBar.CheckBoxItem();
            this.chkHideTag = new DevComponents.DotNetBar.CheckBoxItem();
            this.imgGrid = new System.Windows.Forms.ImageList(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.TCEGridView)).BeginInit();
            this.ctxtGridMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.FindBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TCETreeView)).BeginInit();
            this.Findpanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.FindBarCheckBox)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // TCEGridView
            // 
            this.TCEGridView.AllowDrop = true;
            this.TCEGridView.AllowUserToAddRows = false;
            this.TCEGridView.AllowUserToDeleteRows = false;
            this.TCEGridView.AllowUserToResizeRows = false;
            this.TCEGridView.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.TCEGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.TCEGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.TCEGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColImage});
            this.TCEGridView.ContextMenuStrip = this.ctxtGridMenu;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(172)))), ((int)(((byte)(209)))), ((int)(((byte)(254)))));
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.TCEGridView.DefaultCellStyle = dataGridViewCellStyle4;
            this.TCEGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TCEGridView.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(215)))), ((int)(((byte)(229)))));
            this.TCEGridView.Location = new System.Drawing.Point(0, 0);
            this.TCEGridView.Name = "TCEGridView";
            this.TCEGridView.PaintEnhancedSelection = false;
            this.TCEGridView.RowHeadersVisible = false;
            this.TCEGridView.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.TCEGridView.SelectAllSignVisible = false;
            this.TCEGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.TCEGridView.Size = new System.Drawing.Size(354, 201);
            this.TCEGridView.StandardTab = true;
            this.TCEGridView.TabIndex = 0;
            // 
            // dataGridViewImageColumn1
            // 
            this.dataGridViewImageColumn1.DataPropertyName = "IMAGE";
            this.dataGridViewImageColumn1.HeaderText = "Bit";
            this.dataGridViewImageColumn1.Image = ((System.Drawing.Image)(resources.GetObject("dataGridViewImageColumn1.Image")));
            this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
            this.dataGridViewImageColumn1.Visible = false;
            this.dataGridViewImageColumn1.Width = 10;
            // 
            // ColImage
            // 
            this.ColImage.HeaderText = "";
            this.ColImage.Image = ((System.Drawing.Image)(resources.GetObject("ColImage.Image")));
            this.ColImage.Name = "ColImage";
            this.ColImage.Visible = false;
            this.ColImage.Width = 15;
            // 
            // ctxtGridMenu
            // 
            this.ctxtGridMenu.BackColor = System.Drawing.Color.AliceBlue;
            this.ctxtGridMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuCut,
            this.mnuCopy,
            this.mnuPaste,
            this.toolStripSeparator1,
            this.mnuDelete,
            this.toolStripSeparator4,
            this.mnuFind,
            this.toolStripSeparator3,
            this.mnuImport,
            this.mnuExport,
            this.toolStripSeparator2,
            this.mnuCrossReference,
            this.toolStripSeparator6,
            this.mnuDeviceAddressformat,
            this.toolStripSeparator5,
            this.mnuShowHideTag,
            this.mnuShowHideDatatype,
            this.mnuShowHideComment,
            this.mnuSeparatorOnTop,
            this.mnuOnTop});
            this.ctxtGridMenu.Name = "ctxtGridMenu";
            this.ctxtGridMenu.Size = new System.Drawing.Size(268, 332);
            this.ctxtGridMenu.Opening += new System.ComponentModel.CancelEventHandler(this.ctxtGridMenu_Opening);
            // 
            // mnuCut
            // 
            this.mnuCut.Image = ((System.Drawing.Image)(resources.GetObject("mnuCut.Image")));
            this.mnuCut.Name = "mnuCut";
            this.mnuCut.ShortcutKeyDisplayString = "Ctrl+X";
            this.mnuCut.Size = new System.Drawing.Size(267, 22);
            this.mnuCut.Tag = "TXT=CUT_0";
            this.mnuCut.Text = "Cut";
            this.mnuCut.Click += new System.EventHandler(this.mnuCut_Click);
            // 
            // mnuCopy
            // 
            this.mnuCopy.Image = ((System.Drawing.Image)(resources.GetObject("mnuCopy.Image")));
            this.mnuCopy.Name = "mnuCopy";
            this.mnuCopy.ShortcutKeyDisplayString = "Ctrl+C";
            this.mnuCopy.Size = new System.Drawing.Size(267, 22);
            this.mnuCopy.Tag = "TXT=COPY_0";
            this.mnuCopy.Text = "Copy";
            this.mnuCopy.Click += new System.EventHandler(this.mnuCopy_Click);
            // 
            // mnuPaste
            // 
            this.mnuPaste.Image = ((System.Drawing.Image)(resources.GetObject("mnuPaste.Image")));
            this.mnuPaste.Name = "mnuPaste";
            this.mnuPaste.ShortcutKeyDisplayString = "Ctrl+V";
            this.mnuPaste.Size = new System.Drawing.Size(267, 22);
            this.mnuPaste.Tag = "TXT=PASTE_0";
            this.mnuPaste.Text = "Paste";
            this.mnuPaste.Click += new System.EventHandler(this.mnuPaste_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(264, 6);
            // 
            // mnuDelete
            // 
            this.mnuDelete.Image = ((System.Drawing.Image)(resources.GetObject("mnuDelete.Image")));
            this.mnuDelete.Name = "mnuDelete";
            this.mnuDelete.ShortcutKeyDisplayString = "Ctrl+D";
            this.mnuDelete.Size = new System.Drawing.Size(267, 22);
            this.mnuDelete.Tag = "TXT=DELETE_0";
            this.mnuDelete.Text = "Delete";
            this.mnuDelete.Click += new System.EventHandler(this.mnudelete_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(264, 6);
            // 
            // mnuFind
            // 
            this.mnuFind.Image = ((System.Drawing.Image)(resources.GetObject("mnuFind.Image")));
            this.mnuFind.Name = "mnuFind";
            this.mnuFind.ShortcutKeyDisplayString = "Ctrl+F";
            this.mnuFind.Size = new System.Drawing.Size(267, 22);
            this.mnuFind.Tag = "TXT=FIND_0";
            this.mnuFind.Text = "Find";
            this.mnuFind.Click += new System.EventHandler(this.FindLabel_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(264, 6);
            // 
            // mnuImport
            // 
            this.mnuImport.Image = ((System.Drawing.Image)(resources.GetObject("mnuImport.Image")));
            this.mnuImport.Name = "mnuImport";
            this.mnuImport.ShortcutKeyDisplayString = "Ctrl+I ";
            this.mnuImport.Size = new System.Drawing.Size(267, 22);
            this.mnuImport.Tag = "TXT=IMPORT_0";
            this.mnuImport.Text = "Import";
            this.mnuImport.Click += new System.EventHandler(this.mnuImport_Click);
            // 
            // mnuExport
            // 
            this.mnuExport.Image = ((System.Drawing.Image)(resources.GetObject("mnuExport.Image")));
            this.mnuExport.Name = "mnuExport";
            this.mnuExport.ShortcutKeyDisplayString = "Ctrl+E";
            this.mnuExport.Size = new System.Drawing.Size(267, 22);
            this.mnuExport.Tag = "TXT=EXPORT_0";
            this.mnuExport.Text = "Export";
            this.mnuExport.Click += new System.EventHandler(this.mnuExport_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(264, 6);
            // 
            // mnuCrossReference
            // 
            this.mnuCrossReference.Image = ((System.Drawing.Image)(resources.GetObject("mnuCrossReference.Image")));
            this.mnuCrossReference.Name = "mnuCrossReference";
            this.mnuCrossReference.Size = new System.Drawing.Size(267, 22);
            this.mnuCrossReference.Tag = "TXT=CROSS_REFERENCE_0";
            this.mnuCrossReference.Text = "Cross reference";
            this.mnuCrossReference.Click += new System.EventHandler(this.CrossRef_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(264, 6);
            // 
            // mnuDeviceAddressformat
            // 
            this.mnuDeviceAddressformat.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuAllenBradleyFormat,
            this.mnuIDECPLCFormat});
            this.mnuDeviceAddressformat.Name = "mnuDeviceAddressformat";
            this.mnuDeviceAddressformat.Size = new System.Drawing.Size(267, 22);
            this.mnuDeviceAddressformat.Tag = "TXT=CHANGE_EXPRESSION_0";
            this.mnuDeviceAddressformat.Text = "Expression of Device Address Format";
            // 
            // mnuAllenBradleyFormat
            // 
            this.mnuAllenBradleyFormat.Name = "mnuAllenBradleyFormat";
            this.mnuAllenBradleyFormat.Size = new System.Drawing.Size(181, 22);
            this.mnuAllenBradleyFormat.Tag = "TXT=ALLEN_BRADLEY_FORMAT_0";
            this.mnuAllenBradleyFormat.Text = "Allen Bradley format";
            this.mnuAllenBradleyFormat.Click += new System.EventHandler(this.mnuAllenBradleyFormat_Click);
            // 
            // mnuIDECPLCFormat
            // 
            this.mnuIDECPLCFormat.Name = "mnuIDECPLCFormat";
            this.mnuIDECPLCFormat.Size = new System.Drawing.Size(181, 22);
            this.mnuIDECPLCFormat.Tag = "TXT=TALVINIA_PLC_FORMAT_0";
            this.mnuIDECPLCFormat.Text = "TALVINIA PLC format";
            this.mnuIDECPLCFormat.Click += new System.EventHandler(this.mnuIDECPLCFormat_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(264, 6);
            // 
            // mnuShowHideTag
            // 
            this.mnuShowHideTag.Checked = true;
            this.mnuShowHideTag.CheckOnClick = true;
            this.mnuShowHideTag.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mnuShowHideTag.Name = "mnuShowHideTag";
            this.mnuShowHideTag.Size = new System.Drawing.Size(267, 22);
            this.mnuShowHideTag.Text = "Tag Name Column";
            this.mnuShowHideTag.CheckedChanged += new System.EventHandler(this.mnuShowHideTag_CheckedChanged);
            // 
            // mnuShowHideDatatype
            // 
            this.mnuShowHideDatatype.Checked = true;
            this.mnuShowHideDatatype.CheckOnClick = true;
            this.mnuShowHideDatatype.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mnuShowHideDatatype.Name = "mnuShowHideDatatype";
            this.mnuShowHideDatatype.Size = new System.Drawing.Size(267, 22);
            this.mnuShowHideDatatype.Text = "DataType Column";
            this.mnuShowHideDatatype.CheckedChanged += new System.EventHandler(this.mnuShowHideDatatype_CheckedChanged);
            // 
            // mnuShowHideComment
            // 
            this.mnuShowHideComment.Checked = true;
            this.mnuShowHideComment.CheckOnClick = true;
            this.mnuShowHideComment.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mnuShowHideComment.Name = "mnuShowHideComment";
            this.mnuShowHideComment.Size = new System.Drawing.Size(267, 22);
            this.mnuShowHideComment.Text = "Comment Name Column";
            this.mnuShowHideComment.CheckedChanged += new System.EventHandler(this.mnuShowHideComment_CheckedChanged);
            // 
            // mnuSeparatorOnTop
            // 
            this.mnuSeparatorOnTop.Name = "mnuSeparatorOnTop";
            this.mnuSeparatorOnTop.Size = new System.Drawing.Size(264, 6);
            // 
            // mnuOnTop
            // 
            this.mnuOnTop.CheckOnClick = true;
            this.mnuOnTop.Name = "mnuOnTop";
            this.mnuOnTop.Size = new System.Drawing.Size(267, 22);
            this.mnuOnTop.Text = "Always On Top";
            this.mnuOnTop.CheckedChanged += new System.EventHandler(this.mnuOnTop_CheckedChanged);
            // 
            // mnuShowHide
            // 
            this.mnuShowHide.Name = "mnuShowHide";
            this.mnuShowHide.Size = new System.Drawing.Size(152, 22);
            this.mnuShowHide.Text = "Show/Hide";
            // 
            // FindBar
            // 
            this.FindBar.AccessibleDescription = "Find (FindBar)";
            this.FindBar.AccessibleName = "Find";
            this.FindBar.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
            this.FindBar.CanAutoHide = false;
            this.FindBar.CanCustomize = false;
            this.FindBar.CanDockLeft = false;
            this.FindBar.CanDockRight = false;
            this.FindBar.CanDockTab = false;
            this.FindBar.CanDockTop = false;
            this.FindBar.CanReorderTabs = false;
            this.FindBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FindBar.DockSide = DevComponents.DotNetBar.eDockSide.Document;
            this.FindBar.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.FindBar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.FindClose,
            this.FindLabel,
            this.FindBox,
            this.FindFilter,
            this.FindPrev,
            this.FindNext});
            this.FindBar.Location = new System.Drawing.Point(3, 27);
            this.FindBar.Name = "FindBar";
            this.FindBar.PaddingBottom = 0;
            this.FindBar.PaddingLeft = 0;
            this.FindBar.PaddingRight = 0;
            this.FindBar.PaddingTop = 0;
            this.FindBar.RoundCorners = false;
            this.FindBar.Size = new System.Drawing.Size(346, 23);
            this.FindBar.Stretch = true;
            this.FindBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.FindBar.TabIndex = 2;
            this.FindBar.TabStop = false;
            this.FindBar.Tag = "TXT=FIND_BAR_0";
            this.FindBar.Text = "Find";
            // 
            // FindClose
            // 
            this.FindClose.Icon = ((System.Drawing.Icon)(resources.GetObject("FindClose.Icon")));
            this.FindClose.Name = "FindClose";
            this.FindClose.Tag = "TTP=CLOSE_0";
            this.FindClose.Click += new System.EventHandler(this.FindClose_Click);
            // 
            // FindLabel
            // 
            this.FindLabel.Name = "FindLabel";
            this.FindLabel.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlF);
            this.FindLabel.Tag = "TXT=FIND_0";
            this.FindLabel.Text = "Find";
            this.FindLabel.Click += new System.EventHandler(this.FindLabel_Click);
            // 
            // FindBox
            // 
            this.FindBox.MaxLength = 80;
            this.FindBox.Name = "FindBox";
            this.FindBox.ShowSubItems = false;
            this.FindBox.Stretch = true;
            this.FindBox.Tag = "WMT=TYPE_ANY_TEXT_TO_FIND_0";
            this.FindBox.WatermarkColor = System.Drawing.SystemColors.GrayText;
            this.FindBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FindBox_KeyDown);
            // 
            // FindFilter
            // 
            this.FindFilter.AutoCheckOnClick = true;
            this.FindFilter.Icon = ((System.Drawing.Icon)(resources.GetObject("FindFilter.Icon")));
            this.FindFilter.Name = "FindFilter";
            this.FindFilter.Shape = new DevComponents.DotNetBar.RoundRectangleShapeDescriptor(2);
            this.FindFilter.Tag = "TTP=FILTER_0";
            this.FindFilter.Click += new System.EventHandler(this.FindFilter_Click);
            // 
            // FindPrev
            // 
            this.FindPrev.BeginGroup = true;
            this.FindPrev.Icon = ((System.Drawing.Icon)(resources.GetObject("FindPrev.Icon")));
            this.FindPrev.Name = "FindPrev";
            this.FindPrev.Tag = "TTP=PREVIOUS_0";
            this.FindPrev.Click += new System.EventHandler(this.FindPrev_Click);
            // 
            // FindNext
            // 
            this.FindNext.Icon = ((System.Drawing.Icon)(resources.GetObject("FindNext.Icon")));
            this.FindNext.Name = "FindNext";
            this.FindNext.Tag = "TTP=NEXT_0";
            this.FindNext.Click += new System.EventHandler(this.FindNext_Click);
            // 
            // ToolBar
            // 
            this.ToolBar.AccessibleDescription = "DotNetBar Bar (ToolBar)";
            this.ToolBar.AccessibleName = "DotNetBar Bar";
            this.ToolBar.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
            this.ToolBar.CanAutoHide = false;
            this.ToolBar.CanCustomize = false;
            this.ToolBar.CanDockBottom = false;
            this.ToolBar.CanDockLeft = false;
            this.ToolBar.CanDockRight = false;
            this.ToolBar.CanDockTab = false;
            this.ToolBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.ToolBar.Enabled = false;
            this.ToolBar.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.ToolBar.GrabHandleStyle = DevComponents.DotNetBar.eGrabHandleStyle.Office2003;
            this.ToolBar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.Cut,
            this.Copy,
            this.Paste,
            this.Delete,
            this.Import,
            this.Export,
            this.CrossRef,
            this.buttonItem1,
            this.btnAddABTag,
            this.btnEditABTag});
            this.ToolBar.Location = new System.Drawing.Point(0, 0);
            this.ToolBar.Name = "ToolBar";
            this.ToolBar.Size = new System.Drawing.Size(354, 30);
            this.ToolBar.Stretch = true;
            this.ToolBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.ToolBar.TabIndex = 3;
            this.ToolBar.TabStop = false;
            // 
            // Cut
            // 
            this.Cut.Icon = ((System.Drawing.Icon)(resources.GetObject("Cut.Icon")));
            this.Cut.Name = "Cut";
            this.Cut.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlX);
            this.Cut.Tag = "TTP=CUT_TIP_0";
            this.Cut.Tooltip = "Cut";
            this.Cut.Click += new System.EventHandler(this.mnuCut_Click);
            // 
            // Copy
            // 
            this.Copy.Icon = ((System.Drawing.Icon)(resources.GetObject("Copy.Icon")));
            this.Copy.Name = "Copy";
            this.Copy.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlC);
            this.Copy.Tag = "TTP=COPY_TIP_0";
            this.Copy.Tooltip = "Copy";
            this.Copy.Click += new System.EventHandler(this.mnuCopy_Click);
            // 
            // Paste
            // 
            this.Paste.Icon = ((System.Drawing.Icon)(resources.GetObject("Paste.Icon")));
            this.Paste.Name = "Paste";
            this.Paste.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlV);
            this.Paste.Tag = "TTP=PASTE_TIP_0";
            this.Paste.Tooltip = "Paste";
            this.Paste.Click += new System.EventHandler(this.mnuPaste_Click);
            // 
            // Delete
            // 
            this.Delete.BeginGroup = true;
            this.Delete.Icon = ((System.Drawing.Icon)(resources.GetObject("Delete.Icon")));
            this.Delete.Name = "Delete";
            this.Delete.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.Del);
            this.Delete.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlDel);
            this.Delete.Tag = "TTP=DELETE_TAG_TIP_0";
            this.Delete.Tooltip = "Delete Tag";
            this.Delete.Click += new System.EventHandler(this.mnudelete_Click);
            // 
            // Import
            // 
            this.Import.BeginGroup = true;
            this.Import.Image = ((System.Drawing.Image)(resources.GetObject("Import.Image")));
            this.Import.Name = "Import";
            this.Import.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlI);
            this.Import.Tag = "TTP=IMPORT_TIP_0";
            this.Import.Tooltip = "Import";
            this.Import.Click += new System.EventHandler(this.mnuImport_Click);
            // 
            // Export
            // 
            this.Export.Image = ((System.Drawing.Image)(resources.GetObject("Export.Image")));
            this.Export.Name = "Export";
            this.Export.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlE);
            this.Export.Tag = "TTP=EXPORT_TIP_0";
            this.Export.Tooltip = "Export";
            this.Export.Click += new System.EventHandler(this.mnuExport_Click);
            // 
            // CrossRef
            // 
            this.CrossRef.BeginGroup = true;
            this.CrossRef.Icon = ((System.Drawing.Icon)(resources.GetObject("CrossRef.Icon")));
            this.CrossRef.Name = "CrossRef";
            this.CrossRef.Tag = "TTP=CROSS_REFRENCE_TIP_0";
            this.CrossRef.Click += new System.EventHandler(this.CrossRef_Click);
            // 
            // buttonItem1
            // 
            this.buttonItem1.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem1.Image")));
            this.buttonItem1.ImageFixedSize = new System.Drawing.Size(21, 21);
            this.buttonItem1.Name = "buttonItem1";
            this.buttonItem1.Tag = "TTP=REFRESH_CROSS_REFERENCE_TIP_0";
            this.buttonItem1.Click += new System.EventHandler(this.buttonItem1_Click);
            // 
            // btnAddABTag
            // 
            this.btnAddABTag.Image = ((System.Drawing.Image)(resources.GetObject("btnAddABTag.Image")));
            this.btnAddABTag.Name = "btnAddABTag";
            this.btnAddABTag.Tag = "TTP=ADD_NEW_TAG_0";
            this.btnAddABTag.Click += new System.EventHandler(this.btnAddABTag_Click);
            // 
            // btnEditABTag
            // 
            this.btnEditABTag.Image = ((System.Drawing.Image)(resources.GetObject("btnEditABTag.Image")));
            this.btnEditABTag.Name = "btnEditABTag";
            this.btnEditABTag.Tag = "TTP=EDIT_TAG_0";
            this.btnEditABTag.Click += new System.EventHandler(this.btnEditABTag_Click);
            // 
            // TCETreeView
            // 
            this.TCETreeView.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            this.TCETreeView.AllowDrop = true;
            this.TCETreeView.BackColor = System.Drawing.SystemColors.Window;
            this.TCETreeView.BackgroundStyle.Class = "TreeBorderKey";
            this.TCETreeView.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.TCETreeView.CellEdit = true;
            this.TCETreeView.Columns.Add(this.TagName);
            this.TCETreeView.Columns.Add(this.DataType);
            this.TCETreeView.Columns.Add(this.Used);
            this.TCETreeView.ContextMenuStrip = this.ctxtGridMenu;
            this.TCETreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TCETreeView.DoubleClickTogglesNode = false;
            this.TCETreeView.DragDropEnabled = false;
            this.TCETreeView.DragDropNodeCopyEnabled = false;
            this.TCETreeView.FullRowSelect = false;
            this.TCETreeView.GridLinesColor = System.Drawing.Color.LightGray;
            this.TCETreeView.GridRowLines = true;
            this.TCETreeView.HideSelection = true;
            this.TCETreeView.LicenseKey = "YOUR-ADVTREE-LICENSE-KEY";
            this.TCETreeView.Location = new System.Drawing.Point(0, 0);
            this.TCETreeView.Name = "TCETreeView";
            this.TCETreeView.NodesConnector = this.nodeConnector1;
            this.TCETreeView.NodeStyle = this.elementStyle1;
            this.TCETreeView.PathSeparator = ";";
            this.TCETreeView.SelectionPerCell = true;
            this.TCETreeView.Size = new System.Drawing.Size(354, 253);
            this.TCETreeView.Styles.Add(this.elementStyle1);
            this.TCETreeView.Styles.Add(this.elementStyle2);
            this.TCETreeView.Styles.Add(this.elementStyle3);
            this.TCETreeView.TabIndex = 6;
            this.TCETreeView.Visible = false;
            this.TCETreeView.BeforeExpand += new DevComponents.AdvTree.AdvTreeNodeCancelEventHandler(this.TCETreeView_BeforeExpand);
            this.TCETreeView.NodeDoubleClick += new DevComponents.AdvTree.TreeNodeMouseEventHandler(this.TCETreeView_NodeDoubleClick);
            this.TCETreeView.ColumnResized += new System.EventHandler(this.TCETreeView_ColumnResized);
            this.TCETreeView.CellSelected += new DevComponents.AdvTree.AdvTreeCellEventHandler(this.TCETreeView_CellSelected);
            // 
            // TagName
            // 
            this.TagName.Editable = false;
            this.TagName.Name = "TagName";
            this.TagName.Text = "Column";
            this.TagName.Width.Absolute = 200;
            // 
            // DataType
            // 
            this.DataType.Editable = false;
            this.DataType.Name = "DataType";
            this.DataType.Text = "Column";
            this.DataType.Width.Absolute = 100;
            // 
            // Used
            // 
            this.Used.Editable = false;
            this.Used.Name = "Used";
            this.Used.Text = "Column";
            this.Used.Width.Absolute = 60;
            // 
            // nodeConnector1
            // 
            this.nodeConnector1.LineColor = System.Drawing.SystemColors.ControlText;
            // 
            // elementStyle1
            // 
            this.elementStyle1.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle1.Name = "elementStyle1";
            this.elementStyle1.TextColor = System.Drawing.SystemColors.ControlText;
            // 
            // elementStyle2
            // 
            this.elementStyle2.BackColor = System.Drawing.Color.Transparent;
            this.elementStyle2.BackColor2 = System.Drawing.Color.Transparent;
            this.elementStyle2.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle2.Name = "elementStyle2";
            // 
            // elementStyle3
            // 
            this.elementStyle3.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle3.Name = "elementStyle3";
            // 
            // Findpanel
            // 
            this.Findpanel.BackColor = System.Drawing.Color.AliceBlue;
            this.Findpanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Findpanel.Controls.Add(this.tableLayoutPanel1);
            this.Findpanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.Findpanel.Location = new System.Drawing.Point(0, 201);
            this.Findpanel.Name = "Findpanel";
            this.Findpanel.Size = new System.Drawing.Size(354, 52);
            this.Findpanel.TabIndex = 5;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.FindBarCheckBox, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.FindBar, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, -2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 47.05882F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 52.94118F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(352, 52);
            this.tableLayoutPanel1.TabIndex = 4;
            // 
            // FindBarCheckBox
            // 
            this.FindBarCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FindBarCheckBox.DockSide = DevComponents.DotNetBar.eDockSide.Document;
            this.FindBarCheckBox.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.FindBarCheckBox.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.chkAllocation,
            this.chkTag,
            this.chkCommnet});
            this.FindBarCheckBox.ItemSpacing = 2;
            this.FindBarCheckBox.Location = new System.Drawing.Point(3, 3);
            this.FindBarCheckBox.Name = "FindBarCheckBox";
            this.FindBarCheckBox.PaddingBottom = 0;
            this.FindBarCheckBox.PaddingLeft = 0;
            this.FindBarCheckBox.PaddingRight = 0;
            this.FindBarCheckBox.PaddingTop = 0;
            this.FindBarCheckBox.Size = new System.Drawing.Size(346, 25);
            this.FindBarCheckBox.Stretch = true;
            this.FindBarCheckBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.FindBarCheckBox.TabIndex = 3;
            this.FindBarCheckBox.TabStop = false;
            this.FindBarCheckBox.Text = "bar1";
            // 
            // chkAllocation
            // 
            this.chkAllocation.Checked = true;
            this.chkAllocation.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkAllocation.Name = "chkAllocation";
            this.chkAllocation.Tag = "TXT=ALLOCATION_NO_0";
            this.chkAllocation.Text = "&Allocation";
            // 
            // chkTag
            // 
            this.chkTag.Checked = true;
            this.chkTag.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkTag.Name = "chkTag";
            this.chkTag.Tag = "TXT=TAG_NAME_0";
            this.chkTag.Text = "&Tag";
            // 
            // chkCommnet
            // 
            this.chkCommnet.Checked = true;
            this.chkCommnet.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCommnet.Name = "chkCommnet";
            this.chkCommnet.Tag = "TXT=COMMENT_0";
            this.chkCommnet.Text = "&Commnet";
            // 
            // chkHideTag
            // 
            this.chkHideTag.BeginGroup = true;
            this.chkHideTag.Name = "chkHideTag";
            this.chkHideTag.ShowSubItems = false;
            this.chkHideTag.Stretch = true;
            this.chkHideTag.Tag = "TXT=HIDE_TAG_COLUMN_0";
            this.chkHideTag.Text = "HIDE_TAG_COLUMN_0";
            // 
            // imgGrid
            // 
            this.imgGrid.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgGrid.ImageStream")));
            this.imgGrid.TransparentColor = System.Drawing.Color.Transparent;
            this.imgGrid.Images.SetKeyName(0, "Blank.ico");
            this.imgGrid.Images.SetKeyName(1, "Minus.ico");
            this.imgGrid.Images.SetKeyName(2, "Plus.ico");
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.AliceBlue;
            this.panel1.Controls.Add(this.TCEGridView);
            this.panel1.Controls.Add(this.Findpanel);
            this.panel1.Controls.Add(this.TCETreeView);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 30);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(354, 253);
            this.panel1.TabIndex = 6;
            // 
            // TCEMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.ToolBar);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "TCEMain";
            this.Size = new System.Drawing.Size(354, 283);
            this.Load += new System.EventHandler(this.TCEMain_Load);
            this.Resize += new System.EventHandler(this.TCEMain_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.TCEGridView)).EndInit();
            this.ctxtGridMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.FindBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TCETreeView)).EndInit();
            this.Findpanel.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.FindBarCheckBox)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region Component Designer generated code

        #endregion
    }
}
