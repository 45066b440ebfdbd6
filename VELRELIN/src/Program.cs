/*
 * Builds and runs the editor's single window for the folder given as the first argument, or the
 * SampleWork folder beside the executable. CreateMainForm loads the language strings and INI
 * settings. It reads each *.prg file of the folder into the document manager and opens the first.
 * It then registers the manager, header and grid with TCEManager and routes the header's events to
 * the document manager and the grid. The form's Load handler fills the header, and FormClosing
 * saves the settings and documents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Common.Multilang;
using Config;
using Data;
using Data.Core;
using TCE.Window;
using VELRELIN.Controls;
using VELRELIN.ICore.Data;

namespace VELRELIN
{
    /// <summary>
    /// The start: it plays the host's part, handing the program files of a working folder to the
    /// editor and showing the editor's header and grid in one window.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(CreateMainForm(args.Length > 0 ? args[0] : Path.Combine(Application.StartupPath, "SampleWork")));
        }

        /// <summary>
        /// Creates the editor's classes for the program files (ProgramFile XML records, *.prg) of
        /// the working folder and returns the window that shows them.
        /// </summary>
        public static Form CreateMainForm(string workingPath)
        {
            // Loaded before the controls and the form title below read their strings from
            // ResourceManager.
            ResourceManager.Instance.ResourceLocation = Path.Combine(Application.StartupPath, "TCE.Config", "Lang", "English.xml");
            ResourceManager.Instance.LoadResources();
            ConfigManager.Instance.ReadINIConfig();

            DocumentManager docMgr = new DocumentManager();
            docMgr.DocumentType = typeof(TCEDocument);
            docMgr.WorkingPath = Path.GetFullPath(workingPath);
            ConfigManager.Instance.PrgFiles = docMgr.PrgFiles;
            docMgr.Initialize();
            List<string> names = new List<string>();
            string[] files = Directory.GetFiles(docMgr.WorkingPath, "*.prg");
            // Ordinal sorting does not depend on culture, so uppercase comes first: "B.prg"
            // precedes "a.prg". The first file becomes both the opened document and the combo's
            // first entry.
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                ProgramFile programFile = new ProgramFile();
                programFile.DeSerialize(File.ReadAllText(file));
                docMgr.PrgFiles.Add(programFile);
                names.Add(programFile.Name);
            }
            // An empty folder leaves names empty, so this index throws and no window is created.
            docMgr.OpenDocument(names[0]);

            TCEManager manager = TCEManager.Instance;
            manager.DocMgr = docMgr;
            manager.PrgFiles = docMgr.PrgFiles;
            TCEHeader header = new TCEHeader();
            header.Dock = DockStyle.Top;
            header.Height = ConfigManager.Instance.TceDispSettting.HeaderHeight;
            manager.TCEHdr = header;
            TCEMain main = new TCEMain();
            main.Dock = DockStyle.Fill;
            manager.TCEMain = main;

            // Handlers run in the order they are added. The chosen file's document is therefore
            // opened before the grid reacts and before the header reads its device properties.
            header.ProgramFileChanged += delegate (object sender, EventArgs e) { docMgr.OpenDocument(header.ProgramFileCombo.Text); };
            header.ProgramFileChanged += main.TCEHeaderInfo_ProgramFileChanged;
            header.ProgramFileChanged += delegate (object sender, EventArgs e) { header.AssocDevProps = docMgr.ActiveDocument.DeviceProperties; };
            header.OperandTypeChanged += main.TCEHeaderInfo_OperandTypeChanged;
            header.RangeSelectionChanged += main.TCEHeaderInfo_cmbRangeChnaged;
            header.ShowOperandChanged += main.TCEHeaderInfo_ShowOperandChanged;
            header.ScopeChanged += main.TCEHeaderInfo_ScopeChanged;

            Form form = new Form();
            form.Text = ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0");
            form.Size = new System.Drawing.Size(900, 600);
            // The filling grid is added before the top-docked header so that the header keeps its
            // own strip above it.
            form.Controls.Add(main);
            form.Controls.Add(header);
            form.Load += delegate (object sender, EventArgs e)
            {
                ResourceManager.Instance.UpdateStrings(header);
                header.ChangeProgramFileLabelCaption(ResourceManager.Instance.GetString("PROGRAM_FILE_0"));
                header.ProgramFiles = names;
                // Index 0 is the same file as names[0], which was opened above.
                header.ProgramFileCombo.SelectedIndex = 0;
                header.AssocDevProps = docMgr.ActiveDocument.DeviceProperties;
                header.EnableControls(true);
                main.EnableControls(true);
            };
            form.FormClosing += delegate (object sender, FormClosingEventArgs e)
            {
                // The grid's settings are collected first so that WriteINIConfig saves them.
                main.GetGridSettings();
                ConfigManager.Instance.WriteINIConfig();
                docMgr.Close();
                docMgr.Save();
            };
            return form;
        }
    }
}
