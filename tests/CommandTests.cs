/*
 * UI tests that drive the main form's find bar, row filter, clipboard menu commands, import and
 * export through a fixture injected via the "Start" collection, then check the grid, the clipboard
 * and the stored devices. Each test reaches the form and grid through the fixture's manager.
 * Toolbar items are looked up by name in the find bar and clicked, and keys are delivered by
 * calling the form's protected key handler. The fixture's helpers edit cells, close or count
 * message boxes, answer file dialogs and keep the last messages for assertions.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit runs tests of one collection one after another, which these tests need because they
    /// all share one form and the system clipboard.
    /// </summary>
    [Collection("Start")]
    public class CommandTests
    {
        private readonly StartFixture start;

        public CommandTests(StartFixture start)
        {
            this.start = start;
            // xUnit builds a new instance for every test, so each test starts with the input
            // operand selected in the grid.
            start.SelectOperand("I (Input)");
        }

        private DataGridView Grid
        {
            get { return start.Manager.TCEMain.TCEGridView; }
        }

        /// <summary>
        /// First throws InvalidOperationException when no item has the name, so a renamed toolbar
        /// item fails the test at this lookup.
        /// </summary>
        private BaseItem FindItem(string name)
        {
            return start.Manager.TCEMain.FindBar.Items.First(i => i.Name == name);
        }

        private static void Press(Control control, Keys key)
        {
            // OnKeyDown is protected, so it is reached by reflection. Invoking the virtual method
            // on the control runs its override and KeyDown handlers without a real keyboard
            // message.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new KeyEventArgs(key) });
        }

        [Fact]
        public void FindSelectsMatchesAndMarksNoHit()
        {
            var main = start.Manager.TCEMain;
            main.FindEvent();
            Assert.True(main.FindBar.Visible);
            TextBox box = ((TextBoxItem)FindItem("FindBox")).TextBox;
            // The search starts from column 3 of row 0, so the first hit the test expects is the
            // next cell to its right, column 4.
            Grid.CurrentCell = Grid[3, 0];
            box.Text = "button";
            Press(box, Keys.Return);
            Assert.Equal(new[] { 4, 0 }, new[] { Grid.CurrentCell.ColumnIndex, Grid.CurrentCell.RowIndex });
            Press(Grid, Keys.F3);
            Assert.Equal(5, Grid.CurrentCell.ColumnIndex);
            Press(Grid, Keys.F3);
            // A second F3 finds no further match, and the miss shows only as the search box
            // turning salmon.
            Assert.Equal(System.Drawing.Color.Salmon, box.BackColor);
            box.Text = "i 01";
            FindItem("FindNext").StripItem.PerformClick();
            // The lowercase text "i 01" is expected to land on "I 010", so the search is expected
            // to ignore case and match part of a cell.
            Assert.Equal("I 010", Grid.CurrentCell.Value);
            FindItem("FindPrev").StripItem.PerformClick();
            Assert.Equal(System.Drawing.Color.Salmon, box.BackColor);
            FindItem("FindClose").StripItem.PerformClick();
            Assert.False(main.FindBar.Visible);
        }

        [Fact]
        public void FilterAsYouTypeShowsOnlyMatchingRows()
        {
            start.Manager.TCEMain.FindEvent();
            ButtonItem filter = (ButtonItem)FindItem("FindFilter");
            filter.StripItem.PerformClick();
            ((TextBoxItem)FindItem("FindBox")).TextBox.Text = "Start";
            // Queued window messages are processed here before the row count is checked.
            Application.DoEvents();
            Assert.Equal(1, Grid.Rows.Count);
            Assert.Equal("StartButton", Grid[4, 0].Value);
            filter.StripItem.PerformClick();
            FindItem("FindClose").StripItem.PerformClick();
            // With the filter toggled off and the bar closed, all 256 rows come back.
            Assert.Equal(256, Grid.Rows.Count);
        }

        [Fact]
        public void CopyPasteCutAndDeleteTagsAndComments()
        {
            var main = start.Manager.TCEMain;
            start.EditCell(20, 4, "Level1");
            start.EditCell(20, 5, "Level sensor");
            Grid.CurrentCell = Grid[5, 20];
            main.mnuCopy.PerformClick();
            Assert.Contains("Level sensor", Clipboard.GetText());
            Grid.CurrentCell = Grid[5, 21];
            main.mnuPaste.PerformClick();
            // The assertions pair grid row 21 with device I025, and rows 40, 43 and 48 with I050,
            // I053 and I060, which is the row index written in octal (21 = 2*8+5).
            Assert.Equal("Level sensor", start.Manager.DocMgr.getDevice("I025").Comment);
            Grid.CurrentCell = Grid[4, 20];
            main.mnuCopy.PerformClick();
            Grid.CurrentCell = Grid[4, 21];
            // Pasting the copied tag into another row's tag cell is expected to raise exactly one
            // message box.
            Assert.Equal(1, start.CloseMessages(() => main.mnuPaste.PerformClick()));
            Grid[5, 22].ReadOnly = true;
            Grid.CurrentCell = Grid[5, 22];
            // A read-only target cell is expected to stay empty after a paste.
            main.mnuPaste.PerformClick();
            Assert.Equal(string.Empty, Convert.ToString(Grid[5, 22].Value));
            Grid.CurrentCell = Grid[5, 21];
            main.mnuDelete.PerformClick();
            Assert.Equal(string.Empty, Convert.ToString(Grid[5, 21].Value));
            Grid.CurrentCell = Grid[4, 20];
            main.mnuCut.PerformClick();
            Assert.Contains("Level1", Clipboard.GetText());
            Assert.Equal(string.Empty, Convert.ToString(Grid[4, 20].Value));
        }

        [Fact]
        public void TwoCopiedRowsPasteIntoTwoRows()
        {
            start.EditCell(40, 5, "Tank low");
            start.EditCell(41, 5, "Tank\nhigh");
            Grid.CurrentCell = Grid[5, 40];
            Grid[5, 41].Selected = true;
            start.Manager.TCEMain.mnuCopy.PerformClick();
            // Two rows were copied, so pasting at row 43 fills rows 43 and 44, which are devices
            // I053 and I054.
            Grid.CurrentCell = Grid[5, 43];
            start.Manager.TCEMain.mnuPaste.PerformClick();
            Assert.Equal("Tank low", start.Manager.DocMgr.getDevice("I053").Comment);
            // The multi-line comment is compared with the stored original rather than with a
            // literal, whatever form the stored text takes.
            Assert.Equal(start.Manager.DocMgr.getDevice("I051").Comment, start.Manager.DocMgr.getDevice("I054").Comment);
        }

        [Fact]
        public void ImportStoresRowsKeepsStoredTagsAndStopsAtABadRow()
        {
            // Ladder text: tag, then address. A blank tag keeps the stored one of a device that
            // the grid does not show; a hex address keeps its inner zero.
            string file = Path.Combine(start.WorkingPath, "import.txt");
            File.WriteAllText(file, "Conveyor\tI 030\tBelt motor\n\tD100\tSpeed set point\nLink1\tL1A0\tLink relay\n1bad\tI 031\tSensor\nPump\tI 032\tPump");
            start.AnswerFileDialog(file, 4, () => start.Manager.TCEMain.ImportEvent());
            Assert.Equal("Conveyor", start.Manager.DocMgr.getDevice("I030").Tag);
            // The address "D100" is stored under the key "D0100", and "I 030" under "I030".
            Assert.Equal("Speed", start.Manager.DocMgr.getDevice("D0100").Tag);
            Assert.Equal("Link1", start.Manager.DocMgr.getDevice("L1A0").Tag);
            Assert.Contains("\"1bad\"", string.Join("|", start.LastMessages));
            // The null-conditional operator lets the check pass whether or not device I032 exists.
            Assert.NotEqual("Pump", start.Manager.DocMgr.getDevice("I032")?.Tag);

            // CSV: address, then tag.
            File.WriteAllText(file, "D100,,Speed set point");
            // The CSV line leaves the tag field empty, so the stored tag "Speed" is expected to
            // remain.
            start.AnswerFileDialog(file, 1, () => start.Manager.TCEMain.ImportEvent());
            Assert.Equal("Speed", start.Manager.DocMgr.getDevice("D0100").Tag);
        }

        [Fact]
        public void ExportWritesTheDevicesInNaturalOrderAndImportsBack()
        {
            start.EditCell(48, 4, "Mixer");
            start.EditCell(48, 5, "Mixer\nmotor");
            string file = Path.Combine(start.WorkingPath, "export.csv");
            start.AnswerFileDialog(file, 1, () => start.Manager.TCEMain.mnuExport.PerformClick());
            string text = File.ReadAllText(file);
            Assert.Contains("StartButton", text);
            Assert.True(text.IndexOf("D 0100") < text.IndexOf("I 000") && text.IndexOf("I 000") < text.IndexOf("I400"));
            // Clearing both cells means only the re-import below can bring the tag and comment
            // back.
            start.EditCell(48, 4, string.Empty);
            start.EditCell(48, 5, string.Empty);
            // A manual import stops at the unallocated tag, which has no address.
            File.WriteAllText(file, string.Join("\r\n", text.Split(new[] { "\r\n" }, StringSplitOptions.None).Where(line => !line.StartsWith(","))));
            start.AnswerFileDialog(file, 1, () => start.Manager.TCEMain.ImportEvent());
            Assert.Equal("Mixer", start.Manager.DocMgr.getDevice("I060").Tag);
            // The newline inside the comment is expected to survive the export and re-import.
            Assert.Equal("Mixer\nmotor", start.Manager.DocMgr.getDevice("I060").Comment);
        }
    }
}
