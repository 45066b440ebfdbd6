/*
 * Dialog for adding or editing one Micro800 controller tag. The user enters a name, picks a data
 * type and an attribute, and sets up to three array start..end ranges; for STRING, the Dim1 row
 * holds the string length instead. On OK, the name and ranges are validated. The tag is then
 * either added to the Controller program's tag list or the selected tag object is changed in
 * place, after which the tag file is saved and the tree refreshed. A background thread started in
 * the constructor reloads the CRW device data and signals resetHandler, and the first edit waits
 * for that signal before searching that data for entries that reference the tag. Type, attribute
 * or dimension changes that affect such entries ask for confirmation first, then remove or rename
 * them through TCEManager.
 */
using System;
using System.Globalization;
using System.Security.Permissions;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using Common.Multilang;

using DevComponents.DotNetBar;

using TALVINIA.TCE.ExceptionManager.ErrorLogHandler;
using VELRELIN.Core;
using VELRELIN.ICore.Data;
using WLRNV4CommonDialog.Constants;
using VELRELIN.ICore.EvtArgs;
using System.Linq;

namespace VELRELIN.Controls
{
    /// <summary>
    /// DialogResult.Yes is set only after a tag has been added or edited and the tag file saved;
    /// the Cancel button carries DialogResult.Cancel from the designer.
    /// </summary>
    public class DlgABMicro800Tag : DevComponents.DotNetBar.Office2007Form
    {
        /// <summary>
        /// The tag being edited, taken from the tree's selected row at load; editing changes this
        /// same object in place (name, type, attribute, children), so the program list and ID
        /// tables keep pointing at it.
        /// </summary>
        private UserTagName originalUserTagName;
        /// <summary>
        /// Set by the caller: true makes load read the selected tag and routes OK to
        /// EditTagInformation, false routes OK to AddTagInformation.
        /// </summary>
        private bool isEdit = false;
        /// <summary>
        /// Scope at load; compared with the scope being saved, and a differing scope takes the tag
        /// out of the old program's list.
        /// </summary>
        private string originalScope = string.Empty;
        /// <summary>
        /// Base data type at load without dimensions (STRING keeps its size); CheckForEditing
        /// compares it with the new type to decide whether used entries must be dropped.
        /// </summary>
        private string originalDataType = string.Empty;
        /// <summary>
        /// Text between the first '[' and ']' of the loaded type, e.g. "0..9,0..4"; empty for a
        /// non-array tag and when adding. Compared with the new ranges to find indexes that fall
        /// out of range.
        /// </summary>
        private string originaleDimensionStr = string.Empty;
        /// <summary>
        /// Attribute text at load; only a change from "Read/Write" to "Read" on a tag that is in
        /// use asks for confirmation.
        /// </summary>
        private string originaleAttribute = string.Empty;
        /// <summary>
        /// Owner of ABTagTree, whose tag information, selection and expand states this dialog reads
        /// and changes.
        /// </summary>
        private TCEMain tceMain;
        private TCEHeader tceHdr;
        /// <summary>
        /// Set by KeyDown when the key is Ctrl+V and read by KeyPress, which then inserts filtered
        /// clipboard text itself.
        /// </summary>
        private bool isPaste = false;
        /// <summary>
        /// Starts unsignaled and is set when GetLastestCRWData finishes, whether or not it
        /// succeeded; an AutoResetEvent releases one wait per Set, which is why only the first OK
        /// waits on it.
        /// </summary>
        private System.Threading.AutoResetEvent resetHandler = new System.Threading.AutoResetEvent(false);
        /// <summary>
        /// Lets only the first edit wait for the background refresh; a second WaitOne would block
        /// because the first wait already consumed the signal.
        /// </summary>
        private bool isOkButtonFirstClicked = true;
        /// <summary>
        /// Runs GetLastestCRWData off the UI thread; marked as background, and aborted on close if
        /// still running.
        /// </summary>
        private Thread getLastestCRWDataThread;
        /// <summary>
        /// True when the edited tag is a system tag; its name and type fields are locked and the OK
        /// handler skips name validation.
        /// </summary>
        private bool isSysmtemTag = false;
        /// <summary>
        /// Selected type with any array part cut off, after user array types are resolved to their
        /// underlying type.
        /// </summary>
        private string dataTypeExceptDim = string.Empty;
        /// <summary>
        /// Previous data type selection, so leaving STRING can reset Dim1To, which held the string
        /// size.
        /// </summary>
        private string lastDataType = string.Empty;
        /// <summary>
        /// Number of dimension slots already used by the selected type itself (its own array
        /// dimensions, plus one for a STRING(n) base); each used slot disables one row, starting
        /// from Dim3.
        /// </summary>
        private int arrayCountOfActualDataType;

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public DlgABMicro800Tag(bool isEdit, TCEMain tceMain, TCEHeader tceHdr)
        {
            // Controls are built before the fields are set. The refresh thread then starts at
            // once, in parallel with the user filling the form; DoneModificationForEdit waits for
            // it through resetHandler.
            InitializeComponent();
            this.isEdit = isEdit;
            this.tceMain = tceMain;
            this.tceHdr = tceHdr;
            // Clears any signal so the first edit really waits for this refresh.
            resetHandler.Reset();
            getLastestCRWDataThread = new Thread(() => GetLastestCRWData());
            getLastestCRWDataThread.IsBackground = true;
            getLastestCRWDataThread.Start();
        }
        #endregion

