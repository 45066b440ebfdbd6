/*
 * Copies the grid's current selection to the system clipboard as text, with rows separated by
 * CRLF. Execute takes the grid's own clipboard text. On systems whose newline is not CRLF, it
 * rebuilds that text from the selected cells through SelectedRowsText. It then passes each row
 * through SendFormattedDataToClipBoard, which quotes a row holding a line break, and puts the
 * result on the clipboard. Execute returns false only when an exception is thrown, and CutCommand
 * relies on that to skip its delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Common;
using Common.Multilang;
using VELRELIN.Controls;
using VELRELIN.ICore.Data;

namespace VELRELIN.Commands
{
    class CopyCommand : Common.Interfaces.ICommand
    {
        #region Private variables

        /// <summary>
        /// Selected cells keyed by string, set through State; CutCommand hands the same dictionary
        /// to this command and to DeleteCommand.
        /// </summary>
        private SortedDictionary<string, Copy> selectedCells;

        #endregion

        #region Public Methods
        /// <summary>
        /// Returns true on success; returns false when reading or writing the clipboard fails, so
        /// the caller can tell that nothing was copied.
        /// </summary>
        public bool Execute()
        {
            try
            {


                // When the grid gives no clipboard content, the clipboard is left untouched and
                // Execute still returns true.
                if (TCEManager.Instance.TCEMain.TCEGridView.GetClipboardContent() != null)
                {
                    string strClipBoardData = TCEManager.Instance.TCEMain.TCEGridView.GetClipboardContent().GetText();
                    // Mono joins the rows with a bare LF, as a cell's own line break; there the
                    // rows are taken from the selected cells and joined with CRLF, as on Windows.
                    if (Environment.NewLine != "\r\n")
                        strClipBoardData = SelectedRowsText(TCEManager.Instance.TCEMain.TCEGridView);
                    // A text without CRLF is a single row, for example one selected cell, and is
                    // formatted as a whole.
                    if (!strClipBoardData.Contains("\r\n"))
                        strClipBoardData = SendFormattedDataToClipBoard(strClipBoardData);
                    else
                    {
                        // Splitting with None keeps empty elements, so a trailing CRLF survives:
                        // "a\r\nb\r\n" gives ["a","b",""], the empty last row stays empty when
                        // formatted, and the rejoin gives "a\r\nb\r\n" again.
                        string[] strClipBoardSelectedNoOfRows = strClipBoardData.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                        string strSelectedRowOfClipBoardDataWithoutLastLine = string.Empty;
                        for (int iNoOfrow = 0; iNoOfrow < strClipBoardSelectedNoOfRows.Length; iNoOfrow++)
                        {
                            // Each row is formatted on its own, so the quotes are added per row
                            // and a CRLF never ends up inside a quoted span.
                            strClipBoardData = SendFormattedDataToClipBoard(strClipBoardSelectedNoOfRows[iNoOfrow]);
                            strClipBoardSelectedNoOfRows[iNoOfrow] = strClipBoardData;
                        }
                        strSelectedRowOfClipBoardDataWithoutLastLine = string.Empty;
                        for (int iInex = 0; iInex < strClipBoardSelectedNoOfRows.Length; iInex++)
                        {
                            if (iInex == 0)
                                strSelectedRowOfClipBoardDataWithoutLastLine = strClipBoardSelectedNoOfRows[iInex];
                            else
                                strSelectedRowOfClipBoardDataWithoutLastLine = strSelectedRowOfClipBoardDataWithoutLastLine + "\r\n" + strClipBoardSelectedNoOfRows[iInex];
                        }
                        strClipBoardData = strSelectedRowOfClipBoardDataWithoutLastLine;
                    }
                    TCEManager.Instance.TCEMain.TCEGridView.GetClipboardContent().SetText(strClipBoardData);
                    // The second argument true keeps the text on the clipboard after the
                    // application exits.
                    Clipboard.SetDataObject(strClipBoardData, true);
                }
            }
            catch (System.Exception)
            {
                // Any failure, such as the clipboard being held by another process, ends here, and
                // CutCommand then deletes nothing.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Quotes a row whose text holds an LF so that its line breaks stay inside one field. The
        /// row is split at LF. A piece starting with a quote gets one more quote in front, and a
        /// piece ending with one gets one more behind; inner quotes are left as they are. The
        /// pieces are rejoined with LF, and the whole row, tabs included, is wrapped in quotes. For
        /// example, a\t"x"\ny becomes "a\t"x""\ny". A row without LF is returned unchanged.
        /// </summary>
        private static string SendFormattedDataToClipBoard(string ClipBoardData)
        {
            if (ClipBoardData.Contains("\n"))
            {
                string clipboardString = string.Empty;
                string[] commentString = ClipBoardData.Split(new string[] { "\n" }, StringSplitOptions.None);
                for (int i = 0; i < commentString.Length; i++)
                {
                    if (commentString[i].StartsWith("\""))
                        commentString[i] = commentString[i].Insert(0, "\"");
                    if (commentString[i].EndsWith("\""))
                        commentString[i] = commentString[i].Insert(commentString[i].Length, "\"");
                    if (string.IsNullOrEmpty(clipboardString))
                        clipboardString = commentString[i];
                    else
                        clipboardString = clipboardString + "\n" + commentString[i];
                }
                ClipBoardData = clipboardString.Insert(0, "\"");
                ClipBoardData = ClipBoardData.Insert(ClipBoardData.Length, "\"");
            }
            return ClipBoardData;
        }

        /// <summary>
        /// The rows and visible columns that hold a selected cell, as text: cells joined by TAB
        /// (a cell that is not selected is empty) and rows by CRLF.
        /// </summary>
        private static string SelectedRowsText(DataGridView grid)
        {
            // Only visible selected cells count. For example, if row 0 column B (showing b) and
            // row 1 column A (showing a) are selected, columns A and B and rows 0 and 1 are used,
            // giving "\tb\r\na\t".
            IEnumerable<DataGridViewCell> cells = grid.SelectedCells.Cast<DataGridViewCell>().Where(c => c.Visible);
            // Columns follow their on-screen order (DisplayIndex), not their index in the grid;
            // rows ascend by RowIndex.
            IEnumerable<DataGridViewColumn> columns = cells.Select(c => c.OwningColumn).Distinct().OrderBy(c => c.DisplayIndex);
            return string.Join("\r\n", cells.Select(c => c.RowIndex).Distinct().OrderBy(r => r).Select(row => string.Join("\t",
                columns.Select(c => grid[c.Index, row].Selected ? Convert.ToString(grid[c.Index, row].FormattedValue) : string.Empty))));
        }

        /// <summary>
        /// Appends data after a TAB, or as the whole text when clipboardStr is null or empty; null
        /// or empty data returns clipboardStr unchanged.
        /// </summary>
        private string appendClipboardData(string data, string clipboardStr)
        {
            if (!string.IsNullOrEmpty(data))
            {
                data = data == string.Empty ? string.Empty : data;
                if (!string.IsNullOrEmpty(clipboardStr))
                    clipboardStr = clipboardStr + "\t" + data;
                else
                    clipboardStr += data;
            }
            return clipboardStr;
        }



        #endregion

        #region ICommand Members

        /// <summary>
        /// The as cast turns any value that is not a SortedDictionary&lt;string, Copy&gt; into
        /// null.
        /// </summary>
        public object State
        {
            get
            {
                return selectedCells;
            }
            set
            {
                selectedCells = value as SortedDictionary<string, Copy>;
            }
        }

        #endregion

    }
}
