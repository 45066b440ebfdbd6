/*
 * Reads device definitions from a sectioned text file into a dictionary the caller supplies, and
 * separately parses device display formats through the shared Configuration profiles. Read scans
 * for section headers named in ReadableDeviceProps and hands each data line of those sections to
 * AddDevice, which splits it on tabs into an IDeviceProperty with up to four ranges;
 * CreateSections then cuts each device's ranges into numbered chunks no longer than the configured
 * INTERVAL. ReadDeviceDisplayData runs FetchSifData on the same ConfigFile and returns the format
 * table it fills. ConfigFile and ReadableDeviceProps must be set before reading; AddDevice,
 * FetchSifData and Read's reading loop catch their exceptions and drop them, so a bad line or file
 * gives fewer entries instead of an error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using VELRELIN.ICore.Interfaces;
using VELRELIN.ICore.Data;
using Common.ConfigurationReader;
using Common.Defines;
using Common;
using Config.Interfaces;

namespace Config.Core
{
    public class SIFReader : IReader
    {
        #region Constants

        /// <summary>
        /// Codes for the four parts of a device format: file, element, sub element and bit device,
        /// the same 1 to 4 values the switches in FetchSifData test.
        /// </summary>
        private const int FILE_NUMBER_INDEX = 1;
        private const int ELEMENT_NUMBER_INDEX = 2;
        private const int SUBELEMENT_NUMBER_INDEX = 3;
        private const int BIT_DEVICE_INDEX = 4;

        #endregion

        /// <summary>
        /// Set by Read to the caller's dictionary, so AddDevice adds straight into it; null until
        /// Read has run.
        /// </summary>
        private Dictionary<string, IDeviceProperty> devices;
        /// <summary>
        /// Section names whose lines hold device definitions; it starts empty, and while it is
        /// empty Read adds nothing.
        /// </summary>
        private List<string> readableDeviceProps;
        /// <summary>
        /// Format table keyed by device format name, filled by FetchSifData; set to null when the
        /// profile has no DEVICE TYPE section and recreated by the next fetch that finds one.
        /// </summary>
        private Dictionary<string, DeviceDisplayProperty> deviceDisplay = new Dictionary<string, DeviceDisplayProperty>();
        /// <summary>
        /// Path used by both Read and FetchSifData.
        /// </summary>
        private string cfgFile = string.Empty;

        public SIFReader()
        {
            readableDeviceProps = new List<string>();
        }

        public void Read(Dictionary<string, IDeviceProperty> DeviceProps)
        {
            string st = string.Empty;
            string pending = null;
            bool bIsDevices = false;
            try
            {
                // Storing the caller's dictionary lets AddDevice add to it directly; nothing here
                // clears it, so devices from earlier calls stay.
                devices = DeviceProps;
                using (TextReader tr = new StreamReader(cfgFile))
                {
                    // Takes the header saved by the inner loop before reading a new line, so a
                    // header that ends one section is still tested as the start of the next.
                    while ((st = pending ?? tr.ReadLine()) != null)
                    {
                        pending = null;
                        bIsDevices = false;
                        foreach (string s in readableDeviceProps)
                        {
                            // Prefix test: a readable name X matches a line starting with [X],
                            // even if text follows the closing bracket.
                            if (st.StartsWith(string.Format("[{0}]", s)))
                            {
                                bIsDevices = true;
                                break;
                            }
                        }
                        // Lines outside readable sections, including headers of other sections,
                        // are skipped.
                        if (!bIsDevices) continue;

                        while ((st = tr.ReadLine()) != null)
                        {
                            // Any line starting with [ ends the current section and is kept in
                            // pending rather than lost.
                            if (st.StartsWith("[")) { pending = st; break; }
                            // Blank lines and lines starting with a semicolon are not devices.
                            if (st != "" && !st.StartsWith(";"))
                            {
                                AddDevice(st);
                            }
                        }
                    }
                }
            }
            catch
            { }
            finally
            {
                // Runs even when opening the file fails, for example when ConfigFile is empty, so
                // sections are built for whatever the dictionary holds, including devices added
                // before this call.
                CreateSections(DeviceProps);
            }
        }

        #region IReader Members


        public string ConfigFile
        {
            get
            {
                return cfgFile;
            }
            set
            {
                cfgFile = value;
            }
        }

        public List<string> ReadableDeviceProps
        {
            get { return readableDeviceProps; }
        }

        #endregion

        #region IReader Members


        /// <summary>
        /// Re-reads ConfigFile on every call; the result is the dictionary this reader keeps, or
        /// null when the file had no DEVICE TYPE section.
        /// </summary>
        public Dictionary<string, DeviceDisplayProperty> ReadDeviceDisplayData()
        {
            FetchSifData(cfgFile);
            return deviceDisplay;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Does nothing unless SetProfileInfo accepts the file; the profile is found by the bare
        /// file name, and its Name is replaced by the full path so the following Read uses the
        /// given file.
        /// </summary>
        public void FetchSifData(string file)
        {
            try
            {
                if (Configuration.Default.SetProfileInfo(ConfigType.SIF, Path.GetFileName(file)))
                {
                    Configuration.Default.Profiles[Path.GetFileName(file)].Name = file;
                    if (File.Exists(Configuration.Default.Profiles[Path.GetFileName(file)].Name))
                    {
                        // Cleared first so each fetch starts from an empty section list.
                        Configuration.Default.Profiles[Path.GetFileName(file)].Sections.Clear();
                        Configuration.Default.Profiles[Path.GetFileName(file)].Read();

                        IProfile profile = new IniFile();
                        profile = Configuration.Default.Profiles[Path.GetFileName(file)];

                        if (profile.GetSection("DEVICE TYPE") != null)
                        {
                            if (deviceDisplay == null) deviceDisplay = new Dictionary<string, DeviceDisplayProperty>();
                            List<string> numberItem = new List<string>();
                            // Items gives the count n, and keys 1 to n name the device formats in
                            // order.
                            int couItem = Convert.ToInt32(profile.GetSection("DEVICE TYPE").KeyValueItem["Items"]);
                            for (int i = 1; i <= couItem; i++)
                            {
                                string key = i.ToString();
                                numberItem.Add(profile.GetSection("DEVICE TYPE").KeyValueItem[key]);
                            }

                            for (int count = 0; count < couItem; count++)
                            {
                                DeviceDisplayProperty displayProperty = new DeviceDisplayProperty();
                                displayProperty.m_sDeviceFormat = numberItem[count];
                                // Each format name is looked up in DEVICE DISPLAY to get its
                                // layout string.
                                string strDeviceValue = profile.GetSection("DEVICE DISPLAY").KeyValueItem[displayProperty.m_sDeviceFormat];

                                string[] arrayDeviceFormat = new string[3];
                                string[] arrayElenementValue = new string[4];

                                // The layout is split on [ into one segment per part of the device
                                // address; empty pieces are dropped, so a leading [ does not
                                // create an empty first segment.
                                arrayDeviceFormat = strDeviceValue.Split("[".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                // Four or more segments set the second-separator flag; three
                                // segments give Length 3 and leave it false.
                                if (arrayDeviceFormat.Length - 1 > 2)
                                {
                                    displayProperty.m_bSecondSeparatorValid = true;
                                }
                                for (int formatIndex = 0; formatIndex < arrayDeviceFormat.Length; formatIndex++)
                                {
                                    string strDeviceFormat = arrayDeviceFormat[formatIndex];
                                    // Each segment is a comma list of code, digit pattern,
                                    // caption, min and max. Example: segment 1 written as
                                    // 2,000,E,0,255,. gives code 2 (element), 3 digits from the
                                    // length of 000, caption E, min 0, max 255, and the dot as
                                    // separator 1; the sixth field is not read.
                                    arrayElenementValue = strDeviceFormat.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                                    int deviceInApplicationIndex = arrayElenementValue.Length;
                                    //0: not used 1: File 2: Element 3: Sub element 4: 32bit 
                                    int deviceApplicationInIFile = 0;
                                    // A segment with a single field has no code, so it keeps code
                                    // 0 and the switches below fill nothing for it.
                                    if (deviceInApplicationIndex > 1)
                                    {
                                        string nData = arrayElenementValue[0];
                                        deviceApplicationInIFile = Convert.ToInt32(nData);
                                        switch (deviceApplicationInIFile)
                                        {
                                            case 1:
                                                displayProperty.m_bIsFileNumberPresent = true;
                                                break;
                                            case 2:
                                                displayProperty.m_bIsElementNumberPresent = true;
                                                break;
                                            case 3:
                                                displayProperty.m_bIsSubElementPresent = true;
                                                break;
                                            case 4:
                                                displayProperty.m_bIs32BitDevicePresent = true;
                                                break;
                                        }
                                    }
                                    // Segment 0 stores no separator; segments 1 to 3 store their
                                    // last character as separators 1 to 3, and later segments
                                    // store none.
                                    switch (formatIndex)
                                    {
                                        case 1:
                                            displayProperty.m_chSeperator1 = strDeviceFormat.Substring(strDeviceFormat.Length - 1);
                                            break;
                                        case 2:
                                            displayProperty.m_chSeperator2 = strDeviceFormat.Substring(strDeviceFormat.Length - 1);
                                            break;
                                        case 3:
                                            displayProperty.m_chSeperator3 = strDeviceFormat.Substring(strDeviceFormat.Length - 1);
                                            break;
                                    }

                                    // Index 0 holds the code and matches no inner case; only
                                    // indexes 1 to 4 are stored.
                                    for (int index = 0; index < deviceInApplicationIndex; index++)
                                    {
                                        string strElement = arrayElenementValue[index];
                                        switch (deviceApplicationInIFile)
                                        {
                                            //File
                                            case 1:
                                                switch (index)
                                                {
                                                    // For the file part, the first character of the
                                                    // digit pattern is also read as the total digit
                                                    // count, so 5000 gives 4 file digits and 5 total
                                                    // digits.
                                                    case 1:
                                                        displayProperty.m_iFileNoDigit = strElement.Length;
                                                        string strDigit = strElement[0].ToString();
                                                        displayProperty.m_iTotalDigits = Convert.ToInt32(strDigit);
                                                        break;
                                                    case 2:
                                                        displayProperty.m_sFileCaption = strElement;
                                                        break;
                                                    case 3:
                                                        // A non-numeric min or max throws here, and the
                                                        // outer catch ends the whole fetch with only the
                                                        // formats already added.
                                                        displayProperty.m_uiFileNoMin = Convert.ToUInt32(strElement);
                                                        break;
                                                    case 4:
                                                        displayProperty.m_uiFileNoMax = Convert.ToUInt32(strElement);
                                                        break;
                                                }
                                                break;
                                            //Element
                                            case 2:
                                                switch (index)
                                                {
                                                    case 1:
                                                        displayProperty.m_iElementNoDigit = strElement.Length;
                                                        break;
                                                    case 2:
                                                        displayProperty.m_sElementCaption = strElement;
                                                        break;
                                                    case 3:
                                                        displayProperty.m_uiElementNoMin = Convert.ToUInt32(strElement);
                                                        break;
                                                    case 4:
                                                        displayProperty.m_uiElementNoMax = Convert.ToUInt32(strElement);
                                                        break;
                                                }
                                                break;
                                            //Sub Element
                                            case 3:
                                                switch (index)
                                                {
                                                    case 1:
                                                        displayProperty.m_iSubElementNoDigit = strElement.Length;
                                                        break;
                                                    case 2:
                                                        displayProperty.m_sSubElementCaption = strElement;
                                                        break;
                                                    case 3:
                                                        displayProperty.m_uiSubElementNoMin = Convert.ToUInt32(strElement);
                                                        break;
                                                    case 4:
                                                        displayProperty.m_uiSubElementNoMax = Convert.ToUInt32(strElement);
                                                        break;
                                                }
                                                break;
                                            // 32 Bit Device
                                            case 4:
                                                switch (index)
                                                {
                                                    case 1:
                                                        displayProperty.m_i32BitDeviceDigit = strElement.Length;
                                                        break;
                                                    case 2:
                                                        displayProperty.m_s32BitDeviceCaption = strElement;
                                                        break;
                                                    case 3:
                                                        displayProperty.m_ui32BitDeviceMin = Convert.ToUInt32(strElement);
                                                        break;
                                                    case 4:
                                                        displayProperty.m_ui32BitDeviceMax = Convert.ToUInt32(strElement);
                                                        break;
                                                }
                                                break;
                                        }

                                    }
                                }
                                // Keyed by format name; a name already present makes Add throw,
                                // and the catch ends the fetch with the entries added so far.
                                deviceDisplay.Add(displayProperty.m_sDeviceFormat, displayProperty);
                            }
                        }
                        else
                        {
                            // Returning null here is what ReadDeviceDisplayData hands back; the
                            // null check above rebuilds the dictionary on a later fetch.
                            deviceDisplay = null;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        private void AddDevice(string lineDevice)
        {
            try
            {
                string[] splidDevice;
                string seperater = "\t";
                char[] delemiter = seperater.ToCharArray();
                string value = string.Empty;
                string strValue = string.Empty;

                //Replace " \t" and "\t ".
                lineDevice = lineDevice.Replace(" \t", "\t");
                lineDevice = lineDevice.Replace("\t ", "\t");
                //Replace "\t," .
                lineDevice = lineDevice.Replace("\t,", "\t");
                // Trailing tabs are trimmed before splitting, so empty trailing columns do not
                // change the field count that picks the layout below.
                splidDevice = lineDevice.TrimEnd(delemiter).Split(delemiter);


                IDeviceProperty property = new DeviceProperty();
                // Starts from the global auto-hide setting; CreateSections may later force it to
                // true.
                property.IsActiveRangeCombo = ConfigManager.Instance.TceDispSettting.INTERVALCOMBOAUTOHIDE;
                // Fields 2 to 6 sit at fixed positions: name, symbol, ID, Word or Bit type, and
                // access; fields 0 and 1 are not read.
                property.Name = GetDeviceString(splidDevice[2]);
                property.Symbol = GetDeviceString(splidDevice[3]);
                property.ID = GetString(splidDevice[4]);

                if (GetString(splidDevice[5]).Contains("Word"))
                {
                    property.IsBit = true;
                }
                else
                {
                    property.IsBit = false;
                }

                // WordBit is set only when field 5 contains Word or the BIT constant; otherwise it
                // keeps whatever DeviceProperty starts with.
                if (GetString(splidDevice[5]).Contains("Word"))
                {
                    property.WordBit = "Word";
                }
                else if (GetString(splidDevice[5]).Contains(Common.Defines.CONST.BIT))
                {
                    property.WordBit = Common.Defines.CONST.BIT;
                }

                // Only an exact R, after GetString's comma and trailing-H handling, marks the
                // device read-only.
                if (GetString(splidDevice[6]) == "R")
                {
                    property.IsReadOnly = true;
                }
                else
                {
                    property.IsReadOnly = false;
                }

                string strIsWrite = string.Empty;
                // Lines with 20 or more fields use a layout shifted by two: digit at 9 instead of
                // 7, ranges at 10 to 17 instead of 8 to 15, gradual at 18 instead of 16, count at
                // 19 instead of 17 and format type at 20 instead of 18.
                strIsWrite = GetString(splidDevice[splidDevice.Length >= 20 ? 18 : 16]);
                string strGradual = GetString(strIsWrite);
                property.Gradual = strGradual;
                property.Digit = Convert.ToUInt32(GetString(splidDevice[splidDevice.Length >= 20 ? 9 : 7]), 10);
                // The base from GetGradual is the radix for the Convert.ToUInt32 calls below,
                // which accept only 2, 8, 10 or 16; any other base throws and this line is
                // dropped.
                int intBase = property.GetGradual();
                // Commas are removed and GetString strips a trailing H, so a base-16 field 1FFFH
                // becomes 1FFF and parses to 8191.
                value = splidDevice[splidDevice.Length >= 20 ? 10 : 8].Replace(",", string.Empty).Trim();
                property.Min1 = Convert.ToUInt32(GetString(value), intBase);
                value = splidDevice[splidDevice.Length >= 20 ? 11 : 9].Replace(",", string.Empty).Trim();
                property.Max1 = Convert.ToUInt32(GetString(value), intBase);
                // Each of the four min and max pairs becomes a DeviceRange unless
                // CheckRangeDataExist reports it; pairs (0,99), (0,0), (0,99), (100,199) give two
                // ranges.
                if (!CheckRangeDataExist(property.Min1, property.Max1, property))
                {
                    property.DeviceRanges.Add(new DeviceRange(property.Min1, property.Max1));
                }
                value = splidDevice[splidDevice.Length >= 20 ? 12 : 10].Replace(",", string.Empty).Trim();
                property.Min2 = Convert.ToUInt32(GetString(value), intBase);
                value = splidDevice[splidDevice.Length >= 20 ? 13 : 11].Replace(",", string.Empty).Trim();
                property.Max2 = Convert.ToUInt32(GetString(value), intBase);
                if (!CheckRangeDataExist(property.Min2, property.Max2, property))
                {
                    property.DeviceRanges.Add(new DeviceRange(property.Min2, property.Max2));
                }
                value = splidDevice[splidDevice.Length >= 20 ? 14 : 12].Replace(",", string.Empty).Trim();
                property.Min3 = Convert.ToUInt32(GetString(value), intBase);
                value = splidDevice[splidDevice.Length >= 20 ? 15 : 13].Replace(",", string.Empty).Trim();
                property.Max3 = Convert.ToUInt32(GetString(value), intBase);
                if (!CheckRangeDataExist(property.Min3, property.Max3, property))
                {
                    property.DeviceRanges.Add(new DeviceRange(property.Min3, property.Max3));
                }
                value = splidDevice[splidDevice.Length >= 20 ? 16 : 14].Replace(",", string.Empty).Trim();
                property.Min4 = Convert.ToUInt32(GetString(value), intBase);

                value = splidDevice[splidDevice.Length >= 20 ? 17 : 15].Replace(",", string.Empty).Trim();
                property.Max4 = Convert.ToUInt32(GetString(value), intBase);
                if (!CheckRangeDataExist(property.Min4, property.Max4, property))
                {
                    property.DeviceRanges.Add(new DeviceRange(property.Min4, property.Max4));
                }

                // A symbol S and name N give S (N); this text is also the key in the devices
                // dictionary.
                property.DisplayText = property.Symbol + " (" + property.Name + ")";





                // Count is parsed in the gradual base, except that the text 16 in a base-16 device
                // is read as decimal 16 and not as hex 0x16, which is 22.
                property.Count = ("16" == intBase.ToString() && GetString(splidDevice[splidDevice.Length >= 20 ? 19 : 17]) == "16")
                                 ? Convert.ToUInt32(GetString(splidDevice[splidDevice.Length >= 20 ? 19 : 17]))
                                 : Convert.ToUInt32(GetString(splidDevice[splidDevice.Length >= 20 ? 19 : 17]), intBase);


                // The format type is optional and read only when the line has a field after the
                // count.
                if (splidDevice.Length > (splidDevice.Length >= 20 ? 20 : 18))
                {
                    property.DeviceFormatType = GetString(splidDevice[splidDevice.Length >= 20 ? 20 : 18]);
                }



                property.Seprator = " ";
                // A second line with the same symbol and name makes Add throw; the catch logs it
                // and that device is not added.
                devices.Add(property.DisplayText, property);
            }
            catch (Exception ex)
            {
                // Any failure, such as a short line indexing past the split array or a non-numeric
                // field, drops only this line; the message goes to an attached debugger.
                Debugger.Log(1, string.Empty, ex.Message);
            }
        }

        /// <summary>
        /// To check if the Range Exists.
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        private bool CheckRangeDataExist(uint min, uint max, IDeviceProperty device)
        {
            // A 0 to 0 pair counts as present once the device has a range, so unused pairs are
            // skipped, yet a 0 to 0 first pair is still added.
            if (device.DeviceRanges.Count > 0 && min == 0 && max == 0) return true;

            foreach (DeviceRange range in device.DeviceRanges)
            {
                if (min == range.Min && max == range.Max)
                    return true;
            }

            return false;
        }

        private string GetString(string commaString)
        {
            // Commas become spaces and the ends are trimmed, so 12, gives 12, while a comma inside
            // the text leaves a space.
            if (commaString.Contains(","))
            {
                commaString = commaString.Replace(',', ' ').Trim();
            }

            if (string.IsNullOrEmpty(commaString))
            {
                // Empty input becomes 0, so blank numeric fields parse as zero.
                commaString = "0";
            }

            string st = commaString;
            try
            {
                // A trailing H marks a hex value, as in B7xxH and B8xxH bit devices
                char[] HexChar = { 'h', 'H' };
                int Hindex = commaString.IndexOfAny(HexChar);
                // Only an H in the last position is removed: 1FH gives 1F, while H1 and HEX stay
                // as they are.
                if (Hindex != -1 && Hindex == commaString.Length - 1)
                {
                    commaString = commaString.Split(HexChar)[0];
                }
            }
            catch
            {
                commaString = st;
            }
            return commaString.Trim();
        }
        /// <summary>
        /// Same comma and empty-text handling as GetString but keeps a trailing H, so names and
        /// symbols ending in H are not shortened.
        /// </summary>
        private string GetDeviceString(string commaString)
        {
            if (commaString.Contains(","))
            {
                commaString = commaString.Replace(',', ' ').Trim();
            }

            if (string.IsNullOrEmpty(commaString))
            {
                commaString = "0";
            }

            return commaString.Trim();
        }

        private void CreateSections(Dictionary<string, IDeviceProperty> DeviceProps)
        {
            IDeviceProperty Device;
            ulong StartValue, EndValue, Temp, ulCount;
            int i;

            foreach (KeyValuePair<string, IDeviceProperty> keyvalue in DeviceProps)
            {
                Device = keyvalue.Value;
                ulCount = 0;
                if (keyvalue.Value.DeviceRanges.Count > 0)
                {
                    // The combo is forced on when the span from the first range's Min to the last
                    // range's Max exceeds INTERVAL; it is never turned off here.
                    if (keyvalue.Value.DeviceRanges[keyvalue.Value.DeviceRanges.Count - 1].Max - keyvalue.Value.DeviceRanges[0].Min > ConfigManager.Instance.TceDispSettting.INTERVAL)
                        keyvalue.Value.IsActiveRangeCombo = true;
                }
                else
                {
                    if (keyvalue.Value.DeviceRanges[0].Max - keyvalue.Value.DeviceRanges[0].Min > ConfigManager.Instance.TceDispSettting.INTERVAL)
                        keyvalue.Value.IsActiveRangeCombo = true;
                }
                foreach (DeviceRange range in Device.DeviceRanges)
                {
                    // If range size is less than max import size, add range to section and moves to next range
                    if (range.Max - range.Min <= ConfigManager.Instance.TceDispSettting.INTERVAL)
                    {
                        // Section numbers are the count before each add, so numbering continues
                        // across all ranges of a device and after any sections it already had.
                        Device.Sections.Add(new Common.Section(Device.Sections.Count, (ulong)range.Min, (ulong)range.Max));
                        continue;
                    }
                    //Generate start and end values.
                    StartValue = range.Min;
                    // With INTERVAL 100, the range 0 to 250 gives sections (0,100), (100,200) and
                    // (200,250); neighbouring sections share their boundary value.
                    EndValue = StartValue + ConfigManager.Instance.TceDispSettting.INTERVAL;
                    Temp = 0;
                    Temp = StartValue;
                    // A range whose size is a whole multiple of INTERVAL ends when EndValue
                    // reaches Max, so 0 to 200 gives exactly (0,100) and (100,200).
                    while (EndValue < range.Max)
                    {
                        if (StartValue + ConfigManager.Instance.TceDispSettting.INTERVAL > range.Max)
                        {
                            EndValue = range.Max;
                        }
                        else
                        {
                            EndValue = Temp + ConfigManager.Instance.TceDispSettting.INTERVAL;
                        }
                        Device.Sections.Add(new Common.Section(Device.Sections.Count, StartValue, EndValue));
                        Temp = EndValue;
                        StartValue = EndValue;
                    }

                }

                ulCount = 0;
                for (i = 0; i < Device.Sections.Count; i++)
                {
                    ulCount = ulCount + (Device.Sections[i].Max - Device.Sections[i].Min);
                }
            }
        }



        #endregion
    }
}
