using Common.Utility;
using System;
using System.Data;
using System.Collections.Generic;
using VELRELIN.ICore.Interfaces;
using VELRELIN.ICore.Data;
using NibbleLinkData = Common.Utility.NIBBLELINK_DATA;
using System.Globalization;
using Common.Defines;

namespace Data.Gradual
{
    /// <summary>
    /// The grad class sets the basic rule  for gradual calculation
    /// </summary>
    public class Grad
    {
        #region Variables

        /// <summary>
        /// Number of digit positions in use. It is copied from DevProp.Digit before CreatePattern
        /// runs, and some patterns override it.
        /// </summary>
        protected uint m_uiDigits;
        protected NibbleLinkData NibbleLink_DataStruct;
        /// <summary>
        /// Holds one mask per digit position 0..7, plus any digit groups linked together. Inc, Dec
        /// and ValidateDeviceAddress all step through addresses using these masks.
        /// </summary>
        protected CNibbleValidation<Int32> m_NibbleValidation = new CNibbleValidation<Int32>();
        
        private IDeviceProperty devProp;
        private int currentSection;
        #endregion

        #region Properties

        public IDeviceProperty DevProp
        {
            get { return devProp; }
            set { devProp = value; }
        }
        public int CurrentSection
        {
            get { return currentSection; }
            set { currentSection = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor with no parameters
        /// </summary>
        public Grad() { }

        /// <summary>
        /// To set the parameter according to the device property
        /// </summary>
        /// <param name="devprop">relates to an interface for the given device property</param>
        public Grad(IDeviceProperty devprop)
        {
            // CreatePattern is virtual and runs from this base constructor. An override therefore
            // runs before the derived constructor body, and it can rely only on DevProp and
            // m_uiDigits being set.
            CurrentSection = 0;
            DevProp = devprop;
            m_uiDigits = DevProp.Digit;
            CreatePattern();
        }
        #endregion

        #region Functions

        /// <summary>
        /// Funtion sets the rule pattern according to the given gradual
        /// </summary>
        public virtual void CreatePattern()
        {
            // Default patterns, chosen by the gradual name. Any name not listed here leaves the
            // masks as they were.
            UInt32 iWorkDigits;
            UInt32 iWorkCounter;
            if (devProp.GetGradual().ToString() == "16")
            {
                // Only three digit positions are used, each with the full 0xFFFF mask. Positions
                // 3..7 are cleared.
                m_uiDigits = 3;
                iWorkDigits = 8;
                iWorkCounter = 0;

                //set 0~3
                for (iWorkCounter = 0; iWorkCounter < m_uiDigits; iWorkCounter++)
                {
                    m_NibbleValidation[(Int32)iWorkCounter] = 0xFFFF;
                }

                //Clear 4~7
                for (iWorkCounter = m_uiDigits; iWorkCounter < iWorkDigits; iWorkCounter++)
                {
                    m_NibbleValidation[(Int32)iWorkCounter] = 0x0;
                }
            }

            else if (devProp.Gradual == "i8")
            {
                iWorkDigits = 8;
                iWorkCounter = 0;

                // Four positions are used. Position 0 gets the narrower 0xFF mask and 1..3 get
                // 0x3FF; positions 4..7 are then zeroed by the loop below.
                m_uiDigits = 4;
                //set Word0 instead of D0and  bit3 instead of A
                m_NibbleValidation[0] = 0xFF;
                //set other
                m_NibbleValidation[1] = 0x3FF;
                m_NibbleValidation[2] = 0x3FF;
                m_NibbleValidation[3] = 0x3FF;
                m_NibbleValidation[4] = 0x3FF;
                m_NibbleValidation[5] = 0x3FF;
                m_NibbleValidation[6] = 0x3FF;
                m_NibbleValidation[7] = 0x3FF;

                //clear unused nibbles for i8
                for (iWorkCounter = m_uiDigits; iWorkCounter < iWorkDigits; iWorkCounter++)
                {
                    m_NibbleValidation[(Int32)iWorkCounter] = 0x0;
                }

            }

            else if (devProp.Gradual == "E8192")
            {
                iWorkCounter = 0;
                m_uiDigits = 4;
                iWorkDigits = 8;

                //set Word0 instead of D0and  bit3 instead of A
                m_NibbleValidation[0] = 0x3FF;
                m_NibbleValidation[1] = 0x3FF;
                m_NibbleValidation[2] = 0x3FF;
                m_NibbleValidation[3] = 0x1FF;

                //set other
                m_NibbleValidation[4] = 0x3FF;
                m_NibbleValidation[5] = 0x3FF;
                m_NibbleValidation[6] = 0x3FF;
                m_NibbleValidation[7] = 0x1FF;

                //clear unused nibbles for E8192
                for (iWorkCounter = m_uiDigits; iWorkCounter < m_uiDigits; iWorkCounter++)
                {
                    m_NibbleValidation[(Int32)iWorkCounter] = 0x0;
                }

                // Links positions 0..3 and 4..7 as two four-digit groups, so a group's combined
                // value cannot pass m_Max even when each digit fits its own mask.
                for (iWorkCounter = 0; iWorkCounter < iWorkDigits; iWorkCounter += 4)
                {
                    NibbleLink_DataStruct = new NibbleLinkData();
                    NibbleLink_DataStruct.m_iCountOfNibbles = 4;
                    NibbleLink_DataStruct.m_Min = 0x0;
                    NibbleLink_DataStruct.m_Max = 33169;
                    NibbleLink_DataStruct.m_iStartNibble = (Int32)iWorkCounter;
                    //call nibble funtion that valid if the n digit number is not over max number 
                    m_NibbleValidation.LinkNibbles(ref NibbleLink_DataStruct);
                }
            }
        }
        /// <summary>
        /// funtion Generate device range according to given data
        /// </summary>
        /// <param name="DsDevice">having device addresss for all devices</param>
        /// <param name="DeviceTable">set the grid with devices</param>
        /// <returns>true if the data sucessfully populated</returns>
        public virtual Boolean PopulateData(DataSet DsDevice, DataTable DeviceTable, Dictionary<string, IDevice> Devices)
        {
            // Fills DeviceTable with every valid address from the current section onward. It
            // returns true in all cases, including when an exception is caught.
            try
            {
                DataSet dsWork = new DataSet();
                DataTable dtWork = new DataTable();
                DataRow row;
                String Device = String.Empty;
                int CurrentSec = CurrentSection;
                int Table = 0;
                UInt32 u32Work = 0;
                UInt32 l_uiMax;

                // Page 0 starts as an empty copy of DeviceTable's columns. Later pages are added
                // each time a page reaches CONST.RowsPerTable rows.
                dsWork.Tables.Add(DeviceTable.Clone());

                // The full list starting at section 0 is cached in DsDevice under DisplayText. A
                // cached list is merged straight in, with no rebuild.
                if (CurrentSec == 0 && DsDevice.Tables.Contains(DevProp.DisplayText))
                {
                    DeviceTable.Merge(DsDevice.Tables[DevProp.DisplayText]);
                    return true;
                }
                
                while (true)
                {
                    UInt64 l_iMin = DevProp.Sections[CurrentSection].Min;
                    UInt64 l_iMax = DevProp.Sections[CurrentSection].Max;

                    AddFirstRow(l_iMin, dsWork.Tables[Table]);
                    // The counter only moves through Inc, so the loop ends once Inc reaches or
                    // passes the section's Max.
                    for (u32Work = (uint)l_iMin; u32Work < l_iMax; )
                    {
                        if (DevProp.GetGradual().ToString() != "16")
                        {
                            // For non-hex schemes the decimal digits are reread as hex, so each
                            // nibble holds one decimal digit. For example, 39 becomes 0x39, is
                            // stepped in nibble form, and is then formatted as hex and parsed back
                            // as decimal.
                            u32Work = uint.Parse(u32Work.ToString(), NumberStyles.HexNumber);
                            //call nibble to increament the address by 8 bit means every next address of 8bit are valid
                            m_NibbleValidation.Inc(ref u32Work, (Int32)DevProp.Count);
                            String l_str = String.Format("{0:X}", u32Work);
                            u32Work = UInt32.Parse(l_str);
                            Device = FormatDeviceAddress(DevProp.Symbol, u32Work, (int)DevProp.Digit, DevProp);
                        }
                        else
                        {
                            // Hex schemes step the raw value directly, with no digit conversion.
                            l_uiMax = u32Work;
                            m_NibbleValidation.Inc(ref l_uiMax, (Int32)(Int32)DevProp.Count);
                            String l_str = String.Format("{0:X}", l_uiMax);
                            u32Work = l_uiMax;
                            Device = FormatDeviceAddress(DevProp.Symbol, u32Work, (int)DevProp.Digit, DevProp);
                        }

                        // Starts a new page, named by its index as a string, once the current one
                        // is full.
                        if (dsWork.Tables[Table].Rows.Count == CONST.RowsPerTable)
                        {
                            Table++;
                            dtWork = new DataTable(Table.ToString());
                            dtWork = DeviceTable.Clone();
                            dtWork.TableName = Table.ToString();
                            dsWork.Tables.Add(dtWork);
                        }
                        row = dsWork.Tables[Table].NewRow();
                        row[1] = DevProp.DisplayText;
                        row[2] = Device;
                        row[7] = Device.Replace(" ", "");
                        // Bit devices store the address times 100 in column 6; for example,
                        // address 12 is stored as 1200.
                        row[6] = DevProp.IsBit ? ((u32Work * 100)) : u32Work;
                        row[5] = 0;
                        row[9] = Device;

                        if (DevProp.IsBit)
                            row[0] = 1;

                        // The last step can overshoot Max. A row past Max is built but not added.
                        if (u32Work <= l_iMax)
                            dsWork.Tables[Table].Rows.Add(row);
                    }

                    // Stops after the last section, or after one section when IsActiveRangeCombo
                    // is set. Otherwise CurrentSection advances and stays changed after return.
                    if (CurrentSection + 1 == DevProp.Sections.Count || DevProp.IsActiveRangeCombo)
                        break;
                    else
                        CurrentSection += 1;
                }
                

                foreach (DataTable table in dsWork.Tables)
                {
                    DeviceTable.Merge(table);
                }

                // Only a build that started from section 0 is cached, so a partial list from a
                // later section never replaces the full one.
                if (CurrentSec == 0 && !DsDevice.Tables.Contains(DevProp.DisplayText))
                {
                    DataTable dtDevice = DeviceTable.Clone();
                    dtDevice.Merge(DeviceTable);
                    dtDevice.TableName = DevProp.DisplayText;
                    DsDevice.Tables.Add(dtDevice);
                }
                return true;
            }
            catch (Exception) { }
            return true;
        }

        /// <summary>
        /// funtion to Format Device Address
        /// </summary>
        /// <param name="Symbol">set the Address name according to vendor symbol</param>
        /// <param name="iIndex">index of the device</param>
        /// <param name="digit">no of digits</param>
        /// <param name="devProp">to access the device properties</param>
        /// <returns>Ture if address sucessfuly Formated</returns>
        public string FormatDeviceAddress(String Symbol, UInt32 iIndex, Int32 digit, IDeviceProperty devProp)
        {
            string l_zeros;
            String l_index = String.Empty;

            if (devProp.GetGradual().ToString() == "16")
            {
                // Hex schemes show the index in hex; all other schemes show it in decimal.
                l_index = String.Format("{0:X}", iIndex);
            }
            else
            {
                l_index = iIndex.ToString();
            }

            // If the index is longer than digit, the width is held at zero, the padding comes out
            // empty, and no zeros are added. For example, digit 4 with index 25 gives "0025", and
            // with index 12345 gives "12345".
            digit = Math.Max(0, digit - l_index.Length);
            l_zeros = String.Format("{0," + digit.ToString() + "}", "").Replace(" ", "0");

            return Symbol + devProp.Seprator + l_zeros + l_index;
        }

        /// <summary>
        /// Dec to decrease the count by one porsition each time
        /// </summary>
        /// <param name="a_Data">the desired number need to be occur</param>
        /// <param name="devProp">given device property</param>
        /// <returns></returns>
        public virtual Int32 Dec(ref UInt32 a_Data, IDeviceProperty devProp)
        {
            // Walks the ranges from last to first. On the Min of one range, it returns the Max of
            // the range before it.
            bool l_MinFound = false;
            bool l_checkPrevRange = false;
            for (int loop = DevProp.DeviceRanges.Count - 1; loop >= 0; loop--)
            {
                DeviceRange l_deviceRange = DevProp.DeviceRanges[loop];
                if (l_checkPrevRange)
                {
                    a_Data = l_deviceRange.Max;
                    return (Int32)l_deviceRange.Max;
                }
                if (a_Data <= l_deviceRange.Max && a_Data >= l_deviceRange.Min)
                    l_MinFound = true;

                if (a_Data == l_deviceRange.Min)
                    l_checkPrevRange = true;
            }
            // On the Min of the first range there is no earlier range, so the value comes back
            // unchanged.
            if (l_checkPrevRange)
                return (Int32)a_Data;

            // A value outside every range is returned unchanged.
            if (l_MinFound == false)
                return (Int32)a_Data;

            uint iWorkTemp;
            // Uses the same decimal-to-nibble conversion as PopulateData, so one step moves by one
            // valid digit pattern.
            if (devProp.GetGradual().ToString() != "16")
                iWorkTemp = uint.Parse(a_Data.ToString(), NumberStyles.HexNumber);
            else
                iWorkTemp = a_Data;

            //  3a > 39
            m_NibbleValidation.Dec(ref iWorkTemp, (Int32)devProp.Count);
            if (devProp.GetGradual().ToString() != "16")
                a_Data = uint.Parse(string.Format("{0:X}", iWorkTemp));
            else
                a_Data = iWorkTemp;
            return (Int32)a_Data;
        }

        /// <summary>
        /// Inc to increase the count by one porsition each time
        /// </summary>
        /// <param name="a_Data">the number need to be occur</param>
        /// <param name="devProp">given device property</param>
        /// <returns></returns>
        public virtual Int32 Inc(ref UInt32 a_Data, IDeviceProperty devProp)
        {
            // Mirrors Dec. On the Max of one range it returns the Min of the next range; on the
            // Max of the last range, or outside every range, the value is returned unchanged.
            bool l_MaxFound = false;
            bool l_CheckNextRange = false;
            foreach (DeviceRange l_Range in DevProp.DeviceRanges)
            {
                if (l_CheckNextRange)
                {
                    a_Data = l_Range.Min;
                    return (Int32)l_Range.Min;
                }
                if (a_Data <= l_Range.Max && a_Data >= l_Range.Min)
                    l_MaxFound = true;

                if (a_Data == l_Range.Max)
                    l_CheckNextRange = true;
            }
            if (l_CheckNextRange)
                return (Int32)a_Data;

            if (l_MaxFound == false)
                return (Int32)a_Data;

            uint iWorkTemp;
            if (devProp.GetGradual().ToString() != "16")
                iWorkTemp = uint.Parse(a_Data.ToString(), NumberStyles.HexNumber);
            else
                iWorkTemp = a_Data;

            //  3a > 39
            m_NibbleValidation.Inc(ref iWorkTemp, (Int32)devProp.Count);

            if (devProp.GetGradual().ToString() != "16")
                a_Data = uint.Parse(string.Format("{0:X}", iWorkTemp));
            else
                a_Data = iWorkTemp;

            return (Int32)a_Data;
        }

        /// <summary>
        /// function to Add the count as first array in the table
        /// </summary>
        /// <param name="Min">Initial index</param>
        /// <param name="dtTable">table generate the array</param>
        public void AddFirstRow(UInt64 Min, DataTable dtTable)
        {
            DataRow row;
            // Min is cut to 32 bits. The first row is added before any stepping, so Min itself
            // always appears even though the loop only adds values produced by Inc.
            UInt32 iWorkCounter = (UInt32)Min;
            string l_address = FormatDeviceAddress(DevProp.Symbol, iWorkCounter, (int)DevProp.Digit, DevProp);

            row = dtTable.NewRow();
            row[1] = DevProp.DisplayText;
            row[2] = l_address;
            row[5] = 0;
            row[7] = l_address.Replace(" ", "");
            row[6] = DevProp.IsBit ? (iWorkCounter * 100) : iWorkCounter;
            row[9] = l_address;

            if (DevProp.IsBit)
                row[0] = 1;

            dtTable.Rows.Add(row);  
        }
        /// <summary>
        /// check the valid address
        /// </summary>
        /// <param name="data">add data to nibble valiadtion</param>
        /// <param name="min">minimum number of set </param>
        /// <param name="max">maximum number of that set</param>
        /// <returns>true if data validate</returns>
        public virtual Boolean ValidateDeviceAddress(UInt32 data, UInt64 min, UInt64 max)
        {
            // Steps from min through every valid value until data is found or max is passed. If
            // stepping wraps back to min, the search stops with false so it cannot loop forever.
            UInt32 l_min = (UInt32)min;
            UInt32 l_max = (UInt32)max;
            while (l_min <= l_max)
            {
                if (l_min == data)
                    return true;

                m_NibbleValidation.Inc(ref l_min, (Int32)devProp.Count);
                if (l_min == (UInt32)min)
                    return false;
            }
            return false;
        }

        #endregion
    }
}
