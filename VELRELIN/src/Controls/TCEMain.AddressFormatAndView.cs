/*
 * Builds grid text for the TCEMain view and keeps the TCEGridView rows in step with the active
 * document's devices. WindoINV2ToPLCFrom turns a raw address such as "D 0105" into a
 * file/element/sub-element form, using the DeviceDisplayProperty registered for the device's
 * format type. updateViewData fills each visible row's tag, comment, cross-reference count, color
 * code and display address from the Devices dictionary, and calls WindoINV2ToPLCFrom when the
 * Allen-Bradley format menu is checked. The setCurrentCell flag and the
 * SelectedColIndex/SelectedRowIndex values saved by SetCurrentCell let the end of updateViewData
 * restore the earlier scroll position and selection.
 */
using Common;
using Common.Utility;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using VELRELIN.ICore;
using VELRELIN.ICore.Data;
using VELRELIN.ICore.Interfaces;
using Multilang = Common.Multilang;

namespace VELRELIN.Controls
{
    public partial class TCEMain : UserControl
    {
        /// <summary>
        /// string format conversion as per AB format
        /// </summary>
        /// <param name="deviceAddress"></param>
        /// <param name="deviceProperty"></param>
        /// <returns></returns>
        public string WindoINV2ToPLCFrom(string deviceAddress, DeviceProperty deviceProperty)
        {
            // Returned only from the catch path, so any exception during parsing or conversion
            // yields an empty string.
            string devicename = string.Empty;

            try
            {
                // Empty or null input gives an empty string before any display lookup.
                if (string.IsNullOrEmpty(deviceAddress))
                    return string.Empty;

                // Starts as the untouched input so it is returned unchanged when the format type
                // has no display property.
                string result = deviceAddress;
                string[] parts;
                DeviceDisplayProperty deviceDisplayPrtoperty = null;
                // A null deviceProperty throws here and ends in the catch, giving an empty string.
                if (DocMgr.ActiveDocument.DeviceDisplayProperty.TryGetValue(deviceProperty.DeviceFormatType, out deviceDisplayPrtoperty))
                {
                    // When both '.' and ':' appear, the colons are removed so that only space and
                    // dot split the text. Otherwise a colon also acts as a separator.
                    if (deviceAddress.Contains(".") && deviceAddress.Contains(":"))
                    {
                        deviceAddress = deviceAddress.Replace(":", "");
                        parts = deviceAddress.Split(" .".ToCharArray());
                    }
                    else
                        parts = deviceAddress.Split(" .:".ToCharArray());

                    int offset = 0;
                    int length = 0;
                    int parts_length = parts.Length;
                    string bitnumber = string.Empty;
                    string filenumber = string.Empty;
                    string elemnetnumber = string.Empty;
                    string subelemnetnumber = string.Empty;
                    string s32bitDevice = string.Empty;
                    // The first token is the device name and the second its numeric address; an
                    // input with no second token throws and yields an empty string.
                    result = parts[0]; //Device Name
                    string address = parts[1]; // Device Address
                    // An optional third token is the bit number, appended at the end with a "-".
                    if (parts_length > 2)
                    {
                        bitnumber = parts[2]; // Bit Number
                    }
                    int address_length = address.Length;
                    // Left-pads the address with zeros to deviceProperty.Digit characters, e.g.
                    // "105" with Digit 4 becomes "0105", so the fixed-width fields below are cut
                    // from the right.
                    for (int i = (int)deviceProperty.Digit; i > address_length; i--)
                    {
                        address = address.Insert(0, "0");
                    }
                    address_length = address.Length;

                    // The 32-bit field is the rightmost m_i32BitDeviceDigit characters. If the
                    // address is shorter, the field stays empty and Convert.ToInt32 throws, so the
                    // method returns an empty string.
                    if (deviceDisplayPrtoperty.m_bIs32BitDevicePresent)
                    {
                        length = deviceDisplayPrtoperty.m_i32BitDeviceDigit;
                        offset = address_length - length;
                        if (offset >= 0)
                        {
                            for (int j = offset; j < address_length; j++)
                            {
                                s32bitDevice += address[j].ToString();
                            }

                            address = address.Remove(offset, length);
                        }
                        int s32bitNumber = Convert.ToInt32(s32bitDevice);
                        address_length = address.Length;
                    }

                    // The sub-element is cut next, from the right of what remains after the 32-bit
                    // field.
                    if (deviceDisplayPrtoperty.m_bIsSubElementPresent)
                    {
                        length = deviceDisplayPrtoperty.m_iSubElementNoDigit;
                        offset = address_length - length;
                        if (offset >= 0)
                        {
                            for (int j = offset; j < address_length; j++)
                            {
                                subelemnetnumber += address[j].ToString();
                            }

                            uint subElemntNumber = Convert.ToUInt32(subelemnetnumber);
                            int subelemnetnumber_length = subelemnetnumber.Length;

                            // Drops leading digits until the value lies within
                            // m_uiSubElementNoMin..m_uiSubElementNoMax. With 3 digits "120" and a
                            // maximum of 31, "120" is out of range and "20" is kept. If every
                            // digit is dropped, converting the empty string throws and the result
                            // is empty.
                            for (int i = 0; i < subelemnetnumber_length; i++)
                            {
                                if (subElemntNumber <= deviceDisplayPrtoperty.m_uiSubElementNoMax && subElemntNumber >= deviceDisplayPrtoperty.m_uiSubElementNoMin)
                                {
                                    break;
                                }
                                else
                                {
                                    subelemnetnumber = subelemnetnumber.Remove(0, 1);
                                    subElemntNumber = Convert.ToUInt32(subelemnetnumber);
                                }
                            }

                            // Only the kept digits are removed from the address, so any dropped
                            // leading digits stay behind and become part of the element or file
                            // number. For example, "0120" keeping "20" leaves "01".
                            subelemnetnumber_length = subelemnetnumber.Length;
                            offset = address_length - subelemnetnumber_length;
                            length = subelemnetnumber_length;
                            address = address.Remove(offset, length);

                        }
                        int subElem = Convert.ToInt32(subelemnetnumber);
                        address_length = address.Length;
                    }

                    // The element number is the rightmost m_iElementNoDigit characters of what is
                    // left. It stays empty when too few characters remain.
                    length = deviceDisplayPrtoperty.m_iElementNoDigit;
                    offset = address_length - length;
                    //Element number
                    if (offset >= 0)
                    {
                        for (int j = offset; j < address_length; j++)
                        {
                            elemnetnumber += address[j].ToString();
                        }

                        address = address.Remove(offset, length);
                    }
                    if (!string.IsNullOrEmpty(elemnetnumber))
                    {
                        int elemNumber = Convert.ToInt32(elemnetnumber);
                    }

                    // Whatever digits remain form the file number. If none remain, the conversion
                    // below throws and the result is empty.
                    address_length = address.Length;
                    length = deviceDisplayPrtoperty.m_iFileNoDigit;
                    //File number
                    for (int j = 0; j < address_length; j++)
                    {
                        filenumber += address[j].ToString();
                    }
                    int fileNumber = Convert.ToInt32(filenumber);

                    address = string.Empty;

                    // Layout: file, then m_chSeperator1 and element when the element flag is set.
                    // For example, "D 0105" with a 2-digit element and no other fields gives file
                    // "01" and element "05".
                    if (deviceDisplayPrtoperty.m_bIsElementNumberPresent)
                    {
                        address = filenumber + deviceDisplayPrtoperty.m_chSeperator1 + elemnetnumber;
                    }
                    else
                    {
                        address = filenumber;
                    }
                    // With both optional fields, the sub-element follows m_chSeperator2 and the
                    // 32-bit field follows m_chSeperator3. With only one, that one follows
                    // m_chSeperator2.
                    if (deviceDisplayPrtoperty.m_bIsSubElementPresent && deviceDisplayPrtoperty.m_bIs32BitDevicePresent)
                    {
                        address = address + deviceDisplayPrtoperty.m_chSeperator2 + subelemnetnumber;
                        address = address + deviceDisplayPrtoperty.m_chSeperator3 + s32bitDevice;
                    }
                    else if (deviceDisplayPrtoperty.m_bIsSubElementPresent)
                    {
                        address = address + deviceDisplayPrtoperty.m_chSeperator2 + subelemnetnumber;
                    }
                    else if (deviceDisplayPrtoperty.m_bIs32BitDevicePresent)
                    {
                        address = address + deviceDisplayPrtoperty.m_chSeperator2 + s32bitDevice;
                    }

                    if (!string.IsNullOrEmpty(bitnumber))
                    {
                        address = address + "" + "-" + bitnumber;
                    }
                    // The device name and the rebuilt address are joined by one space, e.g. "D 01"
                    // + separator1 + "05".
                    result = result + " " + address;
                }

                // Unchanged when no display property exists for the device's format type.
                return result;

            }
            catch (Exception)
            {

            }

            return devicename;
        }

