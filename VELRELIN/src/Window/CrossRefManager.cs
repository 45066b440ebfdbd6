using System.Xml;
using Data.Core;
using VELRELIN;
using VELRELIN.Controls;
using VELRELIN.ICore.Data;
using Document = Data.Core.Document;
using DocumentManager = Data.DocumentManager;

namespace TCE.Window
{
    /// <summary>
    /// Points a cross-reference document at a device or AB tag and has the cross-reference window
    /// of TCEManager's TCEMain show it. Only a CRefDocument sets an active device, steps addresses
    /// and has the cross-reference tables, and a document manager creates one type of document, so
    /// the cross references have document managers of their own, which read the program files of
    /// TCEManager's document manager from the same working folder.
    /// </summary>
    public class CrossRefManager
    {
        private static readonly CrossRefManager instance = new CrossRefManager();

        /// <summary>
        /// CRefDocuments of the host's program files, and of its editor program files; created
        /// when first needed.
        /// </summary>
        private DocumentManager crefDocMgr;
        private DocumentManager crefEditorDocMgr;

        private CrossRefManager()
        {
        }

        public static CrossRefManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// True while the application edits FBD programs: the header then offers FunctionBlock
        /// and AnalogInput devices but no unallocated list, and the window shows the FBD columns
        /// instead of the ladder listing ones.
        /// </summary>
        public bool IsApplicationInFBDMode { get; set; }

        /// <summary>
        /// Shows the uses of a device of the given program file in the cross-reference window.
        /// </summary>
        public void RefreshDeviceForPrgFile(Device device, string programFileName)
        {
            TCEMain tceMain = TCEManager.Instance.TCEMain;
            this.RefreshDevice(this.GetCRefDocMgr(false), device, programFileName, tceMain == null ? null : tceMain.CRefWnd);
        }

        /// <summary>
        /// Shows the uses of a device of the given editor program file in the editor's
        /// cross-reference window.
        /// </summary>
        public void RefreshDeviceForEditorPrgFile(Device device, string programFileName)
        {
            TCEMain tceMain = TCEManager.Instance.TCEMain;
            this.RefreshDevice(this.GetCRefDocMgr(true), device, programFileName, tceMain == null ? null : tceMain.CRefEditorWnd);
        }

        /// <summary>
        /// Shows the uses of an AB tag (a Device node of the AB tag file) in the cross-reference
        /// window.
        /// </summary>
        public void ShowCrefInfoForABTag(XmlNode node, string programFileName)
        {
            DocumentManager docMgr = this.GetCRefDocMgr(false);
            TCEMain tceMain = TCEManager.Instance.TCEMain;
            if (docMgr == null || node == null)
                return;

            docMgr.ShowCrossReference(node, programFileName);

            if (tceMain != null)
            {
                XmlAttribute tag = node.Attributes == null ? null : node.Attributes["Tag"];
                tceMain.CRefWnd.ShowABTag(docMgr, tag == null ? node.Name : tag.Value);
            }
        }

        private void RefreshDevice(DocumentManager docMgr, Device device, string programFileName, CrossRefWnd window)
        {
            if (docMgr == null || device == null)
                return;

            Device shown = device;
            if (programFileName != null && docMgr.Documents.ContainsKey(programFileName))
            {
                // Activates the program file's document, which parses the address and fills its
                // tables with the device's uses.
                docMgr.RefreshDeviceForPrgFile(device, programFileName);
                if (docMgr.ActiveDocument.ActiveDevice != null)
                    shown = docMgr.ActiveDocument.ActiveDevice;
            }

            if (window != null)
                window.ShowDevice(docMgr, shown);
        }

        /// <summary>
        /// The document manager of CRefDocuments for the host's program files (or its editor
        /// program files), with a document for each program file the host has added so far.
        /// </summary>
        private DocumentManager GetCRefDocMgr(bool editor)
        {
            DocumentManager docMgr = TCEManager.Instance.DocMgr;
            if (docMgr == null)
                return null;

            DocumentManager crefMgr = editor ? this.crefEditorDocMgr : this.crefDocMgr;
            if (crefMgr == null)
            {
                crefMgr = new DocumentManager();
                crefMgr.DocumentType = typeof(CRefDocument);
                crefMgr.WorkingPath = docMgr.WorkingPath;
                crefMgr.Initialize();
                if (editor)
                    this.crefEditorDocMgr = crefMgr;
                else
                    this.crefDocMgr = crefMgr;
            }

            // Adding a program file creates its document, which reads the tag and xref files.
            foreach (Document doc in (editor ? docMgr.EditorDocuments : docMgr.Documents).Values)
            {
                if (!crefMgr.Documents.ContainsKey(doc.PrgFileName))
                    crefMgr.PrgFiles.Add(doc.PrgFile);
            }
            return crefMgr;
        }
    }
}
