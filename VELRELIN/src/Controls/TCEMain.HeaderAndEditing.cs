/*
 * Handles the header combo boxes and in-grid editing of the device table view. When the operand
 * range or type changes, the handlers compare the choice with the active document's
 * LastGeneratedSectionsID and LastGeneratedDevice to skip needless work; otherwise they regenerate
 * rows through GenerateDevice and ConstructDataGrid. A program-file change switches between a tag
 * tree and the grid, depending on host PLC and section. CellBeginEdit records the cell's prior
 * text in currentCellData, and CellEndEdit checks tag, comment or allocation-number edits against
 * it, restoring that text when an edit is rejected. Allocation-number edits go through
 * ReplaceDevice, which moves tag, comment and cross-references to the new device.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Common;
using Common.DataViewAutoFilter;
using Common.Multilang;
using Config;
using Data;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using VELRELIN.Commands;
using VELRELIN.Core;
using VELRELIN.ICore.Data;
using VELRELIN.ICore.Interfaces;
using CONST = Common.Defines.CONST;

namespace VELRELIN.Controls
{
    /// <summary>
    /// Main View class for table.
    /// </summary>
    public partial class TCEMain : UserControl
    {
        /// <summary>
        /// Gets the operand type combo.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TCEHeaderInfo_cmbRangeChnaged(object sender, EventArgs e)
        {
            // While the active document's blockEvents flag is set, a range change is ignored
            // completely, so the grid and both LastGenerated markers stay as they were.
            if (DocMgr.ActiveDocument.blockEvents)
                return;

            // If the selected index and operand text equal the last generated pair, the grid is
            // already current and no rows are regenerated. For example, choosing index 2 again for
            // the same operand refreshes only the format menu item and the range combo, then
            // returns.
            if (docMgr.ActiveDocument.LastGeneratedSectionsID == ((ComboBoxEx)sender).SelectedIndex && docMgr.ActiveDocument.LastGeneratedDevice == OperandCombo.Text)
            {
                // The address format menu item is enabled only when the document has a
                // DeviceDisplayProperty and the operand is neither the unallocated-tag entry nor
                // the out-of-range entry.
                this.mnuDeviceAddressformat.Enabled = (DocMgr.ActiveDocument.DeviceDisplayProperty != null && OperandCombo.Text != ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME") && OperandCombo.Text != ResourceManager.Instance.GetString("INVALID_OUT_OF_OPERAND_RANGE"));

                // The alternate range fill is used only when that menu item is both enabled and
                // checked; every other case falls back to the default fill.
                if (this.mnuDeviceAddressformat.Enabled && this.mnuAllenBradleyFormat.Checked)
                    TCEManager.Instance.TCEHdr.FillAllenBradleyOperandRangeCombo(OperandCombo.Text);
                else
                    TCEManager.Instance.TCEHdr.FillTalviniaPLCOperandRangeCombo(OperandCombo.Text);

                return;
            }

            // The new index is stored as PositionID, and the grid is detached from its data source
            // before rows are generated for the operand.
            docMgr.ActiveDocument.PositionID = ((ComboBoxEx)sender).SelectedIndex;
            TCEGridView.DataSource = null;
            this.GenerateDevice(OperandCombo.Text);
            // With an editor document active, the header editor's address input is limited to the
            // operand's Min1..Max1 range and reset to its minimum. The bit input is enabled only
            // for bit operands and is reset to 0. The DeviceProperties lookup by operand text
            // requires an entry for that operand.
            if (DocMgr.activeEditorDocument != null)
            {
                TCEManager.Instance.TCEHdrEditor.ipAddress.MinValue = (int)DocMgr.ActiveDocument.DeviceProperties[OperandCombo.Text].Min1;
                TCEManager.Instance.TCEHdrEditor.ipAddress.MaxValue = (int)DocMgr.ActiveDocument.DeviceProperties[OperandCombo.Text].Max1;
                TCEManager.Instance.TCEHdrEditor.ipAddress.Value = TCEManager.Instance.TCEHdrEditor.ipAddress.MinValue;
                TCEManager.Instance.TCEHdrEditor.ipBit.Enabled = this.DocMgr.ActiveDocument.DeviceProperties[OperandCombo.Text].IsBit;
                TCEManager.Instance.TCEHdrEditor.ipBit.Value = 0;
            }

            // The LastGenerated markers are updated only after the grid is rebuilt, so a later
            // call with the same index and operand takes the early return above.
            this.ConstructDataGrid();
            docMgr.ActiveDocument.LastGeneratedSectionsID = docMgr.ActiveDocument.PositionID;
            docMgr.ActiveDocument.LastGeneratedDevice = OperandCombo.Text;
        }

        /// <summary>
        /// Gets the data based on the operand type combo.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TCEHeaderInfo_OperandTypeChanged(object sender, EventArgs e)
        {
            try
            {
                // The sender is kept as OperandCombo, which the other handlers read. An operand
                // equal to the last generated one is ignored, and nothing is done while the grid
                // has no columns.
                this.OperandCombo = (ComboBoxEx)sender;
                if (docMgr.ActiveDocument.LastGeneratedDevice == this.OperandCombo.Text)
                    return;

                if (this.TCEGridView.Columns.Count <= 0)
                    return;

                // IsBitDevice is reset before any regeneration; FormatDataGrid uses it to decide
                // whether column 0 is shown. The comment column follows the display setting here,
                // but the unallocated branch below hides it again.
                this.IsBitDevice = false;
                this.TCEGridView.Columns[CONST.GRID_COMMENT_INDEX].Visible = ConfigManager.Instance.TceDispSettting.ShowCommentCoulmn;

                // The two special operand entries regenerate the grid at once. Ordinary operands
                // only adjust the allocation column's edit state and reset currentSection to 0,
                // which leaves regeneration to the range handler.
                if (this.OperandCombo.Text == ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME") || this.OperandCombo.Text == ResourceManager.Instance.GetString("INVALID_OUT_OF_OPERAND_RANGE"))
                {
                    // LastGeneratedDevice is recorded before generating, so a repeated selection
                    // of the same special entry returns early at the top.
                    DocMgr.ActiveDocument.LastGeneratedDevice = this.OperandCombo.Text;
                    this.TCEGridView.DataSource = null;
                    this.GenerateDevice(this.OperandCombo.Text);
                    this.ConstructDataGrid();

                    if (this.OperandCombo.Text == ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME"))
                    {
                        ((DataGridViewWatermarkCell)this.TCEGridView.Columns[ResourceManager.Instance.GetString("TAG_NAME_0")].CellTemplate).WatermarkText = ResourceManager.Instance.GetString("ENTER_NEW_TAG_NAME");
                        // In the unallocated list the tag cells show a prompt watermark, the
                        // comment column is hidden, and the allocation column becomes editable
                        // with a white background, so new tags can be typed with their addresses.
                        this.TCEGridView.Columns[CONST.GRID_COMMENT_INDEX].Visible = false;
                        //make device address column editable.
                        this.TCEGridView.Columns[CONST.GRID_ALLOC_INDEX].ReadOnly = false;
                        this.TCEGridView.Columns[CONST.GRID_ALLOC_INDEX].DefaultCellStyle.BackColor = Color.White;
                    }
                }
                else
                {
                    //enable edit of device address column for valid PLCs
                    this.TCEGridView.Columns[CONST.GRID_ALLOC_INDEX].ReadOnly = TCEManager.Instance.IsDeviceAddreesEditable;
                    ((DataGridViewWatermarkCell)this.TCEGridView.Columns[ResourceManager.Instance.GetString("TAG_NAME_0")].CellTemplate).WatermarkText = string.Empty;
                    // For a regular operand the tag watermark is cleared, and the allocation
                    // column's read-only state comes from IsDeviceAddreesEditable.
                    docMgr.ActiveDocument.currentSection = 0;
                }
                // Setting the section marker to -1 means the next range change can never match the
                // early-return check, so it always regenerates.
                docMgr.ActiveDocument.LastGeneratedSectionsID = -1;
            }
            catch
            {
                // Any exception ends the handler silently, but the finally block still runs.
                return;
            }
            finally
            {
                // setCurrentCell becomes true on every exit path, including the early returns and
                // the caught exception.
                this.setCurrentCell = true;
            }
        }

        /// <summary>
        /// Sets data when ScopeChanges.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TCEHeaderInfo_ScopeChanged(object sender, EventArgs e)
        {
            // The scope name and the tag file path (working path plus tag file name) go to
            // SetScopeData. The show-operand handler then runs with the same sender, and the
            // edit-tag button is disabled.
            this.SetScopeData(((ComboBoxEx)sender).SelectedItem.ToString(), docMgr.WorkingPath + DocMgr.ActiveDocument.TagFileName);
            this.TCEHeaderInfo_ShowOperandChanged(sender, e);
            this.btnEditABTag.Enabled = false;
        }

        /// <summary>
        /// Sets scope data.
        /// </summary>
        /// <param name="ScopeName">Name of the scope.</param>
        /// <param name="FileName">Name of the file.</param>
        private void SetScopeData(string ScopeName, string FileName)
        {
            // Neither parameter is used; the only effect is a tree view refresh through
            // TCEManager.
            TCEManager.Instance.UpdateTreeView();
        }

        /// <summary>
        /// TCE Program files changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TCEHeaderInfo_ProgramFileChanged(object sender, EventArgs e)
        {
            try
            {
                // Selecting the program file name that was last recorded does nothing.
                if (docMgr.ActiveDocument.LastSelectedPrgFileName == ((ComboBoxEx)sender).Text)
                    return;

                // For the two named host PLC types with section PLCDEVICE, tags are shown in the
                // tree rather than the grid. The context menu, tree and tree settings are built
                // before the scope combo is filled and the tree refreshed. LastSelectedPrgFileName
                // is updated only in the grid branch, so the early return above applies only to
                // grid files.
                if ((docMgr.ActiveDocument.PrgFile.HostPLCName == "Ethernet/IP(Logix Native Tag)" || docMgr.ActiveDocument.PrgFile.HostPLCName == "ROC Protocol")
                    && docMgr.ActiveDocument.PrgFile.Section == "PLCDEVICE")
                {
                    this.TCEGridView.Visible = false;
                    this.TCETreeView.Visible = true;
                    this.ConstructABTagContextMenu();
                    this.InitializeTCETreeView();
                    this.SetABTreeSettings();
                    // Only a Logix tag file has an import instance and data types to add tags with.
                    this.btnAddABTag.Visible = this.btnEditABTag.Visible = docMgr.ActiveDocument.ABTagInstance != null;
                    TCEManager.Instance.TCEHdr.FillScopeCombo(docMgr.ActiveDocument.ActiveABTagDocument);
                    TCEManager.Instance.UpdateTreeView();
                }
                else
                {
                    // Grid branch: the tag buttons are hidden, the scope combo is emptied, and
                    // both LastGenerated markers are reset, so the next operand or range change
                    // regenerates rows.
                    this.btnAddABTag.Visible = this.btnEditABTag.Visible = false;
                    TCEManager.Instance.TCEHdr.FillScopeCombo(null);
                    docMgr.ActiveDocument.LastGeneratedSectionsID = -1;
                    docMgr.ActiveDocument.LastGeneratedDevice = string.Empty;
                    // because of checking by logix policy in Aug 2006, current section must be -1 for logix selections.
                    docMgr.ActiveDocument.currentSection = -1;
                    // After the grid is rebuilt, the find box is cleared, its colours are reset
                    // and its panel hidden; the table is then updated, and the file name is
                    // recorded last.
                    this.ConstructDataGrid();
                    //Find TextBox
                    this.FindBox.TextBox.Text = "";
                    this.FindBox.TextBox.BackColor = Color.White;
                    this.FindBox.TextBox.ForeColor = Control.DefaultForeColor;
                    this.Findpanel.Visible = false;
                    this.docMgr.ActiveDocument.UpdateTable();
                    docMgr.ActiveDocument.LastSelectedPrgFileName = ((ComboBoxEx)sender).Text;
                }
            }
            catch (Exception ex)
            {
            }
            // Simulation status is reapplied after either branch, and also after an exception,
            // because the catch above swallows it.
            this.SetSimulationStatus(this.docMgr.ActiveDocument.IsSimulationOn);
        }

        /// <summary>
        /// Defines if selected cell ahs even selection or not.
        /// Controllogic:even selection means tags, comments and allocation numbers are either set or empty for all
        /// </summary>
        /// <returns></returns>
        private bool CheckEvenSelection()
        {
            // GetSelectedCells returns the selection keyed and sorted by string. Each entry after
            // the first is checked only against that first entry for whether AllocationNumber, Tag
            // and Comment are null. For example, a first Tag of "A" and a second Tag of null gives
            // false. An empty or single-cell selection gives true.
            SortedDictionary<string, Copy> list = GetSelectedCells();
            Copy _currentCopy;
            Copy _oldCopy = null;
            bool bResult = true;
            foreach (string key in list.Keys)
            {
                _currentCopy = list[key];
                // _oldCopy is assigned only once, so every later entry is compared with the first,
                // not with its predecessor.
                if (_oldCopy != null)
                {
                    if ((_oldCopy.AllocationNumber == null && _currentCopy.AllocationNumber != null) || (_oldCopy.AllocationNumber != null && _currentCopy.AllocationNumber == null))
                    {
                        // The loop keeps running after a mismatch, but the result can only stay
                        // false.
                        bResult = false;
                    }
                    if ((_oldCopy.Tag == null && _currentCopy.Tag != null) || (_oldCopy.Tag != null && _currentCopy.Tag == null))
                    {
                        bResult = false;
                    }
                    if ((_oldCopy.Comment == null && _currentCopy.Comment != null) || (_oldCopy.Comment != null && _currentCopy.Comment == null))
                    {
                        bResult = false;
                    }
                }
                else
                {
                    _oldCopy = list[key];
                }
            }
            return bResult;
        }

        /// <summary>
        /// Data_errors the specified sender.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.DataGridViewDataErrorEventArgs"/> instance containing the event data.</param>
        private void TCEGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            //prevent changes.
            if (e.Context == DataGridViewDataErrorContexts.InitialValueRestoration)
            {
                // When the grid tries to restore a cell's initial value after a data error, the
                // cell gets currentCellData (captured in CellBeginEdit) and the event is
                // cancelled.
                TCEGridView[e.ColumnIndex, e.RowIndex].Value = currentCellData;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Event that fires after edit.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.DataGridViewCellEventArgs"/> instance containing the event data.</param>
        private void TCEGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // The device table is fetched once, so the deferred AcceptChanges and ReplaceDevice
            // both act on the same table.
            System.Data.DataTable currentTable = this.DocMgr.ActiveDocument.AssociatedDataTables("DeviceTable");
            try
            {
                // A row that yields no device ends the handler, although the finally block still
                // restores the Delete shortcuts and refreshes the view.
                var d = this.ExtractDeviceFromRow(e.RowIndex);
                if (d == null)
                    return;

                // The tag and comment columns are recognised by name against localized resource
                // strings, while columns 3 and 5 are recognised by index.
                var colHeading = TCEGridView.Columns[e.ColumnIndex].Name;
                try
                {
                    if (colHeading.CompareTo(ResourceManager.Instance.GetString("TAG_NAME_0")) == 0
                        || colHeading.CompareTo(ResourceManager.Instance.GetString("COMMENT_0")) == 0)
                    {
                        if (colHeading.CompareTo(ResourceManager.Instance.GetString("TAG_NAME_0")) == 0)
                        {
                            // If the trimmed tag text equals the text from before the edit,
                            // nothing is validated or saved.
                            if (TCEGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].FormattedValue.ToString().Trim() == currentCellData)
                            {
                                return;
                            }
                            // Validation uses the Tag and AllocationNo taken from the row; on
                            // failure the cell reverts to currentCellData.
                            if (!this.TagValidator.ValidateTag(d.Tag, d.AllocationNo))
                            {
                                this.TCEGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = currentCellData;
                                return;
                            }
                            else
                            {
                                // The optional validator delegate runs only when set, and then the
                                // validated tag is written back to the cell.
                                if (funcOptionalTagValidate != null)
                                    funcOptionalTagValidate(d.Tag);
                                this.TCEGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = d.Tag;
                            }

                            // In the unallocated list, the device type is set to that entry.
                            // Entering a tag on the last row appends a new device, and clearing
                            // the tag on any earlier row removes that row from DeviceBind. With 5
                            // rows, editing row 4 adds a row, and clearing row 2 removes it.
                            if (OperandCombo.Text ==
                                ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME"))
                            {
                                d.DeviceType = ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME");

                                if (e.RowIndex == this.TCEGridView.Rows.Count - 1 && !string.IsNullOrEmpty(this.TCEGridView[CONST.GRID_TAG_INDEX, e.RowIndex].Value.ToString()))
                                {
                                    // Cell 8 must hold an integer; int.Parse throws otherwise, and
                                    // the inner catch then shows the message and reverts the cell.
                                    int csid = int.Parse(this.TCEGridView.Rows[e.RowIndex].Cells[8].Value.ToString());
                                    this.AddNewDevice(csid);
                                }
                                if (string.IsNullOrEmpty(this.TCEGridView[CONST.GRID_TAG_INDEX, e.RowIndex].Value.ToString()) && (e.RowIndex < this.TCEGridView.Rows.Count - 1))
                                {
                                    this.DeviceBind.RemoveAt(e.RowIndex);
                                }
                            }
                        }
                        else if (e.ColumnIndex == 5 && TCEGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].FormattedValue.ToString().Trim() == currentCellData) // very important dont remove
                        {
                            // For column 5, unchanged trimmed text ends the handler without
                            // updating the device.
                            return;
                        }
                        // Pending table changes are accepted once the grid has finished the edit
                        // (Enter still moves the current row after this handler), so that the grid
                        // edit is not left as a dirty row.
                        this.BeginInvoke((MethodInvoker)currentTable.AcceptChanges);
                        // The device takes the active document's tag file name before it is passed
                        // to UpdateDevice.
                        d.TagFileName = docMgr.ActiveDocument.TagFileName;
                        DocMgr.UpdateDevice(d);

                        // Allocation numbers are added to EditedDevices only when an editor
                        // document is active and the operand is not the unallocated list.
                        if (this.DocMgr.activeEditorDocument != null && this.OperandCombo.Text != ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME"))
                            this.EditedDevices.Add(d.AllocationNo);
                    }
                }
                catch (Exception ex)
                {
                    // After an error in tag or comment processing, the message is shown and the
                    // cell reverted, and execution continues to the column 3 check and the move to
                    // the next row.
                    MessageBox.Show(ex.Message, ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"),
                       MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.TCEGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = this.currentCellData;
                }
                // Column 3 is handled as the allocation number; the rest of this block validates
                // the new number and replaces the device.
                if (e.ColumnIndex == 3)
                {
                    string newAllocNo = TCEGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].FormattedValue.ToString();
                    // On a row whose device column holds the unallocated entry, leaving the number
                    // blank is accepted unchanged. This check reads the current cell's row rather
                    // than e.RowIndex.
                    if (TCEGridView[CONST.GRID_DEVICES_INDEX, TCEGridView.CurrentCell.RowIndex].Value.ToString() == ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME") && String.IsNullOrEmpty(newAllocNo))
                        return;
                    // The number is uppercased with the invariant culture before any lookup, and
                    // clearing a number that had a value before is reverted.
                    newAllocNo = newAllocNo.ToUpperInvariant();
                    if (String.IsNullOrEmpty(newAllocNo) && !String.IsNullOrEmpty(currentCellData))
                    {
                        TCEGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = currentCellData;
                        return;
                    }
                    // When the cell was empty before editing, the old number is taken from the
                    // same row's replace column.
                    string oldAllocNo = currentCellData == String.Empty ? TCEGridView[CONST.GRID_ALLOC_INDEX_FOR_REPLACE, e.RowIndex].Value.ToString() : currentCellData;

                    // The number must first resolve to a device property, and then
                    // GetCorrectDeviceAddress must return a non-empty address; either failure
                    // shows an error and reverts the cell.
                    IDeviceProperty newDeviceAddress = DocMgr.GetDeviceProperty(DocMgr.ActiveDocument, newAllocNo, false);
                    if (newDeviceAddress == null)
                    {
                        MessageBox.Show(ResourceManager.Instance.GetString("INVALID_ALLOCATION_NO_0") + " " + newAllocNo, ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        TCEGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = currentCellData;
                        return;
                    }

                    newAllocNo = DocMgr.GetCorrectDeviceAddress(newAllocNo, newDeviceAddress);
                    if (String.IsNullOrEmpty(newAllocNo))
                    {
                        MessageBox.Show(ResourceManager.Instance.GetString("INVALID_ALLOCATION_NO_0") + " " + newAllocNo,
                                ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        TCEGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = currentCellData;
                        return;
                    }
                    // The normalized address is written into the cell before the comparison, so an
                    // edit that normalizes to the old number changes only the display.
                    TCEGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = newAllocNo;

                    if (newAllocNo == oldAllocNo)
                        return;
                    // If ReplaceDevice refuses the swap, the cell reverts to its prior text.
                    if (!this.ReplaceDevice(newDeviceAddress, currentTable, newAllocNo, oldAllocNo))
                    {
                        TCEGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = currentCellData;
                        return;
                    }

                    // IsUnAlocatedReplaced records whether the last successful replace was made in
                    // the unallocated list.
                    if (OperandCombo.Text ==
                              ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME"))
                    {
                        IsUnAlocatedReplaced = true;

                    }
                    else
                    {
                        this.IsUnAlocatedReplaced = false;
                    }
                }
                try
                {
                    // After an edit the current cell moves one row down in the same column, or
                    // stays put on the last row; any failure here is ignored.
                    if (TCEGridView.Rows.Count - 1 > e.RowIndex)
                    {
                        this.TCEGridView.CurrentCell = this.TCEGridView[e.ColumnIndex, e.RowIndex + 1];
                    }
                    else
                    {
                        this.TCEGridView.CurrentCell = this.TCEGridView[e.ColumnIndex, e.RowIndex];
                    }
                }
                catch
                {
                }

            }
            catch (Exception ex)
            {
                // Any other exception shows the invalid-number message, reverts the cell, and is
                // written to the trace output.
                MessageBox.Show(ResourceManager.Instance.GetString("INVALID_ALLOCATION_NO_0"), ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"),
                  MessageBoxButtons.OK, MessageBoxIcon.Error);
                TCEGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = currentCellData;
                Trace.Write(ex);
            }
            finally
            {
                // The Delete shortcuts are cleared in CellBeginEdit and added back here on every
                // exit path; the view is then refreshed and the row selection restored.
                this.Delete.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.Del);
                this.Delete.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlD);
                this.updateViewData(false);
                this.KeepRowSelected();
            }
        }
        /// <summary>
        /// Replaces the device.
        /// </summary>
        /// <param name="deviceProperty">The device address property.</param>
        /// <param name="dtDeviceTable">The dt device table.</param>
        /// <param name="newAllocNo">The new allocation no</param>
        /// <param name="EditedAllocNo">The old allocation no.</param>
        /// <returns></returns>
        private bool ReplaceDevice(IDeviceProperty deviceProperty, System.Data.DataTable dtDeviceTable, string newAllocNo, string EditedAllocNo)
        {
            // Returns false only when both devices already carry a tag. Otherwise it reads the old
            // device's fields from the table row matching EditedAllocNo, then takes both devices
            // from Devices or builds them. Next it moves the tag, comment, cross-references and
            // colour code to the new device. It saves the pair with isDeviceReplaced set, then
            // saves each device on its own.
            IDevice oldDevice = null;
            IDevice newDevice = null;

            string DeviceAddress = string.Empty;
            string OldDeviceAddress = string.Empty;
            string DeviceType = string.Empty;
            string Description = string.Empty;
            string DeviceAddressOrg = string.Empty;
            string condition = string.Empty;
            string newDeviceAddressOrg = string.Empty;
            string NewDeviceAddress = string.Empty;
            // The filter compares the replace column with the old number, with spaces removed and
            // single quotes doubled, as DataTable.Select needs inside a quoted string literal.
            condition = string.Format("[{0}] = '{1}' ", ResourceManager.Instance.GetString("ALLOCATION_NO_FOR_REPLACE"), EditedAllocNo.Replace(" ", "").Replace("'", "''"));
            var row = dtDeviceTable.Select(condition);
            // If no row matches, the old device fields stay empty strings.
            if (row.Length != 0)
            {
                OldDeviceAddress = row[0].ItemArray[3].ToString();
                DeviceAddressOrg = row[0].ItemArray[4].ToString();
                DeviceType = row[0].ItemArray[1].ToString();
                Description = row[0].ItemArray[5].ToString();
                newDeviceAddressOrg = row[0].ItemArray[6].ToString();
                DeviceAddress = currentCellData == string.Empty ? deviceProperty.DisplayText : currentCellData;
            }

            // Devices is keyed by number with spaces removed. A missing old device is built from
            // the row values, and its Used count is converted from column 5, so an empty or
            // non-numeric value there throws.
            if (!this.Devices.TryGetValue(EditedAllocNo.Replace(" ", ""), out oldDevice))
            {
                oldDevice = new Device(EditedAllocNo, OldDeviceAddress,   DeviceAddressOrg);
                oldDevice.DeviceType = DeviceType;

                oldDevice.Used = Convert.ToInt32(Description);
                oldDevice.Key =  EditedAllocNo.Replace(" ", "");
            }
            // A missing new device starts with an empty address, a Used count of 0, and a device
            // type taken from the old row's original address, or from the property's display text
            // when that is empty.
            if (!this.Devices.TryGetValue(newAllocNo.Replace(" ", ""), out newDevice))
            {
                newDevice = new Device(newAllocNo, string.Empty, string.Empty);
                newDevice.DeviceType = (DeviceAddressOrg == string.Empty ? deviceProperty.DisplayText : DeviceAddressOrg); 
                newDevice.Used = 0;
                newDevice.Key = newAllocNo.Replace(" ", "");
            }
            oldDevice.ProgramFileName = DocMgr.ActiveDocument.PrgFileName;
            newDevice.ProgramFileName = DocMgr.ActiveDocument.PrgFileName;
            // The Used counts are then reset from each device's CrossRefList count, which
            // overrides the values set above.
            oldDevice.Used = oldDevice.CrossRefList.Count;
            newDevice.Used = newDevice.CrossRefList.Count;
            //check whether only one tag exist in current and source device
            //these will ensure the only one tag point to the unique allocation no
            if (!string.IsNullOrEmpty(oldDevice.Tag) & !string.IsNullOrEmpty(newDevice.Tag))
            {
                // If both devices already have a tag, the swap is refused, so each allocation
                // number keeps at most one tag.
                MessageBox.Show(ResourceManager.Instance.GetString("INVALID_ALLOCATION_NO_0"), ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"),
                                  MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            oldDevice.Originator = "TCE";
            newDevice.Originator = "TCE";
            oldDevice.TagFileName = docMgr.ActiveDocument.TagFileName;
            newDevice.TagFileName = docMgr.ActiveDocument.TagFileName;

            string tag = string.Empty;
            // The tag moves across. Because the both-tagged case was rejected above, the old
            // device ends up with the new device's empty tag: old "PUMP" and new "" become old ""
            // and new "PUMP".
            if (!string.IsNullOrEmpty(oldDevice.Tag))
            {
                tag = oldDevice.Tag;
                oldDevice.Tag = newDevice.Tag;
                newDevice.Tag = tag;
            }
            // A comment is moved rather than swapped; the new device's comment is overwritten only
            // when the old device has one.
            if (!string.IsNullOrEmpty(oldDevice.Comment))
            {
                newDevice.Comment = oldDevice.Comment;
                oldDevice.Comment = String.Empty;
            }
            uint code;
            // Cross-references are appended to the new device, the counts are summed, the old
            // device's list is cleared and the colour codes swapped. The first branch zeroes the
            // old count, so at most one branch runs. With 3 old and 2 new references the second
            // branch runs, giving new 5 and old 0.
            if (oldDevice.Used != 0 & newDevice.Used == 0)
            {
                newDevice.Used = oldDevice.Used;
                newDevice.CrossRefList.AddRange(oldDevice.CrossRefList);
                code = newDevice.ColorCode;
                newDevice.ColorCode = oldDevice.ColorCode;
                oldDevice.Used = 0;
                oldDevice.CrossRefList.Clear();
                oldDevice.ColorCode = code;

            }
            if (oldDevice.Used != 0 & newDevice.Used != 0)
            {
                newDevice.Used = newDevice.Used + oldDevice.Used;
                newDevice.CrossRefList.AddRange(oldDevice.CrossRefList);
                code = newDevice.ColorCode;
                newDevice.ColorCode = oldDevice.ColorCode;
                oldDevice.Used = 0;
                oldDevice.CrossRefList.Clear();
                oldDevice.ColorCode = code;
            }

            //while replacing, remove existing allocation number data.
            this.TCEGridView.CurrentCell.Value = currentCellData;

            // In the unallocated list the old device is fully cleared, and its matching table row
            // is removed, plus a second match if there is one, before the changes are accepted.
            if (OperandCombo.Text == ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME"))
            {
                oldDevice.Tag = string.Empty;
                oldDevice.Comment = string.Empty;
                oldDevice.Used = 0;
                oldDevice.ColorCode = 0;
                oldDevice.CrossRefList.Clear();
                if (row.Length != 0)
                {
                    dtDeviceTable.Rows.Remove(row[0]);
                    row[0].Delete();

                    if (row.Length > 1)
                    {
                        dtDeviceTable.Rows.Remove(row[1]);
                        row[1].Delete();
                    }
                }
                dtDeviceTable.AcceptChanges();
            }
            // Added to distinguish between regular edit and from replace.
            //
            DocMgr.ActiveDocument.isDeviceReplaced = true;
            // isDeviceReplaced is true only around the paired update, so the single-device updates
            // that follow are treated as regular edits.
            DocMgr.UpdateDevice(oldDevice, newDevice);
            DocMgr.ActiveDocument.isDeviceReplaced = false;
            //trim device address alone
            oldDevice.DeviceAddress = oldDevice.DeviceAddress.Trim();
            newDevice.DeviceAddress = newDevice.DeviceAddress.Trim();
            // After trimming, each device is saved on its own as well.
            DocMgr.UpdateDevice(oldDevice);
            DocMgr.UpdateDevice(newDevice);

            // The new device is read back by number, and its cross-reference count is reported in
            // a message when above zero, e.g. "4" followed by the replaced text.
            IDevice newDeviceAfterReplace = this.DocMgr.getDevice(newAllocNo);
            int BitsReplaceCount = newDeviceAfterReplace == null ? 0 : newDeviceAfterReplace.CrossRefList.Count;
            if (BitsReplaceCount > 0)
                MessageBox.Show(BitsReplaceCount + " " +
                                   ResourceManager.Instance.GetString("OPERANDS_WERE_REPLACED_0"),
                                   ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"),
                                  MessageBoxButtons.OK, MessageBoxIcon.Information);
            // The view is refreshed before success is returned.
            updateViewData(false);
            return true;
        }
        /// <summary>
        ///  changes permission of allocation no field when user manually types into cell.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.DataGridViewCellCancelEventArgs"/> instance containing the event data.</param>
        private void TCEGridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // The first displayed cell's row and column are recorded before any other check, so
            // the scroll position can be restored after the edit.
            if (TCEGridView.FirstDisplayedCell != null)
            {
                SelectedRowID = TCEGridView.FirstDisplayedCell.RowIndex;    //used for maintaining row focus after edit
                SelectedColumnID = TCEGridView.FirstDisplayedCell.ColumnIndex;
            }
            // A negative row index is ignored.
            if (e.RowIndex < 0)
                return;

            //To disable editing of device address column in Allen Bradley format
            if (e.ColumnIndex == 3 && mnuAllenBradleyFormat.Checked && mnuDeviceAddressformat.Enabled)
            {
                // While the alternate address format is checked and enabled, column 3 edits are
                // cancelled.
                e.Cancel = true;
                return;
            }

            // The Delete shortcuts stay cleared until CellEndEdit adds them back. If the first
            // selected cell's value is null, currentCellData keeps its previous value.
            this.Delete.Shortcuts.Clear();
            if (TCEGridView.SelectedCells[0].Value == null)
                return;
            this.currentCellData = TCEGridView.CurrentCell.Value.ToString();
        }
        /// <summary>
        /// Handles the KeyDown event of the TCEGridView control. To supress copy paste traping when user edits cells
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.KeyEventArgs"/> instance containing the event data.</param>
        private void TCEGridView_KeyDown(object sender, KeyEventArgs e)
        {
            // Key value 9 is suppressed in column 6, Ctrl+A is suppressed everywhere, and Delete
            // cancels any edit in progress.
            if (this.TCEGridView.CurrentCell != null && this.TCEGridView.CurrentCell.ColumnIndex == 6 && e.KeyValue == 9)
                e.SuppressKeyPress = true;

            if (e.Control && e.KeyCode == Keys.A)
                e.SuppressKeyPress = true;
            if (e.KeyCode == Keys.Delete)
                TCEGridView.CancelEdit();

            // Alt+Up or Alt+Down opens the drop-down list of the current column's auto-filter
            // header; FormatDataGrid installs such a header on every column.
            if (e.Alt && this.TCEGridView.CurrentCell != null)
            {
                if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
                {

                    DataGridViewAutoFilterColumnHeaderCell currHeaderCell = this.TCEGridView.CurrentCell.OwningColumn.HeaderCell as DataGridViewAutoFilterColumnHeaderCell;
                    if (currHeaderCell != null)
                    {
                        currHeaderCell.ShowDropDownList();
                        e.Handled = true;
                    }
                }
            }

            // F3 repeats the search with the find box text; the third argument is true unless Ctrl
            // is held.
            if (e.KeyCode == Keys.F3)
                FindInGrid(this.FindBox.TextBox.Text, false, !e.Control);
        }

        /// <summary>
        /// Data grid view binding context changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TCEGridView_BindingContextChanged(object sender, EventArgs e)
        {
            // Column formatting is reapplied on every binding context change, so rebinding a data
            // source restores the layout.
            this.FormatDataGrid();
        }
        /// <summary>
        ///  FORMATTING DATAGRID IN TCE CONTROL.
        /// </summary>
        private void FormatDataGrid()
        {
            // Without a data source there are no columns to format.
            if (TCEGridView.DataSource == null)
                return;

            //set column visibility false
            foreach (DataGridViewColumn col in TCEGridView.Columns)
            {
                // Columns 1, 2, 7, 8, 9 and 10 are hidden, and column 0 shows only when
                // IsBitDevice is set. CellEndEdit still reads the hidden cell 8.
                if (col.Index == 9 || col.Index == 8 || col.Index == 1 || col.Index == 7 || col.Index == 2 || col.Index == 10)
                    col.Visible = false;
                //Make Bit Column Visible only for Bit Devices
                if (col.Index == 0)
                    col.Visible = IsBitDevice;

                // Every column except ColImage gets a watermark cell template, which the
                // operand-type handler casts to when it sets the tag column's watermark.
                if (col != (DataGridViewColumn)ColImage)
                {
                    col.CellTemplate = new DataGridViewWatermarkCell();
                }
                // Column 6 is always read-only.
                if (col.Index == 6)
                {
                    col.ReadOnly = true;
                }
                // Each header is wrapped in an auto-filter header with filtering off; only its
                // drop-down list is used, through Alt+Up and Alt+Down.
                col.HeaderCell = new DataGridViewAutoFilterColumnHeaderCell(col.HeaderCell);
                ((DataGridViewAutoFilterColumnHeaderCell)col.HeaderCell).FilteringEnabled = false;
                if (col.Index != 5)
                {
                    // Cells are centred except in column 5, all headers are centred, sorting is
                    // disabled and column context menus are removed.
                    col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }
                col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
                col.ContextMenuStrip = null;
            }
            // SetGridSettings runs once, after every column has been reformatted.
            SetGridSettings();
        }
    }
}
