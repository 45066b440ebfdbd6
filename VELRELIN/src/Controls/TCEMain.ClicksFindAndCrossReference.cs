/*
 * Drives a device grid: paints cell colours and a selection frame, expands and collapses bit
 * sub-rows, runs a find bar that can filter live, and opens cross-reference windows for the chosen
 * device. Bit rows depend on a shared layout: Expand adds sixteen rows to GenericTable with sort
 * keys just above the parent's, and Collapse removes the sixteen rows bound directly below the
 * parent through DeviceBind. Paint and click handlers share the OperandCombo text, selectionPen
 * (created in Load), IsUnAlocatedReplaced and NeedToUpdateView. The cross-reference paths first
 * fill the window's list for unallocated or out-of-range rows through getUnAllocatedTagListforCRW,
 * then ask CrossRefManager to refresh for the active program file.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using TCE.Window;
using Common.Multilang;

using System.Text;
using System.Collections.Generic;
using VELRELIN.ICore.Interfaces;
using Data;
using System.Diagnostics;
using Common;
using System.Data.OleDb;
using Common.DataViewAutoFilter;
using VELRELIN.Commands;
using VELRELIN.ICore.Data;

using System.Xml;
using DevComponents.DotNetBar.Controls;
using System.Globalization;
using CONST = Common.Defines.CONST;

namespace VELRELIN.Controls
{
    public partial class TCEMain : UserControl
    {
        /// <summary>
        /// Runs after every row is painted, so each step below repeats once per visible row on each
        /// repaint.
        /// </summary>
        private void TCEGridView_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            // A pending view update is applied here, before any cell styles are read.
            if (this.NeedToUpdateView)
                this.updateViewData(false);
            //---------Adjust position in the grid
            if (TCEGridView.CurrentCell!= null && TCEGridView.CurrentCell.RowIndex <TCEGridView.Rows.Count && TCEGridView.Rows.Count != 1 && this.IsUnAlocatedReplaced)
			{
                // After an unallocated row has been replaced, the current cell moves up one row in
                // the allocation column. The flag is then cleared, so this happens once per
                // replacement.
                if(TCEGridView.CurrentRow.Index != TCEGridView.Rows.Count && TCEGridView.CurrentRow.Index > 0)
                     TCEGridView.CurrentCell = TCEGridView[CONST.GRID_ALLOC_INDEX, TCEGridView.CurrentCell.RowIndex-1];
                this.IsUnAlocatedReplaced = false;
			}

            //for coloring cell according to its value

            int cumulativevalue = 0;
            // A value that cannot be converted to an integer leaves cumulativevalue at 0, which
            // takes the None branch and paints the cell white.
            try
            {
                // Cell 9 holds the read/write flag code used to colour the "used" column.
                if (TCEGridView.Rows[e.RowIndex].Cells[9].Value != DBNull.Value)
                    cumulativevalue = Convert.ToInt32(TCEGridView.Rows[e.RowIndex].Cells[9].Value);
            }
            catch (Exception) { }


            // Green marks write, cyan read, yellow both. The selection colour is set to match so
            // the flag stays visible on selected cells; any other code leaves the style as it was.
            switch (cumulativevalue)
            {
                case (int)TypeFlagCode.None: this.TCEGridView[CONST.GRID_USED_INDEX, e.RowIndex].Style.BackColor = Color.White; break;
                case (int)TypeFlagCode.Tx_Write: this.TCEGridView[CONST.GRID_USED_INDEX, e.RowIndex].Style.BackColor = Color.Green; this.TCEGridView[CONST.GRID_USED_INDEX, e.RowIndex].Style.SelectionBackColor = Color.Green; break;
                case (int)TypeFlagCode.Rx_Read: this.TCEGridView[CONST.GRID_USED_INDEX, e.RowIndex].Style.BackColor = Color.Cyan; this.TCEGridView[CONST.GRID_USED_INDEX, e.RowIndex].Style.SelectionBackColor = Color.Cyan; break;
                case (int)TypeFlagCode.Tx_Write_AND_Rx_Read: this.TCEGridView[CONST.GRID_USED_INDEX, e.RowIndex].Style.BackColor = Color.Yellow; this.TCEGridView[CONST.GRID_USED_INDEX, e.RowIndex].Style.SelectionBackColor = Color.Yellow; break;
            }



            // Everything after this point needs a current cell: the frame and the bit-row icons
            // are skipped without one.
            if (TCEGridView.CurrentCell == null)
                return;
            // The current cell's rectangle is taken unclipped (cutOverflow false), while selected
            // cells below are clipped and skipped when off-screen (zero width or height), so the
            // union covers only what is shown.
            this.rect = this.TCEGridView.GetCellDisplayRectangle(TCEGridView.CurrentCell.ColumnIndex, TCEGridView.CurrentCell.RowIndex, false);


            if (TCEGridView.SelectedCells.Count > 1)
            {
                foreach (DataGridViewCell cell in TCEGridView.SelectedCells)
                {
                    Rectangle desRect = this.TCEGridView.GetCellDisplayRectangle(cell.ColumnIndex, cell.RowIndex, true);
                    if (desRect.Height != 0 && desRect.Width != 0)
                        this.rect = Rectangle.Union(this.rect, desRect);
                }
            }

            // Outside edit mode the frame moves up and left by 2 while growing by 2, so the right
            // and bottom edges stay put. Example: (10,20,50,15) becomes (8,18,52,17), and the
            // right edge stays at 60.
            if (!this.TCEGridView.CurrentCell.IsInEditMode)
            {
                this.rect.X -= 2;
                this.rect.Y -= 2;
                this.rect.Height += 2;
                this.rect.Width += 2;
            }
            // A single empty cell in column 4 of the unallocated view gets a dashed frame and grey
            // selected text. Every other selection gets a solid frame and black text.
            if (TCEGridView.SelectedCells.Count == 1 && OperandCombo.Text == ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME")
                    && TCEGridView.CurrentCell.ColumnIndex == 4 && string.IsNullOrEmpty(TCEGridView.CurrentCell.Value.ToString()))
            {
                this.selectionPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                e.Graphics.DrawRectangle(this.selectionPen, rect);
                TCEGridView.CurrentCell.Style.SelectionForeColor = Color.Gray;
            }
            else
            {
                this.selectionPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                e.Graphics.DrawRectangle(this.selectionPen, rect);
                TCEGridView.CurrentCell.Style.SelectionForeColor = Color.Black;
            }



            // For bit devices the image column shows plus for collapsed or expanding rows, minus
            // for expanded rows and a blank for bit sub-rows. A null flag returns here and also
            // skips the last-selected-cell step below.
            if (e.RowIndex != -1 && this.IsBitDevice)
            {
                if (this.TCEGridView[CONST.GRID_BIT_COL_INDEX, e.RowIndex].Value == null)
                    return;
                switch (Convert.ToInt32(this.TCEGridView[CONST.GRID_BIT_COL_INDEX, e.RowIndex].Value.ToString()))
                {
                    case (int)BitExpandFlag.Collapsed: this.TCEGridView[CONST.GRID_IMAGE_INDEX, e.RowIndex].Value = this.bitPlus; break;
                    case (int)BitExpandFlag.Expanding: this.TCEGridView[CONST.GRID_IMAGE_INDEX, e.RowIndex].Value = this.bitPlus; break;
                    case (int)BitExpandFlag.Zero:      this.TCEGridView[CONST.GRID_IMAGE_INDEX, e.RowIndex].Value = this.bitBlank; break;
                    case (int)BitExpandFlag.Expanded:  this.TCEGridView[CONST.GRID_IMAGE_INDEX, e.RowIndex].Value = this.bitMinus; break;
                }
            }
            if (TCEGridView.SelectedCells.Count > 0)
            {
                // The last entry in SelectedCells is kept in LastSelectedCell. If it has no
                // background of its own, its selection background is forced to white.
                LastSelectedCell = TCEGridView.SelectedCells[TCEGridView.SelectedCells.Count - 1];
                if (LastSelectedCell.Style.BackColor == Color.Empty || LastSelectedCell.Style.BackColor == Color.White)
                {
                    this.TCEGridView.SelectedCells[this.TCEGridView.SelectedCells.Count - 1].Style.SelectionBackColor = Color.White;
                }
            }            
        }

        /// <summary>
        /// Raised for every cell being formatted, so the context-menu suppression is reapplied on
        /// each format pass.
        /// </summary>
        private void TCEGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {

            this.SuppressSystemContextMenu();
            
        }
        /// <summary>
        /// Double-clicking the "used" column (found by its localized header text) opens the editor
        /// or plain cross-reference window, depending on whether an editor document is active. Any
        /// other column starts editing with its text selected.
        /// </summary>
        private void TCEGridView_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex <= -1)
                return;
            if (e.ColumnIndex == TCEGridView.Columns[ResourceManager.Instance.GetString("USED_0")].Index)
            {
                if (DocMgr.activeEditorDocument == null)
                {
                    this.ShowCRW();
                }
                else
                {
                    this.ShowEditorCRW();
                }
                if (this.DockCrossRefWindow != null)
                {
                    // Only when a dock handler is attached does the device's first cross-reference
                    // also go to delUsedColClicked. A device with no references sends nothing.
                    this.DockCrossRefWindow(sender, e);
                    //-------Get cross ref details
                    Device device = this.ExtractDeviceFromRow(e.RowIndex);
                    if (device.CrossRefList.Count > 0)
                    {
                        CrossReference crossref = device.CrossRefList[0];
                        if (this.delUsedColClicked != null)
                            this.delUsedColClicked(crossref);
                    }
                }
            }
            else if (TCEGridView.SelectedCells.Count > 0)
            {
                TCEGridView.BeginEdit(true);
            }
        }
        /// <summary>
        /// Left-clicks save scroll and selection positions into the DeviceProperties entry keyed by
        /// the operand name. The two pseudo views (unallocated and out-of-range) are skipped.
        /// </summary>
        private void TCEGridView_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return;
            //---------Adjust position in the grid
            if (this.TCEGridView.FirstDisplayedCell != null && !OperandCombo.Text.Equals(ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME"))
                    && !OperandCombo.Text.Equals(ResourceManager.Instance.GetString("INVALID_OUT_OF_OPERAND_RANGE")))
            {
                this.docMgr.ActiveDocument.DeviceProperties[this.OperandCombo.Text].FirstDisplayedCellColIndex = this.TCEGridView.FirstDisplayedCell.ColumnIndex;
                this.docMgr.ActiveDocument.DeviceProperties[this.OperandCombo.Text].FirstDisplayedCellRowIndex = this.TCEGridView.FirstDisplayedCell.RowIndex;
            }
            if (this.TCEGridView.CurrentCell != null && !OperandCombo.Text.Equals(ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME"))
                    && !OperandCombo.Text.Equals(ResourceManager.Instance.GetString("INVALID_OUT_OF_OPERAND_RANGE")))
            {
                this.docMgr.ActiveDocument.DeviceProperties[this.OperandCombo.Text].SelectedColIndex = this.TCEGridView.CurrentCell.ColumnIndex;
                this.docMgr.ActiveDocument.DeviceProperties[this.OperandCombo.Text].SelectedRowIndex = this.TCEGridView.CurrentCell.RowIndex;
            }
            //on column click show default address in modify device
            if(DocMgr.activeEditorDocument != null)
            {
                // Clicking column 3 while an editor document is active copies the row's address
                // into the header editor. The address is parsed as hex when the device's gradual
                // value is "16" ("1F" gives 31) and as decimal otherwise.
                if (e.ColumnIndex == 3 && OperandCombo.Text != ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME"))
                {
                    //to set default value as per the latest formate.
                    if (DocMgr.GetDeviceProperty(DocMgr.ActiveDocument,this.ExtractDeviceFromRow(e.RowIndex).AllocationNo, false).GetGradual().ToString() == "16")
                        TCEManager.Instance.TCEHdrEditor.ipAddress.Value = int.Parse(this.ExtractDeviceFromRow(e.RowIndex).DeviceAddress, System.Globalization.NumberStyles.HexNumber);
                    else
                        TCEManager.Instance.TCEHdrEditor.ipAddress.Value = int.Parse(this.ExtractDeviceFromRow(e.RowIndex).DeviceAddress);

                    // The bit field is filled only for bit operands whose row carries a bit value.
                    if (DocMgr.ActiveDocument.DeviceProperties[this.OperandCombo.Text].IsBit && !string.IsNullOrEmpty(this.ExtractDeviceFromRow(e.RowIndex).Bit))
                        TCEManager.Instance.TCEHdrEditor.ipBit.Value = Convert.ToInt32(this.ExtractDeviceFromRow(e.RowIndex).Bit);
                }
            }

            // Bit expand and collapse apply only to bit devices and data rows. Column 0 toggles,
            // and sub-rows (flag Zero) do nothing.
            if (!this.IsBitDevice || e.RowIndex == -1)
                return;
            int expand=Convert.ToInt32(this.TCEGridView[CONST.GRID_BIT_COL_INDEX, e.RowIndex].Value.ToString());
            if (e.ColumnIndex == 0)
            {
                switch (expand)
                {
                    case (int)BitExpandFlag.Collapsed:
                    case (int)BitExpandFlag.Expanding:
                        // Expand does not refresh the view itself, so updateViewData is called
                        // here. Collapse refreshes on its own.
                        this.Expand(e.RowIndex);
                        this.updateViewData(false);
                        break;
                    case (int)BitExpandFlag.Expanded: 
                        this.Collapse(e.RowIndex); 
                        break;
                }
            }
        }
        /// <summary>
        /// Inserts sixteen sub-rows, bits .00 to .15, for the parent row. Each copies the parent's
        /// address plus a two-digit suffix, so "D 10" gives "D 10.03" and the key "D10.03" for bit
        /// 3.
        /// </summary>
        private void Expand(int RowIndex)
        {
            this.TCEGridView[CONST.GRID_BIT_COL_INDEX, RowIndex].Value = (int)BitExpandFlag.Expanded;
            // Applies the same sort setting that column-header clicks use for bit operands.
            this.ChangeSort(false);
            for (int cnt = 0; cnt <= 15; cnt++)
            {
                DataRow newRow = this.GenericTable.NewRow();
                newRow[1] = this.TCEGridView[CONST.GRID_DEVICES_INDEX, RowIndex].Value.ToString();
                // With the Allen-Bradley format chosen and available, the displayed address
                // (column 2) is converted through WindoINV2ToPLCFrom. Columns 7 and 9 always keep
                // the plain form.
                if ((mnuAllenBradleyFormat.Checked && mnuDeviceAddressformat.Enabled == true))
                {
                    DeviceProperty prop = (DeviceProperty)DocMgr.ActiveDocument.DeviceProperties[this.OperandCombo.Text];
                    newRow[2] = WindoINV2ToPLCFrom(this.TCEGridView[CONST.GRID_DUPLICATE_ALLOCATION_NO_0, RowIndex].Value.ToString() + String.Format("{0}{1:00}", ".", cnt), prop);
                }
                else
                {
                    newRow[2] = this.TCEGridView[CONST.GRID_DUPLICATE_ALLOCATION_NO_0, RowIndex].Value.ToString() + String.Format("{0}{1:00}", ".", cnt);
                }
                newRow[7] = this.TCEGridView[CONST.GRID_DUPLICATE_ALLOCATION_NO_0, RowIndex].Value.ToString().Replace(" ", "") + String.Format("{0}{1:00}", ".", cnt);
                newRow[5] = "0";
                newRow[9] = this.TCEGridView[CONST.GRID_DUPLICATE_ALLOCATION_NO_0, RowIndex].Value.ToString() + String.Format("{0}{1:00}", ".", cnt);
                IDevice device = null;
                // Devices is keyed by the address with spaces removed. A bit with no known device
                // keeps a use count of "0" and empty tag and comment, and its colour code is
                // merged into column 8 only when a device is found.
                if (this.Devices != null && this.Devices.TryGetValue(newRow[9].ToString().Replace(" ", ""), out device))
                {
                    newRow[5] = device.CrossRefList.Count;
                    newRow[3] = device.Tag;
                    newRow[4] = device.Comment;
                    newRow[8] = Convert.ToUInt32(newRow[8]) | device.ColorCode;
                }
                // The sort key is the parent's key plus bit + 1, so with a parent key of 100 the
                // sub-rows get 101 to 116 and sort straight after it. Collapse relies on that
                // order.
                newRow[6] = Convert.ToInt64(TCEGridView[CONST.GRID_ALLOWSORT_INDEX, RowIndex].Value) + cnt + 1;
                newRow[0] = (int)BitExpandFlag.Zero;
                this.GenericTable.Rows.Add(newRow);
                //the current hidden sub-rows should not increment the uses count.
                DataGridViewRow gridViewRows = TCEGridView.Rows[RowIndex];
                // The parent's grid cell 6 is reduced by each sub-row's use count.
                gridViewRows.Cells[6].Value = Convert.ToInt32(gridViewRows.Cells[6].Value) - Convert.ToInt32(newRow[5]);
            }
            // When the parent's remaining count drops to zero or below, its flag cell 9 is
            // cleared, so the paint handler shows it white.
            if (Convert.ToInt32(TCEGridView.Rows[RowIndex].Cells[6].Value) <= 0)
            {
                this.TCEGridView.Rows[RowIndex].Cells[9].Value = 0;
            }

        }

        /// <summary>
        /// Removes the sixteen rows directly below RowIndex, which Expand placed there. It folds
        /// their use counts and flag back into the parent before refreshing the view.
        /// </summary>
        private void Collapse(int RowIndex)
		{
            int uses=0;
            uint cumulativevalue = 0;
			this.TCEGridView[CONST.GRID_BIT_COL_INDEX, RowIndex].Value = (int)BitExpandFlag.Collapsed;	
			// Each RemoveAt shifts the next sub-row up to RowIndex + 1, so the same index is read
			// and removed sixteen times.
			for(int cnt =1;cnt<=16;cnt++)
			{
				//Not Incrementing Unused Count
				//This will help for conditional sorting
                if (Convert.ToInt32(this.TCEGridView[CONST.GRID_USED_INDEX, RowIndex + 1].Value) > 0)
                {
                    uses = uses + Convert.ToInt32(this.TCEGridView[CONST.GRID_USED_INDEX, RowIndex + 1].Value);
                    // The colour value is overwritten rather than combined, so the parent receives
                    // the value of the last sub-row with a positive use count.
                    cumulativevalue = Convert.ToUInt32(this.TCEGridView[CONST.GRID_USED_COLOR, RowIndex + 1].Value);
                }
                this.DeviceBind.RemoveAt(RowIndex + 1);
			}
            DataGridViewRow gridViewRows = TCEGridView.Rows[RowIndex];
            //adding the unused count of the rows(cond. sort).
            gridViewRows.Cells[6].Value = Convert.ToInt32(gridViewRows.Cells[6].Value) + uses;
            // That colour value is ORed into the parent's existing flag, so earlier flags on the
            // parent are kept.
            gridViewRows.Cells[9].Value = Convert.ToUInt32(gridViewRows.Cells[9].Value) | cumulativevalue;
            this.updateViewData(false);
        }        

        /// <summary>
        /// Hides the find bar, subscribes to language refreshes and applies settings. It also
        /// creates the 2-pixel pen that the row paint handler uses to draw the selection frame.
        /// </summary>
        private void TCEMain_Load(object sender, EventArgs e)
        {
            this.FindBar.Visible = false;
            this.Findpanel.Visible = false;
            ResourceManager.Instance.RefreshUI += new Common.Defines.RefreshUIDelegate(Instance_RefreshUI);
            // The strings file was loaded before this control existed, so its captions and
            // tooltips are applied once here; TCE.ini's display type and on-top choice start the
            // menu checks.
            Instance_RefreshUI();
            // The address format starts from the configured display type; only "ALLENBRADLEY"
            // turns it on.
            SetAddressFormat(Config.ConfigManager.Instance.DeviceDisplayType == "ALLENBRADLEY");
            // Stay-on-top is checked only when both the TCE-for-WNV mode and the saved setting are
            // on.
            mnuOnTop.Checked = TCEManager.Instance.IsTCEForWNV && Config.ConfigManager.Instance.TceDispSettting.TCEOnTop;
            this.selectionPen = new Pen(Color.Black, 2);
         
        }

        /// <summary>
        /// Reapplies localized text to the find bar, the toolbar and the control itself. It is
        /// called once at load and again on every RefreshUI event.
        /// </summary>
        private void Instance_RefreshUI()
        {
            ResourceManager.Instance.UpdateDevControlsText(this.FindBar);
            ResourceManager.Instance.UpdateDevControlsText(this.ToolBar);
            ResourceManager.Instance.UpdateStrings(this);
           
        }
        
        private void FindLabel_Click(object sender, EventArgs e)
        {
            FindEvent();
           
        }
        /// <summary>
        /// Shows and focuses the find bar. For the two named host PLC types, it does nothing when
        /// the program file section is PLCDEVICE.
        /// </summary>
        public void FindEvent()
        {
            if ((this.docMgr.ActiveDocument.PrgFile.HostPLCName == "Ethernet/IP(Logix Native Tag)" || this.docMgr.ActiveDocument.PrgFile.HostPLCName == "ROC Protocol") && this.docMgr.ActiveDocument.PrgFile.Section == "PLCDEVICE")
                return;
            this.FindBar.Visible = true;
            this.Findpanel.Visible = true;
            this.FindBar.Enabled = true;
            this.FindBox.Focus();
        }
        /// <summary>
        /// Closing the bar detaches the live filter and clears the text. FilterData then rebuilds
        /// the grid filter without the search terms.
        /// </summary>
        private void FindClose_Click(object sender, EventArgs e)
        {
            this.FindBar.Visible = false;
            this.Findpanel.Visible = false;
            this.FindBox.InputTextChanged -= new TextBoxItem.TextChangedEventHandler(FindBox_InputTextChanged);
            this.FindBox.Text = "";
            this.FilterData();
        }

        private void FindBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter is the only search call that passes true as the second argument.
            if (e.KeyCode == Keys.Return)
            {
                this.FindInGrid(this.FindBox.TextBox.Text, true,true);
            }
        }

        private void FindNext_Click(object sender, EventArgs e)
        {
            // Next and Prev differ only in the third argument.
            this.FindInGrid(this.FindBox.TextBox.Text, false,true);
        }

        private void FindPrev_Click(object sender, EventArgs e)
        {
            this.FindInGrid(this.FindBox.TextBox.Text, false,false);
        }
        /// <summary>
        /// Builds a row filter in DataView syntax and sets it as the custom filter of the image
        /// column's header cell. Each checked field (allocation, comment, tag) becomes a prefix
        /// LIKE test; these tests are ORed together and then ANDed with the current operand type.
        /// </summary>
        private void FindBox_InputTextChanged(object sender)
        {
            DataGridViewAutoFilterColumnHeaderCell CellFilter = this.TCEGridView.Columns[CONST.GRID_IMAGE_INDEX].HeaderCell as DataGridViewAutoFilterColumnHeaderCell;
            string FilterString = string.Empty;
            if (!string.IsNullOrEmpty(this.FindBox.TextBox.Text))
            {
                // Single quotes are doubled so the text stays a single literal inside the filter.
                string findText = this.FindBox.TextBox.Text.Replace("'", "''");
                if (this.chkAllocation.Checked)
                    FilterString = String.Format("[{0}] LIKE '{1}%'", ResourceManager.Instance.GetString("ALLOCATION_NO_0"), findText);
                if (this.chkCommnet.Checked)
                {
                    if (!string.IsNullOrEmpty(FilterString))
                        FilterString = FilterString + " OR ";
                    FilterString = FilterString + String.Format("[{0}] LIKE '{1}%'", ResourceManager.Instance.GetString("COMMENT_0"), findText);
                }

                if (this.chkTag.Checked)
                {
                    if (!string.IsNullOrEmpty(FilterString))
                        FilterString = FilterString + " OR ";
                    FilterString = FilterString + String.Format("[{0}] LIKE '{1}%'", ResourceManager.Instance.GetString("TAG_NAME_0"), findText);
                }
                // Example: text X1 with allocation and tag checked and operand D gives (([alloc]
                // LIKE 'X1%' OR [tag] LIKE 'X1%') AND [type] LIKE 'D%'). Empty text, or no box
                // checked, leaves only the operand test.
                if (!string.IsNullOrEmpty(FilterString))
                    FilterString = "(" + FilterString + ") AND ";
            }
            FilterString = "(" + FilterString + String.Format("[{0}] LIKE '{1}%'", ResourceManager.Instance.GetString("OPERAND_TYPE_0"), this.OperandCombo.SelectedItem.ToString()) + ")";
            CellFilter.CustomFilter = FilterString;
            // This runs after the filter is set, so a salmon box means the filter left no rows.
            this.FindBox.TextBox.BackColor = this.TCEGridView.Rows.Count > 0 ? System.Drawing.Color.White : System.Drawing.Color.Salmon;
            this.FindBox.TextBox.ForeColor = this.TCEGridView.Rows.Count > 0 ? System.Windows.Forms.Control.DefaultForeColor : System.Drawing.Color.White;
        }

        /// <summary>
        /// When checked, the filter is attached and applied at once with the current text. When
        /// unchecked, the handler is detached but the filter last applied stays in force until the
        /// bar is closed.
        /// </summary>
        private void FindFilter_Click(object sender, EventArgs e)
        {
            if(this.FindFilter.Checked)
            {
                this.FindBox.InputTextChanged +=new TextBoxItem.TextChangedEventHandler(FindBox_InputTextChanged);
                FindBox_InputTextChanged(this.FindBox);
                this.FindBox.Focus();
            }
            else
              this.FindBox.InputTextChanged -= new TextBoxItem.TextChangedEventHandler(FindBox_InputTextChanged);
        }
              
        private void mnuExport_Click(object sender, EventArgs e)
        {
            // Export is blocked while simulation is on.
            if (docMgr.ActiveDocument.IsSimulationOn) return;
            ExportEvent();
        }
       
        /// <summary>
        /// The export command works on the whole TCEManager device set, not on the filtered grid.
        /// </summary>
        public void ExportEvent()
        {
            Common.Interfaces.ICommand exportCommand = new ExportCommand();
            exportCommand.State = TCEManager.Instance.Devices;
            exportCommand.Execute();
        }
        /// <summary>
        /// Returns without action when there is no current cell, for a header row, or for an empty
        /// tag cell in the unallocated view.
        /// </summary>
        public void ShowCRW()
        {
            if (TCEGridView.CurrentCell == null)
                return;
            if (TCEGridView.CurrentCell.RowIndex <= -1)
                return;
            if (OperandCombo.Text == ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME") && string.IsNullOrEmpty(TCEGridView[CONST.GRID_TAG_INDEX,
                    TCEGridView.CurrentCell.RowIndex].Value.ToString()))
                return;
            Device selectedDevice = this.ExtractDeviceFromRow(TCEGridView.CurrentCell.RowIndex);
            // For unallocated or out-of-range rows, the window also receives every device of that
            // kind with the selected one's position, so the user can step through them.
            if (TCEGridView[CONST.GRID_DEVICES_INDEX, TCEGridView.CurrentCell.RowIndex].Value.ToString() == ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME") || TCEGridView[CONST.GRID_DEVICES_INDEX, TCEGridView.CurrentCell.RowIndex].Value.ToString()==ResourceManager.Instance.GetString("INVALID_OUT_OF_OPERAND_RANGE"))
            {
                //-----Populate the list fro the CRW
                int index;
                this.CRefWnd.SetUnAloocatedTagList(this.getUnAllocatedTagListforCRW(out index,selectedDevice.Key, TCEGridView[CONST.GRID_DEVICES_INDEX, TCEGridView.CurrentCell.RowIndex].Value.ToString()), index);
            }
            // The refresh is for the active program file; the window is then selected, focused,
            // raised and shown.
            CrossRefManager.Instance.RefreshDeviceForPrgFile(selectedDevice, this.DocMgr.ActiveDocument.PrgFileName);
            this.CRefWnd.Select();
            this.CRefWnd.Focus();            
            this.CRefWnd.BringToFront();
            this.CRefWnd.Show();
        }

        /// <summary>
        /// Follows the same steps as ShowCRW, but targets the editor's cross-reference window and
        /// the editor refresh.
        /// </summary>
        public void ShowEditorCRW()
        {
            if (TCEGridView.CurrentCell == null)
                return;
            if (TCEGridView.CurrentCell.RowIndex <= -1)
                return;
            if (OperandCombo.Text == ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME") && string.IsNullOrEmpty(TCEGridView[CONST.GRID_TAG_INDEX,
                    TCEGridView.CurrentCell.RowIndex].Value.ToString()))
                return;

            Device selectedDevice = this.ExtractDeviceFromRow(TCEGridView.CurrentCell.RowIndex);
            if (TCEGridView[CONST.GRID_DEVICES_INDEX, TCEGridView.CurrentCell.RowIndex].Value.ToString() == ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME") || TCEGridView[CONST.GRID_DEVICES_INDEX, TCEGridView.CurrentCell.RowIndex].Value.ToString() == ResourceManager.Instance.GetString("INVALID_OUT_OF_OPERAND_RANGE"))
            {
                //-----Populate the list fro the CRW
                int index;
                this.CRefEditorWnd.SetUnAloocatedTagList(this.getUnAllocatedTagListforCRW(out index,selectedDevice.Key, TCEGridView[CONST.GRID_DEVICES_INDEX, TCEGridView.CurrentCell.RowIndex].Value.ToString()), index);
            }
            
            CrossRefManager.Instance.RefreshDeviceForEditorPrgFile(selectedDevice, this.DocMgr.ActiveDocument.PrgFileName);
            this.CRefEditorWnd.Select();
            this.CRefEditorWnd.Focus();
            this.CRefEditorWnd.BringToFront();
            this.CRefEditorWnd.Show();
        }

        /// <summary>
        /// Finds the tag's Device node under the selected scope by using the text before the first
        /// ';' of the tree node's path. FindNode then looks for the reference node by the node's
        /// first cell text. The window opens only if that node is found.
        /// </summary>
        public void ShowABTagCRW()
        {
            XmlDocument xmlDoc = DocMgr.ActiveDocument.ActiveABTagDocument;
            string xPathForTagName = "/TagInfo/Scopes/Scope[@id='{0}']/Device[@Tag='{1}']";
            xPathForTagName = String.Format(xPathForTagName, TCEManager.Instance.TCEHdr.ScopeCombo.SelectedItem, this.TCETreeView.SelectedNode.FullPath.Split(';').GetValue(0).ToString());
            XmlNode selectedNode = xmlDoc.SelectSingleNode(xPathForTagName);
            XmlNode Refnode = null;
            this.FindNode(selectedNode, this.TCETreeView.SelectedNode.Cells[0].Text, ref Refnode);
            if (Refnode != null)
            {
                CrossRefManager.Instance.ShowCrefInfoForABTag(Refnode, this.DocMgr.ActiveDocument.PrgFileName);
                this.CRefWnd.Select();
                this.CRefWnd.Focus();
                this.CRefWnd.BringToFront();
                this.CRefWnd.Show();
            }
        }

        /// <summary>
        /// Opens cross-references by device key instead of by grid selection. An empty key does
        /// nothing. With showWindow false, the data is refreshed but the window is not raised.
        /// </summary>
        public void ShowCRWWindow(string deviceKey, bool showWindow)
        {
            if (!string.IsNullOrEmpty(deviceKey))
            {
                Device selectedDevice = this.ExtractDevice(deviceKey);
                IDeviceProperty devProperty = DocMgr.GetDeviceProperty(DocMgr.ActiveDocument,selectedDevice.AllocationNo, false);
                int index;
                // An empty allocation number selects the unallocated list; an allocation with no
                // device property selects the out-of-range list.
                if (string.IsNullOrEmpty(selectedDevice.AllocationNo))
                {
                    //-----Populate the list fro the CRW
                    this.CRefWnd.SetUnAloocatedTagList(this.getUnAllocatedTagListforCRW(out index, selectedDevice.Key, ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME")), index);
                }
                else if (devProperty == null)
                {
                    this.CRefWnd.SetUnAloocatedTagList(this.getUnAllocatedTagListforCRW(out index, selectedDevice.Key, ResourceManager.Instance.GetString("INVALID_OUT_OF_OPERAND_RANGE")), index);
                }
                CrossRefManager.Instance.RefreshDeviceForPrgFile(selectedDevice, this.DocMgr.ActiveDocument.PrgFileName);
                if (showWindow)
                {
                    this.CRefWnd.Select();
                    this.CRefWnd.Focus();
                    this.CRefWnd.BringToFront();
                    this.CRefWnd.Show();
                }
            }
        }

        /// <summary>
        /// Toolbar path: opens the window first, then raises the dock event if a handler is
        /// attached.
        /// </summary>
        private void CrossRef_Click(object sender, EventArgs e)
        {
            this.ShowCRW();
            if (this.DockCrossRefWindow != null)
            {
                this.DockCrossRefWindow(sender, e);
            }
        }

        /// <summary>
        /// The pseudo views and bit operands get ChangeSort(false), the same setting Expand uses.
        /// Other operands get ChangeSort(true).
        /// </summary>
        private void TCEGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            //---------Conditional Sorting---------
            if (OperandCombo.Text == ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME")
                    || OperandCombo.Text == ResourceManager.Instance.GetString("INVALID_OUT_OF_OPERAND_RANGE"))
            {
                this.ChangeSort(false);
                return;
            }
            else
            {
                if (docMgr.ActiveDocument.DeviceProperties[OperandCombo.Text].IsBit)
                    this.ChangeSort(false);
                else
                    this.ChangeSort(true);
            }
        }

        
        /// <summary>
        /// Collects the devices for one operand type from GenericTable, looked up by the key in
        /// column 7, and reports the position of key among them. The LIKE has no wildcard, so only
        /// an exact type matches.
        /// </summary>
        private List<IDevice> getUnAllocatedTagListforCRW(out int index, string key, string deviceType)
        {
            int i = -1;
            index = 0;
            string str = string.Format("[{0}] LIKE '{1}'", ResourceManager.Instance.GetString("OPERAND_TYPE_0"), deviceType);
            DataRow[] rowd = this.GenericTable.Select(str);
            List<IDevice> devList = new List<IDevice>();


            foreach (DataRow rw in rowd)
            {
                if (Devices.ContainsKey(rw[7].ToString()))
                {
                    // Only rows found in Devices count toward index. With row keys A, B (not in
                    // Devices) and C, asking for C gives index 1.
                    i++;
                    IDevice dev = Devices[rw[7].ToString()];
                    if (key == dev.Key)
                        index = i;
                    devList.Add(dev);
                }
            }


            // Returns null instead of an empty list, and index stays 0 when key is absent.
            if (devList.Count > 0)
                return devList;
            return null;


        }

        /// <summary>
        /// Works like getUnAllocatedTagListforCRW, but over the grid's visible rows, reading the
        /// key from cell 8.
        /// </summary>
        private List<IDevice> getUnAllocatedTagList(out int index, string key)
        {
            int i = -1;
            index = 0;
            List<IDevice> devList = new List<IDevice>();

            foreach (DataGridViewRow gdRow in this.TCEGridView.Rows)
            {
                if (Devices.ContainsKey(gdRow.Cells[8].Value.ToString()))
                {
                    i++;
                    IDevice dev = Devices[gdRow.Cells[8].Value.ToString()];
                    if (key == dev.Key)
                        index = i;
                    devList.Add(dev);
                }
            }


            if (devList.Count > 0)
                return devList;
            return null;
        }
        private void mnuImport_Click(object sender, EventArgs e)
        {
            // Import is blocked while simulation is on, as export is.
            if (docMgr.ActiveDocument.IsSimulationOn) return;
            ImportEvent();
        }
    }
}
