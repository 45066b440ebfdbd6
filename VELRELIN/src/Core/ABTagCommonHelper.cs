/*
 * Turns an L5K controller text file into tag data and saves it: a first pass collects user data
 * type members, and a second pass collects add-on instruction definitions and per-scope tag lists.
 * The result is written to an XML tag file, which can later be loaded back into an
 * ABTagInformation. One set of dictionaries (user types, add-ons, and the singleton atomic and PDT
 * types) drives validation, row counting, and the expansion of a tag into elements, members or
 * add-on parameters for display. User types must be read before tags, and add-on definitions
 * before the tags that use them, because tag classification looks them up.
 */
using Common;
using Common.Utility;
using Data;
using Data.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using VELRELIN.ICore.Data;

namespace VELRELIN.Core
{
    public class ABTagCommonHelper
    {
        #region Fields

        private ABTagInformation abTagInformation;
        private DocumentManager docManager;
        private Document currentDocument;
        private IWin32Window dummyWindow;
        /// <summary>
        /// Maps a user data type name to its members, each holding a member name and a data type
        /// string such as "DINT[4]". It is filled by ReadUserDefinedDataTypes during import,
        /// rebuilt by LoadUserDataTypesFromTagFile, or taken from an ABTagInformation. Tag
        /// classification, row counting, length checks and the sub-tag readers all look base type
        /// names up here.
        /// </summary>
        private Dictionary<string, List<UserDataType>> userDataTypeDict = new Dictionary<string, List<UserDataType>>();
        /// <summary>
        /// Atomic type names from the shared ABDefaultMemberInfo singleton. An array whose base
        /// type is listed here gets no element sub-tags, and add-on parameters of these types are
        /// listed as children.
        /// </summary>
        private Dictionary<string, UserDataType> atomicTypeDict;
        /// <summary>
        /// Predefined structure types from the same singleton, looked up before user types; each
        /// entry supplies its members through SubDataTypes.
        /// </summary>
        private Dictionary<string, UserDataType> pdtTypeDict;
        /// <summary>
        /// Passed as the fourth ABTagInformation argument, the same slot LoadABTagInfoFromTagFile
        /// fills from the first attribute of the Scopes element.
        /// </summary>
        private string l5kFileName = string.Empty;
        /// <summary>
        /// Add-on instruction definitions, filled by ReadAddOnInstruction during the second import
        /// pass. The list is replaced when a tag file is loaded, and GetSubTagNames copies it from
        /// the active document when it is empty. Type checks match an add-on by exact,
        /// case-sensitive name.
        /// </summary>
        private List<AddOnInformation> addonInformationList;
        /// <summary>
        /// Static, so every instance shares one dialog and one skip checkbox. Ticking skip in any
        /// alias or data type warning silences the rest, and each use of the import constructor
        /// sets the box from its ignoreMessages argument.
        /// </summary>
        private static CustomMessageBox customMsgBox = new CustomMessageBox();
        /// <summary>
        /// Reports the shared checkbox, so after an import a caller can see whether the user chose
        /// to skip further warnings.
        /// </summary>
        public bool IgnoreMessages
        {
            get
            {
                return customMsgBox.chkSkip.Checked;
            }
        }
        /// <summary>
        /// Set when a scope's row count passes 1,000,000 and tags are dropped.
        /// ParseL5kFileAndWriteABTagFile resets it and shows one notice when the import ends.
        /// </summary>
        private bool anyTagIgnored;
        #endregion

        #region Constructor

        /// <summary>
        /// Import constructor: the parsed result goes into doc, the tag file is written under
        /// docManager's working path, and ignoreMessages seeds the shared skip checkbox.
        /// </summary>
        public ABTagCommonHelper(DocumentManager docManager, Document doc, string l5kFileName, bool ignoreMessages) 
        {
            this.docManager = docManager;
            this.currentDocument = doc;
            atomicTypeDict = ABDefaultMemberInfo.Instance.AtomicTypeDictionary;
            pdtTypeDict = ABDefaultMemberInfo.Instance.PDTDictionary;
            addonInformationList = new List<AddOnInformation>();
            this.l5kFileName = l5kFileName;
            customMsgBox.chkSkip.Checked = ignoreMessages;
        }

