using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Common.Multilang;
using Config;
using VELRELIN.Commands;
using Data.Core;

namespace VELRELIN.Controls
{
    /// <summary>
    /// Menu, toolbar and tree handlers that the designer wires, and the members other parts call.
    /// </summary>
    public partial class TCEMain : UserControl
    {
        /// <summary>
        /// Set when tags were changed outside the editor, so the cross-reference data are read
        /// again before they are used.
        /// </summary>
        public bool IsOperationDoneOutOfTCE { get; set; }

        /// <summary>
        /// The AB native tag tree of the Logix and Micro800 tag files.
        /// </summary>
        public ABNativeHighPerformanceTagDataTree ABTagTree { get; set; }

        /// <summary>
        /// While the host simulates the program, tags and comments can't be changed.
        /// </summary>
        public void SetSimulationStatus(bool isSimulationOn)
        {
            TCEGridView.ReadOnly = isSimulationOn;
            Cut.Enabled = Paste.Enabled = Delete.Enabled = Import.Enabled = !isSimulationOn;
            mnuCut.Enabled = mnuPaste.Enabled = mnuDelete.Enabled = mnuImport.Enabled = !isSimulationOn;
        }

        /// <summary>
        /// Appends the empty row of the unallocated list, keyed after the row with key csid.
        /// </summary>
        public void AddNewDevice(int csid)
        {
            DataRow row = GenericTable.NewRow();
            row[0] = 0;
            row[1] = ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME");
            row[2] = string.Empty;
            row[5] = 0;
            row[6] = 0;
            row[7] = csid + 1;
            row[9] = string.Empty;
            GenericTable.Rows.Add(row);
        }

        /// <summary>
        /// Scrolls back to the cell that was shown first when the edit began.
        /// </summary>
        public void KeepRowSelected()
        {
            if (SelectedRowID < TCEGridView.Rows.Count && SelectedColumnID < TCEGridView.Columns.Count
                && TCEGridView.Rows[SelectedRowID].Visible && TCEGridView.Columns[SelectedColumnID].Visible)
                TCEGridView.FirstDisplayedCell = TCEGridView[SelectedColumnID, SelectedRowID];
        }

        /// <summary>
        /// Finds the Device element below node whose tag is tagName.
        /// </summary>
        public void FindNode(XmlNode node, string tagName, ref XmlNode foundNode)
        {
            if (node == null || foundNode != null)
                return;
            if (node.Name == "Device" && node.Attributes[0].Value == tagName)
            {
                foundNode = node;
                return;
            }
            foreach (XmlNode child in node.ChildNodes)
                FindNode(child, tagName, ref foundNode);
        }

        /// <summary>
        /// Imports tags and comments from a file the user picks; the AB tag tree imports an .L5K or
        /// CSV tag export instead.
        /// </summary>
        public void ImportEvent()
        {
            Document doc = DocMgr.ActiveDocument;
            if (TCETreeView.Visible && doc.ABTagInstance != null)
            {
                // With no file name the import asks for the .L5K or CSV export (IMPORT_ABFILTER_0)
                // and shows its warnings afresh; new scopes join the scope combo.
                if (!doc.ABTagInstance.Read(string.Empty))
                    return;
                TCEManager.Instance.TCEHdr.FillScopeCombo(doc.ActiveABTagDocument);
                TCEManager.Instance.UpdateTreeView();
                return;
            }
            new ImportCommand().Execute();
            updateViewData(true);
        }

        private void TCEGridView_Enter(object sender, EventArgs e)
        {
            TCEGridView.DefaultCellStyle.SelectionBackColor = selectionColor;
        }

        private void TCEGridView_Leave(object sender, EventArgs e)
        {
            TCEGridView.DefaultCellStyle.SelectionBackColor = Color.LightGray;
        }

        private void TCEMain_Resize(object sender, EventArgs e)
        {
            updateViewData(false);
        }

        #region Grid menu and toolbar
        private void ctxtGridMenu_Opening(object sender, CancelEventArgs e)
        {
            if (TCEGridView.Rows.Count == 0 || TCEGridView.CurrentCell == null)
            {
                e.Cancel = true;
                return;
            }
            bool editable = !DocMgr.ActiveDocument.IsSimulationOn;
            int column = TCEGridView.CurrentCell.ColumnIndex;
            mnuCut.Enabled = editable && CheckEvenSelection();
            mnuCopy.Enabled = CheckEvenSelection();
            mnuDelete.Enabled = editable;
            mnuPaste.Enabled = editable && Clipboard.ContainsText() && (column == (int)TCEGridViewColumns.Tag || column == (int)TCEGridViewColumns.Comment);
        }

