/*
 * Holds the settings of one device kind as a flat property bag: grid view state, naming and format
 * strings, four min/max pairs, a list of DeviceRange bounds and a list of sections. Nearly every
 * member is a plain field accessor with no checks, so the bounds and lists hold whatever callers
 * store. The two methods derive values from that state: GetGradual maps the Gradual string to 16
 * or 10, and GetSectionIDForDevice reduces a device's allocation number to its digits and finds
 * the first section whose bounds enclose it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VELRELIN.ICore.Data
{
    public class DeviceProperty : Interfaces.IDeviceProperty
    {
        private int selectedRowIndex;
        private int firstDisplayedCellColIndex;
        private int firstDisplayedCellRowIndex;
        private string name;
        private string deviceFormatType;
        private string symbol;
        private string id;
        private bool isbit;
        private string wordBit;
        private bool isReadOnly;
        /// <summary>
        /// Four independent min/max pairs; nothing here keeps a min below its max or relates them
        /// to DeviceRanges.
        /// </summary>
        private uint min1;
        private uint max1;
        private uint min2;
        private uint max2;
        private uint min3;
        private uint max3;
        private uint min4;
        private uint max4;
        private string gradual;
        private string resourceID;
        private string displaytext;
        private uint setting;
        private bool idecOctet;
        private uint digit;
        private bool isActiveRangeCombo;
        #region IDeviceProperty Members
        /// <summary>
        /// Starts at 3 rather than 0, so a new instance reports column 3 as selected until a caller
        /// sets another value; the other grid indexes start at 0.
        /// </summary>
        private int selectedColIndex=3;
        public int SelectedColIndex
        {
            get { return selectedColIndex; }
            set { selectedColIndex = value; }
        }

        public int SelectedRowIndex
        {
            get { return selectedRowIndex; }
            set { selectedRowIndex = value; }
        }

        public int FirstDisplayedCellColIndex
        {
            get { return firstDisplayedCellColIndex; }
            set { firstDisplayedCellColIndex = value; }
        }

        public int FirstDisplayedCellRowIndex
        {
            get { return firstDisplayedCellRowIndex; }
            set { firstDisplayedCellRowIndex = value; }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public string DeviceFormatType
        {
            get
            {
                return deviceFormatType;
            }
            set
            {
                deviceFormatType = value;
            }
        }

        public string Symbol
        {
            get
            {
                return symbol;
            }
            set
            {
                symbol = value;
            }
        }

        public string ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public bool IsBit
        {
            get
            {
                return isbit;
            }
            set
            {
                isbit = value;
            }
        }

        public string WordBit
        {
            get
            {
                return wordBit;
            }
            set
            {
                wordBit = value;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return isReadOnly;
            }
            set
            {
                isReadOnly = value;
            }
        }

        public uint Min1
        {
            get
            {
                return min1;
            }
            set
            {
                min1 = value;
            }
        }

        public uint Max1
        {
            get
            {
                return max1;
            }
            set
            {
                max1 = value;
            }
        }

        public uint Min2
        {
            get
            {
                return min2;
            }
            set
            {
                min2 = value;
            }
        }

        public uint Max2
        {
            get
            {
                return max2;
            }
            set
            {
                max2 = value;
            }
        }

        public uint Min3
        {
            get
            {
                return min3;
            }
            set
            {
                min3 = value;
            }
        }

        public uint Max3
        {
            get
            {
                return max3;
            }
            set
            {
                max3 = value;
            }
        }

        public uint Min4
        {
            get
            {
                return min4;
            }
            set
            {
                min4 = value;
            }
        }

        public uint Max4
        {
            get
            {
                return max4;
            }
            set
            {
                max4 = value;
            }
        }

        /// <summary>
        /// Defaults to an empty string, not null, so callers can concatenate or compare it without
        /// a null check until a null is assigned.
        /// </summary>
        private string seprator = string.Empty;
        public string Seprator
        {
            get
            {
                return seprator;
            }
            set
            {
                seprator = value;
            }
        }
        /// <summary>
        /// Created empty with the instance; the setter swaps the list object itself, so a caller
        /// still holding the previous list no longer sees what is stored here.
        /// </summary>
        private List<DeviceRange> deviceRanges = new List<DeviceRange>();
        public List<DeviceRange> DeviceRanges
        {
            get
            {
                return deviceRanges;
            }
            set
            {
                deviceRanges = value;
            }
        }

        public string Gradual
        {
            get
            {
                return gradual;
            }
            set
            {
                gradual = value;
            }
        }
        public string ResourceID
        {
            get
            {
                return resourceID;
            }
            set
            {
                resourceID = value;
            }
        }

        public string DisplayText
        {
            get
            {
                return displaytext;
            }
            set
            {
                displaytext = value;
            }
        }

        /// <summary>
        /// Defaults to 1, unlike the other numeric fields, which start at 0.
        /// </summary>
        private uint count = 1;
        public uint Count
        {
            get
            {
                return count;
            }
            set
            {
                count = value;
            }
        }

        public uint Setting
        {
            get
            {
                return setting;
            }
            set
            {
                setting = value;
            }
        }

        public bool IDECOctet
        {
            get
            {
                return idecOctet;
            }
            set
            {
                idecOctet = value;
            }
        }

        public uint Digit
        {
            get
            {
                return digit;
            }
            set
            {
                digit = value;
            }
        }

        /// <summary>
        /// Returns 16 for the codes "16", "hB96", "hW8", "fB16" and "sR9" and 10 for every other
        /// value, including unlisted codes and a null Gradual, since a switch on a null string
        /// falls to default. The explicit cases returning 10 give the same result as default, so a
        /// new case only changes the output if it returns something other than 10.
        /// </summary>
        public int GetGradual()
        {
            switch (Gradual)
        {
                case "2":
                    return 10;
                case "o16":
                    return 10;
                case "i8":
                    return 10;
                case "32":
                    return 10;
                case "16":
                        return 16;
                case "w2":
                    return 10;
                case "E8192":
                    return 10;

                case "hB96":
                    return 16;
                case "hW8":
                    return 16;
                case "fB16":
                    return 16;
                case "yB64":
                    return 10;
                case "y1024":
                    return 10;
                case "sR9":
                    return 16;
                case "sFR8":
                    return 10;
                case "a8":
                    return 10;

                case "aB":
                    return 10;
                case "aW":
                    return 10;
                case "aDW":
                    return 10;

                case "y4096":
                    return 10;
                case "y8192":
                    return 10;
                case "sDBW":
                    return 10;

                case "sDBWE":
                    return 10;

                case "8":
                    return 10;
                case "10":
                    return 10;

                default:
                    return 10;
            }
        }

        /// <summary>
        /// Searched in list order by GetSectionIDForDevice; an empty list makes that method return
        /// 0 without parsing anything.
        /// </summary>
        private List<Common.Section> sections = new List<Common.Section>();
        public List<Common.Section> Sections
        {
            get { return sections; }
            set { sections = value; }
        }

        public bool IsActiveRangeCombo
        {
            get { return isActiveRangeCombo; }
            set { isActiveRangeCombo = value; }
        }

        /// <summary>
        /// Returns the sectionID of the first section whose bounds strictly enclose the numeric
        /// part of dev.AllocationNo, or 0 when none does or any step throws.
        /// </summary>
        public int GetSectionIDForDevice(Interfaces.IDevice dev, Interfaces.IDeviceProperty devprop)
        {
            try
            {
                // Collects every character for which char.IsNumber is true, in order, so an
                // allocation number such as "D0100" becomes "0100".
                string strall = string.Empty;
                string allocationNo = dev.AllocationNo;
                int id = 0;
                foreach (char ch in allocationNo)
                {
                    if (char.IsNumber(ch))
                    {
                        strall = strall + ch.ToString();
                    }
                }
                // First match wins and both bounds are exclusive: with "0100" parsed as 100, a
                // section with Min 0 and Max 200 matches, but one with Min 100 or Max 100 does
                // not. The string is parsed inside the loop, so with no sections it is never
                // parsed.
                foreach (Common.Section s in this.Sections)
                {
                    if (ulong.Parse(strall) > s.Min && ulong.Parse(strall) < s.Max)
                    {
                        id = s.sectionID;
                        break;
                    }
                }
                return id;
            }
            catch (Exception e)
            {
            }
            // Reached only after an exception: an allocation number with no digits makes
            // ulong.Parse throw a FormatException, one with too many digits an OverflowException,
            // and a null dev or AllocationNo a NullReferenceException; each ends as 0, the same
            // value as no match.
            return 0;
        }

        #endregion
    }

    /// <summary>
    /// Plain pair of bounds used for DeviceProperty.DeviceRanges; neither constructor checks that
    /// Min does not exceed Max.
    /// </summary>
    public class DeviceRange
    {
        #region Properties
        private uint min;

        public uint Min
        {
            get { return min; }
            set { min = value; }
        }
        private uint max;

        public uint Max
        {
            get { return max; }
            set { max = value; }
        }
        #endregion

        public DeviceRange(uint a_min, uint a_max)
        {
            this.Min = a_min;
            this.Max = a_max;
        }

        /// <summary>
        /// Gives the range 0 to 0.
        /// </summary>
        public DeviceRange()
        {
            this.Min = 0;
            this.Max = 0;
        }
    }
}