        #region Designer Created
        private System.ComponentModel.IContainer components = null;
        private DevComponents.DotNetBar.ButtonX btnCancel;
        private DevComponents.DotNetBar.ButtonX btnOk;
        private DevComponents.DotNetBar.Controls.ComboBoxEx datatypeCombo;
        private DevComponents.DotNetBar.Controls.ComboBoxEx attributeCombo;
        private DevComponents.DotNetBar.Controls.TextBoxX txtTagName;
        private DevComponents.DotNetBar.Controls.GroupPanel groupPanel1;
        private System.Windows.Forms.NumericUpDown numericUpDownDim1From;
        private System.Windows.Forms.NumericUpDown numericUpDownDim2From;
        private System.Windows.Forms.NumericUpDown numericUpDownDim3From;
        private System.Windows.Forms.NumericUpDown numericUpDownDim1To;
        private System.Windows.Forms.NumericUpDown numericUpDownDim2To;
        private System.Windows.Forms.NumericUpDown numericUpDownDim3To;
        private DevComponents.DotNetBar.LabelX labelDataType;
        private DevComponents.DotNetBar.LabelX labelTagName;
        private DevComponents.DotNetBar.LabelX labelAttribute;
        private DevComponents.DotNetBar.LabelX lblDim1;
        private DevComponents.DotNetBar.LabelX lblDim2;
        private DevComponents.DotNetBar.LabelX lblDim3;
        private DevComponents.DotNetBar.LabelX lblStart;
        private DevComponents.DotNetBar.LabelX lblEnd;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.btnOk = new DevComponents.DotNetBar.ButtonX();
            this.datatypeCombo = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.attributeCombo = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.txtTagName = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.groupPanel1 = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.lblDim1 = new DevComponents.DotNetBar.LabelX();
            this.lblDim2 = new DevComponents.DotNetBar.LabelX();
            this.lblDim3 = new DevComponents.DotNetBar.LabelX();
            this.lblStart = new DevComponents.DotNetBar.LabelX();
            this.lblEnd = new DevComponents.DotNetBar.LabelX();
            this.numericUpDownDim1From = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownDim2From = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownDim3From = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownDim1To = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownDim2To = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownDim3To = new System.Windows.Forms.NumericUpDown();
            this.labelDataType = new DevComponents.DotNetBar.LabelX();
            this.labelTagName = new DevComponents.DotNetBar.LabelX();
            this.labelAttribute = new DevComponents.DotNetBar.LabelX();
            this.groupPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDim1From)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDim2From)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDim3From)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDim1To)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDim2To)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDim3To)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(265, 192);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 24);
            this.btnCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Tag = "TXT=CANCEL_0";
            this.btnCancel.Text = "Cancel";
            this.btnCancel.ThemeAware = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOk.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnOk.Enabled = false;
            this.btnOk.Location = new System.Drawing.Point(179, 192);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(80, 24);
            this.btnOk.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnOk.TabIndex = 8;
            this.btnOk.Tag = "TXT=TAG_SETTINGS_OK_0";
            this.btnOk.Text = "OK";
            this.btnOk.ThemeAware = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // datatypeCombo
            // 
            this.datatypeCombo.DisplayMember = "Text";
            this.datatypeCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.datatypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.datatypeCombo.FormattingEnabled = true;
            this.datatypeCombo.ItemHeight = 15;
            this.datatypeCombo.Location = new System.Drawing.Point(107, 38);
            this.datatypeCombo.Name = "datatypeCombo";
            this.datatypeCombo.Size = new System.Drawing.Size(236, 21);
            this.datatypeCombo.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.datatypeCombo.TabIndex = 4;
            this.datatypeCombo.SelectedIndexChanged += new System.EventHandler(this.DatatypeCombo_SelectedIndexChanged);
            this.datatypeCombo.IntegralHeight = false;
            // 
            // attributeCombo
            // 
            this.attributeCombo.DisplayMember = "Text";
            this.attributeCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.attributeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.attributeCombo.FormattingEnabled = true;
            this.attributeCombo.ItemHeight = 15;
            this.attributeCombo.Location = new System.Drawing.Point(107, 65);
            this.attributeCombo.Name = "attributeCombo";
            this.attributeCombo.Size = new System.Drawing.Size(236, 21);
            this.attributeCombo.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.attributeCombo.TabIndex = 6;
            this.attributeCombo.IntegralHeight = false;
            // 
            // txtTagName
            // 
            this.txtTagName.Border.Class = "TextBoxBorder";
            this.txtTagName.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtTagName.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtTagName.Location = new System.Drawing.Point(107, 11);
            this.txtTagName.MaxLength = 40;
            this.txtTagName.Name = "txtTagName";
            this.txtTagName.Size = new System.Drawing.Size(236, 21);
            this.txtTagName.TabIndex = 2;
            this.txtTagName.TextChanged += new System.EventHandler(this.txtTagName_TextChanged);
            this.txtTagName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtTagName_KeyDown);
            this.txtTagName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtTagName_KeyPress);
            // 
            // groupPanel1
            // 
            this.groupPanel1.BackColor = System.Drawing.Color.Transparent;
            this.groupPanel1.CanvasColor = System.Drawing.Color.Transparent;
            this.groupPanel1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.groupPanel1.Controls.Add(this.lblDim1);
            this.groupPanel1.Controls.Add(this.lblDim2);
            this.groupPanel1.Controls.Add(this.lblDim3);
            this.groupPanel1.Controls.Add(this.lblStart);
            this.groupPanel1.Controls.Add(this.lblEnd);
            this.groupPanel1.Controls.Add(this.numericUpDownDim1From);
            this.groupPanel1.Controls.Add(this.numericUpDownDim2From);
            this.groupPanel1.Controls.Add(this.numericUpDownDim3From);
            this.groupPanel1.Controls.Add(this.numericUpDownDim1To);
            this.groupPanel1.Controls.Add(this.numericUpDownDim2To);
            this.groupPanel1.Controls.Add(this.numericUpDownDim3To);
            this.groupPanel1.DrawTitleBox = false;
            this.groupPanel1.Location = new System.Drawing.Point(9, 92);
            this.groupPanel1.Name = "groupPanel1";
            this.groupPanel1.Size = new System.Drawing.Size(334, 97);
            this.groupPanel1.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderBottomWidth = 1;
            this.groupPanel1.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.groupPanel1.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderLeftWidth = 1;
            this.groupPanel1.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderRightWidth = 1;
            this.groupPanel1.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderTopWidth = 1;
            this.groupPanel1.Style.CornerDiameter = 4;
            this.groupPanel1.Style.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupPanel1.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.groupPanel1.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.groupPanel1.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupPanel1.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupPanel1.TabIndex = 7;
            this.groupPanel1.Tag = "TXT=ARRAY_DIMENSION_0";
            this.groupPanel1.Text = "Array Dimensions";
            // 
            // lblDim1
            // 
            this.lblDim1.BackColor = System.Drawing.Color.Transparent;
            this.lblDim1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDim1.Location = new System.Drawing.Point(237, 3);
            this.lblDim1.Name = "lblDim1";
            this.lblDim1.Size = new System.Drawing.Size(100, 19);
            this.lblDim1.TabIndex = 8;
            this.lblDim1.Tag = "TXT=DIM_0_0";
            this.lblDim1.Text = "Dim &0";
            // 
            // lblDim2
            // 
            this.lblDim2.BackColor = System.Drawing.Color.Transparent;
            this.lblDim2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDim2.Location = new System.Drawing.Point(153, 3);
            this.lblDim2.Name = "lblDim2";
            this.lblDim2.Size = new System.Drawing.Size(70, 19);
            this.lblDim2.TabIndex = 5;
            this.lblDim2.Tag = "TXT=DIM_1_0";
            this.lblDim2.Text = "Dim &1";
            // 
            // lblDim3
            // 
            this.lblDim3.BackColor = System.Drawing.Color.Transparent;
            this.lblDim3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDim3.Location = new System.Drawing.Point(70, 3);
            this.lblDim3.Name = "lblDim3";
            this.lblDim3.Size = new System.Drawing.Size(70, 19);
            this.lblDim3.TabIndex = 2;
            this.lblDim3.Tag = "TXT=DIM_2_0";
            this.lblDim3.Text = "Dim &2";
            // 
            // lblStart
            // 
            this.lblStart.BackColor = System.Drawing.Color.Transparent;
            this.lblStart.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblStart.Location = new System.Drawing.Point(15, 24);
            this.lblStart.Name = "lblStart";
            this.lblStart.Size = new System.Drawing.Size(50, 19);
            this.lblStart.TabIndex = 0;
            this.lblStart.Tag = "TXT=WNV_DIM_START_0";
            this.lblStart.Text = "Start:";
            // 
            // lblEnd
            // 
            this.lblEnd.BackColor = System.Drawing.Color.Transparent;
            this.lblEnd.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblEnd.Location = new System.Drawing.Point(15, 50);
            this.lblEnd.Name = "lblEnd";
            this.lblEnd.Size = new System.Drawing.Size(50, 19);
            this.lblEnd.TabIndex = 1;
            this.lblEnd.Tag = "TXT=WNV_DIM_END_0";
            this.lblEnd.Text = "End:";
            // 
            // numericUpDownDim1From
            // 
            this.numericUpDownDim1From.Location = new System.Drawing.Point(237, 25);
            this.numericUpDownDim1From.Maximum = new decimal(new int[] { 65534, 0, 0, 0 });
            this.numericUpDownDim1From.Name = "numericUpDownDim1";
            this.numericUpDownDim1From.Size = new System.Drawing.Size(70, 21);
            this.numericUpDownDim1From.TabIndex = 9;
            this.numericUpDownDim1From.TextChanged += new System.EventHandler(this.numericUpDownDim_TextChanged);
            this.numericUpDownDim1From.LostFocus += new System.EventHandler(this.numericUpDownDim_LostFocus);
            // 
            // numericUpDownDim2From
            // 
            this.numericUpDownDim2From.Enabled = false;
            this.numericUpDownDim2From.Location = new System.Drawing.Point(153, 25);
            this.numericUpDownDim2From.Maximum = new decimal(new int[] { 65534, 0, 0, 0 });
            this.numericUpDownDim2From.Name = "numericUpDownDim2";
            this.numericUpDownDim2From.Size = new System.Drawing.Size(70, 21);
            this.numericUpDownDim2From.TabIndex = 6;
            this.numericUpDownDim2From.TextChanged += new System.EventHandler(this.numericUpDownDim_TextChanged);
            this.numericUpDownDim2From.LostFocus += new System.EventHandler(this.numericUpDownDim_LostFocus);
            // 
            // numericUpDownDim3From
            // 
            this.numericUpDownDim3From.Enabled = false;
            this.numericUpDownDim3From.Location = new System.Drawing.Point(70, 25);
            this.numericUpDownDim3From.Maximum = new decimal(new int[] { 65534, 0, 0, 0 });
            this.numericUpDownDim3From.Name = "numericUpDownDim3";
            this.numericUpDownDim3From.Size = new System.Drawing.Size(70, 21);
            this.numericUpDownDim3From.TabIndex = 3;
            this.numericUpDownDim3From.LostFocus += new System.EventHandler(this.numericUpDownDim_LostFocus);
            // 
            // numericUpDownDim1To
            // 
            this.numericUpDownDim1To.Location = new System.Drawing.Point(237, 51);
            this.numericUpDownDim1To.Maximum = new decimal(new int[] { 65534, 0, 0, 0 });
            this.numericUpDownDim1To.Name = "numericUpDownDim1";
            this.numericUpDownDim1To.Size = new System.Drawing.Size(70, 21);
            this.numericUpDownDim1To.TabIndex = 10;
            this.numericUpDownDim1To.TextChanged += new System.EventHandler(this.numericUpDownDim_TextChanged);
            this.numericUpDownDim1To.ValueChanged += new System.EventHandler(this.numericUpDownDim1To_ValueChanged);
            this.numericUpDownDim1To.LostFocus += new System.EventHandler(this.numericUpDownDim_LostFocus);
            // 
            // numericUpDownDim2To
            // 
            this.numericUpDownDim2To.Enabled = false;
            this.numericUpDownDim2To.Location = new System.Drawing.Point(153, 51);
            this.numericUpDownDim2To.Maximum = new decimal(new int[] { 65534, 0, 0, 0 });
            this.numericUpDownDim2To.Name = "numericUpDownDim2";
            this.numericUpDownDim2To.Size = new System.Drawing.Size(70, 21);
            this.numericUpDownDim2To.TabIndex = 7;
            this.numericUpDownDim2To.TextChanged += new System.EventHandler(this.numericUpDownDim_TextChanged);
            this.numericUpDownDim2To.ValueChanged += new System.EventHandler(this.numericUpDownDim2To_ValueChanged);
            this.numericUpDownDim2To.LostFocus += new System.EventHandler(this.numericUpDownDim_LostFocus);
            // 
            // numericUpDownDim3To
            // 
            this.numericUpDownDim3To.Enabled = false;
            this.numericUpDownDim3To.Location = new System.Drawing.Point(70, 51);
            this.numericUpDownDim3To.Maximum = new decimal(new int[] { 65534, 0, 0, 0 });
            this.numericUpDownDim3To.Name = "numericUpDownDim3";
            this.numericUpDownDim3To.Size = new System.Drawing.Size(70, 21);
            this.numericUpDownDim3To.TabIndex = 4;
            this.numericUpDownDim3To.LostFocus += new System.EventHandler(this.numericUpDownDim_LostFocus);
            // 
            // labelDataType
            // 
            this.labelDataType.BackColor = System.Drawing.Color.Transparent;
            this.labelDataType.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelDataType.Location = new System.Drawing.Point(9, 39);
            this.labelDataType.Name = "labelX3";
            this.labelDataType.Size = new System.Drawing.Size(93, 19);
            this.labelDataType.TabIndex = 3;
            this.labelDataType.Tag = "TXT=TAG_SETTINGS_DATA_TYPE_0";
            this.labelDataType.Text = "&Data Type:";
            // 
            // labelTagName
            // 
            this.labelTagName.BackColor = System.Drawing.Color.Transparent;
            this.labelTagName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelTagName.Location = new System.Drawing.Point(9, 12);
            this.labelTagName.Name = "labelX1";
            this.labelTagName.Size = new System.Drawing.Size(93, 19);
            this.labelTagName.TabIndex = 1;
            this.labelTagName.Tag = "TXT=TAG_SETTINGS_TAG_NAME_0";
            this.labelTagName.Text = "&Tag Name:";
            // 
            // labelAttribute
            // 
            this.labelAttribute.BackColor = System.Drawing.Color.Transparent;
            this.labelAttribute.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelAttribute.Location = new System.Drawing.Point(9, 66);
            this.labelAttribute.Name = "labelX1";
            this.labelAttribute.Size = new System.Drawing.Size(93, 19);
            this.labelAttribute.TabIndex = 5;
            this.labelAttribute.Tag = "TXT=TAG_SETTINGS_ATTRIBUTE_0";
            this.labelAttribute.Text = "&Attribute:";
            // 
            // DlgABMicro800Tag
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(356, 220);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.datatypeCombo);
            this.Controls.Add(this.attributeCombo);
            this.Controls.Add(this.txtTagName);
            this.Controls.Add(this.groupPanel1);
            this.Controls.Add(this.labelDataType);
            this.Controls.Add(this.labelTagName);
            this.Controls.Add(this.labelAttribute);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgABTag";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Tag = "TXT=ALLEN_BRADLEY_TAG_SETTINGS_0";
            this.Text = "Tag Settings";
            this.TitleText = "Tag Settings";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DlgABTag_FormClosed);
            this.Load += new System.EventHandler(this.DlgABTag_Load);
            this.groupPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDim1From)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDim2From)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDim3From)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDim1To)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDim2To)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDim3To)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region Events for controls
        /// <summary>
        /// Strings are localized first, then the combos are filled before InitOtherInformations
        /// selects the edited tag's type and attribute in them.
        /// </summary>
        private void DlgABTag_Load(object sender, EventArgs e)
        {
            Common.Multilang.ResourceManager.Instance.UpdateStrings(this);
            try
            {
                // Must precede InitOtherInformations, whose SelectedItem assignments need the
                // items to be in the lists.
                this.InitComboBoxes();
                this.InitOtherInformations();
            }
            catch (Exception ex)
            {
                // A load failure is logged, not shown, and the dialog opens with whatever was set
                // before it.
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace), null);
            }
        }

        /// <summary>
        /// OK button click
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                // System tags skip the name check because their name box is locked at load; other
                // names must pass ValidateTagOrDataTypeName before any range or tag-list check
                // runs.
                if (!isSysmtemTag &&
                    !ABTagMicro800CommonHelper.ValidateTagOrDataTypeName(txtTagName.Text, false, false, true))
                {
                    string msg = "INVALID_AB_MICRO800_TAG_NAME_0";
                    MessageBoxEx.Show(ResourceManager.Instance.GetString(msg),
                        ResourceManager.Instance.GetString("WNV_ERROR_TITLE_0"), MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    txtTagName.Focus();
                }
                else
                {
                    // A range error shows its own message and focuses the bad row, so nothing else
                    // happens here on failure.
                    if (ValidateDimensionRange())
                    {
                        if (this.isEdit)
                        {
                            if (EditTagInformation())
                            {
                                // On success the caller gets Yes; on failure the dialog stays open
                                // with the name focused so the user can correct it.
                                this.DialogResult = System.Windows.Forms.DialogResult.Yes;
                                this.Close();
                            }
                            else
                            {
                                txtTagName.Focus();
                            }
                        }
                        else
                        {
                            if (AddTagInformation())
                            {
                                this.DialogResult = System.Windows.Forms.DialogResult.Yes;
                                this.Close();
                            }
                            else
                            {
                                txtTagName.Focus();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Unexpected errors are logged and the dialog stays open.
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace), null);
            }
        }

        /// <summary>
        /// Validate dimension range, start must less than end
        /// </summary>
        private bool ValidateDimensionRange()
        {
            // Checks the rows from Dim3 down to Dim1 and stops at the first whose end is below its
            // start; the number passed to the message is the row's label index. Example: Dim2
            // start 5 and end 3 gives the message with 1 and focuses Dim2To.
            bool isRangeValidate = true;
            if (this.numericUpDownDim3To.Value < this.numericUpDownDim3From.Value)
            {
                string msg = "DIMENSION_RANGE_ERROR_0";
                MessageBoxEx.Show(string.Format(ResourceManager.Instance.GetString(msg), 2),
                    ResourceManager.Instance.GetString("WNV_ERROR_TITLE_0"), MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                numericUpDownDim3To.Focus();
                isRangeValidate = false;
            }
            else if (this.numericUpDownDim2To.Value < this.numericUpDownDim2From.Value)
            {
                string msg = "DIMENSION_RANGE_ERROR_0";
                MessageBoxEx.Show(string.Format(ResourceManager.Instance.GetString(msg), 1),
                    ResourceManager.Instance.GetString("WNV_ERROR_TITLE_0"), MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                numericUpDownDim2To.Focus();
                isRangeValidate = false;
            }
            else if (this.numericUpDownDim1To.Value < this.numericUpDownDim1From.Value)
            {
                string msg = "DIMENSION_RANGE_ERROR_0";
                MessageBoxEx.Show(string.Format(ResourceManager.Instance.GetString(msg), 0),
                    ResourceManager.Instance.GetString("WNV_ERROR_TITLE_0"), MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                numericUpDownDim1To.Focus();
                isRangeValidate = false;
            }
            return isRangeValidate;
        }

        /// <summary>
        /// cancel bu'on click
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// datatype combobox selected item changed
        /// </summary>
        private void DatatypeCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The selection is resolved through UserArrayDataTypeDict, so a user array type
                // yields its underlying type with dimensions. The part before '[' becomes
                // dataTypeExceptDim and the rest is counted as dimensions.
                string selectedDataType = datatypeCombo.SelectedItem.ToString();
                string actualDataType = ABTagMicro800ValidateHelper.GetActualUserDefinedArrayDateType(selectedDataType,
                    TCEManager.Instance.DocMgr.ActiveDocument.ABTagInformation.UserArrayDataTypeDict);
                dataTypeExceptDim = actualDataType;
                string actualDimStr = string.Empty;
                if (actualDataType.Contains("["))
                {
                    int dimStartIndex = actualDataType.IndexOf("[");
                    dataTypeExceptDim = actualDataType.Substring(0, dimStartIndex);
                    actualDimStr = actualDataType.Substring(dimStartIndex);
                }
                // Counts the type's own dimensions by splitting on "][" and ",": "[0..9]" gives 1,
                // "[0..9,0..4]" or "[0..9][0..4]" gives 2, and no brackets gives 0.
                arrayCountOfActualDataType =
                    actualDimStr.Split(new string[] { "][", "," }, StringSplitOptions.RemoveEmptyEntries).Length;
                //If is STRING type
                if (string.Equals(datatypeCombo.SelectedItem.ToString(), "STRING"))
                {
                    // STRING turns the Dim1 row into the string length (start box hidden, default
                    // 80) and moves the Dim0/Dim1 labels onto the Dim2 and Dim3 rows. Dim3 starts
                    // disabled; the Dim2 handler enables it once Dim2To is above zero.
                    this.numericUpDownDim1From.Value =
                        this.numericUpDownDim2From.Value =
                            this.numericUpDownDim3From.Value = 0;
                    this.numericUpDownDim1From.Enabled = true;
                    this.numericUpDownDim2From.Enabled = true;
                    this.numericUpDownDim3From.Enabled = false;
                    this.numericUpDownDim1To.Value = 80;
                    this.numericUpDownDim2To.Value =
                        this.numericUpDownDim3To.Value = 0;
                    // The limits are set after the value 80, which fits both the old 0..65534
                    // range and the new 1..252 range.
                    this.numericUpDownDim1To.Minimum = 1;
                    this.numericUpDownDim1To.Maximum = 252;
                    this.numericUpDownDim1To.Enabled = true;
                    this.numericUpDownDim2To.Enabled = true;
                    this.numericUpDownDim3To.Enabled = false;
                    this.numericUpDownDim1From.Visible = false;
                    this.lblDim1.Enabled = true;
                    this.lblDim2.Enabled = true;
                    this.lblDim3.Enabled = false;
                    this.lblDim1.Text = ResourceManager.Instance.GetString("WNV_STRING_SIZE_0");
                    this.lblDim2.Text = ResourceManager.Instance.GetString("DIM_0_0"); //("Dim &0");
                    this.lblDim3.Text = ResourceManager.Instance.GetString("DIM_1_0"); //("Dim &1");
                }
                else
                {
                    // A STRING(n) base reached through a user array type takes one more slot, so
                    // it gets one row fewer than its array dimensions alone would leave.
                    if (dataTypeExceptDim.StartsWith("STRING("))
                    {
                        arrayCountOfActualDataType++;
                    }
                    // Other types show the start box again and put the Dim0/Dim1/Dim2 labels back
                    // on the Dim1/Dim2/Dim3 rows.
                    numericUpDownDim1From.Enabled = true;
                    numericUpDownDim1To.Enabled = true;
                    numericUpDownDim1From.Visible = true;
                    lblDim1.Enabled = true;
                    lblDim1.Text = ResourceManager.Instance.GetString("DIM_0_0"); //("Dim &0");
                    lblDim2.Text = ResourceManager.Instance.GetString("DIM_1_0"); //("Dim &1");
                    lblDim3.Text = ResourceManager.Instance.GetString("DIM_2_0"); //("Dim &2");
                    // Restores the 0..65534 range that STRING narrowed.
                    numericUpDownDim1To.Maximum = 65534;
                    numericUpDownDim1To.Minimum = 0;
                    // Coming from STRING, Dim1To still holds the string size, which would
                    // otherwise read as an array end and enable Dim2.
                    if (lastDataType.Equals("STRING"))
                    {
                        numericUpDownDim1To.Value = 0;
                    }
                    // A row is enabled only when the row before it has a nonzero end: Dim2 needs
                    // Dim1To > 0, and Dim3 needs an enabled Dim2 with Dim2To > 0.
                    this.numericUpDownDim2From.Enabled =
                        this.numericUpDownDim2To.Enabled = this.numericUpDownDim1To.Value > 0;
                    this.lblDim2.Enabled = this.numericUpDownDim2To.Enabled;
                    this.numericUpDownDim3From.Enabled =
                        this.numericUpDownDim3To.Enabled =
                            this.numericUpDownDim2To.Enabled && this.numericUpDownDim2To.Value > 0;
                    this.lblDim3.Enabled = this.numericUpDownDim3To.Enabled;
                    // Slots taken by the type itself disable and zero rows from Dim3 down: one
                    // slot removes Dim3, two remove Dim2 as well, three remove all rows. Example:
                    // a user type resolving to "DINT[0..9,0..4]" has count 2, so only the Dim1 row
                    // stays usable.
                    if (arrayCountOfActualDataType >= 1)
                    {
                        this.numericUpDownDim3From.Enabled = this.numericUpDownDim3To.Enabled = false;
                        this.lblDim3.Enabled = false;
                        this.numericUpDownDim3From.Value = this.numericUpDownDim3To.Value = 0;
                    }
                    if (arrayCountOfActualDataType >= 2)
                    {
                        this.numericUpDownDim2From.Enabled = this.numericUpDownDim2To.Enabled = false;
                        this.lblDim2.Enabled = false;
                        this.numericUpDownDim2From.Value = this.numericUpDownDim2To.Value = 0;
                    }
                    if (arrayCountOfActualDataType >= 3)
                    {
                        this.numericUpDownDim1From.Enabled = this.numericUpDownDim1To.Enabled = false;
                        this.lblDim1.Enabled = false;
                        this.numericUpDownDim1From.Value = this.numericUpDownDim1To.Value = 0;
                    }
                }
                // Recorded on both paths, so the next switch away from STRING resets Dim1To.
                lastDataType = selectedDataType;
            }
            catch (Exception ex)
            {
                // A failure such as a null selection is logged, and the rows keep whatever state
                // they had reached.
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace), null);
            }
        }

        /// <summary>
        /// dimension1 changed
        /// </summary>
        private void numericUpDownDim1To_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Dim2 is available only when Dim1 has a nonzero end and the type itself uses
                // fewer than two slots; otherwise Dim2 is disabled and zeroed.
                if (this.numericUpDownDim1To.Value > 0 && arrayCountOfActualDataType < 2)
                {
                    this.numericUpDownDim2From.Enabled
                        = this.numericUpDownDim2To.Enabled
                            = this.lblDim2.Enabled = true;
                }
                else
                {
                    this.numericUpDownDim2From.Enabled
                        = this.numericUpDownDim2To.Enabled
                            = this.lblDim2.Enabled = false;
                    this.numericUpDownDim2From.Value =
                        this.numericUpDownDim2To.Value = 0;
                    // Called directly because setting Dim2To to 0 raises no ValueChanged when it
                    // was already 0, and Dim3 must still be cleared.
                    this.numericUpDownDim2To_ValueChanged(sender, e);
                }
            }
            catch (Exception ex)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace), null);
            }
        }

        /// <summary>
        /// dimension2 changed
        /// </summary>
        private void numericUpDownDim2To_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Same rule one row further: Dim3 needs Dim2To above zero and a type that uses no
                // slot.
                if (this.numericUpDownDim2To.Value > 0 && arrayCountOfActualDataType < 1)
                {
                    this.numericUpDownDim3From.Enabled
                        = this.numericUpDownDim3To.Enabled
                            = this.lblDim3.Enabled = true;
                }
                else
                {
                    this.numericUpDownDim3From.Enabled
                        = this.numericUpDownDim3To.Enabled
                            = this.lblDim3.Enabled = false;
                    this.numericUpDownDim3From.Value =
                        this.numericUpDownDim3To.Value = 0;
                }
            }
            catch (Exception ex)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace), null);
            }
        }

        private void numericUpDownDim_LostFocus(object sender, EventArgs e)
        {
            NumericUpDown numericUpDown = sender as NumericUpDown;
            // An emptied box still holds its old Value while showing nothing; on leaving, the box
            // is reset to its Minimum and the text rewritten, e.g. 1 for a STRING size and 0
            // otherwise.
            if (numericUpDown != null && string.IsNullOrEmpty(numericUpDown.Text))
            {
                numericUpDown.Value = numericUpDown.Minimum;
                numericUpDown.Text = numericUpDown.Value.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// validate edit text in NumericUpDown
        /// </summary>
        private void numericUpDownDim_TextChanged(object sender, EventArgs e)
        {
            NumericUpDown numericUpDown = sender as NumericUpDown;
            int value;
            // Pushes each typed whole number that lies within range into Value at once, so the
            // ValueChanged handlers enable or clear the next rows while the user is still typing;
            // partial or out-of-range text is ignored here.
            if (numericUpDown != null && int.TryParse(numericUpDown.Text, out value) &&
                value <= numericUpDown.Maximum && value >= numericUpDown.Minimum)
            {
                numericUpDown.Value = value;
            }
        }

        /// <summary>
        /// tag name textbox text changed
        /// </summary>
        private void txtTagName_TextChanged(object sender, EventArgs e)
        {
            // OK is enabled only while the name is not empty; the designer starts it disabled.
            this.btnOk.Enabled = !string.IsNullOrEmpty(this.txtTagName.Text);
        }

        /// <summary>
        /// tagname text box key down
        /// </summary>
        private void txtTagName_KeyDown(object sender, KeyEventArgs e)
        {
            // Recomputed on every key, so any key other than Ctrl+V clears the flag before the
            // next KeyPress.
            this.isPaste = e.KeyData == (Keys.Control | Keys.V);
        }

        /// <summary>
        /// validate characters typed or pasted into the tag name
        /// </summary>
        private void txtTagName_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                // A single-character class with no anchors, tested on one character at a time, so
                // it only asks whether that character is a letter, digit or underscore.
                string tagNamePattern = "([a-z0-9A-Z_])";
                if (isPaste)
                {
                    // Room left under the 40-character limit once the selection is replaced: 35
                    // characters with 5 selected leaves 40 - 30 = 10.
                    int oriLength = this.txtTagName.Text.Length;
                    int selectedTextLen = this.txtTagName.SelectedText.Length;
                    long currentLen = 40 - (oriLength - selectedTextLen);
                    if (currentLen <= 0) return;
                    StringBuilder pasteStr = new StringBuilder();
                    // The clipboard text is filtered rather than rejected. Only letters, digits
                    // and underscores are kept, a leading underscore and an underscore following a
                    // kept underscore are dropped, and nothing more is added once the room reaches
                    // zero. Example: "a__b-c" gives "a_bc".
                    string clipboardText = System.Windows.Forms.Clipboard.GetText(System.Windows.Forms.TextDataFormat.UnicodeText);
                    for (int i = 0; i < clipboardText.Length; i++)
                    {
                        char c = clipboardText[i];
                        if (currentLen > 0 &&
                            System.Text.RegularExpressions.Regex.IsMatch(c.ToString(), tagNamePattern))
                        {
                            if (c != '_' || (pasteStr.Length > 0 && pasteStr[pasteStr.Length - 1] != '_'))
                            {
                                pasteStr.Append(c);
                                currentLen -= c.ToString().Length;
                            }
                        }
                    }
                    DoneModificationForPaste(pasteStr);
                    // Marks the Ctrl+V character handled once the filtered text has been inserted.
                    e.Handled = true;
                }
                else if (e.KeyChar != '\b')
                {
                    // Typing: backspace always passes, any other character outside the class is
                    // swallowed, and an underscore is swallowed when the character before or at
                    // the caret is already an underscore, so "__" cannot be typed.
                    if (!System.Text.RegularExpressions.Regex.IsMatch(e.KeyChar.ToString(), tagNamePattern))
                    {
                        e.Handled = true;
                    }
                    else if (e.KeyChar == '_')
                    {
                        if (this.txtTagName.SelectionStart > 0 &&
                            this.txtTagName.Text[this.txtTagName.SelectionStart - 1] == '_'
                            ||
                            (this.txtTagName.SelectionStart < this.txtTagName.Text.Length &&
                             this.txtTagName.Text[this.txtTagName.SelectionStart] == '_'))
                        {
                            e.Handled = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace), null);
            }
        }

        /// <summary>
        /// formclose function call
        /// </summary>
        private void DlgABTag_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Stops the background refresh if the dialog closes before it ends.
            if (getLastestCRWDataThread != null && getLastestCRWDataThread.IsAlive)
            {
                getLastestCRWDataThread.Abort();
            }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Initial ComboBoxes
        /// </summary>
        private void InitComboBoxes()
        {
            this.InitialDataTypeComboBox();

            this.InitialAttributeComboBox();
        }

        /// <summary>
        /// Initial DataType Combobox
        /// </summary>
        private void InitialDataTypeComboBox()
        {
            // Keeps the current selection across a rebuild, or defaults to DINT on the first fill;
            // atomic types are listed first, then the active document's user-defined types.
            string currentSelectedText = string.Empty;
            if (datatypeCombo.SelectedItem != null)
            {
                currentSelectedText = datatypeCombo.SelectedItem.ToString();
            }
            else
            {
                currentSelectedText = "DINT";
            }
            this.datatypeCombo.Items.Clear();

            foreach (string atomicType in ABMicro800DefaultMemberInfo.Instance.AtomicTypeDictionary.Keys)
            {
                this.datatypeCombo.Items.Add(atomicType);
            }

            foreach (string userDataType in TCEManager.Instance.DocMgr.ActiveDocument.ABTagInformation.UserDefinedDataTypeDict.Keys)
            {
                this.datatypeCombo.Items.Add(userDataType);
            }

            // When the item is found, re-selecting raises SelectedIndexChanged, which sets up the
            // dimension rows for that type.
            datatypeCombo.SelectedItem = currentSelectedText;
        }

        /// <summary>
        /// Initial Attribute ComboBox
        /// </summary>
        private void InitialAttributeComboBox()
        {
            // Two fixed choices; "Read" is what Add and Edit turn into a read-only tag, and
            // "Read/Write" is the default.
            this.attributeCombo.Items.Clear();

            this.attributeCombo.Items.Add("Read/Write");
            this.attributeCombo.Items.Add("Read");

            this.attributeCombo.SelectedItem = "Read/Write";
        }

        /// <summary>
        /// Initial other informations
        /// </summary>
        private void InitOtherInformations()
        {
            // Both add and edit work in the Controller scope.
            this.originalScope = "Controller";
            if (this.isEdit)
            {
                // Edit mode loads the tag of the first selected row, resolved through its root row
                // to the stored UserTagName object.
                UserTagName utn = this.tceMain.ABTagTree.GetStoreUTN(tceMain.ABTagTree.GetRootUTN(this.tceMain.ABTagTree.SelectedRows[0].Index));
                txtTagName.Text = utn.TagName;
                this.originalUserTagName = utn;
                string dataType = utn.DataType;
                this.attributeCombo.SelectedItem = utn.IsReadOnly ? "Read" : "Read/Write";
                // Captured after the selection is made, so CheckForEditing can compare it with the
                // final choice.
                this.originaleAttribute = this.attributeCombo.SelectedItem.ToString();
                // -1 when the type has no array part; the init helpers use it only after checking
                // for '['.
                int dimStartIndex = dataType.IndexOf("[");
                // A STRING(n) type is split into a size and array ranges; every other type places
                // its ranges on the Dim1..Dim3 rows.
                if (dataType.StartsWith("STRING("))
                {
                    InitStringDataType(dataType, dimStartIndex);
                }
                else
                {
                    InitOtherDataType(dataType, dimStartIndex);
                }
                // System tags leave only the attribute and the upper dimension rows editable;
                // isSysmtemTag also makes OK skip name validation.
                if (utn.IsSystemTag)
                {
                    labelTagName.Enabled = false;
                    txtTagName.Enabled = false;
                    labelDataType.Enabled = false;
                    datatypeCombo.Enabled = false;
                    lblDim1.Enabled = false;
                    lblStart.Enabled = false;
                    lblEnd.Enabled = false;
                    numericUpDownDim1From.Enabled = false;
                    numericUpDownDim1To.Enabled = false;
                    isSysmtemTag = true;
                }
            }
        }

        /// <summary>
        /// Init STRING data type
        /// </summary>
        private void InitStringDataType(string dataType, int dimStartIndex)
        {
            // Reads the size between the parentheses: "STRING(80)[0..9]" gives "80".
            string size = dataType.Substring(dataType.IndexOf("(") + 1, dataType.IndexOf(")") - dataType.IndexOf("(") - 1);
            // Selecting STRING first lets the data type handler reset the rows to STRING defaults;
            // the stored values below then overwrite those defaults.
            this.datatypeCombo.SelectedItem = "STRING";
            // Kept with its size, as the edit builds the new type, so that only a size change
            // counts as a type change.
            this.originalDataType = "STRING(" + size + ")";
            this.numericUpDownDim1From.Value = 0;
            // The size goes on the Dim1 end, the row STRING uses for length.
            this.numericUpDownDim1To.Value = Convert.ToInt32(size);
            if (dataType.Contains("["))
            {
                string[] separateCharTemp = new string[] { ".." };
                int dimEndIndex = dataType.IndexOf("]");
                // Text between the first '[' and ']', e.g. "0..9" or "0..9,0..4", kept for the
                // later dimension comparison.
                this.originaleDimensionStr = dataType.Substring(dimStartIndex + 1, dimEndIndex - 1 - dimStartIndex);

                // A single range goes to the Dim2 row; with two ranges, the first goes to Dim3 and
                // the second to Dim2. Each range is split on "..": "0..9" gives start 0 and end 9.
                string[] dimensionArray = this.originaleDimensionStr.Split(new char[] { ',' });
                if (dimensionArray.Length == 1)
                {
                    string dimensionStart = dimensionArray[0].Split(separateCharTemp, StringSplitOptions.RemoveEmptyEntries)[0];
                    string dimensionEnd = dimensionArray[0].Split(separateCharTemp, StringSplitOptions.RemoveEmptyEntries)[1];
                    this.numericUpDownDim2From.Value = Convert.ToInt32(dimensionStart);
                    this.numericUpDownDim2To.Value = Convert.ToInt32(dimensionEnd);
                }
                else if (dimensionArray.Length == 2)
                {
                    string dimensionStart = dimensionArray[0].Split(separateCharTemp, StringSplitOptions.RemoveEmptyEntries)[0];
                    string dimensionEnd = dimensionArray[0].Split(separateCharTemp, StringSplitOptions.RemoveEmptyEntries)[1];
                    this.numericUpDownDim3From.Value = Convert.ToInt32(dimensionStart);
                    this.numericUpDownDim3To.Value = Convert.ToInt32(dimensionEnd);

                    dimensionStart = dimensionArray[1].Split(separateCharTemp, StringSplitOptions.RemoveEmptyEntries)[0];
                    dimensionEnd = dimensionArray[1].Split(separateCharTemp, StringSplitOptions.RemoveEmptyEntries)[1];
                    this.numericUpDownDim2From.Value = Convert.ToInt32(dimensionStart);
                    this.numericUpDownDim2To.Value = Convert.ToInt32(dimensionEnd);
                }
            }
        }

        /// <summary>
        /// Init other data type
        /// </summary>
        private void InitOtherDataType(string dataType, int dimStartIndex)
        {
            // Selecting the base type (the text before '[') first lets the data type handler set
            // up the rows before the stored ranges are written.
            this.datatypeCombo.SelectedItem = dataType.Contains("[") ? dataType.Substring(0, dimStartIndex) : dataType;
            // Stored without dimensions, so only a base type change counts as a type change.
            this.originalDataType = this.datatypeCombo.SelectedItem.ToString();
            if (dataType.Contains("["))
            {
                string[] separateCharTemp = new string[] { ".." };
                int dimEndIndex = dataType.IndexOf("]");
                this.originaleDimensionStr = dataType.Substring(dimStartIndex + 1, dimEndIndex - 1 - dimStartIndex);

                // Ranges are placed from the right: the last range always lands on the Dim1 row,
                // earlier ones on Dim2, then Dim3. This matches the left-to-right layout (Dim3,
                // Dim2, Dim1). Example: "0..9,1..4" puts 0..9 on Dim2 and 1..4 on Dim1.
                string[] dimensionArray = this.originaleDimensionStr.Split(new char[] { ',' });
                if (dimensionArray.Length == 1)
                {
                    string dimensionStart = dimensionArray[0].Split(separateCharTemp, StringSplitOptions.RemoveEmptyEntries)[0];
                    string dimensionEnd = dimensionArray[0].Split(separateCharTemp, StringSplitOptions.RemoveEmptyEntries)[1];
                    this.numericUpDownDim1From.Value = Convert.ToInt32(dimensionStart);
                    this.numericUpDownDim1To.Value = Convert.ToInt32(dimensionEnd);
                }
                else if (dimensionArray.Length == 2)
                {
                    string dimensionStart = dimensionArray[0].Split(separateCharTemp, StringSplitOptions.RemoveEmptyEntries)[0];
                    string dimensionEnd = dimensionArray[0].Split(separateCharTemp, StringSplitOptions.RemoveEmptyEntries)[1];
                    this.numericUpDownDim2From.Value = Convert.ToInt32(dimensionStart);
                    this.numericUpDownDim2To.Value = Convert.ToInt32(dimensionEnd);

                    dimensionStart = dimensionArray[1].Split(separateCharTemp, StringSplitOptions.RemoveEmptyEntries)[0];
                    dimensionEnd = dimensionArray[1].Split(separateCharTemp, StringSplitOptions.RemoveEmptyEntries)[1];
                    this.numericUpDownDim1From.Value = Convert.ToInt32(dimensionStart);
                    this.numericUpDownDim1To.Value = Convert.ToInt32(dimensionEnd);
                }
                else if (dimensionArray.Length == 3)
                {
                    string dimensionStart = dimensionArray[0].Split(separateCharTemp, StringSplitOptions.RemoveEmptyEntries)[0];
                    string dimensionEnd = dimensionArray[0].Split(separateCharTemp, StringSplitOptions.RemoveEmptyEntries)[1];
                    this.numericUpDownDim3From.Value = Convert.ToInt32(dimensionStart);
                    this.numericUpDownDim3To.Value = Convert.ToInt32(dimensionEnd);

                    dimensionStart = dimensionArray[1].Split(separateCharTemp, StringSplitOptions.RemoveEmptyEntries)[0];
                    dimensionEnd = dimensionArray[1].Split(separateCharTemp, StringSplitOptions.RemoveEmptyEntries)[1];
                    this.numericUpDownDim2From.Value = Convert.ToInt32(dimensionStart);
                    this.numericUpDownDim2To.Value = Convert.ToInt32(dimensionEnd);

                    dimensionStart = dimensionArray[2].Split(separateCharTemp, StringSplitOptions.RemoveEmptyEntries)[0];
                    dimensionEnd = dimensionArray[2].Split(separateCharTemp, StringSplitOptions.RemoveEmptyEntries)[1];
                    this.numericUpDownDim1From.Value = Convert.ToInt32(dimensionStart);
                    this.numericUpDownDim1To.Value = Convert.ToInt32(dimensionEnd);
                }
            }
        }

        /// <summary>
        /// Add Tag information
        /// </summary>
        private bool AddTagInformation()
        {
            // The helper works over the tree's tag information; it is disposed after the try block
            // whether validation passed, failed or threw.
            bool isSuccess = true;
            ABTagMicro800CommonHelper abTagCommonHelper = new ABTagMicro800CommonHelper(tceMain.ABTagTree.ABTagInformation);
            try
            {
                string currentScope = "Controller";
                string currentDataType = this.datatypeCombo.SelectedItem.ToString();
                string dimensionString = string.Empty;
                // STRING becomes STRING(n), with n taken from the Dim1 end, and its array part
                // comes from the Dim2/Dim3 rows only; other types take all three rows.
                if (currentDataType.Equals("STRING"))
                {
                    currentDataType = currentDataType + "(" + this.numericUpDownDim1To.Value + ")";
                    dimensionString = this.tceMain.ABTagTree.GetMicro800DimensionStringForDataTypeString(this.numericUpDownDim2From,
                        this.numericUpDownDim3From,
                        this.numericUpDownDim2To,
                        this.numericUpDownDim3To, true);
                }
                else
                {
                    dimensionString = this.tceMain.ABTagTree.GetMicro800DimensionString(this.numericUpDownDim1From,
                        this.numericUpDownDim2From,
                        this.numericUpDownDim3From,
                        this.numericUpDownDim1To,
                        this.numericUpDownDim2To,
                        this.numericUpDownDim3To, true);
                }
                // Only the exact "Read" entry makes the tag read-only.
                bool isReadOnly = this.attributeCombo.SelectedItem.ToString().Equals("Read");
                List<UserTagName> currentScopeUtnList = tceMain.ABTagTree.ABTagInformation.ProgramDict[currentScope].TagNameList;

                // An empty original type means the row-count check subtracts no existing rows.
                if (ValidateTag(abTagCommonHelper, currentScopeUtnList, currentScope, currentDataType, dimensionString, string.Empty, tceMain.ABTagTree.ABTagInformation.ProgramDict[currentScope].TotalRowCount))
                {
                    DoneModificationForAdd(abTagCommonHelper, currentScopeUtnList, currentScope, currentDataType, dimensionString, isReadOnly);
                }
                else
                {
                    isSuccess = false;
                }
            }
            catch (Exception ex)
            {
                isSuccess = false;
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace), null);
            }
            abTagCommonHelper.Dispose();
            return isSuccess;
        }

        /// <summary>
        /// Validate tag whether it can be added
        /// </summary>
        private bool ValidateTag(ABTagMicro800CommonHelper abTagCommonHelper, List<UserTagName> tagNameList, string currentScope, string currentDataType, string dimensionString, string originalDataType, long originalTotalRowCount)
        {
            // Three checks in order, each showing its own error and skipping the rest: the name is
            // not already in the list, the name plus its subtag names fit the length limit, and
            // the program's row count stays within 100000 after the change.
            bool isSuccess = true;
            if (abTagCommonHelper.ValidateDuplicate(this.txtTagName.Text, tagNameList))
            {
                if (abTagCommonHelper.ValidateTotalLengthForTagIncludeSubTags(this.txtTagName.Text, currentScope, currentDataType, dimensionString))
                {
                    long totalRowCountOriginal = 0;
                    if (!string.IsNullOrEmpty(originalDataType))
                    {
                        totalRowCountOriginal = abTagCommonHelper.GetTotalRowCount(originalDataType);
                    }

                    long totalRowCount =
                        abTagCommonHelper.GetTotalRowCount(currentDataType + dimensionString);
                    // Row budget: the program's current total, minus the rows of the type being
                    // replaced, plus the rows of the new type. Example: a total of 99,990, an old
                    // type of 10 rows and a new one of 20 give 100,000, which passes; 21 rows
                    // would fail.
                    if (originalTotalRowCount - totalRowCountOriginal + totalRowCount > 100000)
                    {
                        isSuccess = false;
                        MessageBoxEx.Show(ResourceManager.Instance.GetString("TCE_TOTAL_ROW_COUNT_OVER_RANGE_0"),
                             ResourceManager.Instance.GetString("WNV_ERROR_TITLE_0"),
                             MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    isSuccess = false;
                    MessageBoxEx.Show(
                        ResourceManager.Instance.GetString("INVALID_TAG_NAME_TOTAL_LENGTH_0"),
                        ResourceManager.Instance.GetString("WNV_ERROR_TITLE_0"),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                isSuccess = false;
                MessageBoxEx.Show(string.Format(ResourceManager.Instance.GetString("TAG_NAME_ALREADY_EXISTS_0"), this.txtTagName.Text),
                     ResourceManager.Instance.GetString("WNV_ERROR_TITLE_0"),
                     MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return isSuccess;
        }

        /// <summary>
        /// Done modification for ADD
        /// </summary>
        private void DoneModificationForAdd(ABTagMicro800CommonHelper abTagCommonHelper, List<UserTagName> tagNameList, string currentScope, string currentDataType, string dimensionString, bool isReadOnly)
        {
            // Built from the name, the base type plus dimensionString, and the read-only flag.
            UserTagName tag = new UserTagName(null, this.txtTagName.Text, currentDataType + dimensionString, false, null, isReadOnly, false, true);
            // Added to the list the caller took from the program; the program's list is then
            // replaced by a copy sorted by name.
            tagNameList.Add(tag);

            var program = tceMain.ABTagTree.ABTagInformation.ProgramDict[currentScope];
            // The row total grows by the new type's rows, keeping the budget that ValidateTag
            // checks up to date.
            program.TotalRowCount += abTagCommonHelper.GetTotalRowCount(tag.DataType);
            program.TagNameList = tagNameList.OrderBy(item => item.TagName).ToList();

            // Subtags are built for the new tag, passing true as the fifth argument only when the
            // base type is a user-defined data type.
            if (tceMain.ABTagTree.ABTagInformation.UserDefinedDataTypeDict.ContainsKey(currentDataType))
            {
                abTagCommonHelper.ReadSubTagInformation(tag, this.txtTagName.Text, currentDataType + dimensionString,
                    currentScope, true, false, null, null, true);
            }
            else
            {
                abTagCommonHelper.ReadSubTagInformation(tag, this.txtTagName.Text, currentDataType + dimensionString,
                    currentScope, false, false, null, null, true);
            }
            // Saved to the working path right after the in-memory change; the tree is then
            // refreshed with no name to keep selected.
            abTagCommonHelper.SaveToTagFile(tceMain.DocMgr.WorkingPath, tceMain.DocMgr.ActiveDocument);
            if (string.Equals(currentScope, this.originalScope))
            {
                tceMain.ABTagTree.RefreshTreeAndKeepSelection(tceMain.ABTagTree.ABTagInformation.ProgramDict[this.originalScope].TagNameList, "", "", "");
            }
        }

        /// <summary>
        /// Edit Tag Information
        /// </summary>
        private bool EditTagInformation()
        {
            // Returns true without changing anything when the full type, the name and the
            // read-only flag are all unchanged; otherwise validates and applies the edit.
            bool isSuccess = false;
            string currentScope = "Controller";
            string currentDataType = this.datatypeCombo.SelectedItem.ToString();
            string currentAttribute = this.attributeCombo.SelectedItem.ToString();
            string dimensionString = string.Empty;
            if (currentDataType.Equals("STRING"))
            {
                currentDataType = currentDataType + "(" + this.numericUpDownDim1To.Value + ")";
                dimensionString = this.tceMain.ABTagTree.GetMicro800DimensionStringForDataTypeString(this.numericUpDownDim2From,
                    this.numericUpDownDim3From,
                    this.numericUpDownDim2To,
                    this.numericUpDownDim3To, true);
            }
            else
            {
                dimensionString = this.tceMain.ABTagTree.GetMicro800DimensionString(this.numericUpDownDim1From,
                    this.numericUpDownDim2From,
                    this.numericUpDownDim3From,
                    this.numericUpDownDim1To,
                    this.numericUpDownDim2To,
                    this.numericUpDownDim3To, true);
            }
            bool isReadOnly = this.attributeCombo.SelectedItem.ToString().Equals("Read");

            if (!string.Equals(currentDataType + dimensionString, this.originalUserTagName.DataType)
                || !string.Equals(this.txtTagName.Text, this.originalUserTagName.TagName)
                || isReadOnly != this.originalUserTagName.IsReadOnly)
            {
                ABTagMicro800CommonHelper abTagCommonHelper =
                    new ABTagMicro800CommonHelper(tceMain.ABTagTree.ABTagInformation);
                try
                {
                    List<UserTagName> currentScopeUtnList = tceMain.ABTagTree.ABTagInformation.ProgramDict[currentScope].TagNameList;

                    // Stays empty when the scope differs, so no old rows are subtracted in the row
                    // check.
                    string originDataType = String.Empty;
                    if (String.Equals(currentScope, originalScope))
                    {
                        // The edited tag is left out so the duplicate check cannot match the tag
                        // against itself, and its old type is passed so its rows are not counted
                        // twice.
                        currentScopeUtnList = currentScopeUtnList.Where(tag => !String.Equals(tag.TagName, originalUserTagName.TagName)).ToList();
                        originDataType = originalUserTagName.DataType;
                    }

                    // This filtered copy, not the program's list, is the list the tag is added
                    // back to and that becomes the sorted program list.
                    if (ValidateTag(abTagCommonHelper, currentScopeUtnList, currentScope, currentDataType, dimensionString, originDataType, tceMain.ABTagTree.ABTagInformation.ProgramDict[currentScope].TotalRowCount))
                    {
                        isSuccess = DoneModificationForEdit(abTagCommonHelper, currentScopeUtnList, currentScope,
                                currentDataType, dimensionString, isReadOnly, currentAttribute);
                    }
                    else
                    {
                        isSuccess = false;
                    }
                }
                catch (Exception ex)
                {
                    // An exception leaves isSuccess false, so the dialog stays open.
                    ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace), null);
                }
                abTagCommonHelper.Dispose();
            }
            else
            {
                // No change is reported as success, so the dialog closes without saving.
                isSuccess = true;
            }
            return isSuccess;
        }

        /// <summary>
        /// Done modification for EDIT
        /// </summary>
        /// <returns>判断是否已经修改</returns>
        private bool DoneModificationForEdit(ABTagMicro800CommonHelper abTagCommonHelper, List<UserTagName> tagNameList, string currentScope, string currentDataType, string dimensionString, bool isReadOnly, string currentAttribute)
        {
            bool isReturnSuccess = false;
            //Store orignial dataType
            var utnDataType = this.originalUserTagName.DataType;
            var utn = this.originalUserTagName;
            // The first edit blocks until the constructor's background refresh has set
            // resetHandler; later clicks skip the wait because the signal was already consumed.
            if (isOkButtonFirstClicked)
            {
                isOkButtonFirstClicked = false;
                resetHandler.WaitOne();
            }
            // Keyed by the upper-cased tag file name, then by device key; searched for entries
            // that reference this tag.
            var currentCRWDataDict = TCEManager.Instance.CurrentCRWDataDict;

            bool crwDataChanged = false;
            bool isSuccess = true;
            string finalTagName = this.originalUserTagName.TagName;
            string newFinalTagName = this.txtTagName.Text;

            List<string> usedDeviceList = new List<string>();
            // CheckForEditing may apply the edit itself after a Yes (setting crwDataChanged) or
            // cancel it (isSuccess becomes false after a No).
            CheckForEditing(currentCRWDataDict, abTagCommonHelper, tagNameList, ref usedDeviceList, finalTagName, newFinalTagName, currentDataType, dimensionString, ref crwDataChanged, ref isSuccess, isReadOnly, currentAttribute);

            // No used entry was affected, so the edit is applied here.
            if (!crwDataChanged && isSuccess)
            {
                DoneEditModification(abTagCommonHelper, tagNameList, utn, currentScope, currentDataType, dimensionString, finalTagName, isReadOnly);

                // A rename of a tag that is in use: each entry gets the new name through the
                // replace map, and nothing is removed.
                if (!crwDataChanged && !string.Equals(finalTagName, newFinalTagName) && usedDeviceList.Count > 0)
                {
                    TCEManager.Instance.ABDialog_ValidateAndRemoveDevice(this, new ValidateAndRemoveDeviceEventArgs(ValidateDeviceMode.TagChanged, new List<string>(), GetReplaceDeviceDict(usedDeviceList, finalTagName, newFinalTagName)));
                    // Marked so the CRW data is reloaded and pushed back to the native tags below.
                    crwDataChanged = true;
                }
            }

            if (isSuccess)
            {
                if (crwDataChanged)
                {
                    // DoneEditModification set IsOperationDoneOutOfTCE, so this synchronous call
                    // really reloads the CRW data before UpdateCRWDataForABNativeTag uses it.
                    this.GetLastestCRWData();
                    TCEManager.Instance.UpdateCRWDataForABNativeTag(TCEManager.Instance.DocMgr.ActiveDocument, false);
                }
                // The tree is refreshed with the old name, the new name and the old type.
                tceMain.ABTagTree.RefreshTreeAndKeepSelection(tceMain.ABTagTree.ABTagInformation.ProgramDict[originalScope].TagNameList, finalTagName, newFinalTagName, utnDataType);
                isReturnSuccess = true;
            }
            return isReturnSuccess;
        }

        /// <summary>
        /// check usedDevice and dimension edit->delete changes
        /// </summary>
        private void CheckForEditing(
            Dictionary<string, Dictionary<string, List<DeviceInfo>>> currentCRWDataDict, ABTagMicro800CommonHelper abTagCommonHelper,
            List<UserTagName> tagNameList, ref List<string> usedDeviceList,
            string finalTagName,
            string newFinalTagName, string currentDataType, string dimensionString, ref bool crwDataChanged,
            ref bool doneModification, bool isReadOnly, string currentAttribute)
        {
            // The lookup key is the upper-cased tag file name.
            string fileName = tceMain.DocMgr.ActiveDocument.TagFileName.ToUpperInvariant();
            var utn = this.originalUserTagName;
            var currentScope = "Controller";
            var dataTypeExceptDim = ABTagMicro800ValidateHelper.GetActualUserDefinedArrayDateType(utn.DataType, tceMain.DocMgr.ActiveDocument.ABTagInformation.UserArrayDataTypeDict);
            // Prefix for member references: "Name[" when the stored type resolves to an array,
            // "Name." otherwise. Example: tag Motor of a structure matches "Motor" and
            // "Motor.Speed" but not "Motor2".
            string finalTagNamePrefix = dataTypeExceptDim.Contains("[") ? finalTagName + "[" : finalTagName + ".";

            if (currentCRWDataDict != null && currentCRWDataDict.ContainsKey(fileName))
            {
                // usedDeviceList is replaced with the keys that refer to this tag; with no CRW
                // data for the file it stays empty and no question is asked.
                usedDeviceList = currentCRWDataDict[fileName]
                    .Where(value => string.Equals(value.Key, finalTagName) || value.Key.StartsWith(finalTagNamePrefix))
                    .Select(value => value.Key).ToList();
                if (usedDeviceList.Count > 0)
                {
                    string dataTypeModified = string.Format(ResourceManager.Instance.GetString("TAG_IS_IN_USE_0"),
                        originalUserTagName.TagName);
                    string attrubuteModified = string.Format(
                        ResourceManager.Instance.GetString("MODIFIE_TAG_IS_IN_USE_0"),
                        originalUserTagName.TagName);
                    // Three cases, checked in order: the base type changed, the attribute was
                    // tightened from Read/Write to Read, or only the dimensions changed. The first
                    // two ask once; on Yes they apply the edit, remove every used entry and pass a
                    // rename map.
                    if (!Equals(this.originalDataType, currentDataType))
                    {
                        if (MessageBoxEx.Show(dataTypeModified, ResourceManager.Instance.GetString("WNV_ERROR_TITLE_0"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                        {
                            var replaceDevice = GetReplaceDeviceDict(usedDeviceList, finalTagName, newFinalTagName);
                            crwDataChanged = true;
                            DoneEditModification(abTagCommonHelper, tagNameList, utn, currentScope, currentDataType, dimensionString, finalTagName, isReadOnly);
                            TCEManager.Instance.ABDialog_ValidateAndRemoveDevice(this, new ValidateAndRemoveDeviceEventArgs(ValidateDeviceMode.DataTypeChanged, usedDeviceList, replaceDevice));
                        }
                        else
                        {
                            // No keeps everything as it was and makes OK fail, leaving the dialog
                            // open.
                            doneModification = false;
                        }
                    }
                    else if (originaleAttribute.Equals("Read/Write") && currentAttribute.Equals("Read"))
                    {
                        if (MessageBoxEx.Show(attrubuteModified, ResourceManager.Instance.GetString("WNV_ERROR_TITLE_0"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                        {
                            var replaceDevice = GetReplaceDeviceDict(usedDeviceList, finalTagName, newFinalTagName);
                            crwDataChanged = true;
                            DoneEditModification(abTagCommonHelper, tagNameList, utn, currentScope, currentDataType, dimensionString, finalTagName, isReadOnly);
                            TCEManager.Instance.ABDialog_ValidateAndRemoveDevice(this, new ValidateAndRemoveDeviceEventArgs(ValidateDeviceMode.DataTypeChanged, usedDeviceList, replaceDevice));
                        }
                        else
                        {
                            doneModification = false;
                        }
                    }
                    else
                    {
                        List<string> removeDeviceList;
                        List<string> replaceDeviceList;
                        // Dimensions only: the user is asked only when some used entries fall
                        // outside the new ranges. Those entries are removed and the rest are
                        // renamed if the name changed; when none fall outside,
                        // DoneModificationForEdit applies the edit.
                        if (this.CheckDimensionChangesAndUsedTagWillDelete(usedDeviceList, dimensionString, out removeDeviceList, out replaceDeviceList))
                        {
                            if (MessageBoxEx.Show(dataTypeModified, ResourceManager.Instance.GetString("WNV_ERROR_TITLE_0"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                            {
                                var replaceDevice = GetReplaceDeviceDict(replaceDeviceList, finalTagName, newFinalTagName);
                                DoneEditModification(abTagCommonHelper, tagNameList, utn, currentScope, currentDataType, dimensionString, finalTagName, isReadOnly);
                                TCEManager.Instance.ABDialog_ValidateAndRemoveDevice(this, new ValidateAndRemoveDeviceEventArgs(ValidateDeviceMode.TagChanged, removeDeviceList, replaceDevice));
                                crwDataChanged = true;
                            }
                            else
                            {
                                doneModification = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get replaced string dict
        /// </summary>
        private Dictionary<string, string> GetReplaceDeviceDict(List<string> originalDeviceList, string originalTagName, string newTagName)
        {
            // Maps each entry to the new name by swapping its leading tag name: Motor to Pump
            // turns "Motor[3].Speed" into "Pump[3].Speed". An unchanged name yields an empty map.
            var replaceDeviceDict = new Dictionary<string, string>();
            if (!string.Equals(originalTagName, newTagName))
            {
                int tagNameLen = originalTagName.Length;

                foreach (string originalDevice in originalDeviceList)
                {
                    replaceDeviceDict.Add(originalDevice, newTagName + originalDevice.Substring(tagNameLen));
                }
            }
            return replaceDeviceDict;
        }

        /// <summary>
        /// Done edit tag modification
        /// </summary>
        private void DoneEditModification(ABTagMicro800CommonHelper abTagCommonHelper, List<UserTagName> tagNameList, UserTagName utn, string currentScope, string currentDataType, string dimensionString, string originalTagName, bool isReadOnly)
        {
            // A tag moved to another scope is first taken out of its old program's list.
            if (!string.Equals(currentScope, this.originalScope))
            {
                tceMain.ABTagTree.ABTagInformation.ProgramDict[originalScope].TagNameList.Remove(utn);
            }

            // The rename comes first, and the old row count is read while DataType still holds the
            // old type.
            ABTagMicro800ValidateHelper.RenameTagName(utn, txtTagName.Text);
            long originalTotalRowCount = abTagCommonHelper.GetTotalRowCount(utn.DataType);

            utn.DataType = currentDataType + dimensionString;
            utn.Scope = currentScope;
            utn.IsReadOnly = isReadOnly;
            tagNameList.Add(utn);
            var program = tceMain.ABTagTree.ABTagInformation.ProgramDict[currentScope];
            // Adjusts the program total by the difference: going from 10 rows to 25 adds 15, and a
            // shrink subtracts.
            program.TotalRowCount += (abTagCommonHelper.GetTotalRowCount(utn.DataType) - originalTotalRowCount);

            program.TagNameList = tagNameList.OrderBy(item => item.TagName).ToList();
            utn.IsNeedExpand = false;
            // The old children are kept aside and cleared on the tag, so ReadSubTagInformation
            // builds a fresh subtree; ValidateSubTags then matches the old children against it.
            var oriSubTagList = utn.ChildTagNameList;
            utn.ChildTagNameList = null;
            utn.IsAllExpanded = false;

            if (tceMain.ABTagTree.ABTagInformation.UserDefinedDataTypeDict.ContainsKey(currentDataType))
            {
                abTagCommonHelper.ReadSubTagInformation(utn, this.txtTagName.Text, currentDataType + dimensionString, currentScope, true, false, null, null, true);
            }
            else
            {
                abTagCommonHelper.ReadSubTagInformation(utn, this.txtTagName.Text, currentDataType + dimensionString, currentScope, false, false, null, null, true);
            }
            // Must run after the new subtree exists, because it looks subtags up by name in the
            // updated tag information.
            this.ValidateSubTags(oriSubTagList, tceMain.ABTagTree.ABTagInformation, currentScope);
            abTagCommonHelper.SaveToTagFile(tceMain.DocMgr.WorkingPath, tceMain.DocMgr.ActiveDocument);

            // Marks the CRW data as stale, so the next GetLastestCRWData call reloads it.
            tceMain.IsOperationDoneOutOfTCE = true;
        }

        /// <summary>
        /// Validate sub tags, recursion
        /// </summary>
        private void ValidateSubTags(List<UserTagName> subTagList, ICore.Data.ABTagInformation abTagInformation, string scope)
        {
            // Walks the old subtree of an edited tag. An old subtag that has an ID, or whose
            // parent has one, is looked up by name in the new structure. If found, its ID,
            // UsedTagIDDict entry and expand state move to the new object and its children are
            // checked; if not, its expand state is dropped and its ID released. Subtags with
            // neither just pass the walk on to their children.
            if (subTagList != null && subTagList.Count > 0)
            {
                foreach (UserTagName subTag in subTagList)
                {
                    if (subTag.ID != -1 || (subTag.ParentTag != null && subTag.ParentTag.ID != -1))
                    {
                        StringBuilder err = new StringBuilder(); UserTagName tag;
                        List<string> splitedTag = ABTagMicro800ValidateHelper.GetAttributesOfTag(subTag.TagName);
                        if (ABTagMicro800ValidateHelper.ValidateABMicro800ControllerTagByScope(abTagInformation, scope, splitedTag, err, "ALL", out tag, false))
                        {
                            tag.Scope = scope;
                            this.UpdateExpandStateDictForAll(subTag, tag);
                            // Only a subtag that holds an ID itself hands that ID over; one
                            // matched only because of its parent keeps the new object's ID.
                            if (subTag.ID != -1)
                            {
                                tag.ID = subTag.ID;
                                if (abTagInformation.UsedTagIDDict.ContainsKey(tag.ID))
                                {
                                    abTagInformation.UsedTagIDDict[tag.ID] = tag;
                                }
                            }
                            if (subTag.ChildTagNameList != null && subTag.ChildTagNameList.Count > 0)
                            {
                                ValidateSubTags(subTag.ChildTagNameList, abTagInformation, scope);
                            }
                        }
                        else
                        {
                            if (tceMain.ABTagTree.ExpandStateDict.ContainsKey(subTag))
                            {
                                tceMain.ABTagTree.ExpandStateDict.Remove(subTag);
                            }
                            ABTagMicro800ValidateHelper.AddUnUsedID(abTagInformation, subTag.ID);
                        }
                    }
                    else if (subTag.ChildTagNameList != null && subTag.ChildTagNameList.Count > 0)
                    {
                        ValidateSubTags(subTag.ChildTagNameList, abTagInformation, scope);
                    }
                }
            }
        }

        /// <summary>
        /// check dimension chanes
        /// </summary>
        private bool CheckDimensionChangesAndUsedTagWillDelete(List<string> usedDeviceList, string newDimensionStr, out List<string> removeDeviceList, out List<string> replaceDeviceList)
        {
            // Returns true only when some used entries must be removed; the two out lists split
            // the used entries for the caller.
            bool isNeedToDelete = false;
            removeDeviceList = new List<string>();
            replaceDeviceList = new List<string>();
            try
            {
                // Strips the outer brackets so the new text can be compared with
                // originaleDimensionStr, which holds only the text between the brackets.
                newDimensionStr = newDimensionStr.TrimStart("[".ToCharArray()).TrimEnd("]".ToCharArray());
                if (!string.Equals(this.originaleDimensionStr, newDimensionStr))
                {
                    string[] originalDimensionArray = this.originaleDimensionStr.Split(new char[] { ',' });
                    string[] newDimensionArray = newDimensionStr.Split(new char[] { ',' });
                    // With the same number of dimensions on both sides, a dimension counts as
                    // shrunk when its end went down or its start went up. Example: 0..9 to 0..4
                    // shrinks (9 > 4); 0..9 to 0..12 does not, and then nothing is removed.
                    if (originalDimensionArray.Length == newDimensionArray.Length &&
                        !string.IsNullOrEmpty(this.originaleDimensionStr) && !string.IsNullOrEmpty(newDimensionStr))
                    {
                        bool isDimensionDelete = false;
                        string[] separateCharTemp = new string[] { ".." };
                        for (int i = 0; i < originalDimensionArray.Length; i++)
                        {
                            //original
                            string originStart = originalDimensionArray[i].Split(separateCharTemp, StringSplitOptions.RemoveEmptyEntries)[0];
                            string originEnd = originalDimensionArray[i].Split(separateCharTemp, StringSplitOptions.RemoveEmptyEntries)[1];
                            //new
                            string newStart = newDimensionArray[i].Split(separateCharTemp, StringSplitOptions.RemoveEmptyEntries)[0];
                            string newEnd = newDimensionArray[i].Split(separateCharTemp, StringSplitOptions.RemoveEmptyEntries)[1];

                            if (Convert.ToInt32(originEnd) > Convert.ToInt32(newEnd) ||
                                Convert.ToInt32(originStart) < Convert.ToInt32(newStart))
                            {
                                isDimensionDelete = true;
                                break;
                            }
                        }
                        if (isDimensionDelete)
                        {
                            // Once a shrink is found, each used entry is tested against the new
                            // ranges; entries outside them go to removeDeviceList, the rest to
                            // replaceDeviceList.
                            foreach (string tagName in usedDeviceList)
                            {
                                if (CheckRemoveTag(tagName, newDimensionArray))
                                {
                                    removeDeviceList.Add(tagName);
                                }
                                else
                                {
                                    replaceDeviceList.Add(tagName);
                                }
                            }
                            isNeedToDelete = removeDeviceList.Count > 0;
                        }
                    }
                    else
                    {
                        // The number of dimensions changed, or the tag gained or lost its array
                        // part: every used entry is marked for removal.
                        isNeedToDelete = true;
                        removeDeviceList = usedDeviceList;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace), null);
            }
            // After a logged exception, whatever had been decided before it is returned.
            return isNeedToDelete;
        }

        /// <summary>
        /// check whether the tag will be removed or not
        /// </summary>
        /// <returns>is remove</returns>
        private bool CheckRemoveTag(string tagName, string[] newDimensionArray)
        {
            bool isRemove = false;
            try
            {
                // Reads the indexes between the entry's first '[' and ']' and splits them on ',':
                // "Motor[7].Speed" gives 7, "T[1,3]" gives 1 and 3.
                int dimStartIndex = tagName.IndexOf("[");
                int dimEndIndex = tagName.IndexOf("]");
                string[] numberStrArray = tagName.Substring(dimStartIndex + 1, dimEndIndex - 1 - dimStartIndex).Split(new char[] { ',' });
                // An entry with a different number of indexes than dimensions is kept. An index
                // outside its new start..end removes the entry: with a new range of 0..4, index 7
                // is removed and index 2 is kept.
                if (numberStrArray.Length == newDimensionArray.Length)
                {
                    for (int j = 0; j < newDimensionArray.Length; j++)
                    {
                        string[] separateCharTemp = new string[] { ".." };
                        //new
                        string newStart = newDimensionArray[j].Split(separateCharTemp, StringSplitOptions.RemoveEmptyEntries)[0];
                        string newEnd = newDimensionArray[j].Split(separateCharTemp, StringSplitOptions.RemoveEmptyEntries)[1];
                        //deviceString
                        string deviceValueStr = numberStrArray[j];

                        if (Convert.ToInt32(newEnd) < Convert.ToInt32(deviceValueStr) ||
                            Convert.ToInt32(newStart) > Convert.ToInt32(deviceValueStr))
                        {
                            isRemove = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A parse failure is logged and the entry counts as not removed.
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace), null);
            }
            return isRemove;
        }

        private void GetLastestCRWData()
        {
            // Runs first on the background thread and again after an edit that touched device
            // data. It reloads only when the data is marked stale or was never loaded, then clears
            // the stale mark.
            try
            {
                //Update CRWDataDicts 
                if (this.tceMain.IsOperationDoneOutOfTCE || TCEManager.Instance.CurrentCRWDataDict == null)
                {
                    TCEManager.Instance.CRW_GetLastestCRWData(this, new EventArgs());
                    this.tceMain.IsOperationDoneOutOfTCE = false;
                }
            }
            catch (Exception ex)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace), null);
            }
            finally
            {
                // Signals even after an exception, so the first edit's WaitOne is not left waiting
                // on a failed refresh.
                resetHandler.Set();
            }
        }

        private void UpdateExpandStateDictForAll(UserTagName originalUTN, UserTagName newUTN)
        {
            this.UpdateExpandStateDict(originalUTN, newUTN);
            // Moves the expand state for the matched tag, then for each pair of ancestors in step,
            // stopping as soon as either chain has no parent.
            while (originalUTN.ParentTag != null && newUTN.ParentTag != null)
            {
                this.UpdateExpandStateDict(originalUTN.ParentTag, newUTN.ParentTag);
                originalUTN = originalUTN.ParentTag;
                newUTN = newUTN.ParentTag;
            }
        }

        private void UpdateExpandStateDict(UserTagName originalUTN, UserTagName newUTN)
        {
            // The dictionary is keyed by tag object, so a rebuilt tag must be re-keyed to keep its
            // expanded or collapsed state.
            if (this.tceMain.ABTagTree.ExpandStateDict.ContainsKey(originalUTN))
            {
                PlusState plusState = this.tceMain.ABTagTree.ExpandStateDict[originalUTN];
                this.tceMain.ABTagTree.ExpandStateDict.Remove(originalUTN);
                this.tceMain.ABTagTree.ExpandStateDict.Add(newUTN, plusState);
            }
        }

        private void DoneModificationForPaste(StringBuilder sb)
        {
            // Puts the filtered text in place of the selection and moves the caret just past it:
            // "AB|CD" with "xy" pasted gives "ABxy|CD". Setting Text raises TextChanged, which
            // updates the OK button.
            if (sb.Length > 0)
            {
                int afterSelectPos = this.txtTagName.SelectionStart + sb.Length;
                // At the end of the text there is nothing after the selection to keep.
                if (this.txtTagName.SelectionStart < this.txtTagName.Text.Length)
                {
                    this.txtTagName.Text = this.txtTagName.Text.Substring(0, this.txtTagName.SelectionStart)
                                           + sb.ToString()
                                           + this.txtTagName.Text.Substring(this.txtTagName.SelectionStart +
                                                                            this.txtTagName.SelectedText.Length);
                }
                else
                {
                    this.txtTagName.Text = this.txtTagName.Text.Substring(0, this.txtTagName.SelectionStart)
                                           + sb.ToString();
                }
                this.txtTagName.Select(afterSelectPos, 0);
                this.txtTagName.ScrollToCaret();
            }
        }
        #endregion
    }
}
