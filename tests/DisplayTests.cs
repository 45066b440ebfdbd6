/*
 * Checks how the started main window displays and stores its settings, using the shared
 * StartFixture: the address format chosen from the grid's context menu, the tag column and on-top
 * switches, a column width written to the INI profile and read back, tooltip strings, and the
 * error log. Each test drives the UI as a user would, clicking menu items and pumping messages
 * with Application.DoEvents, then asserts on grid cells, header combo items or
 * ConfigManager.Instance. All classes in the "Start" collection share one window and the singleton
 * configuration, so several tests restore what they change in a finally block.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Common.ConfigurationReader;
using Common.Multilang;
using Config;
using TALVINIA.TCE.ExceptionManager.ErrorLogHandler;
using VELRELIN.Controls;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Makes xUnit hand this class the single StartFixture and keeps it from running in parallel
    /// with the other classes of the collection, so they all act on one started program.
    /// </summary>
    [Collection("Start")]
    public class DisplayTests
    {
        private readonly StartFixture start;

        public DisplayTests(StartFixture start)
        {
            this.start = start;
        }

        /// <summary>
        /// Main and Grid are read from the manager on every use instead of being cached, so they
        /// follow whichever TCEMain the manager holds when a test step runs.
        /// </summary>
        private TCEMain Main
        {
            get { return start.Manager.TCEMain; }
        }

        private DataGridView Grid
        {
            get { return Main.TCEGridView; }
        }

        /// <summary>
        /// Looks the name up among the top-level items of ctxtGridMenu first, then in the drop-down
        /// of mnuDeviceAddressformat, where the address-format items sit. A name found in neither
        /// place leaves item null, and PerformClick then throws NullReferenceException. DoEvents
        /// lets the click's UI updates run before the caller asserts.
        /// </summary>
        private void Click(string menuItem)
        {
            ToolStripItem item = Main.ctxtGridMenu.Items[menuItem] ?? ((ToolStripMenuItem)Main.ctxtGridMenu.Items["mnuDeviceAddressformat"]).DropDownItems[menuItem];
            item.PerformClick();
            Application.DoEvents();
        }

        [Fact]
        public void FormatMenuShowsAllenBradleyAddresses()
        {
            var header = start.Manager.TCEHdr;
            // D (DataRegister) is selected so that row 100 holds address 100 in both formats: D
            // 0100 by default and D 01:00 in the alternative format.
            start.SelectOperand("D (DataRegister)");
            try
            {
                // Switches to the alternative address format. The first range entry is then
                // expected to span D 00:00 - D 10:00, which is the same span as the default 0 -
                // 1000.
                Click("mnuAllenBradleyFormat");
                Assert.Equal("D 01:00", Grid[3, 100].Value);
                Assert.Equal("D 00:00 - D 10:00", header.cmbRange.Items[0]);
                Assert.Equal("ALLENBRADLEY", ConfigManager.Instance.DeviceDisplayType);
            }
            finally
            {
                // Runs even when an assertion fails, so the shared window returns to the default
                // format. The asserts after the block check that switching back restores both the
                // grid text and the range list.
                Click("mnuIDECPLCFormat");
            }
            Assert.Equal("D 0100", Grid[3, 100].Value);
            Assert.Equal("0 - 1000", header.cmbRange.Items[0]);
        }

        [Fact]
        public void TagColumnFollowsSettingsAndMenu()
        {
            // Starts from a known state: the setting is forced off, and SetGridSettings pushes it
            // into the menu check mark and into the visibility of column 4, the tag column, before
            // the menu toggle is tested.
            ConfigManager.Instance.TceDispSettting.ShowTagCoulmn = false;
            Main.SetGridSettings();
            Assert.False(Main.mnuShowHideTag.Checked);
            Assert.False(Grid.Columns[4].Visible);
            Click("mnuShowHideTag");
            Assert.True(Grid.Columns[4].Visible);
            Assert.True(ConfigManager.Instance.TceDispSettting.ShowTagCoulmn);

            // IsTCEForWNV is set and the menu rebuilt before mnuOnTop is clicked. Two clicks
            // toggle it on and back off, ending with TCEOnTop false. The flag is then cleared and
            // the menu rebuilt again, so later tests get the menu built without it.
            start.Manager.IsTCEForWNV = true;
            Main.ConstructContextMenu();
            Click("mnuOnTop");
            Assert.True(start.MainForm.TopMost);
            Click("mnuOnTop");
            Assert.False(ConfigManager.Instance.TceDispSettting.TCEOnTop);
            start.Manager.IsTCEForWNV = false;
            Main.ConstructContextMenu();
        }

        [Fact]
        public void ColumnWidthIsWrittenAndReadBack()
        {
            // The current width of column 5 is kept so the finally block can put it back.
            int width = Grid.Columns[5].Width;
            try
            {
                // GetGridSettings copies 234 into ConfigManager, and WriteINIConfig writes
                // COMMENTCOLWIDTH=234 to the TCE.ini profile. The column is then reset to its old
                // width, so only ReadINIConfig followed by SetGridSettings can bring 234 back.
                Grid.Columns[5].Width = 234;
                Main.GetGridSettings();
                ConfigManager.Instance.WriteINIConfig();
                Assert.Contains("COMMENTCOLWIDTH=234", File.ReadAllText(Configuration.Default.Profiles["TCE.ini"].Name));
                Grid.Columns[5].Width = width;
                ConfigManager.Instance.ReadINIConfig();
                Main.SetGridSettings();
                Assert.Equal(234, Grid.Columns[5].Width);
            }
            finally
            {
                // Restores the width and writes the INI again, so the profile on disk does not
                // keep 234 for later runs.
                Grid.Columns[5].Width = width;
                ConfigManager.Instance.WriteINIConfig();
            }
        }

        [Fact]
        public void StringsFileGivesToolTips()
        {
            Assert.Equal("Cross reference", Main.CrossRef.Tooltip);
            // The tooltip is blanked before LoadResources, so the next assert only passes if
            // loading the strings file reapplies the text to the existing control.
            Main.CrossRef.Tooltip = string.Empty;
            ResourceManager.Instance.LoadResources();
            Assert.Equal("Cross reference", Main.CrossRef.Tooltip);
            Assert.Equal("Find", Main.FindBar.Items[1].Text);
        }

        [Fact]
        public void MissingStringsFileLeavesTheKeys()
        {
            // ResourceLocation is shared singleton state. With it pointed at a nonexistent
            // Missing.xml, GetString is expected to return the key itself. The finally block
            // restores the location and reloads, so other tests get their strings back.
            string location = ResourceManager.Instance.ResourceLocation;
            try
            {
                ResourceManager.Instance.ResourceLocation = Path.Combine(start.WorkingPath, "Missing.xml");
                ResourceManager.Instance.LoadResources();
                Assert.Equal("CUT_0", ResourceManager.Instance.GetString("CUT_0"));
            }
            finally
            {
                ResourceManager.Instance.ResourceLocation = location;
                ResourceManager.Instance.LoadResources();
            }
        }

        [Fact]
        public void CaughtErrorIsWrittenToTheLogFile()
        {
            // The entry is expected in TCE.log beside the executable (Application.StartupPath),
            // not in the working folder. The braces are part of the text being searched for.
            ErrorLogHandler.Instance.AddErrorLog(new ErrorLog("No device {D 9999}", "at DisplayTests"));
            Assert.Contains("No device {D 9999}", File.ReadAllText(Path.Combine(Application.StartupPath, "TCE.log")));
        }
    }
}