        /// <summary>
        /// Expansion constructor: takes the loaded information's data type dictionary and add-on
        /// list as they are, so lookups see what was loaded. With null input the type dictionary
        /// stays empty and the add-on list is not set.
        /// </summary>
        public ABTagCommonHelper(ABTagInformation abTagInformation)
        {
            this.abTagInformation = abTagInformation;
            atomicTypeDict = ABDefaultMemberInfo.Instance.AtomicTypeDictionary;
            pdtTypeDict = ABDefaultMemberInfo.Instance.PDTDictionary;
            if(abTagInformation!=null)
            {
                addonInformationList = abTagInformation.AddonInformationList;
                userDataTypeDict = abTagInformation.UserDefinedDataTypeDict;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Runs two full passes over the file. Data types come first because the tag pass decides
        /// expandability and row counts by looking member types up in userDataTypeDict. Add-on
        /// definitions are read in the same pass as tags, so an add-on only affects tags that
        /// appear after it in the file.
        /// </summary>
        public void ParseL5kFileAndWriteABTagFile(string filePath)
        {
            try
            {
                ReadUserDefinedDataTypes(filePath);
                // Cleared after the type pass, because only the tag pass can set it.
                anyTagIgnored = false;
                Dictionary<string, UserProgram> userProgramListDict = ReadUserProgramList(filePath);
                currentDocument.ABTagInformation = new ABTagInformation(userDataTypeDict, userProgramListDict, addonInformationList, this.l5kFileName,null,false);
                // Writes the XML first, then raises the tag-file update for the document.
                SaveToTagFile(docManager.WorkingPath, currentDocument);
                // One summary notice is shown after saving, however many tags were dropped.
                if (anyTagIgnored)
                {
                    MessageBox.Show(GetMultiLanguageText("TCE_IMPORT_TOTAL_ROW_COUNT_OVER_RANGE_0"),
                        GetMultiLanguageText("WNV_ERROR_TITLE_0"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                }
            }
            catch (Exception e)
            {
                // Failures are logged and not rethrown. If reading throws before the new
                // information is built, the document keeps its previous ABTagInformation and no
                // file is written.
                TALVINIA.TCE.ExceptionManager.ErrorLogHandler.ErrorLogHandler.Instance.AddErrorLog(new TALVINIA.TCE.ExceptionManager.ErrorLogHandler.ErrorLog(e.Message, e.StackTrace), null);
            }
        }

        public void SaveToTagFile(string workingPath, Document doc)
        {
            // The tag file sits in the working directory under the name given by the program file.
            string fileName = workingPath + Path.DirectorySeparatorChar + doc.PrgFile.TagFileName;
            SaveToTagFile(fileName, doc.ABTagInformation);
            TCEManager.Instance.Instance_ABTagFileUpdated(doc, new EventArgs());
        }

        #endregion

        #region LoadABTagInfoFromTagFile
        /// <summary>
        /// Expects TagInfo/Scopes with a DataTypes child, AddOnInformation children and Scope
        /// children, as SaveToTagFile writes them. Returns null when Scopes is missing or anything
        /// throws; the error is logged. Data types and add-ons are loaded before scopes because
        /// each top tag's row count and expandability are computed from them.
        /// </summary>
        public ABTagInformation LoadABTagInfoFromTagFile(string filePath)
        {
            ABTagInformation abTagInformation = null;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(filePath);
                // An absolute path, so the document root must be TagInfo.
                XmlNode rootNode = doc.DocumentElement.SelectSingleNode("/TagInfo/Scopes");
                if (rootNode != null)
                {
                    XmlNode dataTypesNode = rootNode.SelectSingleNode("DataTypes");
                    LoadUserDataTypesFromTagFile(dataTypesNode);

                    // Replaces the field so that later row counts and expansion checks use the
                    // loaded add-ons.
                    addonInformationList = LoadAddOnInformationFromTagFile(rootNode);

                    Dictionary<string, UserProgram> userProgramListDict = new Dictionary<string, UserProgram>();
                    LoadUserProgramsFromTagFile(rootNode, userProgramListDict);

                    // Attributes[0] is the Tag attribute that SaveToTagFile sets to the tag file
                    // name.
                    abTagInformation = new ABTagInformation(userDataTypeDict, userProgramListDict, addonInformationList, rootNode.Attributes[0].InnerText, null, false);
                }
            }
            catch (Exception e)
            {
                TALVINIA.TCE.ExceptionManager.ErrorLogHandler.ErrorLogHandler.Instance.AddErrorLog(new TALVINIA.TCE.ExceptionManager.ErrorLogHandler.ErrorLog(e.Message, e.StackTrace), null);
            }
            return abTagInformation;
        }
        /// <summary>
        /// Rebuilds userDataTypeDict in place. Attributes are read by position: a DataType's first
        /// attribute is its name, and a SubDataType's first and second are the member name and data
        /// type, the order SaveUserDataTypesToTagFile writes them. A repeated type name keeps the
        /// first entry.
        /// </summary>
        private void LoadUserDataTypesFromTagFile(XmlNode dataTypesNode)
        {
            userDataTypeDict.Clear();
            if (dataTypesNode != null)
            {
                string dataType;
                List<UserDataType> userDataTypeList = new List<UserDataType>();
                UserDataType userDataType;
                for (int i = 0; i < dataTypesNode.ChildNodes.Count; i++)
                {
                    dataType = dataTypesNode.ChildNodes[i].Attributes[0].InnerText;
                    if (!userDataTypeDict.ContainsKey(dataType))
                    {
                        userDataTypeList = new List<UserDataType>();
                        for (int j = 0; j < dataTypesNode.ChildNodes[i].ChildNodes.Count; j++)
                        {
                            userDataType = new UserDataType(dataTypesNode.ChildNodes[i].ChildNodes[j].Attributes[0].InnerText,
                                                            dataTypesNode.ChildNodes[i].ChildNodes[j].Attributes[1].InnerText);
                            // List.Contains drops a member only when UserDataType's equality finds
                            // it equal to one already added.
                            if (!userDataTypeList.Contains(userDataType))
                            {
                                userDataTypeList.Add(userDataType);
                            }
                        }
                        userDataTypeDict.Add(dataType, userDataTypeList);
                    }
                }
            }
        }
        /// <summary>
        /// Each Scope child becomes a UserProgram of top-level tags created with empty child lists.
        /// A repeated scope name makes Dictionary.Add throw, which LoadABTagInfoFromTagFile catches
        /// and turns into a null result.
        /// </summary>
        private void LoadUserProgramsFromTagFile(XmlNode rootNode, Dictionary<string, UserProgram> userProgramDict)
        {
            XmlNode scopeNode = null;
            string scopeName = string.Empty;
            List<UserTagName> userTagNameList = new List<UserTagName>();
            long totalRowCount = 0;
            for (int i = 0; i < rootNode.ChildNodes.Count; i++)
            {
                scopeNode = rootNode.ChildNodes[i];
                if (string.Equals(scopeNode.Name, "Scope"))
                {
                    scopeName = scopeNode.Attributes[0].InnerText;
                    userTagNameList = new List<UserTagName>();
                    totalRowCount = 0;
                    for (int j = 0; j < scopeNode.ChildNodes.Count; j++)
                    {
                        UserTagName userTagName = new UserTagName(null,
                                                                  scopeNode.ChildNodes[j].Attributes[0].InnerText,
                                                                  scopeNode.ChildNodes[j].Attributes[1].InnerText,
                                                                  new List<UserTagName>(), false, false, false);
                        // Needs data types and add-ons already loaded, since the count follows the
                        // tag's elements and members.
                        totalRowCount += GetTotalRowCount(userTagName.DataType);
                        // Strips the dimensions, so "Motor[10]" is looked up as "Motor".
                        string dataType = userTagName.DataType.Contains("[") ? userTagName.DataType.Substring(0, userTagName.DataType.IndexOf("[")) : userTagName.DataType;
                        // Only structured or add-on base types are expandable. An atomic array
                        // such as "DINT[8]" has base DINT and is not.
                        userTagName.IsNeedExpand = (userDataTypeDict.ContainsKey(dataType) || pdtTypeDict.ContainsKey(dataType) || addonInformationList.Any(addon => addon.AddOnName.Equals(dataType)));
                        // Optional attribute; only the exact text "Y" sets the flag, matching what
                        // SaveUserProgramsToTagFile writes.
                        XmlAttribute xmlAttribute = scopeNode.ChildNodes[j].Attributes["IsMDT"];
                        if (xmlAttribute != null)
                        {
                            if (xmlAttribute.InnerText == "Y")
                            {
                                userTagName.IsMDTType = true;
                            }
                        }

                        userTagNameList.Add(userTagName);
                    }
                    UserProgram userProgram = new UserProgram(scopeName, userTagNameList);
                    userProgram.TotalRowCount = totalRowCount;
                    userProgramDict.Add(scopeName, userProgram);
                }
            }
        }
        /// <summary>
        /// Reads every AddOnInformation element. Each child's first attribute is the add-on name,
        /// and its Parameters and LocalTags children are mapped onto objects by SetAddOnSettings.
        /// </summary>
        private List<AddOnInformation> LoadAddOnInformationFromTagFile(XmlNode rootNode)
        {
            List<AddOnInformation> addonInformationList = new List<AddOnInformation>();

            XmlNode addonInformationNode = null;
            AddOnInformation addonInformation = null;
            for (int i = 0; i < rootNode.ChildNodes.Count; i++)
            {
                addonInformationNode = rootNode.ChildNodes[i];
                if (string.Equals(addonInformationNode.Name, "AddOnInformation"))
                {
                    for (int j = 0; j < addonInformationNode.ChildNodes.Count; j++)
                    {
                        addonInformation = new AddOnInformation();
                        addonInformation.AddOnName = addonInformationNode.ChildNodes[j].Attributes[0].InnerText;
                        addonInformation.Parameters = new List<AddOnParameter>(SetAddOnSettings<AddOnParameter>(addonInformationNode.ChildNodes[j], "Parameters"));
                        addonInformation.LocalTags = new List<AddOnLocalTag>(SetAddOnSettings<AddOnLocalTag>(addonInformationNode.ChildNodes[j], "LocalTags"));
                        addonInformationList.Add(addonInformation);
                    }
                }
            }
            return addonInformationList;
        }

        /// <summary>
        /// Builds one T per child of the first child element named findText. Properties are matched
        /// by name text: the first property whose name contains "Name" gets the node's first
        /// attribute, and the first whose name contains the CONST.TYPE text gets the second, both
        /// as strings. If no element matches, the result is an empty list.
        /// </summary>
        private List<T> SetAddOnSettings<T>(XmlNode addOnNode, string findText)
            where T : new()
        {
            XmlNode node = null;
            PropertyInfo propertyValue = null;
            T addonItem = default(T);
            List<T> addOnItemList = new List<T>();

            if(addOnNode.SelectNodes(findText).Count > 0)
            {
                for (int i = 0; i < addOnNode.SelectNodes(findText)[0].ChildNodes.Count; i++)
                {
                    node = addOnNode.SelectNodes(findText)[0].ChildNodes[i];
                    addonItem = new T();
                    var properties = addonItem.GetType().GetProperties();

                    propertyValue = properties.FirstOrDefault(p => p.Name.Contains("Name"));
                    if (propertyValue != null)
                    {
                        propertyValue.SetValue(addonItem, node.Attributes[0].InnerText, null);
                    }

                    propertyValue = properties.FirstOrDefault(p => p.Name.Contains(Common.Defines.CONST.TYPE));
                    if (propertyValue != null)
                    {
                        propertyValue.SetValue(addonItem, node.Attributes[1].InnerText, null);
                    }
                    addOnItemList.Add(addonItem);
                }
            }  
            return addOnItemList;
        }

        #region GetSubTagNames
        /// <summary>
        /// Expands parentUTN one level for a tree view. Expandability comes from rootUTN's base
        /// type and is passed down as includeParent. ReadSubTagInformation, in expand mode,
        /// collects the children and reuses objects from regTagNameDict by full name, so
        /// regTagNameDict must not be null. Each child then gets the next level, a probe of whether
        /// it has children of its own, and any saved expand state keyed by its tag name.
        /// </summary>
        public List<UserTagName> GetSubTagNames(UserTagName rootUTN, UserTagName parentUTN, string dataType, string programName, Dictionary<string, UserTagName> regTagNameDict, Dictionary<string, PlusState> expandStateDict = null)
        {
            string dataTypeExceptDim = rootUTN.DataType.Contains("[") ? rootUTN.DataType.Substring(0, rootUTN.DataType.IndexOf("[")) : rootUTN.DataType;
            // When the helper holds no add-ons, those of the active document are copied in so that
            // add-on tags can expand.
            if (TCEManager.Instance.DocMgr.ActiveDocument != null)
                if(TCEManager.Instance.DocMgr.ActiveDocument.ABTagInformation != null)
                    if (addonInformationList.Count == 0)
                        addonInformationList =new List<AddOnInformation>(TCEManager.Instance.DocMgr.ActiveDocument.ABTagInformation.AddonInformationList);
            bool isNeedToExpand = (userDataTypeDict.ContainsKey(dataTypeExceptDim) || pdtTypeDict.ContainsKey(dataTypeExceptDim) || addonInformationList.Any(data => data.AddOnName.Equals(dataTypeExceptDim)));
            List<UserTagName> subTagNames = new List<UserTagName>();
            ReadSubTagInformation(parentUTN, parentUTN.TagName, dataType, programName, isNeedToExpand, true, regTagNameDict, subTagNames);

            foreach (UserTagName utn in subTagNames)
            {
                utn.Level = parentUTN.Level + 1;
                // Probes with onlySetExpand, so the check stops at the first child found instead
                // of listing all of them.
                SetNeedExpand(utn, utn.DataType, isNeedToExpand, programName);
                if (expandStateDict != null && expandStateDict.ContainsKey(utn.TagName))
                {
                    utn.State = expandStateDict[utn.TagName];
                }
            }

            return subTagNames;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Only drops references. Afterwards the instance cannot parse or expand, since the
        /// dictionaries and add-on list are null.
        /// </summary>
        public void Dispose()
        {
            this.abTagInformation = null;
            this.docManager = null;
            this.currentDocument = null;
            this.userDataTypeDict = null;
            this.atomicTypeDict = null;
            this.addonInformationList = null;
        }
        #endregion
        #endregion

        #region private Methods

        /// <summary>
        /// First pass: finds each DATATYPE header and reads its members up to END_DATATYPE. Lines
        /// are split on single spaces, so the keyword must be the first token. Leading tabs are
        /// removed by Trim, but leading spaces leave an empty first token and the line is passed
        /// over.
        /// </summary>
        private void ReadUserDefinedDataTypes(string filePath)
        {
            using (StreamReader reader = new StreamReader(filePath, Encoding.Default))
            {
                string dataType = string.Empty;
                string line;
                List<UserDataType> userDefinedDataTypeMemberList = new List<UserDataType>();
                string[] lineElements;
                // The spaceless form, so hidden members are found whether or not the file puts
                // spaces around the operator.
                string hiddenKey = "Hidden := 1".Replace(" ", string.Empty);
                while ((line = reader.ReadLine()) != null)
                {
                    lineElements = line.Split(' ');
                    if (string.Equals(lineElements[0].Trim(), "DATATYPE") && lineElements.Length > 1)
                    {
                        dataType = lineElements[1].ToString().Trim();
                        // Type names must pass the plain tag-name rules and be new regardless of
                        // case. For a skipped header the member lines are not consumed here; the
                        // outer loop passes over them because none starts with DATATYPE.
                        if (ValidateTagName(dataType) && (!userDataTypeDict.Any(udt => String.Equals(udt.Key.ToUpperInvariant(), dataType.ToUpperInvariant()))))
                        {
                            userDefinedDataTypeMemberList = new List<UserDataType>();
                            // The shared reader is left just after END_DATATYPE, so the outer loop
                            // continues with the next line.
                            ReadUserDefinedDataTypeMembers(reader, userDefinedDataTypeMemberList, hiddenKey);
                            if (!userDataTypeDict.ContainsKey(dataType))
                            {
                                userDataTypeDict.Add(dataType, userDefinedDataTypeMemberList);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reads member declarations up to END_DATATYPE, joining continuation lines and skipping
        /// hidden members. A tab-indented DINT Counts[4] (Radix := Decimal); gives member "Counts"
        /// of type "DINT[4]", and REAL Speed; gives "Speed" of type "REAL". BIT members are stored
        /// as BOOL. A member is added only if its name is valid and new regardless of case.
        /// </summary>
        private void ReadUserDefinedDataTypeMembers(StreamReader reader, List<UserDataType> userDataTypeList, string hiddenKey)
        {
            // Not reset per line. A line with a single token keeps the previous name, which is
            // then already present or already rejected, so that line adds nothing.
            string dataTypeTagName = string.Empty;
            string line;
            string[] lineElements;
            UserDataType userDataType;
            string dataStr;
            while ((line = reader.ReadLine()) != null)
            {
                if (string.Equals(line.ToString().Trim(), "END_DATATYPE"))
                {
                    break;
                }

                if(!line.EndsWith(";"))
                {
                    // A declaration split across lines is joined up to the line ending in a
                    // semicolon before it is tokenized.
                    line = GetMultilineText(line, reader, ";");
                }

                if (!(line.Contains("Hidden := 1") || line.Contains(hiddenKey)))
                {
                    lineElements = line.Split(' ');
                    if (lineElements.Length > 1 && lineElements[1].Contains("["))
                    {
                        dataTypeTagName = lineElements[1].Split("[".ToCharArray())[0].Trim();
                        
                        // The semicolon is cut before the bracket text is taken, so "Counts[4];"
                        // yields "[4]".
                        if(lineElements[1].EndsWith(";"))
                        {
                            int semiColonIndex = lineElements[1].LastIndexOf(";");
                            string copiedString = lineElements[1].Remove(semiColonIndex);
                            int openBracketIndex = copiedString.IndexOf("[");
                            dataStr = lineElements[0].Trim() + copiedString.Substring(openBracketIndex, copiedString.Length - openBracketIndex).Trim();
                        }
                        else
                        {
                            int openBracketIndex = lineElements[1].IndexOf("[");
                            dataStr = lineElements[0].Trim() + lineElements[1].Substring(openBracketIndex, lineElements[1].Length - openBracketIndex).Trim();
                        }
                    }
                    else
                    {
                        if(lineElements.Length > 1)
                        {
                            if (lineElements[1].EndsWith(";"))
                            {
                                dataTypeTagName = lineElements[1].Remove(lineElements[1].LastIndexOf(";"));
                            }
                            else
                            {
                                dataTypeTagName = lineElements[1].Trim();
                            }
                        }
                        dataStr = lineElements[0].Trim();
                    }

                    if (!string.IsNullOrEmpty(dataTypeTagName) && ValidateTagName(dataTypeTagName) && !(userDataTypeList.Exists(member => String.Equals(member.Name.ToUpperInvariant(), dataTypeTagName.ToUpperInvariant()))))
                    {
                        if(string.Equals(dataStr, "BIT"))
                        {
                            dataStr = "BOOL";
                        }
                        userDataType = new UserDataType(dataTypeTagName, dataStr);
                        userDataTypeList.Add(userDataType);
                    }
                }
            }
        }

        /// <summary>
        /// Second pass over the file. CONTROLLER opens the controller scope, PROGRAM blocks are
        /// delegated, TAG blocks are read into the active scope, and add-on definitions are
        /// collected; END_CONTROLLER ends the pass. A scope's row count carries over between its
        /// TAG blocks, so the 1,000,000 cap applies to the scope as a whole.
        /// </summary>
        private Dictionary<string, UserProgram> ReadUserProgramList(string filePath)
        {
            Dictionary<string, UserProgram> userProgramListDict = new Dictionary<string, UserProgram>();
            using (StreamReader reader = new StreamReader(filePath, Encoding.Default))
            {
                string line;
                string activeScope = string.Empty;
                List<UserTagName> userTagNameList = new List<UserTagName>();
                string[] attributes;
                string contents;
                while ((line = reader.ReadLine()) != null)
                {
                    attributes = line.Split(' ');
                    contents = attributes[0].Trim();
                    if (String.Equals(contents, "CONTROLLER"))
                    {
                        // The literal "Controller" is also the scope name that the length check
                        // treats as controller-wide.
                        activeScope = "Controller";
                    }
                    else if (String.Equals(contents, "END_CONTROLLER"))
                    {
                        break;
                    }
                    else if (String.Equals(contents, "PROGRAM") && attributes.Length > 1)
                    {
                        // The program reader empties activeScope when it returns. After that, a
                        // TAG line is passed over by the check below until another CONTROLLER line
                        // sets the scope.
                        ReadUserProgramListForProgram(reader, userProgramListDict, attributes, ref activeScope);
                    }
                    else if (String.Equals(contents, "TAG") && !string.IsNullOrEmpty(activeScope))
                    {
                        long totalRowCount = 0;
                        if (userProgramListDict.ContainsKey(activeScope))
                        {
                            totalRowCount = userProgramListDict[activeScope].TotalRowCount;
                        }
                        userTagNameList = ReadUserTagNameList(reader, activeScope, ref totalRowCount);
                        // A scope that already has tags gets the combined list sorted by tag name;
                        // a first block keeps file order.
                        if (userProgramListDict.ContainsKey(activeScope))
                        {
                            userProgramListDict[activeScope].TagNameList.AddRange(userTagNameList);
                            userProgramListDict[activeScope].TagNameList = userProgramListDict[activeScope].TagNameList.OrderBy(utn => utn.TagName).ToList();
                        }
                        else
                        {
                            UserProgram userProgram = new UserProgram(activeScope, userTagNameList);
                            userProgramListDict.Add(activeScope, userProgram);
                        }
                        userProgramListDict[activeScope].TotalRowCount = totalRowCount;
                    }
                    else if (String.Equals(contents, "ADD_ON_INSTRUCTION_DEFINITION") && attributes.Length > 1 && line.Contains("("))
                    {
                        // Only headers with a parenthesis are read as definitions.
                        ReadAddOnInstruction(reader, attributes);
                    }
                }
            }
            return userProgramListDict;
        }

        /// <summary>
        /// Registers an add-on named by the second token when the header has more than three
        /// tokens, then reads its PARAMETERS and LOCAL_TAGS sections up to
        /// END_ADD_ON_INSTRUCTION_DEFINITION. With a shorter header the sections are still
        /// consumed, but the result is not kept.
        /// </summary>
        private void ReadAddOnInstruction(StreamReader reader, string[] attributes)
        {
            string contents = string.Empty;
            string tagName = string.Empty;
            AddOnInformation addInfo = new AddOnInformation();
            if (attributes.Length > 3)
            {
                addInfo.AddOnName = attributes[1].Trim();
                addonInformationList.Add(addInfo);
            }
            while ((contents = reader.ReadLine()) != null)
            {
                tagName = contents.Split(' ')[0].Trim();
                if (String.Equals(tagName, "END_ADD_ON_INSTRUCTION_DEFINITION"))
                {
                    break;
                }
                else if (String.Equals(tagName, "PARAMETERS"))
                {
                    ReadAddOnParameters(reader, ref addInfo);
                }
                else if (String.Equals(tagName, "LOCAL_TAGS"))
                {
                    ReadAddOnLocalTags(reader, ref addInfo);
                }
            }
        }

        /// <summary>
        /// Reads parameter lines up to END_PARAMETERS. The split treats ':' and ' ' as separate
        /// separator characters and drops empty pieces, so "EnableIn : BOOL (Usage := Input)" gives
        /// "EnableIn" and "BOOL" as the first two pieces. Leading tabs stay on the name until Trim
        /// removes them.
        /// </summary>
        private void ReadAddOnParameters(StreamReader reader, ref AddOnInformation addInfo)
        {
            string contents = string.Empty;
            AddOnParameter addOnParameter = null;
            while ((contents = reader.ReadLine()) != null)
            {
                if (contents.Trim() == "END_PARAMETERS")
                    break;

                string[] parameter = null;
                if (contents.Contains(": ") && contents.Contains("("))
                {
                    parameter = contents.Split(": ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (parameter.Length > 1)
                    {
                        addOnParameter = new AddOnParameter() { AddOnParameterName = parameter[0].Trim(), Type = parameter[1].Trim() };
                        addInfo.Parameters.Add(addOnParameter);
                    }
                }
                else if (contents.Contains("OF") && contents.Contains("("))
                {
                    // An alias parameter, "Name OF Target (...)": the target is kept as its type.
                    parameter = contents.Split(new string[] { " OF " }, StringSplitOptions.RemoveEmptyEntries);
                    if(parameter.Length > 1)
                    {
                        // The first token after " OF " is the target, and a token holding "("
                        // means no target was written. For example, "Out OF Local.Value (Usage :=
                        // Output)" keeps "Local.Value".
                        string[] elements = parameter[1].Split(' ').Where(s => !string.IsNullOrEmpty(s)).ToArray();
                        if(elements.Length > 0 && !elements[0].Contains("("))
                        {
                            addOnParameter = new AddOnParameter() { AddOnParameterName = parameter[0].Trim(), Type = elements[0].Trim() };
                            addInfo.Parameters.Add(addOnParameter);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads local tag lines up to END_LOCAL_TAGS with the same character split. More than two
        /// pieces are required, so a declaration needs something after its type, as in "Count :
        /// DINT (Radix := Decimal)".
        /// </summary>
        private void ReadAddOnLocalTags(StreamReader reader, ref AddOnInformation addInfo)
        {
            string contents = string.Empty;
            AddOnLocalTag addOnLocalTag = null;
            while ((contents = reader.ReadLine()) != null)
            {
                if (String.Equals(contents.Trim(), "END_LOCAL_TAGS"))
                {
                    break;
                }
                if (contents.Contains(": ") && contents.Contains("("))
                {
                    string[] localTag = contents.Split(": ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (localTag.Length > 2)
                    {
                        addOnLocalTag = new AddOnLocalTag();
                        addOnLocalTag.LocalTagName = localTag[0].Trim();
                        addOnLocalTag.Type = localTag[1].Trim();
                        addInfo.LocalTags.Add(addOnLocalTag);
                    }
                }
            }
        }


        /// <summary>
        /// Makes the program name the active scope and gathers the tags of every TAG block up to
        /// END_PROGRAM. They are merged into an existing entry of the same name, sorted by tag
        /// name, or a new entry is created. The row count resumes from the existing entry, and
        /// activeScope is emptied on return.
        /// </summary>
        private void ReadUserProgramListForProgram(StreamReader reader, Dictionary<string, UserProgram> userProgramDict, string[] attributes, ref string activeScope)
        {
            activeScope = attributes[1].Trim();
            string contents;
            List<UserTagName> userTagNameList = new List<UserTagName>();
            long totalRowCount = 0;
            if (userProgramDict.ContainsKey(activeScope))
            {
                totalRowCount = userProgramDict[activeScope].TotalRowCount;
            }

            while ((contents = reader.ReadLine()) != null)
            {
                string tagName = contents.Split(' ')[0].Trim();
                if(string.Equals(tagName, "END_PROGRAM"))
                {
                    break;
                }
                if (string.Equals(tagName, "TAG"))
                {
                    userTagNameList.AddRange(ReadUserTagNameList(reader, activeScope, ref totalRowCount));
                }
            }

            if (userProgramDict.ContainsKey(activeScope))
            {
                userProgramDict[activeScope].TagNameList.AddRange(userTagNameList);
                userProgramDict[activeScope].TagNameList = userProgramDict[activeScope].TagNameList.OrderBy(utn => utn.TagName).ToList();
            }
            else
            {
                UserProgram userProgram = new UserProgram(activeScope, userTagNameList);
                userProgramDict.Add(activeScope, userProgram);
            }
            userProgramDict[activeScope].TotalRowCount = totalRowCount;
            activeScope = string.Empty;
        }

        /// <summary>
        /// Reads one TAG block up to END_TAG. Alias declarations, where the second token is OF, are
        /// not stored and raise a warning unless the skip box is ticked. A working copy of the row
        /// count is committed only while it stays within 1,000,000; once it is exceeded, the rest
        /// of the block is read but ignored and anyTagIgnored is set.
        /// </summary>
        private List<UserTagName> ReadUserTagNameList(StreamReader reader, string scope, ref long totalRowCount)
        {
            List<UserTagName> userTagNameList = new List<UserTagName>();
            string line;
            string[] lineElements;

            long totalRowCountTemp = totalRowCount;
            bool ignoreSubTags = false;
            while ((line = reader.ReadLine()) != null)
            {
                lineElements = line.Split(' ');
                if(string.Equals(lineElements[0].Trim(), "END_TAG"))
                {
                    break;
                }

                if(!ignoreSubTags && !string.IsNullOrEmpty(line.Trim()))
                {
                    if (lineElements.Length > 1 && string.Equals(lineElements[1], "OF"))
                    {
                        if (!customMsgBox.chkSkip.Checked)
                        {
                            // The name shown is the text before the first colon or space, trimmed.
                            customMsgBox.ShowDialog(dummyWindow, String.Format(GetMultiLanguageText("INVALID_ALIAS_0"), line.Split(": ".ToCharArray()).GetValue(0).ToString().Trim()), GetMultiLanguageText("WNV_ERROR_TITLE_0"), SystemIcons.Information);
                        }
                    }
                    else
                    {
                        if (line.EndsWith(";"))
                        {
                            ReadTagElements(line, userTagNameList, scope, ref totalRowCountTemp);
                        }
                        else
                        {
                            // Multi-line declarations are joined before parsing, and an empty
                            // result is skipped.
                            string textlines = GetMultilineText(line, reader, ";");
                            if (!string.IsNullOrEmpty(textlines))
                            {
                                ReadTagElements(textlines, userTagNameList, scope, ref totalRowCountTemp);
                            }
                        }

                        // ReadTagInformation leaves an over-limit tag out but still adds its rows
                        // to the working copy, so the excess shows up here. The caller's count
                        // keeps the last value within the cap.
                        if (totalRowCountTemp > 1000000)
                        {
                            ignoreSubTags = true;
                            anyTagIgnored = true;
                        }
                        else
                        {
                            totalRowCount = totalRowCountTemp;
                        }
                    }
                }
            }
            return userTagNameList;
        }

        /// <summary>
        /// Appends lines until one ends with the condition text or the file ends. Lines are joined
        /// with no separator, so a break inside a token merges the parts.
        /// </summary>
        private string GetMultilineText(string line, TextReader reader, string condition)
        {
            StringBuilder txtBuffer = new StringBuilder();
            txtBuffer.Append(line);
            while (line != null && !line.EndsWith(condition))
            {
                line = reader.ReadLine();
                txtBuffer.Append(line);
            }
            return txtBuffer.ToString();
        }

        /// <summary>
        /// Parses a declaration such as "Motor1 : MotorType[4] (...)": splitting on single spaces
        /// puts the name first and the data type third. The base type picks the path. User or PDT
        /// structures are read with includeParent true, add-on types the same way with isAddOnType,
        /// and anything else with includeParent false.
        /// </summary>
        private void ReadTagElements(string line, List<UserTagName> tagNameList, string scope, ref long totalRowCount)
        {
            string[] tagElements = line.Split(" ".ToCharArray());
            if (tagElements.Length >= 3 && !string.IsNullOrEmpty(tagElements[0].Trim()))
            {
                string tagName = tagElements[0].Trim();
                string dataType = tagElements[2].Trim();

                string dataTypeExceptDim = dataType.Contains("[") ? dataType.Substring(0, dataType.IndexOf("[")) : dataType;
                if (userDataTypeDict.ContainsKey(dataTypeExceptDim) || pdtTypeDict.ContainsKey(dataTypeExceptDim))
                {
                    ReadTagInformation(tagName, dataType, true, tagNameList, scope, ref totalRowCount);
                }
                else if (addonInformationList.Any(data => data.AddOnName.Equals(dataTypeExceptDim))) // Don't have to check valid data type again(because ValidateDataType is checked in method ValidateALL)
                {
                    ReadTagInformation(tagName, dataType, true, tagNameList, scope, ref totalRowCount, true);
                }
                else
                {
                    ReadTagInformation(tagName, dataType, false, tagNameList, scope, ref totalRowCount);
                }
            }
        }
        /// <summary>
        /// Checks the name and type, the longest sub-tag path against the scope's length limit, and
        /// uniqueness regardless of case within this block's list. A passing tag's rows are added
        /// to totalRowCount. The tag is stored only if the total stays within 1,000,000, and is
        /// then probed once to set whether it can expand. The return value reports validation only,
        /// so it is true even for a tag left out by the cap.
        /// </summary>
        private bool ReadTagInformation(string tagName, string dataType, bool includeParent, List<UserTagName> tagNameList, string scope, ref long totalRowCount, bool isAddOnType = false)
        {
            bool isValidTag = false;
            string dimensionString = string.Empty;
            string dataTypeExceptDim = dataType;
            if (dataType.Contains("["))
            {
                int dimIndex = dataType.IndexOf("[");
                dataTypeExceptDim = dataType.Substring(0, dimIndex);
                dimensionString = dataType.Substring(dimIndex);
            }
            // ValidateALL runs with isForUI true, so an invalid type raises the warning dialog
            // unless skipped. For add-on types, isAddOnType also selects ValidateTagName's
            // third-parameter branch.
            if (ValidateALL(tagName, dataType, scope, true, false, isAddOnType) && ValidateTotalLengthForTagIncludeSubTags(tagName, scope, dataTypeExceptDim, dimensionString) && ValidateDuplicate(tagName, tagNameList))
            {
                isValidTag = true;
                UserTagName parentUTN = new UserTagName(null, tagName, dataType, false, null);
                totalRowCount += GetTotalRowCount(dataType);
                if (totalRowCount <= 1000000)
                {
                    tagNameList.Add(parentUTN);
                    ReadSubTagInformation(parentUTN, tagName, dataType, scope, includeParent, false, null, null, true);
                }
            }
            return isValidTag;
        }

        /// <summary>
        /// Counts the tree rows a tag of this type produces: one for itself, plus its elements and
        /// members for structures and add-ons. A plain type, or an atomic array such as "DINT[5]",
        /// counts as 1 because neither dictionary nor the add-on list holds it.
        /// </summary>
        public long GetTotalRowCount(string dataType)
        {
            long totalRowCount = 1;
            string dataTypeExceptDim = dataType.Contains("[") ? dataType.Substring(0, dataType.IndexOf("[")) : dataType;
            List<UserDataType> subDataTypes = null;
            if (pdtTypeDict.ContainsKey(dataTypeExceptDim))
            {
                subDataTypes = pdtTypeDict[dataTypeExceptDim].SubDataTypes;

            }
            else if (userDataTypeDict.ContainsKey(dataTypeExceptDim))
            {
                subDataTypes = userDataTypeDict[dataTypeExceptDim];
            }
            AddOnInformation addOn = addonInformationList.Where(item => item.AddOnName == dataTypeExceptDim).FirstOrDefault();

            if (subDataTypes != null || addOn != null)
            {
                totalRowCount = CalculateTotalRowCount(subDataTypes, addOn, dataType);
            }
            return totalRowCount;
        }

        /// <summary>
        /// For an array, adds one row per element and multiplies each member's count by the element
        /// total. For "Pair[3]" with two DINT members: 1 + 3 = 4, then 4 + 1*3 + 1*3 = 10, which is
        /// the array, its three elements and six members. Nested members are counted by recursion
        /// through GetTotalRowCount.
        /// </summary>
        private long CalculateTotalRowCount(List<UserDataType> subDataTypes, AddOnInformation addOn, string dataType)
        {
            long totalRowCount = 1;
            long rowCountInDimension = 1;
            long subRowCountValue = 0;

            if (dataType.Contains("["))
            {
                int[] dimArray;
                // Only the text between the first brackets is read. Entries that fail to parse
                // remain zero, which makes the element product zero.
                ValidateDimension(dataType.Split(',').Length, dataType, true, out dimArray);
                foreach (int dim in dimArray)
                {
                    rowCountInDimension *= dim;
                }
                totalRowCount += rowCountInDimension;
            }

            // When addOn is null the caller guarantees that subDataTypes is set. A name that is
            // both a structure and an add-on is counted by its add-on parameters.
            if (addOn == null)
            {
                foreach (UserDataType subDataType in subDataTypes)
                {
                    subRowCountValue = GetTotalRowCount(subDataType.DataType);
                    totalRowCount += subRowCountValue * rowCountInDimension;
                    // The partial total is already over the cap, and that is the only thing
                    // ReadTagInformation and ReadUserTagNameList test.
                    if (totalRowCount > 1000000)
                    {
                        break;
                    }
                }
            }
            else
            {
                foreach (var param in addOn.Parameters)
                {
                    // Alias parameters store their target as Type, so a local tag of that name
                    // supplies its own type; otherwise the parameter's type is counted directly.
                    var localTag = addOn.LocalTags.Where(t => t.LocalTagName == param.Type).FirstOrDefault();
                    string type = localTag == null ? param.Type : localTag.Type;

                    subRowCountValue = GetTotalRowCount(type);
                    totalRowCount += subRowCountValue * rowCountInDimension;
                    if (totalRowCount > 1000000)
                    {
                        break;
                    }
                }
            }

            return totalRowCount;
        }

        /// <summary>
        /// Entry point for listing or probing a tag's children. An array with includeParent set and
        /// a non-atomic base expands into elements, while an atomic array gives nothing. Everything
        /// else goes to member or add-on parameter listing. isForExpand collects children into
        /// subTagNames; onlySetExpand stops at the first child and only marks parentUTN as
        /// expandable.
        /// </summary>
        public void ReadSubTagInformation(UserTagName parentUTN, string tagName, string dataType, string programName, bool includeParent, bool isForExpand = false, Dictionary<string, UserTagName> regTagNameDict = null, List<UserTagName> subTagNames = null, bool onlySetExpand = false)
        {
            bool isAddOnType = false;
            if (dataType.Contains("[") && includeParent) // Don't have to check valid data type again(because ValidateDataType is checked outside of this method)
            {
                string dataTypeExceptDim = dataType.Contains("[") ? dataType.Substring(0, dataType.IndexOf("[")) : dataType;
                isAddOnType = addonInformationList.Any(data => data.AddOnName.Equals(dataTypeExceptDim));
                if (!atomicTypeDict.ContainsKey(dataTypeExceptDim))
                {
                    ReadDimensionSubTags(parentUTN, tagName, dataType, programName, includeParent, isForExpand, regTagNameDict, subTagNames, onlySetExpand);
                }
            }
            else
            {
                isAddOnType = addonInformationList.Any(data => data.AddOnName.Equals(dataType));
                ReadOtherSubTags(parentUTN, tagName, dataType, programName, includeParent, isForExpand, regTagNameDict, subTagNames, onlySetExpand, isAddOnType);
            }
        }

        /// <summary>
        /// Enumerates elements in row-major order, named like "Tag[i]", "Tag[i,j]" or "Tag[i,j,k]".
        /// A tag V of "Valve[2,3]" yields V[0,0] through V[1,2], six children of type Valve.
        /// Elements skip validation, and in probe mode the first element marks the parent and every
        /// loop ends.
        /// </summary>
        private void ReadDimensionSubTags(UserTagName parentUTN, string tagName, string dataType, string programName, bool includeParent, bool isForExpand = false, Dictionary<string, UserTagName> regTagNameDict = null, List<UserTagName> subTagNames = null, bool onlySetExpand = false)
        {
            string newTagName = string.Empty;
            int[] dimArray;

            // The dimension count is the number of comma-separated parts, e.g. 2 for "Valve[2,3]".
            ValidateDimension(dataType.Split(',').Length, dataType, true, out dimArray);

            // Elements carry the base type, so an element expands into members rather than into
            // another array.
            dataType = dataType.Substring(0, dataType.IndexOf("["));
            Dictionary<int, bool> lengthValidDict = new Dictionary<int, bool>();
            for (int i = 0; i < dimArray[0]; i++)
            {
                if (dimArray.Length == 1)
                {
                    newTagName = tagName + "[" + i.ToString() + "]";
                    ValidateAndReadSubTagInformation(parentUTN, newTagName, dataType, includeParent, programName, lengthValidDict, false, isForExpand, regTagNameDict, subTagNames, onlySetExpand);
                    if (onlySetExpand && parentUTN.IsNeedExpand)
                    {
                        return;
                    }
                }
                else
                {
                    for (int j = 0; j < dimArray[1]; j++)
                    {
                        if (dimArray.Length == 2)
                        {
                            newTagName = tagName + "[" + i.ToString() + "," + j.ToString() + "]";
                            ValidateAndReadSubTagInformation(parentUTN, newTagName, dataType, includeParent, programName, lengthValidDict, false, isForExpand, regTagNameDict, subTagNames, onlySetExpand);
                            if (onlySetExpand && parentUTN.IsNeedExpand)
                            {
                                break;
                            }
                        }
                        else if (dimArray.Length == 3)
                        {
                            for (int k = 0; k < dimArray[2]; k++)
                            {
                                newTagName = tagName + "[" + i.ToString() + "," + j.ToString() + "," + k.ToString() + "]";
                                ValidateAndReadSubTagInformation(parentUTN, newTagName, dataType, includeParent, programName, lengthValidDict, false, isForExpand, regTagNameDict, subTagNames, onlySetExpand);
                                if (onlySetExpand && parentUTN.IsNeedExpand)
                                {
                                    break;
                                }
                            }
                            if (onlySetExpand && parentUTN.IsNeedExpand)
                            {
                                break;
                            }
                        }
                    }
                    if (onlySetExpand && parentUTN.IsNeedExpand)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Lists the members of a PDT or user type as "Tag.Member". For an add-on, it lists as
        /// "Tag.Param" only those parameters whose resolved type exactly names an atomic or PDT
        /// entry. Each candidate is validated with dots allowed before it is collected or marks the
        /// parent.
        /// </summary>
        private void ReadOtherSubTags(UserTagName parentUTN, string tagName, string dataType, string programName, bool includeParent, bool isForExpand = false, Dictionary<string, UserTagName> regTagNameDict = null, List<UserTagName> subTagNames = null, bool onlySetExpand = false, bool isAddOnType = false)
        {
            string tagNameTmp = string.Empty;
            List<UserDataType> subDataTypes = null;
            if (pdtTypeDict.ContainsKey(dataType))
            {
                subDataTypes = pdtTypeDict[dataType].SubDataTypes;
            }
            else if (userDataTypeDict.ContainsKey(dataType))
            {
                userDataTypeDict.TryGetValue(dataType, out subDataTypes);
            }
            else if (isAddOnType)
            {
                string type = string.Empty;
                string tmpTagName = string.Empty;
                AddOnInformation addOn = addonInformationList.FirstOrDefault(addon => addon.AddOnName.Equals(dataType));
                if (addOn != null)
                {
                    foreach (AddOnParameter parameter in addOn.Parameters)
                    {
                        // Alias parameters hold their target name as Type, so a local tag of that
                        // name supplies the real type.
                        var localTag = addOn.LocalTags.FirstOrDefault(tag => tag.LocalTagName.Equals(parameter.Type));
                        type = localTag != null ? localTag.Type : parameter.Type;
                        if (atomicTypeDict.Keys.Contains(type) || pdtTypeDict.Keys.Contains(type))
                        {
                            tmpTagName = tagName + "." + parameter.AddOnParameterName;
                            // The onlySetExpand flag is passed as the ignoreSubTags parameter,
                            // which turns off validation dialogs.
                            ValidateAndReadSubTagInformation(parentUTN, tmpTagName, type, includeParent, programName, null, true, isForExpand, regTagNameDict, subTagNames, onlySetExpand);
                            if (onlySetExpand && parentUTN.IsNeedExpand)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            // For add-ons subDataTypes stays null, so this loop only runs for structures.
            if (subDataTypes != null && subDataTypes.Count > 0)
            {
                foreach (UserDataType subDataType in subDataTypes)
                {
                    tagNameTmp = tagName + "." + subDataType.Name;
                    ValidateAndReadSubTagInformation(parentUTN, tagNameTmp, subDataType.DataType, includeParent, programName, null, true, isForExpand, regTagNameDict, subTagNames, onlySetExpand);
                    if (onlySetExpand && parentUTN.IsNeedExpand)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// When validateAll is set, the sub-tag must pass ValidateALL with dots allowed; array
        /// elements skip that check. In expand mode a registered UserTagName is reused by full
        /// name, or a new one is made, and either is appended to subTagNames. In other modes a
        /// passing child just marks parentUTN as expandable. Dialogs appear only when neither
        /// expanding nor probing, and the calls made inside this class set one of the two.
        /// </summary>
        private void ValidateAndReadSubTagInformation(UserTagName parentUTN, string tagName, string dataType, bool includeParent, string programName, Dictionary<int, bool> lengthValidDict, bool validateAll = false, bool isForExpand = false, Dictionary<string, UserTagName> regTagNameDict = null, List<UserTagName> subTagNames = null, bool ignoreSubTags = false, bool isAddOnType = false)
        {
            if (!validateAll || (validateAll && ValidateALL(tagName, dataType, programName, !isForExpand && !ignoreSubTags, true, isAddOnType)))
            {
                if (isForExpand)
                {
                    UserTagName utn = null;
                    // regTagNameDict must be non-null in this mode.
                    if (regTagNameDict.ContainsKey(tagName))
                    {
                        utn = regTagNameDict[tagName];
                    }
                    else
                    {
                        utn = new UserTagName(parentUTN, tagName, dataType, includeParent, new List<UserTagName>());
                    }
                    subTagNames.Add(utn);
                }
                else if (parentUTN != null)
                {
                    if (!parentUTN.IsNeedExpand)
                        parentUTN.IsNeedExpand = true;
                }
            }
        }

        /// <summary>
        /// Resets the flag and then probes for a first child, so the result reflects the type given
        /// now rather than an earlier result.
        /// </summary>
        public void SetNeedExpand(UserTagName utn, string dataType, bool includeParent, string programName)
        {
            utn.IsNeedExpand = false;
            ReadSubTagInformation(utn, utn.TagName, dataType, programName, includeParent, false, null, null, true);
        }

        /// <summary>
        /// Looks up localized text by resource key.
        /// </summary>
        private string GetMultiLanguageText(string key)
        {
            return Common.Multilang.ResourceManager.Instance.GetString(key);
        }

        /// <summary>
        /// Writes TagInfo/Scopes with the tag file name as its Tag attribute, then DataTypes, one
        /// AddOnInformation element and one Scope per program, overwriting filePath. Attribute
        /// order matters because LoadABTagInfoFromTagFile reads attributes by position.
        /// </summary>
        private void SaveToTagFile(string filePath, ABTagInformation abTagInformation)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>\n" + "<TagInfo>\n"  + "</TagInfo>");

            XmlNode rootNode = doc.CreateElement("Scopes");

            XmlAttribute attribute = doc.CreateAttribute("Tag");
            attribute.Value = abTagInformation.TagFileName;
            rootNode.Attributes.Append(attribute);

            // TagInfo holds no element yet, so Scopes becomes its only element child.
            doc.DocumentElement.InsertAfter(rootNode, doc.DocumentElement.LastChild);

            XmlNode dataTypesNode = doc.CreateElement("DataTypes");
            rootNode.AppendChild(dataTypesNode);
            SaveUserDataTypesToTagFile(doc, dataTypesNode, abTagInformation);
            // Add-ons come from the helper's own addonInformationList, the list filled during
            // import, not from abTagInformation.
            SaveAddOnInformationToTagFile(doc, rootNode, abTagInformation);
            SaveUserProgramsToTagFile(doc, rootNode, abTagInformation);
           
            doc.Save(filePath);
        }

        /// <summary>
        /// Writes one DataType per type and one SubDataType per member, carrying Tag then DataType,
        /// the order the loader reads by position.
        /// </summary>
        private void SaveUserDataTypesToTagFile(XmlDocument doc, XmlNode dataTypesNode, ABTagInformation abTagInformation)
        {
            foreach (KeyValuePair<string, List<UserDataType>> userDataTypeKeyvalue in abTagInformation.UserDefinedDataTypeDict)
            {
                XmlNode dataTypeNode = doc.CreateElement("DataType");
                XmlAttribute xmlAttribute = doc.CreateAttribute("Tag");
                xmlAttribute.Value = userDataTypeKeyvalue.Key;
                dataTypeNode.Attributes.Append(xmlAttribute);

                foreach (UserDataType userDataType in userDataTypeKeyvalue.Value)
                {
                    XmlNode subDataTypeNode = doc.CreateElement("SubDataType");
                    xmlAttribute = doc.CreateAttribute("Tag");
                    xmlAttribute.Value = userDataType.Name;
                    subDataTypeNode.Attributes.Append(xmlAttribute);

                    xmlAttribute = doc.CreateAttribute("DataType");
                    xmlAttribute.Value = userDataType.DataType;
                    subDataTypeNode.Attributes.Append(xmlAttribute);

                    dataTypeNode.AppendChild(subDataTypeNode);
                }

                dataTypesNode.AppendChild(dataTypeNode);
            }
        }

        /// <summary>
        /// Writes one Scope per program and one Device per top-level tag; sub-tags are not written.
        /// IsMDT is added only for flagged tags.
        /// </summary>
        private void SaveUserProgramsToTagFile(XmlDocument doc, XmlNode rootNode, ABTagInformation abTagInformation)
        {
            XmlNode scopeNode = null;
            XmlNode deviceNode = null;
            foreach (UserProgram userProgram in abTagInformation.ProgramDict.Values)
            {
                scopeNode = doc.CreateElement("Scope");
                XmlAttribute attribute = doc.CreateAttribute("Tag");
                attribute.Value = userProgram.ProgramName;
                scopeNode.Attributes.Append(attribute);
                rootNode.AppendChild(scopeNode);
                foreach (UserTagName utn in userProgram.TagNameList)
                {
                    deviceNode = doc.CreateElement("Device");
                    attribute = doc.CreateAttribute("Tag");
                    attribute.Value = utn.TagName;
                    deviceNode.Attributes.Append(attribute);
                    attribute = doc.CreateAttribute("DataType");
                    attribute.Value = utn.DataType;
                    deviceNode.Attributes.Append(attribute);
                    if(utn.IsMDTType)
                    {
                        attribute = doc.CreateAttribute("IsMDT");
                        attribute.Value = "Y";
                        deviceNode.Attributes.Append(attribute);
                    }
                    scopeNode.AppendChild(deviceNode);
                }
            }
        }

        /// <summary>
        /// Writes one AddOnInformation element even when there are no add-ons, in which case it is
        /// empty. Each AddOn gets Parameters and LocalTags children whose entries carry Name then
        /// DataType.
        /// </summary>
        private void SaveAddOnInformationToTagFile(XmlDocument doc, XmlNode rootNode, ABTagInformation abTagInformation)
        {
            XmlAttribute attribute = null;
            XmlNode tagInformationNode = doc.CreateElement("AddOnInformation");
            rootNode.AppendChild(tagInformationNode);

            foreach (AddOnInformation addonInfo in addonInformationList)
            {
                XmlNode addOnNode = doc.CreateElement("AddOn");
                attribute = doc.CreateAttribute("Name");
                attribute.Value = addonInfo.AddOnName;
                addOnNode.Attributes.Append(attribute);

                XmlNode parametersNode = doc.CreateElement("Parameters");
                XmlNode localTagsNode = doc.CreateElement("LocalTags");
                addOnNode.AppendChild(parametersNode);
                addOnNode.AppendChild(localTagsNode);
                foreach (AddOnParameter parameter in addonInfo.Parameters)
                {
                    XmlNode parameterNode = doc.CreateElement("Parameter");
                    attribute = doc.CreateAttribute("Name");
                    attribute.Value = parameter.AddOnParameterName;
                    parameterNode.Attributes.Append(attribute);

                    attribute = doc.CreateAttribute("DataType");
                    attribute.Value = parameter.Type;
                    parameterNode.Attributes.Append(attribute);

                    parametersNode.AppendChild(parameterNode);
                }

                foreach (AddOnLocalTag tag in addonInfo.LocalTags)
                {
                    XmlNode tagNode = doc.CreateElement("LocalTag");
                    attribute = doc.CreateAttribute("Name");
                    attribute.Value = tag.LocalTagName;
                    tagNode.Attributes.Append(attribute);

                    attribute = doc.CreateAttribute("DataType");
                    attribute.Value = tag.Type;
                    tagNode.Attributes.Append(attribute);

                    localTagsNode.AppendChild(tagNode);
                }

                tagInformationNode.AppendChild(addOnNode);
            }
        }
        #endregion

        #region Private methods - Validate
        /// <summary>
        /// Checks the type before the name, and the type check may show a dialog. canSetDot allows
        /// dotted sub-tag names, and isAddOnType is passed on as ValidateTagName's third parameter.
        /// </summary>
        private bool ValidateALL(string tagName, string dataType, string programName, bool isForUI = true, bool canSetDot = false, bool isAddOnType = false)
        {
            bool isOK = true;

            if (!ValidateDataType(tagName, dataType, isForUI, isAddOnType) || !ValidateTagName(tagName, canSetDot, isAddOnType))
            {
                isOK = false;
            }

            return isOK;
        }

        /// <summary>
        /// Case-insensitive linear search, so "motor" and "MOTOR" count as the same name.
        /// </summary>
        public bool ValidateDuplicate(string tagName, List<UserTagName> tagNameList)
        {
            bool isOK = true;
            foreach (UserTagName userTagName in tagNameList)
            {
                if (string.Equals(userTagName.TagName.ToUpperInvariant(), tagName.ToUpperInvariant()))
                {
                    isOK = false;
                    break;
                }
            }
            return isOK;
        }

        /// <summary>
        /// Rejects an empty base type and any BOOL array in any letter case, such as "bool[32]". It
        /// also rejects a base type not known as atomic, PDT or user type (for add-ons, not a known
        /// add-on name), and any dimension outside 1 to 65535. A failure shows a warning when
        /// isForUI is set and the skip box is clear.
        /// </summary>
        private bool ValidateDataType(string tagName, string dataType, bool isForUI = true, bool isAddOnType = false)
        {
            int[] dimArray;
            bool isOK = true;
            string dataTypeNotContainDim = dataType.Contains("[") ? dataType.Substring(0, dataType.IndexOf("[")) : dataType;
            if (string.IsNullOrEmpty(dataTypeNotContainDim))
            {
                isOK = false;
            }
            else if (dataType.Contains("[") && dataTypeNotContainDim.ToUpperInvariant() == "BOOL")
            {
                isOK = false;
            }
            else if(!isAddOnType && !atomicTypeDict.ContainsKey(dataTypeNotContainDim) && !pdtTypeDict.ContainsKey(dataTypeNotContainDim) && !userDataTypeDict.ContainsKey(dataTypeNotContainDim) 
                || (isAddOnType && !addonInformationList.Any(data => data.AddOnName.Equals(dataTypeNotContainDim))))
            {
                isOK = false;
            }
            else if (dataType.Contains("[") && !ValidateDimension(dataType.Split(',').Length, dataType, true, out dimArray))
            {
                isOK = false;
            }

            if (!isOK && isForUI)
            {
                if(!customMsgBox.chkSkip.Checked)
                {
                    customMsgBox.ShowDialog(dummyWindow, String.Format(GetMultiLanguageText("INVALID_DATATYPE_0"), tagName, dataType), GetMultiLanguageText("WNV_ERROR_TITLE_0"), SystemIcons.Information);
                }
            }

            return isOK;
        }

        /// <summary>
        /// Plain names may contain dots only when canSetDot is set, and then only the text after
        /// the last dot is checked. That part must be 1 to 40 characters with no "__". A single
        /// character must be a letter; a longer name must start with a letter or underscore,
        /// continue with letters, digits or underscores, and end with a letter or digit. "Motor_1"
        /// and "_a" pass, while "a_" and "1a" fail.
        /// </summary>
        public static bool ValidateTagName(string tagName, bool canSetDot = false, bool isModuleDefined = false)
        {
            bool isOK = true;
           
            if (!isModuleDefined)
            {
                if (!canSetDot && tagName.Contains("."))
                {
                    isOK = false;
                }
                else
                {
                    int dotIndex = tagName.LastIndexOf(".");
                    // A dot at index 0 is not stripped, so ".a" keeps its dot and fails the
                    // pattern.
                    if (dotIndex > 0)
                    {
                        tagName = tagName.Substring(dotIndex + 1, tagName.Length - dotIndex - 1);
                    }
                }

                if (isOK)
                {
                    if (string.IsNullOrEmpty(tagName) || tagName.Length > 40 || tagName.Contains("__")
                        || (tagName.Length == 1 && !Regex.IsMatch(tagName, "^[a-zA-Z]$"))
                        || (tagName.Length > 1 && !Regex.IsMatch(tagName, "^[a-zA-Z_][a-z0-9A-Z_]*[a-z0-9A-Z]$")))
                    {
                        isOK = false;
                    }
                }
            }
            else
            {
                // The third-parameter branch allows letters, digits, underscores, dots, commas,
                // colons and brackets, ending in a letter, digit or closing bracket. Brackets must
                // be well formed and "__" is not allowed. There is no length limit, and an empty
                // name passes because neither length test applies.
                if (tagName.Length == 1 && !Regex.IsMatch(tagName, "^[a-zA-Z]$")
                    || (tagName.Length > 1 && (!Regex.IsMatch(tagName.ToString(), "^[a-zA-Z_][a-z0-9A-Z_.,:\\[\\]]*[a-z0-9A-Z\\]]$")
                    || tagName.Contains("__") || !IsArrayBracket(tagName) || CommonHelper.IsEndWithDotAndNumber(tagName))))
                {
                    isOK = false;
                }
            }

            return isOK;
        }

        /// <summary>
        /// Accepts only non-nested, balanced brackets. Each "[" needs no bracket already open, and
        /// its content up to the next "]" must be accepted by CommonHelper.IsArrayNumberString;
        /// each "]" must close exactly one. "a[[1]]" fails at the second "[", "a]" fails at once,
        /// and "a[1" fails at the end with a bracket still open.
        /// </summary>
        private static bool IsArrayBracket(string text)
        {
            bool isValid = true;
            uint numBracket = 0;
            for(int i = 0; i < text.Length; i++)
            {
                if (text[i].ToString() == "[")
                {
                    if (numBracket > 0)
                    {
                        isValid = false;
                        break;
                    }

                    // The index is relative to i, so the content is the closeBracketIndex - 1
                    // characters after the "[". With no later "]", the content check is skipped.
                    int closeBracketIndex = text.Substring(i).IndexOf("]");

                    if (closeBracketIndex > 0 && !CommonHelper.IsArrayNumberString(text.Substring(i + 1, closeBracketIndex - 1)))
                    {
                        isValid = false;
                        break;
                    }

                    numBracket++;
                }
                else if (text[i].ToString() == "]")
                {
                    if (numBracket != 1)
                    {
                        isValid = false;
                        break;
                    }
                    numBracket--;
                }
            }
            return (isValid && numBracket == 0);
        }

        /// <summary>
        /// Matches one to three unsigned integers in brackets with no spaces: "[4]" and "[2,3,4]"
        /// pass, while "[1,2,3,4]" and "[ 4]" fail.
        /// </summary>
        public static bool ValidateDimensions(string dimensionStr)
        {
            return Regex.IsMatch(dimensionStr, "^\\[([0-9]+,){0,2}[0-9]+\\]$");
        }

        /// <summary>
        /// Fills dimArray with length integers parsed from between the first "[" and the first "]".
        /// When onlyGetDim is true, each value must also lie between 1 and 65535, so "T[0]" and
        /// "T[65536]" parse but fail. A parse error returns false, with the failing entry and those
        /// after it left zero.
        /// </summary>
        public static bool ValidateDimension(int length, string dataType, bool onlyGetDim, out int[] dimArray)
        {
            bool isOK = true;
            dimArray = new int[length];
            try
            {
                int openBracketIndex = dataType.IndexOf("[");
                int closeBracketIndex = dataType.IndexOf("]");

                string[] bracketElements = dataType.Substring(openBracketIndex + 1, closeBracketIndex - 1 - openBracketIndex).Split(',');

                for (int i = 0; i < length; i++)
                {
                    dimArray[i] = Convert.ToInt32(bracketElements.GetValue(i));
                }
                if (onlyGetDim)
                {
                    foreach (int item in dimArray)
                    {
                        if (item <= 0 || item >= 65536)
                        {
                            isOK = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                isOK = false;
            }

            return isOK;
        }

        /// <summary>
        /// Uses the longest full path any sub-tag can reach. Controller tags allow 256 characters.
        /// Program tags allow 248 including the program name and a dot, so in a scope named
        /// "MainProgram" the path may be at most 236.
        /// </summary>
        public bool ValidateTotalLengthForTagIncludeSubTags(string tagName, string scope, string dataType, string dimensionString)
        {
            bool isOK = true;
            int allTagLength = GetTagTotalLength(tagName, dataType, dimensionString);
            if ((scope == "Controller" && allTagLength > 256) ||
                    (scope != "Controller" && (scope + ".").Length + allTagLength > 248))
            {
                isOK = false;
            }

            return isOK;
        }

        /// <summary>
        /// Returns the length of the longest sub-tag path: the name, plus the bracket text for the
        /// highest index, plus the longest member path found recursively. A tag "Tag" of "Pump[10]"
        /// whose only member is "Value" of DINT gives 3 + 3 for "[9]" + 6 for ".Value", which is
        /// 12, the length of "Tag[9].Value".
        /// </summary>
        private int GetTagTotalLength(string tagName, string dataType, string dimensionString)
        {
            int curFullCadValue = tagName.Length;
            curFullCadValue += GetDimensionArrayTotalLength(dimensionString);

            List<UserDataType> subDataTypes = null;
            // Add-on parameters are used only when the type has no PDT or user members.
            AddOnInformation addOn = addonInformationList.Where(item => item.AddOnName == dataType).FirstOrDefault();
            if (pdtTypeDict.ContainsKey(dataType))
            {
                subDataTypes = pdtTypeDict[dataType].SubDataTypes;
            }
            else if (userDataTypeDict.ContainsKey(dataType))
            {
                userDataTypeDict.TryGetValue(dataType, out subDataTypes);
            }

            int subFullCadValue = 0;
            int compareLength = 0;
            string originalDT = dataType;
            if (subDataTypes!=null && subDataTypes.Count > 0)
            {
                foreach (UserDataType subDataType in subDataTypes)
                {
                    tagName = subDataType.Name;
                    dataType = subDataType.DataType;
                    // A false result means a member uses the containing type itself; the loop
                    // stops with the 256 set there.
                    if(!IsValidLength(ref dataType, originalDT, ref subFullCadValue, ref compareLength, ref dimensionString, tagName))
                    {
                        break;
                    }
                }
                curFullCadValue += subFullCadValue;
            }
            else if (addOn != null)
            {
                foreach (var param in addOn.Parameters)
                {
                    tagName = param.AddOnParameterName;
                    var localTag = addOn.LocalTags.Where(t => t.LocalTagName == param.Type).FirstOrDefault();
                    dataType = localTag == null ? param.Type : localTag.Type;
                    if (!IsValidLength(ref dataType, originalDT, ref subFullCadValue, ref compareLength, ref dimensionString, tagName))
                    {
                        break;
                    }
                }
                curFullCadValue += subFullCadValue;
            }
            return curFullCadValue;
        }

        /// <summary>
        /// Updates the running maximum with one member's path length, counting the member's own
        /// subtree and a dot, and moves the member's dimensions into dimensionString. If the
        /// member's type text equals the containing type, the maximum becomes 256 and false is
        /// returned, which pushes the total past both scope limits.
        /// </summary>
        private bool IsValidLength(ref string dataType, string originalDataType, ref int memberMaxLength, ref int memberLength, ref string dimensionString, string tagName)
        {
            bool isValid = true;
            if (String.Equals(dataType, originalDataType))
            {
                memberMaxLength = 256;
                isValid = false;
                return isValid;
            }
            if (dataType.Contains("["))
            {
                int openBracketIndex = dataType.IndexOf("[");
                dimensionString = dataType.Substring(openBracketIndex);
                dataType = dataType.Substring(0, openBracketIndex);
            }
            else
            {
                dimensionString = string.Empty;
            }
            // The 1 is the dot before the member name. For example, "Arr" of "DINT[5]" gives 3 + 3
            // + 1 = 7, the length of ".Arr[4]".
            memberLength = GetTagTotalLength(tagName, dataType, dimensionString) + 1;
            if (memberMaxLength < memberLength)
            {
                memberMaxLength = memberLength;
            }
            return isValid;
        }
        
        /// <summary>
        /// Length of the bracket text for the highest index in each dimension: two brackets, a
        /// comma between dimensions, and the digits of each size minus one. "[10,100]" gives 2 + 1
        /// + 1 + 2 = 6, the length of "[9,99]"; no dimensions gives 0.
        /// </summary>
        private int GetDimensionArrayTotalLength(string dimensionString)
        {
            int dimValue = 0;
            if (!string.IsNullOrEmpty(dimensionString))
            {
                int[] dimArray;
                ValidateDimension(dimensionString.Split(',').Length, dimensionString, true, out dimArray);
                dimValue = dimArray.Length - 1;
                dimValue += 2;

                for (int i = 0; i < dimArray.Length; i++)
                {
                    dimValue += (dimArray[i] - 1).ToString().Length;
                }
            }

            return dimValue;
        }
        #endregion
    }
}
