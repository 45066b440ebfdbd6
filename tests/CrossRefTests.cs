using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Config;
using Data;
using Data.Core;
using VELRELIN.Controls;
using VELRELIN.ICore.Data;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The cross references of the sample Main.xref (I000 in rung 1, Q000 in rung 3, M0010 in
    /// rungs 1 and 3, M0011 in rung 2, D0100 in three rungs), in the grid's Used column and in the
    /// cross-reference window.
    /// </summary>
    [Collection("Start")]
    public class CrossRefTests
    {
        private readonly StartFixture start;

        public CrossRefTests(StartFixture start)
        {
            this.start = start;
        }

        private TCEMain Main
        {
            get { return start.Manager.TCEMain; }
        }

        /// <summary>
        /// Shows an operand type as the header does when the user picks it, runs the check and
        /// goes back to the first operand type.
        /// </summary>
        private void WithOperand(string operand, Action check)
        {
            string old = start.Manager.TCEHdr.OperandTypeCombo.Text;
            try
            {
                start.SelectOperand(operand);
                check();
            }
            finally
            {
                Main.CRefWnd.Hide();
                start.SelectOperand(old);
            }
        }

        private int Row(string key)
        {
            DataGridView grid = Main.TCEGridView;
            return Enumerable.Range(0, grid.Rows.Count).First(r => key.Equals(grid[8, r].Value));
        }

        /// <summary>Opens the window from the Used cell of the device, as a double-click does.</summary>
        private void ShowCRW(string key)
        {
            Main.TCEGridView.CurrentCell = Main.TCEGridView[6, Row(key)];
            Main.ShowCRW();
            Application.DoEvents();
        }

        private static IEnumerable<T> Find<T>(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T)
                    yield return (T)(object)c;
                foreach (T t in Find<T>(c))
                    yield return t;
            }
        }

        private ToolStripItem Item(string text)
        {
            return Find<ToolStrip>(Main.CRefWnd).First().Items.Cast<ToolStripItem>().First(i => i.Text == text);
        }

        /// <summary>The caption of the device shown, at the end of the tool bar.</summary>
        private string Caption()
        {
            return Find<ToolStrip>(Main.CRefWnd).First().Items.Cast<ToolStripItem>().Last().Text;
        }

        /// <summary>The window's grid of a cross-reference table.</summary>
        private DataGridView Grid(string table)
        {
            return Find<DataGridView>(Main.CRefWnd).First(g => ((DataTable)g.DataSource).TableName == table);
        }

        /// <summary>The rung column of the ladder table the window shows.</summary>
        private string[] Rungs()
        {
            DataTable table = (DataTable)Grid("LDR_CROSSREFERENCE").DataSource;
            return table.Rows.Cast<DataRow>().Select(r => (string)r[2]).ToArray();
        }

        [Fact]
        public void XrefUsesShowInTheUsedColumn()
        {
            WithOperand("M (InternalRelay)", () =>
            {
                Assert.Equal(2, Main.TCEGridView[6, Row("M0010")].Value);
                Assert.Equal(1, Main.TCEGridView[6, Row("M0011")].Value);
                Assert.Equal(0, Main.TCEGridView[6, Row("M0012")].Value);
            });
            WithOperand("I (Input)", () =>
            {
                Assert.Equal(1, Main.TCEGridView[6, Row("I000")].Value);
                ShowCRW("I000");
                Assert.Equal(new[] { "1" }, Rungs());
            });
        }

        [Fact]
        public void UsedCellShowsTheRungsOfTheDeviceAndRefreshIsPassedOn()
        {
            WithOperand("M (InternalRelay)", () =>
            {
                ShowCRW("M0010");
                Assert.True(Main.CRefWnd.Visible);
                Assert.Equal(new[] { "1", "3" }, Rungs());
                Assert.Equal(0, ((DataTable)Grid("WNV_CROSSREFERENCE").DataSource).Rows.Count);
                Assert.False(Grid("LDR_CROSSREFERENCE").Columns[0].Visible);
                Assert.Equal(ConfigManager.Instance.CRWDispSettting.RungWidth, Grid("LDR_CROSSREFERENCE").Columns[2].Width);

                int raised = 0;
                EventHandler<EventArgs> handler = (s, e) => raised++;
                Main.RefreshCRWMessage += handler;
                Item("Refresh").PerformClick();
                Main.RefreshCRWMessage -= handler;
                Assert.Equal(1, raised);
                Assert.Equal(new[] { "1", "3" }, Rungs());
            });
        }

        [Fact]
        public void NextAndPreviousStepToValidAddresses()
        {
            WithOperand("M (InternalRelay)", () =>
            {
                ShowCRW("M0010");
                Item(">").PerformClick();
                Assert.Equal(new[] { "2" }, Rungs());
                Item("<").PerformClick();
                Assert.Equal(new[] { "1", "3" }, Rungs());
            });
            WithOperand("I (Input)", () =>
            {
                // I is octal: after I 007 comes I 010.
                ShowCRW("I007");
                Item(">").PerformClick();
                Assert.EndsWith("I 010", Caption());
                Item("<").PerformClick();
                Assert.EndsWith("I 007", Caption());
                Assert.Empty(Rungs());

                // Before the first address there is none: the window stays on I 000.
                ShowCRW("I000");
                Item("<").PerformClick();
                Assert.Contains("I 000", Caption());
            });
        }

        [Fact]
        public void UnreadableXrefFileGivesNoUses()
        {
            string path = Path.Combine(Path.GetTempPath(), "TCE_CrossRefTests");
            Directory.CreateDirectory(path);
            File.WriteAllText(Path.Combine(path, "Main.xref"), "not a cross-reference list");
            ProgramFile programFile = new ProgramFile();
            programFile.DeSerialize(File.ReadAllText(Path.Combine(start.WorkingPath, "Main.prg")));

            DocumentManager docMgr = new DocumentManager();
            docMgr.DocumentType = typeof(CRefDocument);
            docMgr.WorkingPath = path;
            docMgr.Initialize();
            docMgr.PrgFiles.Add(programFile);

            Assert.IsType<CRefDocument>(docMgr.ActiveDocument);
            Assert.False(docMgr.ActiveDocument.Devices.ContainsKey("M0010"));
        }
    }
}
