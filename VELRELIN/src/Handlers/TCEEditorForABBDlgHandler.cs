/*
 * Drives the address-editing dialog for ABB TotalFlow devices in both directions: it fills the
 * dialog's controls from the current device address, and it turns the controls back into an
 * address string. The two-argument constructor runs a fixed sequence: reset the controls, fill the
 * application-name list, load the data types, parse the existing address, and only then attach the
 * handlers. isTriggerEvent stays false throughout that sequence, so programmatic changes run no
 * handler logic. The application number box and the application name combo are kept in step
 * through ConfigureApplication, a number-to-name map held by TCEManager. Each handler clears
 * isTriggerEvent or detaches the other handler while it writes to the paired control, so the two
 * controls do not feed changes back and forth. GetABBString builds the
 * "app.array.register[/bit]:type" text, and GetABBDataType is registered on
 * CommonHelper.GetAbbDataType so other code can ask for the data type of an address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TALVINIA.TCE.ExceptionManager.ErrorLogHandler;
using Common.Utility;

namespace VELRELIN.Handlers
{
    public class TCEEditorForABBDlgHandler
    {
        #region [Variables]
        /// <summary>
        /// Static, so every instance shares it: an instance made with the single-argument
        /// constructor works on whatever dialog the last two-argument construction stored, or on
        /// null if there was none.
        /// </summary>
        static VELRELIN.Controls.TCEEditorForABBDialog abbTCEDlg;
        /// <summary>
        /// Written back into a number box that is left empty, and used as the starting value when
        /// the controls are reset.
        /// </summary>
        private const int defaultValue = 0;
        private const int maxAppNumber = 255;
        private const int maxRegister = 65535;
        /// <summary>
        /// Gate read by AppName_CheckedChanged, IntApp_ValueChanged and NameCombobox_IndexChanged;
        /// TypeCombox_SelectedChanged and BitChk_CheckChanged do not check it.
        /// </summary>
        private bool isTriggerEvent = false;
        /// <summary>
        /// Placeholder item kept at index 0 of the name combo while the number box is in use; it is
        /// removed or reinserted as the name check box toggles, and located by comparing the first
        /// item with Equals.
        /// </summary>
        private string unnamed = string.Empty;
        /// <summary>
        /// The value Items.IndexOf returns for an absent item; GetNameSelectedIndex turns it into
        /// 0.
        /// </summary>
        private int noneIndex = -1;
        /// <summary>
        /// Filter text compared case-sensitively: "ALL" lets the user toggle the bit, the BIT_*
        /// values force the bit on, and the WORD_* values force it off.
        /// </summary>
        private string deviceFilter = string.Empty;
        #endregion
        #region [Constructor]
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="doc"></param>
        public TCEEditorForABBDlgHandler(Data.Core.Document doc)
        {
            // This form touches no dialog; it only publishes the document's ABB information to
            // TCEManager and registers GetABBDataType as the data-type lookup.
            if (TCEManager.Instance != null)
            {
                TCEManager.Instance.ABBInformation = doc.ABBInfo;

                Common.Utility.CommonHelper.GetAbbDataType += GetABBDataType;
            }
        }
        /// <summary>
        /// Order matters: the name list must be filled before SetItems looks names up in it, and
        /// handlers are attached only after SetItems, so the values it writes fire nothing.
        /// </summary>
        public TCEEditorForABBDlgHandler(Data.Core.Document doc, VELRELIN.Controls.TCEEditorForABBDialog abbdlg)
        {
            abbTCEDlg = abbdlg;
            isTriggerEvent = false;
            // Read before InitAllSettings, because SetBitGroupEnable switches on this filter.
            deviceFilter = TCEManager.Instance.EditorFilter;
            InitAllSettings();
            PopulateAppName();
            ReleaseEvnets();
            GetDataType(doc.DeviceProperties);
            SetItems();
            SubscribeEvents();
            isTriggerEvent = true;

            // Registers the lookup only when none is set, so a delegate added earlier keeps its
            // place and this one is not added a second time.
            if (CommonHelper.GetAbbDataType == null)
            {
                Common.Utility.CommonHelper.GetAbbDataType += GetABBDataType;
            }
        }

        /// <summary>
        /// Puts the controls into fresh-entry state: number mode with the name combo disabled, all
        /// values 0, and bit controls set by the filter. It also empties the name list so
        /// PopulateAppName starts from nothing.
        /// </summary>
        private void InitAllSettings()
        {
            abbTCEDlg.appNameChk.Checked = false;
            abbTCEDlg.intApp.Value = defaultValue;
            abbTCEDlg.intApp.Enabled = true;
            abbTCEDlg.intArray.Value = defaultValue;
            abbTCEDlg.intRegister.Value = defaultValue;
            abbTCEDlg.comboBoxAppName.Enabled = false;
            this.SetBitGroupEnable();
            abbTCEDlg.intBit.Value = 0;
            abbTCEDlg.comboBoxAppName.Items.Clear();
        }

        /// <summary>
        /// GetDataType
        /// </summary>
        /// <param name="deviceProperty"></param>
        private void GetDataType(System.Collections.Generic.Dictionary<string, VELRELIN.ICore.Interfaces.IDeviceProperty> deviceProperty)
        {
            // Types are loaded only into an empty list, so a dialog that already holds types keeps
            // them; each property name is passed through ConverDataTypeName and the first entry is
            // selected.
            if (abbTCEDlg.comboBoxType.Items.Count == 0)
            {
                foreach (VELRELIN.ICore.Interfaces.IDeviceProperty dataType in deviceProperty.Values)
                {
                    abbTCEDlg.comboBoxType.Items.Add(Core.ABBTotalFlowHelper.ConverDataTypeName(dataType.Name));
                }
                abbTCEDlg.comboBoxType.SelectedIndex = 0;
            }
            // Double and String are taken out under bit filters or when special devices are
            // hidden. Removing an item that is not in a WinForms combo list does nothing, so
            // repeating this is harmless.
            if (Core.ABBTotalFlowHelper.IsBitDevice(deviceFilter) || TCEManager.Instance.IsHideSpecialDevcie)//SR20150804-02
            {
                abbTCEDlg.comboBoxType.Items.Remove("Double");
                abbTCEDlg.comboBoxType.Items.Remove("String");
            }
        }

        /// <summary>
        /// Loads the parts of the current address into the controls. An empty address, an address
        /// that is not ABB TotalFlow, or a String or Double address under a bit filter falls back
        /// to SetDefaultValue instead.
        /// </summary>
        private void SetItems()
        {
            try
            {
                if (!string.IsNullOrEmpty(Core.TCEEditorForDeviceAddress.DeviceAddress))
                {
                    // If the program file text has a part after a colon, that part prefixes the
                    // address for the recognition test only. For example, program file "A:B" with
                    // address "1.2.3:Double" is tested as "B:1.2.3:Double", while SplitDevcie
                    // still gets the bare address.
                    string[] prog = Core.TCEEditorForDeviceAddress.ProgramFile.Split(":".ToCharArray());
                    int portNum = 0;
                    string deviceAdd = Core.TCEEditorForDeviceAddress.DeviceAddress;

                    if (prog.Length > 1)
                    {
                        deviceAdd = prog[1] + ":" + Core.TCEEditorForDeviceAddress.DeviceAddress;
                    }

                    if (Core.ABBTotalFlowHelper.IsABBTotalFlowDevice(deviceAdd))
                    {
                        Core.ABBFormatValues abbFormaValue = Core.ABBTotalFlowHelper.SplitDevcie(Core.TCEEditorForDeviceAddress.DeviceAddress);
                        // Those two types were removed from the type list under bit filters, so
                        // such an address cannot be shown. This test ignores case, while the
                        // String/Double test further down is exact.
                        if ((Core.ABBTotalFlowHelper.IsBitDevice(deviceFilter)) && ((abbFormaValue.DataType.ToUpperInvariant() == "STRING") || (abbFormaValue.DataType.ToUpperInvariant() == "DOUBLE")))
                        {
                            SetDefaultValue();
                        }
                        else
                        {
                            #region [Check APPName]
                            // An app part that matches a configured name switches to name mode.
                            // SetAPPNameShowCondition runs before IndexOf, so the empty
                            // placeholder is already gone and the index matches the list as
                            // displayed; the number then follows from the name.
                            if ((TCEManager.Instance.ABBInformation != null) && (TCEManager.Instance.ABBInformation.ConfigureApplication.Values.Contains(abbFormaValue.App)))
                            {
                                abbTCEDlg.appNameChk.Checked = true;
                                this.SetAPPNameShowCondition(false);
                                int selectedIndex = abbTCEDlg.comboBoxAppName.Items.IndexOf(abbFormaValue.App);
                                abbTCEDlg.comboBoxAppName.SelectedIndex = selectedIndex;
                                int appNo = this.GetAppNoByName();
                                abbTCEDlg.intApp.Value = appNo;
                            }
                            else
                            {
                                // Otherwise the app part is read as a number, and text that does
                                // not parse gives 0. If that number has a configured name, name
                                // mode is used after all. For example, "3" with {3:"Meter"} sets
                                // the box to 3, selects "Meter" and checks the name box.
                                this.SetAPPNameShowCondition(true);
                                int.TryParse(abbFormaValue.App, out portNum);
                                abbTCEDlg.intApp.Value = portNum;
                                if ((TCEManager.Instance.ABBInformation != null) && TCEManager.Instance.ABBInformation.ConfigureApplication.ContainsKey(abbTCEDlg.intApp.Value))
                                {
                                    string appName = TCEManager.Instance.ABBInformation.ConfigureApplication[abbTCEDlg.intApp.Value];
                                    int selectedIndex = abbTCEDlg.comboBoxAppName.Items.IndexOf(appName);
                                    // A name that is not found, giving -1, falls back to the first
                                    // item.
                                    abbTCEDlg.comboBoxAppName.SelectedIndex = (selectedIndex > 0) ? selectedIndex : 0;
                                    abbTCEDlg.appNameChk.Checked = true;
                                    this.SetAPPNameShowCondition(false);
                                }
                            }
                            #endregion

                            // Array and register text that does not parse gives 0.
                            portNum = 0;
                            int.TryParse(abbFormaValue.Array, out portNum);
                            abbTCEDlg.intArray.Value = portNum;

                            portNum = 0;
                            int.TryParse(abbFormaValue.Register, out portNum);
                            abbTCEDlg.intRegister.Value = portNum;

                            #region [Check Datatype]
                            // Contains matches the exact text; SelectIndex then maps the type to
                            // its list position, and a type missing from the list selects the
                            // first entry.
                            if (abbTCEDlg.comboBoxType.Items.Contains(abbFormaValue.DataType))
                            {
                                abbTCEDlg.comboBoxType.SelectedIndex = Core.ABBTotalFlowHelper.SelectIndex(abbFormaValue.DataType);
                            }
                            else
                            {
                                abbTCEDlg.comboBoxType.SelectedIndex = 0;
                            }
                            #endregion

                            #region [Bit]
                            // Under "ALL" the address decides whether the bit box stays on, and
                            // String or Double switch the bit controls off and zero them. Under a
                            // bit filter only the bit value is loaded. Word filters keep the state
                            // SetBitGroupEnable set.
                            if (deviceFilter == "ALL")
                            {
                                if (abbFormaValue.IsBit)
                                {
                                    portNum = 0;
                                    int.TryParse(abbFormaValue.Bit, out portNum);
                                    abbTCEDlg.intBit.Value = portNum;
                                }
                                else
                                {
                                    abbTCEDlg.bitChkBox.Checked = false;
                                    abbTCEDlg.intBit.Enabled = false;
                                }

                                #region [String && Double don't have bit group]
                                if (abbFormaValue.DataType == "String" || abbFormaValue.DataType == "Double")
                                {
                                    abbTCEDlg.bitChkBox.Enabled = false;
                                    abbTCEDlg.bitChkBox.Checked = false;
                                    abbTCEDlg.intBit.Enabled = false;
                                    abbTCEDlg.intBit.Value = 0;
                                }
                                #endregion
                            }
                            else if (Core.ABBTotalFlowHelper.IsBitDevice(deviceFilter) && abbFormaValue.IsBit)
                            {
                                portNum = 0;
                                int.TryParse(abbFormaValue.Bit, out portNum);
                                abbTCEDlg.intBit.Value = portNum;
                            }
                            #endregion

                            // The upper limit for the bit depends on the data type, and it is
                            // applied for every filter. Types without bits give -1, which would
                            // pull the minimum below 0 as well, so the limit stops at 0.
                            abbTCEDlg.intBit.MaxValue = Math.Max(0, Core.ABBTotalFlowHelper.GetMaxBitValue(abbFormaValue.DataType));
                        }

                    }
                    else
                    {
                        SetDefaultValue();
                    }

                }
                else
                {
                    SetDefaultValue();
                }
            }
            catch (Exception _ex)
            {
                // The exception is logged and not rethrown, so a malformed address can leave the
                // controls partly filled.
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(_ex.Message, _ex.StackTrace), null);
            }
        }

        /// <summary>
        /// true selects number mode; false selects name mode and also drops an empty first item, so
        /// the placeholder cannot be picked as a name.
        /// </summary>
        private void SetAPPNameShowCondition(bool enable)
        {
            abbTCEDlg.intApp.Enabled = enable;
            abbTCEDlg.comboBoxAppName.Enabled = !(enable);
            if ((abbTCEDlg.comboBoxAppName.Enabled) && (string.IsNullOrEmpty(abbTCEDlg.comboBoxAppName.Items[0].ToString())))
            {
                abbTCEDlg.comboBoxAppName.Items.RemoveAt(0);
            }
        }

        /// <summary>
        /// Resets to zero values, the first type and the bit limit for BYTE, then selects the name
        /// configured for application 0 if there is one.
        /// </summary>
        private void SetDefaultValue()
        {
            SetBitGroupEnable();
            abbTCEDlg.intApp.Value = 0;
            abbTCEDlg.intArray.Value = 0;
            abbTCEDlg.intRegister.Value = 0;
            abbTCEDlg.intBit.Value = 0;
            abbTCEDlg.comboBoxType.SelectedIndex = 0;
            abbTCEDlg.intBit.MaxValue = Core.ABBTotalFlowHelper.GetMaxBitValue("BYTE");

            #region [Check APP Name]
            if (TCEManager.Instance.ABBInformation.ConfigureApplication.ContainsKey(0))
            {
                string appName = TCEManager.Instance.ABBInformation.ConfigureApplication[0].ToString();
                int selectedIndex = abbTCEDlg.comboBoxAppName.Items.IndexOf(appName);
                // If that name is not in the list, IndexOf gives -1 and the combo is left with no
                // selection.
                abbTCEDlg.comboBoxAppName.SelectedIndex = selectedIndex;
            }
            #endregion
        }

        /// <summary>
        /// Filter values outside these cases leave the bit controls as they are.
        /// </summary>
        private void SetBitGroupEnable()
        {
            switch (deviceFilter)
            {
                case "ALL":
                    abbTCEDlg.bitChkBox.Checked = true;
                    abbTCEDlg.bitChkBox.Enabled = true;
                    abbTCEDlg.intBit.Enabled = true;
                    break;
                case "BIT_R":
                case "BIT_R_RW":
                case "BIT_RW":
                    abbTCEDlg.bitChkBox.Checked = true;
                    abbTCEDlg.bitChkBox.Enabled = false;
                    abbTCEDlg.intBit.Enabled = true;
                    break;
                case "WORD_R":
                case "WORD_R_RW":
                case "WORD_RW":
                    abbTCEDlg.bitChkBox.Checked = false;
                    abbTCEDlg.bitChkBox.Enabled = false;
                    abbTCEDlg.intBit.Enabled = false;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// SubscribeEvents
        /// </summary>
        public void SubscribeEvents()
        {
            // Calling this twice without ReleaseEvnets in between attaches each handler twice.
            abbTCEDlg.bitChkBox.CheckedChanged += new System.EventHandler(this.BitChk_CheckChanged);
            abbTCEDlg.comboBoxType.SelectedIndexChanged += new System.EventHandler(this.TypeCombox_SelectedChanged);
            abbTCEDlg.appNameChk.CheckedChanged += new System.EventHandler(this.AppName_CheckedChanged);
            abbTCEDlg.intApp.ValueChanged += new System.EventHandler(this.IntApp_ValueChanged);
            abbTCEDlg.comboBoxAppName.SelectedIndexChanged += new System.EventHandler(this.NameCombobox_IndexChanged);
            abbTCEDlg.intApp.Leave += new System.EventHandler(this.IntApp_Leave);
            abbTCEDlg.intArray.Leave += new System.EventHandler(this.IntArray_Leave);
            abbTCEDlg.intBit.Leave += new System.EventHandler(this.IntBit_Leave);
            abbTCEDlg.intRegister.Leave += new System.EventHandler(this.IntRegister_Leave);
        }
        /// <summary>
        /// ReleaseEvnets
        /// </summary>
        public void ReleaseEvnets()
        {
            // Removing a newly created delegate detaches a matching one only when both the target
            // instance and the method match, so this undoes only this instance's subscriptions,
            // and only the five change handlers.
            if (abbTCEDlg != null)
            {
                abbTCEDlg.bitChkBox.CheckedChanged -= new System.EventHandler(this.BitChk_CheckChanged);
                abbTCEDlg.comboBoxType.SelectedIndexChanged -= new System.EventHandler(this.TypeCombox_SelectedChanged);
                abbTCEDlg.intApp.ValueChanged -= new System.EventHandler(this.IntApp_ValueChanged);
                abbTCEDlg.comboBoxAppName.SelectedIndexChanged -= new System.EventHandler(this.NameCombobox_IndexChanged);
                abbTCEDlg.appNameChk.CheckedChanged -= new System.EventHandler(this.AppName_CheckedChanged);
            }
        }
        /// <summary>
        /// Switches between entering the application by number and choosing it by name, moving the
        /// current value across.
        /// </summary>
        private void AppName_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (isTriggerEvent)
                {
                    bool isAppNameChk = abbTCEDlg.appNameChk.Checked;
                    abbTCEDlg.intApp.Enabled = !isAppNameChk;
                    abbTCEDlg.comboBoxAppName.Enabled = isAppNameChk;
                    string appName = string.Empty;
                    // The name for the current number is read before the mode changes. TryGetValue
                    // leaves appName null when the number is not configured, which is why the
                    // checks below use IsNullOrEmpty.
                    TCEManager.Instance.ABBInformation.ConfigureApplication.TryGetValue(abbTCEDlg.intApp.Value, out appName);
                    // Cleared so the selection and value writes below do not run the paired
                    // handlers.
                    isTriggerEvent = false;

                    if (isAppNameChk)
                    {
                        // In name mode the number box's handler is detached, so the number only
                        // follows the chosen name.
                        abbTCEDlg.intApp.ValueChanged -= new System.EventHandler(this.IntApp_ValueChanged);
                        if (abbTCEDlg.comboBoxAppName.Items[0].ToString().Equals(unnamed))
                        {
                            abbTCEDlg.comboBoxAppName.Items.RemoveAt(0);
                        }
                        if (!string.IsNullOrEmpty(appName))
                        {
                            abbTCEDlg.comboBoxAppName.SelectedIndex = GetNameSelectedIndex(appName);
                        }
                        else
                        {
                            // When the current number has no name, the first listed name is chosen
                            // and the number becomes its key. For example, number 7 with
                            // {1:"A",2:"B"} selects "A" and sets the number to 1.
                            abbTCEDlg.comboBoxAppName.SelectedIndex = 0;
                            abbTCEDlg.intApp.Value = this.GetAppNoByName();
                        }
                        abbTCEDlg.comboBoxAppName.SelectedIndexChanged += new System.EventHandler(this.NameCombobox_IndexChanged);
                    }
                    else
                    {
                        // Number mode reverses the handler wiring and puts the placeholder back at
                        // the top.
                        abbTCEDlg.intApp.ValueChanged += new System.EventHandler(this.IntApp_ValueChanged);
                        abbTCEDlg.comboBoxAppName.SelectedIndexChanged -= new System.EventHandler(this.NameCombobox_IndexChanged);
                        // The placeholder is inserted when the list is empty, when it holds
                        // exactly the configured names, or when its first item is not the
                        // placeholder.
                        if (abbTCEDlg.comboBoxAppName.Items.Count == 0 || abbTCEDlg.comboBoxAppName.Items.Count == TCEManager.Instance.ABBInformation.ConfigureApplication.Count() 
                            || !(abbTCEDlg.comboBoxAppName.Items[0].ToString().Equals(unnamed)))
                        {
                            abbTCEDlg.comboBoxAppName.Items.Insert(0, unnamed);
                        }
                    }
                    isTriggerEvent = true;
                }
            }
            catch (Exception _ex)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(_ex.Message, _ex.StackTrace), null);
            }
        }

        /// <summary>
        /// Selects the name configured for the typed number. An empty box or a number without a
        /// name leaves appName empty, so index 0 is chosen; for example, with {3:"Meter"}, typing 3
        /// selects "Meter" and typing 9 selects the first item.
        /// </summary>
        private void IntApp_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (isTriggerEvent)
                {
                    Dictionary<int, string> configurations = TCEManager.Instance.ABBInformation.ConfigureApplication;
                    string appName = string.Empty;

                    if (!(abbTCEDlg.intApp.IsEmpty) && configurations.ContainsKey(abbTCEDlg.intApp.Value))
                    {
                        appName = configurations[abbTCEDlg.intApp.Value];
                    }

                    // Detaching the handler and clearing the flag keep the selection change from
                    // writing back into the number.
                    abbTCEDlg.intApp.ValueChanged -= new System.EventHandler(this.IntApp_ValueChanged);
                    isTriggerEvent = false;
                    abbTCEDlg.comboBoxAppName.SelectedIndex = GetNameSelectedIndex(appName);
                    abbTCEDlg.intApp.ValueChanged += new System.EventHandler(this.IntApp_ValueChanged);
                    isTriggerEvent = true;
                }
            }
            catch (System.Exception _ex)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(_ex.Message, _ex.StackTrace), null);
            }
        }

        #region Value_Leave
        /// <summary>
        /// This handler and the three that follow do the same for their own box: a box emptied by
        /// the user gets defaultValue when focus leaves, so later reads of Value see 0.
        /// </summary>
        private void IntApp_Leave(object sender, EventArgs e)
        {
            try
            {
                if (abbTCEDlg.intApp.IsEmpty)
                {
                    abbTCEDlg.intApp.Value = defaultValue;
                }
            }
            catch (System.Exception _ex)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(_ex.Message, _ex.StackTrace), null);
            }
        }

        private void IntArray_Leave(object sender, EventArgs e)
        {
            try
            {
                if (abbTCEDlg.intArray.IsEmpty)
                {
                    abbTCEDlg.intArray.Value = defaultValue;
                }
            }
            catch (System.Exception _ex)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(_ex.Message, _ex.StackTrace), null);
            }
        }

        private void IntRegister_Leave(object sender, EventArgs e)
        {
            try
            {
                if (abbTCEDlg.intRegister.IsEmpty)
                {
                    abbTCEDlg.intRegister.Value = defaultValue;
                }
            }
            catch (System.Exception _ex)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(_ex.Message, _ex.StackTrace), null);
            }
        }

        private void IntBit_Leave(object sender, EventArgs e)
        {
            try
            {
                if (abbTCEDlg.intBit.IsEmpty)
                {
                    abbTCEDlg.intBit.Value = defaultValue;
                }
            }
            catch (System.Exception _ex)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(_ex.Message, _ex.StackTrace), null);
            }
        }
        #endregion
        /// <summary>
        /// get nameSelectedIndex
        /// </summary>
        /// <param name="appName"></param>
        /// <returns></returns>
        private int GetNameSelectedIndex(string appName)
        {
            // IndexOf matches by Equals, and a missing name maps to index 0. For example, "X"
            // absent from the list returns 0.
            int selectedIndex = 0;
            selectedIndex = abbTCEDlg.comboBoxAppName.Items.IndexOf(appName);
            if (selectedIndex == noneIndex)
            {
                selectedIndex = 0;
            }
            return selectedIndex;
        }

        /// <summary>
        /// Copies the number configured for the chosen name into the number box. A name with no
        /// entry, such as the placeholder, gives -1 and leaves the number unchanged.
        /// </summary>
        private void NameCombobox_IndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (isTriggerEvent)
                {
                    // Cleared so IntApp_ValueChanged ignores the value written below.
                    isTriggerEvent = false;
                    int appNo = this.GetAppNoByName();
                    if (appNo != -1)
                    {
                        abbTCEDlg.intApp.Value = appNo;
                    }
                    isTriggerEvent = true;
                }
            }
            catch (System.Exception _ex)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(_ex.Message, _ex.StackTrace), null);
            }
        }

        /// <summary>
        /// Linear search by value in dictionary enumeration order: duplicate names return the first
        /// key met, and -1 means no match, missing information or an empty map.
        /// </summary>
        private int GetAppNoByName()
        {
            int appNo = -1;
            string appName = abbTCEDlg.comboBoxAppName.SelectedItem.ToString();
            if (TCEManager.Instance.ABBInformation != null && TCEManager.Instance.ABBInformation.ConfigureApplication.Count > 0)
            {
                foreach (System.Collections.Generic.KeyValuePair<int, string> kvp in TCEManager.Instance.ABBInformation.ConfigureApplication)
                {
                    if (kvp.Value.Equals(appName))
                    {
                        appNo = kvp.Key;
                        break;
                    }
                }
            }
            return appNo;
        }

        /// <summary>
        /// Not gated by isTriggerEvent, so it also runs for programmatic type changes made after
        /// the handlers are attached.
        /// </summary>
        private void TypeCombox_SelectedChanged(object sender, EventArgs e)
        {
            try
            {
                // The bit limit follows the newly selected type before the filter-specific rules
                // are applied.
                // Double and String give -1; the limit stops at 0 so the minimum stays 0.
                abbTCEDlg.intBit.MaxValue = Math.Max(0, Core.ABBTotalFlowHelper.GetMaxBitValue(abbTCEDlg.comboBoxType.SelectedItem.ToString()));

                // Only the "ALL" filter lets the type change the bit controls: String and Double
                // disable and zero the bit, and any other type checks and enables it again.
                if (deviceFilter == "ALL")
                {
                    if ((abbTCEDlg.comboBoxType.SelectedItem.ToString() == "Double") || abbTCEDlg.comboBoxType.SelectedItem.ToString() == "String")
                    {
                        abbTCEDlg.bitChkBox.Checked = false;
                        abbTCEDlg.bitChkBox.Enabled = false;
                        abbTCEDlg.intBit.Value = 0;
                        abbTCEDlg.intBit.Enabled = false;
                    }
                    else
                    {
                        abbTCEDlg.bitChkBox.Checked = true;
                        abbTCEDlg.bitChkBox.Enabled = true;
                        abbTCEDlg.intBit.Enabled = true;
                    }
                }
            }
            catch (System.Exception _ex)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(_ex.Message, _ex.StackTrace), null);
            }
        }

        private void BitChk_CheckChanged(object sender, EventArgs e)
        {
            try
            {
                // The bit number is editable exactly while the bit box is checked.
                abbTCEDlg.intBit.Enabled = abbTCEDlg.bitChkBox.Checked;
            }
            catch (System.Exception _ex)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(_ex.Message, _ex.StackTrace), null);
            }
        }

        private void SetDefaultData()
        {
            abbTCEDlg.intApp.Value = 0;
            abbTCEDlg.intArray.Value = 0;
            abbTCEDlg.intRegister.Value = 0;
            abbTCEDlg.intBit.Value = 0;
            abbTCEDlg.bitChkBox.Checked = false;
        }
        /// <summary>
        /// PopulateAppName
        /// </summary>
        private void PopulateAppName()
        {
            // The placeholder goes first, so the configured names follow it in dictionary
            // enumeration order. The name check box is usable only when at least one name exists,
            // and the placeholder starts selected.
            abbTCEDlg.comboBoxAppName.Items.Add(unnamed);
            if (TCEManager.Instance.ABBInformation != null && TCEManager.Instance.ABBInformation.ConfigureApplication.Count > 0)
            {
                AddConfigureApplicationNamesToNameCombobox();
                abbTCEDlg.appNameChk.Enabled = true;
            }
            else
            {
                abbTCEDlg.appNameChk.Enabled = false;
            }
            abbTCEDlg.comboBoxAppName.SelectedIndex = 0;
        }

        private void AddConfigureApplicationNamesToNameCombobox()
        {
            foreach (string applicationName in TCEManager.Instance.ABBInformation.ConfigureApplication.Values)
            {
                abbTCEDlg.comboBoxAppName.Items.Add(applicationName);
            }
        }

        public void SetABBDlgVisble(bool isVisible)
        {
            // Checked because the static dialog is null until a two-argument construction has
            // stored one.
            if (abbTCEDlg != null)
            {
                abbTCEDlg.Visible = isVisible;
            }
        }

        /// <summary>
        /// get ABB Data string       
        /// </summary>
        public string GetABBString(Dictionary<int, string> configurations)
        {
            // Builds the address from the controls. For example, app "Meter", array 2, register 10
            // and type Double give "Meter.2.10:Double"; with the bit box on and bit 3 the part
            // before the colon becomes "Meter.2.10/3".
            string address = string.Empty;
            string app = string.Empty;
            // In number mode the configured name replaces the number when the passed map has one.
            // An empty number box falls through to the combo's selected text.
            if (!abbTCEDlg.appNameChk.Checked && !(abbTCEDlg.intApp.IsEmpty))
            {
                if (configurations.ContainsKey(abbTCEDlg.intApp.Value))
                {
                    app =  configurations[abbTCEDlg.intApp.Value];
                }
                else
                {
                    app = abbTCEDlg.intApp.Value.ToString();
                }
            }
            else
            {
                app = abbTCEDlg.comboBoxAppName.SelectedItem.ToString();
            }
            string array = abbTCEDlg.intArray.Value.ToString();
            string register = abbTCEDlg.intRegister.Value.ToString();
            string dataType = abbTCEDlg.comboBoxType.SelectedItem.ToString();
            if (abbTCEDlg.bitChkBox.Checked)
            {
                string bit = abbTCEDlg.intBit.Value.ToString();
                address = string.Format("{0}.{1}.{2}/{3}:{4}", app, array, register, bit, dataType);
            }
            else
            {
                address = string.Format("{0}.{1}.{2}:{3}", app, array, register, dataType);
            }
            return address;
        }

        public String GetABBDataType(String device)
        {
            String abbdatatype = string.Empty;
            // The default instance is returned when the text is recognised neither as an ABB
            // TotalFlow address nor as one in the document.
            Core.ABBFormatValues abbFormaValue = new Core.ABBFormatValues(true);

            // Either recognition test is enough before the text is split into its parts.
            if (Core.ABBTotalFlowHelper.IsABBTotalFlowDevice(device) || Core.ABBTotalFlowHelper.IsABBTotalFlowInDoc(device))
            {
                abbFormaValue = Core.ABBTotalFlowHelper.SplitDevcie(device);
                abbdatatype = abbFormaValue.DataType;
            }

            return abbFormaValue.DataType;
        }

        #endregion
    }
}
