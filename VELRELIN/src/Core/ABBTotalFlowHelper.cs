/*
 * Validates, normalizes and registers device addresses written as
 * "externalID:app.array.register:type", optionally with "/bit" before the type, where app is a
 * number or a configured application name. ValidateABBTotalDevice drives the flow: the shape test,
 * SplitDevcie into an ABBFormatValues, the data type, bit, app and range checks, then TrimZero and
 * FormatDeviceByABBFormat rebuild the text and the address is entered in the document's ABBInfo.
 * UsedInfo maps tag IDs to addresses and UnUsedTagIDDict holds freed IDs; IncreaseID, AddUnUsedID
 * and ResetOutOfRangeTag move IDs between them. The application number-to-name table is also saved
 * to and loaded from an XML file.
 */
using TALVINIA.TCE.ExceptionManager.ErrorLogHandler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Common.Utility;
using VELRELIN.ICore.Data;
using Data.Core;

namespace VELRELIN.Core
{
    /// <summary>
    /// 
    /// </summary>
    public class ABBTotalFlowHelper
    {
        /// <summary>
        /// Upper bound for app numbers, and also for array numbers in ValidateABBTotalDevice.
        /// </summary>
        private const int maxAppNumber = 255;
        /// <summary>
        /// Upper bound for register numbers. It is also the largest tag ID that AddUnUsedID returns
        /// to the free pool, and the ID above which ResetOutOfRangeTag reassigns.
        /// </summary>
        private const int maxRegister = 65535;
        /// <summary>
        /// Lower bound shared by every range check, so negative numbers are rejected.
        /// </summary>
        private const int minNumber = 0;

        private List<string> dataTypelist = new List<string>();

        /// <summary>
        /// 
        /// </summary>
        public List<string> DataTypeList
        {
            get { return dataTypelist; }
            set { dataTypelist = value; }
        }

        #region Is ABB TotalFlow device
        /// <summary>
        /// 
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsABBTotalFlowDevice(string str)
        {
            // Only the part after the first colon is matched, so the external ID before it is
            // never checked. For example "[EXT:1.2.3:Word]" loses its brackets, becomes
            // "1.2.3:Word" and matches. Text without any colon returns false.
            bool result = false;

            // Trim brackets
            if (str.StartsWith("[") && str.EndsWith("]"))
            {
                str = str.Substring(1, str.Length - 2);
            }

            // Use colon as separator
            if (str.Contains(":"))
            {
                int colonPos = str.IndexOf(":") + 1;
                // Keeps everything after the first colon, which still includes the data type after
                // the last colon.
                str = str.Substring(colonPos, ((str.Length - colonPos)));

                if (IsABBTotalFlowInDoc(str))
                {
                    result = true;
                }
            }

            return result;
        }

        #region Private

        /// <summary>
        /// 
        /// </summary>
        private static readonly Regex WordAppNumberRegex = new Regex("^\\d+\\.\\d+\\.\\d+\\:.+$", RegexOptions.CultureInvariant);
        /// <summary>
        /// 
        /// </summary>
        private static readonly Regex BitAppNumberRegex = new Regex("^\\d+\\.\\d+\\.\\d+\\/\\d+\\:.+$", RegexOptions.CultureInvariant);
        /// <summary>
        /// 
        /// </summary>
        private static readonly Regex WordAppNameRegex = new Regex("^.+\\.\\d+\\.\\d+\\:.+$", RegexOptions.CultureInvariant);
        /// <summary>
        /// 
        /// </summary>
        private static readonly Regex BitAppNameRegex = new Regex("^.+\\.\\d+\\.\\d+\\/\\d+\\:.+$", RegexOptions.CultureInvariant);

