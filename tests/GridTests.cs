/*
 * Exercises the main grid of the started program through the shared StartFixture: the rows listed
 * for each operand type, the used/unused filters, tag and comment edits with their validation and
 * saving, unallocated and out-of-range tags, and expanding a word into its bits. Cells are
 * addressed by column index: 3 holds the address, 4 the tag, 5 the comment, and 6 the value the
 * used/unused filters are checked against (zero or nonzero). Edits go through
 * StartFixture.EditCell, which returns how many message boxes it closed, so a refused value shows
 * up as a count of 1. Tests change the operand type of the shared window freely, so each one
 * selects the type it needs first.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    [Collection("Start")]
    public class GridTests
    {
        private readonly StartFixture start;

        public GridTests(StartFixture start)
        {
            this.start = start;
        }

        private DataGridView Grid
        {
            get { return start.Manager.TCEMain.TCEGridView; }
        }

        /// <summary>
        /// A linear search over the address text in column 3. It returns -1 when the address is not
        /// among the current rows, and grid[column, -1] then throws inside EditCell.
        /// </summary>
        private int Row(string address)
        {
            for (int i = 0; i < Grid.Rows.Count; i++)
                if (Convert.ToString(Grid[3, i].Value) == address)
                    return i;
            return -1;
        }

        /// <summary>
        /// Index 0 shows all rows, 1 only rows with a nonzero column 6, and 2 only rows where it is
        /// zero. The TCEMain handler is called directly after the index is set.
        /// </summary>
        private void ShowOperands(int index)
        {
            var combo = start.Manager.TCEHdr.ShowOperandCombo;
            combo.SelectedIndex = index;
            start.Manager.TCEMain.TCEHeaderInfo_ShowOperandChanged(combo, EventArgs.Empty);
            Application.DoEvents();
        }

        [Fact]
        public void GridShowsTheRangeWithTagsCommentsAndUses()
        {
            // D (DataRegister) lists D 0000 through D 1000, which is 1001 rows. Row 0 of I (Input)
            // carries the sample's tag and comment.
            start.SelectOperand("D (DataRegister)");
            Assert.Equal(1001, Grid.Rows.Count);
            Assert.Equal("D 0000", Grid[3, 0].Value);
            Assert.Equal("D 1000", Grid[3, 1000].Value);
            start.SelectOperand("I (Input)");
            Assert.Equal("StartButton", Grid[4, 0].Value);
            Assert.Equal("Start push button", Grid[5, 0].Value);
        }

        [Fact]
        public void ShowUsedOnlyAndUnusedOnlyFilterTheRows()
        {
            // Used-only must give a strict subset, at least one row and fewer than all. Ending on
            // index 0 restores the full count and leaves the shared grid unfiltered.
            start.SelectOperand("M (InternalRelay)");
            int all = Grid.Rows.Count;
            ShowOperands(1);
            Assert.InRange(Grid.Rows.Count, 1, all - 1);
            foreach (DataGridViewRow row in Grid.Rows)
                Assert.NotEqual(0, Convert.ToInt32(row.Cells[6].Value));
            ShowOperands(2);
            foreach (DataGridViewRow row in Grid.Rows)
                Assert.Equal(0, Convert.ToInt32(row.Cells[6].Value));
            ShowOperands(0);
            Assert.Equal(all, Grid.Rows.Count);
        }

        [Fact]
        public void TagEditIsValidatedStoredAndSaved()
        {
            start.SelectOperand("Q (Output)");
            // Row takes the spaced grid text Q 001, while getDevice takes the key Q001 without the
            // space.
            int row = Row("Q 001");
            start.EditCell(row, 4, "Pump1");
            Assert.Equal("Pump1", start.Manager.DocMgr.getDevice("Q001").Tag);
            // A tag starting with a digit, and a second use of Pump1, each raise one message and
            // leave the next row's tag empty. Save then writes only the accepted tag to Main.tag
            // in the working folder.
            Assert.Equal(1, start.EditCell(row + 1, 4, "1Pump"));
            Assert.Equal(1, start.EditCell(row + 1, 4, "Pump1"));
            Assert.Equal(string.Empty, Convert.ToString(Grid[4, row + 1].Value));
            start.Manager.DocMgr.Save();
            Assert.Contains("Tag=\"Pump1\"", File.ReadAllText(Path.Combine(start.WorkingPath, "Main.tag")));
        }

        [Fact]
        public void CommentIsCutToTheMaximumUtf8Size()
        {
            start.SelectOperand("Q (Output)");
            // 200 copies of é take 400 UTF-8 bytes. The stored comment is expected to be cut so
            // that its byte count plus one equals MAX_SIZE_OF_COMMENTBOX.
            start.EditCell(Row("Q 002"), 5, new string('\u00e9', 200));
            string comment = start.Manager.DocMgr.getDevice("Q002").Comment;
            Assert.Equal(Common.Defines.CONST.MAX_SIZE_OF_COMMENTBOX, Encoding.UTF8.GetByteCount(comment) + 1);
        }

        [Fact]
        public void UnallocatedTagIsAddedAndGivenAnAddress()
        {
            // Typing Valve2 into the last row adds a row, as a new-entry row does. I 777 is
            // refused with one message, and I 005 moves the tag to device I005. Clearing Spare1 in
            // row 0 removes it from the BindingSource and from the active document.
            start.SelectOperand("Unallocated Tags");
            int rows = Grid.Rows.Count;
            Assert.Equal("Spare1", Grid[4, 0].Value);
            start.EditCell(rows - 1, 4, "Valve2");
            Assert.Equal(rows + 1, Grid.Rows.Count);
            Assert.Equal(1, start.EditCell(rows - 1, 3, "I 777"));
            start.EditCell(rows - 1, 3, "I 005");
            Assert.Equal("Valve2", start.Manager.DocMgr.getDevice("I005").Tag);
            start.EditCell(0, 4, string.Empty);
            Assert.Equal(rows - 1, ((BindingSource)Grid.DataSource).Count);
            Assert.DoesNotContain(start.Manager.DocMgr.ActiveDocument.Devices.Values, device => device.Tag == "Spare1");
        }

        [Fact]
        public void OutOfRangeDevicesAreListed()
        {
            start.SelectOperand("Out of Range Devices");
            Assert.Equal("OldInput", Grid[4, 0].Value);
        }

        [Fact]
        public void WordBitsExpandAndCollapse()
        {
            start.SelectOperand("D (DataRegister)");
            int rows = Grid.Rows.Count;
            // The click on column 0 of row 0 toggles D 0000. The first click inserts 16 bit rows,
            // so row 16 holds D 0000.15; the second removes them, leaving D 0001 at row 1. The
            // loop checks that the toggle works a second time.
            MethodInfo click = typeof(DataGridView).GetMethod("OnCellMouseClick", BindingFlags.Instance | BindingFlags.NonPublic);
            var args = new DataGridViewCellMouseEventArgs(0, 0, 1, 1, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
            for (int twice = 0; twice < 2; twice++)
            {
                click.Invoke(Grid, new object[] { args });
                Assert.Equal(rows + 16, Grid.Rows.Count);
                Assert.Equal("D 0000.15", Grid[3, 16].Value);
                click.Invoke(Grid, new object[] { args });
                Assert.Equal(rows, ((BindingSource)Grid.DataSource).Count);
                Assert.Equal("D 0001", Grid[3, 1].Value);
            }
        }

        [Fact]
        public void EnterCommitsTheTagEditAndMovesToTheNextRow()
        {
            start.SelectOperand("I (Input)");
            int row = Row("I 001");
            Grid.CurrentCell = Grid[4, row];
            Grid.BeginEdit(true);
            Grid.EditingControl.Text = "Pump_Run";
            // ProcessDialogKey is protected. Invoking it with Keys.Enter during the edit
            // reproduces the key press, which must both commit the tag and move the current cell
            // one row down.
            typeof(DataGridView).GetMethod("ProcessDialogKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Grid, new object[] { Keys.Enter });
            Application.DoEvents();
            Assert.Equal("Pump_Run", start.Manager.DocMgr.getDevice("I001").Tag);
            Assert.Equal(row + 1, Grid.CurrentCell.RowIndex);
        }
    }
}
