/*
 * Imports Micro800 controller tags from a CSV or XLSX export, generates the I/O system tags
 * implied by a controller configuration, and writes both to an XML tag file that it can also load
 * back. An import collects rows and sorts them by name so that a parent row comes before its
 * member and element rows. ReadAllLinesData then turns each top-level row into a UserTagName and
 * recursively rebuilds user-defined and array-alias types into userDataTypeDict and
 * userArrayDataTypeDict. Those two dictionaries are state shared by every other routine here: row
 * counting, type and length validation, and sub-tag expansion all look types up in them. They must
 * therefore be filled, by an import, by LoadABTagInfoFromTagFile or by the ABTagInformation
 * constructor, before GetSubTagNames or GetTotalRowCount are called. A running row total caps the
 * Controller scope at 100000 rows, and going over it sets a flag that selects the message shown
 * after saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using VELRELIN.ICore.Data;
using Common.Multilang;
using TALVINIA.TCE.ExceptionManager.ErrorLogHandler;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Text.RegularExpressions;
using System.IO;

namespace VELRELIN.Core
{
    /// <summary>
    /// Instances come in two kinds: the first constructor prepares an import (document manager,
    /// document, tag file name), the second prepares browsing of an existing ABTagInformation; only
    /// the first kind sets docManager and currentDocument, which the import and save-to-document
    /// methods dereference.
    /// </summary>
    public class ABTagMicro800CommonHelper
    {
        /// <summary>
        /// Set only by the browsing constructor and cleared by Dispose.
        /// </summary>
        private ABTagInformation abTagInformation;
        /// <summary>
        /// Static, so one dialog and one skip checkbox serve every instance and the static
        /// ValidateTagOrDataTypeName; once the box is checked, all validation dialogs are
        /// suppressed until something unchecks it.
        /// </summary>
        private static Data.CustomMessageBox customMsgBox = new Data.CustomMessageBox();

        /// <summary>
        /// Supplies WorkingPath when the imported tags are saved; null for browsing instances.
        /// </summary>
        private Data.DocumentManager docManager = null;
        /// <summary>
        /// The document whose ABTagInformation is replaced by the import methods.
        /// </summary>
        private Data.Core.Document currentDocument = null;

        // Member data type dictionary: key is a type name, value is the list of member data types.
        private Dictionary<string, List<UserDataType>> userDataTypeDict = new Dictionary<string, List<UserDataType>>();
        /// <summary>
        /// Array-alias types: key is the alias type name, value is a one-element list whose member
        /// has an empty name and a dimensioned data type such as "INT[0..9]"; the same list object
        /// is also stored under the same key in userDataTypeDict.
        /// </summary>
        private Dictionary<string, List<UserDataType>> userArrayDataTypeDict = new Dictionary<string, List<UserDataType>>();

        /// <summary>
        /// Static owner handle used by the static name validator; separate from dummyWindow because
        /// a static method cannot read the instance field.
        /// </summary>
        private static IWin32Window dummyWindow2 = null;

        /// <summary>
        /// Owner handle passed to the instance validators' dialogs.
        /// </summary>
        private IWin32Window dummyWindow = null;

        /// <summary>
        /// Atomic type table taken from the ABMicro800DefaultMemberInfo singleton; every lookup in
        /// this class upper-cases the type name first.
        /// </summary>
        private Dictionary<string, UserDataType> atomicTypeDict = null;

        /// <summary>
        /// Copied into every ABTagInformation built by the import methods.
        /// </summary>
        private string tagFileName = string.Empty;

        /// <summary>
        /// Set when the 100000-row cap cuts tags off; read after saving to choose the over-range
        /// message.
        /// </summary>
        private bool anyTagIgnored = false;
        /// <summary>
        /// Set when an import adds no file tags at all, including the unsupported-extension case;
        /// ImportSystemTagNames never resets it.
        /// </summary>
        private bool noTagImported = false;

        /// <summary>
        /// Reads the static checkbox, so it reports the latest state set by any instance or by the
        /// user in the dialog.
        /// </summary>
        public bool IgnoreMessages { get { return customMsgBox.chkSkip.Checked; } }

        public Dictionary<string, List<UserDataType>> UserArrayDataTypeDict 
        {
            get { return this.userArrayDataTypeDict; }
        }

        /// <summary>
        /// Import constructor. The dictionaries start empty and are filled by the reader; writing
        /// ignoreMessages into the static checkbox changes dialog behaviour for all other instances
        /// too.
        /// </summary>
        public ABTagMicro800CommonHelper(Data.DocumentManager docManager, Data.Core.Document doc, string tagFileName, bool ignoreMessages)
        {
            this.docManager = docManager;
            this.currentDocument = doc;
            // The atomic table is needed before any row is classified as atomic or user-defined.
            this.atomicTypeDict = ABMicro800DefaultMemberInfo.Instance.AtomicTypeDictionary;
            this.tagFileName = tagFileName;
            customMsgBox.chkSkip.Checked = ignoreMessages;
        }

        /// <summary>
        /// Browsing constructor. It adopts the ABTagInformation dictionaries by reference, so
        /// expansion and row counting here see exactly the types stored in that object; with a null
        /// argument both dictionaries stay empty and every type counts as atomic.
        /// </summary>
        public ABTagMicro800CommonHelper(ABTagInformation abTagInformation)
        {
            this.abTagInformation = abTagInformation;
            this.atomicTypeDict = ABMicro800DefaultMemberInfo.Instance.AtomicTypeDictionary;

            if (abTagInformation != null)
            {
                this.userDataTypeDict = abTagInformation.UserDefinedDataTypeDict;
                this.userArrayDataTypeDict = abTagInformation.UserArrayDataTypeDict;
            }
        }

        /// <summary>
        /// Full import: controller I/O tags are generated first so they take the first rows and
        /// count toward the cap, then the file is read according to its extension. The document's
        /// ABTagInformation is then replaced with a single Controller scope, saved to disk, and at
        /// most one message is shown. Any exception is logged and not rethrown; if it happens
        /// before the replacement, the document keeps its previous tag information.
        /// </summary>
        public void ParseTagFileAndWriteABTagFile(string filePath, ABMicro800Controller controllerInfo)
        {
            try
            {
                // Both flags are instance fields, so they are cleared here before each run to keep
                // a previous import from deciding this run's message.
                anyTagIgnored = false;
                noTagImported = false;
                Dictionary<string, UserProgram> programNameList = new Dictionary<string, UserProgram>();
                List<UserTagName> tagNameList = new List<UserTagName>();

                // Add controller tag

                if (!string.IsNullOrEmpty(controllerInfo.Name))
                    tagNameList.AddRange(AddControllerTagName(controllerInfo));

                // Each generated controller tag has an atomic type and so counts as one row; this
                // value seeds the readers' running total.
                long systemTagTotalRowCount = tagNameList.Count;

                // Read imported tag list

                if (System.IO.Path.GetExtension(filePath).ToUpper().Equals(".CSV"))
                {
                    // The reader appends the file's tags to the same tagNameList, after the system
                    // tags, and wraps that list in the Controller program.
                    programNameList = ReadCSVMicro800UserProgramList(filePath, tagNameList, systemTagTotalRowCount);
                }
                else if (System.IO.Path.GetExtension(filePath).ToUpper().Equals(".XLSX"))
                {
                    programNameList = ReadExcelMicro800UserProgramList(filePath, tagNameList, systemTagTotalRowCount);
                }
                else
                {
                    // Any other extension imports nothing from the file: the scope holds only the
                    // system tags and the no-tag warning is shown.
                    noTagImported = true;

                    UserProgram userProgram = new UserProgram("Controller", tagNameList);

                    programNameList.Add("Controller", userProgram);

                    // With no file rows, the row count equals the number of system tags.
                    programNameList["Controller"].TotalRowCount = systemTagTotalRowCount;
                }

                // The new object takes the instance dictionaries, which the reader may just have
                // filled with rebuilt types.
                currentDocument.ABTagInformation = new ABTagInformation(userDataTypeDict, programNameList, null, tagFileName, controllerInfo, true, userArrayDataTypeDict);

                // Save tag to tag file.

                SaveToTagFile(docManager.WorkingPath, currentDocument);

                // The over-range message takes precedence; the no-tag warning appears only when
                // nothing was cut off.
                if (anyTagIgnored)
                {
                    MessageBox.Show(GetMultiLanguageText("TCE_IMPORT_TOTAL_ROW_COUNT_OVER_RANGE_0"), GetMultiLanguageText("WNV_ERROR_TITLE_0"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                }
                else if (noTagImported)
                {
                    MessageBox.Show(GetMultiLanguageText("WNV_NO_TAG_NAME_IMPORTED"), GetMultiLanguageText("WNV_ERROR_TITLE_0"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
            }
            catch (Exception ex)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace), null);
            }
        }

        /// <summary>
        /// Regenerates the controller I/O tags. When clearOldTagNameList is false and the document
        /// already holds Micro800 information with a Controller scope, the user tags are kept, the
        /// old system tags are removed and the new ones are appended after the user tags, subject
        /// to the 100000-row cap; otherwise the scope is rebuilt from the system tags alone. The
        /// result is saved and the document notified.
        /// </summary>
        public void ImportSystemTagNames(ABMicro800Controller controllerInfo, bool clearOldTagNameList)
        {
            try
            {
                anyTagIgnored = false;
                Dictionary<string, UserProgram> programNameList = new Dictionary<string, UserProgram>();
                List<UserTagName> tagNameList = new List<UserTagName>();
                List<UserTagName> systemTagNameList = new List<UserTagName>();

                // In the keep path this holds the user-tag row count that remains after the old
                // system tags are removed; otherwise it stays 0.
                long systemTagTotalRowCount = 0;

                // Add controller tag
                if (!string.IsNullOrEmpty(controllerInfo.Name))
                    systemTagNameList.AddRange(AddControllerTagName(controllerInfo));

                int systemTagRowCount = systemTagNameList.Count;

                // All five conditions must hold to keep the existing tags; a missing piece falls
                // through to a scope holding only the system tags.
                if (!clearOldTagNameList && currentDocument.ABTagInformation != null && currentDocument.ABTagInformation.IsABMicro800 && 
                    currentDocument.ABTagInformation.ProgramDict != null && currentDocument.ABTagInformation.ProgramDict.ContainsKey("Controller"))
                {
                    // programNameList aliases the document's existing ProgramDict, so any other
                    // scopes in it survive; the dictionaries are adopted too, so saving writes the
                    // same user types back.
                    programNameList = currentDocument.ABTagInformation.ProgramDict;
                    UserProgram userProgram = currentDocument.ABTagInformation.ProgramDict["Controller"];
                    userDataTypeDict = currentDocument.ABTagInformation.UserDefinedDataTypeDict;
                    userArrayDataTypeDict = currentDocument.ABTagInformation.UserArrayDataTypeDict;

                    // The Controller entry is removed here and re-added with a new UserProgram
                    // below, since Dictionary.Add would throw for an existing key.
                    programNameList.Remove("Controller");
                    tagNameList = userProgram.TagNameList;
                    // Removal is in place on the existing list; each system tag is counted as one
                    // row, so the removed count is subtracted directly from the total.
                    int removedCount = tagNameList.RemoveAll(tagName => tagName.IsSystemTag);
                    userProgram.TotalRowCount -= removedCount;

                    systemTagTotalRowCount = userProgram.TotalRowCount;

                    // Example: 99990 user rows and 20 new system tags give 100010 rows, so only
                    // the first 10 system tags are taken and systemTagRowCount becomes 10, for a
                    // total of exactly 100000.
                    if (systemTagRowCount + userProgram.TotalRowCount > 100000)
                    {
                        anyTagIgnored = true;
                        tagNameList.AddRange(systemTagNameList.Take((int)(100000 - userProgram.TotalRowCount)));
                        systemTagRowCount = (int)(100000 - userProgram.TotalRowCount);
                    }
                    else
                    {
                        tagNameList.AddRange(systemTagNameList);
                    }

                    // ResetTagNameID sets ID to -1 on every kept and appended tag and on all their
                    // descendants, in place.
                    for (int i = 0; i < tagNameList.Count; i++)
                    {
                        UserTagName userTag = tagNameList[i];
                        tagNameList[i] = ResetTagNameID(userTag);
                    }
                }
                else
                {
                    tagNameList.AddRange(systemTagNameList);
                }
                // The new program wraps the same list object that was edited above.
                UserProgram userProgram_ = new UserProgram("Controller", tagNameList);

                programNameList.Add("Controller", userProgram_);

                // User rows plus the system tags actually added.
                programNameList["Controller"].TotalRowCount = systemTagRowCount + systemTagTotalRowCount;

                currentDocument.ABTagInformation = new ABTagInformation(userDataTypeDict, programNameList, null, tagFileName, controllerInfo, true, userArrayDataTypeDict);

                // Save tag to tag file.

                SaveToTagFile(docManager.WorkingPath, currentDocument);

                if (anyTagIgnored)
                {
                    MessageBox.Show(GetMultiLanguageText("TCE_IMPORT_TOTAL_ROW_COUNT_OVER_RANGE_0"), GetMultiLanguageText("WNV_ERROR_TITLE_0"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                }
            }
            catch (Exception ex)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace), null);
            }
        }
        /// <summary>
        /// Recursively sets ID to -1 on the tag and every descendant and returns the same instance
        /// it was given, so the assignments back into the lists store the objects already there;
        /// recursion depth follows the child nesting.
        /// </summary>
        private UserTagName ResetTagNameID(UserTagName tagName)
        {
            tagName.ID = -1;
            if(tagName.ChildTagNameList != null)
                for (int i = 0; i < tagName.ChildTagNameList.Count; i++)
                {
                    UserTagName userTrag = tagName.ChildTagNameList[i];
                    tagName.ChildTagNameList[i] = ResetTagNameID(userTrag);
                }
            return tagName;
        }
        /// <summary>
        /// Builds the path from the working directory and the document's tag file name, writes the
        /// XML, and only after the write raises the tag-file-updated notification for the document.
        /// </summary>
        public void SaveToTagFile(string workingPath, Data.Core.Document doc)
        {
            string tagFilePath = workingPath + Path.DirectorySeparatorChar + doc.PrgFile.TagFileName;
            SaveToTagFile(tagFilePath, doc.ABTagInformation);
            TCEManager.Instance.Instance_ABTagFileUpdated(doc, new EventArgs());
        }

        /// <summary>
        /// Returns null when neither a Controller nor a Scopes element exists, or when any read
        /// throws (the error is logged). A file with only a Controller element gives an object with
        /// empty dictionaries and an empty file name. When Scopes exists, this instance's
        /// dictionaries are cleared and refilled, and the returned object references them, so a
        /// later load on the same helper replaces the contents seen through an earlier result.
        /// </summary>
        public ABTagInformation LoadABTagInfoFromTagFile(string filePath)
        {
            ABTagInformation abTagInfo = null;

            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities are not fetched while the file is
                // parsed.
                doc.XmlResolver = null;
                doc.Load(filePath);

                // Absolute XPath: the document element must be TagInfo, or nothing is found and
                // both branches are skipped.
                XmlNode rootNode = doc.DocumentElement.SelectSingleNode("/TagInfo/Controller");
                ABMicro800Controller controllerInfo = new ABMicro800Controller();
                if (rootNode != null)
                {
                    // Throws on missing or non-numeric attributes; the catch below then returns
                    // null, because abTagInfo has not been assigned yet.
                    controllerInfo = LoadControllerFromTagFile(rootNode);
                    // A tag file that holds only the controller record gives it with no scopes.
                    abTagInfo = new ABTagInformation(new Dictionary<string, List<UserDataType>>(), new Dictionary<string, UserProgram>(), null, string.Empty, controllerInfo, true);
                }

                rootNode = doc.DocumentElement.SelectSingleNode("/TagInfo/Scopes");

                if (rootNode != null)
                {
                    // DataTypes may be absent; the loader then only clears both dictionaries.
                    XmlNode dataTypesNode = rootNode.SelectSingleNode("DataTypes");

                    // Types are loaded before programs because the program loader uses
                    // userDataTypeDict to count rows and set IsNeedExpand.
                    LoadUserDataTypesFromTagFile(dataTypesNode);

                    Dictionary<string, UserProgram> programDict = new Dictionary<string, UserProgram>();
                    LoadUserProgramsFromTagFile(rootNode, programDict);

                    // Attributes[0] of Scopes is the Tag attribute SaveToTagFile writes with the
                    // tag file name; if Controller was absent, controllerInfo is a
                    // default-constructed object.
                    abTagInfo = new ABTagInformation(userDataTypeDict, programDict, null, rootNode.Attributes[0].InnerText, controllerInfo, true, userArrayDataTypeDict);
                }
            }
            catch (Exception ex)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace), null);
            }

            return abTagInfo;
        }

        /// <summary>
        /// Expands one tree node by one level: builds the children of parentUTN from the given data
        /// type, reusing objects already in regTagNameDict, sets each child's level and whether it
        /// can itself be expanded, and restores saved expand states by full tag name.
        /// </summary>
        public List<UserTagName> GetSubTagNames(UserTagName rootUTN, UserTagName parentUTN, string dataType, string programName, Dictionary<string, UserTagName> regTagNameDict, Dictionary<string, PlusState> expandStateDict = null)
        {
            // Example: a root type "MYT[0..4]" gives "MYT"; a type with no bracket is used as it
            // is.
            string actualDataType = rootUTN.DataType.Contains("[") ? rootUTN.DataType.Substring(0, rootUTN.DataType.IndexOf("[")) : rootUTN.DataType;
            // True only when the root's base type is a user type; it is passed on as
            // includeParent, so array elements are generated only under such roots, and an atomic
            // array such as "INT[0..9]" yields no children.
            bool needExpand = userDataTypeDict.ContainsKey(actualDataType);
            List<UserTagName> newUTNList = new List<UserTagName>();
            // isForExpand is true, so children are collected into newUTNList rather than just
            // flagging the parent.
            ReadSubTagInformation(parentUTN, parentUTN.TagName, dataType, programName, needExpand, true, regTagNameDict, newUTNList, false);

            foreach (UserTagName item in newUTNList)
            {
                item.Level = parentUTN.Level + 1;
                // Probe mode: each child's own type is walked only until the first valid sub-tag
                // sets IsNeedExpand.
                SetNeedExpand(item, item.DataType, needExpand, programName);
                if (expandStateDict != null && expandStateDict.ContainsKey(item.TagName))
                {
                    item.State = expandStateDict[item.TagName];
                }

            }

            return newUTNList;
        }

        /// <summary>
        /// Drops references so the helper can be collected; afterwards any method that reads
        /// userDataTypeDict or atomicTypeDict throws NullReferenceException. userArrayDataTypeDict
        /// and the static message box are left as they are.
        /// </summary>
        public void Dispose()
        {
            this.abTagInformation = null;
            this.docManager = null;
            this.currentDocument = null;
            this.userDataTypeDict = null;
            this.atomicTypeDict = null;
        }

        /// <summary>
        /// Reads a CSV export into rows of five strings in the order name, data type, dimension,
        /// string size, attribute, sorts them by name and hands them to ReadAllLinesData; a missing
        /// or invalid header gives no rows, so only the system tags remain.
        /// </summary>
        private Dictionary<string, UserProgram> ReadCSVMicro800UserProgramList(string filePath, List<UserTagName> tagNameList, long systemTagRowCount)
        {
            Dictionary<string, UserProgram> fileTagDict = new Dictionary<string, UserProgram>();

            using (StreamReader sr = new StreamReader(filePath, Encoding.Default))
            {
                List<List<string>> allLinesData = new List<List<string>>();

                // -1 marks a header column that was not found.
                int tagNameColumn = -1;
                int dataTypeColumn = -1;
                int dimensionColumn = -1;
                int stringSizeColumn = -1;
                int attributeColumn = -1;

                // Lines are split on CRLF only and empty lines are dropped, so a file with bare LF
                // endings becomes one line and fails the two-line check.
                string[] lines = sr.ReadToEnd().Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                // Splits on commas that are followed by an even number of quote characters up to
                // the end of the line, that is, commas outside quoted fields; the line a,"1,2",b
                // gives a, "1,2" with its quotes, and b.
                string spliter = ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)";
                // The header is the second line; the first line is skipped without being checked.
                if (lines.Length >= 2 && ValidateTagFileHeader(Regex.Split(lines[1], spliter).ToList(), out tagNameColumn, out dataTypeColumn, out dimensionColumn, out stringSizeColumn, out attributeColumn))
                {
                    for (int i = 2; i < lines.Length; i++)    //1번 라인은 Header, 2번 라인부터가 실제 Data Line 이므로 2번 라인부터 끝까지 루프를 돈다.
                    {
                        List<string> data = new List<string>();

                        string[] splitData = Regex.Split(lines[i], spliter);
                        // A row must have more fields than the largest header index; shorter rows
                        // are dropped without any message.
                        int maxColumn = new List<int>() {
                            tagNameColumn, 
                            dataTypeColumn, 
                            dimensionColumn, 
                            stringSizeColumn,
                            attributeColumn
                        }.Max();
                        if (splitData.Length > maxColumn)
                        {
                            // Only the name has its quotes removed here; the dimension loses its
                            // quotes later, while the data type, string size and attribute keep
                            // theirs.
                            string tagName = splitData[tagNameColumn].Replace("\"", string.Empty);
                            data.Add(tagName);

                            data.Add(splitData[dataTypeColumn]);
                            data.Add(splitData[dimensionColumn]);
                            data.Add(splitData[stringSizeColumn]);
                            data.Add(splitData[attributeColumn]);

                            allLinesData.Add(data);
                        }
                    }
                }

                // Sort by tag name to make parentTag come first before child tags.
                allLinesData = allLinesData.OrderBy(line => line[0]).ToList();

                // Row order matters downstream: member rows must directly follow their parent row.
                fileTagDict = ReadAllLinesData(allLinesData, tagNameList, systemTagRowCount);
            }

            return fileTagDict;
        }

        /// <summary>
        /// Reads the first worksheet of an XLSX export in the same five-column form as the CSV
        /// reader; the header must be the second row, and columns are matched by letter.
        /// </summary>
        private Dictionary<string, UserProgram> ReadExcelMicro800UserProgramList(string filePath, List<UserTagName> tagNameList, long systemTagRowCount)
        {
            Dictionary<string, UserProgram> fileTagDict = new Dictionary<string, UserProgram>();

            using (SpreadsheetDocument spreadsheetDocument = SpreadsheetDocument.Open(filePath, false))
            {
                List<List<string>> allLinesData = new List<List<string>>();

                string tagNameColumn = string.Empty;
                string dataTypeColumn = string.Empty;
                string dimensionColumn = string.Empty;
                string stringSizeColumn = string.Empty;
                string attributeColumn = string.Empty;

                WorkbookPart workbookPart = spreadsheetDocument.WorkbookPart;
                // First() throws when the workbook has no sheets; the exception reaches the
                // caller's catch and the import is abandoned.
                string worksheetId = spreadsheetDocument.WorkbookPart.Workbook.GetFirstChild<Sheets>().Elements<Sheet>().First().Id;
                // Cell references are rebuilt from the list index below, so this assumes row
                // elements run without gaps from sheet row 1.
                List<Row> rows = (spreadsheetDocument.WorkbookPart.GetPartById(worksheetId) as WorksheetPart).Worksheet.GetFirstChild<SheetData>().Descendants<Row>().ToList();
                if (rows.Count >= 2 && 
                    ValidateTagFileHeader(rows[1].Descendants<Cell>().ToList(), out tagNameColumn, out dataTypeColumn, out dimensionColumn, out stringSizeColumn, out attributeColumn, workbookPart))
                {
                    for (int i = 2; i < rows.Count; i++)    //1번 라인은 Header, 2번 라인부터가 실제 Data Line 이므로 2번 라인부터 끝까지 루프를 돈다.
                    {
                        List<string> data = new List<string>();

                        IEnumerable<Cell> cells = rows[i].Descendants<Cell>();

                        // Example: tag name column "B" and i = 2 give the reference "B3"; a
                        // missing cell gives an empty string through GetCellValue.
                        string tagName = GetCellValue(cells.FirstOrDefault(cell => cell.CellReference.Equals(tagNameColumn + (i + 1).ToString())), workbookPart);
                        data.Add(tagName);
                        data.Add(GetCellValue(cells.FirstOrDefault(cell => cell.CellReference.Equals(dataTypeColumn + (i + 1).ToString())), workbookPart));
                        data.Add(GetCellValue(cells.FirstOrDefault(cell => cell.CellReference.Equals(dimensionColumn + (i + 1).ToString())), workbookPart));
                        data.Add(GetCellValue(cells.FirstOrDefault(cell => cell.CellReference.Equals(stringSizeColumn + (i + 1).ToString())), workbookPart));
                        data.Add(GetCellValue(cells.FirstOrDefault(cell => cell.CellReference.Equals(attributeColumn + (i + 1).ToString())), workbookPart));

                        allLinesData.Add(data);
                    }
                }

                // Sort by tag name to make parentTag come first before child tags.
                allLinesData = allLinesData.OrderBy(line => line[0]).ToList();

                fileTagDict = ReadAllLinesData(allLinesData, tagNameList, systemTagRowCount);
            }

            return fileTagDict;
        }

        /// <summary>
        /// Returns an empty string for a missing cell or value; a shared-string cell holds an index
        /// into the workbook's shared string table, which is resolved by position; any other cell
        /// returns its raw stored text.
        /// </summary>
        private string GetCellValue(Cell cell, WorkbookPart workbookPart)
        {
            if (cell == null || cell.CellValue == null)
                return string.Empty;
            string value = cell.CellValue.Text;

            // A cell with no DataType is treated as a plain value and its text is used as is.
            if ((cell.DataType != null ? cell.DataType.Value : CellValues.String) == CellValues.SharedString)
            {
                int id = int.Parse(cell.CellValue.Text);
                // ElementAt walks the table from the start, so each lookup costs time proportional
                // to the index.
                value = workbookPart.SharedStringTablePart.SharedStringTable.Elements<SharedStringItem>().ElementAt(id).InnerText;
            }

            return value;
        }

        /// <summary>
        /// Finds the five required columns by exact, case-sensitive header text; a repeated header
        /// keeps its last position, extra columns are ignored, and the result is valid only when
        /// all five were found.
        /// </summary>
        private bool ValidateTagFileHeader(List<string> headerLst, 
            out int tagNameColumn, 
            out int dataTypeColumn, 
            out int dimensionColumn, 
            out int stringSizeColumn,
            out int attributeColumn)
        {
            bool valid = true;

            tagNameColumn = -1;
            dataTypeColumn = -1;
            dimensionColumn = -1;
            stringSizeColumn = -1;
            attributeColumn = -1;

            for (int i = 0; i < headerLst.Count; i++)
            {
                if (headerLst[i].Equals("(Name)"))
                {
                    tagNameColumn = i;
                }
                else if (headerLst[i].Equals("(DataType)"))
                {
                    dataTypeColumn = i;
                }
                else if (headerLst[i].Equals("(Dimension)"))
                {
                    dimensionColumn = i;
                }
                else if (headerLst[i].Equals("(StringSize)"))
                {
                    stringSizeColumn = i;
                }
                else if (headerLst[i].Equals("(Attribute)"))
                {
                    attributeColumn = i;
                }
            }

            if (tagNameColumn == -1 ||
                dataTypeColumn == -1 ||
                dimensionColumn == -1 ||
                stringSizeColumn == -1 ||
                attributeColumn == -1)
            {
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Excel version of the header check. Column letters are taken by removing the last
        /// character of the cell reference, which assumes a single-digit row number; the header is
        /// read from row 2, so "C2" gives "C".
        /// </summary>
        private bool ValidateTagFileHeader(List<Cell> cells, 
            out string tagNameColumn,
            out string dataTypeColumn,
            out string dimensionColumn,
            out string stringSizeColumn,
            out string attributeColumn,
            WorkbookPart workbookPart)
        {
            bool valid = true;

            tagNameColumn = string.Empty;
            dataTypeColumn = string.Empty; ;
            dimensionColumn = string.Empty; ;
            stringSizeColumn = string.Empty; ;
            attributeColumn = string.Empty; ;

            for (int i = 0; i < cells.Count; i++)
            {
                string cellReference = cells[i].CellReference.ToString();
                string cellValue = GetCellValue(cells[i], workbookPart);

                if (cellValue.Equals("(Name)"))
                {
                    tagNameColumn = cellReference.Substring(0, cellReference.Length - 1);
                }
                else if (cellValue.Equals("(DataType)"))
                {
                    dataTypeColumn = cellReference.Substring(0, cellReference.Length - 1);
                }
                else if (cellValue.Equals("(Dimension)"))
                {
                    dimensionColumn = cellReference.Substring(0, cellReference.Length - 1);
                }
                else if (cellValue.Equals("(StringSize)"))
                {
                    stringSizeColumn = cellReference.Substring(0, cellReference.Length - 1);
                }
                else if (cellValue.Equals("(Attribute)"))
                {
                    attributeColumn = cellReference.Substring(0, cellReference.Length - 1);
                }
            }

            if (string.IsNullOrEmpty(tagNameColumn) ||
                string.IsNullOrEmpty(dataTypeColumn) ||
                string.IsNullOrEmpty(dimensionColumn) ||
                string.IsNullOrEmpty(stringSizeColumn) ||
                string.IsNullOrEmpty(attributeColumn))
            {
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Turns sorted rows into top-level tags in the Controller scope. Rows whose names contain
        /// "." or "[" are members or elements; they are skipped here and read by
        /// ReadUserDefinedDataTypeMembers when their parent row is processed. Once the running
        /// total passes 100000, the remaining rows are ignored, and each row's exceptions are
        /// logged without stopping the loop.
        /// </summary>
        private Dictionary<string, UserProgram> ReadAllLinesData(List<List<string>> allLinesData, List<UserTagName> tagNameList, long systemTagRowCount)
        {
            Dictionary<string, UserProgram> fileTagDict = new Dictionary<string, UserProgram>();
            // totalRowCount may step past the cap on the row that crosses it; acceptedRowCount
            // keeps the last total at or under the cap, which matches the tags actually kept,
            // because ReadTagInformation adds a tag only when the total stays within the cap.
            long acceptedRowCount = systemTagRowCount;
            long totalRowCount = acceptedRowCount;

            bool totalTagCountOverRange = false;
            for (int i = 0; i < allLinesData.Count; i++)
            {
                if (!totalTagCountOverRange)
                {
                    var line = allLinesData[i];

                    string tagName = line[0];

                    // Example: "Pump.speed" and "Pump[0]" are skipped here; "Pump" is processed
                    // and consumes them.
                    if (tagName.Contains(".") || tagName.Contains("["))
                        continue;

                    string dataType = line[1];
                    string dimensionStr = line[2];
                    string stringSize = line[3];
                    string attribute = line[4];

                    try
                    {
                        // Example: type "string", size "80", dimension "[0..4]" become
                        // "STRING(80)[0..4]"; atomic names are upper-cased, while user type names
                        // keep their case.
                        if (atomicTypeDict.ContainsKey(dataType.ToUpperInvariant()) || userDataTypeDict.ContainsKey(dataType))
                        {
                            dataType = atomicTypeDict.ContainsKey(dataType.ToUpperInvariant()) ? dataType.ToUpperInvariant() : dataType;
                            if (dataType.Equals("STRING"))
                                dataType += "(" + stringSize + ")";
                            dataType += dimensionStr.Replace("\"", string.Empty);
                        }
                        else
                        {
                            // An unknown but well-formed type name is taken as a user type whose
                            // layout follows from the next rows; a badly formed name shows a
                            // dialog (isForUI is true) and the row is skipped.
                            if(ValidateTagOrDataTypeName(dataType, false, true, false))
                            {
                                int index = i;
                                // Registers the rebuilt type in userDataTypeDict and returns its
                                // name unchanged; i is the parent row, and member rows start after
                                // it.
                                dataType = ReadUserDefinedDataTypeMembers(allLinesData, index, dataType, tagName);
                                dataType += dimensionStr.Replace("\"", string.Empty);
                            }
                            else
                                continue;
                        }

                        // includeParent is true, so any array elements are walked when the tag's
                        // expandability is probed.
                        ReadTagInformation(tagName, dataType, true, tagNameList, "Controller", ref totalRowCount, attribute);
                    }
                    catch (Exception ex)
                    {
                        ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace), ex);
                    }

                    // Once set, the flag makes every later iteration do nothing.
                    if (totalRowCount > 100000)
                    {
                        totalTagCountOverRange = true;
                        anyTagIgnored = true;
                    }
                    else
                        acceptedRowCount = totalRowCount;
                }
            }

            // Runs after all rows so that types registered by nested reads are checked as well.
            ClearInvalidDataType();

            UserProgram userProgram = new UserProgram("Controller", tagNameList);
            
            fileTagDict.Add("Controller", userProgram);

            fileTagDict["Controller"].TotalRowCount = acceptedRowCount;

            // No file row added any rows, either because the file had none or because all were
            // rejected.
            if (acceptedRowCount == systemTagRowCount)
                noTagImported = true;

            return fileTagDict;
        }

        /// <summary>
        /// Rebuilds a user type from the rows after startIndex. "parent.member" rows become
        /// members, and members with unknown types are rebuilt recursively. A "parent[...]" row of
        /// a different type marks the type as an array alias, resolved through ReadArrayDataType.
        /// Reading stops at the first row that no longer belongs to the parent. The member list is
        /// registered under userDefinedDataType and that name is returned. Example: rows "M" (type
        /// MYT), "M.a" (INT), "M.b" (BOOL), "N" register MYT as {a INT, b BOOL}.
        /// </summary>
        private string ReadUserDefinedDataTypeMembers(List<List<string>> allLinesData, int startIndex, string userDefinedDataType, string parentTagName)
        {
            List<UserDataType> dataTypeList = new List<UserDataType>();
            UserDataType newUserDataType;
            string newUserDefindDataType = userDefinedDataType;
            bool readUDTDone = false;
            for (int j = startIndex + 1; j < allLinesData.Count; j++)
            {
                var item = allLinesData[j];

                string tagName = item[0];
                string dataType = item[1];
                string dimentionStr = item[2];
                string stringSize = item[3];
                // An element row of the same type, such as "A[0]" under "A" of type MYT, becomes
                // the new parent, so the members are learned from the first element's rows, for
                // example "A[0].x".
                if (tagName.StartsWith(parentTagName + "["))
                {
                    if (dataType.Equals(userDefinedDataType))
                    {
                        parentTagName = tagName;
                        continue;
                    }
                    else
                    {
                        // Example: rows "T[0]" to "T[9]" of type INT under "T" of type ARR10 make
                        // ARR10 an alias for "INT[0..9]" with one unnamed member.
                        newUserDefindDataType = ReadArrayDataType(allLinesData, tagName, parentTagName, dataType, j);
                        dataTypeList.Add(new UserDataType(string.Empty, newUserDefindDataType, null));
                        // The same list is also added to userDataTypeDict at the end, so both
                        // dictionaries share it.
                        userArrayDataTypeDict.Add(userDefinedDataType, dataTypeList);
                        readUDTDone = true;
                    }
                }
                else if (!tagName.StartsWith(parentTagName + "."))
                {
                    // The sorted order guarantees that the first non-matching row ends this type.
                    break;
                }
                else
                {
                    // Example: "M.a" under parent "M" gives member name "a".
                    string memberTagName = tagName.Replace(parentTagName + ".", string.Empty);

                    // A member row with no type or dimension, followed by typed element rows such
                    // as "M.arr" then "M.arr[0]" of INT, is an array member whose type is derived
                    // from those element rows.
                    if (string.IsNullOrEmpty(dataType) && string.IsNullOrEmpty(dimentionStr) && j + 1 < allLinesData.Count
                        && allLinesData[j + 1][0].StartsWith(tagName + "[") && !string.IsNullOrEmpty(allLinesData[j + 1][1]))
                    {
                        // Array type above this level.
                        string tagNam = allLinesData[j + 1][0];
                        string dataTyp = allLinesData[j + 1][1];
                        stringSize = allLinesData[j + 1][3];
                        newUserDefindDataType = ReadArrayDataType(allLinesData, tagNam, tagName, dataTyp, j + 1);
                        if (newUserDefindDataType.Contains("["))
                        {
                            dataType = newUserDefindDataType.Substring(0, newUserDefindDataType.IndexOf("["));
                            // Any STRING size is removed here because it is appended again from
                            // stringSize below, which holds the element row's size.
                            dataType = dataType.StartsWith("STRING(") ? "STRING" : dataType;
                            // Example: "INT[0..4]" gives dataType "INT" and dimentionStr "[0..4]".
                            dimentionStr = newUserDefindDataType.Substring(newUserDefindDataType.IndexOf("["));
                        }
                    }

                    // Unlike the top-level read, an atomic name is not upper-cased here before the
                    // STRING comparison.
                    if (atomicTypeDict.ContainsKey(dataType.ToUpperInvariant()) || userDataTypeDict.ContainsKey(dataType))
                    {
                        if (dataType.Equals("STRING"))
                            dataType += "(" + stringSize + ")";
                        dataType += dimentionStr.Replace("\"", string.Empty);
                    }
                    else
                    {
                        if (ValidateTagOrDataTypeName(dataType, false, true, false))
                        {
                            int index = j;
                            // A nested user type is rebuilt from the rows under this member, with
                            // this member's full tag name as their parent.
                            dataType = ReadUserDefinedDataTypeMembers(allLinesData, index, dataType, tagName);
                            dataType += dimentionStr.Replace("\"", string.Empty);
                        }
                        else
                            continue;
                    }

                    // Members are validated with dots allowed (only the last segment is checked),
                    // and a second member with the same name, compared case-insensitively, is
                    // dropped.
                    if (ValidateALL(tagName, dataType, true, true)
                        && !dataTypeList.Exists(member => string.Equals(member.Name.ToUpperInvariant(), memberTagName.ToUpperInvariant())))
                    {
                        newUserDataType = new UserDataType(memberTagName, dataType, null);

                        dataTypeList.Add(newUserDataType);

                        // Moves j past the rows that belong to this member (its "." and "["
                        // descendants), so the outer loop resumes at the next sibling.
                        for (; j + 1 < allLinesData.Count; j++) // Skip the lines that belong to this member.
                        {
                            string nextMemberTagName = allLinesData[j + 1][0];
                            if (!nextMemberTagName.StartsWith(tagName + ".") && !nextMemberTagName.StartsWith(tagName + "["))
                            {
                                // This prefix test has no separator, so any name beginning with
                                // the parent's text continues the loop; the next iteration's "."
                                // test then decides.
                                if (nextMemberTagName.StartsWith(parentTagName))    //If the member is not last member of the UDT, let's read the next member.
                                    break;
                                else
                                {
                                    readUDTDone = true; //If it is last member of the UDT, let's exit this loop.
                                    break;
                                }
                            }
                        }

                        // The member's rows reached the end of the data, so the type is complete.
                        if (j + 1 == allLinesData.Count)
                        {
                            readUDTDone = true;
                        }
                    }
                }

                if (readUDTDone)
                {
                    break;
                }
            }

            // Dictionary.Add throws for a name already present; callers check userDataTypeDict
            // before calling, and an exception here is caught per row by ReadAllLinesData.
            userDataTypeDict.Add(userDefinedDataType, dataTypeList);

            return userDefinedDataType;
        }

        /// <summary>
        /// Derives an array type from consecutive element rows: the first element's index gives
        /// each lower bound, and the longest index text among the following rows (the last one in
        /// sorted order when lengths tie) gives each upper bound. Example: rows "T[0]" to "T[11]"
        /// sort as [0],[1],[10],[11],[2]…[9], so "[11]" is kept and "INT[0..11]" is returned.
        /// </summary>
        private string ReadArrayDataType(List<List<string>> allLinesData, string tagName, string parentTagName, string dataType, int startIndex)
        {
            string arrayMemberTagName = tagName.Replace(parentTagName, string.Empty);
            string maxMemberTagName = arrayMemberTagName;
            string dimensionString = string.Empty;
            string realDimensionString = string.Empty;
            int j = startIndex + 1;
            // Default string size used when no element row follows the first one.
            string stringSize = 252.ToString();
            for (; j < allLinesData.Count; j++)
            {
                var item = allLinesData[j];
                string nextMemberTagName = item[0];
                // Stops at the first row outside this array; rows such as "T[3].x" still count,
                // with the member suffix removed below.
                if (!nextMemberTagName.StartsWith(parentTagName + "["))
                {
                    break;
                }

                // Each following row overwrites the size, so the last element row's STRING size
                // wins.
                stringSize = item[3];

                string memberTagName = nextMemberTagName.Replace(parentTagName, string.Empty);
                memberTagName = memberTagName.Contains(".") ? memberTagName.Substring(0, memberTagName.IndexOf(".")) : memberTagName;
                if (dimensionString.Length <= memberTagName.Length)
                {
                    dimensionString = memberTagName;
                }
            }
            maxMemberTagName = dimensionString;

            // With a single element row, no upper bound is found and the bare element type is
            // returned without any dimension.
            if (arrayMemberTagName.Contains("[") && arrayMemberTagName.Contains("]") && maxMemberTagName.Contains("[") && maxMemberTagName.Contains("]"))
            {
                var startIndexOf = arrayMemberTagName.IndexOf("[");
                var endIndexOf = arrayMemberTagName.IndexOf("]");
                string[] arrayItems = arrayMemberTagName.Substring(startIndexOf + 1, endIndexOf - 1 - startIndexOf).Split(',');
                startIndexOf = maxMemberTagName.IndexOf("[");
                endIndexOf = maxMemberTagName.IndexOf("]");
                string[] realItems = maxMemberTagName.Substring(startIndexOf + 1, endIndexOf - 1 - startIndexOf).Split(',');
                // When the ranks differ, every range collapses to the first index, for example
                // "[0,0]" gives "[0..0,0..0]".
                if (arrayItems.Length != realItems.Length)
                {
                    realItems = arrayItems;
                }
                realDimensionString += "[";
                for (int i = 0; i < arrayItems.Length; i++)
                {
                    // Example: "[0,0]" and "[2,3]" give "[0..2,0..3]".
                    realDimensionString += arrayItems[i] + ".." + realItems[i];
                    if (i + 1 < arrayItems.Length)
                        realDimensionString += ",";
                }
                realDimensionString += "]";

                // An unknown element type is rebuilt as a user type from the element rows, with
                // the first element's name as parent, so "T[0].x" becomes member x.
                if (!atomicTypeDict.ContainsKey(dataType.ToUpperInvariant()) && !userDataTypeDict.ContainsKey(dataType) && ValidateTagOrDataTypeName(dataType, false, true, false))
                {
                    int index = startIndex;
                    dataType = ReadUserDefinedDataTypeMembers(allLinesData, index, dataType, tagName);
                }
                if (dataType.Equals("STRING"))
                    dataType += "(" + stringSize + ")";
            }

            return dataType + realDimensionString;
        }
        /// <summary>
        /// Runs after an import: removes user types that ended with no members, and removes array
        /// aliases whose fully resolved type has too many dimensions. The dimension parts are
        /// counted by splitting on "][" and ",", so "INT[0..1,0..2,0..3,0..4]" gives 4 parts and is
        /// dropped; a STRING element allows only 2. Keys are gathered first because a dictionary
        /// cannot be changed while it is being enumerated.
        /// </summary>
        private void ClearInvalidDataType()
        {
            List<string> invalidDataTypeKeys = new List<string>();
            List<string> invalidArrayDataTypeKeys = new List<string>();
            foreach (var item in this.userDataTypeDict)
            {
                if (item.Value.Count == 0)
                {
                    invalidDataTypeKeys.Add(item.Key);
                }
            }
            foreach (var item in this.userArrayDataTypeDict)
            {
                // ABTagMicro800ValidateHelper resolves nested aliases so that dimensions from
                // every level are counted; the list is read at index 0 because alias lists hold
                // one unnamed member.
                string dataType = ABTagMicro800ValidateHelper.GetActualUserDefinedArrayDateType(item.Value[0].DataType, userArrayDataTypeDict);
                int length = dataType.Split(new string[] { "][", "," }, StringSplitOptions.RemoveEmptyEntries).Length;
                if (length > 3 || (dataType.StartsWith("STRING(") && length > 2))
                {
                    invalidArrayDataTypeKeys.Add(item.Key);
                }
            }


            invalidDataTypeKeys.ForEach(
                delegate(string invalidKey)
                {
                    this.userDataTypeDict.Remove(invalidKey);
                });
            invalidArrayDataTypeKeys.ForEach(
                delegate(string invalidKey)
                {
                    // An alias is removed from both dictionaries, because they share its entry.
                    this.userDataTypeDict.Remove(invalidKey);
                });
            invalidArrayDataTypeKeys.ForEach(
                delegate(string invalidKey)
                {
                    this.userArrayDataTypeDict.Remove(invalidKey);
                });
        }

        /// <summary>
        /// Reads the Controller element written by SaveControllerToTagFile. Convert.ToInt32 throws
        /// on a missing or non-numeric attribute, and LoadABTagInfoFromTagFile then returns null.
        /// </summary>
        private ABMicro800Controller LoadControllerFromTagFile(XmlNode rootNode)
        {
            ABMicro800Controller controllerInfo = new ABMicro800Controller();
            // Controller attributes are read by position, not by name. The order must match what
            // SaveControllerToTagFile writes: ID, Name, DO, DI, AO, AI; Series is read by name.
            controllerInfo.ID = Convert.ToInt32(rootNode.Attributes[0].InnerText);
            controllerInfo.Name = rootNode.Attributes[1].InnerText;
            controllerInfo.DigitalOutputs = Convert.ToInt32(rootNode.Attributes[2].InnerText);
            controllerInfo.DigitalInputs = Convert.ToInt32(rootNode.Attributes[3].InnerText);
            controllerInfo.AnalogOutputs = Convert.ToInt32(rootNode.Attributes[4].InnerText);
            controllerInfo.AnalogInputs = Convert.ToInt32(rootNode.Attributes[5].InnerText);
            controllerInfo.Series = rootNode.Attributes["Series"] != null ? rootNode.Attributes["Series"].InnerText : string.Empty;

            // The slot counts are taken from the number of saved module elements, and the module
            // lists are cleared first so a reload never adds to old entries.
            XmlNodeList pluginNodes = rootNode.SelectNodes("PluginModule");
            controllerInfo.PluginSlot = pluginNodes.Count;
            controllerInfo.PluginModules.Clear();
            for (int i = 0; i < pluginNodes.Count; i++)
            {
                ABMicro800Module module = new ABMicro800Module();

                // Module attributes follow the same positional order as the controller's: ID,
                // Name, DO, DI, AO, AI.
                module.ID = Convert.ToInt32(pluginNodes[i].Attributes[0].InnerText);
                module.Name = pluginNodes[i].Attributes[1].InnerText;
                module.DigitalOutputs = Convert.ToInt32(pluginNodes[i].Attributes[2].InnerText);
                module.DigitalInputs = Convert.ToInt32(pluginNodes[i].Attributes[3].InnerText);
                module.AnalogOutputs = Convert.ToInt32(pluginNodes[i].Attributes[4].InnerText);
                module.AnalogInputs = Convert.ToInt32(pluginNodes[i].Attributes[5].InnerText);

                controllerInfo.PluginModules.Add(module);
            }

            XmlNodeList expansionNodes = rootNode.SelectNodes("ExpansionModule");
            controllerInfo.ExpansionSlot = expansionNodes.Count;
            controllerInfo.ExpansionModules.Clear();
            for (int i = 0; i < expansionNodes.Count; i++)
            {
                ABMicro800Module module = new ABMicro800Module();

                module.ID = Convert.ToInt32(expansionNodes[i].Attributes[0].InnerText);
                module.Name = expansionNodes[i].Attributes[1].InnerText;
                module.DigitalOutputs = Convert.ToInt32(expansionNodes[i].Attributes[2].InnerText);
                module.DigitalInputs = Convert.ToInt32(expansionNodes[i].Attributes[3].InnerText);
                module.AnalogOutputs = Convert.ToInt32(expansionNodes[i].Attributes[4].InnerText);
                module.AnalogInputs = Convert.ToInt32(expansionNodes[i].Attributes[5].InnerText);
                // Expansion modules carry two extra attributes at positions 6 and 7: ST, then CO;
                // Type, which decides their control and status tags, is read by name.
                module.Status = Convert.ToInt32(expansionNodes[i].Attributes[6].InnerText);
                module.Control = Convert.ToInt32(expansionNodes[i].Attributes[7].InnerText);
                module.Type = expansionNodes[i].Attributes["Type"] != null ? expansionNodes[i].Attributes["Type"].InnerText : string.Empty;

                controllerInfo.ExpansionModules.Add(module);
            }

            return controllerInfo;
        }

        /// <summary>
        /// Rebuilds both type dictionaries from the DataTypes element and clears them even when it
        /// is absent. Attributes are read by position (Tag, then DataType for members). The first
        /// definition of a repeated type name wins, and a repeated member is skipped according to
        /// UserDataType's own equality.
        /// </summary>
        private void LoadUserDataTypesFromTagFile(XmlNode dataTypesNode)
        {
            userDataTypeDict.Clear();
            userArrayDataTypeDict.Clear();

            if (dataTypesNode != null)
            {
                string typeName;

                List<UserDataType> dataTypeList = new List<UserDataType>();
                
                {
                    UserDataType dataType;

                    for (int j = 0; j < dataTypesNode.ChildNodes.Count; j++)
                    {
                        typeName = dataTypesNode.ChildNodes[j].Attributes[0].InnerText;

                        if (!userDataTypeDict.ContainsKey(typeName))
                        {
                            dataTypeList = new List<UserDataType>();
                            for (int k = 0; k < dataTypesNode.ChildNodes[j].ChildNodes.Count; k++)
                            {
                                dataType = new UserDataType(dataTypesNode.ChildNodes[j].ChildNodes[k].Attributes[0].InnerText,
                                        dataTypesNode.ChildNodes[j].ChildNodes[k].Attributes[1].InnerText, null);

                                if (!dataTypeList.Contains(dataType))
                                {
                                    dataTypeList.Add(dataType);
                                }
                            }

                            userDataTypeDict.Add(typeName, dataTypeList);
                            // A type with one unnamed member is an array alias, as on import; the
                            // same list goes into both dictionaries.
                            if (dataTypeList.Count == 1)
                                if (string.IsNullOrEmpty(dataTypeList[0].Name))
                                    userArrayDataTypeDict.Add(typeName, dataTypeList);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one UserProgram for each Scope child, with Device attributes read by position:
        /// Tag, DataType, Attribute, IsSystemTag. Row counts are recalculated from the data types
        /// instead of being stored, so the types must already be loaded. A repeated scope name
        /// throws, and the whole load then returns null.
        /// </summary>
        private void LoadUserProgramsFromTagFile(XmlNode rootNode, Dictionary<string, UserProgram> userProgramDict)
        {
            XmlNode parentNode = null;

            for (int i = 0; i < rootNode.ChildNodes.Count; i++)
            {
                parentNode = rootNode.ChildNodes[i];

                if (string.Equals(parentNode.Name, "Scope"))
                {
                    string programName = parentNode.Attributes[0].InnerText;

                    List<UserTagName> tagNameList = new List<UserTagName>();

                    long totalRowCount = 0;
                    for (int j = 0; j < parentNode.ChildNodes.Count; j++)
                    {
                        UserTagName userTagName = new UserTagName(
                            null,
                            parentNode.ChildNodes[j].Attributes[0].InnerText,
                            parentNode.ChildNodes[j].Attributes[1].InnerText,
                            new List<UserTagName>(),
                            parentNode.ChildNodes[j].Attributes[2].InnerText.Equals("Read"), // IsReadOnly
                            Convert.ToBoolean(parentNode.ChildNodes[j].Attributes[3].InnerText),
                            true);

                        totalRowCount += GetTotalRowCount(userTagName.DataType);

                        string actualDataType = userTagName.DataType.Contains("[") ? userTagName.DataType.Substring(0, userTagName.DataType.IndexOf("[")) : userTagName.DataType;
                        // A tag is expandable when its base type, ignoring any dimension, is a
                        // user type.
                        userTagName.IsNeedExpand = userDataTypeDict.ContainsKey(actualDataType);

                        tagNameList.Add(userTagName);
                    }

                    UserProgram userProgram = new UserProgram(programName, tagNameList);
                    userProgram.TotalRowCount = totalRowCount;
                    userProgramDict.Add(programName, userProgram);
                }
            }
        }

        /// <summary>
        /// Generates controller I/O tags in a fixed order: the embedded DI, DO, AI, AO, then each
        /// plug-in slot, then each expansion slot. Slot numbers are 1-based list positions, not
        /// module IDs, and inputs are read-only while outputs are writable. Example: 2 embedded DI
        /// give "_IO_EM_DI_00" and "_IO_EM_DI_01"; the first plug-in module with one AI gives
        /// "_IO_P1_AI_00".
        /// </summary>
        private List<UserTagName> AddControllerTagName(ABMicro800Controller controllerInfo)
        {
            List<UserTagName> systemTagNameList = new List<UserTagName>();

            // DI
            systemTagNameList.AddRange(MakeControllerTagName(controllerInfo.DigitalInputs, "_IO_EM_DI_{0:D2}", "BOOL", true));
            // DO
            systemTagNameList.AddRange(MakeControllerTagName(controllerInfo.DigitalOutputs, "_IO_EM_DO_{0:D2}", "BOOL", false));
            // AI
            systemTagNameList.AddRange(MakeControllerTagName(controllerInfo.AnalogInputs, "_IO_EM_AI_{0:D2}", "WORD", true));
            // AO
            systemTagNameList.AddRange(MakeControllerTagName(controllerInfo.AnalogOutputs, "_IO_EM_AO_{0:D2}", "WORD", false));

            // Plugin Module
            for (int z = 0; z < controllerInfo.PluginModules.Count; z++)
            {
                var mod = controllerInfo.PluginModules[z];
                systemTagNameList.AddRange(MakeModuleTagName(mod.DigitalInputs, "_IO_P{0}_DI_{1:D2}", "BOOL", z + 1, true));
                systemTagNameList.AddRange(MakeModuleTagName(mod.DigitalOutputs, "_IO_P{0}_DO_{1:D2}", "BOOL", z + 1, false));
                systemTagNameList.AddRange(MakeModuleTagName(mod.AnalogInputs, "_IO_P{0}_AI_{1:D2}", "UINT", z + 1, true));
                systemTagNameList.AddRange(MakeModuleTagName(mod.AnalogOutputs, "_IO_P{0}_AO_{1:D2}", "UINT", z + 1, false));
            }

            // Expansion Module
            for (int z = 0; z < controllerInfo.ExpansionModules.Count; z++)
            {
                var mod = controllerInfo.ExpansionModules[z];

                systemTagNameList.AddRange(MakeModuleTagName(mod.DigitalInputs, "_IO_X{0}_DI_{1:D2}", "BOOL", z + 1, true));
                systemTagNameList.AddRange(MakeModuleTagName(mod.DigitalOutputs, "_IO_X{0}_DO_{1:D2}", "BOOL", z + 1, false));
                systemTagNameList.AddRange(MakeModuleTagName(mod.AnalogInputs, "_IO_X{0}_AI_{1:D2}", "INT", z + 1, true));
                systemTagNameList.AddRange(MakeModuleTagName(mod.AnalogOutputs, "_IO_X{0}_AO_{1:D2}", "INT", z + 1, false));

                // Only "Analog" (INT) and "Digital" (BOOL) expansion modules get control and
                // status tags; any other Type adds none.
                if (mod.Type == "Analog")
                {
                    systemTagNameList.AddRange(MakeModuleTagName(mod.Control, "_IO_X{0}_CO_{1:D2}", "INT", z + 1, false));
                    systemTagNameList.AddRange(MakeModuleTagName(mod.Status, "_IO_X{0}_ST_{1:D2}", "INT", z + 1, true));
                }
                else if (mod.Type == "Digital")
                {
                    systemTagNameList.AddRange(MakeModuleTagName(mod.Control, "_IO_X{0}_CO_{1:D2}", "BOOL", z + 1, false));
                    systemTagNameList.AddRange(MakeModuleTagName(mod.Status, "_IO_X{0}_ST_{1:D2}", "BOOL", z + 1, true));
                }
            }

            return systemTagNameList;
        }

        /// <summary>
        /// Fixed list of reserved system variables. Their names contain "__", which
        /// ValidateTagOrDataTypeName rejects, so no imported tag can take one of these names. The
        /// sixth constructor argument is the read-only flag, as in MakeControllerTagName.
        /// </summary>
        private List<UserTagName> AddSystemTagName()
        {
            // Add System tag
            return new List<UserTagName>() {
                new UserTagName(null, "__SYSVA_ABORT_CYCLE", "BOOL", false, null, true, true, true),
                new UserTagName(null, "__SYSVA_CCEXEC", "BOOL", false, null, false, true, true),
                new UserTagName(null, "__SYSVA_CYCLECNT", "DINT", false, null, true, true, true),
                new UserTagName(null, "__SYSVA_CYCLEDATE", "TIME", false, null, true, true, true),
                new UserTagName(null, "__SYSVA_FIRST_SCAN", "BOOL", false, null, true, true, true),
                new UserTagName(null, "__SYSVA_KVBCERR", "BOOL", false, null, false, true, true),
                new UserTagName(null, "__SYSVA_KVBPERR", "BOOL", false, null, true, true, true),
                new UserTagName(null, "__SYSVA_MAJ_ERR_HALT", "BOOL", false, null, true, true, true),
                new UserTagName(null, "__SYSVA_POWERUP_BIT", "BOOL", false, null, true, true, true),
                new UserTagName(null, "__SYSVA_PROJ_INCOMPLETE", "UDINT", false, null, true, true, true),
                new UserTagName(null, "__SYSVA_REMOTE", "BOOL", false, null, true, true, true),
                new UserTagName(null, "__SYSVA_RESMODE", "SINT", false, null, true, true, true),
                new UserTagName(null, "__SYSVA_RESNAME", "STRING(252)", false, null, true, true, true),
                new UserTagName(null, "__SYSVA_SCANCNT", "DINT", false, null, true, true, true),
                new UserTagName(null, "__SYSVA_SUSPEND_ID", "UINT", false, null, true, true, true),
                new UserTagName(null, "__SYSVA_TCYCURRENT", "TIME", false, null, true, true, true),
                new UserTagName(null, "__SYSVA_TCYCYCTIME", "TIME", false, null, false, true, true),
                new UserTagName(null, "__SYSVA_TCYMAXIMUM", "TIME", false, null, true, true, true),
                new UserTagName(null, "__SYSVA_TCYOVERFLOW", "DINT", false, null, true, true, true),
                new UserTagName(null, "__SYSVA_TCYWDG", "UDINT", false, null, false, true, true),
                new UserTagName(null, "__SYSVA_USER_DATA_LOST", "BOOL", false, null, false, true, true)
            };
        }

        /// <summary>
        /// Creates num tags of one type; zero or a negative count gives an empty list, and the
        /// index is padded to two digits, so 5 gives "_IO_EM_DI_05" while 100 gives
        /// "_IO_EM_DI_100".
        /// </summary>
        private List<UserTagName> MakeControllerTagName(int num, string tagNameFormat, string dataType, bool isReadOnly)
        {
            List<UserTagName> systemTagNameList = new List<UserTagName>();
            for (int z = 0; z < num; z++)
            {
                var sysTag = new UserTagName(null, string.Format(tagNameFormat, z), dataType, false, null, isReadOnly, true, true);

                systemTagNameList.Add(sysTag);
            }

            return systemTagNameList;
        }

        /// <summary>
        /// Same as MakeControllerTagName, but the format's {0} takes the slot number and {1:D2}
        /// takes the channel index.
        /// </summary>
        private List<UserTagName> MakeModuleTagName(int num, string tagNameFormat, string dataType, int slot, bool isReadOnly)
        {
            List<UserTagName> systemTagNameList = new List<UserTagName>();
            for (int z = 0; z < num; z++)
            {
                var sysTag = new UserTagName(null, string.Format(tagNameFormat, slot, z), dataType, false, null, isReadOnly, true, true);

                systemTagNameList.Add(sysTag);
            }

            return systemTagNameList;
        }

        /// <summary>
        /// Adds one top-level tag after four checks in order: type and name, attribute, total name
        /// length, and a case-insensitive duplicate check; evaluation stops at the first failure.
        /// Rows are added to the total even when the tag then falls outside the cap, and in that
        /// case the tag is not added. The return value reports validation only, not whether the tag
        /// was kept.
        /// </summary>
        private bool ReadTagInformation(string tagName, string dataType, bool includeParent,
            List<UserTagName> tagNameList, string scope, 
            ref long totalRowCount, string attribute)
        {
            bool validatePass = false;
            string dataTypeName = dataType;
            string dataTypeDimestion = string.Empty;
            // Example: "MYT[0..4]" gives "MYT" and "[0..4]" for the length check.
            if (dataType.Contains("["))
            {
                int indexOfArr = dataType.IndexOf("[");
                dataTypeName = dataType.Substring(0, indexOfArr);
                dataTypeDimestion = dataType.Substring(indexOfArr);
            }

            if (ValidateALL(tagName, dataType) == true 
                && ValidateAttribute(tagName, attribute) 
                && ValidateTotalLengthForTagIncludeSubTags(tagName, scope, dataTypeName, dataTypeDimestion)
                && ValidateDuplicate(tagName, tagNameList))
            {
                validatePass = true;

                // The attribute has already passed ValidateAttribute, so anything other than
                // "Read" here is "ReadWrite".
                UserTagName newTagName = new UserTagName(null, tagName, dataType, false, null, attribute.Equals("Read"), false, true);

                totalRowCount += GetTotalRowCount(dataType);

                if (totalRowCount <= 100000)
                {
                    tagNameList.Add(newTagName);
                    // Probe mode only: this sets the new tag's IsNeedExpand and creates no child
                    // objects.
                    ReadSubTagInformation(newTagName, tagName, dataType, scope, includeParent, false, null, null, true);
                }
            }
            return validatePass;
        }

        /// <summary>
        /// Counts the rows a tag of this type takes: one for an atomic type, an atomic array or an
        /// unknown name, and for a user type one row for the tag plus its elements and every member
        /// row, computed recursively. Example: MYT = {a INT, b BOOL}: "MYT" gives 3, and
        /// "MYT[0..4]" gives 1 + 5 + 5 + 5 = 16.
        /// </summary>
        public long GetTotalRowCount(string dataType)
        {
            long totalLength = 1;
            string dataTypeName = dataType.Contains("[") ? dataType.Substring(0, dataType.IndexOf("[")) : dataType;
            List<UserDataType> subDataTypes = null;
            if (userDataTypeDict.ContainsKey(dataTypeName))
            {
                subDataTypes = userDataTypeDict[dataTypeName];
            }
            if (subDataTypes != null)
            {
                totalLength = CalculateTotalRowCount(subDataTypes, dataType);
            }
            return totalLength;
        }

        /// <summary>
        /// The parent row, plus one row per array element, plus each member's count multiplied by
        /// the number of elements; a type without "[" multiplies by 1.
        /// </summary>
        private long CalculateTotalRowCount(List<UserDataType> subDataTypes, string dataType)
        {
            long totalLength = 1;

            long lastArrayLimit = 1;
            long dimTotal = 0;

            if (dataType.Contains("["))
            {
                int[] dimStart, dimEnd;
                // The dimension count comes from the commas in the whole type string; ranges are
                // not checked here.
                ValidateDimension(dataType.Split(',').Length, dataType, false, out dimStart, out dimEnd);
                for (int dimIndex = 0; dimIndex < dimStart.Length; dimIndex++)
                {
                    lastArrayLimit *= (dimEnd[dimIndex] - dimStart[dimIndex] + 1);
                }
                totalLength += lastArrayLimit;
            }

            foreach (var subDataTypeMember in subDataTypes)
            {
                dimTotal = GetTotalRowCount(subDataTypeMember.DataType);
                totalLength += dimTotal * lastArrayLimit;
                // Once past the cap the partial sum is returned, since callers only compare it
                // with 100000.
                if (totalLength > 100000)
                    break;
            }

            return totalLength;
        }

        /// <summary>
        /// Dispatches sub-tag generation for one tag. Arrays of non-atomic elements, when
        /// includeParent is set, are enumerated element by element; arrays of atomic or STRING
        /// elements produce nothing. Every other type goes to member handling. With isForExpand the
        /// children are collected into subTagNames; otherwise the method only sets
        /// parentUTN.IsNeedExpand, and onlySetExpand stops the walk at the first hit.
        /// </summary>
        public void ReadSubTagInformation(UserTagName parentUTN, string tagName, string dataType, string programName,
            bool includeParent,
            bool isForExpand = false,
            Dictionary<string, UserTagName> regTagNameDict = null,
            List<UserTagName> subTagNames = null,
            bool onlySetExpand = false)
        {
            if (dataType.Contains("[") && includeParent)
            {
                string actualTypeName = dataType.Contains("[") ? dataType.ToUpperInvariant().Substring(0, dataType.IndexOf("[")) : dataType.ToUpperInvariant();
                // Example: "STRING(80)[0..4]" gives "STRING(80)" and then "STRING", so STRING
                // arrays count as atomic.
                string actualAtomicTypeName = actualTypeName.StartsWith("STRING(") ? actualTypeName.Substring(0, actualTypeName.IndexOf("(")) : actualTypeName;
                if(!atomicTypeDict.ContainsKey(actualTypeName) && !atomicTypeDict.ContainsKey(actualAtomicTypeName))
                {
                    ReadDimensionSubTags(parentUTN, tagName, dataType, programName, includeParent, isForExpand, regTagNameDict, subTagNames, onlySetExpand);
                }
            }
            else
            {
                // With includeParent false, a dimensioned type reaches member handling, finds no
                // user type under the full dimensioned name, and produces nothing.
                ReadOtherSubTags(parentUTN, tagName, dataType, programName, includeParent, isForExpand, regTagNameDict, subTagNames, onlySetExpand);
            }
        }

        /// <summary>
        /// Enumerates every index combination of a one- to three-dimensional array; each child is
        /// named "tag[i]", "tag[i,j]" or "tag[i,j,k]" and has the element type. Example: "A" of
        /// "MYT[0..1,0..2]" gives six children, from A[0,0] to A[1,2]. Elements are not validated,
        /// because validateAll is false.
        /// </summary>
        private void ReadDimensionSubTags(UserTagName parentUTN, string tagName, string dataType, string programName,
            bool includeParent,
            bool isForExpand = false,
            Dictionary<string, UserTagName> regTagNameDict = null,
            List<UserTagName> subTagNames = null,
            bool onlySetExpand = false)
        {
            string dataTypeNew = string.Empty;
            int[] dimStart, dimEnd;
            ValidateDimension(dataType.Split(',').Length, dataType, false, out dimStart, out dimEnd);
            // Removes the dimension so that the children carry the element type.
            dataType = dataType.Substring(0, dataType.IndexOf("["));
            for (int dim1 = dimStart[0]; dim1 <= dimEnd[0]; dim1++)
            {
                if (dimStart.Length == 1)
                {
                    dataTypeNew = tagName + "[" + dim1.ToString() + "]";

                    ValidateAndReadSubTagInformation(parentUTN, dataTypeNew, dataType, includeParent, programName, false, isForExpand, regTagNameDict, subTagNames, onlySetExpand);
                    // In probe mode one valid element is enough to mark the parent expandable, so
                    // each loop level stops early.
                    if (onlySetExpand && parentUTN.IsNeedExpand)
                        break;
                }
                else
                {
                    for (int dim2 = dimStart[1]; dim2 <= dimEnd[1]; dim2++)
                    {
                        if (dimStart.Length == 2)
                        {
                            dataTypeNew = tagName + "[" + dim1.ToString() + "," + dim2.ToString() + "]";

                            ValidateAndReadSubTagInformation(parentUTN, dataTypeNew, dataType, includeParent, programName, false, isForExpand, regTagNameDict, subTagNames, onlySetExpand);
                            if (onlySetExpand && parentUTN.IsNeedExpand)
                                break;
                        }
                        else if (dimStart.Length == 3)
                        {
                            for (int dim3 = dimStart[2]; dim3 <= dimEnd[2]; dim3++)
                            {
                                dataTypeNew = tagName + "[" + dim1.ToString() + "," + dim2.ToString() + "," + dim3.ToString() + "]";

                                ValidateAndReadSubTagInformation(parentUTN, dataTypeNew, dataType, includeParent, programName, false, isForExpand, regTagNameDict, subTagNames, onlySetExpand);
                                if (onlySetExpand && parentUTN.IsNeedExpand)
                                    break;
                            }

                            if (onlySetExpand && parentUTN.IsNeedExpand)
                                break;
                        }
                    }
                    if (onlySetExpand && parentUTN.IsNeedExpand)
                        break;
                }

            }
        }

        /// <summary>
        /// Generates member children of a user type as "tag.member". An unnamed member (an array
        /// alias) with an atomic or STRING element produces one child with the parent's own name
        /// and the dimensioned type. If the element is a user type, the tag is treated as that
        /// array and its elements are enumerated directly under it. Types not in userDataTypeDict
        /// produce nothing.
        /// </summary>
        private void ReadOtherSubTags(UserTagName parentUTN, string tagName, string dataType, string programName, 
            bool includeParent,
            bool isForExpand = false,
            Dictionary<string, UserTagName> regTagNameDict = null,
            List<UserTagName> subTagNames = null,
            bool onlySetExpand = false)
        {
            string dataTypeNew = string.Empty;
            List<UserDataType> subDataTypeList = null;
            if (userDataTypeDict.ContainsKey(dataType))
            {
                userDataTypeDict.TryGetValue(dataType, out subDataTypeList);

                if (includeParent && subDataTypeList.Count == 1)
                {
                    if (string.IsNullOrEmpty(subDataTypeList[0].Name))
                    {
                        string memberTypeName = subDataTypeList[0].DataType.ToUpperInvariant();
                        // Requires the alias member type to contain "["; Substring with index -1
                        // would throw.
                        string memberTypeName2 = memberTypeName.Substring(0, memberTypeName.IndexOf("["));

                        if (!atomicTypeDict.ContainsKey(memberTypeName2) && !memberTypeName2.StartsWith("STRING("))
                        {
                            // Example: alias ARRM = "MYT[0..2]" makes tag "X" expand to X[0], X[1]
                            // and X[2] instead of to a member level.
                            ReadSubTagInformation(parentUTN, tagName, subDataTypeList[0].DataType, programName, includeParent, isForExpand, regTagNameDict, subTagNames, onlySetExpand);
                            return;
                        }
                    }
                }
            }

            string actualTypeName = dataType.Contains("[") ? dataType.Substring(0, dataType.IndexOf("[")) : dataType;
            // Alias children share the parent's name, so name validation is skipped for them
            // further down.
            bool isUserArrayDataType = userArrayDataTypeDict.ContainsKey(actualTypeName);
            if (subDataTypeList != null && subDataTypeList.Count > 0)
            {
                foreach (var subDataType in subDataTypeList)
                {
                    if (string.IsNullOrEmpty(subDataType.Name))
                    {
                        dataTypeNew = tagName;
                    }
                    else
                    {
                        dataTypeNew = tagName + "." + subDataType.Name;
                    }
                    ValidateAndReadSubTagInformation(parentUTN, dataTypeNew, subDataType.DataType, includeParent, programName, true, isForExpand, regTagNameDict, subTagNames, onlySetExpand, isUserArrayDataType);
                    if (onlySetExpand && parentUTN.IsNeedExpand)
                        break;
                }
            }
        }

        /// <summary>
        /// Validates a candidate child when validateAll is set; dialogs appear only outside
        /// expansion and probe mode. During expansion it reuses the object registered in
        /// regTagNameDict, so existing state is kept, or else creates a child that inherits the
        /// parent's read-only flag; regTagNameDict and subTagNames must then be non-null. Otherwise
        /// it only sets the parent's IsNeedExpand. The ignoreSubTags parameter receives the
        /// callers' onlySetExpand flag.
        /// </summary>
        private void ValidateAndReadSubTagInformation(UserTagName parentUTN, string tagName, string dataType, bool includeParent, string programName, bool validateAll = false, bool isForExpand = false, Dictionary<string, UserTagName> regTagNameDict = null, List<UserTagName> subTagNames = null, bool ignoreSubTags = false, bool isUserArrayDataType = false)
        {
            //Validate all before going in
            if (!validateAll || (validateAll && ValidateALL(tagName, dataType, isForExpand == false && ignoreSubTags == false, true, isUserArrayDataType)))
            {
                if (isForExpand)
                {
                    UserTagName subUTN = null;
                    if (regTagNameDict.ContainsKey(tagName))
                        subUTN = regTagNameDict[tagName];
                    else
                        subUTN = new UserTagName(parentUTN, tagName, dataType, includeParent, new List<UserTagName>(), parentUTN.IsReadOnly, false, true);

                    subTagNames.Add(subUTN);
                }
                else
                {
                    if (parentUTN != null && !parentUTN.IsNeedExpand)
                        parentUTN.IsNeedExpand = true;
                }
            }
        }

        /// <summary>
        /// IsNeedExpand is reset first, so that only the probe's result decides it.
        /// </summary>
        public void SetNeedExpand(UserTagName utn, string dataType, bool includeParent, string programName)
        {
            utn.IsNeedExpand = false;
            ReadSubTagInformation(utn, utn.TagName, dataType, programName, includeParent, false, null, null, true);
        }

        /// <summary>
        /// Looks the key up in the multilanguage resource manager.
        /// </summary>
        private static string GetMultiLanguageText(string key)
        {
            return Common.Multilang.ResourceManager.Instance.GetString(key);
        }

        /// <summary>
        /// Writes the whole tag file, replacing any existing file: a TagInfo root holding
        /// Controller, then Scopes (whose Tag is the tag file name), which holds DataTypes followed
        /// by one Scope per program. The loaders read many attributes by position, so the order in
        /// which attributes are appended here is part of the file format.
        /// </summary>
        private void SaveToTagFile(string filePath, ABTagInformation abTagInformation)
        {
            XmlDocument doc = new XmlDocument();

            // Loads the XML with the XmlDeclaration 
            doc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>\n" + "<TagInfo>\n" + "</TagInfo>");

            XmlNode rootNode = doc.CreateElement("Controller");

            SaveControllerToTagFile(doc, rootNode, abTagInformation);

            // Each section goes after the current last child of TagInfo, so Controller comes
            // before Scopes.
            doc.DocumentElement.InsertAfter(rootNode, doc.DocumentElement.LastChild);

            rootNode = doc.CreateElement("Scopes");

            rootNode.Attributes.Append(MakeXmlAttribute(doc, "Tag", abTagInformation.TagFileName));

            doc.DocumentElement.InsertAfter(rootNode, doc.DocumentElement.LastChild);

            XmlNode dataTypesNode = doc.CreateElement("DataTypes");
            // DataTypes is added before the Scope elements, so it is the first child of Scopes.
            rootNode.AppendChild(dataTypesNode);
            SaveUserDataTypesToTagFile(doc, dataTypesNode, abTagInformation);

            SaveUserProgramsToTagFile(doc, rootNode, abTagInformation);

            doc.Save(filePath);
        }

        /// <summary>
        /// One DataType element per user type, with one SubDataType per member; array aliases are
        /// written with an empty member Tag, which the loader uses to rebuild
        /// userArrayDataTypeDict.
        /// </summary>
        private void SaveUserDataTypesToTagFile(XmlDocument doc, XmlNode dataTypesNode, ABTagInformation abTagInformation)
        {
            foreach (KeyValuePair<string, List<UserDataType>> dataTypePair in abTagInformation.UserDefinedDataTypeDict)
            {
                XmlNode thisNode = doc.CreateElement("DataType");
                thisNode.Attributes.Append(MakeXmlAttribute(doc, "Tag", dataTypePair.Key));

                foreach (var item in dataTypePair.Value)
                {
                    XmlNode childNode = doc.CreateElement("SubDataType");
                    childNode.Attributes.Append(MakeXmlAttribute(doc, "Tag", item.Name));
                    childNode.Attributes.Append(MakeXmlAttribute(doc, "DataType", item.DataType));
                    thisNode.AppendChild(childNode);
                }

                dataTypesNode.AppendChild(thisNode);
            }
        }

        /// <summary>
        /// One Scope per program and one Device per top-level tag; child tags are not written,
        /// because they are rebuilt from the types.
        /// </summary>
        private void SaveUserProgramsToTagFile(XmlDocument doc, XmlNode rootNode, ABTagInformation abTagInformation)
        {
            XmlNode thisNode = null;

            foreach (UserProgram userProgram in abTagInformation.ProgramDict.Values)
            {
                thisNode = doc.CreateElement("Scope");
                thisNode.Attributes.Append(MakeXmlAttribute(doc, "Tag", userProgram.ProgramName));
                rootNode.AppendChild(thisNode);

                foreach (var item in userProgram.TagNameList)
                {
                    XmlNode childNode = doc.CreateElement("Device");
                    childNode.Attributes.Append(MakeXmlAttribute(doc, "Tag", item.TagName));
                    childNode.Attributes.Append(MakeXmlAttribute(doc, "DataType", item.DataType));
                    // Writes "Read/Write", which differs from the "ReadWrite" accepted on import;
                    // the loader only tests for "Read".
                    childNode.Attributes.Append(MakeXmlAttribute(doc, "Attribute", item.IsReadOnly ? "Read" : "Read/Write"));
                    childNode.Attributes.Append(MakeXmlAttribute(doc, "IsSystemTag", item.IsSystemTag.ToString()));
                    thisNode.AppendChild(childNode);
                }
            }
        }

        /// <summary>
        /// Attribute order (ID, Name, DO, DI, AO, AI) must match the positional reads in
        /// LoadControllerFromTagFile; Series and Type are read by name. Expansion modules add ST
        /// and CO at positions 6 and 7.
        /// </summary>
        private void SaveControllerToTagFile(XmlDocument doc, XmlNode rootNode, ABTagInformation abTagInformation)
        {
            ABMicro800Controller controllerInfo = abTagInformation.ControllerInfo;

            rootNode.Attributes.Append(MakeXmlAttribute(doc, "ID", controllerInfo.ID.ToString()));
            rootNode.Attributes.Append(MakeXmlAttribute(doc, "Name", controllerInfo.Name.ToString()));
            rootNode.Attributes.Append(MakeXmlAttribute(doc, "DO", controllerInfo.DigitalOutputs.ToString()));
            rootNode.Attributes.Append(MakeXmlAttribute(doc, "DI", controllerInfo.DigitalInputs.ToString()));
            rootNode.Attributes.Append(MakeXmlAttribute(doc, "AO", controllerInfo.AnalogOutputs.ToString()));
            rootNode.Attributes.Append(MakeXmlAttribute(doc, "AI", controllerInfo.AnalogInputs.ToString()));
            rootNode.Attributes.Append(MakeXmlAttribute(doc, "Series", controllerInfo.Series));

            for (int i = 0; i < controllerInfo.PluginModules.Count; i++)
            {
                ABMicro800Module module = controllerInfo.PluginModules[i];

                XmlNode pluginNode = doc.CreateElement("PluginModule");

                pluginNode.Attributes.Append(MakeXmlAttribute(doc, "ID", module.ID.ToString()));
                pluginNode.Attributes.Append(MakeXmlAttribute(doc, "Name", module.Name.ToString()));
                pluginNode.Attributes.Append(MakeXmlAttribute(doc, "DO", module.DigitalOutputs.ToString()));
                pluginNode.Attributes.Append(MakeXmlAttribute(doc, "DI", module.DigitalInputs.ToString()));
                pluginNode.Attributes.Append(MakeXmlAttribute(doc, "AO", module.AnalogOutputs.ToString()));
                pluginNode.Attributes.Append(MakeXmlAttribute(doc, "AI", module.AnalogInputs.ToString()));

                rootNode.AppendChild(pluginNode);
            }

            for (int i = 0; i < abTagInformation.ControllerInfo.ExpansionModules.Count; i++)
            {
                ABMicro800Module module = abTagInformation.ControllerInfo.ExpansionModules[i];

                XmlNode expansionNode = doc.CreateElement("ExpansionModule");

                expansionNode.Attributes.Append(MakeXmlAttribute(doc, "ID", module.ID.ToString()));
                expansionNode.Attributes.Append(MakeXmlAttribute(doc, "Name", module.Name.ToString()));
                expansionNode.Attributes.Append(MakeXmlAttribute(doc, "DO", module.DigitalOutputs.ToString()));
                expansionNode.Attributes.Append(MakeXmlAttribute(doc, "DI", module.DigitalInputs.ToString()));
                expansionNode.Attributes.Append(MakeXmlAttribute(doc, "AO", module.AnalogOutputs.ToString()));
                expansionNode.Attributes.Append(MakeXmlAttribute(doc, "AI", module.AnalogInputs.ToString()));
                expansionNode.Attributes.Append(MakeXmlAttribute(doc, "ST", module.Status.ToString()));
                expansionNode.Attributes.Append(MakeXmlAttribute(doc, "CO", module.Control.ToString()));
                expansionNode.Attributes.Append(MakeXmlAttribute(doc, "Type", module.Type));

                rootNode.AppendChild(expansionNode);
            }
        }

        /// <summary>
        /// The value is escaped by XmlDocument when the file is saved.
        /// </summary>
        private XmlAttribute MakeXmlAttribute(XmlDocument doc, string name, string value)
        {
            var attr = doc.CreateAttribute(name);
            attr.Value = value;

            return attr;
        }

        /// <summary>
        /// The data type is always checked; the name check is skipped for array-alias children, and
        /// canSetDot allows dotted member paths, of which only the last segment is checked.
        /// </summary>
        private bool ValidateALL(string tagName, string dataType, bool isForUI = true, bool canSetDot = false, bool isUserArrayDataType = false)
        {
            bool valid = true;

            if (!ValidateDataType(tagName, dataType, isForUI) // If Data type is invalid
                || (!isUserArrayDataType && !ValidateTagOrDataTypeName(tagName, canSetDot, isForUI, true)))   // or if the naming rule is not valid
            {
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Returns true when the name is free, false when a case-insensitive match exists; only the
        /// given list is searched, not child tags.
        /// </summary>
        public bool ValidateDuplicate(string tagName, List<UserTagName> tagNameList)
        {
            bool tryDuplicate = true;
            foreach (var existTag in tagNameList)
            {
                if (string.Equals(existTag.TagName.ToUpperInvariant(), tagName.ToUpperInvariant()))
                {
                    tryDuplicate = false;
                    break;
                }
            }
            return tryDuplicate;
        }

        /// <summary>
        /// Rejects an empty base type, LINT/ULINT/LREAL, user types with no members, more than
        /// three dimensions (two for STRING) once aliases are resolved, malformed or out-of-range
        /// ranges, and STRING sizes outside 1 to 252; a failure shows a dialog when isForUI is set
        /// and skip is not checked.
        /// </summary>
        private bool ValidateDataType(string tagName, string dataType, bool isForUI = true)
        {
            int[] dimStart;
            int[] dimEnd;

            bool valid = true;

            string actualTypeName = dataType.Contains("[") ? dataType.Substring(0, dataType.IndexOf("[")) : dataType;
            string sizedUserArrTypeName = ABTagMicro800ValidateHelper.GetActualUserDefinedArrayDateType(actualTypeName, userArrayDataTypeDict);
            // The alias name inside the full type is replaced by its resolved type, so the
            // dimensions of nested aliases count toward the limit.
            sizedUserArrTypeName = dataType.Replace(actualTypeName, sizedUserArrTypeName);
            int dimensionCount = sizedUserArrTypeName.Split(new string[] { "][", "," }, StringSplitOptions.RemoveEmptyEntries).Length;

            if (string.IsNullOrEmpty(actualTypeName) || actualTypeName.ToUpperInvariant().Equals("LINT") || actualTypeName.ToUpperInvariant().Equals("ULINT") || actualTypeName.ToUpperInvariant().Equals("LREAL"))
            {
                valid = false;
            }
            else if (userDataTypeDict.ContainsKey(actualTypeName) && userDataTypeDict[actualTypeName].Count == 0)
            {
                valid = false;
            }
            else if (dimensionCount > 3 || (sizedUserArrTypeName.StartsWith("STRING(") && dimensionCount > 2))
            {
                valid = false;
            }
            else
            {
                if (dataType.Contains("["))
                {
                    // More than two commas means more than three dimensions; range checking is on
                    // (true).
                    if (dataType.Split(',').Length > 3 ||
                        ValidateDimension(dataType.Split(',').Length, dataType, true, out dimStart, out dimEnd) == false)
                    {    // Is there dimension and is it less or equal than 3 dim for array
                        valid = false;
                    }
                }

                if (valid && actualTypeName.StartsWith("STRING("))   // If Type is STRING(number) , check the number range
                {
                    // Example: "STRING(80)" gives "80"; the dimension was already removed from
                    // actualTypeName.
                    var stringSizeStr = actualTypeName.Substring(actualTypeName.IndexOf("(") + 1, actualTypeName.IndexOf(")") - actualTypeName.IndexOf("(") - 1);
                    valid = ValidateStringSize(stringSizeStr);
                }
            }

            if (!valid & isForUI && !customMsgBox.chkSkip.Checked)
                customMsgBox.ShowDialog(dummyWindow, string.Format(GetMultiLanguageText("INVALID_DATATYPE_0"), tagName, dataType), GetMultiLanguageText("WNV_ERROR_TITLE_0"), System.Drawing.SystemIcons.Information);

            return valid;
        }

        /// <summary>
        /// Name rule: at most 40 characters, no "__", letters, digits and underscores only,
        /// beginning with a letter or underscore and ending with a letter or digit; a one-character
        /// name must be a letter. Examples: "Motor_1" and "_a" pass, while "a_", "1abc" and "x__y"
        /// fail. The "_IO" prefix, in any case, is rejected only when needCheckStartWithIO is set.
        /// </summary>
        public static bool ValidateTagOrDataTypeName(string tagName, bool canSetDot = false, bool isForUI = false, bool needCheckStartWithIO = false)
        {
            bool validatePass = true;

            if (!canSetDot && tagName.Contains("."))  // Is there "." in the input
            {
                validatePass = false;
            }
            else
            {
                int lastIndexOfDot = tagName.LastIndexOf(".");
                if (lastIndexOfDot > 0)
                {    // Tag name is only checked, not considering Data Type name.
                    // With dots allowed, only the last segment is checked, so "Pump.speed" checks
                    // "speed"; a leading dot at index 0 is not stripped, and the name then fails
                    // the pattern.
                    tagName = tagName.Substring(lastIndexOfDot + 1, tagName.Length - lastIndexOfDot - 1);
                }
            }

            if (validatePass)   // if validation not failed before keep checking
            {
                if (string.IsNullOrEmpty(tagName))  // if tag name is null
                    validatePass = false;
                else if (needCheckStartWithIO && tagName.ToUpperInvariant().StartsWith("_IO"))  // if tag name starts _IO which is reserved
                    validatePass = false;
                else if (tagName.Length > 40 || tagName.Contains("__"))      // if tag name is too big or  contains "__"
                    validatePass = false;
                else if(tagName.Length == 1 && !Regex.IsMatch(tagName, @"^[a-zA-Z]$") || 
                        tagName.Length > 1 && !Regex.IsMatch(tagName, @"^[a-zA-Z_][a-z0-9A-Z_]*[a-z0-9A-Z]$"))
                    validatePass = false;
            }

            // The dialog shows the segment that was checked, not the full dotted name.
            if (!validatePass & isForUI && !customMsgBox.chkSkip.Checked)
                customMsgBox.ShowDialog(dummyWindow2, string.Format(GetMultiLanguageText("WNV_INVALID_TAG_NAME"), tagName), GetMultiLanguageText("WNV_ERROR_TITLE_0"), System.Drawing.SystemIcons.Information);

            return validatePass;
        }

        /// <summary>
        /// Accepts only an integer from 1 to 252 inclusive; empty or non-numeric text fails.
        /// </summary>
        private bool ValidateStringSize(string stringSizeStr)
        {
            bool validatePass = true;
            int value = 0;

            if (string.IsNullOrEmpty(stringSizeStr))
            {
                validatePass = false;
            }
            else if (!Int32.TryParse(stringSizeStr, out value))
            {
                validatePass = false;
            }
            else if (value < 1 || value > 252)    // String size validation 1~252
            {
                validatePass = false;
            }

            return validatePass;
        }

        /// <summary>
        /// Only the exact, case-sensitive values "Read" and "ReadWrite" pass; the dialog is
        /// governed only by the skip checkbox, since there is no isForUI switch.
        /// </summary>
        private bool ValidateAttribute(string tagName, string attribute)
        {
            bool validatePass = true;

            if (!attribute.Equals("Read") && !attribute.Equals("ReadWrite"))
            {
                validatePass = false;
            }

            if (!validatePass && !customMsgBox.chkSkip.Checked)
                customMsgBox.ShowDialog(dummyWindow, string.Format(GetMultiLanguageText("WNV_INVALID_ATTRIBUTE"), tagName, attribute), GetMultiLanguageText("WNV_ERROR_TITLE_0"), System.Drawing.SystemIcons.Information);

            return validatePass;
        }

        /// <summary>
        /// Checks a plain size list, not ranges: "[10]" or "[2,3,4]" with one to three integers
        /// pass, while "[0..9]" fails.
        /// </summary>
        public static bool ValidateDimensions(string dimensionStr)
        {
            return (System.Text.RegularExpressions.Regex.IsMatch(dimensionStr, @"^\[([0-9]+,){0,2}[0-9]+\]$"));
        }

        /// <summary>
        /// Parses the "start..end" ranges inside the first bracket pair, reading as many as length
        /// says. The output arrays are allocated before parsing, so they are never null, and
        /// unparsed slots stay 0. Any parse error returns false. With range checking, start must be
        /// 0 to 65534, end must be 1 to 65534, and start must not exceed end. Example:
        /// "INT[0..9,1..3]" gives starts {0,1} and ends {9,3}; "[0..0]" fails the range check.
        /// </summary>
        public static bool ValidateDimension(int length, string dataType, bool needToCheckDimesionRange, out int[] dimStartArray, out int[] dimEndArray)
        {
            bool validatePass = true;
            dimStartArray = new int[length];
            dimEndArray = new int[length];
            try
            {
                int indexStart = dataType.IndexOf("[");
                int indexEnd = dataType.IndexOf("]");
                string dimStr = dataType.Substring(indexStart + 1, (indexEnd - 1) - indexStart);
                var dimensionStrs = dimStr.Split(',');

                for (int i = 0; i < length; i++)
                {
                    var range = new string[] { ".." };
                    var splitedStr = dimensionStrs[i].Split(range, StringSplitOptions.RemoveEmptyEntries);
                    if (splitedStr.Length != 2)
                    {
                        validatePass = false;
                        break;
                    }
                    dimStartArray[i] = Convert.ToInt32(splitedStr[0]);
                    dimEndArray[i] = Convert.ToInt32(splitedStr[1]);
                }

                if (needToCheckDimesionRange)
                {
                    for (int i = 0; i < length; i++)
                    {
                        if (dimStartArray[i] > dimEndArray[i] || dimStartArray[i] < 0 || dimStartArray[i] >= 65535 || dimEndArray[i] <= 0 || dimEndArray[i] >= 65535)
                        {
                            validatePass = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                validatePass = false;
            }

            return validatePass;
        }

        /// <summary>
        /// Reads an element's indices from its name: "A[2,5]" with length 2 gives {2,5}; a missing
        /// bracket or a non-numeric index returns false.
        /// </summary>
        public static bool GetDimensionForTagName(int length, string tagName, out int[] dimArray)
        {
            bool validatePass = true;
            dimArray = new int[length];
            try
            {
                int indexStart = tagName.IndexOf("[");
                int indexEnd = tagName.IndexOf("]");
                string dimStr = tagName.Substring(indexStart + 1, (indexEnd - 1) - indexStart);
                var stringArr = dimStr.Split(',');

                for (int i = 0; i < length; i++)
                {
                    dimArray[i] = Convert.ToInt32(stringArr.GetValue(i));
                }
            }
            catch (Exception)
            {
                validatePass = false;
            }

            return validatePass;
        }

        /// <summary>
        /// The 256-character limit applies only to the Controller scope; other scopes always pass.
        /// </summary>
        public bool ValidateTotalLengthForTagIncludeSubTags(string tagName, string scope, string dataType, string dimensionString)
        {
            bool validate = true;
            int totalTagLength = GetTagTotalLength(tagName, dataType, dimensionString);

            if (scope == "Controller" && totalTagLength > 256)
                validate = false;

            return validate;
        }

        /// <summary>
        /// Estimates the longest full path under a tag: name length plus dimension text plus the
        /// longest member path, counted recursively with one character for each dot. Example:
        /// "Pump" of MYT[0..9] with members a INT and bb BOOL gives 4 + 3 + 3 = 10, the length of
        /// "Pump[9].bb".
        /// </summary>
        private int GetTagTotalLength(string tagName, string dataType, string dimensionString)
        {
            int totalTagLength = tagName.Length;

            totalTagLength += GetDimensionArrayTotalLength(dimensionString);

            List<UserDataType> subDataTypeList = null;

            if (userDataTypeDict.ContainsKey(dataType))
            {
                userDataTypeDict.TryGetValue(dataType, out subDataTypeList);
            }

            int maxLength = 0;
            int memberLength = 0;
            string originalDataType = dataType;
            if (subDataTypeList != null && subDataTypeList.Count > 0)
            {
                foreach (var subDataType in subDataTypeList)
                {
                    tagName = subDataType.Name;
                    dataType = subDataType.DataType;

                    // A false return ends the loop after a self-referencing member has forced the
                    // maximum to 256.
                    if (!IsValidLength(ref dataType, originalDataType, ref maxLength, ref memberLength, ref dimensionString, tagName))
                        break;
                }
                totalTagLength += maxLength;
            }

            return totalTagLength;
        }

        /// <summary>
        /// Measures one member and raises the running maximum. A member whose type equals the
        /// containing type would recurse forever, so it sets the maximum to 256 instead, which
        /// pushes the total past the limit and makes the tag fail. dataType and dimensionString are
        /// split in place for the caller.
        /// </summary>
        private bool IsValidLength(ref string dataType, string originalDataType, ref int memberMaxLength, ref int memberLength, ref string dimensionString, string tagName)
        {
            bool isValid = true;
            if (string.Equals(dataType, originalDataType))
            {
                memberMaxLength = 256;
                isValid = false;
                return isValid;
            }

            // valiate total length
            if (dataType.Contains("["))
            {
                int index = dataType.IndexOf("[");
                dimensionString = dataType.Substring(index);
                dataType = dataType.Substring(0, index);
            }
            else
                dimensionString = string.Empty;

            // The added 1 is the "." between parent and member.
            memberLength = GetTagTotalLength(tagName, dataType, dimensionString) + 1; // 1 means splitting tag
            if (memberMaxLength < memberLength)
                memberMaxLength = memberLength;

            return isValid;
        }

        /// <summary>
        /// Length of the dimension text: one character per comma, two brackets, and the digit count
        /// of each end bound minus one. Example: "[0..99,0..9]" gives 1 + 2 + len("98") + len("8")
        /// = 6.
        /// </summary>
        private int GetDimensionArrayTotalLength(string dimensionString)
        {
            int totalLength = 0;

            if (!string.IsNullOrEmpty(dimensionString))
            {
                int[] dimStart;
                int[] dimEnd;
                ValidateDimension(dimensionString.Split(',').Length, dimensionString, false, out dimStart, out dimEnd);

                totalLength = dimStart.Length - 1;  // Number of ","
                totalLength += 2;                       // For Open and Close Bracket

                for (int k = 0; k < dimEnd.Length; k++)
                {
                    totalLength += (dimEnd[k] - 1).ToString().Length;
                }
            }

            return totalLength;
        }
    }
}
