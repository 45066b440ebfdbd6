/*
 * Writes the devices held in State to a delimited text file chosen in a save dialog. The dialog's
 * filter index picks the delimiter, the encoding and the column order: allocation number, tag,
 * comment, or tag first for the LDR v4 entries. ExportGrid sorts the keys and leaves out
 * allocation numbers of the form A plus digits. It quotes an allocation number or tag that holds
 * the delimiter and passes each comment through ConvertCommnetForExport, whose escaping
 * ImportCommand's ConvertCommnetForImport reverses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Common;
using Common.Multilang;
using VELRELIN.Core;
using VELRELIN.ICore.Interfaces;
using Multilang = Common.Multilang;

namespace VELRELIN.Commands
{
    class ExportCommand : Common.Interfaces.ICommand
    {
        #region Private Variables

        private Dictionary<string, IDevice> devices;

        /// <summary>
        /// Values of FilterIndex, which counts from 1; they must follow the order of the entries in
        /// the SAVE_AS_FILTER_0 filter string.
        /// </summary>
        const int CSV_COMMA_DELIMITED = 1;
        const int CSV_SEMICOL_DELIMITED = 2;
        const int UNICODE_TAB_DELIMITED = 3;
        //for v4
        const int LDR_TAB_DELIMITED =4;
        const int LDR_COMMA_DELIMITED = 5;
        const int LDR_SEMICOL_DELIMITED = 6;
       #endregion

        #region Static Import

        /// <summary>
        /// Uses ImportCommand's code page lookup, so export and import agree on the ANSI encoding.
        /// </summary>
        public static int GetACP()
        {
            return ImportCommand.GetACP();
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Returns true in every case, including a cancelled dialog, an unknown filter index and a
        /// failed write.
        /// </summary>
        public bool Execute()
        {
            SaveFileDialog exportFile = new SaveFileDialog();
            this.ConstructDialog(ref exportFile);
            if (exportFile.ShowDialog() == DialogResult.OK)
            {
                switch (exportFile.FilterIndex)
                {
                    case CSV_COMMA_DELIMITED:
                        ExportGrid(exportFile.FileName, ",", false, Encoding.GetEncoding(GetACP()));
                        break;
                    case LDR_TAB_DELIMITED:
                        ExportGrid(exportFile.FileName, "\t", true, Encoding.GetEncoding(GetACP()));
                        break;
                    case CSV_SEMICOL_DELIMITED:
                        ExportGrid(exportFile.FileName, ";", false, Encoding.GetEncoding(GetACP()));
                        break;
                    case LDR_COMMA_DELIMITED:
                        ExportGrid(exportFile.FileName, ",", true, Encoding.GetEncoding(GetACP()));
                        break;
                    // Only this entry writes UTF-16 (Encoding.Unicode); all the others use the
                    // system ANSI code page.
                    case UNICODE_TAB_DELIMITED:
                        ExportGrid(exportFile.FileName, "\t", false, Encoding.Unicode);
                        break;
                    case LDR_SEMICOL_DELIMITED:
                        ExportGrid(exportFile.FileName, ";", true, Encoding.GetEncoding(GetACP()));
                        break;
                    default:
                        break;
                }
            }
            return true;
        }


        public object State
        {
            get
            {
                return devices;
            }
            set
            {
                devices = value as Dictionary<string, IDevice>;
            }
        }
        #endregion

        #region Private Methods
        private void ConstructDialog(ref SaveFileDialog saveDialog)
        {
            saveDialog.Title = Multilang.ResourceManager.Instance.GetString("EXPORT_TITLE_0");
            saveDialog.Filter = Multilang.ResourceManager.Instance.GetString("SAVE_AS_FILTER_0");
            saveDialog.FilterIndex = 1;
            saveDialog.RestoreDirectory = true;
        }
       
        /// <summary>
        /// The key copy and sort run outside the try, so a State that is not a
        /// Dictionary&lt;string, IDevice&gt; makes Execute throw here.
        /// </summary>
        private void ExportGrid(string fileName, string delimeter, bool isLDRV4, Encoding encoding)
        {
            string[] keys = new string[devices.Keys.Count];
            devices.Keys.CopyTo(keys, 0);
            Array.Sort(keys, Common.StringLogicalComparer.Default);

            char quatation = '\"';
            // Allocation numbers that are A followed only by digits, such as A12, are not written,
            // while A12B is; ReadFileData drops the same pattern on import.
            string VTagPattern = "^A[0-9]+$";
            Regex VTagRegex = new Regex(VTagPattern, RegexOptions.Compiled);

            try
            {
                using (StreamWriter sw = new StreamWriter(fileName, false, encoding))
                {
                    // Rows end at CRLF on every system, so that import keeps a comment's own LF
                    // inside its field.
                    sw.NewLine = "\r\n";
                    IDevice device;
                    string commentString = string.Empty;
                    foreach (string key in keys)
                    {
                        device = devices[key];
                        if (!VTagRegex.IsMatch(device.AllocationNo))
                        { 
                            commentString = ConvertCommnetForExport(device.Comment, delimeter);
                            // An allocation number or tag holding the delimiter is wrapped in
                            // quotes without doubling its own quotes; for example, with ';' the
                            // tag a;b is written as "a;b".
                            if (!isLDRV4)
                                sw.WriteLine((device.AllocationNo.Contains(delimeter) ? quatation.ToString() + device.AllocationNo + quatation.ToString() : device.AllocationNo) + delimeter +
                                    (device.Tag.Contains(delimeter) ? quatation.ToString() + device.Tag + quatation.ToString() : device.Tag) + delimeter + (commentString));
                            else
                                sw.WriteLine((device.Tag.Contains(delimeter) ? quatation.ToString() + device.Tag + quatation.ToString() : device.Tag) + delimeter +
                                    (device.AllocationNo.Contains(delimeter) ? quatation.ToString() + device.AllocationNo + quatation.ToString() : device.AllocationNo) + delimeter + (commentString));
                        }
                    }
                }
            }
            catch (System.Exception clsEx)
            {
                // Any failure to open or write the file ends here with the ERROR_MSG_READ_ONLY_6
                // message naming the file; nothing is rethrown.
                MessageBox.Show(string.Format(Multilang.ResourceManager.Instance.GetString("ERROR_MSG_READ_ONLY_6"), Path.GetFileName(fileName)), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Escapes a comment so that ConvertCommnetForImport can restore it. The first case that
        /// applies wins, and a comment without quotes, LF or delimiter comes back unchanged.
        /// </summary>
        private string ConvertCommnetForExport(string Comment, string delimeter)
        {
            char quatation = '\"';
            // A comment with an LF or the delimiter and no quote at either end has its quotes
            // doubled and is wrapped: a,b"c becomes "a,b""c". A comment with a quote at an end
            // goes on to the cases below.
            if (Comment.Contains("\n") || Comment.Contains(delimeter))
            {
                if (!Comment.StartsWith(quatation.ToString()) && !Comment.EndsWith(quatation.ToString()))
                {
                    string strCommentString = Comment.Substring(0, Comment.Length);
                    strCommentString = strCommentString.Replace(quatation.ToString(), quatation.ToString() + quatation.ToString());
                    Comment = quatation.ToString() + strCommentString + quatation.ToString();
                    return Comment;
                }
            }
            // This is true unless the comment holds both an LF and the delimiter. The inner quotes
            // are doubled and a quote at each end is replaced by three: "x" becomes """x""".
            if (!Comment.Contains("\n") || !Comment.Contains(delimeter))
            {
                if (Comment.StartsWith(quatation.ToString()) && Comment.EndsWith(quatation.ToString()))
                {
                    string strCommentString = Comment.Substring(1, Comment.Length - 2);
                    strCommentString = strCommentString.Replace(quatation.ToString(), quatation.ToString() + quatation.ToString());
                    Comment = quatation.ToString() + quatation.ToString() + quatation.ToString() + strCommentString + quatation.ToString() + quatation.ToString() + quatation.ToString();
                    return Comment;
                }
            }

            // Reached with a quote at one end only, or at both ends when both LF and delimiter are
            // present. A leading quote becomes three and the rest has its quotes doubled: "ab
            // becomes """ab".
            if (Comment.StartsWith(quatation.ToString()))
            {
                string strCommentString = Comment.Substring(1, Comment.Length - 1);
                strCommentString = strCommentString.Replace(quatation.ToString(), quatation.ToString() + quatation.ToString());
                Comment = quatation.ToString() + quatation.ToString() + quatation.ToString() + strCommentString + quatation.ToString();
            }
            else if (Comment.EndsWith(quatation.ToString()))
            {
                // With a trailing quote alone, ab" becomes "ab""".
                string strCommentString = Comment.Substring(0, Comment.Length - 1);
                strCommentString = strCommentString.Replace(quatation.ToString(), quatation.ToString() + quatation.ToString());
                Comment = quatation.ToString() + strCommentString + quatation.ToString() + quatation.ToString() + quatation.ToString();
            }
            else if (Comment.Contains(quatation.ToString()))
                Comment = quatation.ToString() + Comment.Replace(quatation.ToString(), quatation.ToString() + quatation.ToString()) + quatation.ToString();
            // A comment whose only quotes are inside was wrapped with them doubled, so a"b becomes
            // "a""b"; an empty comment passes every case unchanged.
            return Comment;
        }

        #endregion

    }
}