        /// <summary>
        /// Updates the grid rows with cross reference counts, tags and comments
        /// </summary>
        /// <param name="updateAllRows">when true Update all  otherwise update upto Displaya Rows </param>
        public void updateViewData(bool updateAllRows)
        {
            // Any exception ends the update silently and leaves NeedToUpdateView unchanged, while
            // the finally block still restores the selection.
            try
            {
                IDevice ic = null;
                Dictionary<string, int> AdditionalMatchedDeviceDictionary = new Dictionary<string, int>();
                int i = 0;

                // With no rows the method returns at once. The finally block still runs and clears
                // setCurrentCell.
                if (TCEGridView.Rows.Count <= 0)
                {
                    return;
                }
                // i is the exclusive upper row bound: all rows, or the first displayed row plus
                // the displayed count (partly shown rows included). Rows are always walked from
                // the first displayed row, so "all" means from there to the end.
                if (updateAllRows)
                    i = TCEGridView.Rows.Count;
                else if (TCEGridView.FirstDisplayedCell != null)
                    i = TCEGridView.FirstDisplayedCell.RowIndex + TCEGridView.DisplayedRowCount(true);

                // Indirection device names are split by allocationNumberPattern_IndirectionDevice.
                // Each one's reference count is credited to both its DeviceData part and its
                // IndexRegister part, so those base devices show the extra references.
                foreach (string tagName in Devices.Keys)
                {
                    if (Devices[tagName].CrossRefList.Count != 0)
                    {
                        int devicesCount = Devices[tagName].CrossRefList.Count;
                        Match pattern = allocationNumberPattern_IndirectionDevice.Match(tagName.ToString());
                        if (pattern.Success)
                        {
                            string deviceData = pattern.Groups["DeviceData"].Value.ToString();
                            string indexRegister = pattern.Groups["IndexRegister"].Value.ToString();

                            if (AdditionalMatchedDeviceDictionary.ContainsKey(deviceData))
                            {
                                AdditionalMatchedDeviceDictionary[deviceData] = AdditionalMatchedDeviceDictionary[deviceData] + devicesCount;
                            }
                            else
                            {
                                AdditionalMatchedDeviceDictionary.Add(deviceData, devicesCount);
                            }

                            if (AdditionalMatchedDeviceDictionary.ContainsKey(indexRegister))
                            {
                                AdditionalMatchedDeviceDictionary[indexRegister] = AdditionalMatchedDeviceDictionary[indexRegister] + devicesCount;
                            }
                            else
                            {
                                AdditionalMatchedDeviceDictionary.Add(indexRegister, devicesCount);
                            }
                        }
                    }
                }
                DeviceProperty devProp = null;
                if (TCEGridView.FirstDisplayedCell != null)
                    for (int j = TCEGridView.FirstDisplayedCell.RowIndex; j < i; j++)
                    {
                        DataGridViewRow dr = TCEGridView.Rows[j];
                        IDevice idc = null;
                        try
                        {
                            // The device property for the selected operand is looked up on every
                            // row. A failed lookup is ignored, and devProp keeps its previous
                            // value, possibly null.
                            devProp = (DeviceProperty)DocMgr.ActiveDocument.DeviceProperties[OperandCombo.Text];
                        }
                        catch (Exception)
                        { }

                        // Column 8 holds the device key, 6 the reference count, 4 the tag, 5 the
                        // comment and 9 the color code.
                        if (Devices.TryGetValue((string)dr.Cells[8].Value.ToString(), out idc))
                        {
                            dr.Cells[6].Value = idc.CrossRefList.Count;
                            dr.Cells[4].Value = (string)idc.Tag;
                            dr.Cells[5].Value = (string)idc.Comment;
                            // Locks the tag cell in gray when an editor document is active, the
                            // device has not been edited, the tag is non-empty, and the operand is
                            // not the unallocated view.
                            if (DocMgr.activeEditorDocument != null && !EditedDevices.Contains(idc.AllocationNo) && !(String.IsNullOrEmpty(dr.Cells[4].Value.ToString()) || OperandCombo.Text == Multilang.ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME")))
                            {
                                dr.Cells[4].ReadOnly = true;
                                dr.Cells[4].Style.BackColor = Color.LightGray;
                            }
                            if (idc.CrossRefList.Count != 0)
                            {
                                dr.Cells[9].Value = idc.ColorCode;
                            }
                            else
                            {
                                dr.Cells[9].Value = 0;
                            }
                        }
                        else
                        {
                            // Rows with no matching device are reset to empty text and zero
                            // count/color.
                            if (String.IsNullOrEmpty(dr.Cells[4].Value.ToString()))
                                dr.Cells[4].Value = string.Empty;
                            if (String.IsNullOrEmpty(dr.Cells[5].Value.ToString()))
                                dr.Cells[5].Value = string.Empty;

                            dr.Cells[6].Value = 0;
                            dr.Cells[9].Value = 0;
                        }

                        int AdditionalNoCrossRef;
                        // Adds the credited indirection references. A row whose own count was 0
                        // then gets color code 2.
                        if (AdditionalMatchedDeviceDictionary.TryGetValue(dr.Cells[8].Value.ToString(), out AdditionalNoCrossRef) && AdditionalNoCrossRef > 0)
                        {
                            int CrossRefCount;
                            if (int.TryParse(dr.Cells[6].Value.ToString(), out CrossRefCount))
                            {
                                dr.Cells[6].Value = CrossRefCount + AdditionalNoCrossRef;
                                if (CrossRefCount == 0)
                                    dr.Cells[9].Value = 2;
                            }
                        }

                        // Column 3 shows column 10's raw address, converted through
                        // WindoINV2ToPLCFrom only when the Allen-Bradley format is checked and the
                        // address-format menu is enabled.
                        if (DocMgr.ActiveDocument.DeviceDisplayProperty != null && DocMgr.ActiveDocument.DeviceProperties.ContainsKey(OperandCombo.Text))
                        {
                            if (mnuAllenBradleyFormat.Checked && mnuDeviceAddressformat.Enabled)
                            {
                                dr.Cells[3].Value = WindoINV2ToPLCFrom(dr.Cells[10].Value.ToString(), devProp);
                            }
                            else
                            {
                                dr.Cells[3].Value = dr.Cells[10].Value;
                            }
                        }

                        // For row types 1 and 3, the 16 bit sub-devices named key + ".00" through
                        // ".15" add their reference counts, and their color codes are OR-ed into
                        // column 9.
                        if (Convert.ToInt32(dr.Cells[1].Value) == 1 || Convert.ToInt32(dr.Cells[1].Value) == 3)
                        {
                            for (int x = 0; x <= 15; x++)
                            {
                                if (Devices.TryGetValue(dr.Cells[8].Value?.ToString() + string.Format("{0}{1:00}", ".", x), out ic))
                                {
                                    dr.Cells[6].Value = Convert.ToInt32(dr.Cells[6].Value) + ic.CrossRefList.Count;
                                    dr.Cells[9].Value = Convert.ToUInt32(dr.Cells[9].Value) | ic.ColorCode;
                                }
                            }
                        }
                    }
                // Cleared only when the whole pass finished without an exception.
                NeedToUpdateView = false;

            }
            catch
            {

            }
            finally
            {
                IDeviceProperty devProp;
                if (setCurrentCell && docMgr.ActiveDocument != null && docMgr.ActiveDocument.DeviceProperties != null && docMgr.ActiveDocument.DeviceProperties.TryGetValue(OperandCombo.Text, out devProp))
                {
                    int columnIndex = devProp.SelectedColIndex;
                    int rowIndex = devProp.SelectedRowIndex;
                    int FirstDisplayedCol = devProp.FirstDisplayedCellColIndex;
                    int FirstDisplayedRow = devProp.FirstDisplayedCellRowIndex;
                    // The scroll handler is detached while FirstDisplayedCell is set, so restoring
                    // the saved position does not fire TCEGridView_Scroll, and is attached again
                    // afterwards.
                    TCEGridView.Scroll -= new ScrollEventHandler(TCEGridView_Scroll);
                    if (TCEGridView.FirstDisplayedCell != null && TCEGridView[FirstDisplayedCol, FirstDisplayedRow].Visible) TCEGridView.FirstDisplayedCell = TCEGridView[FirstDisplayedCol, FirstDisplayedRow];
                    if (TCEGridView.CurrentCell != null) TCEGridView.CurrentCell = TCEGridView[columnIndex, rowIndex];
                    TCEGridView.Scroll += new ScrollEventHandler(TCEGridView_Scroll);
                }
                // Always reset, so a saved selection is restored at most once per request.
                setCurrentCell = false;
            }
        }

        /// <summary>
        /// Runs only while a cell is being edited. After a successful cancel, editing is ended and
        /// the visible rows are refreshed.
        /// </summary>
        public void CancelEditTCEGridView()
        {
            if (TCEGridView.IsCurrentCellInEditMode)
                if (TCEGridView.CancelEdit())
                {
                    TCEGridView.EndEdit();
                    updateViewData(false);
                }
        }

        /// <summary>
        /// Reports -1 for both row and column when the grid has no current cell.
        /// </summary>
        public void GetCurrentCell(out int row, out int column)
        {
            row = -1;
            column = -1;
            if (TCEGridView.CurrentCell != null)
            {
                row = TCEGridView.CurrentCell.RowIndex;
                column = TCEGridView.CurrentCell.ColumnIndex;
            }
        }

        /// <summary>
        /// Negative indices are ignored. Other values must lie inside the grid, since the grid
        /// indexer is used directly.
        /// </summary>
        public void SetCurrentCell(int row, int column)
        {
            if (row < 0 || column < 0) return;
            TCEGridView.ClearSelection();
            TCEGridView[column, row].Selected = true;
            TCEGridView.CurrentCell = TCEGridView[column, row];
            if (TCEGridView.CurrentCell != null)
            {
                // The chosen cell is saved on the operand's device property, except for the
                // unallocated and out-of-range views. updateViewData can later restore it from
                // there.
                if (!OperandCombo.Text.Equals(Common.Multilang.ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME")) && !OperandCombo.Text.Equals(Common.Multilang.ResourceManager.Instance.GetString("INVALID_OUT_OF_OPERAND_RANGE")))
                {
                    docMgr.ActiveDocument.DeviceProperties[OperandCombo.Text].SelectedColIndex = TCEGridView.CurrentCell.ColumnIndex;
                    docMgr.ActiveDocument.DeviceProperties[OperandCombo.Text].SelectedRowIndex = TCEGridView.CurrentCell.RowIndex;
                }
            }
        }

        /// <summary>
        /// Designer-style disposal: the components container is released only on an explicit
        /// dispose, then the base control is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
