using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Data;
using Data.Core;
using Data.Gradual;
using VELRELIN.Controls;
using VELRELIN.ICore.Data;
using VELRELIN.ICore.EvtArgs;
using VELRELIN.ICore.Interfaces;

namespace VELRELIN
{
    /// <summary>
    /// The editor's shared state: the document manager, the program-file sets, the header and main
    /// controls the host created, and the settings of the current address pick. The host fills it
    /// before it creates TCEMain.
    /// </summary>
    public class TCEManager
    {
        private static readonly TCEManager instance = new TCEManager();

        private TCEManager()
        {
            WaitHandler = new EventWaitHandle(false, EventResetMode.ManualReset);
            EditorFilter = "ALL";
            BeforeOpenTCETagNameList = new List<UserTagName>();
            GetDisplayTagNameCache = new List<UserTagName>();
        }

        public static TCEManager Instance
        {
            get { return instance; }
        }

        #region Objects set by the host
        public DocumentManager DocMgr { get; set; }

        public TCEMain TCEMain { get; set; }

        public TCEHeader TCEHdr { get; set; }

        public TCEHeader TCEHdrEditor { get; set; }

        public ProgramFiles PrgFiles { get; set; }

        public ProgramFiles PrgFilesEditor { get; set; }

        /// <summary>
        /// The editor dialog that hosts the address picker; its public btnOk is enabled by the tag
        /// tree when a usable tag is chosen.
        /// </summary>
        public Form TceDialog { get; set; }

        public ABBInformation ABBInformation { get; set; }

        /// <summary>
        /// Signalled by the host when the device data are ready for a grid rebuilt off the UI
        /// thread.
        /// </summary>
        public EventWaitHandle WaitHandler { get; private set; }

        /// <summary>
        /// The devices of the active document.
        /// </summary>
        public Dictionary<string, IDevice> Devices
        {
            get { return DocMgr.ActiveDevices; }
        }

        /// <summary>
        /// Working folder of the tag and xref files, ending with a separator.
        /// </summary>
        public string WorkingPath
        {
            get
            {
                string path = DocMgr.WorkingPath;
                return path.EndsWith("\\") || path.EndsWith("/") ? path : path + System.IO.Path.DirectorySeparatorChar;
            }
        }
        #endregion

        #region Settings of the current session
        /// <summary>
        /// Device kinds the address picker accepts: BIT_R, BIT_RW, BIT_R_RW, WORD_R, WORD_RW,
        /// WORD_R_RW, BIT_WORD_RW or ALL.
        /// </summary>
        public string EditorFilter { get; set; }

        /// <summary>
        /// True locks the address column of the grid (it becomes its ReadOnly).
        /// </summary>
        public bool IsDeviceAddreesEditable { get; set; }

        public bool IsTCEForWNV { get; set; }

        public bool IsHideSpecialDevcie { get; set; }

        public bool refreshed { get; set; }

        public bool IsNotUpdateABTagTree { get; set; }

        public bool IsUpdateSelectionForABTag { get; set; }

        public bool IsInputDeviceFromOpenTCE { get; set; }

        public string CurrentDataTypeOfDevice { get; set; }

        public string ProgramFileComboForTCEEditor { get; set; }

        public UserTagName CurrentValidTagNameOfDevice { get; set; }

        public int LatestScopeIndexForWindow { get; set; }

        /// <summary>
        /// Uses of the AB native tags: program file, then device, then its uses.
        /// </summary>
        public Dictionary<string, Dictionary<string, List<DeviceInfo>>> CurrentCRWDataDict { get; set; }

        public List<UserTagName> BeforeOpenTCETagNameList { get; set; }

        public List<UserTagName> GetDisplayTagNameCache { get; set; }
        #endregion

        #region Tag tree of the AB tag file
        /// <summary>
        /// Fills the tag tree with the devices of the scope chosen in the header.
        /// </summary>
        public void UpdateTreeView()
        {
            TCEMain.TCETreeView.Nodes.Clear();
            XmlDocument tagInfoXML = DocMgr.ActiveDocument.ActiveABTagDocument;
            if (tagInfoXML == null || TCEHdr.ScopeCombo.SelectedItem == null)
                return;
            XmlNode scope = tagInfoXML.SelectSingleNode(string.Format("/TagInfo/Scopes/Scope[@id='{0}']", TCEHdr.ScopeCombo.SelectedItem));
            if (scope == null)
                return;
            foreach (XmlNode parentNode in scope.ChildNodes)
                AddParentNode(parentNode);
        }

        /// <summary>
        /// Adds a top-level tree node for a Device element (Tag, DataType, Used); its members are
        /// added when the node is expanded.
        /// </summary>
        public void AddParentNode(XmlNode parentNode)
        {
            if (parentNode.Name != "Device")
                return;
            TCEMain.TCETreeView.Nodes.Add(CreateTreeNode(parentNode));
        }

