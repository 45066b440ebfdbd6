/*
 * Shows the active document's devices in an editable grid bound to the document's "DeviceTable",
 * with a tree view that is hidden while the grid is shown. Column widths and visibility come from
 * ConfigManager display settings, and width changes are written back to those settings so later
 * rebuilds reuse them. Comment cells are limited by UTF-8 byte count, not only by character count.
 * ConstructDataGrid moves to the UI thread, waits on TCEManager's WaitHandler, binds and formats
 * the grid, then applies the settings. ExtractDevice and ExtractDeviceFromRow build detached
 * Device copies from the device dictionary, and a mouse press can drag a serialized copy out of
 * the grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Reflection;
using System.IO;
using System.Text;
using System.Xml;
using VELRELIN.ICore.Data;
using VELRELIN.ICore.Interfaces;
using VELRELIN.Core;
using Config;
using DevComponents.AdvTree;
using Common;
using Common.Multilang;
using TCE.Properties;
using DevComponents.DotNetBar;
using TCE.Window;
using CONST = Common.Defines.CONST;
using DataGridViewWatermarkCell = Common.DataViewAutoFilter.DataGridViewWatermarkCell;
using DocumentManager = Data.DocumentManager;

namespace VELRELIN.Controls
{
    public partial class TCEMain : UserControl
    {
        #region variable declaration
        private event Common.Defines.ErrorHandlerDelegate TCEMainError;
        /// <summary>
        /// Raised again with the same sender and args whenever crefWnd raises its own
        /// RefreshCRWMessage, through the delegate added in the constructor.
        /// </summary>
        public event EventHandler<EventArgs> RefreshCRWMessage;
        public event EventHandler<EventArgs> DockCrossRefWindow;
        private Bitmap bitMinus;
        private Bitmap bitPlus;
        /// <summary>
        /// Set in SetGridSettings from the IsBit flag of the selected operand's device property. It
        /// keeps its previous value when the operand has no entry, and it decides whether the image
        /// column is shown.
        /// </summary>
        private bool IsBitDevice = false;
        private Bitmap bitBlank = new Bitmap(10, 10);
        private bool IsSort = true;
        private Rectangle rect;
        private int LastKeyPressed = 0;
        private string currentCellData = string.Empty;
        private Cursor currentCursor = null;
        private DataGridViewCell LastSelectedCell = null;
        private bool IsAllowDrag = false;
        private bool IsUnAlocatedReplaced = false;
        private bool NeedToUpdateView = false;
        private int SelectedRowID = 0;
        private int SelectedColumnID = 0;
        private System.Drawing.Color selectionColor = System.Drawing.Color.FromArgb(172, 209, 254);
        private System.Drawing.Pen selectionPen = new System.Drawing.Pen(Color.Black, 1);

        public List<string> EditedDevices = new List<string>();

        private bool setCurrentCell = false;
        private XmlDocument docDelete;
        private XmlNode xmlNodeDelete;

        public DelUsedColClicked delUsedColClicked;
        public FuncOptionalTagValidate funcOptionalTagValidate;
        /// <summary>
        /// Wraps GenericTable.DefaultView and is the grid's DataSource, so sorting and filtering on
        /// that view show up in the grid.
        /// </summary>
        private BindingSource devBind;
        /// <summary>
        /// SetGridSettings reads its Text and SelectedItem to choose the watermark, read-only state
        /// and bit-device handling.
        /// </summary>
        private DevComponents.DotNetBar.Controls.ComboBoxEx OperandCombo;
        /// <summary>
        /// Holds the active document's "DeviceTable", fetched again on every ConstructDataGrid.
        /// </summary>
        private DataTable dtGeneric;
        private DocumentManager docMgr;
        private bool generatingDevices;

        /// <summary>
        /// The cross-reference windows and the validator are created with the control, so the
        /// CRefWnd and CRefEditorWnd properties never start out null.
        /// </summary>
        private TCE.Window.CrossRefWnd crefWnd = new TCE.Window.CrossRefWnd();
        private TCE.Window.CRWEditorWindow crefEditorWnd = new TCE.Window.CRWEditorWindow();
        private TCEValidator tagValidator = new TCEValidator();
        #endregion variable declaration

        #region Controls

        private System.ComponentModel.IContainer components = null;
        public DevComponents.DotNetBar.Controls.DataGridViewX TCEGridView;
        private DevComponents.DotNetBar.LabelItem FindLabel;
        private System.Windows.Forms.ToolTip TCEMainTooltip;
        private DevComponents.DotNetBar.ButtonItem FindClose;
        private DevComponents.DotNetBar.TextBoxItem FindBox;
        private DevComponents.DotNetBar.ButtonItem FindFilter;
        private DevComponents.DotNetBar.ButtonItem FindPrev;
        private DevComponents.DotNetBar.ButtonItem FindNext;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        public System.Windows.Forms.ContextMenuStrip ctxtGridMenu;
        private DevComponents.DotNetBar.Bar FindBarCheckBox;
        private DevComponents.DotNetBar.CheckBoxItem chkAllocation;
        private DevComponents.DotNetBar.CheckBoxItem chkTag;
        private DevComponents.DotNetBar.CheckBoxItem chkCommnet;
        private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn1;
        private System.Windows.Forms.ImageList imgGrid;
        private System.Windows.Forms.DataGridViewImageColumn ColImage;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem mnuShowHide;
        private System.Windows.Forms.ToolStripSeparator mnuSeparatorOnTop;
        private System.Windows.Forms.ToolStripMenuItem mnuOnTop;
        private DevComponents.DotNetBar.CheckBoxItem chkHideTag;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem mnuAllenBradleyFormat;
        private System.Windows.Forms.ToolStripMenuItem mnuIDECPLCFormat;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevComponents.AdvTree.NodeConnector nodeConnector1;
        private DevComponents.DotNetBar.ElementStyle elementStyle1;
        public DevComponents.AdvTree.AdvTree TCETreeView;
        private DevComponents.DotNetBar.ElementStyle elementStyle2;
        private DevComponents.AdvTree.ColumnHeader TagName;
        private DevComponents.AdvTree.ColumnHeader DataType;
        private DevComponents.AdvTree.ColumnHeader Used;
        public DevComponents.DotNetBar.ButtonItem btnAddABTag;
        public DevComponents.DotNetBar.ButtonItem btnEditABTag;
        public DevComponents.DotNetBar.ButtonItem Delete;
        public System.Windows.Forms.ToolStripMenuItem mnuDelete;
        public DevComponents.DotNetBar.ButtonItem Cut;
        public DevComponents.DotNetBar.ButtonItem Copy;
        public DevComponents.DotNetBar.ButtonItem Paste;
        public DevComponents.DotNetBar.ButtonItem Import;
        public DevComponents.DotNetBar.ButtonItem Export;
        public DevComponents.DotNetBar.ButtonItem CrossRef;
        public System.Windows.Forms.ToolStripMenuItem mnuCut;
        public System.Windows.Forms.ToolStripMenuItem mnuCopy;
        public System.Windows.Forms.ToolStripMenuItem mnuPaste;
        public System.Windows.Forms.ToolStripMenuItem mnuFind;
        public System.Windows.Forms.ToolStripMenuItem mnuImport;
        public System.Windows.Forms.ToolStripMenuItem mnuExport;
        public System.Windows.Forms.ToolStripMenuItem mnuCrossReference;
        private System.Windows.Forms.ToolStripMenuItem mnuDeviceAddressformat;
        public System.Windows.Forms.ToolStripMenuItem mnuShowHideDatatype;
        public System.Windows.Forms.ToolStripMenuItem mnuShowHideTag;
        public System.Windows.Forms.ToolStripMenuItem mnuShowHideComment;
        public DevComponents.DotNetBar.Bar ToolBar;
        private DevComponents.DotNetBar.ElementStyle elementStyle3;
        public DevComponents.DotNetBar.Bar FindBar;
        public System.Windows.Forms.Panel Findpanel;
        public DevComponents.DotNetBar.ButtonItem buttonItem1;

        #endregion

        #region Constructor

        /// <summary>
        /// ctor for TCEMain class
        /// </summary>
        public TCEMain()
        {
            // ResizeRedraw repaints the whole control on resize. UserPaint, AllPaintingInWmPaint
            // and OptimizedDoubleBuffer together make all painting happen in WM_PAINT through an
            // off-screen buffer, which reduces flicker.
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // Loads the INI settings before the controls are built, so the TceDispSettting values
            // that SetGridSettings reads and ColumnWidthChanged writes are already filled in.
            ConfigManager.Instance.ReadINIConfig();
            InitializeComponent();
            bitMinus = TCE.Properties.Resources.Minus;
            bitPlus = TCE.Properties.Resources.Plus;
            // The control uses the shared TCEManager's document manager. Devices and every
            // ActiveDocument access below go through it.
            DocMgr = TCEManager.Instance.DocMgr;
            TCEGridView.Name = "TCEGrid";
            TCEGridView.Dock = DockStyle.Fill;
            // No blank new-row line appears, and single cells can be selected in groups. With
            // StandardTab false, Tab moves between cells instead of leaving the grid.
            TCEGridView.AllowUserToAddRows = false;
            TCEGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            TCEGridView.MultiSelect = true;
            TCEGridView.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            TCEGridView.StandardTab = false;
            TCEGridView.Refresh();
            TCEGridView.BindingContextChanged += new EventHandler(TCEGridView_BindingContextChanged);
            // The grid's other handlers are attached once here. Calling SubscribeEvents again
            // would attach each handler a second time.
            SubscribeEvents();
            // Forwards the cross-reference window's refresh message to this control's subscribers.
            // The null check makes it do nothing when no one is subscribed.
            crefWnd.RefreshCRWMessage += delegate (object sender, EventArgs e) { if (RefreshCRWMessage != null) RefreshCRWMessage(sender, e); };

            // The custom grid cursor is loaded from an embedded resource. If assigning it fails,
            // the grid falls back to the default cursor.
            Stream myStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("TCE.Resources.CROSS01.CUR");
            currentCursor = new Cursor(myStream);
            try
            {
                TCEGridView.Cursor = currentCursor;
            }
            catch
            {
                TCEGridView.Cursor = Cursors.Default;
            }

        }

        #endregion

        #region Private Accessor properties

        private BindingSource DeviceBind
        {
            get { return devBind; }
            set { devBind = value; }
        }
        public TCE.Window.CrossRefWnd CRefWnd
        {
            get { return crefWnd; }
            set { crefWnd = value; }
        }

        public TCE.Window.CRWEditorWindow CRefEditorWnd
        {
            get { return crefEditorWnd; }
            set { crefEditorWnd = value; }
        }

        /// <summary>
        /// CrossRef Tag Validation routines
        /// </summary>
        private TCEValidator TagValidator
        {
            get { return tagValidator; }
            set { tagValidator = value; }
        }

        private DataTable GenericTable
        {
            get { return dtGeneric; }
            set { dtGeneric = value; }
        }

        /// <summary>
        /// Read through DocMgr.ActiveDocument on every access, so it always reflects the document
        /// that is currently active. The lookups below strip spaces from the key first.
        /// </summary>
        private Dictionary<string, IDevice> Devices
        {
            get { return DocMgr.ActiveDocument.Devices; }
        }

        /// <summary>
        /// Property that holds Document Manager object
        /// </summary>
        public DocumentManager DocMgr
        {
            get { return docMgr; }
            set { docMgr = value; }
        }

        public bool GeneratingDevices
        {
            get { return generatingDevices; }
            set { generatingDevices = value; }
        }

        #endregion

        #region Private Operations

        /// <summary>
        /// Initialize ABTreeView
        /// </summary>
        public void InitializeTCETreeView()
        {
            // The first column header depends on the host PLC. For "ROC Protocol" it shows the
            // allocation-number header, otherwise the tag-name header. All header texts come from
            // ResourceManager.
            if (DocMgr.ActiveDocument.PrgFile.HostPLCName == "ROC Protocol")
            {
                TCETreeView.Columns[0].Text = ResourceManager.Instance.GetString("ALLOCATION_NO_0");

            }
            else
            {
                TCETreeView.Columns[0].Text = ResourceManager.Instance.GetString("TAG_NAME_0");
            }

            TCETreeView.Columns[1].Text = ResourceManager.Instance.GetString("DATA_TYPE_0");
            TCETreeView.Columns[2].Text = ResourceManager.Instance.GetString("USED_0");
        }
        #endregion
        #region Properties

        /// <summary>
        /// Get Device from required row on TCE main datagrid
        /// </summary>
        /// <param name="RowIndex">RowIndex</param>
        /// <returns>TCE device from datagrid</returns>
        private Device ExtractDeviceFromRow(int RowIndex)
        {
            // Builds a new Device instead of returning the dictionary entry, so edits to the
            // result leave the stored device untouched. Any exception, such as a null cell value
            // in ToString, makes the method return null.
            try
            {
                IDevice device0;
                Device device = new Device();
                string keyStr = TCEGridView[CONST.GRID_ALLOC_INDEX_FOR_REPLACE, RowIndex].Value.ToString();//Device key

                // The key cell is looked up with spaces removed: a key cell of "D 100" finds the
                // entry "D100". When nothing matches, only the grid values set below fill the
                // device.
                if (Devices.TryGetValue(keyStr.Replace(" ", ""), out device0)) //load device from device dictionary
                {
                    device.AllocationNo = device0.AllocationNo;
                    device.Tag = device0.Tag;
                    device.Comment = device0.Comment;
                    device.ProgramFileName = device0.ProgramFileName;
                    device.DevProp = device0.DevProp;
                    device.Type = device0.Type;
                    device.Key = device0.Key.Replace(" ", "");
                    device.DeviceAddress = device0.DeviceAddress;
                    device.DeviceID = device0.DeviceID;
                    device.Bit = device0.Bit;
                    device.PortNo = device0.PortNo;
                    device.DeviceType = device0.DeviceType;
                    // Cross references are cloned one by one, so the returned device's list is
                    // separate from the stored one.
                    foreach (CrossReference CR in device0.CrossRefList)
                    {
                        device.CrossRefList.Add(CR.Clone());
                    }
                }
                // Grid values override the copied ones, so unsaved edits in the row win.
                // AllocationNo comes from the duplicate-allocation column, and Key keeps the
                // grid's spacing even though the dictionary copy stripped it.
                device.AllocationNo = TCEGridView[CONST.GRID_DUPLICATE_ALLOCATION_NO_0, RowIndex].Value.ToString();
                device.Tag = TCEGridView[CONST.GRID_TAG_INDEX, RowIndex].Value.ToString();
                device.Comment = TCEGridView[CONST.GRID_COMMENT_INDEX, RowIndex].Value.ToString();
                device.DeviceType = TCEGridView[CONST.GRID_DEVICES_INDEX, RowIndex].Value.ToString();
                device.Key = TCEGridView[CONST.GRID_ALLOC_INDEX_FOR_REPLACE, RowIndex].Value.ToString();
                device.TagFileName = DocMgr.ActiveDocument.TagFileName;
                // Handed to DocMgr.setDeviceProp only after every field, including TagFileName,
                // has been set.
                DocMgr.setDeviceProp(device);
                return device;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a detached Device for a key, like ExtractDeviceFromRow, but takes nothing from
        /// the grid. DeviceType is worked out here rather than copied. A null keyStr throws inside
        /// the try, so the method returns null.
        /// </summary>
        public Device ExtractDevice(string keyStr)
        {
            try
            {
                IDevice device0;
                Device device = new Device();

                if (Devices.TryGetValue(keyStr.Replace(" ", ""), out device0)) //load device from device dictionary
                {
                    device.AllocationNo = device0.AllocationNo;
                    device.Tag = device0.Tag;
                    device.Comment = device0.Comment;
                    device.ProgramFileName = device0.ProgramFileName;
                    device.DevProp = device0.DevProp;
                    device.Type = device0.Type;
                    device.Key = device0.Key.Replace(" ", "");
                    device.DeviceAddress = device0.DeviceAddress;
                    device.DeviceID = device0.DeviceID;
                    device.Bit = device0.Bit;
                    device.PortNo = device0.PortNo;
                    foreach (CrossReference CR in device0.CrossRefList)
                    {
                        device.CrossRefList.Add(CR.Clone());
                    }
                }
                else//empty tag
                {

                    // A key with no dictionary entry gives a device whose AllocationNo and Key are
                    // keyStr with its spaces left in, and whose Tag and Comment are empty.
                    device.AllocationNo = keyStr;
                    device.Tag = "";
                    device.Comment = "";
                    device.Key = keyStr;
                }
                //Set device Type,check if allocn no is empty for unallocated tag
                if (string.IsNullOrEmpty(device.AllocationNo))
                {
                    device.DeviceType = ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME");
                }
                else
                {
                    //To check the availability of device under current key	
                    IDeviceProperty mout = DocMgr.GetDeviceProperty(DocMgr.ActiveDocument, device.AllocationNo, false);
                    if (mout != null)
                    {
                        device.DeviceType = mout.DisplayText;
                    }
                    else
                    {
                        device.DeviceType = ResourceManager.Instance.GetString("INVALID_OUT_OF_OPERAND_RANGE");
                    }
                }
                device.TagFileName = DocMgr.ActiveDocument.TagFileName;
                DocMgr.setDeviceProp(device);
                return device;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Get the column index based on the column name
        /// </summary>
        /// <param name="colName">Column name</param>
        /// <returns>Column Index</returns>
        private int GetColIndex(string colName)
        {
            // Linear scan that returns the index of the first column whose Name compares equal
            // under the culture-sensitive CompareTo, or -1 when no column matches.
            foreach (DataGridViewColumn dgvClm in TCEGridView.Columns)
            {
                if (dgvClm.Name.CompareTo(colName) == 0)
                {
                    return dgvClm.Index;
                }
            }
            return -1;
        }
        #endregion

        #region Events

        private void SubscribeEvents()
        {
            TCEGridView.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(TCEGridView_EditingControlShowing);
            TCEGridView.CellBeginEdit += new DataGridViewCellCancelEventHandler(TCEGridView_CellBeginEdit);
            TCEGridView.CellEndEdit += new DataGridViewCellEventHandler(TCEGridView_CellEndEdit);
            TCEGridView.CellMouseMove += new DataGridViewCellMouseEventHandler(TCEGridView_CellMouseMove);
            TCEGridView.DataError += new DataGridViewDataErrorEventHandler(TCEGridView_DataError);
            TCEGridView.KeyDown += new KeyEventHandler(TCEGridView_KeyDown);
            TCEGridView.RowPostPaint += new DataGridViewRowPostPaintEventHandler(TCEGridView_RowPostPaint);
            TCEGridView.CellMouseDoubleClick += new DataGridViewCellMouseEventHandler(TCEGridView_CellMouseDoubleClick);
            TCEGridView.CellMouseClick += new DataGridViewCellMouseEventHandler(TCEGridView_CellMouseClick);
            TCEGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.TCEGridView_CellFormatting);
            TCEGridView.CellValidating += new DataGridViewCellValidatingEventHandler(TCEGridView_CellValidating);
            TCEGridView.SelectionChanged += new EventHandler(TCEGridView_SelectionChanged);
            TCEGridView.MouseDown += new MouseEventHandler(TCEGridView_MouseDown);
            TCEGridView.Enter += new EventHandler(TCEGridView_Enter);
            TCEGridView.Leave += new EventHandler(TCEGridView_Leave);
            TCEGridView.ColumnWidthChanged += new DataGridViewColumnEventHandler(TCEGridView_ColumnWidthChanged);
            TCEGridView.Scroll += new ScrollEventHandler(TCEGridView_Scroll);
            TCEGridView.KeyUp += new KeyEventHandler(TCEGridView_KeyUp);
            TCEGridView.CurrentCellChanged += new EventHandler(TCEGridView_CurrentCellChanged);
        }


        /// <summary>
        /// Event that occurrs when TCEGridView cell editing control is showing to enforce text length for Editing the cell
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event Args</param>
        private void TCEGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // The Tag and Comment editors both get the Ctrl+Backspace handler. The -= before +=
            // keeps it attached only once, because the grid reuses the same editing TextBox across
            // edits. The cast assumes a TextBox editing control.
            if (TCEGridView.CurrentCell.ColumnIndex == ((int)TCEGridViewColumns.Tag))
            {
                TextBox tb = (TextBox)e.Control;
                tb.KeyDown -= new KeyEventHandler(CommentTextBox_KeyDown);
                tb.KeyDown += new KeyEventHandler(CommentTextBox_KeyDown);
            }

            if (TCEGridView.CurrentCell.ColumnIndex == ((int)TCEGridViewColumns.Comment))
            {
                TextBox tb = (TextBox)e.Control;
                tb.KeyDown -= new KeyEventHandler(CommentTextBox_KeyDown);
                tb.KeyDown += new KeyEventHandler(CommentTextBox_KeyDown);
                
                // If already the comment size is greater than the maximum allowed size, then do not limit the length.
                if (System.Text.Encoding.UTF8.GetByteCount(TCEGridView.CurrentCell.Value.ToString()) == CONST.MAX_SIZE_OF_COMMENTBOX)
                {
                    tb.MaxLength = TCEGridView.CurrentCell.Value.ToString().Length;
                }
                else
                {
                    tb.MaxLength = CONST.MAX_SIZE_OF_COMMENTBOX;
                }
            }
        }


        /// <summary>
        /// Event that occurrs when the delete key is pressed.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event Args</param>
        private void CommentTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+Backspace is suppressed and replaced. A selection is deleted, or else the one
            // character before the caret is removed: "abc" with the caret at 2 becomes "ac" with
            // the caret at 1. With the caret at 0 nothing changes.
            if (e.KeyCode == Keys.Back && e.Modifiers == Keys.Control)
            {
                e.SuppressKeyPress = true;
                int CursorPosition = ((TextBox)sender).SelectionStart;
                if (!string.IsNullOrEmpty(((TextBox)sender).SelectedText))
                {
                    ((TextBox)sender).SelectedText = "";                   
                }
                else
                {
                    // Assigning Text moves the caret, so SelectionStart is put back one place left
                    // of where it was.
                    if (CursorPosition != 0)
                    {
                        ((TextBox)sender).Text = ((TextBox)sender).Text.Remove(CursorPosition - 1, 1);
                        ((TextBox)sender).SelectionStart = CursorPosition - 1;
                    }                   
                }
            }
        }


        /// <summary>
        /// Event that occurrs when the textbox key is down.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event Args</param>
        private void EditTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Acts only on Comment cells, or when there is no current cell. Backspace, Delete and
            // Ctrl+V restore the full MaxLength that TextChanged may have lowered, and TextChanged
            // trims the result back by bytes afterwards.
            if (TCEGridView.CurrentCell != null && TCEGridView.CurrentCell.ColumnIndex != (int)TCEGridViewColumns.Comment)
                return;

            if (e.KeyCode == Keys.Back)
            {
                    ((TextBox)sender).MaxLength = CONST.MAX_SIZE_OF_COMMENTBOX;
            }

            if (e.KeyCode == Keys.Delete)
            {
                ((TextBox)sender).MaxLength = CONST.MAX_SIZE_OF_COMMENTBOX;
                return;
            }
            if (e.KeyCode == Keys.V && e.Modifiers == Keys.Control)
            {
                ((TextBox)sender).MaxLength = CONST.MAX_SIZE_OF_COMMENTBOX;
            }
        }

        /// <summary>
        /// Event that occurrs when the User Input value length is changing
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event Args</param>
        private void EditTextBox_TextChanged(object sender, EventArgs e)
        {
            // Trims characters from the end until the UTF-8 size is at most the limit, then pins
            // MaxLength to the trimmed length. If the text is one byte over the limit because of a
            // final 3-byte character, that character is removed and the text ends 2 bytes under
            // the limit. At exactly the limit, nothing is removed but MaxLength is still pinned.
            if (TCEGridView.CurrentCell != null && TCEGridView.CurrentCell.ColumnIndex != (int)TCEGridViewColumns.Comment)
                return;
            string tempText = string.Empty;
            tempText = ((TextBox)sender).Text;
            int size = Encoding.UTF8.GetByteCount(tempText);

            if (size >= CONST.MAX_SIZE_OF_COMMENTBOX)
            {
                while (size > CONST.MAX_SIZE_OF_COMMENTBOX)
                {
                    tempText = tempText.Remove(tempText.Length - 1, 1);
                    size = Encoding.UTF8.GetByteCount(tempText);
                }
                ((TextBox)sender).MaxLength = tempText.Length;
                ((TextBox)sender).Text = tempText;
            }
        }

        /// <summary>
        /// Event triggers when current cell changes
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event Args</param>
        private void TCEGridView_CurrentCellChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        ///  Event that occurrs when the key up event is triggered.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event Args</param>
        private void TCEGridView_KeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Event that occurrs when the column width changes
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event Args</param>
        private void TCEGridView_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            // Each watched column stores its new width in the display settings, which
            // SetGridSettings reads back. These TCEGridViewColumns indices and the CONST indices
            // used there must point to the same columns for widths to survive a rebuild.
            if (e.Column.Index == (int)TCEGridViewColumns.Comment)
            {
                ConfigManager.Instance.TceDispSettting.CommnetWidth = TCEGridView.Columns[(int)TCEGridViewColumns.Comment].Width;
            }
            if (e.Column.Index == (int)TCEGridViewColumns.Allocation)
            {
                ConfigManager.Instance.TceDispSettting.AddressWidth = TCEGridView.Columns[(int)TCEGridViewColumns.Allocation].Width;
            }
            if (e.Column.Index == (int)TCEGridViewColumns.Tag)
            {
                ConfigManager.Instance.TceDispSettting.TagWidth = TCEGridView.Columns[(int)TCEGridViewColumns.Tag].Width;
            }

            if (e.Column.Index == (int)TCEGridViewColumns.Used)
            {
                ConfigManager.Instance.TceDispSettting.UsedWidth = TCEGridView.Columns[(int)TCEGridViewColumns.Used].Width;
            }

        }

        #region Drag and Drop Events
        /// <summary>
        /// Sets selected device If the user has just clicked on row, which has been empty till now
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">Mouse Event</param>
        private void TCEGridView_MouseDown(object sender, MouseEventArgs e)
        {
            // Only runs when IsAllowDrag is set. Hit-test indices of -1, meaning a header or empty
            // space, end the press without a drag.
            if (IsAllowDrag)
            {
                DataGridView.HitTestInfo hitTest = TCEGridView.HitTest(e.X, e.Y);
                if (hitTest.RowIndex == -1 || hitTest.ColumnIndex == -1)
                    return;

                // ExtractDeviceFromRow returns null on failure, and then no drag starts.
                Device dev = ExtractDeviceFromRow(hitTest.RowIndex);
                if (dev == null)
                    return;
                // ProgramFileName is replaced with the program file's TagFileName before the
                // device is serialized to a string. DoDragDrop then runs a copy drag and returns
                // only when the drop ends.
                dev.ProgramFileName = DocMgr.ActiveDocument.PrgFile.TagFileName;
                string xmlDev = dev.Serialize();
                DoDragDrop(xmlDev, DragDropEffects.Copy);
            }
        }

        #endregion

        /// <summary>
        /// Creates new TCEGrid
        /// </summary>
        private void ConstructDataGrid()
        {
            try
            {

                // Off the UI thread, the caller blocks on WaitHandler until it is signaled, then
                // Invoke runs this same method on the UI thread and waits for it to finish.
                if (this.InvokeRequired)
                {
                    ReconstructDataGrid del = new ReconstructDataGrid(ConstructDataGrid);
                    TCEManager.Instance.WaitHandler.WaitOne();
                    this.Invoke(del);
                }
                else
                {
                    // Showing the grid hides the tree, since the two views take turns. The grid is
                    // rebound to a new BindingSource over the table's DefaultView.
                    GenericTable = DocMgr.ActiveDocument.AssociatedDataTables("DeviceTable");
                    TCEGridView.Visible = true;
                    TCETreeView.Visible = false;
                    DeviceBind = new BindingSource(GenericTable.DefaultView, null);
                    TCEGridView.DataSource = DeviceBind;
                    TCEGridView.Columns[CONST.GRID_COMMENT_INDEX].DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
                    FormatDataGrid();
                    // The handle is reset after the grid is bound and formatted, so a later
                    // background call waits until something signals it again. The context menu and
                    // the settings are applied after that.
                    TCEManager.Instance.WaitHandler.Reset();
                    ConstructContextMenu();
                    SetGridSettings();
                }
            }
            catch (Exception)
            {
            }
           
        }

        /// <summary>
        /// Set Grid column widths and visibility
        /// </summary>
        public void SetGridSettings()
        {
            try
            {
                // Widths come from the persisted display settings, which ColumnWidthChanged keeps
                // up to date.
                TCEGridView.Columns[CONST.GRID_COMMENT_INDEX].Width = ConfigManager.Instance.TceDispSettting.CommnetWidth;
                TCEGridView.Columns[CONST.GRID_ALLOC_INDEX].Width = ConfigManager.Instance.TceDispSettting.AddressWidth;
                TCEGridView.Columns[CONST.GRID_TAG_INDEX].Width = ConfigManager.Instance.TceDispSettting.TagWidth;
                TCEGridView.Columns[CONST.GRID_USED_INDEX].Width = ConfigManager.Instance.TceDispSettting.UsedWidth;

                TCEGridView.Columns[CONST.GRID_COMMENT_INDEX].Visible = ConfigManager.Instance.TceDispSettting.ShowCommentCoulmn;
                TCEGridView.Columns[CONST.GRID_TAG_INDEX].Visible = ConfigManager.Instance.TceDispSettting.ShowTagCoulmn;
                // The show/hide menu checks follow the same settings.
                mnuShowHideComment.Checked = ConfigManager.Instance.TceDispSettting.ShowCommentCoulmn;
                mnuShowHideTag.Checked = ConfigManager.Instance.TceDispSettting.ShowTagCoulmn;
                // This value stays only in the unallocated case. Otherwise the else branch below
                // sets ReadOnly again.
                TCEGridView.Columns[CONST.GRID_ALLOC_INDEX].ReadOnly = TCEManager.Instance.IsDeviceAddreesEditable;
                // When an editor document is active, the allocation column is painted light gray.
                if (DocMgr.activeEditorDocument != null)
                    TCEGridView.Columns[CONST.GRID_ALLOC_INDEX].DefaultCellStyle.BackColor = Color.LightGray;

                // For the unallocated operand, the tag column template gets a prompt watermark and
                // the comment column is hidden, whatever ShowCommentCoulmn says. Changing the
                // template affects cells created from it.
                if (OperandCombo.Text == ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME"))
                {
                    ((DataGridViewWatermarkCell)TCEGridView.Columns[ResourceManager.Instance.GetString("TAG_NAME_0")].CellTemplate).WatermarkText = ResourceManager.Instance.GetString("ENTER_NEW_TAG_NAME");
                    TCEGridView.Columns[CONST.GRID_COMMENT_INDEX].Visible = false;
                }
                else
                {
                    // Read-only when an editor document is active or the editable flag is set. The
                    // out-of-range operand also forces read-only.
                    TCEGridView.Columns[CONST.GRID_ALLOC_INDEX].ReadOnly = (DocMgr.activeEditorDocument != null || TCEManager.Instance.IsDeviceAddreesEditable) ? true : false;
                    ((DataGridViewWatermarkCell)TCEGridView.Columns[ResourceManager.Instance.GetString("TAG_NAME_0")].CellTemplate).WatermarkText = string.Empty;
                    if (OperandCombo.Text == ResourceManager.Instance.GetString("INVALID_OUT_OF_OPERAND_RANGE"))
                    {
                        TCEGridView.Columns[CONST.GRID_ALLOC_INDEX].ReadOnly = true;
                    }
                }

                // IsBitDevice changes only when the operand has a device property. The image
                // column then shows when it is a bit device and the header's operand combo is set
                // to "ALL".
                if (DocMgr.ActiveDocument.DeviceProperties.ContainsKey(OperandCombo.SelectedItem.ToString()))
                    IsBitDevice = DocMgr.ActiveDocument.DeviceProperties[OperandCombo.SelectedItem.ToString()].IsBit;
                TCEGridView.Columns[CONST.GRID_IMAGE_INDEX].Visible = IsBitDevice;

                if (IsBitDevice && ((ComboBox)TCEManager.Instance.TCEHdr.ShowOperandCombo).SelectedItem.ToString() != ResourceManager.Instance.GetString("ALL_0"))
                    TCEGridView.Columns[CONST.GRID_IMAGE_INDEX].Visible = false;

                // Word-type editor filters disable the editor header's bit input and hide the
                // image column.
                if (TCEManager.Instance.EditorFilter == "WORD_R" || TCEManager.Instance.EditorFilter == "WORD_RW" || TCEManager.Instance.EditorFilter == "WORD_R_RW")
                {
                    TCEManager.Instance.TCEHdrEditor.ipBit.Enabled = false;
                    TCEGridView.Columns[CONST.GRID_IMAGE_INDEX].Visible = false;
                }


                // Each Sort call sorts by one column, so the order left in place is ascending by
                // the ALLOWSORT column.
                TCEGridView.Sort(TCEGridView.Columns[CONST.GRID_DEVICES_INDEX], System.ComponentModel.ListSortDirection.Ascending);
                TCEGridView.Sort(TCEGridView.Columns[CONST.GRID_ALLOWSORT_INDEX], System.ComponentModel.ListSortDirection.Ascending);

            }
            catch
            { }
        }

        /// <summary>
        /// Set AD treeview settings
        /// </summary>
        public void SetABTreeSettings()
        {
            // Tree column visibility and pixel widths come from the tree display settings, and the
            // datatype menu check follows the same setting.
            TCETreeView.Columns[1].Visible = ConfigManager.Instance.TceTreeDispSettting.ShowABDatatypeColumn;
            TCETreeView.Columns[0].Width.Absolute = ConfigManager.Instance.TceTreeDispSettting.ABTagWidth;
            TCETreeView.Columns[1].Width.Absolute = ConfigManager.Instance.TceTreeDispSettting.ABDataTypeWidth;
            TCETreeView.Columns[2].Width.Absolute = ConfigManager.Instance.TceTreeDispSettting.ABUsedWidth;
            mnuShowHideDatatype.Checked = ConfigManager.Instance.TceTreeDispSettting.ShowABDatatypeColumn;
        }

        #endregion

    }
}