        private void mnuCut_Click(object sender, EventArgs e)
        {
            if (DocMgr.ActiveDocument.IsSimulationOn)
                return;
            CutCommand command = new CutCommand();
            command.State = GetSelectedCells();
            command.Execute();
            updateViewData(true);
        }

        private void mnuCopy_Click(object sender, EventArgs e)
        {
            CopyCommand command = new CopyCommand();
            command.State = GetSelectedCells();
            command.Execute();
        }

        private void mnuPaste_Click(object sender, EventArgs e)
        {
            if (DocMgr.ActiveDocument.IsSimulationOn || TCEGridView.CurrentCell == null || TCEGridView.CurrentCell.ReadOnly)
                return;
            PasteCommand command = new PasteCommand();
            command.State = TCEGridView.CurrentCell.RowIndex + "-" + TCEGridView.CurrentCell.ColumnIndex;
            command.Execute();
            updateViewData(true);
        }

        private void mnudelete_Click(object sender, EventArgs e)
        {
            if (DocMgr.ActiveDocument.IsSimulationOn)
                return;
            DeleteCommand command = new DeleteCommand();
            command.State = GetSelectedCells();
            command.Execute();
            updateViewData(true);
        }

        /// <summary>
        /// The refresh button asks the host for the latest cross references.
        /// </summary>
        private void buttonItem1_Click(object sender, EventArgs e)
        {
            if (RefreshCRWMessage != null)
                RefreshCRWMessage(this, EventArgs.Empty);
        }
        #endregion

        #region Display settings
        private void mnuAllenBradleyFormat_Click(object sender, EventArgs e)
        {
            SetAddressFormat(true);
        }

        private void mnuIDECPLCFormat_Click(object sender, EventArgs e)
        {
            SetAddressFormat(false);
        }

        /// <summary>
        /// Shows addresses in the Allen-Bradley form of the device display data, or in the PLC's own
        /// form, and keeps the choice for TCE.ini.
        /// </summary>
        private void SetAddressFormat(bool allenBradley)
        {
            mnuAllenBradleyFormat.Checked = allenBradley;
            mnuIDECPLCFormat.Checked = !allenBradley;
            ConfigManager.Instance.DeviceDisplayType = allenBradley ? "ALLENBRADLEY" : "IDECPLC";
            if (OperandCombo == null)
                return;
            if (allenBradley)
                TCEManager.Instance.TCEHdr.FillAllenBradleyOperandRangeCombo(OperandCombo.Text);
            else
                TCEManager.Instance.TCEHdr.FillTalviniaPLCOperandRangeCombo(OperandCombo.Text);
            updateViewData(true);
        }

        private void mnuShowHideTag_CheckedChanged(object sender, EventArgs e)
        {
            ConfigManager.Instance.TceDispSettting.ShowTagCoulmn = mnuShowHideTag.Checked;
            if (TCEGridView.Columns.Count > (int)TCEGridViewColumns.Tag)
                TCEGridView.Columns[(int)TCEGridViewColumns.Tag].Visible = mnuShowHideTag.Checked;
        }

        private void mnuShowHideComment_CheckedChanged(object sender, EventArgs e)
        {
            ConfigManager.Instance.TceDispSettting.ShowCommentCoulmn = mnuShowHideComment.Checked;
            if (TCEGridView.Columns.Count > (int)TCEGridViewColumns.Comment)
                TCEGridView.Columns[(int)TCEGridViewColumns.Comment].Visible = mnuShowHideComment.Checked;
        }

        private void mnuShowHideDatatype_CheckedChanged(object sender, EventArgs e)
        {
            ConfigManager.Instance.TceTreeDispSettting.ShowABDatatypeColumn = mnuShowHideDatatype.Checked;
            TCETreeView.Columns[(int)TreeColumn.DATATYPE].Visible = mnuShowHideDatatype.Checked;
        }

        private void mnuOnTop_CheckedChanged(object sender, EventArgs e)
        {
            ConfigManager.Instance.TceDispSettting.TCEOnTop = mnuOnTop.Checked;
            Form form = FindForm();
            if (form != null)
                form.TopMost = mnuOnTop.Checked;
        }
        #endregion

    }
}
