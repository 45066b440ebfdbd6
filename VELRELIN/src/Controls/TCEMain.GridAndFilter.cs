/*
 * Handles the device grid's mouse, selection, validation and scroll events, searches cell text,
 * gathers selected cells for copying, sets localized menu text, and filters the rows. Filtering
 * starts in TCEHeaderInfo_ShowOperandChanged. For two specific host PLC names in the PLCDEVICE
 * section, it rebuilds or filters the tag tree from the active document's XML and leaves the grid
 * untouched. Otherwise FilterData sets an operand filter on the device column header and sets
 * IsBitDevice. FilterOperandData then regenerates the device rows if needed and applies a
 * used/unused row filter to the bound list. State shared between handlers includes IsAllowDrag,
 * LastKeyPressed, LastSelectedCell, IsBitDevice and the TCEManager singleton.
 */
#region "Import"
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Common;
using Common.DataViewAutoFilter;
using TCE.Window;
using System.Xml;
using System.Data;
using System.Drawing;
using VELRELIN.Commands;
using System.ComponentModel;
using System.Text;
using Multilang = Common.Multilang;
using CONST = Common.Defines.CONST;
#endregion

namespace VELRELIN.Controls
{
    public partial class TCEMain : UserControl
    {
        #region Delegates and Events

        /// <summary>
        /// Sets IsAllowDrag and the move cursor only while the pointer is inside a thin band around
        /// the border of the first selected cell. The band reaches 2 pixels inside and 2 pixels
        /// outside the border, and is used only when no editor document is active.
        /// </summary>
        private void TCEGridView_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Cleared on every move, so a drag is offered only while the pointer is actually in
            // the band.
            IsAllowDrag = false;
            if (TCEGridView.Rows.Count <= 0)
                return;

            // Restores the normal cursor first; the band test below may replace it with the move
            // cursor.
            TCEGridView.Cursor = currentCursor;

            if (TCEGridView.SelectedCells.Count > 0 && e.ColumnIndex == TCEGridView.SelectedCells[0].ColumnIndex && 
                e.RowIndex == TCEGridView.SelectedCells[0].RowIndex && DocMgr.activeEditorDocument == null)
            {
                // e.Location is relative to the cell, so the cell's origin is added below to
                // express it in grid client coordinates, the same space as
                // GetCellDisplayRectangle.
                Point p = e.Location;

                Rectangle cellDisplayRect =
                    TCEGridView.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);

                // Rectangle is a value type, so this is an independent copy; it becomes the outer
                // rectangle while cellDisplayRect is shrunk into the inner one.
                Rectangle cellDeflatedDispRect = cellDisplayRect;

                p.X += cellDisplayRect.X;
                p.Y += cellDisplayRect.Y;

                cellDeflatedDispRect.Inflate(2, 2);
                cellDisplayRect.Inflate(-2, -2);


