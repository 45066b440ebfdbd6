/*
 * Loads tag and comment files into the active document. Execute opens a file dialog whose filter
 * index picks a delimiter name, the column order (LDR v4 puts the tag first) and an encoding, and
 * passes them to ImportTagFile. ReadFileData splits the file into a three-column table, dropping
 * rows whose first field is A plus digits and unquoting the last field with
 * ConvertCommnetForImport. ImportTagFile validates each row and hands it to AddTagToTable.
 * AddTagToTable normalizes the address through ProcessDeviceAddress, updates the matching
 * DeviceTable row and sends a Device to DocumentManager.UpdateDevice.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Common;
using TCE.Window;
using Data;
using Data.Core;
using VELRELIN.Core;
using VELRELIN.ICore.Data;
using VELRELIN.ICore.Interfaces;
using Multilang = Common.Multilang;

namespace VELRELIN.Commands
{
    class ImportCommand : Common.Interfaces.ICommand
    {
        #region Static Import

        /// <summary>
        /// Win32 GetACP, which returns the ANSI code page number; it is reached through GetACP
        /// below.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetACP")]
        private static extern int GetWindowsACP();

        /// <summary>
        /// The system ANSI code page; where kernel32 is missing (Mono), the default encoding's.
        /// </summary>
        public static int GetACP()
        {
            // DllNotFoundException and EntryPointNotFoundException both derive from
            // TypeLoadException, so either one falls back to Encoding.Default.
            try { return GetWindowsACP(); }
            catch (TypeLoadException) { return Encoding.Default.CodePage; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The document manager is captured here from TCEManager.Instance and used by every later
        /// step of the import.
        /// </summary>
        public ImportCommand()
        {
            DocMgr = TCEManager.Instance.DocMgr;
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Entry 7 reads like entry 1, an unknown index imports nothing, and true is returned in
        /// every case.
        /// </summary>
        public bool Execute()
        {
            OpenFileDialog saveFile = new OpenFileDialog();
            this.ConstructDialog(ref saveFile);
            if (saveFile.ShowDialog() == DialogResult.OK)
            {
                switch (saveFile.FilterIndex)
                {
                    case 1:
                        // The delimiter names must match the ones ReadFileData tests; any other
                        // name is read as tab-separated.
                        ImportTagFile(saveFile.FileName, "CSVDelimited", false, Encoding.GetEncoding(GetACP()), false);
                        break;
                    case 2:
                        ImportTagFile(saveFile.FileName, "Delimited(;)", false, Encoding.GetEncoding(GetACP()), false);
                        break;
                    case 3:
                        ImportTagFile(saveFile.FileName, "TabDelimited", false, Encoding.Unicode, false);
                        break;
                    case 4:
                        // Entries 4 to 6 take the tag from the first column and the allocation
                        // number from the second.
                        ImportTagFile(saveFile.FileName, "TabDelimited", true, Encoding.GetEncoding(GetACP()), false);
                        break;
                    case 5:
                        ImportTagFile(saveFile.FileName, "CSVDelimited", true, Encoding.GetEncoding(GetACP()), false);
                        break;
                    case 6:
                        ImportTagFile(saveFile.FileName, "Delimited(;)", true, Encoding.GetEncoding(GetACP()), false);
                        break;
                    case 7:
                        ImportTagFile(saveFile.FileName, "CSVDelimited", false, Encoding.GetEncoding(GetACP()), false);
                        break;
                    default:
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Get returns a new empty dictionary each time and set discards the value; the command
        /// works only on the file and the active document.
        /// </summary>
        public object State
        {
            get { return new Dictionary<string, IDevice>(); }
            set { }
        }
        #endregion

        #region Private methods
        private DocumentManager docMgr;
        public DocumentManager DocMgr
        {
            get
            {
                return docMgr;
            }
            private set { docMgr = value; }
        }

        private void ConstructDialog(ref OpenFileDialog importDialog)
        {
            importDialog.Title = Multilang.ResourceManager.Instance.GetString("IMPORT_TITLE_0");
            importDialog.Filter = Multilang.ResourceManager.Instance.GetString("IMPORT_FILTER_0");
            importDialog.FilterIndex = 1;
            importDialog.RestoreDirectory = true;
        }

        /// <summary>
        /// Imports one file row by row and can also be called without the dialog. With autoImport
        /// set, it goes on after a failing row instead of stopping. Rows handled before a stop stay
        /// imported.
        /// </summary>
        public void ImportTagFile(string fileName, string delimiterSelected, bool isLDRV4, Encoding encoding, bool autoImport)
        {
            int linecount = 0;
            DataTable dt = ReadFileData(fileName, delimiterSelected, encoding);
            // ReadFileData always builds exactly three columns, so this fires when it returns null
            // after a read error.
            if (dt == null || dt.Columns.Count != 3)
            {
                MessageBox.Show(Multilang.ResourceManager.Instance.GetString("INVALID_FORMAT_0"), Multilang.ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            TCEValidator tVal = new TCEValidator();
            foreach (DataRow dr in dt.Rows)
            {
                try
                {
                    // ValidateTag gets the tag and then the address: columns 1 and 0, or 0 and 1
                    // for LDR v4. It runs only when both fields are non-empty. If it throws, its
                    // message is shown and the import ends, unless autoImport is set, in which
                    // case the row is skipped.
                    if (!string.IsNullOrEmpty(dr[0].ToString()) && !string.IsNullOrEmpty(dr[1].ToString()))
                        tVal.ValidateTag(dr[isLDRV4 ? 0 : 1].ToString(), dr[isLDRV4 ? 1 : 0].ToString());
                }
                catch (System.Exception exc)
                {
                    MessageBox.Show(exc.Message, Multilang.ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    if (autoImport)
                        continue;
                    return;
                }
                // linecount counts only rows that reach this call, so reported line numbers skip
                // rows rejected above and rows ReadFileData dropped. For example, if the second
                // file line starts with A7, the third line is reported as 2.
                if (!this.AddTagToTable(fileName, dr, ++linecount, isLDRV4, autoImport) && !autoImport)
                    break;
            }
        }

        /// <summary>
        /// Writes one row into the active document. Returns false when the address has no device
        /// property or anything throws. Returns true for a row with an empty key, which it skips.
        /// </summary>
        private bool AddTagToTable(string fileName, DataRow drData, int lineno, bool isLDRV4, bool autoImport)
        {
            try
            {
                TCEValidator tVal = new TCEValidator();
                DataTable dt = DocMgr.ActiveDocument.AssociatedDataTables("DeviceTable");
                IDevice dev = null;
                string key = string.Empty;
                // The key is the address column (0, or 1 for LDR v4), falling back to the other
                // column when that is empty, so a row with only a tag uses the tag as its key.
                if (!isLDRV4)
                {
                    key = string.IsNullOrEmpty(drData[0].ToString()) ? drData[1].ToString() : drData[0].ToString();
                }
                else
                {
                    key = string.IsNullOrEmpty(drData[1].ToString()) ? drData[0].ToString() : drData[1].ToString();
                }
                // A dash is read as the bit separator, so D100-5 becomes D100.5.
                key = key.Replace("-", ".");
                if (string.IsNullOrEmpty(key)) return true;
                string checkSymbol;
                // A key without a device property is reported with its line number, except in an
                // automatic import, and stops a non-automatic import.
                IDeviceProperty deviceProperty = docMgr.GetDeviceProperty(docMgr.ActiveDocument, key, false);
                if (null == deviceProperty)
                { 
                    if (!autoImport) MessageBox.Show(null, string.Format(Multilang.ResourceManager.Instance.GetString("INVALID_ALLOCATION_NO_1"), lineno), Multilang.ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return false;
                }
                else
                {
                    key = ProcessDeviceAddress(key, deviceProperty);
                }
                DataRow[] returndvc;
                // The DeviceTable row is looked up only when the document's last generated device
                // is the INVALID_OUT_OF_OPERAND_RANGE text or the current grad has this property's
                // symbol. Otherwise returndvc stays empty and only the device is updated.
                if (docMgr.ActiveDocument.LastGeneratedDevice == Multilang.ResourceManager.Instance.GetString("INVALID_OUT_OF_OPERAND_RANGE") || (((TCEDocument)docMgr.ActiveDocument).CurrentGrad != null && ((TCEDocument)docMgr.ActiveDocument).CurrentGrad.DevProp.Symbol == deviceProperty.Symbol))
                {
                    returndvc = dt.Select(string.Format("[{1}] LIKE '{0}'", key.Replace(" ", "").Replace("'", "''"), Multilang.ResourceManager.Instance.GetString("ALLOCATION_NO_FOR_REPLACE")));
                }
                else
                    returndvc = new DataRow[0];
                tVal.State = TCEManager.Instance.Devices;
                dev = new Device(key);
                dev.Key = key.Replace(" ", "");
                // A .DEV file read as comma CSV has only address and comment, so its comment is
                // column 1 and its tag comes from the table row.
                if (Path.GetExtension(fileName).ToUpperInvariant() != ".DEV")
                {
                    if (!isLDRV4)
                        checkSymbol = tVal.ValidateTagForImport(drData[1].ToString().Trim(), key);
                    else
                        checkSymbol = tVal.ValidateTagForImport(drData[0].ToString().Trim(), key);
                    // An empty result means the tag was accepted. Any other result is a format
                    // string taking the line number; it is shown, and the comment below is still
                    // applied.
                    if (checkSymbol == string.Empty)
                    {
                        if (!isLDRV4)
                        {
                            // Tag precedence: a table row plus a file tag writes the file tag into
                            // column 3, and a table row with an empty file tag keeps the row's
                            // tag. With no row, a known device keeps its non-empty tag when the
                            // file tag is empty; for example, an empty file tag and a stored tag
                            // Pump give Pump. Otherwise the file tag is used. The LDR v4 branch
                            // below does the same with column 0.
                            if (returndvc.Length != 0 && !string.IsNullOrEmpty(drData[1].ToString()))
                            {
                                returndvc[0][3] = drData[1];
                                dev.Tag = returndvc[0][3].ToString();
                            }
                            else if (returndvc.Length != 0 && string.IsNullOrEmpty(drData[1].ToString()))
                                dev.Tag = returndvc[0][3].ToString();
                            else if (returndvc.Length == 0)
                            {
                                IDevice device_CrossREF = null;
                                if (TCEManager.Instance.Devices.TryGetValue(dev.Key, out device_CrossREF))
                                {
                                    if (!string.IsNullOrEmpty(device_CrossREF.Tag) && string.IsNullOrEmpty(drData[1].ToString()))
                                        dev.Tag = device_CrossREF.Tag;
                                    else
                                    {
                                        dev.Tag = drData[1].ToString();
                                    }
                                }
                                else
                                {
                                    dev.Tag = drData[1].ToString();
                                }
                            }
                        }
                        else
                        {
                            if (returndvc.Length != 0 && !string.IsNullOrEmpty(drData[0].ToString()))
                            {
                                returndvc[0][3] = drData[0];
                                dev.Tag = returndvc[0][3].ToString();
                            }
                            else if (returndvc.Length != 0 && string.IsNullOrEmpty(drData[0].ToString()))
                                dev.Tag = returndvc[0][3].ToString();
                            else if (returndvc.Length == 0)
                            {
                                IDevice device_CrossREF = null;
                                if (TCEManager.Instance.Devices.TryGetValue(dev.Key, out device_CrossREF))
                                {
                                    if (!string.IsNullOrEmpty(device_CrossREF.Tag) && string.IsNullOrEmpty(drData[0].ToString()))
                                        dev.Tag = device_CrossREF.Tag;
                                    else
                                    {
                                        dev.Tag = drData[0].ToString();
                                    }
                                }
                                else
                                {
                                    dev.Tag = drData[0].ToString();
                                }
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show(string.Format(checkSymbol, lineno), Multilang.ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    }
                    // The comment is always overwritten, even with an empty one: a line missing
                    // its third field has DBNull there, whose ToString is empty.
                    dev.Comment = drData[2].ToString();
                    if (returndvc.Length != 0)
                    {
                        returndvc[0][4] = dev.Comment;
                    }
                }
                else
                {
                    dev.Comment = drData[1].ToString();
                    if (returndvc.Length != 0)
                    {
                        returndvc[0][4] = dev.Comment;
                        dev.Tag = returndvc[0][3].ToString();
                    }
                }
                // AcceptChanges marks the edited row as unchanged, so its edits are not left
                // pending as modifications.
                if (returndvc.Length != 0)
                    returndvc[0].AcceptChanges();
                if (null != dev)
                {
                    dev.TagFileName = docMgr.ActiveDocument.TagFileName;
                    dev.ProgramFileName = docMgr.ActiveDocument.PrgFileName;
                    VELRELIN.ICore.Interfaces.IDevice existingDevice = null;
                    // In an automatic import, a device already in the set keeps its stored tag, or
                    // an empty one, in place of the tag chosen above.
                    if (autoImport && TCEManager.Instance.Devices.TryGetValue(dev.Key, out existingDevice))
                        dev.Tag = string.IsNullOrEmpty(existingDevice.Tag) ? string.Empty : existingDevice.Tag;
                    docMgr.UpdateDevice(dev);
                }
            }
            catch (System.Exception exc)
            {
                // Any exception, such as a non-numeric bit part in ProcessDeviceAddress, ends
                // here; the message is left out in an automatic import.
                if (!autoImport) MessageBox.Show(exc.Message, Multilang.ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rewrites an address as symbol, separator, zero-padded number and an optional two-digit
        /// bit. After spaces are removed and dashes turned into dots, the first Symbol.Length
        /// characters are cut off, so the address is expected to begin with DevProp.Symbol.
        /// </summary>
        private string ProcessDeviceAddress(string address, IDeviceProperty DevProp)
        {
            address = address.Replace(" ", "");
            address = address.Replace("-", ".");
            address = address.Substring(DevProp.Symbol.Length);
            string stradd = string.Empty;
            int bitadd = 0;
            // With a bit part, the number keeps its own leading zeros, and the text after the dot
            // must be an integer or Convert.ToInt32 throws to the caller.
            if (address.Contains("."))
            {
                bitadd = Convert.ToInt32(address.Substring(address.IndexOf(".") + 1));
                stradd = address.Substring(0, address.IndexOf("."));
            }
            else
            {
                try
                {
                    // A plain integer loses its leading zeros through the parse, so 0100 becomes
                    // 100. An empty number, or one too long for int, fails the parse and goes to
                    // the catch.
                    int.Parse(address);
                    stradd = int.Parse(address).ToString();
                }
                catch
                {
                    // A number that is not a plain integer has its leading zeros removed, e.g.
                    // 01A0 becomes 1A0.
                    stradd = address.TrimStart('0');
                }
            }

            // Pads to DevProp.Digit characters, and a longer number gets no padding. With 4
            // digits, 12.3 gives symbol, separator, 0012.03, 7 gives 0007 and an empty number
            // gives 0000.
            int len = (int)DevProp.Digit - stradd.Length;
            if (len < 0) len = 0;

            if (!address.Contains("."))
                return DevProp.Symbol + DevProp.Seprator + (string.Format("{0," + len + "}", "")).Replace(" ", "0") + stradd;
            else
                return DevProp.Symbol + DevProp.Seprator + (string.Format("{0," + len + "}", "")).Replace(" ", "0") + stradd + "." + string.Format("{0:D2}", bitadd);
        }

        /// <summary>
        /// Reads a file into table TCE with text columns F1 to F3, or returns null on any error.
        /// </summary>
        public DataTable ReadFileData(string fileName, string Delimeter, Encoding encoding)
        {
            DataSet dataSet = new DataSet();
            DataTable dt = new DataTable();
            string strdelimiter = string.Empty;

            string VTagPattern = "^A[0-9]+$";
            Regex VTagRegex = new Regex(VTagPattern, RegexOptions.Compiled);
            try
            {
                // Lines end at CRLF, so a bare LF stays inside a field; a file without CRLF (as
                // written on Mono) has its lines end at LF. The line ends at the end of the file
                // count as one, so a last line without one is kept and the empty element after it
                // is skipped.
                string text = new StreamReader(new FileStream(fileName, FileMode.Open,
                    FileAccess.Read, FileShare.ReadWrite), encoding).ReadToEnd();
                string lineEnd = text.Contains("\r\n") ? "\r\n" : "\n";
                string[] strLines = (text.TrimEnd('\r', '\n') + lineEnd).Split(new string[] { lineEnd }, StringSplitOptions.None);
                dataSet.Tables.Add("TCE");
                dataSet.Tables["TCE"].Columns.Add("F1");
                dataSet.Tables["TCE"].Columns.Add("F2");
                dataSet.Tables["TCE"].Columns.Add("F3");
                dt = dataSet.Tables["TCE"];
                for (int i = 0; i < (strLines.Length - 1); i++)
                {
                    int j = 0;
                    DataRow dr = dt.NewRow();
                    string[] strTokens;
                    // Each line is split into at most three fields (two for a .DEV file read as
                    // comma CSV), so only the last field can hold the delimiter. A line with fewer
                    // fields leaves the rest DBNull. An empty line becomes a row with an empty
                    // key, which AddTagToTable skips.
                    if (Delimeter == "TabDelimited")
                    {
                        strTokens = strLines[i].Split('\t'.ToString().ToCharArray(), 3);
                        strdelimiter = '\t'.ToString();
                    }
                    else if (Delimeter == "Delimited(;)")
                    {
                        strTokens = strLines[i].Split(';'.ToString().ToCharArray(), 3);
                        strdelimiter = ';'.ToString();
                    }
                    else if (Delimeter == "CSVDelimited" && Path.GetExtension(fileName).ToUpperInvariant() == ".DEV")
                    {
                        strTokens = strLines[i].Split(','.ToString().ToCharArray(), 2);
                        strdelimiter = ','.ToString();
                    }
                    else if (Delimeter == "CSVDelimited")
                    {
                        strTokens = strLines[i].Split(','.ToString().ToCharArray(), 3);
                        strdelimiter = ','.ToString();
                    }
                    else
                    {
                        strTokens = strLines[i].Split('\t'.ToString().ToCharArray(), 3);
                        strdelimiter = '\t'.ToString();
                    }

                    for (int n = 0; n < strTokens.Length; n++)
                    {
                        string comments = strTokens[n];
                        // The last field of a line with two or three fields is unquoted; a
                        // single-field line is stored as read.
                        if ((n == 2 && strTokens.Length == 3) || (n == 1 && strTokens.Length == 2))
                        {
                            comments = ConvertCommnetForImport(comments, strdelimiter);
                        }
                        dr[j] = comments;
                        j += 1;
                    }
                    // Lines whose first field is A plus digits are dropped; these are the same
                    // rows ExportGrid leaves out.
                    if (j > 0 && VTagRegex.IsMatch(dr[0].ToString()))
                    {
                    }
                    else
                    {
                        dt.Rows.Add(dr);
                    }
                }
                return dataSet.Tables[0];
            }
            catch (System.Exception ex)
            {
                // Any error, such as a missing or unreadable file, returns null, which
                // ImportTagFile reports as an invalid format.
                return null;
            }
        }

        /// <summary>
        /// Undoes ConvertCommnetForExport. Three quotes at both ends are stripped, doubled quotes
        /// collapsed and one quote put back at each end, so """x""" becomes "x". If the catch is
        /// reached, Comment is returned as it stood at the throw.
        /// </summary>
        private string ConvertCommnetForImport(string Comment, string delimeter)
        {
            try
            {
                char quatation = '\"';
                string readString = char.ToString(quatation) + char.ToString(quatation) + char.ToString(quatation);
                string EscapeString = char.ToString(quatation) + char.ToString(quatation);

                if (Comment.StartsWith(readString) && Comment.EndsWith(readString))
                {
                    Comment = Comment.Remove(0, 3);
                    Comment = Comment.Remove(Comment.Length - 3, 3);
                    string strCommentString = Comment.Substring(0, Comment.Length);
                    if (strCommentString.Contains(EscapeString))
                    {
                        strCommentString = strCommentString.Replace(EscapeString, quatation.ToString());
                        Comment = quatation.ToString() + strCommentString + quatation.ToString();
                    }
                    else
                        Comment = quatation.ToString() + strCommentString + quatation.ToString();
                }
                else
                {
                    // A field holding an LF, the delimiter or a doubled quote, with no triple
                    // quote at either end, is taken as wrapped. Its first and last characters are
                    // dropped, whatever they are, and doubled quotes are collapsed, so "a,b""c"
                    // becomes a,b"c.
                    if (Comment.Contains("\n") || Comment.Contains(delimeter) || Comment.Contains(EscapeString))
                    {
                        if (!Comment.StartsWith(readString) && !Comment.EndsWith(readString))
                        {
                            string strCommentString = Comment.Substring(1, Comment.Length - 2);
                            if (strCommentString.Contains(EscapeString))
                                strCommentString = strCommentString.Replace(EscapeString, quatation.ToString());
                            Comment = strCommentString;
                            return Comment;
                        }
                    }
                    // A leading triple quote becomes one and the closing quote is dropped, so
                    // """ab" becomes "ab.
                    if (Comment.StartsWith(readString))
                    {
                        Comment = Comment.Remove(0, 3);
                        string strCommentString = Comment.Substring(0, Comment.Length - 1);
                        if (strCommentString.Contains(EscapeString) || strCommentString.EndsWith(quatation.ToString()))
                            strCommentString = strCommentString.Replace(EscapeString, quatation.ToString());
                        Comment = quatation.ToString() + strCommentString;
                    }
                    else if (Comment.EndsWith(readString))
                    {
                        // A trailing triple quote becomes one and the opening quote is dropped, so
                        // "ab""" becomes ab".
                        Comment = Comment.Remove(Comment.Length - 3, 3);
                        string strCommentString = Comment.Substring(0, Comment.Length);
                        strCommentString = strCommentString.Remove(0, 1);
                        if (strCommentString.Contains(EscapeString) || strCommentString.StartsWith(quatation.ToString()))
                            strCommentString = strCommentString.Replace(EscapeString, quatation.ToString());
                        Comment = strCommentString + quatation.ToString();
                    }
                }
            }
            catch (System.Exception ex)
            {
            }
            return Comment;
        }

        #endregion
    }
}
