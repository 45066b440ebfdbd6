using System.Collections.Generic;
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
    /// Points the document manager's cross-reference document at a device or AB tag and has the
    /// cross-reference window of TCEManager's TCEMain show it.
    /// </summary>
    public class CrossRefManager
    {
        private static readonly CrossRefManager instance = new CrossRefManager();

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
            this.RefreshDevice(device, programFileName, tceMain == null ? null : tceMain.CRefWnd);
        }

        /// <summary>
        /// Shows the uses of a device of the given editor program file in the editor's
        /// cross-reference window. The document manager looks in its editor documents while an
        /// editor document is active.
        /// </summary>
        public void RefreshDeviceForEditorPrgFile(Device device, string programFileName)
        {
            TCEMain tceMain = TCEManager.Instance.TCEMain;
            this.RefreshDevice(device, programFileName, tceMain == null ? null : tceMain.CRefEditorWnd);
        }

        /// <summary>
        /// Shows the uses of an AB tag (a Device node of the AB tag file) in the cross-reference
        /// window.
        /// </summary>
        public void ShowCrefInfoForABTag(XmlNode node, string programFileName)
        {
            DocumentManager docMgr = TCEManager.Instance.DocMgr;
            TCEMain tceMain = TCEManager.Instance.TCEMain;
            if (docMgr == null || node == null)
                return;

            if (IsCRefDocument(docMgr.Documents, programFileName))
                docMgr.ShowCrossReference(node, programFileName);

            if (tceMain != null)
            {
                XmlAttribute tag = node.Attributes == null ? null : node.Attributes["Tag"];
                tceMain.CRefWnd.ShowABTag(tag == null ? node.Name : tag.Value);
            }
        }

        private void RefreshDevice(Device device, string programFileName, CrossRefWnd window)
        {
            DocumentManager docMgr = TCEManager.Instance.DocMgr;
            if (docMgr == null || device == null || docMgr.ActiveDocument == null)
                return;

            Device shown = device;
            // The document manager searches the same set: the editor documents while one of them
            // is active.
            Dictionary<string, Document> documents = docMgr.activeEditorDocument == null ? docMgr.Documents : docMgr.EditorDocuments;
            if (IsCRefDocument(documents, programFileName))
            {
                // Activates the program file's document, which parses the address and fills its
                // tables with the device's uses.
                docMgr.RefreshDeviceForPrgFile(device, programFileName);
                if (docMgr.ActiveDocument.ActiveDevice != null)
                    shown = docMgr.ActiveDocument.ActiveDevice;
            }

            if (window != null)
                window.ShowDevice(shown);
        }

        /// <summary>
        /// Only a CRefDocument sets an active device and has the cross-reference tables; the
        /// document manager clears the active document's tables before it asks, so another kind
        /// of document is not handed the request.
        /// </summary>
        private static bool IsCRefDocument(Dictionary<string, Document> documents, string programFileName)
        {
            Document doc;
            return programFileName != null && documents.TryGetValue(programFileName, out doc) && doc is CRefDocument;
        }
    }
}
