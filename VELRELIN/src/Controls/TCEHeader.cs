/*
 * Builds a header panel of combo boxes where the host picks a program file, an operand type, an
 * operand range, a scope and a show-operand filter, and relays each user choice as an event. The
 * host pushes data in through ProgramFiles or ProgramFilesEditor and AssocDevProps. When the new
 * data is non-empty, each setter refills its combo, selects the first entry and calls the matching
 * change handler directly, because setting a selection in code does not raise
 * SelectionChangeCommitted. Choosing an operand type rebuilds cmbRange from that device's
 * sections, and selecting its first range raises RangeSelectionChanged through
 * SelectedIndexChanged. The ComboTextChanged flag, shared by the range methods, keeps in-place
 * relabelling of cmbRange from being reported as a new range choice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using Common;
using Common.Defines;
using Common.Multilang;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using TCE.Window;
using VELRELIN.ICore;
using VELRELIN.ICore.Interfaces;
using VELRELIN.ICore.Data;

namespace VELRELIN.Controls
{
    public class TCEHeader : UserControl
    {
        /// <summary>
        /// Designer container that Dispose releases; no component in InitializeComponent is added
        /// to it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Only control placed directly in this.Controls, so EnableControls toggling this.Controls
        /// mostly reaches the inner controls through this panel.
        /// </summary>
        private ExpandablePanel PanelHeader;
        public ComboBoxEx ProgramFileCombo;
        public ComboBoxEx OperandTypeCombo;
        public ComboBoxEx ShowOperandCombo;
        /// <summary>
        /// Device properties keyed by the operand type text shown in OperandTypeCombo; the range
        /// methods index it with that same text, so a key missing here throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, IDeviceProperty> devProps;
        private LabelX ProgramFileLabel;
        /// <summary>
        /// Fire an event when the TCEHeader got a Error 
        /// </summary>
        public event ErrorHandlerDelegate HeaderError;
        /// <summary>
        ///  Fire an event when the ProgramFile combo value has been changed.
        /// </summary>
        public event EventHandler<EventArgs> ProgramFileChanged;
        /// <summary>
        ///  Fire an event when the OperandType combo value has been changed.
        /// </summary>
        public event EventHandler<EventArgs> OperandTypeChanged;
        /// <summary>
        ///  Fire an event when the ShowOperand combo value has been changed.
        /// </summary>
        public event EventHandler<EventArgs> ShowOperandChanged;
        /// <summary>
        /// Fire an event when the Refresh CRW button has been pressed
        /// </summary>
        public event EventHandler<EventArgs> RefreshCRWMessage;
        /// <summary>
        /// Fire an event when the Range combo value has been changed.
        /// </summary>
        public event EventHandler<EventArgs> RangeSelectionChanged;
        /// <summary>
        /// Fire an event when the Scope combo value has been changed.
        /// </summary>
        public event EventHandler<EventArgs> ScopeChanged;
        public TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// Holds one "Min - Max" entry per Section of the chosen device, in section order; the
        /// relabel methods rely on item i matching Sections[i].
        /// </summary>
        public ComboBoxEx cmbRange;
        /// <summary>
        /// Set true while cmbRange items are relabelled in place, so that
        /// cmbRange_SelectedIndexChanged does not report the relabel as a new range; that handler
        /// clears it after each event it sees.
        /// </summary>
        public bool ComboTextChanged;
        public TCEHeader()
        {
            InitializeComponent();
            // Program file, operand type, show operand and scope listen on
            // SelectionChangeCommitted, which fires only on user changes; cmbRange uses
            // SelectedIndexChanged, which also fires when code sets the index.
            ProgramFileCombo.SelectionChangeCommitted += new EventHandler(ProgramFileCombo_SelectionChangeCommitted);
            OperandTypeCombo.SelectionChangeCommitted += new EventHandler(OperandTypeCombo_SelectionChangeCommitted);
            ShowOperandCombo.SelectionChangeCommitted += new EventHandler(ShowOperandCombo_SelectionChangeCommitted);
            cmbRange.SelectedIndexChanged += new EventHandler(cmbRange_SelectedIndexChanged);
            // Leaving OperandTypeCombo re-runs the commit handler; its LastGeneratedDevice check
            // stops a repeat when the device has not changed.
            OperandTypeCombo.LostFocus += new EventHandler(OperandTypeCombo_SelectionChangeCommitted);
            this.ScopeCombo.SelectionChangeCommitted += new System.EventHandler(this.ScopeCombo_SelectionChangeCommitted);
        }
        /// <summary>
        /// Relays a user scope choice unchanged; FillScopeCombo sets the selection in code and so
        /// never raises ScopeChanged.
        /// </summary>
        public void ScopeCombo_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (this.ScopeChanged != null)
            {
                this.ScopeChanged(sender, e);
            }
        }

        /// <summary>
        /// Shows the scopes of an AB tag file in the scope combo, keeping the chosen scope when the
        /// file still has it, else choosing the first. A null file hides the scope row.
        /// </summary>
        public void FillScopeCombo(XmlDocument tagFile)
        {
            // Captured before Clear, which drops the selection, so the same scope can be selected
            // again if the new file still lists it.
            object selected = this.ScopeCombo.SelectedItem;
            this.ScopeCombo.Items.Clear();
            if (tagFile != null)
                foreach (XmlNode scope in tagFile.SelectNodes("/TagInfo/Scopes/Scope"))
                    this.ScopeCombo.Items.Add(scope.Attributes["id"].Value);
            // If the saved item is not among the new items, SelectedIndex stays -1 and the next
            // step picks the first; for example, saved "B" with new items "A","C" ends on "A".
            this.ScopeCombo.SelectedItem = selected;
            if (this.ScopeCombo.SelectedIndex < 0 && this.ScopeCombo.Items.Count > 0)
                this.ScopeCombo.SelectedIndex = 0;
            this.ScopeLabel.Visible = this.ScopeCombo.Visible = tagFile != null;
        }

        private void cmbRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Forwarded only when no relabel is in progress, so FileOperandRangeCombo's
            // SelectedIndex = 0 reaches subscribers but a relabel from the
            // Fill...OperandRangeCombo methods does not.
            if (RangeSelectionChanged != null && !ComboTextChanged)
            {
                RangeSelectionChanged(sender, e);
                // Resets the show-operand filter to its first entry after a range change;
                // ShowOperandCombo must already hold items, which Header_Load provides, since
                // index 0 on an empty combo throws.
                this.ShowOperandCombo.SelectedIndex = 0;
            }
            // Cleared whether or not the event was forwarded, so exactly one swallowed event
            // consumes the flag.
            ComboTextChanged = false;
        }

        [Browsable(false)]
        public Dictionary<string, IDeviceProperty> AssocDevProps
        {
            get { return devProps; }
            set
            {
                devProps = value;
                // Assigning a new dictionary immediately rebuilds the operand list and, through
                // the selection handler, the range list.
                FillOperandTypeCombo();
            }
        }

        List<string> programFiles;
        List<string> programFilesEditor;

        [Browsable(false)]
        public List<string> ProgramFiles
        {
            // Getter is private; only FillProgramFileCombo reads it back.
            private get { return programFiles; }
            set
            {
                // A null list throws NullReferenceException at Count below; an empty list clears
                // the program file, range and operand type combos instead of filling.
                programFiles = value;
                //if existing program files is passed to the header, add it to the ProgramFileCombo
                if (programFiles.Count != 0)
                {
                    FillProgramFileCombo();
                }
                else
                {
                    ProgramFileCombo.Items.Clear();
                    cmbRange.Items.Clear();
                    OperandTypeCombo.Items.Clear();
                }
            }
        }

        public List<string> ProgramFilesEditor
        {
            get { return programFilesEditor; }
            set
            {
                // Same contract as ProgramFiles, but feeds FillEditorProgramFileCombo and the
                // editor program file table.
                programFilesEditor = value;
                //if existing program files is passed to the header, add it to the ProgramFileCombo
                if (programFilesEditor.Count != 0)
                {
                    FillEditorProgramFileCombo();
                }
                else
                {
                    ProgramFileCombo.Items.Clear();
                    cmbRange.Items.Clear();
                    OperandTypeCombo.Items.Clear();
                }
            }
        }

        
        //fill OperandType combo box with associated device
        public void FillOperandTypeCombo()
        {
            //Fire Message for Exception HANDLE
            try
            {
                // Cleared first so a null dictionary leaves the combo empty rather than stale.
                OperandTypeCombo.Items.Clear();
                if (AssocDevProps == null)
                    return;

                //this is not called from editor:if common network error occurs, TCEManager.Instance.DocMgr will be NULL due to TCEManager::DocMgr is being set to null in ::RefreshNetwork()
                //Hence, remove internal and local device for this condition
                if (null == TCEManager.Instance.DocMgr.activeEditorDocument)
                {
                    // Non-editor path: lists every device except the two user-macro keys, and
                    // hides FunctionBlock and AnalogInput unless FBD mode is on.
                    foreach (KeyValuePair<string, IDeviceProperty> iedc in AssocDevProps)
                    {
                        //dont display analoginput for IL languages & in Normal macro mode
                        //don't display funtionblocks in IL languages & in Normal macro mode
                        if ((CrossRefManager.Instance.IsApplicationInFBDMode) ||
                            (!(iedc.Value.Name.Equals("FunctionBlock")) && !(iedc.Value.Name.Equals("AnalogInput"))))
                        {
                            // The two skipped keys are compared against localized descriptions, so
                            // they match only when the dictionary keys use the current language's
                            // text.
                            if (iedc.Key != ResourceManager.Instance.GetDescription("Tagcomment_UmacroArgument") &&
                                iedc.Key != ResourceManager.Instance.GetDescription("Tagcomment_UmacroLocalDevice"))
                            {
                                OperandTypeCombo.Items.Add(string.Format(@"{0}", iedc.Key));
                            }
                        }

                    }
                }
                else
                {
                    //popluate editor device depends on EditorFilter settings
                    FilterDeviceTypes();
                }

                //add one more condition invalid and unallocated falls into the below list
                if (null == TCEManager.Instance.DocMgr.activeEditorDocument)
                {
                    // The two pseudo entries go after the real devices; for example, devices X, Y
                    // and FunctionBlock outside FBD mode give X, Y, the invalid entry, then the
                    // unallocated entry.
                    OperandTypeCombo.Items.Add(
                    string.Format(@"{0}", ResourceManager.Instance.GetString("INVALID_OUT_OF_OPERAND_RANGE")));
                }
                
                //fill INTERNAL combo operand type with single item of unallocated if not IL languages
                if(!CrossRefManager.Instance.IsApplicationInFBDMode)
                {
                    OperandTypeCombo.Items.Add(
                        string.Format(@"{0}", ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME")));
                }

                // Selecting in code does not raise SelectionChangeCommitted, so the handler is
                // called directly to refresh the range list and notify subscribers.
                if (OperandTypeCombo.Items.Count > 0)
                {
                    OperandTypeCombo.SelectedIndex = 0;
                    this.OperandTypeCombo_SelectionChangeCommitted(OperandTypeCombo, new EventArgs());
                }
            }
            catch (Exception exception)
            {
                // Fire exception handler for this exception 
                if (this.HeaderError != null)
                {
                    // With no HeaderError subscriber the exception is dropped and the combo keeps
                    // whatever was added before the failure.
                    this.HeaderError(exception);
                }
            }
        }


        /// <summary>
        /// Filters device types & give filter for Editor device bases on EditorFilter Property settings.
        /// </summary>
        private void FilterDeviceTypes()
        {
            // BIT filters list bit devices then word devices; WORD filters list only word devices
            // and disable the bit input; any other value lists every device unfiltered.
            switch (TCEManager.Instance.EditorFilter)
            {
                case "BIT_R":
                    PopulateEditorDeviceTypeCombo(CONST.BIT, true, false);
                    PopulateEditorDeviceTypeCombo("Word", true, false);
                    break;
                case "BIT_RW":
                    PopulateEditorDeviceTypeCombo(CONST.BIT, false, false);
                    PopulateEditorDeviceTypeCombo("Word", false, false);
                    break;
                case "BIT_R_RW":
                    PopulateEditorDeviceTypeCombo(CONST.BIT, true, true);
                    PopulateEditorDeviceTypeCombo("Word", true, true);
                    break;
                case "WORD_R":
                    // Only the WORD cases touch ipBit.
                    ipBit.Enabled = false;
                    PopulateEditorDeviceTypeCombo("Word", true, false);
                    break;
                case "WORD_RW":
                    ipBit.Enabled = false;
                    PopulateEditorDeviceTypeCombo("Word", false, false);
                    break;
                case "WORD_R_RW":
                    ipBit.Enabled = false;
                    PopulateEditorDeviceTypeCombo("Word", true, true);
                    break;
                default:
                    foreach (KeyValuePair<string, IDeviceProperty> iedc in AssocDevProps)
                    {
                        OperandTypeCombo.Items.Add(string.Format(@"{0}", iedc.Key));
                    }
                    break;
            }
        }

        /// <summary>
        /// Method to populate device combo present in Header with only with the required filter devices with respect to Editor ocuurence wrt editor filter
        /// </summary>
        /// <param name="WordBit">to give filter between word and bit operands</param>
        /// <param name="IsReadOnly">to give filter between only Read and Write respectively</param>
        private void PopulateEditorDeviceTypeCombo(string WordBit, bool IsReadOnly, bool ReadAndReadRight)
        {
            // Keeps devices whose WordBit equals the argument; with ReadAndReadRight true the
            // read-only flag is ignored, otherwise IsReadOnly must equal the argument. For
            // example, BIT_RW calls (BIT, false, false) and adds only writable bit devices.
            foreach (KeyValuePair<string, IDeviceProperty> iedc in AssocDevProps)
            {
                if ((WordBit == (iedc.Value as IDeviceProperty).WordBit))
                {
                    if (ReadAndReadRight || (IsReadOnly == (iedc.Value as IDeviceProperty).IsReadOnly))
                        OperandTypeCombo.Items.Add(string.Format(@"{0}", iedc.Key));            
                }
            }
        }

        //fill ShowOperand combo box items
        private void FillShowOperandCombo()
        {
            //Fire Message for Exception HANDLE
            try
            {
                // The three entries sit at fixed indices 0, 1 and 2, and refilling resets the
                // choice to index 0 without raising ShowOperandChanged.
                ShowOperandCombo.Items.Clear();
                ShowOperandCombo.Items.Add(ResourceManager.Instance.GetString("ALL_0"));
                ShowOperandCombo.Items.Add(ResourceManager.Instance.GetString("USED_ONLY_0"));
                ShowOperandCombo.Items.Add(ResourceManager.Instance.GetString("UNUSED_ONLY_0"));
                ShowOperandCombo.SelectedIndex = 0;
            }
            catch (Exception exception)
            {
                //Fire exception handler for this exception 
                if (this.HeaderError != null)
                {
                    this.HeaderError(exception);
                }
            }
        }

        //fill ProgramFile combo box with existing program files
        private void FillProgramFileCombo()
        {
            if (ProgramFiles == null)
                return;

            ProgramFileCombo.Items.Clear();
            // Files are added in list order, including files absent from PrgFiles; the loop stops
            // right after the first file whose host PLC name matches the no-external-devices text
            // ignoring case and whose driver is NV2FT1A.
            foreach (var prgfilename in programFiles)
            {
                ProgramFileCombo.Items.Add(prgfilename);

                //Fix for Nv2f_A: If the internal device is present in the program file, 
                //only that device should be shown. Hence trimming unnecessary items from the list
                ProgramFile prgFile;
                if (TCEManager.Instance.PrgFiles.programFiles.TryGetValue(prgfilename, out prgFile))
                {
                    if (prgFile.HostPLCName.ToUpperInvariant() == ResourceManager.Instance.GetString("No_EXTERNAL_DEVICES").ToUpperInvariant() &&
                        prgFile.DriverName == "NV2FT1A")
                    {
                        // The matching file has already been added, so it stays in the list and
                        // only later files are dropped; for example, A, B, C with B matching gives
                        // A, B.
                        break;
                    }
                }
            }
            if (ProgramFileCombo.Items.Count > 0)
            {
                
                ProgramFileCombo.SelectedIndex = 0;
                // Called directly because setting SelectedIndex in code does not raise
                // SelectionChangeCommitted.
                this.ProgramFileCombo_SelectionChangeCommitted(ProgramFileCombo, new EventArgs());
            }            
        }

        

        //fill ProgramFile combo box with existing program files
        private void FillEditorProgramFileCombo()
        {
            if (ProgramFilesEditor == null)
                return;

            ProgramFileCombo.Items.Clear();
            // Mirrors FillProgramFileCombo, but reads ProgramFilesEditor and looks files up in
            // PrgFilesEditor.
            foreach (var prgfilename in programFilesEditor)
            {
                ProgramFileCombo.Items.Add(prgfilename);

                //Fix for Nv2f_A: If the internal device is present in the program file, 
                //only that device should be shown. Hence trimming unnecessary items from the list
                ProgramFile prgFile;
                if (TCEManager.Instance.PrgFilesEditor.programFiles.TryGetValue(prgfilename, out prgFile))
                {
                    if (prgFile.HostPLCName.ToUpperInvariant() == ResourceManager.Instance.GetString("No_EXTERNAL_DEVICES").ToUpperInvariant() &&
                        prgFile.DriverName == "NV2FT1A")
                    {
                        break;
                    }
                }
            }
            if (ProgramFileCombo.Items.Count > 0)
            {
                ProgramFileCombo.SelectedIndex = 0;
                this.ProgramFileCombo_SelectionChangeCommitted(ProgramFileCombo, new EventArgs());
            }
        }

        //invoked when ShowOperandCombo selection changes
        private void ShowOperandCombo_SelectionChangeCommitted(object sender, EventArgs e)
        {
            //event when ShowOperandCombo value has changed
            if (ShowOperandChanged != null)
            {
                ShowOperandChanged(sender, e);
            }
        }


        //invoked when OperandType combo selection changes
        public void OperandTypeCombo_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // With no OperandTypeChanged subscriber nothing runs, so cmbRange is not rebuilt
            // either.
            if (this.OperandTypeChanged != null)
            {
                //Avoid flooding for subsequent selection
                if (TCEManager.Instance.DocMgr.ActiveDocument.LastGeneratedDevice == OperandTypeCombo.Text)
                    return;

                //event when OperandTypeCombo value has changed
                OperandTypeChanged(sender, e);
                // Subscribers run before this, so they still see the previous range list; the
                // rebuild appends, hence the clear.
                cmbRange.Items.Clear();
                // SelectedIndex can be -1 when the handler runs from LostFocus with nothing
                // chosen.
                if (OperandTypeCombo.SelectedIndex >= 0)
                    FileOperandRangeCombo(OperandTypeCombo.Items[OperandTypeCombo.SelectedIndex].ToString());
            }
        }
        

        //invoked when ProgramFileCombo selection changes
        public void ProgramFileCombo_SelectionChangeCommitted(object sender, EventArgs e)
        {
            //event when ProgramFileCombo value has changed
            if (ProgramFileChanged != null)
            {
                // Also reached directly from the two program file fill methods after they select
                // index 0.
                ProgramFileChanged(sender, e);
            }
        }

        //load header default properties
        private void Header_Load(object sender, EventArgs e)
        {
            // Load is where ShowOperandCombo first receives its entries; the RefreshUI
            // subscription refills them after a language change.
            ResourceManager.Instance.RefreshUI += new RefreshUIDelegate(Instance_RefreshUI);
            FillShowOperandCombo();        
        }

        //load header default properties
        private void Instance_RefreshUI()
        {
            // Strings are updated before refilling so the show-operand entries are read in the new
            // language.
            ResourceManager.Instance.UpdateStrings(this);            
            FillShowOperandCombo();        
        }

        //load header default properties
        public void TCEHdrEditor_Load(object sender, EventArgs e)
        {
            ResourceManager.Instance.UpdateStrings(this);        
            // Set after UpdateStrings so this caption is the one left showing. The editor header
            // shows the program file row and the address row, which start hidden.
            ProgramFileLabel.Text = ResourceManager.Instance.GetString("TARGET_0");
            ProgramFileLabel.Visible = ProgramFileCombo.Visible = true;
            lblAddress.Visible = bitPanel.Visible = true;
        }

        //invoke the refresh button click event and sent it to the TCEMain
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // Expects sender to be a ButtonX; any other sender throws InvalidCastException at the
            // cast.
            RefreshCRWMessage((ButtonX)sender, e);
        }

        //change ProgramFileLabel Text
        public void ChangeProgramFileLabelCaption(string caption)
        {
            // Shows the program file row and hides the range row and its label, whatever the
            // current device's range setting.
            this.ProgramFileLabel.Text = caption;
            this.ProgramFileLabel.Visible = true;
            this.ProgramFileCombo.Visible = true;
            this.cmbRange.Visible = false;
            this.lblShowRanges.Visible = false;
        }

        public void EnableControls(bool state)
        {
            // this.Controls holds only PanelHeader, so disabling it grays every inner control.
            foreach (Control ctrl in this.Controls)
            {
                ctrl.Enabled = state;
            }
            // ProgramFileCombo and ShowOperandCombo start with Enabled false in the designer;
            // re-enabling the panel alone would leave them disabled, so their own Enabled is set
            // here.
            this.ProgramFileCombo.Enabled = state;
            this.OperandTypeCombo.Enabled = state;
            this.ShowOperandCombo.Enabled = state;
        }

        public bool IsProgramFileEnabled
        {
            get
            {
                // Reports whether any program file is listed, not the combo's Enabled state.
                return (ProgramFileCombo.Items.Count > 0);
            }
        }

        /// <summary>
        /// Fill the combo box for the Address/Bit Tab in Import/Export
        /// </summary>
        public void FillAllenBradleyOperandRangeCombo(string key)
        {
            try
            {
                // Invalid and unallocated entries have no device properties, so they skip the
                // relabel but still get the repaint.
                if (ResourceManager.Instance.GetString("INVALID_OUT_OF_OPERAND_RANGE") != key && ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME") != key)
                {
                    ComboTextChanged = true;
                    // Relabels existing items in place instead of rebuilding, keeping the selected
                    // index; the flag covers any SelectedIndexChanged this raises.
                    IDeviceProperty devProp = devProps[key];
                    for (int i = 0; i < cmbRange.Items.Count; i++)
                    {
                        // Each bound is cast to uint, formatted as a device address, then
                        // converted to the PLC's notation before the "Min - Max" text is built.
                        string strRangeMin = TCEManager.Instance.TCEMain.WindoINV2ToPLCFrom(TCEManager.Instance.FormatDeviceAddress((uint)devProp.Sections[i].Min, (DeviceProperty)devProp), (DeviceProperty)devProp);
                        string strRangeMax = TCEManager.Instance.TCEMain.WindoINV2ToPLCFrom(TCEManager.Instance.FormatDeviceAddress((uint)devProp.Sections[i].Max, (DeviceProperty)devProp), (DeviceProperty)devProp);
                        cmbRange.Items[i] = strRangeMin + " - " + strRangeMax;
                    }
                    // Where relabelling raised no SelectedIndexChanged (Mono), nothing is left
                    // to swallow.
                    ComboTextChanged = false;
                }
                // Repaints the owner-drawn combo so the new labels show.
                cmbRange.Refresh();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Same in-place relabel as FillAllenBradleyOperandRangeCombo, but with plain decimal
        /// bounds; a section of 0 to 99 reads "0 - 99". An exception mid-loop is swallowed and
        /// leaves ComboTextChanged true, so the next range change is not forwarded.
        /// </summary>
        public void FillTalviniaPLCOperandRangeCombo(string key)
        {
            try
            {
                if (ResourceManager.Instance.GetString("INVALID_OUT_OF_OPERAND_RANGE") != key && ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME") != key)
                {
                    ComboTextChanged = true;
                    IDeviceProperty devProp = devProps[key];
                    for (int i = 0; i < cmbRange.Items.Count; i++)
                    {
                        cmbRange.Items[i] = devProp.Sections[i].Min.ToString() + " - " + devProp.Sections[i].Max.ToString();
                    }
                    ComboTextChanged = false;
                }                
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Fill the combo box for the Address/Bit Tab in Import/Export
        /// </summary>
        public void FileOperandRangeCombo(string key)
        {
            //hide the cmbRange combo for Editor UI only            
            this.cmbRange.Visible = false;
            // The range row starts hidden and is shown only when the device asks for it, so
            // invalid and unallocated entries leave it hidden and cmbRange empty.
            this.lblShowRanges.Visible = false;
            // Appends without clearing; callers clear cmbRange first, as
            // OperandTypeCombo_SelectionChangeCommitted does.
            if (ResourceManager.Instance.GetString("INVALID_OUT_OF_OPERAND_RANGE") != key && ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME") != key)
            {
              
                // A key not in devProps throws KeyNotFoundException, and this method has no catch.
                IDeviceProperty devProp = devProps[key];
                if (devProp != null)
                {
                    foreach (Section section in devProp.Sections)
                    {
                        cmbRange.Items.Add(section.Min.ToString() + " - " + section.Max.ToString());
                    }
                    // Requires at least one section, since index 0 on an empty combo throws;
                    // selecting it raises SelectedIndexChanged, which forwards
                    // RangeSelectionChanged.
                    cmbRange.SelectedIndex = 0;
                    this.cmbRange.Visible = devProp.IsActiveRangeCombo;
                    this.lblShowRanges.Visible = devProp.IsActiveRangeCombo;
                }
            }
        }
                
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.PanelHeader = new DevComponents.DotNetBar.ExpandablePanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.bitPanel = new System.Windows.Forms.Panel();
            this.lblBit = new DevComponents.DotNetBar.LabelX();
            this.ipBit = new DevComponents.Editors.IntegerInput();
            this.ipAddress = new DevComponents.Editors.IntegerInput();
            this.ScopeLabel = new DevComponents.DotNetBar.LabelX();
            this.ProgramFileCombo = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.OperandTypeCombo = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.ProgramFileLabel = new DevComponents.DotNetBar.LabelX();
            this.OperandTypeLabel = new DevComponents.DotNetBar.LabelX();
            this.cmbRange = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.ScopeCombo = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.lblShowRanges = new DevComponents.DotNetBar.LabelX();
            this.ShowOperandLabel = new DevComponents.DotNetBar.LabelX();
            this.ShowOperandCombo = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.lblAddress = new DevComponents.DotNetBar.LabelX();
            this.PanelHeader.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.bitPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ipBit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ipAddress)).BeginInit();
            this.SuspendLayout();
            // 
            // PanelHeader
            // 
            this.PanelHeader.CanvasColor = System.Drawing.SystemColors.Control;
            this.PanelHeader.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.PanelHeader.Controls.Add(this.tableLayoutPanel1);
            this.PanelHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PanelHeader.ExpandButtonVisible = false;
            this.PanelHeader.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.PanelHeader.Location = new System.Drawing.Point(0, 0);
            this.PanelHeader.Name = "PanelHeader";
            this.PanelHeader.Size = new System.Drawing.Size(359, 168);
            this.PanelHeader.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.PanelHeader.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.PanelHeader.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.PanelHeader.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.PanelHeader.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.PanelHeader.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.PanelHeader.Style.GradientAngle = 90;
            this.PanelHeader.TabIndex = 0;
            this.PanelHeader.Tag = "";
            this.PanelHeader.TitleHeight = 0;
            this.PanelHeader.TitleStyle.Alignment = System.Drawing.StringAlignment.Center;
            this.PanelHeader.TitleStyle.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.PanelHeader.TitleStyle.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.PanelHeader.TitleStyle.Border = DevComponents.DotNetBar.eBorderType.RaisedInner;
            this.PanelHeader.TitleStyle.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.PanelHeader.TitleStyle.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.PanelHeader.TitleStyle.GradientAngle = 90;
            this.PanelHeader.TitleText = "<font color=\"#57769D\"><b>Header Information</b></font>";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.bitPanel, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.ScopeLabel, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.ProgramFileCombo, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.OperandTypeCombo, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.ProgramFileLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.OperandTypeLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.cmbRange, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.ScopeCombo, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblShowRanges, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.ShowOperandLabel, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.ShowOperandCombo, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.lblAddress, 0, 4);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 6;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(353, 161);
            this.tableLayoutPanel1.TabIndex = 4;
            // 
            // bitPanel
            // 
            this.bitPanel.AutoSize = true;
            this.bitPanel.Controls.Add(this.lblBit);
            this.bitPanel.Controls.Add(this.ipBit);
            this.bitPanel.Controls.Add(this.ipAddress);
            this.bitPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bitPanel.Location = new System.Drawing.Point(100, 108);
            this.bitPanel.Margin = new System.Windows.Forms.Padding(0);
            this.bitPanel.Name = "bitPanel";
            this.bitPanel.Size = new System.Drawing.Size(253, 27);
            this.bitPanel.TabIndex = 5;
            this.bitPanel.Visible = false;
            // 
            // lblBit
            // 
            this.lblBit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblBit.AutoSize = true;
            this.lblBit.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblBit.Location = new System.Drawing.Point(175, 3);
            this.lblBit.Name = "lblBit";
            this.lblBit.Size = new System.Drawing.Size(32, 16);
            this.lblBit.TabIndex = 8;
            this.lblBit.Tag = "TXT=BIT_0";
            this.lblBit.Text = "BIT_0";

            // 
            // ipBit
            // 
            this.ipBit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ipBit.BackgroundStyle.Class = "DateTimeInputBackground";
            this.ipBit.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ipBit.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.ipBit.FocusHighlightEnabled = true;
            this.ipBit.Location = new System.Drawing.Point(210, 3);
            this.ipBit.MaxValue = 15;
            this.ipBit.MinValue = 0;
            this.ipBit.Name = "ipBit";
            this.ipBit.ShowUpDown = true;
            this.ipBit.Size = new System.Drawing.Size(40, 21);
            this.ipBit.TabIndex = 9;

            // 
            // ipAddress
            // 
            this.ipAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ipAddress.BackgroundStyle.Class = "DateTimeInputBackground";
            this.ipAddress.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ipAddress.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.ipAddress.FocusHighlightEnabled = true;
            this.ipAddress.Location = new System.Drawing.Point(3, 3);
            this.ipAddress.Name = "ipAddress";
            this.ipAddress.ShowUpDown = true;
            this.ipAddress.Size = new System.Drawing.Size(161, 21);
            this.ipAddress.TabIndex = 3;
            // 
            // ScopeLabel
            // 
            this.ScopeLabel.AutoSize = true;
            this.ScopeLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ScopeLabel.Location = new System.Drawing.Point(3, 57);
            this.ScopeLabel.Name = "ScopeLabel";
            this.ScopeLabel.Size = new System.Drawing.Size(47, 16);
            this.ScopeLabel.TabIndex = 5;
            this.ScopeLabel.Tag = "TXT=SCOPE_0";
            this.ScopeLabel.Text = "SCOPE_0";
            this.ScopeLabel.Visible = false;
            // 
            // ProgramFileCombo
            // 
            this.ProgramFileCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ProgramFileCombo.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.ProgramFileCombo.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.ProgramFileCombo.DisplayMember = "Text";
            this.ProgramFileCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.ProgramFileCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ProgramFileCombo.Enabled = false;
            this.ProgramFileCombo.FormattingEnabled = true;
            this.ProgramFileCombo.ItemHeight = 15;
            this.ProgramFileCombo.Location = new System.Drawing.Point(103, 3);
            this.ProgramFileCombo.Name = "ProgramFileCombo";
            this.ProgramFileCombo.Size = new System.Drawing.Size(247, 21);
            this.ProgramFileCombo.TabIndex = 0;
            this.ProgramFileCombo.Visible = false;
            // 
            // OperandTypeCombo
            // 
            this.OperandTypeCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.OperandTypeCombo.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.OperandTypeCombo.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.OperandTypeCombo.DisplayMember = "Text";
            this.OperandTypeCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.OperandTypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.OperandTypeCombo.FormattingEnabled = true;
            this.OperandTypeCombo.ItemHeight = 15;
            this.OperandTypeCombo.Location = new System.Drawing.Point(103, 30);
            this.OperandTypeCombo.Name = "OperandTypeCombo";
            this.OperandTypeCombo.Size = new System.Drawing.Size(247, 21);
            this.OperandTypeCombo.TabIndex = 1;
            // 
            // ProgramFileLabel
            // 
            this.ProgramFileLabel.AutoSize = true;
            this.ProgramFileLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ProgramFileLabel.Location = new System.Drawing.Point(3, 3);
            this.ProgramFileLabel.Name = "ProgramFileLabel";
            this.ProgramFileLabel.Size = new System.Drawing.Size(64, 16);
            this.ProgramFileLabel.TabIndex = 3;
            this.ProgramFileLabel.Tag = "TXT=PROGRAM_FILE_0";
            this.ProgramFileLabel.Text = "Program File";
            this.ProgramFileLabel.Visible = false;
            // 
            // OperandTypeLabel
            // 
            this.OperandTypeLabel.AutoSize = true;
            this.OperandTypeLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.OperandTypeLabel.Location = new System.Drawing.Point(3, 30);
            this.OperandTypeLabel.Name = "OperandTypeLabel";
            this.OperandTypeLabel.Size = new System.Drawing.Size(71, 16);
            this.OperandTypeLabel.TabIndex = 3;
            this.OperandTypeLabel.Tag = "TXT=OPERAND_TYPE_0";
            this.OperandTypeLabel.Text = "Operand Type";
            // 
            // cmbRange
            // 
            this.cmbRange.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbRange.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cmbRange.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbRange.DisplayMember = "Text";
            this.cmbRange.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbRange.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRange.FormattingEnabled = true;
            this.cmbRange.ItemHeight = 15;
            this.cmbRange.Location = new System.Drawing.Point(103, 84);
            this.cmbRange.Name = "cmbRange";
            this.cmbRange.Size = new System.Drawing.Size(247, 21);
            this.cmbRange.TabIndex = 4;
            // 
            // ScopeCombo
            // 
            this.ScopeCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ScopeCombo.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.ScopeCombo.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.ScopeCombo.DisplayMember = "Text";
            this.ScopeCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.ScopeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ScopeCombo.FormattingEnabled = true;
            this.ScopeCombo.ItemHeight = 15;
            this.ScopeCombo.Location = new System.Drawing.Point(103, 57);
            this.ScopeCombo.Name = "ScopeCombo";
            this.ScopeCombo.Size = new System.Drawing.Size(247, 21);
            this.ScopeCombo.TabIndex = 6;
            this.ScopeCombo.Visible = false;
            // 
            // lblShowRanges
            // 
            this.lblShowRanges.AutoSize = true;
            this.lblShowRanges.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblShowRanges.Location = new System.Drawing.Point(3, 84);
            this.lblShowRanges.Name = "lblShowRanges";
            this.lblShowRanges.Size = new System.Drawing.Size(68, 16);
            this.lblShowRanges.TabIndex = 5;
            this.lblShowRanges.Tag = "TXT=SHOW_RANGES_0";
            this.lblShowRanges.Text = "Show Ranges";
            this.lblShowRanges.Visible = false;
            // 
            // ShowOperandLabel
            // 
            this.ShowOperandLabel.AutoSize = true;
            this.ShowOperandLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ShowOperandLabel.Location = new System.Drawing.Point(3, 138);
            this.ShowOperandLabel.Name = "ShowOperandLabel";
            this.ShowOperandLabel.Size = new System.Drawing.Size(74, 16);
            this.ShowOperandLabel.TabIndex = 3;
            this.ShowOperandLabel.Tag = "TXT=SHOW_OPERAND_0";
            this.ShowOperandLabel.Text = "Show Operand";
            // 
            // ShowOperandCombo
            // 
            this.ShowOperandCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ShowOperandCombo.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.ShowOperandCombo.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.ShowOperandCombo.DisplayMember = "Text";
            this.ShowOperandCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.ShowOperandCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ShowOperandCombo.Enabled = false;
            this.ShowOperandCombo.FormattingEnabled = true;
            this.ShowOperandCombo.ItemHeight = 15;
            this.ShowOperandCombo.Location = new System.Drawing.Point(103, 138);
            this.ShowOperandCombo.Name = "ShowOperandCombo";
            this.ShowOperandCombo.Size = new System.Drawing.Size(247, 21);
            this.ShowOperandCombo.TabIndex = 2;
            // 
            // lblAddress
            // 
            this.lblAddress.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblAddress.Location = new System.Drawing.Point(3, 111);
            this.lblAddress.Name = "lblAddress";
            this.lblAddress.Size = new System.Drawing.Size(75, 19);
            this.lblAddress.TabIndex = 7;
            this.lblAddress.Tag = "TXT=ADDRESS_0";
            this.lblAddress.Text = "ADDRESS_0";
            this.lblAddress.Visible = false;
            // 
            // TCEHeader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.PanelHeader);
            this.MinimumSize = new System.Drawing.Size(200, 87);
            this.Name = "TCEHeader";
            this.Size = new System.Drawing.Size(359, 168);
            this.Load += new System.EventHandler(this.Header_Load);
            this.PanelHeader.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.bitPanel.ResumeLayout(false);
            this.bitPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ipBit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ipAddress)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        public LabelX lblAddress;
        public LabelX lblBit;
        /// <summary>
        /// Accepts 0 to 15 as set in the designer; the WORD editor filters disable it.
        /// </summary>
        public DevComponents.Editors.IntegerInput ipBit;
        public DevComponents.Editors.IntegerInput ipAddress;
        /// <summary>
        /// Starts hidden together with lblAddress; TCEHdrEditor_Load shows both for the editor
        /// header.
        /// </summary>
        public System.Windows.Forms.Panel bitPanel;
        /// <summary>
        /// Its visibility always follows cmbRange's, whether set by FileOperandRangeCombo or
        /// ChangeProgramFileLabelCaption.
        /// </summary>
        public DevComponents.DotNetBar.LabelX lblShowRanges;
        public LabelX ShowOperandLabel;
        /// <summary>
        /// Filled and shown by FillScopeCombo, and hidden there when no tag file is given.
        /// </summary>
        public DevComponents.DotNetBar.Controls.ComboBoxEx ScopeCombo;
        public DevComponents.DotNetBar.LabelX ScopeLabel;
        public DevComponents.DotNetBar.LabelX OperandTypeLabel;
    }
}