        /// <summary>
        /// 
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsABBTotalFlowInDoc(string str)
        {
            bool result = false;

            // Accepts "digits.digits.digits:type" and "digits.digits.digits/digits:type", plus the
            // same two shapes with any text in place of the leading number, which is how
            // configured application names pass. The type here may be any non-empty text;
            // IsValidDataType checks it later.
            if (WordAppNumberRegex.IsMatch(str) || BitAppNumberRegex.IsMatch(str)
                                                || WordAppNameRegex.IsMatch(str) || BitAppNameRegex.IsMatch(str))
            {
                result = true;
            }

            return result;
        }

        #endregion

        #endregion

        #region Get data type name
        /// <summary>
        /// 
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string GetDataTypeByDeviceNumber(int id)
        {
            // Codes outside the five listed return an empty string.
            string result = string.Empty;
            switch (id)
            {

                case 144:
                    result = "Byte";
                    break;
                case 145:
                    result = "Word";
                    break;
                case 146:
                    result = "DWord";
                    break;
                case 147:
                    result = "Double";
                    break;
                case 148:
                    result = "String";
                    break;
                default:
                    result = string.Empty;
                    break;
            }

            return result;
        }
        #endregion

        #region Validate TotalFlow device

        public static bool ValidateABBTotalDevice(Document doc, ref string deviceText, string deviceTypeFilter)
        {
            // Any exception, such as the one Substring raises when deviceText has no colon, is
            // logged in the catch below and leaves the result false.
            bool result = false;

            try
            {
                // Trim End incase user accident enter white space on the end
                deviceText = deviceText.TrimEnd();

                // Worked example with application 5 named "MyApp": "EXT:MyApp.002.0010:word "
                // trims to "EXT:MyApp.002.0010:word", giving externalIDPart "EXT" and namePart
                // "MyApp.002.0010:word". The first colon is the split point, so the external ID
                // cannot contain one.
                int colonPos = deviceText.IndexOf(":");
                int finfishPos = colonPos + 1;
                int finalStringlen = deviceText.Length - finfishPos;
                string externalIDPart = deviceText.Substring(0, colonPos);
                string namePart = deviceText.Substring(finfishPos, finalStringlen);

                // The shape test runs on the whole text, so it also requires the colon after the
                // external ID.
                if (IsABBTotalFlowDevice(deviceText))
                {
                    ABBFormatValues smartABBValues = SplitDevcie(namePart);
                    int appnumber = 0;
                    // The checks short-circuit in this order, so appnumber is set only after the
                    // data type and bit checks pass. Array must be 0 to 255 and register 0 to
                    // 65535, with leading zeros allowed.
                    if (IsValidDataType(smartABBValues.DataType) &&
                        IsBitValid(deviceTypeFilter, smartABBValues) &&
                        IsAppNoValid(doc.ABBInfo.ConfigureApplication, smartABBValues, ref appnumber) &&
                        IsValidRange(smartABBValues.Array, maxAppNumber) &&
                        IsValidRange(smartABBValues.Register, maxRegister))
                    {
                        result = true;
                    }

                    // Mark used information
                    if (result)
                    {
                        // TrimZero rewrites the caller's text in normalized form but keeps the app
                        // as typed, so the example becomes "EXT:MyApp.2.10:Word". It also mutates
                        // smartABBValues, which the next lines reuse.
                        deviceText = externalIDPart + ":" + TrimZero(smartABBValues);
                        // From here on the app is the resolved number, so the example's name
                        // becomes "5.2.10:Word".
                        smartABBValues.App = appnumber.ToString();
                        string deviceName = FormatDeviceByABBFormat(smartABBValues);
                        UsedInformation tempUsedInfo = new UsedInformation();
                        // Splitting on the three separators puts app, array and register at
                        // indices 0 to 2 and the data type last, whether or not a bit sits between
                        // them.
                        string[] deviceSplits = deviceName.Split(new char[] { '.', ':', '/' });
                        tempUsedInfo.AppNumber = Convert.ToInt16(deviceSplits[0]);
                        tempUsedInfo.ArrayNumber = Convert.ToInt16(deviceSplits[1]);
                        tempUsedInfo.RegisterNumber = Convert.ToInt32(deviceSplits[2]);

                        tempUsedInfo.DataType = deviceSplits[deviceSplits.Length - 1];
                        // The name drops the bit, so every bit address inside one word shares a
                        // single UsedInfo entry and ID.
                        tempUsedInfo.DeviceName = GetABBDeviceNameWithoutBit(tempUsedInfo);
                        // An existing entry with the same name lends its key to the new one;
                        // nothing is added to UsedInfo in that case.
                        foreach (KeyValuePair<int, UsedInformation> item in doc.ABBInfo.UsedInfo)
                        {
                            if (item.Value.DeviceName == tempUsedInfo.DeviceName)
                            {
                                tempUsedInfo.ID = item.Key;
                                break;
                            }
                        }

                        // If the search left the ID at -1, IncreaseID picks a freed or next ID and
                        // adds the entry to UsedInfo.
                        if (tempUsedInfo.ID == -1)
                        {
                            IncreaseID(tempUsedInfo, doc.ABBInfo);
                        }
                    }
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception ex)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace));
            }

