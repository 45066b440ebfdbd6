/*
 * Checks operand text such as "prgMain:tag.member[2].5" against the tag tree in a document's
 * ABTagInformation and builds the normalized device address. ValidateABMicro800ControllerTag
 * checks and strips the program prefix, and GetAttributesOfTag splits the rest into parts.
 * ValidateABMicro800ControllerTagByScope then sends the parts to either the bit path or the
 * recursive ForFilter, SubTags and WithDimension walk. That walk creates child nodes for array
 * elements and bits as they match, and checks the leaf type against a device filter string. A
 * match writes the address into a StringBuilder and records the tag in TCEManager.Instance. It can
 * also take an ID from the shared unused-ID pool, and further helpers maintain that pool, rename
 * and sort child tags, and count used subtags.
 */
using TALVINIA.TCE.ExceptionManager.ErrorLogHandler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VELRELIN.ICore.Data;
using Common.Defines;
using Data.Core;

namespace VELRELIN.Core
{
    /// <summary>
    /// ABTagValidateHelper class
    /// </summary>
	public class ABTagMicro800ValidateHelper
	{
        /// <summary>
        /// Maps the type to a setting category and asks CheckDeviceSettingIsSupported whether the
        /// filter accepts it. BOOL maps to Bit, the integer, date and time family to Integer, and
        /// REAL and STRING to FP. Any other text, including array types such as "INT[0..9]",
        /// matches no case and returns false. A null dataTypeNotContainDim throws at the Contains
        /// call.
        /// </summary>
        public static bool CheckDataTypeIsSupported(string dataTypeNotContainDim, string deviceFilter, bool isReadOnly, bool ignoreBitForWord = false)
        {
            bool result = false;
            string dataType = dataTypeNotContainDim;
            
            // A parenthesised length is cut out: "STRING(80)" becomes "STRING". "STRING(80)[0..3]"
            // becomes "STRING[0..3]", which matches no case below and yields false.
            if (dataTypeNotContainDim.Contains("("))
            {
                dataType = dataTypeNotContainDim.Substring(0, dataTypeNotContainDim.IndexOf("("));
                if (dataTypeNotContainDim.Contains("["))
                    dataType += dataTypeNotContainDim.Substring(dataTypeNotContainDim.IndexOf("["));
            }
            switch (dataType)
            {
                case "BOOL":
                    result = ABTagMicro800ValidateHelper.CheckDeviceSettingIsSupported(TagDeviceSettingType.Bit, deviceFilter, isReadOnly, ignoreBitForWord);
                    break;
                case "BYTE":
                case "UINT":
                case "DINT":
                case "DATE":
                case "SINT":
                case "WORD":
                case "TIME":
                case "INT":
                case "UDINT":
                case "USINT":
                case "DWORD":
                    result = ABTagMicro800ValidateHelper.CheckDeviceSettingIsSupported(TagDeviceSettingType.Integer, deviceFilter, isReadOnly, ignoreBitForWord);
                    break;
                case "STRING":
                    // STRING alone passes TCEManager.Instance.IsHideSpecialDevcie, so while that
                    // flag is set the WORD filters reject strings but still accept REAL and
                    // integers.
                    result = ABTagMicro800ValidateHelper.CheckDeviceSettingIsSupported(TagDeviceSettingType.FP, deviceFilter, isReadOnly, ignoreBitForWord, TCEManager.Instance.IsHideSpecialDevcie);
                    break;
                case "REAL":
                    result = ABTagMicro800ValidateHelper.CheckDeviceSettingIsSupported(TagDeviceSettingType.FP, deviceFilter, isReadOnly, ignoreBitForWord);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Filter rules. BIT filters accept Bit, and accept Integer unless ignoreBitForWord is set.
        /// WORD filters accept FP or Integer unless isHideSpecialDevcie is set. The RW-only
        /// variants also reject read-only tags. "ALL" accepts everything, "BIT_WORD_RW" accepts any
        /// type that is writable, and any unlisted filter string returns false.
        /// </summary>
        private static bool CheckDeviceSettingIsSupported(TagDeviceSettingType settingType,
                                                    string deviceFilter, bool isReadOnly, 
                                                    bool ignoreBitForWord = false, bool isHideSpecialDevcie = false)
        {
            bool result = false;
            switch (deviceFilter)
            {
                case "BIT_R":
                case "BIT_R_RW":
                    // BIT_R and BIT_R_RW ignore isReadOnly, so read-only tags pass here.
                    result = settingType == TagDeviceSettingType.Bit || (!ignoreBitForWord && settingType == TagDeviceSettingType.Integer);
                    break;
                case "BIT_RW":
                    result = (settingType == TagDeviceSettingType.Bit || (!ignoreBitForWord && settingType == TagDeviceSettingType.Integer)) && !isReadOnly;
                    break;
                case "WORD_R":
                case "WORD_R_RW":
                    // WORD_R and WORD_R_RW likewise accept read-only tags; only the hide flag can
                    // reject a matching type.
                    result = (settingType == TagDeviceSettingType.FP || settingType == TagDeviceSettingType.Integer) && !isHideSpecialDevcie;
                    break;
                case "WORD_RW":
                    result = (settingType == TagDeviceSettingType.FP || settingType == TagDeviceSettingType.Integer) && !isHideSpecialDevcie && !isReadOnly;
                    break;
                case "ALL":
                    result = true;
                    break;
                // BIT_WORD_RW does not look at settingType at all, so even a type that maps to no
                // category is accepted when writable.
                case "BIT_WORD_RW":
                    result = !isReadOnly;
                    break;                
            }

            return result;
        }

        /// <summary>
        /// Validate ABMicro800ControllerTag 
        /// </summary>
        /// <param name="doc">Document</param>
        /// <param name="operantText">text to know tagname in Program ABMicro800ControllerTag:firstTagName.SecondTagName[33]</param>
        /// <param name="deviceAddress">DeviceAddress</param>
        /// <param name="tagName">tagName</param>
        /// <returns></returns>
        public static bool ValidateABMicro800ControllerTag(Document doc, string operantText, out string deviceAddress, out UserTagName tagName, string deviceTypeFilter)
        {
            // The outputs are reset first, so on any failure deviceAddress is empty and tagName
            // stays null unless the scope walk has set it.
            bool validTag = false;
            deviceAddress = string.Empty;
            tagName = null;
            try
            {
                // PrgFileName is read as "... name:type". programName is the text between the last
                // space and the first colon, and prgType is everything after that colon. For "x
                // prgMain:ST" these are "prgMain" and "ST". Without a colon, or with the colon
                // before the last space, Substring throws and the catch below logs it.
                int lastSpace = doc.PrgFileName.LastIndexOf(" ");
                int colonKey = doc.PrgFileName.IndexOf(":");
                string programName = doc.PrgFileName.Substring(lastSpace + 1, colonKey - lastSpace - 1);

                string prgType = doc.PrgFileName.Substring(colonKey + 1, doc.PrgFileName.Length - colonKey - 1);
                // Only the first colon separates the prefix. operantTextSplit[0] must equal either
                // the program name or the program type, or nothing is validated.
                string[] operantTextSplit = operantText.Split(":".ToCharArray()[0]);
                if (doc.ABTagInformation != null)
                {
                    if (string.Equals(programName, operantTextSplit[0]) || string.Equals(prgType, operantTextSplit[0]))
                    {
                        ABTagInformation abTagInformation = doc.ABTagInformation;
                        // controllerAttributes is everything after the first colon, trimmed, so
                        // "prgMain:tag.a[1]" gives "tag.a[1]".
                        string controllerAttributes = operantText.Substring(operantTextSplit[0].Length + 1).Trim();
                        StringBuilder validTags = new StringBuilder();
                        List<string> controllerTagAttributes = new List<string>();
                        string controllerScope = string.Empty;
                        string controllerTagPrefix = string.Empty;

                        #region Validate Controller Tag

                        controllerTagAttributes = GetAttributesOfTag(controllerAttributes);

                        // The scope is always "Controller" and is used as the key into
                        // ABTagInformation.ProgramDict. A missing key throws inside the scope walk
                        // and is logged there, and the result is false.
                        controllerScope = "Controller";

                        if (!string.IsNullOrEmpty(controllerScope) && controllerTagAttributes.Count > 0)
                        {
                            validTag = ValidateABMicro800ControllerTagByScope(abTagInformation, controllerScope, controllerTagAttributes, 
                                validTags, deviceTypeFilter, out tagName);
                        }
                        #endregion

                        if (validTag)
                        {
                            // The address keeps the caller's prefix and appends the tag's full
                            // stored name. For example, "prgMain:" plus "tag.a[1]" gives
                            // "prgMain:tag.a[1]".
                            deviceAddress = operantTextSplit[0] + ":" + validTags.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged rather than rethrown, so callers only see a false result.
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace), ex);
            }
            return validTag;
        }

        /// <summary>
        /// Splite tagname. Example tagName.tagName2 => list<string> tagName, tagName2
        /// </summary>
        /// <param name="tagName">tagName</param>
        /// <returns>List<tagAttributes></returns>
        public static List<string> GetAttributesOfTag(string tagName)
        {
            // Splits on every dot. A piece such as "b[1][2]" is split further, so "a.b[1][2]"
            // gives "a", "b[1]" and "[2]", and "c[1][2][3]" gives "c[1]", "[2]" and "[3]".
            List<string> tagAttributes = tagName.Split(".".ToCharArray()[0]).ToList();
            List<string> removeExtraEmptyStrings = new List<string>();

            //Remove Empty strings that may exist while splitting tags Example utn[0].value[0].[4] => "utn[0]", "value[0]", "", "[4]"
            //There should be no empty strings
            for (int i = 0; i < tagAttributes.Count; i++)
            {
                string tagAttribute = tagAttributes[i];
                // Only pieces holding "][" are re-split. The brackets removed by the split are
                // restored per position: a closing one on the first segment, an opening one on the
                // last, and both on middle segments.
                if (tagAttribute.Contains("]["))
                {
                    string[] emptyStringSplit = tagAttribute.Split(new string[] { "][" }, StringSplitOptions.RemoveEmptyEntries);
                    for (int j = 0; j < emptyStringSplit.Length; j++)
                    {
                        if (j == 0)
                        {
                            removeExtraEmptyStrings.Add(emptyStringSplit[j] + "]");
                        }
                        else if (j == emptyStringSplit.Length - 1)
                        {
                            removeExtraEmptyStrings.Add("[" + emptyStringSplit[j]);
                        }
                        else
                        {
                            removeExtraEmptyStrings.Add("[" + emptyStringSplit[j] + "]");
                        }
                    }
                }
                else
                {
                    // Pieces without "][" are copied unchanged, including an empty piece produced
                    // by adjacent dots.
                    removeExtraEmptyStrings.Add(tagAttribute);
                }
            }

            return removeExtraEmptyStrings;
        }

        /// <summary>
        /// Validate ABMicro800ControllerTag By Scope (Tag:Local:3, Program:prgMainProgram:SCL, Controller)
        /// </summary>
        /// <param name="abTagInformation">ABTagInformation</param>
        /// <param name="scope">scape</param>
        /// <param name="tagAttributes">tag Attributes. example tagName.tagName2 => tagName, tagName2</param>
        /// <param name="validTag">valid tag</param>
        /// <param name="incrementID"></param>
        /// <returns>true if found. otherwise false</returns>
        public static bool ValidateABMicro800ControllerTagByScope(ABTagInformation abTagInformation, string scope,
                                                             List<string> tagAttributes, 
                                                             StringBuilder validTag,
                                                             string deviceTypeFilter, 
                                                             out UserTagName tagName, 
                                                             bool incrementID = true)
        {
            // Finds the tag for the split attributes in the scope's tag list and appends its
            // normalized name to validTag. On a match it may also assign the tag an ID. tagName
            // receives the matched node; for a bit reference that is the containing word tag, not
            // the bit child.
            bool isValid = false;
            tagName = null;

            // The helper is created per call and disposed on both the success and the exception
            // path.
            ABTagMicro800CommonHelper abTagCommonHelper = new ABTagMicro800CommonHelper(abTagInformation);
            try
            {
                UserTagName userTagName = null;
                int bitNumber = 0;
                // Indexing ProgramDict throws when the scope is absent, and an empty attribute
                // list makes the index below -1 and throws. Both cases end in the catch and return
                // false.
                List<UserTagName> userTagNameList =abTagInformation.ProgramDict[scope].TagNameList;
                // A last part that parses as an integer, as in "w.5", is treated as a bit number
                // and handled by the bit path.
                if (int.TryParse(tagAttributes[tagAttributes.Count - 1], out bitNumber))
                {
                    isValid = ValidateABMicro800ControllerTagWithBit(abTagCommonHelper, userTagNameList, scope, tagAttributes, 
                       validTag, deviceTypeFilter, bitNumber, out userTagName);
                }
                else
                {
                    if (string.Equals(deviceTypeFilter, "ALL"))
                    {
                        // Non-bit references start the recursive walk at attribute index 0. The
                        // filter is applied only when the last attribute is reached.
                        isValid = ValidateABMicro800ControllerTagForFilter(abTagCommonHelper, scope, userTagNameList, tagAttributes, ref userTagName, 0, deviceTypeFilter);
                    }
                    else if (CheckDeviceSettingIsSupported(TagDeviceSettingType.FP, deviceTypeFilter, false, false))
                    {
                        isValid = ValidateABMicro800ControllerTagForFilter(abTagCommonHelper, scope, userTagNameList, tagAttributes, ref userTagName, 0, deviceTypeFilter);
                    }
                    else
                    { 
                        isValid = ValidateABMicro800ControllerTagForFilter(abTagCommonHelper, scope, userTagNameList, tagAttributes, ref userTagName, 0, deviceTypeFilter);
                    }


                    if (isValid)
                    {
                        // The walk prefixes each later part with its parent's name, so the matched
                        // node's TagName already holds the full path, such as "tag.member[2]".
                        validTag.Append(userTagName.TagName);
                    }
                }

                // Only a matched tag whose ID is still -1 receives one, so validating the same tag
                // again uses no further ID. Passing incrementID false validates without taking an
                // ID.
                if (incrementID &&
                    isValid &&
                    userTagName.ID == -1)
                {
                    IncrementTagID(userTagName, abTagInformation, scope);
                }
                tagName = userTagName;
                abTagCommonHelper.Dispose();
            }
            catch (Exception ex)
            {
                if (abTagCommonHelper != null)
                {
                    abTagCommonHelper.Dispose();
                }
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace), ex);
            }

            return isValid;
        }

        private static bool ValidateABMicro800ControllerTagWithBit(ABTagMicro800CommonHelper abTagCommonHelper,
                                                                   List<UserTagName> userTagNameList,
                                                                   string scope,
                                                                List<string> tagAttributes,
                                                                StringBuilder validTag,
                                                                string deviceTypeFilter,
                                                                int bitNumber,
                                                                out UserTagName userTagName)
        {
            bool isValid = false;
            userTagName = null;
            // The bit path needs a filter that accepts Bit: BIT_R, BIT_R_RW, BIT_RW, ALL or
            // BIT_WORD_RW. WORD filters end here with false.
            if (CheckDeviceSettingIsSupported(TagDeviceSettingType.Bit, deviceTypeFilter, false, false))
            {
                // Removes the bit number from the caller's list, so tagAttributes no longer holds
                // it after this call.
                tagAttributes.RemoveAt(tagAttributes.Count - 1);
                // The word holding the bit is looked up with a WORD filter. WORD_R_RW, used for
                // ALL, BIT_R and BIT_R_RW, also accepts read-only words; WORD_RW, used for BIT_RW
                // and BIT_WORD_RW, rejects them.
                string tagFilter = "WORD_RW";
                if (deviceTypeFilter.Equals("ALL") ||
                    deviceTypeFilter.Equals("BIT_R") ||
                    deviceTypeFilter.Equals("BIT_R_RW"))
                {
                    tagFilter = "WORD_R_RW";
                }
                isValid = ValidateABMicro800ControllerTagForFilter(abTagCommonHelper, scope, userTagNameList, tagAttributes, ref userTagName, 0, tagFilter);

                if (isValid && userTagName != null)
                {
                    // The word must have an integer type wide enough for the bit. For example, an
                    // INT tag with bit 16 fails because 16 > 15.
                    isValid = ValidateBitNumber(bitNumber, userTagName);
                }
            }
            else
            {
                isValid = false;
            }

            if (isValid)
            {
                // The address gets "name.bit", for example "w.5".
                validTag.Append(userTagName.TagName);
                validTag.Append(".");
                validTag.Append(bitNumber.ToString());
                string bitTag = userTagName.TagName + "." + bitNumber.ToString();
                // The BOOL child "w.5" is created only once per word, and takes the word's
                // read-only flag and a level one deeper than the word.
                if (userTagName.ChildTagNameList == null)
                {
                    userTagName.ChildTagNameList = new List<UserTagName>();
                }
                if (userTagName.ChildTagNameList != null &&
                    !userTagName.ChildTagNameList.Any(utn => string.Equals(utn.TagName, bitTag)))
                {
                    UserTagName bitUserTagName = new UserTagName(userTagName, bitTag, "BOOL", false, null, userTagName.IsReadOnly, false, true);
                    bitUserTagName.Level = userTagName.Level + 1;
                    userTagName.ChildTagNameList.Add(bitUserTagName);
                    // The children are re-sorted by TagName in string order, so "w.10" comes
                    // before "w.2".
                    userTagName.ChildTagNameList = userTagName.ChildTagNameList.OrderBy(u => u.TagName).ToList();
                } 
            }
            return isValid;
        }

        /// <summary>
        /// Increment TagName ID
        /// </summary>
        /// <param name="utn">UserTagName</param>
        /// <param name="abTagInformation">ABTagInformation</param>
        /// <param name="scope">Gloabl or local scope. example for program scope: prgMain:Program:ST</param>
        public static void IncrementTagID(UserTagName utn, ABTagInformation abTagInformation, string scope, bool setScope = true)
        {
            // Takes the first key of UnUsedTagIDDict in the dictionary's enumeration order, which
            // is not necessarily the smallest, and removes it from the pool.
            if (abTagInformation.UnUsedTagIDDict != null &&
                abTagInformation.UnUsedTagIDDict.Count > 0)
            {
                utn.ID = abTagInformation.UnUsedTagIDDict.ElementAt(0).Key;
                abTagInformation.UnUsedTagIDDict.Remove(utn.ID);
            }
            else
            {
                // With an empty or missing pool the ID comes from NextTagNameID; this method does
                // not change that value.
                utn.ID = abTagInformation.NextTagNameID;
            }
            // ResetOutOfRangeTag passes setScope false so that only the ID changes and the tag
            // keeps its scope.
            if (setScope)
                utn.Scope = scope;

            if (abTagInformation.UsedTagIDDict == null)
            {
                abTagInformation.UsedTagIDDict = new Dictionary<int, UserTagName>();
            }

            // UsedTagIDDict maps each ID to its tag; an existing entry for the same ID is replaced
            // by this tag.
            if (abTagInformation.UsedTagIDDict.ContainsKey(utn.ID))
            {
                abTagInformation.UsedTagIDDict[utn.ID] = utn;
            }
            else
            {
                abTagInformation.UsedTagIDDict.Add(utn.ID, utn);
            }
        }

        /// <summary>
        /// id为-1时代表静态变量不需要添加至unused中。
        /// 此方法是为了添加unused整理的
        /// </summary>
        /// <param name="id"></param>
        public static void AddUnUsedID(ABTagInformation abTagInformation, int id)
        {
            // IDs of -1 and IDs above 65535 are never put into the pool, so every pooled ID fits
            // in a ushort. An ID already pooled is not added twice.
            if (id != -1 && id <= ushort.MaxValue)
            {
                if (abTagInformation.UnUsedTagIDDict == null)
                {
                    abTagInformation.UnUsedTagIDDict = new Dictionary<int, int>();
                }

                if (!abTagInformation.UnUsedTagIDDict.ContainsKey(id))
                {
                    abTagInformation.UnUsedTagIDDict.Add(id, id);
                }
            }

            // Whether or not it was pooled, the ID is removed from UsedTagIDDict.
            if (abTagInformation.UsedTagIDDict != null && abTagInformation.UsedTagIDDict.ContainsKey(id))
            {
                abTagInformation.UsedTagIDDict.Remove(id);
            }
        }

        /// <summary>
        /// 重新获取ID大于65536的地址
        /// </summary>
        /// <param name="abTagInformation"></param>
        public static void ResetOutOfRangeTag(ABTagInformation abTagInformation, UserTagName utn)
        {
            // Acts only for an ID above 65535 and only while the pool holds an ID to reuse;
            // otherwise the tag keeps its ID.
            if (utn.ID > ushort.MaxValue && 
                abTagInformation.UnUsedTagIDDict!=null && 
                abTagInformation.UnUsedTagIDDict.Count > 0)
            {
                int temp = utn.ID;
                // With a non-empty pool, IncrementTagID always takes a pooled ID. For example, ID
                // 70000 with pool {12} becomes 12, and Used[12] is set to this tag.
                IncrementTagID(utn, abTagInformation,string.Empty,false);
                // IncrementTagID has just created UsedTagIDDict if it was missing, so it is not
                // null here. The old out-of-range ID is dropped from it.
                if (abTagInformation.UsedTagIDDict.ContainsKey(temp))
                {
                    abTagInformation.UsedTagIDDict.Remove(temp);
                }
            }
        }

        /// <summary>
        /// ValidateBitNumber
        /// </summary>
        /// <param name="value">bit number. length is 16 for UINT,WORD,INT, 32 for DINT, DATE, TIME, UDINT, DWORD, 8 for BYTE, SINT, USINT</param>
        /// <returns></returns>
        private static bool ValidateBitNumber(int value, UserTagName utn)
        {
            // Checks 0 <= value <= width-1 for the tag's data type, where the width is 16, 32 or 8
            // bits.
            bool isValid = false;
            switch (utn.DataType)
            {
                case "INT":
                    isValid = value <= 15 && !(value < 0);
                    break;
                case "UINT":
                case "WORD":
                    isValid = value <= 15 && !(value < 0);
                    break;
                case "DINT":
                    isValid = value <= 31 && !(value < 0);
                    break;
                case "DATE":
                case "TIME":
                case "UDINT":
                case "DWORD":
                    isValid = value <= 31 && !(value < 0);
                    break;
                case "SINT":
                    isValid = value <= 7 && !(value < 0);
                    break;
                case "BYTE":
                case "USINT":
                    isValid = value <= 7 && !(value < 0);
                    break;
                // Any unlisted type, such as BOOL, REAL, STRING or a type with a dimension suffix,
                // rejects every bit number.
                default:
                    break;
            }

            return isValid;
        }

        /// <summary>
        /// ValidateABMicro800ControllerTagForFilter
        /// </summary>
        /// <param name="scope">global or program scope</param>
        /// <param name="tagNameList">userTagNameList</param>
        /// <param name="validTag">validTag</param>
        /// <param name="validateIndex">currentIndex of tagAttributes. example TagName.tagName2</param>
        /// <returns></returns>
        private static bool ValidateABMicro800ControllerTagForFilter(ABTagMicro800CommonHelper abTagCommonHelper, string scope,
                                                                List<UserTagName> tagNameList,
                                                                List<string> tagAttributes,
                                                                ref UserTagName validTag,
                                                                int validateIndex, 
                                                                string deviceTypeFilter)
        {
            // Recursive core of the walk. It matches tagAttributes[validateIndex] against
            // tagNameList and then goes deeper through SubTags or WithDimension. On success,
            // validTag holds the deepest matched node.
            bool isValid = false;
            string dimension = string.Empty;
            // An index past the list returns false.
            if (tagAttributes.Count <= validateIndex)
                return isValid;

            string attribute = tagAttributes[validateIndex];
            // A trailing bracket part is split off as the dimension only when it comes after the
            // last dot. For example, "tag.member[2]" gives attribute "tag.member" and dimension
            // "[2]".
            if (attribute.Contains("[") &&  attribute.LastIndexOf(".")< attribute.LastIndexOf("["))
            {
                int index = attribute.LastIndexOf("[");
                dimension = attribute.Substring(index);
                attribute = attribute.Substring(0, index);
            }

            // A dimension, if present, must first pass the helper's syntax check.
            if (string.IsNullOrEmpty(dimension) || ABTagMicro800CommonHelper.ValidateDimensions(dimension))
            {
                // A name passes when the helper accepts it (its second argument tells whether this
                // is past the first part), or when it starts with "__", or when it ends with a
                // dot. The dot case covers a split-off index: "arr[2]" plus the next part "[3]" is
                // prefixed to "arr[2].[3]", which splits into "arr[2]." and "[3]".
                if (ABTagMicro800CommonHelper.ValidateTagOrDataTypeName(attribute, validateIndex != 0, false, false) 
                    || attribute.StartsWith("__") 
                    || attribute.EndsWith(".")
                    )
                {
                    string compareKey = attribute;
                    // The trailing dot is dropped for comparison, so "arr[2]." is matched as
                    // "arr[2]".
                    if (compareKey.EndsWith("."))
                    {
                        compareKey = compareKey.Substring(0, attribute.Length - 1);
                    }
                    // When the list's first entry has a multi-index name and a non-atomic base
                    // type, the dimension is folded into compareKey. The element is then matched
                    // by its full name, and the dimension branch below is skipped.
                    if (tagNameList.Count > 0 && tagNameList[0].TagName.Contains("]["))
                    {
                        string tagDataType = tagNameList[0].DataType;
                        string tagCommandsDataType = (tagDataType).Contains("[") ? tagDataType.Substring(0, tagDataType.IndexOf("[")) : tagDataType;
                        if (!ABMicro800DefaultMemberInfo.Instance.AtomicTypeDictionary.ContainsKey(tagCommandsDataType))
                        {
                            compareKey += dimension;
                            dimension = string.Empty;
                        }
                    }

                    foreach (var tagName in tagNameList)
                    {
                        string actualDataType = tagName.DataType;
                        // User-defined array types are resolved to the data type of their first
                        // dictionary entry. That type is only used for the bounds check.
                        if(abTagCommonHelper.UserArrayDataTypeDict.ContainsKey(actualDataType))
                        {
                            actualDataType = abTagCommonHelper.UserArrayDataTypeDict[tagName.DataType][0].DataType;
                        }
                        // Names are compared without regard to case. The loop ends at the first
                        // name that matches, whether or not validation then succeeds.
                        if (string.Equals(tagName.TagName.ToUpperInvariant(), compareKey.ToUpperInvariant()))
                        {
                            // ValidateABDimension also rewrites the dimension in normalized form.
                            // A dimension that is out of range enters neither branch, so isValid
                            // stays false.
                            if (!string.IsNullOrEmpty(dimension) && ValidateABDimension(actualDataType, ref dimension))
                            {
                                isValid = ValidateABMicro800ControllerTagWithDimension(abTagCommonHelper, scope,  tagName, dimension, tagAttributes,
                                    ref validTag, validateIndex, deviceTypeFilter);
                                
                            }
                            else if (string.IsNullOrEmpty(dimension))
                            {
                                validTag = tagName;
                                isValid = ValidateABMicro800ControllerSubTags(abTagCommonHelper, scope, tagAttributes, ref validTag, validateIndex, deviceTypeFilter);
                            }
                            // A failed match ends the search; later entries with the same name are
                            // not tried.
                            if (!isValid)
                                break;

                            // Records the match in TCEManager. When the parent is an array, its
                            // array type is stored; otherwise the leaf's own type. The stored tag
                            // is a new copy built from the parent. Because validTag is passed by
                            // ref, each enclosing level repeats this block on the same deepest
                            // node.
                            if (validTag.ParentTag != null)
                            {
                                if (!validTag.ParentTag.DataType.Contains("["))
                                {
                                    TCEManager.Instance.CurrentDataTypeOfDevice = validTag.DataType;
                                }
                                else
                                { 
                                    TCEManager.Instance.CurrentDataTypeOfDevice = validTag.ParentTag.DataType;
                                }
                                TCEManager.Instance.CurrentValidTagNameOfDevice = new UserTagName(validTag.ParentTag, validTag.TagName,
                                                                                                validTag.DataType, false, null,
                                                                                                validTag.ParentTag.IsReadOnly, false, true);
                                TCEManager.Instance.CurrentValidTagNameOfDevice.Level = validTag.ParentTag.Level + 1;
                            }
                            else
                            {
                                // A top-level tag is recorded as a copy made through the
                                // UserTagName copy constructor.
                                TCEManager.Instance.CurrentDataTypeOfDevice = validTag.DataType;
                                TCEManager.Instance.CurrentValidTagNameOfDevice = new UserTagName(validTag);
                            }
                            TCEManager.Instance.CurrentValidTagNameOfDevice.Scope = validTag.Scope;
                            break;
                        }
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// ValidateABMicro800ControllerSubTags
        /// </summary>
        /// <param name="scope">global or program scope</param>
        /// <param name="tagAttributes">tagAttributes</param>
        /// <param name="validTag">validTag</param>
        /// <param name="validateIndex">index of tagAttributes</param>
        /// <returns></returns>
        private static bool ValidateABMicro800ControllerSubTags(ABTagMicro800CommonHelper abTagCommonHelper, string scope, 
                                                                List<string> tagAttributes, ref UserTagName validTag,
                                                                int validateIndex, string deviceTypeFilter)
        {
            // At the last attribute, only the leaf's type is checked against the filter.
            // ignoreBitForWord is true, so integer tags do not satisfy BIT filters here; only BOOL
            // does.
            bool isValid = false;
            if (validateIndex == tagAttributes.Count - 1)
            {
                bool isSupported = CheckDataTypeIsSupported(validTag.DataType, deviceTypeFilter, validTag.IsReadOnly, true);
                if (isSupported)
                {
                    isValid = true;
                }
            }
            else
            {
                // Children are built on demand before they are searched. A tag with no children
                // fails any deeper reference.
                ExpandAllSubTagNames(validTag, abTagCommonHelper, scope);
                if (validTag.ChildTagNameList != null && validTag.ChildTagNameList.Count > 0)
                {
                    // The next part gets the parent's full name as a prefix, so "member" under
                    // "tag" is searched for as "tag.member". This matches how child names are
                    // stored.
                    tagAttributes[validateIndex + 1] = validTag.TagName + "." + tagAttributes[validateIndex + 1];
                    isValid = ValidateABMicro800ControllerTagForFilter(abTagCommonHelper, scope, validTag.ChildTagNameList, tagAttributes,
                        ref validTag, validateIndex + 1, deviceTypeFilter);
                }
            }

            return isValid;
        }

        /// <summary>
        /// ValidateABMicro800ControllerTagWithDimension
        /// </summary>
        /// <param name="scope">global or program scope</param>
        /// <param name="utn">UserTagName</param>
        /// <param name="dimensionStr">dimension string example: [0],[0,1][2,3][0]</param>
        /// <param name="tagAttributes">tagAttributes</param>
        /// <param name="validTag">validTag</param>
        /// <param name="validateIndex">index of tagAttributes</param>
        /// <returns></returns>
        private static bool ValidateABMicro800ControllerTagWithDimension(ABTagMicro800CommonHelper abTagCommonHelper, string scope, UserTagName utn, string dimensionStr, List<string> tagAttributes, ref UserTagName validTag, int validateIndex, string deviceTypeFilter)
        {
            bool isValid = false;
            // finalTag is the element name, for example "arr" plus "[2]" gives "arr[2]".
            // atomicTypeName below strips the bounds, so "INT[0..9]" gives "INT".
            string finalTag = utn.TagName + dimensionStr;
            string actualDataType = utn.DataType;
            if (abTagCommonHelper.UserArrayDataTypeDict.ContainsKey(utn.DataType))
            {
                actualDataType = abTagCommonHelper.UserArrayDataTypeDict[utn.DataType][0].DataType;
            }

            //try to expand first level tag
            string atomicTypeName = actualDataType.Contains("[") ? actualDataType.Substring(0, actualDataType.IndexOf("[")) : actualDataType;

            //Check if the datatype is an array of structures,
            // in that case expand to show child tag in TOV
            if (abTagCommonHelper.UserArrayDataTypeDict.ContainsKey(utn.DataType) )
            {
                //if the structure values are not already expanded
                if (ABMicro800DefaultMemberInfo.Instance.AtomicTypeDictionary.ContainsKey(atomicTypeName) || atomicTypeName.StartsWith("STRING("))
                {
                    // For a user-defined array type whose element is atomic or STRING(...), an
                    // intermediate node is made with the same name and the resolved type. The
                    // method then recurses on that node and returns its result.
                    UserTagName subTag = new UserTagName(utn, utn.TagName, actualDataType, false, null, utn.IsReadOnly, false, true);
                    subTag.Level = utn.Level + 1;
                    abTagCommonHelper.SetNeedExpand(subTag, subTag.DataType, true, scope);

                    validTag = subTag;

                    isValid = ValidateABMicro800ControllerTagWithDimension(abTagCommonHelper, scope, subTag, dimensionStr, tagAttributes, ref validTag, validateIndex, deviceTypeFilter);

                    if (isValid)
                    {
                        if (utn.ChildTagNameList == null)
                        {
                            utn.ChildTagNameList = new List<UserTagName>();
                        }
                        // The intermediate node is attached to utn only after a successful match,
                        // and only if no child with that name already exists.
                        int index = utn.ChildTagNameList.FindIndex(child => child.TagName.Equals(subTag.TagName));
                        if (index < 0)
                        {
                            utn.ChildTagNameList.Add(subTag);
                        }
                    }
                    return isValid;
                }
            }

            // An element node created earlier is reused, so repeated lookups of "arr[2]" share one
            // child.
            if (utn.ChildTagNameList != null && utn.ChildTagNameList.Any(tag => string.Equals(tag.TagName, finalTag)))
            {
                validTag = utn.ChildTagNameList.FirstOrDefault(tag => string.Equals(tag.TagName, finalTag));
                isValid = ValidateABMicro800ControllerSubTags(abTagCommonHelper, scope, tagAttributes, ref validTag, validateIndex, deviceTypeFilter);
            }
            else
            {
                // Otherwise a new element node is made with the element's atomic type. It is added
                // to utn only if the rest of the path validates, so a failed lookup leaves the
                // tree unchanged.
                UserTagName userTagName = new UserTagName(utn, finalTag, atomicTypeName, false, null, utn.IsReadOnly, false, true);
                userTagName.Level = utn.Level + 1;
                abTagCommonHelper.SetNeedExpand(userTagName, userTagName.DataType, false, scope);
                validTag = userTagName;
                isValid = ValidateABMicro800ControllerSubTags(abTagCommonHelper, scope, tagAttributes, ref validTag, validateIndex, deviceTypeFilter);
                if (isValid)
                {


                    if (utn.ChildTagNameList == null)
                    {
                        utn.ChildTagNameList = new List<UserTagName>();

                    }
                 

                    utn.ChildTagNameList.Add(userTagName);
                }
            }

            return isValid;
        }

        /// <summary>
        /// ExpandAllSubTagNames. 
        /// </summary>
        /// <param name="utn">UserTagName</param>
        /// <param name="abTagCommonHelper">ABTagMicro800CommonHelper</param>
        /// <param name="scope">global or program scope</param>
        private static void ExpandAllSubTagNames(UserTagName utn, ABTagMicro800CommonHelper abTagCommonHelper, string scope)
        {
            // Runs at most once per node: nodes that do not need expansion, or are already
            // expanded, are skipped.
            if (!utn.IsNeedExpand || utn.IsAllExpanded) return;

            Dictionary<string, UserTagName> childTagNames = new Dictionary<string, UserTagName>();
            UserTagName rootUtn = GetRootUTN(utn);
            //Example utn.ChildTagNameList: value[0], value[1], value[2], add value[3], value[4] for value[x](global tag)
            if (utn.ChildTagNameList != null && utn.ChildTagNameList.Count > 0)
            {
                // The existing children are passed to GetSubTagNames keyed by TagName. Two
                // children with the same TagName make ToDictionary throw, which ends in the scope
                // walk's catch.
                childTagNames = utn.ChildTagNameList.ToDictionary(subUTN => subUTN.TagName);
            }

            // The child list is replaced by what GetSubTagNames returns for the root tag, this
            // node and its data type.
            utn.ChildTagNameList = abTagCommonHelper.GetSubTagNames(rootUtn, utn, utn.DataType, scope, childTagNames);
            utn.IsAllExpanded = true;

            
        }
        /// <summary>
        /// GetRootUTN from currentUTN
        /// </summary>
        /// <param name="utn">currentUTN</param>
        /// <returns>UserTagName</returns>
        public static UserTagName GetRootUTN(UserTagName utn)
        {
            // Follows ParentTag links up to the node that has no parent.
            while (utn.ParentTag != null)
            {
                utn = utn.ParentTag;
            }

            return utn;
        }

        /// <summary>
        /// ValidateABDimension
        /// </summary>
        /// <param name="dataType">datatype</param>
        /// <param name="dimensionStr">dimension string</param>
        /// <returns></returns>
        private static bool ValidateABDimension(string dataType, ref string dimensionStr)
        {
            bool isValid = false;
            try
            {
                // A data type without "[" returns false. Only the first bracket pair of each
                // string is read.
                if (dataType.Contains("["))
                {
                    int index = dataType.IndexOf("[");
                    int lastIndex = dataType.IndexOf("]");
                    // Each declared bound is "low..high". For example, with "INT[0..9,1..3]" and
                    // "[4,2]", the parts are {"0..9","1..3"} and {"4","2"}.
                    string[] dimensions1 = dataType.Substring(index + 1, lastIndex - 1 - index).Split(',');//1 包含两个以,相隔的值 1..3

                    index = dimensionStr.IndexOf("[");
                    lastIndex = dimensionStr.IndexOf("]");
                    string[] dimensions2 = dimensionStr.Substring(index + 1, lastIndex - 1 - index).Split(',');//[0,1] 包含两个以,相隔的值 0,1

                    // The index count must equal the declared dimension count, so "[4]" against a
                    // 2-D type returns false.
                    if (dimensions1.Length == dimensions2.Length)
                    {
                        StringBuilder newDimensionStr = new StringBuilder();
                        newDimensionStr.Append("[");
                        for (int i = 0; i < dimensions1.Length; i++)
                        {
                            string[] dimension = dimensions1[i].Split(new string[] { ".." }, StringSplitOptions.RemoveEmptyEntries);
                            int upBound = Convert.ToInt32(dimension[1]);
                            int lowBound = Convert.ToInt32(dimension[0]);

                            // Convert.ToInt32 allows surrounding spaces, so "[ 4 , 2 ]" is
                            // accepted and rewritten as "[4,2]". A non-numeric index throws
                            // FormatException, which is logged, and the method returns false.
                            int value = Convert.ToInt32(dimensions2[i]);
                            if (value <= upBound && value >= lowBound)
                            {
                                isValid = true;
                                newDimensionStr.Append(value.ToString());
                                if (i != dimensions1.Length - 1)
                                {
                                    newDimensionStr.Append(",");
                                }
                            }
                            else
                            {
                                isValid = false;
                                break;
                            }
                        }

                        // dimensionStr is overwritten only when every index lies within its
                        // bounds.
                        newDimensionStr.Append("]");

                        if (isValid)
                        {
                            dimensionStr = newDimensionStr.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Parse errors are logged and the method returns false.
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace), ex);
            }

            return isValid;
        }

        /// <summary>
        /// Remove Program Prefix And Get Normal Tag
        /// </summary>
        /// <param name="deviceDict">Dictionary<string, List<DeviceInfo>></param>
        /// <returns></returns>
        public static Dictionary<string, int> RemoveProgramPrefixAndGetNormalTag(Dictionary<string, List<DeviceInfo>> deviceDict)
        {
            // Returns, for each key, the total count of cross-reference entries across its
            // DeviceInfo list. For example, lists holding 2 and 3 entries give 5.
            Dictionary<string, int> normalCount = new Dictionary<string, int>();
            foreach (KeyValuePair<string, List<DeviceInfo>> entry in deviceDict)
            {
                string key = entry.Key;
                if (!normalCount.ContainsKey(key))
                {
                    normalCount.Add(key, entry.Value.Sum(deviceInfo => deviceInfo.lstCrossReferenceData.Count));
                }
            }

            return normalCount;
        }

        /// <summary>
        /// SetSubUserTagNamesUsedCount
        /// </summary>
        /// <param name="utn">UserTagName</param>
        public static void SetSubUserTagNamesUsedCount(UserTagName utn)
        {
            // Works bottom-up: each child's own count is set first, so a parent counts a direct
            // child that is used itself or has any used descendant.
            int count = 0;
            if (utn.ChildTagNameList != null &&
                utn.ChildTagNameList.Count > 0)
            {
                foreach (UserTagName subUserTagName in utn.ChildTagNameList)
                {
                    SetSubUserTagNamesUsedCount(subUserTagName);
                    // For example, a parent with children A (Used 0, one used grandchild) and B
                    // (nothing used) gets UsedSubTagCount 1.
                    if (subUserTagName.Used > 0 || subUserTagName.UsedSubTagCount > 0)
                    {
                        count++;
                    }
                }
            }

            utn.UsedSubTagCount = count;
        }

        /// <summary>
        /// GetUsedMaxID
        /// </summary>
        /// <param name="abTagInformation">ABTagInformation</param>
        /// <param name="maxID">maxID</param>
        public static void GetUsedMaxID(ABTagInformation abTagInformation, ref int maxID)
        {
            // maxID is 0 when no IDs are in use.
            maxID = 0;
            if (abTagInformation.UsedTagIDDict != null &&
                abTagInformation.UsedTagIDDict.Count > 0)
            {
                maxID = abTagInformation.UsedTagIDDict.Max(item => item.Key);
            }
        }

        /// <summary>
        /// Rename TagName (Not Allow to Rename Global Tag, USE GetTagNameWithoutOperand)
        /// </summary>
        /// <param name="utn">UserTagName</param>
        /// <param name="newTagName">newTagName</param>
        public static void RenameTagName(UserTagName utn, string newTagName)
        {
            // Every descendant's name starts with the old name, so renaming replaces that prefix.
            // For example, "tag" to "motor" turns "tag.x" into "motor.x".
            string oldTagName = utn.TagName;
            if (!string.Equals(oldTagName, newTagName))
            {
                utn.TagName = newTagName;
                // The old name's length is passed unchanged to every level, so "tag.x.y" becomes
                // "motor.x.y" as well.
                RenameSubTagNames(utn.ChildTagNameList, oldTagName.Length, newTagName);
            }
        }

        /// <summary>
        /// Rename SubTagNames (TagName=subtagname+address)
        /// </summary>
        /// <param name="subUserTagNameList">List<UserTagName></param>
        /// <param name="oldTagNameLength">old tagname length</param>
        /// <param name="newTagName">newTagName</param>
        public static void RenameSubTagNames(List<UserTagName> subUserTagNameList, int oldTagNameLength, string newTagName)
        {
            if (subUserTagNameList != null &&
                subUserTagNameList.Count > 0)
            {
                foreach (UserTagName subUserTagName in subUserTagNameList)
                {
                    // Assumes each child name begins with the old parent name; the first
                    // oldTagNameLength characters are replaced regardless of their content.
                    subUserTagName.TagName = newTagName + subUserTagName.TagName.Substring(oldTagNameLength);

                    RenameSubTagNames(subUserTagName.ChildTagNameList, oldTagNameLength, newTagName);
                }
            }
        }

        /// <summary>
        /// sortSubTags includes multiple dimensions
        /// </summary>
        /// <param name="parentTag">parent UserTagName</param>
        public static void SortSubTags(UserTagName parentTag)
        {
            try
            {
                bool sortFlag = false;
                // Only array parents that no longer need expansion are sorted. A null
                // ChildTagNameList throws and is logged.
                if (!parentTag.IsNeedExpand &&
                    parentTag.DataType.Contains("["))
                {
                    Dictionary<UserTagName, long> seedDict = new Dictionary<UserTagName, long>();

                    // Compares adjacent pairs by seed and stops at the first descending pair. An
                    // already ordered list is left as it is.
                    for (int i = 0; i < parentTag.ChildTagNameList.Count; i++)
                    {
                        if (i < parentTag.ChildTagNameList.Count - 1)
                        {
                            if (!seedDict.ContainsKey(parentTag.ChildTagNameList[i]))
                            {
                                seedDict.Add(parentTag.ChildTagNameList[i], GetSortSeed(parentTag.ChildTagNameList[i]));
                            }

                            if (!seedDict.ContainsKey(parentTag.ChildTagNameList[i + 1]))
                            {
                                seedDict.Add(parentTag.ChildTagNameList[i + 1], GetSortSeed(parentTag.ChildTagNameList[i + 1]));
                            }

                            if (seedDict[parentTag.ChildTagNameList[i]] > seedDict[parentTag.ChildTagNameList[i + 1]])
                            {
                                sortFlag = true;
                                break;
                            }
                        }
                    }

                    if (sortFlag)
                    {
                        // Sorts the whole list by seed, reusing cached seeds and computing the
                        // rest on demand.
                        parentTag.ChildTagNameList = parentTag.ChildTagNameList.OrderBy(subUTN =>
                        {
                            long seed = 0;
                            if (seedDict.ContainsKey(subUTN))
                            {
                                seed = seedDict[subUTN];
                            }
                            else
                            {
                                seed = GetSortSeed(subUTN);
                            }
                            return seed;
                        }).ToList();
                    }
                    seedDict.Clear();
                }
            }
            catch (Exception exception)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(exception.Message, exception.StackTrace));
            }
        }

        /// <summary>
        /// GetSortSeed
        /// </summary>
        /// <param name="utn">UserTagName</param>
        /// <returns>long format dimension seed</returns>
        private static long GetSortSeed(UserTagName utn)
        {
            long seed = 0;
            int[] dimensions;
            // The seed comes from the text after the last dot, dot included. A name with no dot,
            // or with a dot only at index 0, uses the whole name.
            string dimension = utn.TagName;
            int k = utn.TagName.LastIndexOf(".");
            if (k > 0)
            {
                dimension = utn.TagName.Substring(k);
            }
            // The comma count plus one is passed as the dimension count for the helper to parse
            // indices from the text.
            ABTagMicro800CommonHelper.GetDimensionForTagName(
                dimension.Split(',').Length, dimension, out dimensions);

            if (dimensions.Length > 0)
            {
                for (int i = 0; i < dimensions.Length; i++)
                {
                    // Folds the indices in base 65535. For example, [2,3] gives 2*65535+3 =
                    // 131073, so the first index outweighs the later ones.
                    seed = seed * ushort.MaxValue + dimensions[i];
                }
            }
            return seed;
        }

        /// <summary>
        /// Resolves a user-defined array type, through nested user types, down to its base type.
        /// The caller's own bounds are kept in front of the resolved bounds.
        /// </summary>
        public static string GetActualUserDefinedArrayDateType(string dataType, Dictionary<string, List<UserDataType>> userArrayDataTypeDict)
        {
            string actualDataType = dataType;
            string userDefineArrayDateType = actualDataType;
            string expandDateType = string.Empty;
            // "MyArr[0..2]" is split into the name "MyArr" and the suffix "[0..2]".
            if (actualDataType.Contains("["))
            {
                int index = actualDataType.IndexOf("[");
                userDefineArrayDateType = actualDataType.Substring(0, index);
                expandDateType = actualDataType.Substring(index);
            }
            if (userArrayDataTypeDict.ContainsKey(userDefineArrayDateType))
            {
                // With "MyArr" defined as "INT[0..9]", the recursion returns "INT[0..9]". The
                // suffix is then inserted before the first "[", which gives "INT[0..2][0..9]".
                actualDataType = GetActualUserDefinedArrayDateType(userArrayDataTypeDict[userDefineArrayDateType][0].DataType, userArrayDataTypeDict);
                int index = actualDataType.IndexOf("[");
                // If the resolved type has no "[", IndexOf returns -1 and Insert throws
                // ArgumentOutOfRangeException.
                actualDataType = actualDataType.Insert(index, expandDateType);
            }

            return actualDataType;
        }
    }
}