                // Example: a cell shown at X=100 with width 80 gives an inner range of 102..177
                // and an outer range of 98..181. A pointer at grid X=100 is outside the inner
                // rectangle and inside the outer one, so it counts as in the band.
                if (!cellDisplayRect.Contains(p) && cellDeflatedDispRect.Contains(p))
                {
                    TCEGridView.Cursor = Cursors.SizeAll;
                    IsAllowDrag = true;
                    // cells should be dragged
                }
            }

        }

        /// <summary>
        /// Restores the normal selection colour on the previously highlighted cell and repaints the
        /// grid. On an unallocated row, when column 3 becomes current, it also decides whether the
        /// allocation cell may be edited. Any exception is silently discarded.
        /// </summary>
        private void TCEGridView_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // set color for currently selected cell
                if (TCEGridView.SelectedCells.Count > 0)
                {
                    // Compared by reference, so the old cell is recoloured only when it is no
                    // longer the last entry of SelectedCells.
                    if (LastSelectedCell != null && (!((TCEGridView.SelectedCells[TCEGridView.SelectedCells.Count - 1] == LastSelectedCell))))
                    {
                        LastSelectedCell.Style.SelectionBackColor = selectionColor;
                    }
                }

                // Forces a repaint so per-cell style colours changed above are drawn at once.
                TCEGridView.Invalidate();
                // avoid ability to edit the data in allocation column for multiple device point
                if (TCEGridView.CurrentCell != null && TCEGridView[CONST.GRID_DEVICES_INDEX, TCEGridView.CurrentCell.RowIndex] != null 
                    && TCEGridView[CONST.GRID_DEVICES_INDEX, TCEGridView.CurrentCell.RowIndex].Value.ToString() == Multilang.ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME")
                    && TCEGridView.CurrentCell.ColumnIndex == 3)
                {
                    // With an empty tag the allocation cell is always read-only; with a tag,
                    // read-only follows TCEManager.Instance.IsDeviceAddreesEditable.
                    if (string.IsNullOrEmpty(TCEGridView[CONST.GRID_TAG_INDEX, TCEGridView.CurrentCell.RowIndex].Value.ToString()))
                        TCEGridView[CONST.GRID_ALLOC_INDEX, TCEGridView.CurrentCell.RowIndex].ReadOnly = true;
                    else
                        TCEGridView[CONST.GRID_ALLOC_INDEX, TCEGridView.CurrentCell.RowIndex].ReadOnly = TCEManager.Instance.IsDeviceAddreesEditable;
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// LastKeyPressed is recorded by EditingControl_PreviewKeyDown. When it was Right or Left,
        /// validation is cancelled, so the cell stays in edit mode instead of committing and
        /// moving.
        /// </summary>
        private void TCEGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (LastKeyPressed == (int)Keys.Right || LastKeyPressed == (int)Keys.Left)
                e.Cancel = true;

            // Reset so that only the key pressed just before this validation can block it; later
            // validations are not affected.
            LastKeyPressed = 0;
        }

        /// <summary>
        /// Replaces the editing control's default context menu with an empty one and hooks its key
        /// and text events to this control's handlers. Nothing happens when no cell is being
        /// edited.
        /// </summary>
        private void SuppressSystemContextMenu()
        {
            if (TCEGridView.EditingControl != null)
            {
                // create an empty context menu    
                TCEGridView.EditingControl.ContextMenu = new ContextMenu();
                TCEGridView.EditingControl.PreviewKeyDown += new
                    System.Windows.Forms.PreviewKeyDownEventHandler(EditingControl_PreviewKeyDown);
                TCEGridView.EditingControl.KeyDown += new
                    System.Windows.Forms.KeyEventHandler(EditTextBox_KeyDown);
                TCEGridView.EditingControl.TextChanged += new
                    System.EventHandler(EditTextBox_TextChanged);
            }
        }

        private void EditingControl_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Only remembered here; TCEGridView_CellValidating reads and clears it.
            LastKeyPressed = e.KeyValue;
        }

        /// <summary>
        /// Asks the active document to generate device rows for DisplayText, showing a wait cursor
        /// meanwhile, and flags the view for update. It then enables the address-format menu only
        /// for a real device name, and refills the header's operand-range combo in the matching
        /// format. Returns the document's result.
        /// </summary>
        private bool GenerateDevice(string DisplayText)
        {
            TCEGridView.Cursor = Cursors.WaitCursor;
            bool bResult = DocMgr.ActiveDocument.GenerateDevice(DisplayText);
            TCEGridView.Cursor = currentCursor;
            NeedToUpdateView = true;
            // The format menu is disabled when the document has no DeviceDisplayProperty, or when
            // DisplayText is the localized unallocated or out-of-operand-range text.
            mnuDeviceAddressformat.Enabled = DocMgr.ActiveDocument.DeviceDisplayProperty != null && DisplayText != Multilang.ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME") && DisplayText != Multilang.ResourceManager.Instance.GetString("INVALID_OUT_OF_OPERAND_RANGE") ? true : false;
            // The mnuAllenBradleyFormat fill is used only when the menu is enabled and that item
            // is checked; in every other case the mnuIDECPLCFormat fill runs, even if the other
            // item is checked.
            if (mnuDeviceAddressformat.Enabled && mnuAllenBradleyFormat.Checked)
                TCEManager.Instance.TCEHdr.FillAllenBradleyOperandRangeCombo(OperandCombo.Text);
            else
                TCEManager.Instance.TCEHdr.FillTalviniaPLCOperandRangeCombo(OperandCombo.Text);

            return bResult;
        }

        /// <summary>
        /// Find a word in grid.
        /// </summary>
        /// <param name="Find">String to search.</param>
        /// <param name="StartAtBegining">Start from beginning or from selected cell.</param>
        /// <param name="DirectionForward">Direction of search forward or backward.</param>
        private void FindInGrid(string Find, bool StartAtBegining, bool DirectionForward)
        {

            // Searching needs a current cell even when StartAtBegining is set; with none the
            // method returns without changing the find box colour.
            DataGridViewCell currentCell = TCEGridView.CurrentCell;

            DataGridViewCell cellToSearch = currentCell;
            if (currentCell == null)
                return;

            bool cellFound = false;

            // X holds the row index and Y the column index, the reverse of the grid indexer's
            // (column, row) order used below.
            Point CellOfOccurance = new Point(0, 0);
            int MaxColumnCount = TCEGridView.Columns.Count;
            int MaxRowCount = TCEGridView.Rows.Count;

            try
            {
                // From the beginning the scan starts at row 0, column 3 in either direction;
                // otherwise it starts at the current cell itself.
                CellOfOccurance.X = StartAtBegining ? 0 : currentCell.RowIndex;
                CellOfOccurance.Y = StartAtBegining ? 3 : currentCell.ColumnIndex;

                for (int row = CellOfOccurance.X; row >= 0; )
                {
                    // Only columns 3, 4 and 5 are tested, and only when their checkbox is ticked.
                    // Columns to the right are stepped over without testing until the last column
                    // is passed.
                    for (int column = CellOfOccurance.Y; column > 0;)
                    {
                        // search only in allocatioon no, tag and comment
                        if ((column == 3 && chkAllocation.Checked) || (column == 4 && chkTag.Checked) ||
                            (column == 5 && chkCommnet.Checked))
                        {
                            currentCell = TCEGridView[column, row];
                            // check if a match is found
                            if (currentCell.Value.ToString().ToLowerInvariant().Contains(Find.ToLowerInvariant()))
                            {
                                // check if the searching is explicitly with Find next 
                                if (column == cellToSearch.ColumnIndex && row == cellToSearch.RowIndex)
                                {
                                    // This skip goes straight back to the loop condition and
                                    // bypasses the column bounds check at the bottom of the loop;
                                    // its own backward limit is below column 0 rather than below
                                    // column 3.
                                    column = DirectionForward ? column + 1 : column - 1;

                                    if (DirectionForward && column > MaxColumnCount - 1)
                                        break;
                                    else if (!DirectionForward && column < 0)
                                        break;
                                    else
                                        continue;
                                }
                                else
                                {
                                    CellOfOccurance.X = row;
                                    CellOfOccurance.Y = column;
                                    cellFound = true;
                                    break;
                                }
                            }
                        }
                        // Example: going forward from row 2, column 4, the scan checks columns 5
                        // and onward to the last column, then row 3 from column 3. Going backward
                        // it stops after column 3 and resumes on the previous row at the last
                        // column.
                        column = DirectionForward ? column + 1 : column - 1;

                        if (DirectionForward && column > MaxColumnCount - 1)
                            break;
                        else if (!DirectionForward && column < 3)
                            break;
                    }
                    // The search does not wrap; passing the last row forward or row 0 backward
                    // ends it as not found.
                    row = DirectionForward ? row + 1 : row - 1;
                    if (cellFound || row > MaxRowCount - 1 || row < 0)
                        break;

                    // Each new row restarts at column 3 going forward, or at the last column going
                    // backward.
                    CellOfOccurance.Y = DirectionForward ? 3 : MaxColumnCount - 1;
                }

                // set the focus and make visible the search word in grid.
                if (cellFound)
                {
                    // Selecting the cell, making it current and making it the first displayed cell
                    // moves the focus to the match and scrolls it into view.
                    TCEGridView[CellOfOccurance.Y, CellOfOccurance.X].Selected = true;
                    TCEGridView.CurrentCell = TCEGridView[CellOfOccurance.Y, CellOfOccurance.X];
                    TCEGridView.FirstDisplayedCell = TCEGridView[CellOfOccurance.Y, CellOfOccurance.X];
                    // Resets the find box colours in case an earlier search had marked it as
                    // failed.
                    FindBox.TextBox.BackColor = Color.White;
                    FindBox.TextBox.ForeColor = Control.DefaultForeColor;
                }
                else // explicitly indicate that nomore match found
                {
                    // A failed search leaves the grid selection unchanged and only recolours the
                    // find box.
                    FindBox.TextBox.BackColor = Color.Salmon;
                    FindBox.TextBox.ForeColor = Color.White;
                }
            }
            catch (Exception ex)
            {
                // Exceptions reach the owner only through TCEMainError; with no subscriber they
                // are dropped.
                if (TCEMainError != null)
                    TCEMainError(ex);
            }
        }

        /// <summary>
        /// Gets the selected rows and all the selected cells values.
        /// </summary>
        /// <returns></returns>
        private SortedDictionary<string, Copy> GetSelectedCells()
        {
            // Rows are keyed by the text in column 8, so selected cells from the same row merge
            // into one Copy. The SortedDictionary orders keys with the default string comparer, so
            // "10" comes before "9".
            SortedDictionary<string, Copy> selectedCells = new SortedDictionary<string, Copy>();
            foreach (DataGridViewCell cell in TCEGridView.SelectedCells)
            {
                Copy copyItem;
                if (selectedCells.ContainsKey(TCEGridView.Rows[cell.RowIndex].Cells[8].Value.ToString()))
                    copyItem = selectedCells[TCEGridView.Rows[cell.RowIndex].Cells[8].Value.ToString()];
                else
                {
                    copyItem = new Copy();
                    selectedCells.Add(TCEGridView.Rows[cell.RowIndex].Cells[8].Value.ToString(), copyItem);
                }

                // Only columns 3 to 6 fill a Copy; selected cells in other columns just make sure
                // an entry for their row exists. Convert.ToString turns a null value into an empty
                // string.
                if (cell.ColumnIndex == 3)// Allocation No
                    copyItem.AllocationNumber = Convert.ToString(cell.Value);
                else if (cell.ColumnIndex == 4)//tag
                {
                    copyItem.Tag = Convert.ToString(cell.Value);
                    // ReadOnly is set only while an editor document is active and the tag cell
                    // itself is read-only; it is never reset to false here.
                    if (DocMgr.activeEditorDocument != null && cell.ReadOnly)
                        copyItem.ReadOnly = true;
                }
                else if (cell.ColumnIndex == 5)// comment
                    copyItem.Comment = Convert.ToString(cell.Value);
                else if (cell.ColumnIndex == 6)// Used
                    copyItem.Use = Convert.ToString(cell.Value);
            }

            return selectedCells;
        }
        #endregion

        #region Functions

        /// <summary>
        /// Changes contextmenu text to different language
        /// </summary>
        public void ConstructContextMenu()
        {
            // Every text is looked up again on each call, so calling this after a language change
            // relabels the menus and find panel.
            try
            {
                mnuCut.Text = Multilang.ResourceManager.Instance.GetString("CUT_0");
                mnuCut.AccessibleDescription = Multilang.ResourceManager.Instance.GetDescription("CUT_0");
                mnuCopy.Text = Multilang.ResourceManager.Instance.GetString("COPY_0");
                mnuCopy.AccessibleDescription = Multilang.ResourceManager.Instance.GetDescription("COPY_0");
                mnuPaste.Text = Multilang.ResourceManager.Instance.GetString("PASTE_0");
                mnuPaste.AccessibleDescription = Multilang.ResourceManager.Instance.GetDescription("PASTE_0");
                mnuDelete.Text = Multilang.ResourceManager.Instance.GetString("DELETE_0");
                mnuDelete.AccessibleDescription = Multilang.ResourceManager.Instance.GetDescription("DELETE_0");
                mnuFind.Text = Multilang.ResourceManager.Instance.GetString("FIND_0");
                mnuFind.AccessibleDescription = Multilang.ResourceManager.Instance.GetDescription("FIND_0");
                mnuImport.Text = Multilang.ResourceManager.Instance.GetString("IMPORT_0");
                mnuImport.AccessibleDescription = Multilang.ResourceManager.Instance.GetDescription("IMPORT_0");
                mnuExport.Text = Multilang.ResourceManager.Instance.GetString("EXPORT_0");
                mnuExport.AccessibleDescription = Multilang.ResourceManager.Instance.GetDescription("EXPORT_0");

                // The following items carry both visible text and an accessible description from
                // the resource manager.
                mnuCrossReference.Text = Multilang.ResourceManager.Instance.GetString("CROSS_REFERENCE_0");
                mnuCrossReference.AccessibleDescription = Multilang.ResourceManager.Instance.GetDescription("CROSS_REFERENCE_0");

                /* Menu with open tab/Notepad view*/
                FindLabel.Text = Multilang.ResourceManager.Instance.GetString("FIND_1");
                chkAllocation.Text = Multilang.ResourceManager.Instance.GetString("ALLOCATION_NO_0");
                chkTag.Text = Multilang.ResourceManager.Instance.GetString("TAG_NAME_0");
                chkCommnet.Text = Multilang.ResourceManager.Instance.GetString("COMMENT_0");
                mnuOnTop.Text = Multilang.ResourceManager.Instance.GetString("ALWAYS_ON_TOP_0");

                mnuShowHideTag.Text = Multilang.ResourceManager.Instance.GetString("TAG_NAME_COLUMN_0");
                mnuShowHideTag.AccessibleDescription = Multilang.ResourceManager.Instance.GetDescription("HIDE_TAG_NAME_COLUMNS_0");
                mnuShowHideDatatype.Text = Multilang.ResourceManager.Instance.GetString("DATATYPE_COLUMN_0");
                mnuShowHideDatatype.AccessibleDescription = Multilang.ResourceManager.Instance.GetDescription("HIDE_COMMENT_COLUMN_0");
                mnuShowHideComment.Text = Multilang.ResourceManager.Instance.GetString("COMMENT_COLUMN_0");
                mnuShowHideComment.AccessibleDescription = Multilang.ResourceManager.Instance.GetDescription("HIDE_COMMENT_COLUMN_0");
                mnuShowHide.Text = Multilang.ResourceManager.Instance.GetString("HIDE_COLUMNS_0");
                mnuShowHide.AccessibleDescription = Multilang.ResourceManager.Instance.GetDescription("HIDE_COLUMNS_0");

                // These four items take their accessible description from GetString rather than
                // GetDescription.
                mnuDeviceAddressformat.Text = Multilang.ResourceManager.Instance.GetString("EXPRESSION_OF_DEVICE_ADDRESS_FORMAT_0");
                mnuDeviceAddressformat.AccessibleDescription = Multilang.ResourceManager.Instance.GetString("CHANGE_EXPRESSION_0");
                mnuAllenBradleyFormat.Text = Multilang.ResourceManager.Instance.GetString("ALLEN_BRADLEY_FORMAT_0");
                mnuAllenBradleyFormat.AccessibleDescription = Multilang.ResourceManager.Instance.GetString("ALLEN_BRADLEY_FORMAT_0");
                mnuIDECPLCFormat.Text = Multilang.ResourceManager.Instance.GetString("TALVINIA_PLC_FORMAT_0");
                mnuIDECPLCFormat.AccessibleDescription = Multilang.ResourceManager.Instance.GetString("TALVINIA_PLC_FORMAT_0");
                // The always-on-top item and its separator appear only when
                // TCEManager.Instance.IsTCEForWNV is set.
                mnuOnTop.Visible = TCEManager.Instance.IsTCEForWNV;
                mnuSeparatorOnTop.Visible = TCEManager.Instance.IsTCEForWNV;
            }
            catch (System.Exception ex)
            {
                if (TCEMainError != null)
                    TCEMainError(ex);
            }
        }

        /// <summary>
        /// Changes contextmenu text to different language
        /// </summary>
        public void ConstructABTagContextMenu()
        {
            // Sets the same labels as ConstructContextMenu. The one difference is that
            // mnuShowHideComment's accessible description uses the COMMENT_COLUMN_0 key, so edits
            // to either method may need mirroring in the other.
            try
            {
                mnuCut.Text = Multilang.ResourceManager.Instance.GetString("CUT_0");
                mnuCut.AccessibleDescription = Multilang.ResourceManager.Instance.GetDescription("CUT_0");
                mnuCopy.Text = Multilang.ResourceManager.Instance.GetString("COPY_0");
                mnuCopy.AccessibleDescription = Multilang.ResourceManager.Instance.GetDescription("COPY_0");
                mnuPaste.Text = Multilang.ResourceManager.Instance.GetString("PASTE_0");
                mnuPaste.AccessibleDescription = Multilang.ResourceManager.Instance.GetDescription("PASTE_0");
                mnuDelete.Text = Multilang.ResourceManager.Instance.GetString("DELETE_0");
                mnuDelete.AccessibleDescription = Multilang.ResourceManager.Instance.GetDescription("DELETE_0");
                mnuFind.Text = Multilang.ResourceManager.Instance.GetString("FIND_0");
                mnuFind.AccessibleDescription = Multilang.ResourceManager.Instance.GetDescription("FIND_0");
                mnuImport.Text = Multilang.ResourceManager.Instance.GetString("IMPORT_0");
                mnuImport.AccessibleDescription = Multilang.ResourceManager.Instance.GetDescription("IMPORT_0");
                mnuExport.Text = Multilang.ResourceManager.Instance.GetString("EXPORT_0");
                mnuExport.AccessibleDescription = Multilang.ResourceManager.Instance.GetDescription("EXPORT_0");

                mnuCrossReference.Text = Multilang.ResourceManager.Instance.GetString("CROSS_REFERENCE_0");
                mnuCrossReference.AccessibleDescription = Multilang.ResourceManager.Instance.GetDescription("CROSS_REFERENCE_0");

                /* Menu with open tab/Notepad view*/
                FindLabel.Text = Multilang.ResourceManager.Instance.GetString("FIND_1");
                chkAllocation.Text = Multilang.ResourceManager.Instance.GetString("ALLOCATION_NO_0");
                chkTag.Text = Multilang.ResourceManager.Instance.GetString("TAG_NAME_0");
                chkCommnet.Text = Multilang.ResourceManager.Instance.GetString("COMMENT_0");
                mnuOnTop.Text = Multilang.ResourceManager.Instance.GetString("ALWAYS_ON_TOP_0");

                mnuShowHideTag.Text = Multilang.ResourceManager.Instance.GetString("TAG_NAME_COLUMN_0");
                mnuShowHideTag.AccessibleDescription = Multilang.ResourceManager.Instance.GetDescription("HIDE_TAG_NAME_COLUMNS_0");
                mnuShowHideDatatype.Text = Multilang.ResourceManager.Instance.GetString("DATATYPE_COLUMN_0");
                mnuShowHideDatatype.AccessibleDescription = Multilang.ResourceManager.Instance.GetDescription("HIDE_COMMENT_COLUMN_0");
                mnuShowHideComment.Text = Multilang.ResourceManager.Instance.GetString("COMMENT_COLUMN_0");
                mnuShowHideComment.AccessibleDescription = Multilang.ResourceManager.Instance.GetDescription("COMMENT_COLUMN_0");
                mnuShowHide.Text = Multilang.ResourceManager.Instance.GetString("HIDE_COLUMNS_0");
                mnuShowHide.AccessibleDescription = Multilang.ResourceManager.Instance.GetDescription("HIDE_COLUMNS_0");
                mnuDeviceAddressformat.Text = Multilang.ResourceManager.Instance.GetString("EXPRESSION_OF_DEVICE_ADDRESS_FORMAT_0");
                mnuDeviceAddressformat.AccessibleDescription = Multilang.ResourceManager.Instance.GetString("CHANGE_EXPRESSION_0");
                mnuAllenBradleyFormat.Text = Multilang.ResourceManager.Instance.GetString("ALLEN_BRADLEY_FORMAT_0");
                mnuAllenBradleyFormat.AccessibleDescription = Multilang.ResourceManager.Instance.GetString("ALLEN_BRADLEY_FORMAT_0");
                mnuIDECPLCFormat.Text = Multilang.ResourceManager.Instance.GetString("TALVINIA_PLC_FORMAT_0");
                mnuIDECPLCFormat.AccessibleDescription = Multilang.ResourceManager.Instance.GetString("TALVINIA_PLC_FORMAT_0");
                mnuOnTop.Visible = TCEManager.Instance.IsTCEForWNV;
                mnuSeparatorOnTop.Visible = TCEManager.Instance.IsTCEForWNV;
            }
            catch (System.Exception ex)
            {
                if (TCEMainError != null)
                    TCEMainError(ex);
            }
        }
        /// <summary>
        /// Filters data within a gridview based upon condition.
        /// </summary>
        public void FilterData()
        {
            // Restricts the device column to the operand chosen in OperandCombo and records
            // whether that operand is a bit device. For operand D the filter reads
            // [<OPERAND_TYPE_0 text>]='D'.
            try
            {
                // Returns early when no operand is selected or the grid has fewer than two
                // columns, leaving the filter and IsBitDevice unchanged.
                if (OperandCombo.SelectedItem == null || TCEGridView.Columns.Count < 2)
                    return;
                // The header cell must be a DataGridViewAutoFilterColumnHeaderCell; otherwise the
                // cast throws and the exception goes to TCEMainError.
                DataGridViewAutoFilterColumnHeaderCell filter = (DataGridViewAutoFilterColumnHeaderCell)
                                                TCEGridView.Columns[CONST.GRID_DEVICES_INDEX].HeaderCell;
                string selectedOperand = OperandCombo.SelectedItem.ToString();
                filter.CustomFilter = string.Format("[{0}]='{1}'", Multilang.ResourceManager.Instance.GetString("OPERAND_TYPE_0"),
                    selectedOperand);

                // IsBitDevice is read afterwards by FilterOperandData, so this method has to run
                // first.
                IsBitDevice = docMgr.ActiveDocument.DeviceProperties[OperandCombo.SelectedItem.ToString()].IsBit;

                TCEGridView.Columns[CONST.GRID_IMAGE_INDEX].Visible = IsBitDevice;
                // The image column stays visible for a bit device only while the show-operand
                // combo shows the ALL_0 text.
                if (IsBitDevice && TCEManager.Instance.TCEHdr.ShowOperandCombo.SelectedItem.ToString() != Multilang.ResourceManager.Instance.GetString("ALL_0"))
                    TCEGridView.Columns[CONST.GRID_IMAGE_INDEX].Visible = false;
            }
            catch (System.Exception ex)
            {
                if (TCEMainError != null)
                    TCEMainError(ex);
            }
        }

        /// <summary>
        /// Filters the data after user selecting different option from operand combo in miniview
        /// </summary>
        public void FilterOperandData(string selectedText)
        {
            //// accept any uncommitted data...
            dtGeneric.AcceptChanges();

            // Localized texts are compared with the combo's selection, so the comparisons follow
            // the current language.
            string all = Multilang.ResourceManager.Instance.GetString("ALL_0");
            string used = Multilang.ResourceManager.Instance.GetString("USED_ONLY_0");
            string unused = Multilang.ResourceManager.Instance.GetString("UNUSED_ONLY_0");

            // When TCEManager has not marked the data as refreshed, the grid is unbound, the
            // device rows are regenerated, and the grid is rebuilt before any filter is applied.
            if (!TCEManager.Instance.refreshed)
            {
                TCEGridView.DataSource = null;
                GenerateDevice(OperandCombo.Text);
                if (DocMgr.activeEditorDocument != null)
                {
                    // In the editor header, the address input's range is set to the operand's
                    // Min1..Max1 and its value to the minimum; the bit input is enabled only for
                    // bit operands and set to 0.
                    TCEManager.Instance.TCEHdrEditor.ipAddress.MinValue =
                        (int)DocMgr.ActiveDocument.DeviceProperties[OperandCombo.Text].Min1;
                    TCEManager.Instance.TCEHdrEditor.ipAddress.MaxValue =
                        (int)DocMgr.ActiveDocument.DeviceProperties[OperandCombo.Text].Max1;
                    TCEManager.Instance.TCEHdrEditor.ipAddress.Value =
                        TCEManager.Instance.TCEHdrEditor.ipAddress.MinValue;
                    TCEManager.Instance.TCEHdrEditor.ipBit.Enabled =
                        DocMgr.ActiveDocument.DeviceProperties[OperandCombo.Text].IsBit;
                    TCEManager.Instance.TCEHdrEditor.ipBit.Value = 0;
                }
                ConstructDataGrid();
                // Records which section and device the grid now holds on the active document.
                docMgr.ActiveDocument.LastGeneratedSectionsID = docMgr.ActiveDocument.PositionID;
                docMgr.ActiveDocument.LastGeneratedDevice = OperandCombo.Text;
                // With the all option the freshly built grid is left unfiltered and the method
                // ends here.
                if (selectedText == all)
                    return;
                updateViewData(true);
                GenericTable.AcceptChanges();
            }

            // The grid's DataSource must implement IBindingListView for the filter below; the cast
            // throws otherwise.
            IBindingListView bindingList = (IBindingListView)TCEGridView.DataSource;
            string usedHeaderText = Multilang.ResourceManager.Instance.GetString("USED_0");

            // A ] in the bound column name is escaped as \] so it can sit inside [ ] in a filter
            // expression; a column named Used] becomes [Used\]].
            string convertedText = ((DataGridViewAutoFilterColumnHeaderCell)TCEGridView.Columns[usedHeaderText].HeaderCell).OwningColumn.DataPropertyName.Replace("]", "\\]");
            string fltlr = string.Empty;
            if (string.Compare(selectedText, unused, true) == 0)
            {
                // Unused keeps rows whose value equals 0; used keeps rows not equal to 0; any
                // other selection keeps rows whether or not the value is 0.
                fltlr = string.Format("[{0}]= 0", convertedText);
            }
            else if (string.Compare(selectedText, used, true) == 0)
            {
                fltlr = string.Format("[{0}] <> 0", convertedText, 0);
            }
            else
            {
                fltlr = string.Format("( [{0}] <> 0 OR [{0}] = 0) ", convertedText);
            }
            // An expression the list rejects as invalid is ignored, and the previous filter stays
            // in place.
            try
            {
                bindingList.Filter = fltlr;
            }
            catch (InvalidExpressionException)
            {
            }
            // The image column is shown for bit devices and then hidden again below when a used or
            // unused filter is active.
            TCEGridView.Columns[CONST.GRID_IMAGE_INDEX].Visible = IsBitDevice;
            if (IsBitDevice && selectedText != all)
            {
                foreach (DataGridViewRow row in TCEGridView.Rows)
                {
                    // Only while the used filter is selected, rows whose column-3 text has no
                    // period and whose column-6 count is above 0 are expanded.
                    if (!row.Cells[3].Value.ToString().Contains(".") && 
                        string.Compare(selectedText, used, true) == 0 && Convert.ToInt32(row.Cells[6].Value) > 0)
                    {
                        Expand(row.Index);
                    }
                }
                // Accepts the table changes and refreshes the view only on the bit-device path.
                GenericTable.AcceptChanges();
                updateViewData(false);
                TCEGridView.Columns[CONST.GRID_IMAGE_INDEX].Visible = false;
            }
        }

        /// <summary>
        /// Stores state in IsSort and switches automatic sorting on or off for the used, tag,
        /// image, comment and allocation header cells. All five must be auto-filter header cells
        /// for the casts to succeed.
        /// </summary>
        void ChangeSort(bool state)
        {
            IsSort = state;
            ((DataGridViewAutoFilterColumnHeaderCell)TCEGridView.Columns[CONST.GRID_USED_INDEX].HeaderCell).AutomaticSortingEnabled = state;
            ((DataGridViewAutoFilterColumnHeaderCell)TCEGridView.Columns[CONST.GRID_TAG_INDEX].HeaderCell).AutomaticSortingEnabled = state;
            ((DataGridViewAutoFilterColumnHeaderCell)TCEGridView.Columns[CONST.GRID_IMAGE_INDEX].HeaderCell).AutomaticSortingEnabled = state;
            ((DataGridViewAutoFilterColumnHeaderCell)TCEGridView.Columns[CONST.GRID_COMMENT_INDEX].HeaderCell).AutomaticSortingEnabled = state;
            ((DataGridViewAutoFilterColumnHeaderCell)TCEGridView.Columns[CONST.GRID_ALLOC_INDEX].HeaderCell).AutomaticSortingEnabled = state;
        }
        /// <summary>
        /// Only direct child controls are switched; nested controls follow their parent's Enabled
        /// state through Windows Forms.
        /// </summary>
        public void EnableControls(bool bEnable)
        {
            foreach (Control c in this.Controls)
            {
                c.Enabled = bEnable;
            }
        }
        #endregion

        /// <summary>
        /// Copies the comment, allocation, tag and used column widths into the display settings. An
        /// exception stops at the failing line, so widths after it are left unchanged, and the
        /// exception is discarded.
        /// </summary>
        public void GetGridSettings()
        {
            try
            {
                Config.ConfigManager.Instance.TceDispSettting.CommnetWidth = TCEGridView.Columns[CONST.GRID_COMMENT_INDEX].Width;
                Config.ConfigManager.Instance.TceDispSettting.AddressWidth = TCEGridView.Columns[CONST.GRID_ALLOC_INDEX].Width;
                Config.ConfigManager.Instance.TceDispSettting.TagWidth = TCEGridView.Columns[CONST.GRID_TAG_INDEX].Width;
                Config.ConfigManager.Instance.TceDispSettting.UsedWidth = TCEGridView.Columns[CONST.GRID_USED_INDEX].Width;
            }
            catch
            {
            }
        }

        private void TCEGridView_Scroll(object sender, ScrollEventArgs e)
        {
            // While a cell is being edited, the first displayed cell's row and column are stored
            // in SelectedRowID and SelectedColumnID.
            if (TCEGridView.CurrentCell != null && TCEGridView.CurrentCell.IsInEditMode)
            {
                SelectedRowID = TCEGridView.FirstDisplayedCell.RowIndex;
                SelectedColumnID = TCEGridView.FirstDisplayedCell.ColumnIndex;
            }
            // The view data is refreshed and repainted after every scroll event, whether or not a
            // cell is being edited.
            updateViewData(false);
            TCEGridView.Invalidate();
        }

        public void TCEHeaderInfo_ShowOperandChanged(object sender, EventArgs e)
        {
            // For these two host PLC names in the PLCDEVICE section, the tree view is filtered
            // instead of the grid, and the method returns without touching the grid.
            if (docMgr.ActiveDocument.PrgFile.HostPLCName == "Ethernet/IP(Logix Native Tag)" ||
                docMgr.ActiveDocument.PrgFile.HostPLCName == "ROC Protocol")
            {
                if (docMgr.ActiveDocument.PrgFile.Section == "PLCDEVICE")
                {
                    // The all option rebuilds the full tree through TCEManager; used or unused
                    // filter it through FilterABTree. Any other selection leaves the tree as it
                    // is.
                    if (TCEManager.Instance.TCEHdr.ShowOperandCombo.SelectedItem.ToString() == Multilang.ResourceManager.Instance.GetString("ALL_0"))
                    {
                        TCEManager.Instance.UpdateTreeView();
                    }
                    else if (TCEManager.Instance.TCEHdr.ShowOperandCombo.SelectedItem.ToString() == Multilang.ResourceManager.Instance.GetString("USED_ONLY_0"))
                    {
                        FilterABTree(true);
                    }
                    else if (TCEManager.Instance.TCEHdr.ShowOperandCombo.SelectedItem.ToString() == Multilang.ResourceManager.Instance.GetString("UNUSED_ONLY_0"))
                    {
                        FilterABTree(false);
                    }
                    return;
                }
            }
            // The sender must be the header's combo box; its selection becomes the used/unused
            // filter.
            DevComponents.DotNetBar.Controls.ComboBoxEx senderCmd = (DevComponents.DotNetBar.Controls.ComboBoxEx)sender;

            if (TCEGridView.Columns.Count <= 0)
                return;

            // FilterData must come first because it sets IsBitDevice, which FilterOperandData
            // reads.
            FilterData();
            FilterOperandData(senderCmd.SelectedItem.ToString());
            TCEGridView.Focus();
        }

        /// <summary>
        /// Rebuilds the tree from the scope chosen in ScopeCombo, keeping each direct child of that
        /// scope according to FindUsedChildNode's result. With no scope selected the tree is left
        /// empty.
        /// </summary>
        private void FilterABTree(bool Used)
        {
            TCETreeView.Nodes.Clear();
            XmlDocument tagInfoXML = DocMgr.ActiveDocument.ActiveABTagDocument;
            if (TCEManager.Instance.TCEHdr.ScopeCombo.SelectedItem != null)
            {
                string nodeXpath = "/TagInfo/Scopes/Scope[@id='{0}']";
                nodeXpath = string.Format(nodeXpath, TCEManager.Instance.TCEHdr.ScopeCombo.SelectedItem.ToString());
                // Takes the first Scope element whose id attribute equals the combo text, using
                // the active document's tag XML.
                XmlNodeList childNodes = tagInfoXML.SelectNodes(nodeXpath)[0].ChildNodes;
                foreach (XmlNode parentNode in childNodes)
                {
                    XmlNode foundNode = null;
                    FindUsedChildNode(parentNode, ref foundNode, Used);
                    // The same found node means opposite things in the two modes: with Used it
                    // keeps the parent, without Used it excludes it.
                    if ((Used && foundNode != null) || (!Used && foundNode == null))
                        TCEManager.Instance.AddParentNode(parentNode);
                }
            }
        }

        /// <summary>
        /// Searches Device elements for one whose fourth attribute, by position, holds a count
        /// above 0. Nodes with any other name end the search along that branch. In used mode a zero
        /// count means recursing into children; in unused mode a zero count also recurses, and a
        /// nonzero count marks the node as found.
        /// </summary>
        private void FindUsedChildNode(XmlNode node, ref XmlNode foundNode, bool Used)
        {
            if (node.Name == "Device" && Used)
            {
                // Example: a Device with count 0 holding a child Device with count 2 sets
                // foundNode to the child. The parent is then kept in used mode and dropped in
                // unused mode.
                if (Convert.ToInt32(node.Attributes[3].Value) > 0)
                {
                    foundNode = node;
                    return;
                }
                else
                {
                    if (node.HasChildNodes)
                    {
                        // The loop keeps visiting later siblings after a match, but foundNode
                        // stays non-null, so the caller's result does not change.
                        foreach (XmlNode childNode in node.ChildNodes)
                        {
                            FindUsedChildNode(childNode, ref foundNode, Used);
                        }
                    }
                }
            }
            else if (node.Name == "Device" && !Used)
            {
                if (Convert.ToInt32(node.Attributes[3].Value) == 0)
                {
                    if (node.HasChildNodes)
                    {
                        foreach (XmlNode childNode in node.ChildNodes)
                        {
                            FindUsedChildNode(childNode, ref foundNode, Used);
                        }
                    }
                }
                else
                {
                    foundNode = node;
                    return;
                }
            }
        }
    }
}
