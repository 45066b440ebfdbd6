using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Common.Multilang;
using Config;
using Data;
using Data.Core;
using DevComponents.DotNetBar;
using VELRELIN.Core;
using VELRELIN.Handlers;
using VELRELIN.ICore.Interfaces;

namespace VELRELIN.Controls
{
    /// <summary>
    /// The editor dialog (TCEManager.TceDialog): the address picker that a host program's
    /// instruction editor opens. The host first sets TCEManager's DocMgr (with the editor program
    /// files opened by InitializeEditor), PrgFilesEditor and EditorFilter, and
    /// TCEEditorForDeviceAddress's ProgramFile and DeviceAddress. The dialog shows the editor
    /// header (TCEHdrEditor) over the device grid; a program file whose document has ABB
    /// application names (Document.ABBInfo) gets the ABB TotalFlow editor instead, and a "ROC
    /// Protocol" program file the Emerson ROC editor. OK puts the checked address into
    /// DeviceAddress and closes with DialogResult.OK; Cancel leaves DeviceAddress null.
    /// </summary>
    public class TCEEditorDialog : Form
    {
        /// <summary>
        /// Public because the AB tag tree finds it by reflection to enable it.
        /// </summary>
        public ButtonX btnOk;
        private ButtonX btnCancel;
        private FlowLayoutPanel buttonPanel;
        private TCEHeader header;
        private TCEMain main;
        private TCEEditorForABBDialog abbDlg;
        private TCEEditorForEmersonDialog emersonDlg;
        private TCEEditorForABBDlgHandler abbHandler;
        private TCEEditorForEmersonDlgHandler emersonHandler;
        // TCEMain takes its show-operand, range and scope combos from TCEHdr, so the editor header
        // stands in for the host's header while the dialog is open; both are put back on close.
        private readonly TCEHeader hostHeader;
        private readonly TCEMain hostMain;

        public TCEEditorDialog()
        {
            TCEManager manager = TCEManager.Instance;
            hostHeader = manager.TCEHdr;
            hostMain = manager.TCEMain;

            header = new TCEHeader();
            header.Dock = DockStyle.Top;
            header.Height = ConfigManager.Instance.TceDispSettting.HeaderEditorHeight;
            header.Load += header.TCEHdrEditor_Load;
            manager.TCEHdrEditor = header;
            manager.TCEHdr = header;
            main = new TCEMain();
            main.Dock = DockStyle.Fill;
            manager.TCEMain = main;

            header.ProgramFileChanged += Header_ProgramFileChanged;
            header.OperandTypeChanged += main.TCEHeaderInfo_OperandTypeChanged;
            header.RangeSelectionChanged += main.TCEHeaderInfo_cmbRangeChnaged;
            header.ShowOperandChanged += main.TCEHeaderInfo_ShowOperandChanged;
            header.ScopeChanged += main.TCEHeaderInfo_ScopeChanged;

            abbDlg = new TCEEditorForABBDialog();
            abbDlg.Dock = DockStyle.Fill;
            abbDlg.Visible = false;
            emersonDlg = new TCEEditorForEmersonDialog();
            emersonDlg.Dock = DockStyle.Fill;
            emersonDlg.Visible = false;

            btnOk = new ButtonX();
            btnOk.Name = "btnOk";
            btnOk.Tag = "TXT=OK_0";
            btnOk.Size = new Size(75, 23);
            btnOk.Click += btnOk_Click;
            btnCancel = new ButtonX();
            btnCancel.Name = "btnCancel";
            btnCancel.Tag = "TXT=CANCEL_0";
            btnCancel.Size = new Size(75, 23);
            btnCancel.DialogResult = DialogResult.Cancel;
            buttonPanel = new FlowLayoutPanel();
            buttonPanel.FlowDirection = FlowDirection.RightToLeft;
            buttonPanel.Padding = new Padding(5);
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.Height = 39;
            buttonPanel.Controls.Add(btnCancel);
            buttonPanel.Controls.Add(btnOk);

            this.Tag = "TXT=TAG_COMMENT_EDITOR_0";
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
            this.Controls.Add(main);
            this.Controls.Add(abbDlg);
            this.Controls.Add(emersonDlg);
            this.Controls.Add(header);
            this.Controls.Add(buttonPanel);
            ResourceManager.Instance.UpdateStrings(this);
            manager.TceDialog = this;
        }

        /// <summary>
        /// The address picked with OK, in the form the host passed in
        /// TCEEditorForDeviceAddress.DeviceAddress; null until OK succeeds.
        /// </summary>
        public string DeviceAddress { get; private set; }

