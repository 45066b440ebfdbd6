/*
 * Reads a controller export or a CSV tag list and writes its tags as Device entries under
 * per-scope Scope nodes of the tag XML file in the working folder, then saves that file through
 * the document. The constructor loads the member layouts of known data types from a configuration
 * profile. Read picks the parser from the dialog filter or the file extension. The L5K parser
 * first collects DATATYPE blocks into UserDataTypes and then reads the file again for tags. Both
 * parsers pass each tag to WriteTagInformation, which validates it, rejects duplicates at scope
 * level and recurses into array elements and structure members. activeScope, DimInfo and the
 * dialog's skip box are instance state that these recursive calls read and change as they go.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Windows.Forms;
using Common;
using Common.ConfigurationReader;
using System.Xml;
using DevComponents.DotNetBar;
using Data;
using System.Drawing;

#endregion

namespace Data.Core
{
    #region Class ImportABTag
    /// <summary>
    /// Imports tag definitions from an exported controller project (.L5K) or a CSV tag list into
    /// the document's tag XML file. Arrays, structures and user-defined types are written as nested
    /// Device elements, one per member. Both files are read in the system's ANSI code page
    /// (Encoding.Default), not UTF-8.
    /// </summary>
    public class ImportABTag
    {
        #region Private and Public member variables

        /// <summary>
        /// Assigned only when the constructor receives a TCEDocument, as are TagFileName and
        /// ActiveDocumentManager; the parse methods read all three, so they expect that kind of
        /// document.
        /// </summary>
        Document ActiveDocument;
        DocumentManager ActiveDocumentManager;
        /// <summary>
        /// Filled once from the configuration profile: each section name is a data type, and its
        /// key/value pairs are member name and member data type. Values of the section named CUSTOM
        /// list the types that expand through two levels of sections. WriteTagElements and
        /// WriteTagInformation index CUSTOM directly, so the configuration is expected to contain
        /// it.
        /// </summary>
        Dictionary<string, Dictionary<string, string>> MemberType = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// Out targets for TryGetValue, shared by every recursion level. A foreach keeps its own
        /// reference to the dictionary it started on, so a recursive call that reassigns these
        /// fields does not disturb an enumeration already running.
        /// </summary>
        Dictionary<string, string> Level1MemberType = new Dictionary<string, string>();
        Dictionary<string, string> Level2MemberType = new Dictionary<string, string>();
        /// <summary>
        /// Exposes the same dictionary the L5K parser fills; setting it replaces the lookup used
        /// for user types by validation and expansion.
        /// </summary>
        public Dictionary<string, List<MemberUserDataTypes>> UserDataTypesList
        {
            get { return UserDataTypes; }
            set { UserDataTypes = value; }
        }
        /// <summary>
        /// Keyed by DATATYPE name, with members in file order. It is never cleared, so types from
        /// earlier imports stay known, and a later block whose name is already present is ignored.
        /// </summary>
        Dictionary<string, List<MemberUserDataTypes>> UserDataTypes = new Dictionary<string, List<MemberUserDataTypes>>();
        List<MemberUserDataTypes> mDataTypeList = new List<MemberUserDataTypes>();
        /// <summary>
        /// Scope id of the tag being written: CONTROLLER or a program name. ValidateTagNameLength
        /// measures against it, and the length-error handler uses it to find the scope to trim.
        /// </summary>
        string activeScope = string.Empty;
        string TagFileName = string.Empty;
        string WorkingPath = string.Empty;
        /// <summary>
        /// Dim value for a Device whose type has no brackets. The array loop sets it to the element
        /// index before recursing and clears it afterwards, so members of that element that lack
        /// brackets of their own also get the index, until an inner array loop clears it.
        /// </summary>
        string DimInfo = string.Empty;
        /// <summary>
        /// Set when a name that is too long is met. True only when its parent Device was already
        /// appended, so the last child of the active scope is incomplete.
        /// </summary>
        bool lastTagIncomplete = false;
        System.Windows.Forms.IWin32Window dummyWindow;
        /// <summary>
        /// Once its chkSkip box is checked, every later message of the import is silenced. Read
        /// replaces the box only when it shows the file dialog, so a call with a file name keeps
        /// the earlier skip choice.
        /// </summary>
        CustomMessageBox customMsgBox = new CustomMessageBox();
        #endregion

        #region ImportABTag Constructor

        /// <summary>
        /// With any other kind of document, the instance is left without document, manager, file
        /// name or loaded types. Otherwise the loaded member map and this instance are stored on
        /// the document.
        /// </summary>
        public ImportABTag(Document document, DocumentManager documentManager, string tagFileName)
        {

            if (document is TCEDocument)
            {
                ActiveDocument = document;
                TagFileName = tagFileName;
                LoadABTagMemberInfo();
                ActiveDocument.MemberTypeCollection = MemberType;
                ActiveDocument.ABTagInstance = this;
                ActiveDocumentManager = documentManager;
            }
        }

        #endregion

        #region Method LoadABTagMemberInfo
        /// <summary>
        /// Method to load the Member information from the Configuration File
        /// </summary>
        private void LoadABTagMemberInfo()
        {
            // The profile named by the TCE.ini resource string gives, under DATATYPE/AB_TAG, the
            // file name of the member configuration; an empty value leaves MemberType empty.
            string configFile = Configuration.Default.Profiles[Common.Multilang.ResourceManager.Instance.GetString("TCE.ini")].GetValue("DATATYPE", "AB_TAG", string.Empty);
            if (!string.IsNullOrEmpty(configFile))
            {
                if (Configuration.Default.SetProfileInfo(ConfigType.Local, configFile))
                {
                    // The profile is pointed at the Cfg folder below the application's startup
                    // path; if no file exists there, MemberType stays empty.
                    Configuration.Default.Profiles[configFile].Name = string.Format(@"{0}\TCE.Config\Cfg\{1}", Application.StartupPath, configFile);
                    if (File.Exists(Configuration.Default.Profiles[configFile].Name))
                    {
                        // Sections are cleared before Read, so only sections from this read are
                        // copied below.
                        Configuration.Default.Profiles[configFile].Sections.Clear();
                        Configuration.Default.Profiles[configFile].Read();
                        foreach (KeyValuePair<string, Common.ConfigurationReader.Section> section in Configuration.Default.Profiles[configFile].Sections)
                        {
                            Dictionary<string, string> subMemberTypeDataCollection = new Dictionary<string, string>();
                            foreach (KeyValuePair<string, string> keyPair in section.Value.KeyValueItem)
                            {
                                // Each section is copied into a new dictionary, so MemberType
                                // holds no section objects of the profile.
                                subMemberTypeDataCollection.Add(keyPair.Key, keyPair.Value);
                            }
                            MemberType.Add(section.Key, subMemberTypeDataCollection);
                        }
                    }
                }
            }
        }
        #endregion

        #region Method Read
        /// <summary>
        /// Read method
        /// </summary>
        /// <param name="fileName">File name</param>
        /// <returns>Boolean value </returns>
        public bool Read(string fileName)
        {
            // Returns false only when the dialog is cancelled. Every other path returns true, even
            // when parsing reported errors or the chosen filter index is neither 1 nor 2.
            if (string.IsNullOrEmpty(fileName))
            {
                customMsgBox = new CustomMessageBox();
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Title = Common.Multilang.ResourceManager.Instance.GetString("IMPORT_TITLE_0");
                openFileDialog.Filter = Common.Multilang.ResourceManager.Instance.GetString("IMPORT_ABFILTER_0");
                openFileDialog.FilterIndex = 1;
                openFileDialog.RestoreDirectory = true;
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // Filter index 1 selects the L5K parser and index 2 the CSV parser.
                    if (openFileDialog.FilterIndex == 1)
                    {
                        ParseL5kFileAndWriteABTagFile(openFileDialog.FileName);
                    }
                    else if (openFileDialog.FilterIndex == 2)
                    {
                        ParseCSVFileAndWriteABTagFile(openFileDialog.FileName);
                    }
                    return true;
                }
            }
            else
            {
                // Without a dialog, the extension decides, ignoring case: .L5K goes to the L5K
                // parser, and any other extension, or none, goes to the CSV parser.
                if (Path.GetExtension(fileName).ToUpper() == ".L5K") ParseL5kFileAndWriteABTagFile(fileName);
                else ParseCSVFileAndWriteABTagFile(fileName);
                return true;
            }
            return false;
        }
        #endregion

        #region Method ParseL5kFileAndWriteABTagFile
        /// <summary>
        /// This Method used to Load the L5k File
        /// </summary>
        /// <param name="FileName">File name of input file</param>
        private void ParseL5kFileAndWriteABTagFile(string FileName)
        {
            // The existing tag file is loaded outside the try, so a missing or malformed file
            // reaches the caller and nothing is saved. With XmlResolver null, no external
            // resources are resolved while loading.
            XmlDocument ABTagXMLDocument = new XmlDocument();
            ABTagXMLDocument.XmlResolver = null;
            ABTagXMLDocument.Load(Path.Combine(ActiveDocumentManager.WorkingPath, TagFileName));
            try
            {
                // First pass: every DATATYPE block is collected into UserDataTypes before any tag
                // is written, so a tag can use a type defined anywhere in the file.
                using (StreamReader inputStreamReader = new StreamReader(FileName, Encoding.Default))
                {
                    string dataStr;
                    string datatypeName = string.Empty;
                    string classValue = string.Empty;
                    MemberUserDataTypes userdatatype = new MemberUserDataTypes();
                    List<MemberUserDataTypes> userdatatypes = new List<MemberUserDataTypes>();
                    while ((dataStr = inputStreamReader.ReadLine()) != null)
                    {
                        // Split(' ') turns leading spaces into an empty first token, so a keyword
                        // matches only at the very start of a line; the same holds for every
                        // keyword test below.
                        if (dataStr.Split(' ').GetValue(0).ToString().Trim() == "DATATYPE")
                        {
                            // Initially read the Datatype collection and store that in a Dictionary type.

                            if (dataStr.Contains("FamilyType"))
                            {
                                // Example: 'DATATYPE MyStr (FamilyType := StringFamily)' splits
                                // into DATATYPE, MyStr, (FamilyType, := and StringFamily), so
                                // token 4 without its ')' is StringFamily. classValue is not reset
                                // per block, so a header without FamilyType keeps the previous
                                // value.
                                classValue = dataStr.Split(' ').GetValue(4).ToString().Trim();
                                if (classValue.EndsWith(")"))
                                {
                                    classValue = classValue.Remove(classValue.Length - 1);
                                }
                            }
                            datatypeName = dataStr.Split(' ').GetValue(1).ToString().Trim();

                            // A fresh list per block. It is stored under datatypeName once
                            // END_DATATYPE or the end of the file is reached.
                            userdatatypes = new List<MemberUserDataTypes>();
                            while ((dataStr = inputStreamReader.ReadLine()) != null)
                            {
                                // END_DATATYPE is compared after trimming the whole line, so it
                                // may be indented.
                                if (dataStr.ToString().Trim() == "END_DATATYPE")
                                {
                                    break;
                                }
                                else
                                {
                                    // Any line containing Hidden is not taken as a member.
                                    if (!dataStr.Contains("Hidden"))
                                    {
                                        userdatatype = new MemberUserDataTypes();
                                        string[] Values = null;
                                        // A member ending in ';' fits on one line. Otherwise the
                                        // line is either a header continuation carrying FamilyType
                                        // (token 14; no member is added) or a member whose text
                                        // runs on until a ';'.
                                        if (dataStr.EndsWith(";"))
                                            Values = dataStr.Split(' ');
                                        else
                                        {
                                            if (dataStr.Contains("FamilyType"))
                                            {
                                                classValue = dataStr.Split(' ').GetValue(14).ToString().Trim();
                                                if (!classValue.EndsWith(")"))
                                                    continue;
                                                else
                                                {
                                                    classValue = classValue.Remove(classValue.Length - 1);
                                                    continue;
                                                }
                                            }
                                            // Continuation lines are appended with no separator,
                                            // so the split below sees the joined text.
                                            string line = GetMultilineText(dataStr, inputStreamReader, ";");
                                            Values = line.Split(' ');
                                        }
                                        // Example: 'SINT Data[82];' gives Values 'SINT' and
                                        // 'Data[82];', so TagName is Data and DataType is SINT
                                        // plus '[82]', that is SINT[82]. A member without
                                        // brackets, such as 'DINT Count;', becomes Count of type
                                        // DINT.
                                        if (Values[1].Contains("["))
                                        {
                                            userdatatype.TagName = Values[1].Split('[').GetValue(0).ToString().Trim();
                                            if (Values[1].EndsWith(";"))
                                                userdatatype.DataType = Values[0].Trim() + Values[1].Remove(Values[1].LastIndexOf(";")).Substring(Values[1].Remove(Values[1].LastIndexOf(";")).IndexOf("["), Values[1].Remove(Values[1].LastIndexOf(";")).Length - Values[1].Remove(Values[1].LastIndexOf(";")).IndexOf("[")).ToString().Trim();
                                            else
                                            {
                                                // This branch applies when the bracketed token is
                                                // not the last one, as when attributes follow it. In
                                                // a StringFamily type, the element type then becomes
                                                // SINT(STRING), which WriteTagInformation expands
                                                // specially.
                                                if (classValue == "StringFamily")
                                                    Values[0] = "SINT(STRING)";
                                                userdatatype.DataType = Values[0].Trim() + Values[1].Substring(Values[1].IndexOf("["), Values[1].Length - Values[1].IndexOf("[")).ToString().Trim();
                                            }
                                        }
                                        else
                                        {
                                            if (Values[1].EndsWith(";"))
                                                userdatatype.TagName = Values[1].Remove(Values[1].LastIndexOf(";"));
                                            else
                                                userdatatype.TagName = Values[1].Trim();
                                            userdatatype.DataType = Values[0].Trim();
                                        }
                                        userdatatypes.Add(userdatatype);
                                    }
                                }
                            }
                            if (!UserDataTypes.ContainsKey(datatypeName))
                            UserDataTypes.Add(datatypeName, userdatatypes);
                        }
                    }
                    // The collected types are handed to the document once the first pass ends.
                    ActiveDocument.UserDataTypes = UserDataTypes;
                }
                // Second pass: the file is read again from the start, and the tags of each scope
                // are written.
                using (StreamReader reader = new StreamReader(FileName, Encoding.Default))
                {
                    string line;
                    XmlNode ScopesNode = ABTagXMLDocument.CreateElement("Scopes");
                    // The Scopes element is added after the root's last child only when it is
                    // absent; otherwise the existing one is used, so an import adds to what the
                    // file already holds. The XPath assumes the root element is TagInfo.
                    if (ABTagXMLDocument.DocumentElement.SelectSingleNode("/TagInfo/Scopes") == null)
                    {
                        ABTagXMLDocument.DocumentElement.InsertAfter(ScopesNode, ABTagXMLDocument.DocumentElement.LastChild);
                    }
                    else
                    {
                        ScopesNode = ABTagXMLDocument.DocumentElement.SelectSingleNode("/TagInfo/Scopes");
                    }
                    // Stays null until a CONTROLLER or PROGRAM line is read. TAG blocks are
                    // expected after one of them, since the duplicate check walks this node's
                    // children.
                    XmlNode scopeNode = null;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // A Scope found by id is reused, so tags already in it count for the
                        // duplicate check.
                        if (line.Split(' ').GetValue(0).ToString().Trim() == "CONTROLLER")
                        {
                            activeScope = "CONTROLLER";
                            string abtagnodeName = "/TagInfo/Scopes/Scope[@id='{0}']";
                            abtagnodeName = string.Format(abtagnodeName, activeScope);
                            if (ABTagXMLDocument.SelectSingleNode(abtagnodeName) == null)
                            {
                                scopeNode = ABTagXMLDocument.CreateElement("Scope");
                                XmlAttribute attribute = ABTagXMLDocument.CreateAttribute("id");
                                attribute.Value = "CONTROLLER";
                                scopeNode.Attributes.Append(attribute);
                                ScopesNode.AppendChild(scopeNode);
                            }
                            else
                            {
                                scopeNode = ABTagXMLDocument.SelectSingleNode(abtagnodeName);
                            }
                        }
                        else if (line.Split(' ').GetValue(0).ToString().Trim() == "PROGRAM")
                        {
                            // Token 1 of the PROGRAM line is both the Scope id and the activeScope
                            // used for length checks.
                            string abtagnodeName = "/TagInfo/Scopes/Scope[@id='{0}']";
                            abtagnodeName = string.Format(abtagnodeName, line.Split(' ').GetValue(1).ToString().Trim());
                            activeScope = line.Split(' ').GetValue(1).ToString().Trim();

                            if (ABTagXMLDocument.SelectSingleNode(abtagnodeName) == null)
                            {
                                scopeNode = ABTagXMLDocument.CreateElement("Scope");
                                XmlAttribute attribute = ABTagXMLDocument.CreateAttribute("id");
                                attribute.Value = line.Split(' ').GetValue(1).ToString().Trim();
                                scopeNode.Attributes.Append(attribute);
                                ScopesNode.AppendChild(scopeNode);
                            }
                            else
                            {
                                scopeNode = ABTagXMLDocument.SelectSingleNode(abtagnodeName);
                            }

                            // Inside a program, only TAG blocks are read; every other line up to
                            // END_PROGRAM is passed over.
                            while ((line = reader.ReadLine()) != null)
                            {
                                if (line.Split(' ').GetValue(0).ToString().Trim() == "END_PROGRAM")
                                {
                                    break;
                                }
                                else if (line.Split(' ').GetValue(0).ToString().Trim() == "TAG")
                                {
                                    while ((line = reader.ReadLine()) != null)
                                    {
                                        if (line.Split(' ').GetValue(0).ToString().Trim() == "END_TAG")
                                        {
                                            break;
                                        }
                                        else if (line.Split(' ').GetValue(1).ToString().Trim() == "OF") // Alias tag
                                        {
                                            // A line whose second token is OF is an alias, which
                                            // is only reported and never written. Every line in a
                                            // TAG block needs a second space-separated token, or
                                            // GetValue(1) throws and the general handler below
                                            // ends the import.
                                            if (!customMsgBox.chkSkip.Checked)
                                            {
                                                // The alias name shown is the text before the first
                                                // ':' or space.
                                                customMsgBox.ShowDialog(dummyWindow, string.Format(Common.Multilang.ResourceManager.Instance.GetString("INVALID_ALIAS_0"), line.Split(": ".ToCharArray()).GetValue(0).ToString().Trim()), Common.Multilang.ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"), SystemIcons.Error);
                                            }
                                        }
                                        else if (line.EndsWith(";"))
                                        {
                                            // A declaration on one line goes straight to
                                            // WriteTagElements.
                                            WriteTagElements(line, ABTagXMLDocument, scopeNode);
                                        }
                                        else
                                        {
                                            // Otherwise lines are joined until one ends with ';'.
                                            string line1 = GetMultilineText(line, reader, ";");
                                            if (line != null)
                                            {
                                                WriteTagElements(line1, ABTagXMLDocument, scopeNode);
                                            }
                                        }
                                    }
                                }

                            }
                        }
                        else if (line.Split(' ').GetValue(0).ToString().Trim() == "TAG")
                        {
                            // A TAG block outside PROGRAM is handled the same way and goes into
                            // the current scopeNode, which is the controller scope once a
                            // CONTROLLER line has been read.
                            while ((line = reader.ReadLine()) != null)
                            {
                                if (line.Split(' ').GetValue(0).ToString().Trim() == "END_TAG")
                                {
                                    break;
                                }
                                else if (line.Split(' ').GetValue(1).ToString().Trim() == "OF") // Alias tag
                                {
                                    if (!customMsgBox.chkSkip.Checked)
                                    {
                                        customMsgBox.ShowDialog(dummyWindow, string.Format(Common.Multilang.ResourceManager.Instance.GetString("INVALID_ALIAS_0"), line.Split(": ".ToCharArray()).GetValue(0).ToString().Trim()), Common.Multilang.ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"), SystemIcons.Error);
                                    }
                                }
                                else if (line.EndsWith(";"))
                                {
                                    WriteTagElements(line, ABTagXMLDocument, scopeNode);
                                }
                                else
                                {
                                    string line1 = GetMultilineText(line, reader, ";");
                                    WriteTagElements(line1, ABTagXMLDocument, scopeNode);
                                }
                            }
                        }
                        else if (line.Split(' ').GetValue(0).ToString().Trim() == "MODULE")
                        {
                            // Modules are only reported. For each non-local module, the first
                            // CatalogNumber in its text up to ')' is shown in a message, and
                            // nothing is written to the tag file.
                            if (line.Split(' ').GetValue(1).ToString().ToUpper().Trim() != "LOCAL")
                            {
                                string HostModuleName = line.Split(' ').GetValue(1).ToString().Trim();
                                string catalogNumber;
                                string module = GetMultilineText(line, reader, ")");
                                foreach (string value in module.Split(",".ToCharArray()))
                                {
                                    if (value.Contains("CatalogNumber"))
                                    {
                                        // Once skip is checked, the search stops without a
                                        // message.
                                        if (customMsgBox.chkSkip.Checked) { break; }
                                        else
                                        {
                                            // Splitting on ':' and '=' as separate characters
                                            // turns 'CatalogNumber := "ABC"' into 'CatalogNumber
                                            // ', an empty string and ' "ABC"', so token 2 with
                                            // quotes removed is ABC.
                                            catalogNumber = value.Split(":=".ToCharArray()).GetValue(2).ToString().Trim().Replace("\"", "");
                                            customMsgBox.ShowDialog(dummyWindow, string.Format(Common.Multilang.ResourceManager.Instance.GetString("INVALID_MODULE_0"), HostModuleName, catalogNumber), Common.Multilang.ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"), SystemIcons.Error);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Reached only when both passes finish; the imported file name is recorded only on
                // this path.
                ActiveDocument.ABTagImportedFile = Path.GetFileName(FileName);
                ActiveDocument.SaveABTagFile(ABTagXMLDocument, Path.Combine(ActiveDocumentManager.WorkingPath, TagFileName), false);
            }
            catch (InvalidTagNameLengthException)
            {
                // A name that is too long aborts the whole import. When the name belongs to a
                // member, the incomplete last child of the active scope is removed before saving
                // whatever was written up to that point.
                if (lastTagIncomplete && ABTagXMLDocument.SelectSingleNode(string.Format("/TagInfo/Scopes/Scope[@id='{0}']", activeScope)) != null)
                {
                    // The scope's last child is the top-level Device, so removing it drops that
                    // tag with every member written so far, not only the failing member.
                    ABTagXMLDocument.SelectSingleNode(string.Format("/TagInfo/Scopes/Scope[@id='{0}']", activeScope)).RemoveChild(ABTagXMLDocument.SelectSingleNode(string.Format("/TagInfo/Scopes/Scope[@id='{0}']", activeScope)).LastChild);
                }
                // No further message is shown here; ValidateTagNameLength already showed one
                // unless skip was checked.
                ActiveDocument.SaveABTagFile(ABTagXMLDocument, Path.Combine(ActiveDocumentManager.WorkingPath, TagFileName), false);
            }
            catch (Exception)
            {
                // Any other failure, including one in the first pass, still saves what was written
                // before the message appears.
                ActiveDocument.SaveABTagFile(ABTagXMLDocument, Path.Combine(ActiveDocumentManager.WorkingPath, TagFileName), false);
                MessageBoxEx.Show(Common.Multilang.ResourceManager.Instance.GetString("INVALID_FILE_0"), Common.Multilang.ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// To Get values betwwen two delimeters
        /// </summary>
        /// <param name="line"></param>
        /// <param name="reader"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        private string GetMultilineText(string line, TextReader reader, string condition)
        {
            // Returns line plus every following line, up to and including the first one that ends
            // with condition, with nothing inserted between them. If line already ends with
            // condition, it is returned alone; at end of input, the text read so far is returned.
            // Example: 'A : DINT' then ' := 0;' with condition ';' gives 'A : DINT := 0;'.
            StringBuilder dataStr = new StringBuilder();
            dataStr.Append(line);
            while (!line.EndsWith(condition))
            {
                line = reader.ReadLine();
                if (line == null)
                    break;
                dataStr.Append(line);
            }
            return dataStr.ToString();
        }
        #endregion

        #region Method ParseCSVFileAndWriteABTagFile
        /// <summary>
        /// This Method used to Load the CSV File
        /// </summary>
        /// <param name="FileName">File name of input file</param>
        private void ParseCSVFileAndWriteABTagFile(string FileName)
        {
            // As in the L5K parser, the tag file is loaded outside the try, and Scopes is created
            // only when missing.
            XmlDocument ABTagXMLDocument = new XmlDocument();
            ABTagXMLDocument.XmlResolver = null;
            ABTagXMLDocument.Load(Path.Combine(ActiveDocumentManager.WorkingPath, TagFileName));
            try
            {
                using (StreamReader reader = new StreamReader(FileName, Encoding.Default))
                {
                    XmlNode ScopesNode = ABTagXMLDocument.CreateElement("Scopes");
                    if (ABTagXMLDocument.DocumentElement.SelectSingleNode("/TagInfo/Scopes") == null)
                    {
                        ABTagXMLDocument.DocumentElement.InsertAfter(ScopesNode, ABTagXMLDocument.DocumentElement.LastChild);
                    }
                    else
                    {
                        ScopesNode = ABTagXMLDocument.DocumentElement.SelectSingleNode("/TagInfo/Scopes");
                    }
                    string dataStr;
                    // Each row is offered to WriteCSVFile, which reads on by itself while rows
                    // belong to a SCOPE section; rows before the first SCOPE header are not
                    // written.
                    while ((dataStr = reader.ReadLine()) != null)
                    {
                        WriteCSVFile(dataStr, reader, ABTagXMLDocument, ScopesNode);
                    }
                }
                ActiveDocument.SaveABTagFile(ABTagXMLDocument, Path.Combine(ActiveDocumentManager.WorkingPath, TagFileName), false);
            }
            catch (Exception ex)
            {
                // Failures are caught after saving what was written, and no message is shown.
                ActiveDocument.SaveABTagFile(ABTagXMLDocument, Path.Combine(ActiveDocumentManager.WorkingPath, TagFileName), false);
            }
        }

        /// <summary>
        /// Handles one SCOPE header row and the tag rows that follow it. Columns used: [1] scope
        /// (blank for the controller), [2] tag name, [4] data type. It recurses when the next row
        /// is another SCOPE header.
        /// </summary>
        private void WriteCSVFile(string line, TextReader reader, XmlDocument w, XmlNode rootNode)
        {
            // This is a plain comma split, so quoted fields holding commas come apart; the repair
            // steps below rejoin them for the description and the data type.
            string[] args = line.Split(",".ToCharArray());
            string abtagnodeName;
            string[] statement;
            bool endReading = false;
            bool nextStaement = false;
            XmlNode scopeNode = null;

            // to read the scope
            if (args.Length > 2)
            {
                // The header must carry SCOPE in column 1 without quotes, because the raw field is
                // compared.
                if (args[1] == "SCOPE")
                {
                    line = reader.ReadLine();
                    statement = line.Split(",".ToCharArray());
                    // Rows are taken while they have more than two columns and are not another
                    // header. Column 4 is read on every row, so tag rows need at least five
                    // columns.
                    while (statement.Length > 2 && statement[1] != "SCOPE")
                    {
                        // Each row gives its scope name in column 1. A blank value means
                        // controller scope.
                        activeScope = statement[1].Replace("\"", "").Trim() == string.Empty ? "CONTROLLER" : statement[1].Replace("\"", "").Trim();
                        abtagnodeName = "/TagInfo/Scopes/Scope[@id='{0}']";
                        abtagnodeName = string.Format(abtagnodeName, activeScope);
                        // A Scope element is created the first time its id is met and reused
                        // afterwards, so consecutive rows may switch scope freely.
                        if (w.SelectSingleNode(abtagnodeName) == null)
                        {
                            scopeNode = w.CreateElement("Scope");
                            XmlAttribute att = w.CreateAttribute("id");
                            att.Value = activeScope;
                            scopeNode.Attributes.Append(att);
                            rootNode.AppendChild(scopeNode);
                        }
                        else
                        {
                            scopeNode = w.SelectSingleNode(abtagnodeName);
                        }
                        nextStaement = false;

                        // If column 4, without brackets and quotes, is not a configured type, the
                        // row is scanned for the first column that is. Columns from 3 up to that
                        // one are concatenated into column 3, and the rest shift so the type lands
                        // at index 4. Example: TAG,"",Speed,"slow, fast",DINT splits into six
                        // fields; DINT is found at 5, column 3 becomes "slow fast" and column 4
                        // becomes DINT.
                        if (MemberType.TryGetValue((statement[4].Contains("[") ? statement[4].Substring(0, statement[4].IndexOf("[")) : statement[4]).Replace("\"", "").Trim(), out Level1MemberType))
                        {
                        }
                        else
                        {
                            for (int count = 0; count < statement.Length; count++)
                            {
                                if (MemberType.TryGetValue((statement[count].Contains("[") ? statement[count].Substring(0, statement[count].IndexOf("[")) : statement[count]).Replace("\"", "").Trim(), out Level1MemberType))
                                {
                                    string[] statement1 = new string[statement.Length];
                                    statement1[0] = statement[0];
                                    statement1[1] = statement[1];
                                    statement1[2] = statement[2];
                                    for (int mergeindex = 3; mergeindex < count; mergeindex++)
                                    {
                                        statement1[3] += statement[mergeindex];
                                    }
                                    int index = 4;
                                    while (count < statement.Length)
                                    {
                                        statement1[index] = statement[count];
                                        count++;
                                        index++;
                                    }
                                    statement = statement1;
                                    break;
                                }
                            }

                        }


                        // A multi-dimensional type split by commas, such as "DINT[2,3]" arriving
                        // as '"DINT[2' and '3]"', is rejoined with commas from column 5, or from
                        // columns 5 and 6. The rebuilt row keeps only seven columns.
                        if (statement[4].Contains("[") && !statement[4].Contains("]"))
                        {
                            string[] statement1 = new string[7];
                            statement1[0] = statement[0];
                            statement1[1] = statement[1];
                            statement1[2] = statement[2];
                            statement1[3] = statement[3];
                            if (statement[4].Contains("[") && statement[5].Contains("]"))
                            {
                                statement1[4] = statement[4] + "," + statement[5];
                            }
                            else if (statement[4].Contains("[") && statement[6].Contains("]"))
                            {
                                statement1[4] = statement[4] + "," + statement[5] + "," + statement[6];
                            }

                            statement = statement1;
                        }

                        // Only configured types are written from CSV; names in UserDataTypes are
                        // not looked up here. CUSTOM types get includeParent true, so their arrays
                        // expand into elements; arrays of other types stay a single Device.
                        if (MemberType.TryGetValue((statement[4].Contains("[") ? statement[4].Substring(0, statement[4].IndexOf("[")) : statement[4]).Replace("\"", "").Trim(), out Level1MemberType))
                        {
                            if ((MemberType["CUSTOM"]).ContainsValue(statement[4].Replace("\"", "").Trim().Contains("[") ? statement[4].Replace("\"", "").Trim().Substring(0, statement[4].Replace("\"", "").Trim().IndexOf("[")) : statement[4].Replace("\"", "").Trim()))
                            {
                                WriteTagInformation(statement[2].Replace("\"", "").Trim(), statement[4].Replace("\"", "").Trim(), "N", w, scopeNode, true, true);
                            }
                            else
                            {
                                WriteTagInformation(statement[2].Replace("\"", "").Trim(), statement[4].Replace("\"", "").Trim(), "N", w, scopeNode, true, false);
                            }
                        }
                        else if (statement[0].Contains("TAG") && !customMsgBox.chkSkip.Checked)
                        {
                            // Rows whose column 0 contains TAG and whose type is unknown are
                            // reported; other rows with unknown types are passed over silently.
                            customMsgBox.ShowDialog(dummyWindow, string.Format(Common.Multilang.ResourceManager.Instance.GetString("INVALID_DATATYPE_0"), statement[4].Replace("\"", "").Trim(), statement[2].Replace("\"", "").Trim(), statement[4].Replace("\"", "").Trim()), Common.Multilang.ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"), SystemIcons.Error);
                        }
                        // nextStaement is cleared on every pass, so the next row is always read
                        // here.
                        if (!nextStaement)
                        {
                            line = reader.ReadLine();
                        }
                        if (line != null)
                        {
                            statement = line.Split(",".ToCharArray());
                        }
                        else
                        {
                            endReading = true;
                            break;
                        }
                    }
                    // End of input ends the whole import.
                    if (endReading)
                    {
                        return;
                    }
                    // Another header starts the next section through recursion, one level per
                    // header. A row with two or fewer columns ends the loop without recursion; the
                    // caller then reads on, ignoring rows until the next header.
                    if (statement.Length > 2)
                    {
                        if (statement[1] == "SCOPE")
                        {
                            WriteCSVFile(line, reader, w, rootNode);
                        }
                    }
                }
            }
        } // CSV Parse

        /// <summary>
        /// Takes one L5K tag declaration: the name is token 0 and the type token 2 of a space
        /// split. Example: 'Count : DINT := 0;' gives Count and DINT. Lines with fewer than three
        /// tokens or an empty first token are ignored.
        /// </summary>
        private void WriteTagElements(string line, XmlDocument w, XmlNode scopeNode)
        {
            // Bug 1050        
            List<MemberUserDataTypes> memberdataTypes = new List<MemberUserDataTypes>();
            List<MemberUserDataTypes> memberDataList = new List<MemberUserDataTypes>();
            string[] arguments = line.Split(" ".ToCharArray());
            if (arguments.Length >= 3 && !string.IsNullOrEmpty(arguments[0].Trim()))
            {
                string tagName = arguments[0].Trim();
                string dataType = arguments[2].Trim();
                // A dotted name is rejected with a message; dotted names are made only by member
                // expansion.
                if (tagName.Contains("."))
                {
                    if (!customMsgBox.chkSkip.Checked)
                    {
                        customMsgBox.ShowDialog(dummyWindow, string.Format(Common.Multilang.ResourceManager.Instance.GetString("INVALID_TAG_NAME_2"), tagName), Common.Multilang.ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"), SystemIcons.Error);
                    }
                    return;
                }
                // Types from DATATYPE blocks are marked IsUserDefined Y and fully expanded. CUSTOM
                // types are marked N and expanded. Any other type is marked N, and an array of it
                // stays a single Device.
                if (UserDataTypes.ContainsKey(dataType.Contains("[") ? dataType.Substring(0, dataType.IndexOf("[")) : dataType))
                {
                    WriteTagInformation(tagName, dataType, "Y", w, scopeNode, true, true);
                }
                // Custom data type
                else if ((MemberType["CUSTOM"]).ContainsValue(dataType.Contains("[") ? dataType.Substring(0, dataType.IndexOf("[")) : dataType))
                {
                    WriteTagInformation(tagName, dataType, "N", w, scopeNode, true, true);
                }
                else
                {
                    WriteTagInformation(tagName, dataType, "N", w, scopeNode, true, false);
                }
            }
        }

        /// <summary>
        /// Writes Tag information in the XML file.
        /// </summary>
        /// <param name="tagName">Tag name that has to be written in XML file.</param>
        /// <param name="dataType">DataType has to be written.</param>
        /// <param name="category">Category has to be written.</param>
        /// <param name="w">XML file in which the file has to be written.</param>
        /// <param name="scopeNode">Name of the Xml Node in which it has to be written.</param>
        public bool WriteTagInformation(string tagName, string dataType, string category, XmlDocument w, XmlNode scopeNode, bool CheckForDucplicate, bool includeParent)
        {
            // BIT is accepted in any case and stored as BOOL.
            if (dataType.ToUpper() == "BIT")
            {
                dataType = "BOOL";
            }
            // A failed check shows its message unless skipped and returns false. Inside an
            // expansion, this drops only this member; its parent and siblings stay.
            string strmsg = ValidateTagInformation(tagName, dataType);
            if (!string.IsNullOrEmpty(strmsg))
            {
                if (!customMsgBox.chkSkip.Checked)
                {
                    customMsgBox.ShowDialog(dummyWindow, strmsg, Common.Multilang.ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"), SystemIcons.Error);
                }
                return false;
            }
            // A too-long name cannot be skipped: it throws, and the L5K parser's handler ends the
            // import, while the CSV parser's general handler saves the tree as it is.
            // lastTagIncomplete records whether the parent is a Device, which means a partial
            // top-level Device is already in the scope.
            if (!ValidateTagNameLength(tagName, activeScope))
            {
                lastTagIncomplete = scopeNode != null && scopeNode.Name == "Device";
                throw new InvalidTagNameLengthException();
            }
            // Attributes are appended in this order; the duplicate check below reads
            // Attributes[0], so Tag must stay first.
            XmlNode deviceNode = w.CreateElement("Device");
            XmlAttribute deviceAttribute = w.CreateAttribute("Tag");
            deviceAttribute.Value = tagName;
            deviceNode.Attributes.Append(deviceAttribute);
            deviceAttribute = w.CreateAttribute("DataType");
            deviceAttribute.Value = dataType;
            deviceNode.Attributes.Append(deviceAttribute);
            deviceAttribute = w.CreateAttribute("IsUserDefined");
            deviceAttribute.Value = category;
            deviceNode.Attributes.Append(deviceAttribute);
            deviceAttribute = w.CreateAttribute("Used");
            deviceAttribute.Value = "0";
            deviceNode.Attributes.Append(deviceAttribute);
            deviceAttribute = w.CreateAttribute("Dim");
            // Dim is the bracket text of the type, so DINT[2,3] gives [2,3]; an element or member
            // without brackets takes DimInfo instead.
            if (dataType.Contains("["))
            {
                deviceAttribute.Value = dataType.Substring(dataType.IndexOf("["), (dataType.IndexOf("]") + 1) - (dataType.IndexOf("[")));
            }
            else
            {
                deviceAttribute.Value = DimInfo;
            }
            deviceNode.Attributes.Append(deviceAttribute);

            // Only top-level calls check for duplicates: names are compared with the scope's
            // existing children, ignoring case, and a match returns false without appending.
            // Recursive calls pass false.
            if (CheckForDucplicate)
            {
                foreach (XmlNode node in scopeNode.ChildNodes)
                {
                    if (node.Attributes[0].Value.ToUpper() == tagName.ToUpper())
                    {
                        if (!customMsgBox.chkSkip.Checked)
                        {
                            customMsgBox.ShowDialog(dummyWindow, Common.Multilang.ResourceManager.Instance.GetString("INVALID_TAG_NAME_4"), Common.Multilang.ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"), SystemIcons.Warning);
                        }
                        return false;
                    }
                }
            }
            // The Device is appended before its children are made, so a later failure leaves it in
            // the tree, where the L5K length handler finds it as the scope's last child.
            scopeNode.AppendChild(deviceNode);

            // includeParent only decides whether an array type is expanded into one child per
            // element; structure and user type members are expanded either way.
            if (dataType.Contains("[") && includeParent != false)
            {
                int[] Dimension;
                // The dimension count is the number of comma-separated parts of the type, and each
                // element gets the base type without brackets.
                ValidateDimension(dataType.Split(",".ToCharArray()).Length, dataType, true, out Dimension);
                dataType = dataType.Substring(0, dataType.IndexOf("["));
                // Example: A of DINT[2,3] gets children A[0,0], A[0,1], A[0,2], A[1,0], A[1,1] and
                // A[1,2], each with its index as Dim. With more than three dimensions, the
                // innermost test never matches and no elements are written.
                for (int index0 = 0; index0 < Dimension[0]; index0++)
                {
                    if (Dimension.Length == 1)
                    {
                        w.CreateElement("Device");
                        DimInfo = "[" + index0 + "]";
                        WriteTagInformation(tagName + "[" + index0 + "]", dataType, category, w, deviceNode, false, includeParent);
                        // For the SINT(STRING) element type, the index moves by two per pass, so
                        // only even indices get a Device.
                        if (dataType.Equals("SINT(STRING)"))
                        {
                            index0++;
                        }
                        DimInfo = string.Empty;
                    }
                    else
                    {
                        for (int index1 = 0; index1 < Dimension[1]; index1++)
                        {
                            if (Dimension.Length == 2)
                            {
                                w.CreateElement("Device");
                                DimInfo = "[" + index0 + "," + index1 + "]";
                                WriteTagInformation(tagName + "[" + index0 + "," + index1 + "]", dataType, category, w, deviceNode, false, includeParent);
                                DimInfo = string.Empty;
                            }
                            else
                            {
                                for (int index2 = 0; index2 < Dimension[2]; index2++)
                                {
                                    if (Dimension.Length == 3)
                                    {
                                        w.CreateElement("Device");
                                        DimInfo = "[" + index0 + "," + index1 + "," + index2 + "]";
                                        WriteTagInformation(tagName + "[" + index0 + "," + index1 + "," + index2 + "]", dataType, category, w, deviceNode, false, includeParent);
                                        DimInfo = string.Empty;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (MemberType.TryGetValue(dataType, out Level1MemberType))
            {
                // For a type listed in CUSTOM, each member whose value names another section gets
                // one child per entry of that section, all named tagName.member with that entry's
                // value as type. A member whose value names no section is skipped. Other
                // configured types give one child per key, with the key's value as type.
                if ((MemberType["CUSTOM"]).ContainsValue(dataType))
                {
                    foreach (KeyValuePair<string, string> dic in Level1MemberType)
                    {
                        if (MemberType.TryGetValue(dic.Value, out Level2MemberType))
                        {
                            foreach (KeyValuePair<string, string> subMemberTypes in Level2MemberType)
                            {
                                WriteTagInformation(tagName + "." + dic.Key, subMemberTypes.Value, category, w, deviceNode, false, includeParent);
                            }
                        }
                    }
                }
                else
                {
                    foreach (KeyValuePair<string, string> dic in Level1MemberType)
                    {
                        WriteTagInformation(tagName + "." + dic.Key, dic.Value, category, w, deviceNode, false, includeParent);
                    }
                }
            }
            else if (UserDataTypes.TryGetValue(dataType, out mDataTypeList))
            {
                // A user type from DATATYPE blocks gives one child per member, named
                // tagName.member with the member's type, which may itself be an array or structure
                // and expands in turn.
                foreach (MemberUserDataTypes member in mDataTypeList)
                {
                    WriteTagInformation(tagName + "." + member.TagName, member.DataType, category, w, deviceNode, false, includeParent);
                }
            }
            // Returns true once this Device is appended, even when some of its children were
            // rejected.
            return true;
        }


        /// <summary>
        /// Returns an empty string when the tag passes; otherwise returns the message of the first
        /// failed rule, checked in this order: BOOL array, known base type, dimension range, name
        /// shape, characters from the class, at least one ASCII letter.
        /// </summary>
        public string ValidateTagInformation(string tagName, string dataType)
        {
            // BOOL arrays are refused, with BOOL compared ignoring case.
            if (dataType.Contains("[") && dataType.Substring(0, dataType.IndexOf("[")).ToUpper() == "BOOL")
            {
                return string.Format(Common.Multilang.ResourceManager.Instance.GetString("INVALID_BOOL_DATATYPE_0"), dataType, tagName);
            }
            // The base type before '[' must be a configuration section or a DATATYPE name.
            if (!MemberType.ContainsKey(dataType.Contains("[") ? dataType.Substring(0, dataType.IndexOf("[")) : dataType))
            {
                if (!UserDataTypes.ContainsKey(dataType.Contains("[") ? dataType.Substring(0, dataType.IndexOf("[")) : dataType))
                {
                    return string.Format(Common.Multilang.ResourceManager.Instance.GetString("INVALID_DATATYPE_0"), dataType, tagName);
                }
            }
            if (dataType.Contains("["))
            {
                int[] dim;
                // Each dimension must be 1 to 65535. A non-number between the brackets makes
                // Convert.ToInt32 throw instead of a message being returned.
                if (!ValidateDimension(dataType.Split(",".ToCharArray()).Length, dataType, false, out dim))
                {
                    return string.Format(Common.Multilang.ResourceManager.Instance.GetString("INVALID_ELEMENTS_0"), tagName);

                }
            }
            // A name may not start with a digit, end with '_', or contain '__' or '-'.
            if (char.IsNumber(tagName[0]) || tagName.EndsWith("_") || tagName.Contains("__") || tagName.Contains("-"))
            {
                return string.Format(Common.Multilang.ResourceManager.Instance.GetString("INVALID_TAG_NAME_2"), tagName);
            }
            // Any character of the bracket class in this pattern rejects the name.
            if (Regex.IsMatch(tagName, @"([#|!|$|%|&|'|(|)|+|=|-|~|^|'|@|{|+|;|*|:|}|<|>|?|/|\\])"))
            {
                return string.Format(Common.Multilang.ResourceManager.Instance.GetString("INVALID_TAG_NAME_2"), tagName);
            }
            // The name needs at least one ASCII letter.
            if (!Regex.IsMatch(tagName, @"([a-z])|([A-Z])"))
            {
                return string.Format(Common.Multilang.ResourceManager.Instance.GetString("INVALID_TAG_NAME_2"), tagName);
            }
            return string.Empty;
        }

        /// <summary>
        /// Fills DimArray with the numbers between the first '[' and the first ']'; length must
        /// equal their count, which callers take from the comma count of the whole type. Example:
        /// for DINT[2,3], IndexOf('[') is 4 and IndexOf(']') is 8, so the substring starting at 5
        /// with length 3 is '2,3' and DimArray is {2,3}. With OnlyDim true, the array is returned
        /// without a range check.
        /// </summary>
        public bool ValidateDimension(int length, string dataType, bool OnlyDim, out int[] DimArray)
        {

            DimArray = new int[length];
            for (int count = 0; count < length; count++)
            {
                DimArray[count] = Convert.ToInt32(dataType.Substring(dataType.IndexOf("[") + 1, (dataType.IndexOf("]") - 1) - dataType.IndexOf("[")).Split(",".ToCharArray()).GetValue(count));
            }
            if (OnlyDim)
            {
                return true;
            }
            //to validate the each Dimension value
            foreach (int value in DimArray)
            {
                // Each value must lie in 1..65535, so 0 or 65536 fails.
                if (value <= 0 || value >= 65536)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Method to validate the TagName length
        /// </summary>
        /// <param name="tagName"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        public bool ValidateTagNameLength(string tagName, string scope)
        {
            // && binds tighter than ||, so this rejects controller names over 256 characters and
            // program names whose full 'Program:scope.name' form exceeds 248. Example: in scope
            // Main, the prefix 'Program:Main.' has 13 characters, so a 235-character name gives
            // 248 and passes, while 236 fails. Members are checked with their full dotted and
            // indexed name.
            if (scope == "CONTROLLER" && tagName.Length > 256 || scope != "CONTROLLER" && ("Program:" + scope + "." + tagName).Length > 248)
            {
                // The message can be skipped, but the false result still makes WriteTagInformation
                // throw.
                if (!customMsgBox.chkSkip.Checked)
                {
                    customMsgBox.ShowDialog(dummyWindow, string.Format(Common.Multilang.ResourceManager.Instance.GetString("INVALID_TAG_NAME_1"), tagName), Common.Multilang.ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"), SystemIcons.Error);
                }
                return false;
            }
            return true;
        }
        #endregion
    }
    #endregion
}
