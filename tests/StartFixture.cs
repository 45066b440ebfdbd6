using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VELRELIN;
using VELRELIN.Controls;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The program started once, as Program.Main does, on a copy of the sample working folder.
    /// </summary>
    public class StartFixture : IDisposable
    {
        public StartFixture()
        {
            WorkingPath = Path.Combine(Path.GetTempPath(), "TCE_StartTests_" + System.Diagnostics.Process.GetCurrentProcess().Id);
            if (Directory.Exists(WorkingPath))
                Directory.Delete(WorkingPath, true);
            Directory.CreateDirectory(WorkingPath);
            foreach (string file in Directory.GetFiles(Path.Combine(Application.StartupPath, "SampleWork")))
                File.Copy(file, Path.Combine(WorkingPath, Path.GetFileName(file)));
            MainForm = Program.CreateMainForm(WorkingPath);
            MainForm.Show();
            Application.DoEvents();
            DataGridView grid = Manager.TCEMain.TCEGridView;
            FirstView = Manager.TCEHdr.ProgramFileCombo.Text + "|" + Manager.TCEHdr.OperandTypeCombo.Text + "|" + grid.Rows.Count + "|" + grid[3, 0].Value + "|" + grid[3, 8].Value;
        }

        /// <summary>
        /// Program file, operand type, row count and two addresses the window showed first.
        /// </summary>
        public string FirstView { get; private set; }

        public string WorkingPath { get; private set; }

        public void Dispose()
        {
            MainForm.Dispose();
            Application.DoEvents();
        }

        public Form MainForm { get; private set; }

        public TCEManager Manager
        {
            get { return TCEManager.Instance; }
        }

        /// <summary>
        /// Chooses an operand type in the header as a user would.
        /// </summary>
        public void SelectOperand(string operandType)
        {
            TCEHeader header = Manager.TCEHdr;
            header.OperandTypeCombo.SelectedItem = operandType;
            header.OperandTypeCombo_SelectionChangeCommitted(header.OperandTypeCombo, EventArgs.Empty);
            Application.DoEvents();
        }

        /// <summary>
        /// Types text into a grid cell as a user would and returns how many message boxes the
        /// edit showed (each one is closed).
        /// </summary>
        public int EditCell(int row, int column, string text)
        {
            DataGridView grid = Manager.TCEMain.TCEGridView;
            grid.CurrentCell = grid[column, row];
            return CloseMessages(delegate
            {
                grid.BeginEdit(true);
                Application.DoEvents();
                grid.EditingControl.Text = text;
                grid.EndEdit();
            });
        }

        /// <summary>
        /// Runs an action that opens a file dialog and answers it with a file name and filter.
        /// </summary>
        public void AnswerFileDialog(string fileName, int filterIndex, Action action)
        {
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    List<ComboBox> combos = All(form).OfType<ComboBox>().Where(c => c.GetType() == typeof(ComboBox)).ToList();
                    if (form == MainForm || combos.Count < 2)
                        continue;
                    timer.Stop();
                    combos.First(c => c.DropDownStyle == ComboBoxStyle.DropDownList).SelectedIndex = filterIndex - 1;
                    combos.First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName;
                    All(form).OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
                    break;
                }
            };
            timer.Start();
            try
            {
                LastMessages.Clear();
                CloseMessages(action);
            }
            finally
            {
                timer.Dispose();
            }
        }

        private static IEnumerable<Control> All(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
                    yield return grandChild;
            }
        }

        /// <summary>
        /// Texts of the message boxes that CloseMessages closed last.
        /// </summary>
        public List<string> LastMessages = new List<string>();

        /// <summary>
        /// Runs an action and closes every modal message box it shows; returns their number.
        /// </summary>
        public int CloseMessages(Action action)
        {
            int closed = 0;
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form != MainForm && form.Modal && form.GetType().Name == "MessageBoxForm")
                    {
                        closed++;
                        LastMessages.Add(Convert.ToString(form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)));
                        form.Close();
                        break;
                    }
                }
            };
            timer.Start();
            try
            {
                action();
                Application.DoEvents();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            return closed;
        }
    }

    [CollectionDefinition("Start")]
    public class StartCollection : ICollectionFixture<StartFixture>
    {
    }
}