        /// <summary>
        /// Runs after the header's Load (which fills Show Operand): lists the editor program files
        /// and opens the host's program file, or the first one.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Sized for the largest editor, the ROC one, whose layout is fixed (and by now scaled
            // to the font).
            this.ClientSize = new Size(emersonDlg.Width, header.Height + emersonDlg.Height + buttonPanel.Height);
            header.ProgramFilesEditor = new List<string>(TCEManager.Instance.DocMgr.EditorDocuments.Keys);
            if (header.ProgramFileCombo.Items.Contains(TCEEditorForDeviceAddress.ProgramFile))
            {
                header.ProgramFileCombo.SelectedItem = TCEEditorForDeviceAddress.ProgramFile;
                header.ProgramFileCombo_SelectionChangeCommitted(header.ProgramFileCombo, EventArgs.Empty);
            }
            header.EnableControls(true);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (abbHandler != null)
                abbHandler.ReleaseEvnets();
            if (emersonHandler != null)
                emersonHandler.ReleaseEventHandlers();
            TCEManager.Instance.TCEHdr = hostHeader;
            TCEManager.Instance.TCEMain = hostMain;
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Opens the chosen editor document and shows the editor that suits it.
        /// </summary>
        private void Header_ProgramFileChanged(object sender, EventArgs e)
        {
            DocumentManager docMgr = TCEManager.Instance.DocMgr;
            // Only ClearDataTables lets a document's range changes through (blockEvents), and the
            // document manager runs it on the outgoing document, so it is run on this one too.
            docMgr.EditorDocuments[header.ProgramFileCombo.Text].ClearDataTables();
            docMgr.OpenEditorDocument(header.ProgramFileCombo.Text);
            Document doc = docMgr.ActiveDocument;
            bool isABB = doc.ABBInfo != null;
            bool isROC = doc.PrgFile.HostPLCName == TCEEditorForEmersonDlgHandler.ROC_PROTOCOL_NODE_ID;

            main.Visible = !isABB && !isROC;
            abbDlg.Visible = isABB;
            emersonDlg.Visible = isROC;
            header.lblAddress.Visible = header.bitPanel.Visible = main.Visible;
            if (!main.Visible)
                header.cmbRange.Visible = false;
            if (isABB)
            {
                header.AssocDevProps = null;
                if (abbHandler != null)
                    abbHandler.ReleaseEvnets();
                // The handler reads the application names from TCEManager.
                TCEManager.Instance.ABBInformation = doc.ABBInfo;
                abbHandler = new TCEEditorForABBDlgHandler(doc, abbDlg);
            }
            else if (isROC)
            {
                header.AssocDevProps = null;
                if (emersonHandler != null)
                    emersonHandler.ReleaseEventHandlers();
                emersonHandler = new TCEEditorForEmersonDlgHandler(emersonDlg);
            }
            else
            {
                main.TCEHeaderInfo_ProgramFileChanged(sender, e);
                header.AssocDevProps = doc.DeviceProperties;
            }
        }

        /// <summary>
        /// Checks the address of the shown editor; a valid one closes the dialog with OK.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            DocumentManager docMgr = TCEManager.Instance.DocMgr;
            Document doc = docMgr.ActiveDocument;
            string address = null;
            if (abbDlg.Visible)
            {
                // Checked with the external device name of the program file ("X:EXT") in front,
                // which the check normalises and gives a tag ID in the document's ABB information.
                string externalID = doc.PrgFileName.Substring(doc.PrgFileName.IndexOf(':') + 1);
                string text = externalID + ":" + abbHandler.GetABBString(doc.ABBInfo.ConfigureApplication);
                if (ABBTotalFlowHelper.ValidateABBTotalDevice(doc, ref text, TCEManager.Instance.EditorFilter))
                    address = text.Substring(externalID.Length + 1);
            }
            else if (emersonDlg.Visible)
            {
                // The handler shows its own message when the address is refused.
                if (emersonHandler.ValidateEmersonTCEDlg())
                    address = emersonHandler.GetTLPString();
            }
            else
            {
                IDeviceProperty devProp;
                if (doc.DeviceProperties != null && doc.DeviceProperties.TryGetValue(header.OperandTypeCombo.Text, out devProp))
                {
                    // The address input holds the number as the device writes it (hex for base 16).
                    string number = devProp.GetGradual().ToString() == "16" ? header.ipAddress.Value.ToString("X") : header.ipAddress.Value.ToString();
                    string device = devProp.Symbol + number + (header.ipBit.Enabled ? "." + header.ipBit.Value : string.Empty);
                    if (docMgr.GetDeviceProperty(doc, device) != null)
                        address = docMgr.GetCorrectDeviceAddress(device, devProp);
                }
            }

            if (address == null)
            {
                if (!emersonDlg.Visible)
                    MessageBox.Show(ResourceManager.Instance.GetString("INVALID_ALLOCATION_NO_0"), ResourceManager.Instance.GetString("WNV_ERROR_TITLE_0"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            DeviceAddress = address;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