            return result;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="abf"></param>
        /// <returns></returns>
        public static string TrimZero(ABBFormatValues abf)
        {
            // Normalizes the parts in place and returns the formatted address. Numeric text is
            // reparsed, so "002" becomes "2", and a part that does not parse becomes "0". The data
            // type gets its canonical spelling from ConverDataTypeName, while a non-numeric app
            // such as a configured name is left unchanged.
            string result = string.Empty;
            int arrayNumber = 0;
            int bitNumer = 0;
            int registerNumber = 0;
            int appNumber = 0;

            int.TryParse(abf.Array, out arrayNumber);
            // A word address has an empty Bit, which becomes "0"; FormatDeviceByABBFormat ignores
            // Bit unless IsBit is set.
            int.TryParse(abf.Bit, out bitNumer);
            int.TryParse(abf.Register, out registerNumber);
            if (int.TryParse(abf.App, out appNumber))
            {
                abf.App = appNumber.ToString();
            }
            abf.Array = arrayNumber.ToString();
            abf.Bit = bitNumer.ToString();
            abf.Register = registerNumber.ToString();
            abf.DataType = ConverDataTypeName(abf.DataType);
            result = FormatDeviceByABBFormat(abf);

            return result;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="deviceFilter"></param>
        /// <param name="abbValues"></param>
        /// <returns></returns>
        public static bool IsBitValid(string deviceFilter, ABBFormatValues abbValues)
        {
            // The filter must agree with the address shape. "ALL" accepts both shapes, a filter
            // that IsBitDevice recognises needs a bit address, and any other filter needs a word
            // address.
            bool result = false;
            // Checking if match current device filter
            if (deviceFilter != "ALL")
            {
                result = IsBitDevice(deviceFilter) == abbValues.IsBit;
            }
            else
            {
                result = true;
            }

            // Checking bit value
            if (result && abbValues.IsBit)
            {
                // A bit address also needs a bit that parses and does not exceed the limit
                // CommonHelper gives for its data type. String and Double addresses fail in any
                // letter case.
                result = false;

                int bitValue = 0;
                if (abbValues.DataType.Trim().ToUpperInvariant() == "STRING" || abbValues.DataType.Trim().ToUpperInvariant() == "DOUBLE")
                {
                    // String and Double not supported bit type
                    result = false;
                }
                else if (int.TryParse(abbValues.Bit, out bitValue))
                {
                    int maxValue = GetMaxBitValue(abbValues.DataType);
                    if (bitValue <= maxValue)
                    {
                        result = true;
                    }
                }
                else
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="configurations"></param>
        /// <param name="abbValues"></param>
        /// <returns></returns>
        public static bool IsAppNoValid(Dictionary<int, string> configurations, ABBFormatValues abbValues, ref int appnumber)
        {
            // Configured names are matched first, exactly and case-sensitively, so a name that
            // looks like a number wins: with {7:"3"}, app "3" resolves to 7. Otherwise the app
            // must itself be a number from 0 to 255. On failure appnumber keeps the caller's
            // value.
            bool result = false;

            foreach (KeyValuePair<int, string> kvp in configurations)
            {
                if (kvp.Value == abbValues.App)
                {
                    result = true;
                    appnumber = kvp.Key;
                    return result;
                }
            }

            int nAppNo = 0;
            if (int.TryParse(abbValues.App, out nAppNo) && nAppNo >= minNumber && nAppNo <= maxAppNumber)
            {
                appnumber = nAppNo;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="number"></param>
        /// <param name="maxValue"></param>
        /// <returns></returns>
        public static bool IsValidRange(string number, int maxValue)
        {
            // Both ends are inclusive, and text that is not an int fails. For registers, "65536"
            // fails and "0010" passes as 10.
            bool result = false;
            int num = 0;
            if (int.TryParse(number, out num) && num >= minNumber && num <= maxValue)
            {
                result = true;
            }

            return result;
        }

        #region Split device
        /// <summary>
        /// 
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static ABBFormatValues SplitDevcie(string device)
        {
            // Expects the address without its external ID and works from the right, so an app name
            // may contain dots. "My.App.1.20/3:Word" gives type "Word", bit "3", register "20",
            // array "1" and app "My.App". Text without the expected dots and colon can make
            // Substring throw.
            ABBFormatValues result = new ABBFormatValues(false);

            int length = device.Length;
            int colonPos = device.LastIndexOf(":");
            int dataTypePos = colonPos + 1;
            result.DataType = device.Substring(dataTypePos, (length - dataTypePos));

            int bitPos = device.LastIndexOf("/");
            int registPos = device.LastIndexOf(".");
            // A slash after the last dot marks a bit address. With no slash, bitPos is -1 and the
            // word branch runs.
            if (bitPos > registPos)
            {
                result.IsBit = true;
                result.Bit = device.Substring(bitPos + 1, (colonPos - bitPos - 1));
                result.Register = device.Substring(registPos + 1, (bitPos - registPos - 1));

                string devcieRemainString = device.Substring(0, registPos);
                int arrayPos = devcieRemainString.LastIndexOf(".");
                result.Array = devcieRemainString.Substring(arrayPos + 1, devcieRemainString.Length - arrayPos - 1);
                result.App = devcieRemainString.Substring(0, arrayPos);
            }
            else
            {
                result.IsBit = false;
                result.Register = device.Substring(registPos + 1, (colonPos - registPos - 1));

                string devcieRemainString = device.Substring(0, registPos);
                int arrayPos = devcieRemainString.LastIndexOf(".");
                result.Array = devcieRemainString.Substring(arrayPos + 1, devcieRemainString.Length - arrayPos - 1);
                result.App = devcieRemainString.Substring(0, arrayPos);
            }

            return result;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="deviceTypeFilter"></param>
        /// <returns></returns>
        public static bool IsBitDevice(string deviceTypeFilter)
        {
            // Only these three filter names count as bit filters, compared case-sensitively.
            bool result = false;

            if (deviceTypeFilter == "BIT_R" || deviceTypeFilter == "BIT_R_RW"
                || deviceTypeFilter == "BIT_RW")
            {
                result = true;
            }

            return result;
        }

        #endregion

        /// <summary>
        /// 
        /// </summary>
        /// <param name="devcie"></param>
        /// <returns></returns>
        public static string[] GetExternalIDAndDeviceName(string devcie)
        {
            // Splits at the first colon, so "EXT:1.2.3:Word" gives ["EXT", "1.2.3:Word"]. Returns
            // null when the text is null or empty, has no colon, or either side is empty.
            string[] result = null;

            string externalID = string.Empty;
            string deviceName = string.Empty;

            if (!string.IsNullOrEmpty(devcie) && devcie.Contains(":"))
            {
                int devicePos = devcie.IndexOf(":");
                externalID = devcie.Substring(0, devicePos);
                int finishPos = devicePos + 1;
                deviceName = devcie.Substring(finishPos, (devcie.Length - finishPos));
            }

            if (!string.IsNullOrEmpty(externalID) && !string.IsNullOrEmpty(deviceName))
            {
                result = new string[2];
                result[0] = externalID;
                result[1] = deviceName;
            }

            return result;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="abs"></param>
        /// <returns></returns>
        public static string FormatDeviceByABBFormat(ABBFormatValues abs)
        {
            // Reverse of SplitDevcie, producing "app.array.register:type", with "/bit" before the
            // colon only when IsBit is set.
            string result = string.Empty;

            if (abs.IsBit)
            {
                result = abs.App + "." + abs.Array + "." + abs.Register + "/" + abs.Bit + ":" + abs.DataType;
            }
            else
            {
                result = abs.App + "." + abs.Array + "." + abs.Register + ":" + abs.DataType;
            }

            return result;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="informations"></param>
        /// <param name="appName"></param>
        /// <returns></returns>
        public static int GetAppNumberByAppName(Dictionary<int, string> informations, string appName)
        {
            // Returns the key of the first entry, in enumeration order, whose name matches
            // exactly, or -1 when none does.
            int result = -1;

            foreach (KeyValuePair<int, string> kvp in informations)
            {
                if (kvp.Value == appName)
                {
                    result = kvp.Key;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public static int GetMaxBitValue(string dataType)
        {
            // IsBitValid accepts bit numbers up to and including this limit.
            return CommonHelper.GetMaxValueForEachABBDataType(dataType);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public static int SelectIndex(string dataType)
        {
            // Matching is case-sensitive against the spellings ConverDataTypeName produces.
            // Anything else, including null, falls back to 0, the same index as Byte.
            int result = 0;

            switch (dataType)
            {
                case "Byte":
                    result = 0;
                    break;
                case "Word":
                    result = 1;
                    break;
                case "DWord":
                    result = 2;
                    break;
                case "Double":
                    result = 3;
                    break;
                case "String":
                    result = 4;
                    break;
                default:
                    result = 0;
                    break;
            }

            return result;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public static string ConverDataTypeName(string dataType)
        {
            // Trimmed and case-insensitive, so " dword" becomes "DWord"; unrecognised names become
            // an empty string.
            dataType = dataType.Trim().ToUpperInvariant();
            switch (dataType)
            {
                case "BYTE":
                    dataType = "Byte";
                    break;
                case "WORD":
                    dataType = "Word";
                    break;
                case "DWORD":
                    dataType = "DWord";
                    break;
                case "DOUBLE":
                    dataType = "Double";
                    break;
                case "STRING":
                    dataType = "String";
                    break;
                default:
                    dataType = string.Empty;
                    break;
            }
            return dataType;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public static bool IsValidDataType(string dataType)
        {
            bool result = false;
            // Accepts the same five names as ConverDataTypeName, in any case and with surrounding
            // spaces.
            dataType = dataType.Trim().ToUpperInvariant();

            if (dataType == "BYTE" || dataType == "DOUBLE" || dataType == "DWORD" ||
                dataType == "STRING" || dataType == "WORD")
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

        #region In/out tag element
        /// <summary>
        /// 
        /// </summary>
        /// <param name="path"></param>
        /// <param name="configurations"></param>
        public static void WriteABBTotalFlowTagFile(string path, Dictionary<int, string> configurations)
        {
            try
            {
                // Builds a TagInfo root with one APPLICATION element per entry. An error is logged
                // instead of thrown, so the file may be left unwritten.
                XmlDocument doc = new XmlDocument();
                doc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>\n" +
                            "<TagInfo>\n" +
                            "</TagInfo>");

                foreach (KeyValuePair<int, string> item in configurations)
                {
                    XmlNode node = doc.CreateElement("APPLICATION");
                    // NAME must be appended before ID, because ReadABBTagFile reads the attributes
                    // by position, not by name.
                    XmlAttribute nameAttr = doc.CreateAttribute("NAME");
                    XmlAttribute IDAttr = doc.CreateAttribute("ID");

                    nameAttr.Value = item.Value;
                    IDAttr.Value = item.Key.ToString();

                    node.Attributes.Append(nameAttr);
                    node.Attributes.Append(IDAttr);

                    // Each element goes after the current last child, so the file keeps the
                    // dictionary's enumeration order.
                    doc.DocumentElement.InsertAfter(node, doc.DocumentElement.LastChild);
                }

                doc.Save(path);
            }
            catch (Exception ex)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static Dictionary<int, string> ReadABBTagFile(string path)
        {
            // An exception, for example from a non-numeric ID or a repeated ID, is logged, and the
            // entries read before it are still returned.
            Dictionary<int, string> confiurations = new Dictionary<int, string>();
            try
            {
                XmlDocument document = new XmlDocument();
                // With no resolver, loading does not fetch external resources that the file refers
                // to.
                document.XmlResolver = null;
                document.Load(path);
                XmlNode node = document.SelectSingleNode("TagInfo");

                if (node != null)
                {
                    for (int i = 0; i < node.ChildNodes.Count; i++)
                    {
                        // Children with fewer than two attributes are skipped. The first attribute
                        // is taken as the name and the second as the ID, matching the order
                        // WriteABBTotalFlowTagFile writes.
                        if (node.ChildNodes[i].Attributes.Count > 1)
                        {
                            string name = node.ChildNodes[i].Attributes[0].InnerText;
                            int appNumber = Convert.ToInt32(node.ChildNodes[i].Attributes[1].InnerText);
                            confiurations.Add(appNumber, name);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace));
            }

            return confiurations;
        }
        #endregion

        /// <summary>
        /// remove program prefix to get normal in tags
        /// </summary>
        /// <param name="deviceDict"></param>
        /// <returns></returns>
        public static Dictionary<string, int> RemoveProgramPrefixAndGetNormalTag(Dictionary<string, List<DeviceInfo>> deviceDict)
        {
            // Maps each key, unchanged, to the total count of cross-reference entries over all its
            // DeviceInfo items; two items with 2 and 3 entries give 5.
            Dictionary<string, int> result = new Dictionary<string, int>();

            // For eache device find in filtered device
            foreach (KeyValuePair<string, List<DeviceInfo>> item in deviceDict)
            {
                string tagKey = item.Key;

                // Checking whether the filtered device already been added
                if (!result.ContainsKey(tagKey))
                {
                    result.Add(tagKey, item.Value.Sum(deviceInfo => deviceInfo.lstCrossReferenceData.Count));
                }
            }

            return result;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="uif"></param>
        /// <returns></returns>
        public static string GetABBDeviceNameWithoutBit(UsedInformation uif)
        {
            string result = string.Empty;
            // The bit is not part of the name, so "1.2.3/4:Word" and "1.2.3/5:Word" both yield
            // "1.2.3:Word".
            result = uif.AppNumber.ToString() + "." + uif.ArrayNumber.ToString() + "." + uif.RegisterNumber.ToString() + ":" + uif.DataType;
            return result;
        }

        public static void AddUnUsedID(ABBInformation abbInformation, int id)
        {
            // An ID returns to the free pool only when it is not -1 and is at most 65535, and
            // never twice. Larger IDs are still dropped from UsedInfo but are never reused.
            if (id != -1 && id <= maxRegister)
            {
                if (abbInformation.UnUsedTagIDDict == null)
                {
                    abbInformation.UnUsedTagIDDict = new Dictionary<int, int>();
                }

                if (!abbInformation.UnUsedTagIDDict.ContainsKey(id))
                {
                    abbInformation.UnUsedTagIDDict.Add(id, id);
                }
            }

            if (abbInformation.UsedInfo != null)
            {
                if (abbInformation.UsedInfo.ContainsKey(id))
                {
                    abbInformation.UsedInfo.Remove(id);
                }
            }
        }

        public static void GetUsedMaxID(ABBInformation abTagInformation, ref int maxID)
        {
            // Zero when UsedInfo is null or empty, otherwise its largest key.
            maxID = 0;

            if (abTagInformation.UsedInfo != null && abTagInformation.UsedInfo.Count > 0)
            {
                maxID = abTagInformation.UsedInfo.Max(item => item.Key);
            }
        }

        public static void ResetOutOfRangeTag(ABBInformation abTagInformation, UsedInformation uif)
        {
            // Only IDs above 65535 are moved, and only when a freed ID exists, so IncreaseID here
            // always takes from the pool. The old ID is saved first because IncreaseID overwrites
            // uif.ID.
            if (uif.ID > maxRegister && abTagInformation.UnUsedTagIDDict != null && abTagInformation.UnUsedTagIDDict.Count > 0)
            {
                int badID = uif.ID;
                ABBTotalFlowHelper.IncreaseID(uif, abTagInformation);
                // By now the entry is also stored under its new key, so removing the old key
                // leaves one copy.
                if (abTagInformation.UsedInfo.ContainsKey(badID))
                {
                    abTagInformation.UsedInfo.Remove(badID);
                }
            }
        }

        public static void IncreaseID(UsedInformation tempUsedInfo, ABBInformation tempAbbInfo)
        {
            // Prefers a freed ID, taking the first in the dictionary's enumeration order, which
            // need not be the smallest; otherwise it uses NextAddressID. UsedInfo must not be null
            // here.
            if (tempAbbInfo.UnUsedTagIDDict != null && tempAbbInfo.UnUsedTagIDDict.Count > 0)
            {
                tempUsedInfo.ID = tempAbbInfo.UnUsedTagIDDict.ElementAt(0).Key;
                tempAbbInfo.UnUsedTagIDDict.Remove(tempUsedInfo.ID);
            }
            else
            {
                tempUsedInfo.ID = tempAbbInfo.NextAddressID;
            }

            // An entry already under the chosen ID is replaced, where Add would throw.
            if (tempAbbInfo.UsedInfo.ContainsKey(tempUsedInfo.ID))
            {
                tempAbbInfo.UsedInfo[tempUsedInfo.ID] = tempUsedInfo;
            }
            else
            {
                tempAbbInfo.UsedInfo.Add(tempUsedInfo.ID, tempUsedInfo);
            }
        }

        public static string ConvertBitWordDevcie(string deviceAddress)
        {
            // Drops the bit from a bit address and keeps the external ID. "EXT:1.2.3/4:Word"
            // becomes "EXT:1.2.3" plus ":Word", that is "EXT:1.2.3:Word"; other text comes back
            // unchanged.
            string strDevcieAddress = deviceAddress;
            if (IsABBTotalFlowDevice(deviceAddress) && deviceAddress.Contains("/"))
            {
                int bit = deviceAddress.LastIndexOf("/");
                string account = deviceAddress.Substring(0, bit);
                string name = deviceAddress.Substring(deviceAddress.LastIndexOf(":") + 1, deviceAddress.Length - deviceAddress.LastIndexOf(":") - 1);
                strDevcieAddress = account + ":" + name;
            }
            return strDevcieAddress;
        }

        public static bool JudgeABBByteType(string device)
        {
            bool result = false;

            // The data type comparison is exact, so only the spelling "Byte" counts; addresses
            // already normalized by TrimZero use that spelling.
            string[] exIDAndDevice = GetExternalIDAndDeviceName(device);
            if (exIDAndDevice != null && exIDAndDevice.Length > 1)
            {
                ABBFormatValues smartABBValues = SplitDevcie(exIDAndDevice[1]);
                if (smartABBValues.DataType.Equals("Byte"))
                {
                    result = true;
                }
            }


            return result;
        }

        #endregion
    }
}
