/*
 * Checks the Plant program file of the sample: importing exported tag files into Plant.tag, the
 * tag tree shown for it, and the add/edit tag dialog. Import points Plant.L5KFileName at a file in
 * the working folder, reopens the document, and returns the titles of the modal windows raised.
 * Tests then load Plant.tag as XML and query its Scope and nested Device elements with XPath. UI
 * checks run inside OnPlant, which switches the header to Plant and then back to Main with the
 * unfiltered view. Dialogs answers modal windows from a WinForms timer, because the action that
 * opens them blocks in its own message loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Common.Multilang;
using Data.Core;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using VELRELIN.Controls;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Logix program file of the sample (Plant): imports into its tag file, its tag tree and
    /// the tag dialog.
    /// </summary>
    [Collection("Start")]
    public class LogixTagTests
    {
        private readonly StartFixture start;

        public LogixTagTests(StartFixture start)
        {
            this.start = start;
        }

        /// <summary>
        /// Looked up by name on every use, so it follows the Documents collection after Close or a
        /// reopen.
        /// </summary>
        private Document Plant
        {
            get { return start.Manager.DocMgr.Documents["Plant"]; }
        }

        private TCEMain Main
        {
            get { return start.Manager.TCEMain; }
        }

        [Fact]
        public void OpenImportsAnL5KExportWithAUdtAnArrayAndAProgramScope()
        {
            // An empty list means the import raised no modal window. The XPath checks cover a
            // user-defined type with nested member and element nodes, a tag with Dim [10], a BOOL
            // member of FillTimer, and a tag under the Filling program scope.
            Assert.Empty(Import("Plant.L5K"));
            XmlDocument tags = TagFile();
            Assert.NotNull(tags.SelectSingleNode("//Scope[@id='CONTROLLER']/Device[@Tag='Batch' and @DataType='Recipe']/Device[@Tag='Batch.Temp']/Device[@Tag='Batch.Temp[3]']"));
            Assert.NotNull(tags.SelectSingleNode("//Scope[@id='CONTROLLER']/Device[@Tag='Levels' and @Dim='[10]']"));
            Assert.NotNull(tags.SelectSingleNode("//Scope[@id='CONTROLLER']/Device[@Tag='FillTimer']/Device[@Tag='FillTimer.DN' and @DataType='BOOL']"));
            Assert.NotNull(tags.SelectSingleNode("//Scope[@id='Filling']/Device[@Tag='Step']"));
            // After Close, a TCEDocument built afresh from PrgFile is expected to list Recipe
            // among its user data types. Expanding Recipes under the Filling scope is expected to
            // show exactly two element nodes.
            start.Manager.DocMgr.Close();
            Assert.Contains("Recipe", new TCEDocument(Plant.PrgFile, start.Manager.DocMgr).UserDataTypes.Keys);
            OnPlant(delegate
            {
                SelectScope("Filling");
                Node recipes = TreeNode("Recipes");
                recipes.Expand();
                Assert.Equal(new[] { "Recipes[0]", "Recipes[1]" }, recipes.Nodes.Cast<Node>().Select(n => n.Text));
            });
        }

        [Fact]
        public void OpenImportsATagCsvExportWithAStructureAnArrayAndAProgramScope()
        {
            // The CSV import is expected to give a REAL controller tag, a DINT member PRE, and a
            // two-dimensional [3,2] array in the Packing scope. Boxes must not appear at
            // controller scope.
            Assert.Empty(Import("PlantTags.csv"));
            XmlDocument tags = TagFile();
            Assert.NotNull(tags.SelectSingleNode("//Scope[@id='CONTROLLER']/Device[@Tag='Pressure' and @DataType='REAL']"));
            Assert.NotNull(tags.SelectSingleNode("//Scope[@id='CONTROLLER']/Device[@Tag='FanDelay']/Device[@Tag='FanDelay.PRE' and @DataType='DINT']"));
            Assert.NotNull(tags.SelectSingleNode("//Scope[@id='Packing']/Device[@Tag='Sizes' and @Dim='[3,2]']"));
            Assert.Null(tags.SelectSingleNode("//Scope[@id='CONTROLLER']/Device[@Tag='Boxes']"));
        }

        [Fact]
        public void ImportRefusesABadTagNameAndABadDimension()
        {
            // The TAG block declares 2ndFan, a name beginning with a digit, and Fans with
            // dimension 0. Each is expected to raise one message, and neither reaches Plant.tag.
            File.WriteAllText(Path.Combine(start.WorkingPath, "Bad.L5K"), "CONTROLLER Line1 ()\r\n\tTAG\r\n\t\t2ndFan : DINT := 0;\r\n\t\tFans : DINT[0] := [];\r\n\tEND_TAG\r\nEND_CONTROLLER\r\n");
            Assert.Equal(2, Import("Bad.L5K").Count);
            Assert.Null(TagFile().SelectSingleNode("//Device[@Tag='2ndFan' or @Tag='Fans']"));
            // A 257-character name raises a single message, while the valid Fan declared beside it
            // is still imported.
            File.WriteAllText(Path.Combine(start.WorkingPath, "Long.L5K"), "CONTROLLER Line1 ()\r\n\tTAG\r\n\t\tFan : DINT := 0;\r\n\t\t" + new string('F', 257) + " : DINT := 0;\r\n\tEND_TAG\r\nEND_CONTROLLER\r\n");
            Assert.Single(Import("Long.L5K"));
            Assert.NotNull(TagFile().SelectSingleNode("//Scope[@id='CONTROLLER']/Device[@Tag='Fan']"));
        }

        [Fact]
        public void TagDialogAddsATagAndStaysOpenOnARefusedName()
        {
            OnPlant(delegate
            {
                bool stayedOpen = false;
                // Confirming 2ndPump is refused and leaves the dialog visible, so shown holds the
                // dialog and one message. The second Confirm adds Pumps as DINT with Dim0 4,
                // stored with DataType DINT[4] and shown that way in cell 1 of its tree node.
                List<string> shown = Dialogs(() => Press(Main.btnAddABTag), delegate (DlgABTag dialog)
                {
                    Confirm(dialog, "2ndPump", null, 0);
                    stayedOpen = dialog.Visible;
                    Confirm(dialog, "Pumps", "DINT", 4);
                });
                Assert.True(stayedOpen);
                Assert.Equal(2, shown.Count);
                Assert.NotNull(TagFile().SelectSingleNode("//Scope[@id='CONTROLLER']/Device[@Tag='Pumps' and @DataType='DINT[4]']"));
                Assert.Equal("DINT[4]", TreeNode("Pumps").Cells[1].Text);
            });
        }

        [Fact]
        public void TagDialogRenamesATagAndRefusesToRetypeAUsedOne()
        {
            OnPlant(delegate
            {
                SelectScope("CONTROLLER");
                Main.TCETreeView.SelectedNode = TreeNode("Speed");
                // Renaming Speed to MotorSpeed keeps the DINT type and removes the old name.
                Dialogs(() => Press(Main.btnEditABTag), dialog => Confirm(dialog, "MotorSpeed", null, 0));
                Main.TCETreeView.SelectedNode = TreeNode("StartButton");
                bool stayedOpen = false;
                // Retyping StartButton to DINT leaves the dialog open, and its message is the
                // second window counted; the tag stays BOOL.
                List<string> shown = Dialogs(() => Press(Main.btnEditABTag), delegate (DlgABTag dialog)
                {
                    Confirm(dialog, "StartButton", "DINT", 0);
                    stayedOpen = dialog.Visible;
                });
                Assert.True(stayedOpen);
                Assert.Equal(2, shown.Count);
                XmlDocument tags = TagFile();
                Assert.NotNull(tags.SelectSingleNode("//Scope[@id='CONTROLLER']/Device[@Tag='MotorSpeed' and @DataType='DINT']"));
                Assert.Null(tags.SelectSingleNode("//Device[@Tag='Speed']"));
                Assert.NotNull(tags.SelectSingleNode("//Device[@Tag='StartButton' and @DataType='BOOL']"));
            });
        }

        [Fact]
        public void ShowOperandFiltersTheTreeByUse()
        {
            OnPlant(delegate
            {
                SelectScope("CONTROLLER");
                // USED_ONLY_0, UNUSED_ONLY_0 and ALL_0 are resource keys. Under CONTROLLER the
                // used filter must give exactly StartButton then Delay, in that order.
                Assert.Equal(new[] { "StartButton", "Delay" }, ShowOperand("USED_ONLY_0"));
                List<string> unused = ShowOperand("UNUSED_ONLY_0");
                Assert.Contains("Setpoint", unused);
                Assert.DoesNotContain("Delay", unused);
                Assert.Contains("Setpoint", ShowOperand("ALL_0"));
            });
        }

        /// <summary>
        /// Loaded from disk on every call, so each check sees what the last save or import wrote.
        /// </summary>
        private XmlDocument TagFile()
        {
            XmlDocument tags = new XmlDocument();
            tags.Load(Path.Combine(start.WorkingPath, "Plant.tag"));
            return tags;
        }

        /// <summary>
        /// Opens the Plant document again with an export to import; returns the messages shown.
        /// </summary>
        private List<string> Import(string file)
        {
            // Passing no answer to Dialogs means every modal window the reopen raises is closed.
            // Callers count the returned titles.
            Plant.L5KFileName = Path.Combine(start.WorkingPath, file);
            return Dialogs(() => Plant.Open(true), null);
        }

        /// <summary>
        /// Shows the Plant program file (the tag tree) while the action runs, then Main again.
        /// </summary>
        private void OnPlant(Action action)
        {
            // The finally block resets the filter with ALL_0 before switching back to Main, so a
            // failing assertion cannot leave Plant or a used/unused filter on the shared window.
            SelectProgramFile("Plant");
            try
            {
                action();
            }
            finally
            {
                ShowOperand("ALL_0");
                SelectProgramFile("Main");
            }
        }

        private void SelectProgramFile(string name)
        {
            // Setting SelectedItem in code does not raise SelectionChangeCommitted, so the header
            // handler is called directly; SelectScope below does the same.
            start.Manager.TCEHdr.ProgramFileCombo.SelectedItem = name;
            start.Manager.TCEHdr.ProgramFileCombo_SelectionChangeCommitted(start.Manager.TCEHdr.ProgramFileCombo, EventArgs.Empty);
        }

        private void SelectScope(string scope)
        {
            start.Manager.TCEHdr.ScopeCombo.SelectedItem = scope;
            start.Manager.TCEHdr.ScopeCombo_SelectionChangeCommitted(start.Manager.TCEHdr.ScopeCombo, EventArgs.Empty);
        }

        /// <summary>
        /// Chooses a used/unused filter as the header does and returns the top-level tags shown.
        /// </summary>
        private List<string> ShowOperand(string key)
        {
            // The item selected is the strings-file text for the key, so it must match an item
            // loaded into ShowOperandCombo. Only top-level node texts are returned.
            start.Manager.TCEHdr.ShowOperandCombo.SelectedItem = ResourceManager.Instance.GetString(key);
            Main.TCEHeaderInfo_ShowOperandChanged(start.Manager.TCEHdr.ShowOperandCombo, EventArgs.Empty);
            return Main.TCETreeView.Nodes.Cast<Node>().Select(n => n.Text).ToList();
        }

        private Node TreeNode(string tag)
        {
            // Single throws if the tag is not a top-level node or appears more than once.
            return Main.TCETreeView.Nodes.Cast<Node>().Single(n => n.Text == tag);
        }

        /// <summary>
        /// Presses a toolbar button as a user can: only while it is enabled.
        /// </summary>
        private static void Press(ButtonItem button)
        {
            // Asserting Enabled first makes a disabled button fail the test with its name, instead
            // of clicking something a user could not. The click goes through the button's
            // StripItem.
            Assert.True(button.Enabled, button.Name + " is disabled");
            button.StripItem.PerformClick();
        }

        /// <summary>
        /// Fills the tag dialog (a null data type keeps the one shown) and presses OK.
        /// </summary>
        private static void Confirm(DlgABTag dialog, string tagName, string dataType, int dim0)
        {
            // Controls are found by name anywhere inside the dialog. A missing name gives an empty
            // array, so [0] throws. Callers pass 0 for Dim0 where no dimension is wanted.
            dialog.Controls.Find("TagNameText", true)[0].Text = tagName;
            if (dataType != null)
                ((ComboBox)dialog.Controls.Find("DatatypeCombo", true)[0]).SelectedItem = dataType;
            ((NumericUpDown)dialog.Controls.Find("Dim0", true)[0]).Value = dim0;
            ((Button)dialog.Controls.Find("btnOk", true)[0]).PerformClick();
        }

        /// <summary>
        /// Runs an action; the tag dialog it opens is handed to answer, every other modal window
        /// (a message) is closed. Returns the titles of the modal windows seen; the dialog is
        /// closed if the answer left it open.
        /// </summary>
        private static List<string> Dialogs(Action action, Action<DlgABTag> answer)
        {
            List<string> shown = new List<string>();
            // Holds the forms already taken, so a later tick does not hand the same window on
            // twice while its answer is still queued.
            List<Form> answering = new List<Form>();
            // A WinForms Timer ticks on the UI thread from whichever message loop is pumping,
            // including the nested loop of a modal window the action is blocked in. Each tick
            // takes the most recent visible modal form not yet taken.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !answering.Contains(f));
                if (form == null)
                    return;
                answering.Add(form);
                shown.Add(form.Text);
                // Answered after the tick, so that the messages the answer brings up are closed too.
                form.BeginInvoke((MethodInvoker)delegate
                {
                    // The tag dialog is passed to answer when one was given. Any form still
                    // visible afterwards, whether a message or a dialog that refused its input, is
                    // closed.
                    if (form is DlgABTag && answer != null)
                        answer((DlgABTag)form);
                    if (form.Visible)
                        form.Close();
                    answering.Remove(form);
                });
            };
            timer.Start();
            try
            {
                // DoEvents lets queued BeginInvoke answers run before the finally block disposes
                // the timer, which stops further ticks once the call returns.
                action();
                Application.DoEvents();
            }
            finally
            {
                timer.Dispose();
            }
            return shown;
        }
    }
}
