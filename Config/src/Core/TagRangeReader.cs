/*
 * Loads device address ranges from an XML configuration file into a dictionary of device
 * properties, then cuts those ranges into display sections. Read parses the file with
 * DataSet.ReadXml and treats each table as one device. The table's first row supplies the device's
 * identity, flags, digit count and first range, and each later row adds one more range. Read
 * always finishes by calling CreateSections, which splits each range into pieces no wider than the
 * configured INTERVAL. It also marks devices whose overall span exceeds that interval. Both steps
 * read ConfigManager.Instance.TceDispSettting, so those settings must be in place before Read
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Common;

namespace Config.Core
{
    public class TagRangeReader : Config.Interfaces.Reader
    {
        /// <summary>
        /// readableDeviceProps starts as an empty list, and nothing in this class adds to it.
        /// </summary>
        public TagRangeReader()
        {
            readableDeviceProps = new List<string>();
        }

        /// <summary>
        /// Column names that are looked up in each table row of the XML file.
        /// </summary>
        private const string STARTRANGE = "StartRange";
        private const string ENDRANGE = "EndRange";
        private const string BITMIN = "BitMinimum";
        private const string BITMAX = "BitMaximum";
        private const string WORDMIN = "WordMinimum";
        private const string WORDMAX = "WordMaximum";
        private const string LONGMIN = "LongMinimum";
        private const string LONGMAX = "LongMaximum";
        private const string BITDEV = "isBitDevice";
        private const string OCTET = "isIdecOctetNumber";
        private const string RESOURCEID = "ResourceID";
        private const string ID = "ID";
        private const string DIGIT = "Digit";

        /// <summary>
        /// Fills DeviceProps keyed by each device's DisplayText, so a second device with the same
        /// localized description makes Dictionary.Add throw. That exception is rethrown, but the
        /// finally block still runs CreateSections over every entry the dictionary holds, including
        /// entries that were there before the call.
        /// </summary>
        public override void Read(System.Collections.Generic.Dictionary<string, VELRELIN.ICore.Interfaces.IDeviceProperty> DeviceProps)
        {
            DataSet ds = new DataSet();
            VELRELIN.ICore.Interfaces.IDeviceProperty device;
            // All range bounds are parsed as decimal numbers.
            int fromBase = 10;
            string strTemp = string.Empty; 
            try
            {
                ds.ReadXml(cfgFile);
                for (int j = 0; j < ds.Tables.Count; j++)
                {
                    device = new VELRELIN.ICore.Data.DeviceProperty();
                    // Starts from the auto-hide setting; CreateSections may later set this flag to
                    // true when the device's span exceeds INTERVAL.
                    device.IsActiveRangeCombo = ConfigManager.Instance.TceDispSettting.INTERVALCOMBOAUTOHIDE;
                    for (int i = 0; i < ds.Tables[j].Rows.Count; i++)
                    {
                        VELRELIN.ICore.Data.DeviceRange range = new VELRELIN.ICore.Data.DeviceRange();
                        // Only row 0 sets device-level fields, while every row, row 0 included,
                        // contributes one DeviceRange to the device's list.
                        switch (i)
                        {
                            case 0:
                                device.Name = ds.Tables[j].TableName;
                                device.ID = ds.Tables[j].Rows[i][ID].ToString();
                                // Stores the negation of the isBitDevice column, so "True" gives
                                // IsBit false and "False" gives true. A value that Boolean.Parse
                                // cannot read throws and ends the read.
                                device.IsBit = !Boolean.Parse(ds.Tables[j].Rows[i][BITDEV].ToString());
                                // A case-insensitive "true" gives IDecOctet, and any other text
                                // gives IDecDecimal.
                                device.Gradual = GetGradual(ds.Tables[j].Rows[i][OCTET].ToString());
                                device.ResourceID = ds.Tables[j].Rows[i][RESOURCEID].ToString();
                                // The localized description later becomes DisplayText, and so also
                                // the dictionary key; the resource string becomes the device
                                // symbol.
                                strTemp = Common.Multilang.ResourceManager.Instance.GetDescription(device.ResourceID);
                                device.Symbol = Common.Multilang.ResourceManager.Instance.GetString(device.ResourceID);
                                try
                                {
                                    // A plain decimal string parses directly. A value such as
                                    // "100.0" fails, and the catch keeps only the text before the
                                    // first dot, giving 100. If that text is still not a valid
                                    // unsigned decimal, the second exception is not caught here
                                    // and ends the read.
                                    device.Min1 = Convert.ToUInt32(ds.Tables[j].Rows[i][STARTRANGE].ToString(), fromBase);
                                }
                                catch
                                {
                                    device.Min1 = Convert.ToUInt32(ds.Tables[j].Rows[i][STARTRANGE].ToString().Split('.')[0], fromBase);
                                }
                                try
                                {
                                    device.Max1 = Convert.ToUInt32(ds.Tables[j].Rows[i][ENDRANGE].ToString(), fromBase);
                                }
                                catch
                                {
                                    device.Max1 = Convert.ToUInt32(ds.Tables[j].Rows[i][ENDRANGE].ToString().Split('.')[0], fromBase);
                                }
                                try
                                {
                                    // Row 0's range repeats the values stored in Min1 and Max1, so
                                    // Min1 and Max1 always match the device's first range.
                                    range.Min = Convert.ToUInt32(ds.Tables[j].Rows[i][STARTRANGE].ToString(), fromBase);
                                }
                                catch
                                {
                                    string[] vals = ds.Tables[j].Rows[i][STARTRANGE].ToString().Split('.');
                                    string val = vals.GetValue(0).ToString();

                                    range.Min = Convert.ToUInt32(val, fromBase);
                                }
                                try
                                {
                                    range.Max = Convert.ToUInt32(ds.Tables[j].Rows[i][ENDRANGE].ToString(), fromBase);
                                }
                                catch
                                {
                                    string[] vals = ds.Tables[j].Rows[i][ENDRANGE].ToString().Split('.');
                                    string val = vals.GetValue(0).ToString();

                                    range.Max = Convert.ToUInt32(val, fromBase);
                                }
                                device.DisplayText = strTemp;

                                // Digit is read only when the column exists and the cell is
                                // non-empty; otherwise Digit keeps the value it already had.
                                if (ds.Tables[j].Columns.Contains(DIGIT) && !String.IsNullOrEmpty(ds.Tables[j].Rows[i][DIGIT].ToString()))
                                {
                                    device.Digit = ds.Tables[j].Rows[i][DIGIT] != null ? Convert.ToUInt32(ds.Tables[j].Rows[i][DIGIT].ToString()) : 4;
                                }

                                // A Digit of 0, for example from an explicit "0" cell, is replaced
                                // by 4.
                                device.Digit = device.Digit != 0 ? device.Digit : 4;
                                break;
                            // Later rows use the same parse-then-cut-at-dot fallback as row 0, but
                            // they set only the range.
                            default:
                                try
                                {
                                    range.Min = Convert.ToUInt32(ds.Tables[j].Rows[i][STARTRANGE].ToString(), fromBase);
                                }
                                catch
                                {
                                    string[] vals = ds.Tables[j].Rows[i][STARTRANGE].ToString().Split('.');
                                    string val = vals.GetValue(0).ToString();

                                    range.Min = Convert.ToUInt32(val, fromBase);
                                }
                                try
                                {
                                    range.Max = Convert.ToUInt32(ds.Tables[j].Rows[i][ENDRANGE].ToString(), fromBase);
                                }
                                catch
                                {
                                    string[] vals = ds.Tables[j].Rows[i][ENDRANGE].ToString().Split('.');
                                    string val = vals.GetValue(0).ToString();

                                    range.Max = Convert.ToUInt32(val, fromBase);
                                }

                                break;
                        }
                        // Ranges are appended in row order, and CreateSections uses the first and
                        // last of them to measure the device's whole span.
                        device.DeviceRanges.Add(range);
                    }
                    device.Seprator = "";
                    DeviceProps.Add(device.DisplayText, device);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Runs whether or not reading succeeded, so sections are built for whatever
                // devices the dictionary holds.
                CreateSections(DeviceProps);
            }
        }

        private void ConvertOctetData(VELRELIN.ICore.Interfaces.IDeviceProperty device)
        {
            try
            {
                uint tmpMax = device.Max1 / 8 * 10 + device.Max1 % 8;
                tmpMax = tmpMax / 8 * 10 + tmpMax % 8;
                device.Max1 = (uint)Convert.ToInt64(device.Max1.ToString(), 8);
            }
            catch
            {
                string temp = Convert.ToString(device.Max1);
                int index = temp.Length - 1;
                int j = index;
                double num = 0;

                foreach (char c in temp)
                {
                    num = num + Double.Parse(c.ToString()) * Math.Pow(8, j--);
                }

                device.Max1 = (uint)num;

                temp = Convert.ToString(device.Min1);
                index = temp.Length - 1;
                j = index;
                num = 0;

                foreach (char c in temp)
                {
                    num = num + Double.Parse(c.ToString()) * Math.Pow(8, j--);
                }

                device.Min1 = (uint)num;
            }
        }

        private string GetDeviceSymbol(string p)
        {
            if (string.Compare("InternalRelay", p, true) == 0)
                return "M";

            if (string.Compare("Input", p, true) == 0)
                return "I";

            if (string.Compare("Output", p, true) == 0)
                return "O";

            if (string.Compare("SpecialInternalRelay", p, true) == 0)
                return "SI";

            if (string.Compare("ReadOnlySpecialInternalRelay", p, true) == 0)
                return "RSI";

            if (string.Compare("ShiftRegister", p, true) == 0)
                return "R";

            if (string.Compare("Timer", p, true) == 0)
                return "T";

            if (string.Compare("Counter", p, true) == 0)
                return "C";

            if (string.Compare("DataRegister", p, true) == 0)
                return "D";

            if (string.Compare("SpecialDataRegister", p, true) == 0)
                return "SD";

            if (string.Compare("Unknown", p, true) == 0)
                return "U";

            else
                return "Y";
        }

        private string GetGradual(string tagRangeValue)
        {
            if (tagRangeValue.ToUpper().Equals("TRUE"))
                return "IDecOctet";
            else
                return "IDecDecimal";
        }

        private string GetBitOrWord(string tagRangeValue)
        {
            if (tagRangeValue.ToUpper().Equals("TRUE"))
                return "Bit";
            else
                return "Word";
        }

        /// <summary>
        /// Sections are appended to whatever each device already holds, and each new section's
        /// index is the device's current section count.
        /// </summary>
        private void CreateSections(System.Collections.Generic.Dictionary<string, VELRELIN.ICore.Interfaces.IDeviceProperty> DeviceProps)
        {
            VELRELIN.ICore.Interfaces.IDeviceProperty device;
            ulong currAddr;
            ulong start = 0;
            ulong end = 0;
            ulong temp = 0;

            foreach (KeyValuePair<string, VELRELIN.ICore.Interfaces.IDeviceProperty> item in DeviceProps)
            {
                device = item.Value;
                currAddr = 0;

                if (item.Value.DeviceRanges.Count > 0)
                {
                    // Measures from the first range's Min to the last range's Max. For example,
                    // ranges 0–999 and 100000–100999 with INTERVAL 50000 give 100999, which
                    // exceeds the interval and activates the range combo. A flag that is already
                    // true is never reset to false here.
                    if (item.Value.DeviceRanges[item.Value.DeviceRanges.Count - 1].Max - item.Value.DeviceRanges[0].Min > ConfigManager.Instance.TceDispSettting.INTERVAL)
                    {
                        item.Value.IsActiveRangeCombo = true;
                    }
                }
                else
                {
                    if (item.Value.DeviceRanges[0].Max - item.Value.DeviceRanges[0].Min > ConfigManager.Instance.TceDispSettting.INTERVAL)
                    {
                        item.Value.IsActiveRangeCombo = true;
                    }
                }

                foreach (VELRELIN.ICore.Data.DeviceRange range in device.DeviceRanges)
                {
                    // A range whose span is at most INTERVAL becomes one section. Because indices
                    // come from the running count, numbering continues across all of a device's
                    // ranges.
                    if (range.Max - range.Min <= ConfigManager.Instance.TceDispSettting.INTERVAL)
                    {
                        device.Sections.Add(new Common.Section(device.Sections.Count, range.Min, range.Max));
                    }
                    else
                    {
                        // Splits a wide range into INTERVAL-sized steps. For 0–120000 with
                        // INTERVAL 50000, this produces (0,50000), then (50000,100000), then a
                        // last clamped piece.
                        start = range.Min;
                        end = start + ConfigManager.Instance.TceDispSettting.INTERVAL;

                        temp = 0;
                        temp = start;

                        // The loop stops once a section's end reaches range.Max. Consecutive
                        // sections share their boundary address, so 50000 ends one section and
                        // starts the next.
                        while (end < range.Max)
                        {
                            // Clamps the last piece: with start 100000, INTERVAL 50000 and Max
                            // 120000, end becomes 120000 instead of 150000.
                            if ((start + ConfigManager.Instance.TceDispSettting.INTERVAL) > range.Max)
                            {
                                end = range.Max;
                            }
                            else
                            {
                                end = temp + ConfigManager.Instance.TceDispSettting.INTERVAL;
                            }

                            device.Sections.Add(new Common.Section(device.Sections.Count, start, end));

                            temp = end;
                            start = end;
                        }
                    }
                }

                currAddr = 0;

                for (int i = 0; i < device.Sections.Count; i++)
                {
                    currAddr += device.Sections[i].Max - device.Sections[i].Min;
                }
            }
        }
    }
}
