/*
 * Opens the device-address editor dialog through EditorHost.Program.CreateDialog, passing a
 * program file, an editor filter and an optional stored address. Each test then drives the editor
 * control inside the dialog, or a validation helper directly, and checks the DeviceAddress
 * returned or the accept/refuse result. xUnit builds a new instance for each test, so the field
 * initialisers capture the started program's DocMgr, TCEHdr, TCEMain and EditorFilter before any
 * dialog opens. Dispose writes them back to the TCEManager singleton afterwards. The filter string
 * decides which operand types and address shapes are offered or accepted.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Data;
using Data.Core;
using VELRELIN;
using VELRELIN.Controls;
using VELRELIN.Core;
using VELRELIN.Handlers;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The editor dialog opened the way the example host (examples/EditorHost) opens it, on the
    /// sample working folder SampleWork/Editor. The editor state of TCEManager is put back after
    /// each test, so the started program's tests are not disturbed.
    /// </summary>
    [Collection("Start")]
    public class EditorTests : IDisposable
    {
        /// <summary>
        /// These initialisers run when the class is constructed for a test, before Open, so they
        /// hold the started program's objects rather than the editor's.
        /// </summary>
        private readonly DocumentManager docMgr = TCEManager.Instance.DocMgr;
        private readonly TCEHeader hdr = TCEManager.Instance.TCEHdr;
        private readonly TCEMain main = TCEManager.Instance.TCEMain;
        private readonly string filter = TCEManager.Instance.EditorFilter;
        /// <summary>
        /// Set by Open. It stays null in a test that opens no dialog, which is why Dispose checks
        /// it.
        /// </summary>
        private TCEEditorDialog dialog;

        public void Dispose()
        {
            if (dialog != null)
                dialog.Dispose();
            TCEManager.Instance.DocMgr = docMgr;
            TCEManager.Instance.TCEHdr = hdr;
            TCEManager.Instance.TCEMain = main;
            TCEManager.Instance.EditorFilter = filter;
            TCEEditorForDeviceAddress.DeInitialize();
        }

        /// <summary>
        /// Uses Show rather than ShowDialog so the call returns and the test can set fields and
        /// press OK itself. DoEvents lets the load handlers run. The last dialog opened is kept for
        /// Dispose.
        /// </summary>
        private TCEEditorDialog Open(string programFile, string editorFilter, string address)
        {
            dialog = EditorHost.Program.CreateDialog(Path.Combine(Application.StartupPath, "SampleWork", "Editor"), programFile, editorFilter, address);
            dialog.Show();
            Application.DoEvents();
            return dialog;
        }

        /// <summary>
        /// Single throws if the dialog holds none or more than one control of type T, so the call
        /// also checks that the program file produced exactly one editor of the expected kind.
        /// </summary>
        private T Editor<T>() where T : Control
        {
            return dialog.Controls.OfType<T>().Single();
        }

        /// <summary>
        /// OnCellMouseClick is protected, so it is invoked through reflection to raise
        /// CellMouseClick as a left click on that cell would. The grid is read from TCEManager at
        /// call time, so it is whichever TCEMain the manager holds then.
        /// </summary>
        private void ClickCell(int column, int row)
        {
            DataGridView grid = TCEManager.Instance.TCEMain.TCEGridView;
            MethodInfo click = typeof(DataGridView).GetMethod("OnCellMouseClick", BindingFlags.Instance | BindingFlags.NonPublic);
            click.Invoke(grid, new object[] { new DataGridViewCellMouseEventArgs(column, row, 1, 1, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0)) });
        }

        [Fact]
        public void ClickedGridAddressIsReturnedWithinTheFilter()
        {
            // With filter BIT_RW, I (Input) must be absent from the operand list. The
            // change-committed handler is called directly because setting SelectedItem in code
            // does not raise SelectionChangeCommitted.
            Open("Ladder", "BIT_RW", string.Empty);
            TCEHeader header = TCEManager.Instance.TCEHdrEditor;
            Assert.DoesNotContain("I (Input)", header.OperandTypeCombo.Items.Cast<string>());
            header.OperandTypeCombo.SelectedItem = "D (DataRegister)";
            header.OperandTypeCombo_SelectionChangeCommitted(header.OperandTypeCombo, EventArgs.Empty);
            // The test expects the click on column 0 of row 12, followed by the click on column 3
            // of row 18, to set address 12 and bit 5 in the header. OK then formats these as D
            // 0012.05.
            ClickCell(0, 12);
            ClickCell(3, 18);
            Assert.Equal(12, header.ipAddress.Value);
            Assert.Equal(5, header.ipBit.Value);
            dialog.btnOk.PerformClick();
            Assert.Equal(DialogResult.OK, dialog.DialogResult);
            Assert.Equal("D 0012.05", dialog.DeviceAddress);
        }

        [Fact]
        public void WordFilterListsWordsOnlyAndCancelReturnsNone()
        {
            // WORD_R_RW is expected to offer only D (DataRegister) and Unallocated Tags and to
            // disable the bit input.
            Open("Ladder", "WORD_R_RW", string.Empty);
            TCEHeader header = TCEManager.Instance.TCEHdrEditor;
            Assert.Equal(new[] { "D (DataRegister)", "Unallocated Tags" }, header.OperandTypeCombo.Items.Cast<string>());
            Assert.False(header.ipBit.Enabled);
            // After Cancel, DeviceAddress is expected to be null rather than an empty string.
            dialog.CancelButton.PerformClick();
            dialog.Close();
            Assert.Equal(DialogResult.Cancel, dialog.DialogResult);
            Assert.Null(dialog.DeviceAddress);
        }

        [Fact]
        public void AbbAddressIsFilledFromTheStoredOneAndReturnedWithItsTagID()
        {
            // The stored address MeterRun1.0.12/3:Word is split into application name MeterRun1,
            // register 12 and bit 3. Changing the register to 7 and clearing the bit check box
            // drops the /bit part from the returned address.
            Open("1:TOTALFLOW", "ALL", "MeterRun1.0.12/3:Word");
            TCEEditorForABBDialog abb = Editor<TCEEditorForABBDialog>();
            Assert.Equal("MeterRun1", abb.comboBoxAppName.Text);
            Assert.Equal(12, abb.intRegister.Value);
            Assert.Equal(3, abb.intBit.Value);
            abb.intRegister.Value = 7;
            abb.bitChkBox.Checked = false;
            dialog.btnOk.PerformClick();
            Assert.Equal("MeterRun1.0.7:Word", dialog.DeviceAddress);
            // The document's used-address list is expected to gain DeviceName 2.0.7:Word, which
            // differs in its first part from the MeterRun1.0.7:Word returned to the caller.
            Document doc = TCEManager.Instance.DocMgr.EditorDocuments["1:TOTALFLOW"];
            Assert.Contains(doc.ABBInfo.UsedInfo.Values, used => used.DeviceName == "2.0.7:Word");
        }

        [Fact]
        public void TypedAbbAddressIsNormalisedOrRefused()
        {
            Open("1:TOTALFLOW", "ALL", string.Empty);
            Document doc = TCEManager.Instance.DocMgr.EditorDocuments["1:TOTALFLOW"];
            // The helper rewrites text through ref: leading zeros are dropped and the type is
            // cased, so 01.002.0010:word becomes 1.2.10:Word.
            string text = "TOTALFLOW:01.002.0010:word";
            Assert.True(ABBTotalFlowHelper.ValidateABBTotalDevice(doc, ref text, "ALL"));
            Assert.Equal("TOTALFLOW:1.2.10:Word", text);
            // Each string is expected to be refused under ALL: 256 in the second field, bit 8,
            // type Long, and application name Nowhere. Each is copied to typed because the ref
            // call may rewrite it, while wrong stays intact for the failure message.
            foreach (string wrong in new[] { "TOTALFLOW:1.256.0:Byte", "TOTALFLOW:1.0.0/8:Byte", "TOTALFLOW:1.0.0:Long", "TOTALFLOW:Nowhere.0.0:Byte" })
            {
                string typed = wrong;
                Assert.False(ABBTotalFlowHelper.ValidateABBTotalDevice(doc, ref typed, "ALL"), wrong);
            }
            // The same address shape with a bit part is refused under the word filter WORD_RW.
            text = "TOTALFLOW:1.0.0/1:Word";
            Assert.False(ABBTotalFlowHelper.ValidateABBTotalDevice(doc, ref text, "WORD_RW"));
        }

        [Fact]
        public void RocTreeAddressIsReopenedAndReturned()
        {
            // The stored address reopens with tree node 3 Mode.2 selected. Setting locationNum to
            // 5 changes only the bracketed index of the returned address, 4 to 5.
            Open("2:FLOBOSS", "BIT_R", "101 Discrete Inputs.3 Mode.2[4]");
            TCEEditorForEmersonDialog roc = Editor<TCEEditorForEmersonDialog>();
            Assert.Equal("3 Mode.2", roc.parameterListBox.SelectedNode.Text);
            roc.locationNum.Value = 5;
            dialog.btnOk.PerformClick();
            Assert.Equal("101 Discrete Inputs.3 Mode.2[5]", dialog.DeviceAddress);
        }

        [Fact]
        public void RocFreeFormTlpIsReturnedWithBitAndType()
        {
            Open("2:FLOBOSS", "ALL", string.Empty);
            TCEEditorForEmersonDialog roc = Editor<TCEEditorForEmersonDialog>();
            // The free-form entry is expected to turn the typed 5,0,9 with bit 3 and UINT16 into
            // 5.9.3[0]:UINT16.
            roc.editableTLP_InputTLPCheckBox.Checked = true;
            roc.editableTLP_TLPTextBox.Text = "5,0,9";
            roc.editableTLP_BitCheckBox.Checked = true;
            roc.editableTLP_BitNum.Value = 3;
            roc.editableTLP_DataTypeCombo.SelectedItem = "UINT16";
            dialog.btnOk.PerformClick();
            Assert.Equal("5.9.3[0]:UINT16", dialog.DeviceAddress);
        }

        [Fact]
        public void TypedRocAddressIsCheckedAgainstHostRangesAndFilter()
        {
            Open("2:FLOBOSS", "ALL", string.Empty);
            // The handler is created after Open, while the editor for the 2:FLOBOSS program file
            // is set up. Two forms are accepted for BIT_R. The ones refused have 256 in the first
            // field, 256 in the brackets, 32 in the third field, a named bit address under WORD_R,
            // a two-part address typed UINT16 under BIT_R, and a prefix other than FLOBOSS.
            TCEEditorForEmersonDlgHandler handler = new TCEEditorForEmersonDlgHandler();
            Assert.True(handler.ValidateDeviceString("FLOBOSS:101.3.2[4]:BIN", "BIT_R"));
            Assert.True(handler.ValidateDeviceString("FLOBOSS:101 Discrete Inputs.2 Status[0]", "BIT_R"));
            Assert.False(handler.ValidateDeviceString("FLOBOSS:256.3.2[4]:BIN", "BIT_R"));
            Assert.False(handler.ValidateDeviceString("FLOBOSS:101.3.2[256]:BIN", "BIT_R"));
            Assert.False(handler.ValidateDeviceString("FLOBOSS:101.3.32[4]:BIN", "BIT_R"));
            Assert.False(handler.ValidateDeviceString("FLOBOSS:101 Discrete Inputs.2 Status[0]", "WORD_R"));
            Assert.False(handler.ValidateDeviceString("FLOBOSS:101.3[4]:UINT16", "BIT_R"));
            Assert.False(handler.ValidateDeviceString("OTHER:101.3.2[4]:BIN", "BIT_R"));
        }
    }
}
