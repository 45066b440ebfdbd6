using System;
using System.IO;
using System.Windows.Forms;
using Common.Multilang;
using Config;
using Data;
using Data.Core;
using VELRELIN;
using VELRELIN.Controls;
using VELRELIN.Core;
using VELRELIN.ICore.Data;

namespace EditorHost
{
    /// <summary>
    /// Plays the host program's instruction editor: it hands the program files of a working folder
    /// to the editor, opens the editor dialog for a program file, a device filter and the current
    /// address, and prints the address that the user picked.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The host PLC whose program files take ABB TotalFlow addresses; their application names
        /// are in the working folder's ABB tag file.
        /// </summary>
        public const string ABBHost = "ABB TotalFlow";
        public const string ABBTagFile = "ABBApplications.xml";

        /// <summary>
        /// EditorHost [program file [filter [current address [working folder]]]]; by default the
        /// "Ladder" program file of SampleWork/Editor, filter ALL, no address. Prints the picked
        /// address; Cancel prints nothing and exits with 1.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            string workingPath = args.Length > 3 ? args[3] : Path.Combine(Application.StartupPath, "SampleWork", "Editor");
            using (TCEEditorDialog dialog = CreateDialog(workingPath, args.Length > 0 ? args[0] : "Ladder", args.Length > 1 ? args[1] : "ALL", args.Length > 2 ? args[2] : string.Empty))
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return 1;
                Console.WriteLine(dialog.DeviceAddress);
                return 0;
            }
        }

        /// <summary>
        /// Gives the editor the program files (*.prg) of the working folder as its editor set and
        /// returns the dialog for the program file, filter and current address.
        /// </summary>
        public static TCEEditorDialog CreateDialog(string workingPath, string programFile, string filter, string address)
        {
            ResourceManager.Instance.ResourceLocation = Path.Combine(Application.StartupPath, "TCE.Config", "Lang", "English.xml");
            ResourceManager.Instance.LoadResources();
            ConfigManager.Instance.ReadINIConfig();

            DocumentManager docMgr = new DocumentManager();
            docMgr.DocumentType = typeof(TCEDocument);
            docMgr.WorkingPath = Path.GetFullPath(workingPath) + Path.DirectorySeparatorChar;
            ConfigManager.Instance.PrgFilesEditor = docMgr.PrgEditorFiles;
            docMgr.Initialize();
            foreach (string file in Directory.GetFiles(docMgr.WorkingPath, "*.prg"))
            {
                ProgramFile prgFile = new ProgramFile();
                prgFile.DeSerialize(File.ReadAllText(file));
                docMgr.PrgEditorFiles.AddEditor(prgFile);
            }
            docMgr.InitializeEditor();
            foreach (Document doc in docMgr.EditorDocuments.Values)
            {
                if (doc.PrgFile.HostPLCName == ABBHost)
                    doc.ABBInfo = new ABBInformation(ABBTotalFlowHelper.ReadABBTagFile(Path.Combine(docMgr.WorkingPath, ABBTagFile)));
            }

            TCEManager manager = TCEManager.Instance;
            manager.DocMgr = docMgr;
            manager.PrgFilesEditor = docMgr.PrgEditorFiles;
            manager.EditorFilter = filter;
            TCEEditorForDeviceAddress.ProgramFile = programFile;
            TCEEditorForDeviceAddress.DeviceAddress = address;
            return new TCEEditorDialog();
        }
    }
}
