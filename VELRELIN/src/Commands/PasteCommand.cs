/*
 * Pastes tab-separated clipboard text, as copied from a spreadsheet, into the device grid of the
 * active document, starting at the cell named by State. Execute first rebuilds the text so that a
 * quoted cell spanning several lines stays one line, then walks clipboard lines and grid rows
 * together. For each row it writes tag and/or comment into the DataTable and pushes a Device to
 * the document manager. The two private helpers undo the quote doubling and wrapping that
 * spreadsheets add to multi-line cells.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Windows.Forms;

namespace VELRELIN.Commands
{
    class PasteCommand : Common.Interfaces.ICommand
    {
        private string state = null;
        private Data.DocumentManager docMgr = null;

        public Data.DocumentManager DocMgr
        {
            get { return docMgr; }
            private set { docMgr = value; }
        }

        public PasteCommand() 
        {             
            // The manager is captured once here, so a command created before the active document
            // changes still uses that manager's ActiveDocument at Execute time.
            DocMgr = TCEManager.Instance.DocMgr;
        }

        #region ICommand

        public bool Execute()
        {
            DataRow[] dr = null;
            VELRELIN.ICore.Interfaces.IDevice device = null;

            DataTable dt = DocMgr.ActiveDocument.AssociatedDataTables("DeviceTable");
            VELRELIN.Core.TCEValidator validator = new Core.TCEValidator();
            string clipboardData = "";
            

            // State is expected as "row-column", for example "3-4" gives rowIndex 3 and
            // columnIndex 4; a null or differently shaped State makes these lines throw before
            // anything is pasted.
            int columnIndex = Convert.ToInt32(state.Split('-').GetValue(1));
            int rowIndex = Convert.ToInt32(state.Split('-').GetValue(0));


            //Get the text from clipboard data
            if (Clipboard.GetDataObject().GetDataPresent(DataFormats.StringFormat))
            {
                clipboardData = Clipboard.GetDataObject().GetData(DataFormats.StringFormat).ToString();
            }

            // Check if the text has '\r\n' as the last character which is not required in split operation. Trim the last two characters if the copied content has them.  
            if (clipboardData.EndsWith("\r\n"))
            {
                // Dropping the final line break keeps Split from producing an empty last line that
                // would be pasted into one more row.
                clipboardData = clipboardData.Remove(clipboardData.Length - 2);
            }

            string[] clipboardRawDataSplitArray = clipboardData.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            string[] rowDataSplitArray;
            bool validCheck = false;
            int noOfQuotesAtStart = 0;
            int noOfQuotesAtEnd = 0;
            string arrangedDataString = clipboardData;
            
            if (clipboardData.Contains("\r\n"))               //to check multiple rows are copied
            {
                // noOfQuotesAtStart is borrowed here as a plain counter; it only gates the rebuild
                // below and is reset to zero afterwards.
                foreach (char c in clipboardData)
                {
                    if ((c == '\n') && (clipboardData[clipboardData.IndexOf(c) - 1] == '\r'))
                    {
                        noOfQuotesAtStart++;
                    }
                }
                // The rebuild runs only when a line break sits somewhere other than the very end
                // of the text.
                if (noOfQuotesAtStart > 0 && clipboardData.IndexOf("\r\n") != clipboardData.Length - 2)
                {
                    arrangedDataString = string.Empty;
                    bool isFirst = false, isLast = false;
                    int count = 0;
                    // Quotes opening or closing a cell are dropped, and a '\r' inside a quoted
                    // cell is dropped while the quote count is odd, so the cell's inner line break
                    // becomes a bare '\n'. Trace for "a\r\nb"\r\nc wrapped in quotes as Excel
                    // copies it: index 0 quote sets isFirst, count 1, dropped; 'a' kept; '\r'
                    // dropped since count is 1; '\n' and 'b' kept; the quote before '\r' sets
                    // isLast, count 2, dropped; that '\r' clears isFirst and is kept. Result
                    // "a\nb\r\nc", which splits into two lines.
                    for (int i = 0; i < clipboardData.Length; i++)
                    {
                        if (clipboardData[i] == '"')
                        {

                            if (i == 0)
                                isFirst = true;
                            else if (i < clipboardData.Length - 1)
                                isLast = clipboardData[i + 1] == '\r';
                            if (i == clipboardData.Length - 1)
                                isLast = true;
                            else if (!isLast && i > 2)
                                isFirst = clipboardData[i - 2] == '\r';

                        }

                        if (clipboardData[i] == '"' && isFirst != false)
                        {
                            count++;
                            continue;
                        }
                        else if (clipboardData[i] == '\r' && isFirst != false && !isLast)
                        {
                            if (count == 1 || count % 2 != 0)
                                continue;
                            isFirst = false;
                        }
                        else if (clipboardData[i] == '\r')
                        {
                            isFirst = false;
                        }
                        arrangedDataString += clipboardData[i].ToString();
                    }
                }

            }
           
             noOfQuotesAtStart = 0; noOfQuotesAtEnd = 0;
            // Only this split is used by the loop; lines now correspond to grid rows.
            clipboardRawDataSplitArray = arrangedDataString.Split(new string[] { "\r\n" }, StringSplitOptions.None);

            // Rows are addressed through DefaultView, so the paste follows the grid's current sort
            // and filter order, and stops at whichever runs out first, clipboard lines or view
            // rows.
            for (int i = 0; i < clipboardRawDataSplitArray.Length && rowIndex < dt.Rows.Count; i++, rowIndex++)
            {
                validCheck = false;
                // The Device is seeded from view columns 2, 3 and 4, and column 7 serves as its
                // key.
                device = new VELRELIN.ICore.Data.Device(dt.DefaultView[rowIndex][2].ToString().ToString(),
                    dt.DefaultView[rowIndex][3].ToString().ToString(), dt.DefaultView[rowIndex][4].ToString().ToString());

                device.Key = dt.DefaultView[rowIndex][7].ToString();
                device.TagFileName = DocMgr.ActiveDocument.TagFileName;


                rowDataSplitArray = clipboardRawDataSplitArray[i].Split(new char[] { '\t' });
                // Single quotes in the key are doubled so the value can sit inside the quoted
                // literal of the DataTable.Select filter expression.
                string allocationNo = string.Format("[{0}] LIKE '{1}'", Common.Multilang.ResourceManager.Instance.GetString("ALLOCATION_NO_FOR_REPLACE"), dt.DefaultView[rowIndex][7].ToString().ToString().Replace("'", "''"));
                //The Else part (Column number value = 5) considers the first column to be the second column i.e comment column since pasting happens in comment column only.
                if (columnIndex == 4)
                {
                    try
                    {
                        // A '\n' here means the cell was one of the multi-line cells rebuilt
                        // above, so its spreadsheet quoting is undone first.
                        if (rowDataSplitArray[0].Contains("\n"))
                        {
                            rowDataSplitArray[0] = RemoveExtraAppendedQuotes(rowDataSplitArray, ref noOfQuotesAtStart, ref noOfQuotesAtEnd);
                        }
                        // In the tag column the first tab field is the tag and an optional second
                        // field is the comment.
                        if (validator.ValidateTag(rowDataSplitArray[0], dt.DefaultView[rowIndex][2].ToString().ToString()))
                        {
                            // dr[0] assumes the key matches at least one table row; an empty
                            // result throws and lands in the catch.
                            dr = dt.Select(allocationNo);
                            dr[0][3] = rowDataSplitArray[0];
                            device.Tag = rowDataSplitArray[0];
                            if (rowDataSplitArray.Length > 1)
                            {
                                dr[0][4] = rowDataSplitArray[1];
                                device.Comment = rowDataSplitArray[1];
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        MessageBox.Show(ex.Message, Common.Multilang.ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        // Setting validCheck after an error keeps that row's device from being
                        // sent to UpdateDevice; later rows are still processed.
                        validCheck = true;
                    }
                }
                else if (columnIndex == 5)
                {

                    // The comment-column branch has no try/catch, so an empty Select result here
                    // propagates out of Execute.
                    dr = dt.Select(allocationNo);
                    dr[0][4] = rowDataSplitArray[0];
                    if (rowDataSplitArray[0].Contains("\n"))
                    {
                        rowDataSplitArray[0] = RemoveExtraAppendedQuotes(rowDataSplitArray, ref noOfQuotesAtStart, ref noOfQuotesAtEnd);
                    }
                    device.Comment = rowDataSplitArray[0];
                }

                if (!validCheck)
                    docMgr.UpdateDevice(device);
            }
            // Reports success in every case that reaches the end; rows that failed validation or
            // threw are not reflected here.
            return true;
            
        }

        /// <summary>
        /// Removes the extra quotes that Are Appended by Excel or Libre Office
        /// </summary>
        /// <param name="rowFieldArray"> This array contains the content of row that is pasted</param>
        /// <param name="noOfQuotesAtStart"> Count of extra quotes at the left that should be removed</param>
        /// <param name="noOfQuotesAtEnd"> Count of extra quotes at the right that should be removed</param>
        /// <returns>Returns the string thats ready to be published</returns>
        private string RemoveExtraAppendedQuotes(string[] rowFieldArray, ref int noOfQuotesAtStart, ref int noOfQuotesAtEnd)
        {
            // Strips one outer quote on each side of the cell, then fixes quote runs line by line
            // and joins the lines back with '\n'. The first element of the caller's array is
            // modified in place, and both ref counters are zero when the method returns.
            string rowData = string.Empty;

            if (rowFieldArray[0].StartsWith("\""))
            {
                rowFieldArray[0] = rowFieldArray[0].Remove(0, 1);
            }

            if (rowFieldArray[0].EndsWith("\""))
            {
                rowFieldArray[0] = rowFieldArray[0].Remove(rowFieldArray[0].Length-1, 1);
            }

            string[] rowData2Array = rowFieldArray[0].Split(new string[] { "\n" }, StringSplitOptions.None);

            for (int j = 0; j < rowData2Array.Length; j++)
            {
                // The counts are the length of each line's leading and trailing run of quote
                // characters.
                if (rowData2Array[j].StartsWith("\""))
                    noOfQuotesAtStart = rowData2Array[j].Length - rowData2Array[j].TrimStart('"').Length;
                if (rowData2Array[j].EndsWith("\""))
                    noOfQuotesAtEnd = rowData2Array[j].Length - rowData2Array[j].TrimEnd('"').Length;

                rowData2Array[j] = FormatTheClipboardData(rowData2Array[j], noOfQuotesAtStart, noOfQuotesAtEnd);
                // Resetting after each line keeps one line's counts from applying to the next.
                noOfQuotesAtStart = noOfQuotesAtEnd = 0;
                if (rowData.Equals(string.Empty))
                {
                    rowData = rowData2Array[j];
                }
                else
                {
                    rowData += "\n" + rowData2Array[j];
                }

            }

            return rowData;
        }

        /// <summary>
        /// Traverses the string and removes the quotes if is redundant and add the quotes that is 1/2 in the left and right
        /// </summary>
        /// <param name="str">This string is to be formatted</param>
        /// <param name="noOfQuotesAtStart">Number of quotes at the left side of string</param>
        /// <param name="noOfQuotesAtEnd">Number of quotes at the right side of the string</param>
        /// <returns>Returns the string that is well formatted</returns>
        private string FormatTheClipboardData(string str, int noOfQuotesAtStart, int noOfQuotesAtEnd)
        {

            // Each run is replaced by half its length, rounded up, undoing spreadsheet quote
            // doubling: 2 quotes give (2+1)/2 = 1, 3 give 2, 1 stays 1. For example, a line
            // written as x between two doubled quotes on each side comes back with a single quote
            // on each side.
            if (noOfQuotesAtStart > 0)
            {
                noOfQuotesAtStart = (noOfQuotesAtStart + 1) / 2;
                str = str.TrimStart('"');
                for (int j = 0; j < noOfQuotesAtStart; j++)
                {
                    str = "\"" + str;
                }
            }
            if (noOfQuotesAtEnd > 0)
            {
                noOfQuotesAtEnd = (noOfQuotesAtEnd + 1) / 2;
                str = str.TrimEnd('"');
                for (int j = 0; j < noOfQuotesAtEnd; j++)
                {
                    str += "\"";
                }
            }
            return str;
        }

        public object State
        {
            get
            {
                return state;
            }
            set
            {
                // A non-string value is stored as null, which makes the next Execute throw when it
                // splits the state.
                state = value as string;
            }
        }
        #endregion
    }
}