        /// <summary>
        /// A tree node for a Device element; a node with members gets one empty child so that it
        /// shows as expandable until its members are loaded.
        /// </summary>
        public DevComponents.AdvTree.Node CreateTreeNode(XmlNode deviceNode)
        {
            DevComponents.AdvTree.Node node = new DevComponents.AdvTree.Node();
            node.Text = deviceNode.Attributes[0].Value;
            node.Cells.Add(new DevComponents.AdvTree.Cell(deviceNode.Attributes[1].Value));
            node.Cells.Add(new DevComponents.AdvTree.Cell(deviceNode.Attributes[3].Value));
            node.Tag = deviceNode;
            if (deviceNode.SelectSingleNode("Device") != null)
                node.Nodes.Add(new DevComponents.AdvTree.Node());
            return node;
        }

        /// <summary>
        /// Sets isUsed when the node or any Device below it is used in the project.
        /// </summary>
        public void GetChildNodeUsedStatusInProject(XmlNode node, ref bool isUsed)
        {
            if (node == null || isUsed)
                return;
            if (node.Name == "Device" && node.Attributes.Count > 3 && Convert.ToInt32(node.Attributes[3].Value) > 0)
            {
                isUsed = true;
                return;
            }
            foreach (XmlNode child in node.ChildNodes)
                GetChildNodeUsedStatusInProject(child, ref isUsed);
        }
        #endregion

        /// <summary>
        /// The address of a device number as the numbering engine of the device writes it.
        /// </summary>
        public string FormatDeviceAddress(uint index, DeviceProperty devProp)
        {
            Grad grad = GradualFactory.GetGradual(devProp);
            if (grad == null)
                return devProp.Symbol + devProp.Seprator + index.ToString();
            return grad.FormatDeviceAddress(devProp.Symbol, index, (int)devProp.Digit, devProp);
        }

        /// <summary>
        /// A host number names an external device: letters, digits and underscores only.
        /// </summary>
        public bool ValidateHostNumber(string hostNumber)
        {
            return !string.IsNullOrEmpty(hostNumber) && Regex.IsMatch(hostNumber, "^[A-Za-z0-9_]+$");
        }

        #region AB native tags
        /// <summary>
        /// A helper rewrote the AB tag file of a document: its uses are read again.
        /// </summary>
        public void Instance_ABTagFileUpdated(object sender, EventArgs e)
        {
            Document doc = sender as Document;
            if (doc != null)
                UpdateCRWDataForABNativeTag(doc, true);
        }

        /// <summary>
        /// Reads the uses of every document's devices into CurrentCRWDataDict.
        /// </summary>
        public void CRW_GetLastestCRWData(object sender, EventArgs e)
        {
            Dictionary<string, Dictionary<string, List<DeviceInfo>>> dict = new Dictionary<string, Dictionary<string, List<DeviceInfo>>>();
            foreach (KeyValuePair<string, Document> doc in DocMgr.Documents)
                dict[doc.Key] = GetCRWData(doc.Value);
            CurrentCRWDataDict = dict;
        }

        /// <summary>
        /// Refreshes the uses of one document in CurrentCRWDataDict; with reloadTagFile the document's
        /// own tag file is read again first.
        /// </summary>
        public void UpdateCRWDataForABNativeTag(Document doc, bool reloadTagFile)
        {
            if (doc == null)
                return;
            if (reloadTagFile)
                DocMgr.UpdateFile(doc.PrgFile.TagFileName);
            if (CurrentCRWDataDict == null)
                CurrentCRWDataDict = new Dictionary<string, Dictionary<string, List<DeviceInfo>>>();
            CurrentCRWDataDict[doc.PrgFileName] = GetCRWData(doc);
        }

        private static Dictionary<string, List<DeviceInfo>> GetCRWData(Document doc)
        {
            Dictionary<string, List<DeviceInfo>> devices = new Dictionary<string, List<DeviceInfo>>();
            foreach (KeyValuePair<string, IDevice> device in doc.Devices)
            {
                if (device.Value.CrossRefList.Count == 0)
                    continue;
                DeviceInfo info = new DeviceInfo();
                info.symbolName = device.Value.AllocationNo;
                info.usedCount = device.Value.CrossRefList.Count;
                devices[device.Key] = new List<DeviceInfo> { info };
            }
            return devices;
        }

        /// <summary>
        /// An AB tag was renamed or its type changed: the uses of the removed devices are dropped and
        /// those of renamed devices move to the new name.
        /// </summary>
        public void ABDialog_ValidateAndRemoveDevice(object sender, ValidateAndRemoveDeviceEventArgs e)
        {
            if (CurrentCRWDataDict == null)
                return;
            foreach (Dictionary<string, List<DeviceInfo>> devices in CurrentCRWDataDict.Values)
            {
                if (e.ValidateDeviceList != null)
                    foreach (string device in e.ValidateDeviceList)
                        devices.Remove(device);
                if (e.ReplaceDeviceDict == null)
                    continue;
                foreach (KeyValuePair<string, string> replace in e.ReplaceDeviceDict)
                {
                    List<DeviceInfo> uses;
                    if (devices.TryGetValue(replace.Key, out uses))
                    {
                        devices.Remove(replace.Key);
                        devices[replace.Value] = uses;
                    }
                }
            }
        }
        #endregion
    }
}
