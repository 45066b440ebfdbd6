using DevComponents.Editors;
using TALVINIA.TCE.ExceptionManager.ErrorLogHandler;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using VELRELIN.Core;
using VELRELIN.ICore.Interfaces;
using VELRELIN.Controls;
using Config;
using Config.Core;

namespace VELRELIN.Handlers
{
    /// <summary>
    /// 用于1200 Emerson Device ADR 设置的事件处理类
    /// </summary>
    public class TCEEditorForEmersonDlgHandler
    {
        /// <summary>
        /// Key passed to ConfigManager.GetConfigFile to find the config file that holds the PLC
        /// data-type properties; it is public and not readonly, so it can be changed before
        /// GetEmersonPLCDevice runs.
        /// </summary>
        public static string ROC_PROTOCOL_NODE_ID = "ROC Protocol";
        /// <summary>
        /// Numeric bit address with a data-type suffix, e.g. "5.9.2[234]:USINT": point type,
        /// parameter and bit, the location in brackets, then the type after the colon.
        /// </summary>
        private static readonly Regex EditableBitRegex = new Regex(@"^\d+\.\d+\.\d+\[\d+\]\:.+$", RegexOptions.CultureInvariant);
        /// <summary>
        /// Numeric word address with a suffix, e.g. "5.9[234]:INT"; a bit string cannot match,
        /// because a '[' must follow the second number.
        /// </summary>
        private static readonly Regex EditableWordRegex = new Regex(@"^\d+\.\d+\[\d+\]\:.+$", RegexOptions.CultureInvariant);
        /// <summary>
        /// Named bit address without a type suffix: text, a dot, text, a dot, a bit number and
        /// [location], e.g. "5 X.9 Y.2[3]"; the string must end with ']', so the suffixed numeric
        /// forms never match.
        /// </summary>
        private static readonly Regex NotEditableBitRegex = new Regex(@"^.+\..+\.\d+\[\d+\]$", RegexOptions.CultureInvariant);
        /// <summary>
        /// Named word address: text, a dot, digits followed by more text, then [location], e.g. "5
        /// X.9 Y[3]"; a named bit string such as "5 X.9 Y.2[3]" also matches this, which is why
        /// BitOrWord tests the bit patterns first.
        /// </summary>
        private static readonly Regex NotEditableWordRegex = new Regex(@"^.+\.\d+.+\[\d+\]$", RegexOptions.CultureInvariant);
        #region Fields
        /// <summary>
        /// Dialog this handler drives; null after the parameterless constructor, a case that
        /// Selected, setEmersonDlgVisble, ReleaseEventHandlers and ExistTCEEditorForEmersonDialog
        /// check for.
        /// </summary>
        private TCEEditorForEmersonDialog emersonTCEDlg;
        /// <summary>
        /// Appended to Application.StartupPath, hence the leading backslash.
        /// </summary>
        private const string ROC_PROTOCOL_PATH = "\\ConfigurationData\\EmersonROCProtocol\\floboss107.host.tag"; 
        private const string STRING_SPACE = " ";
        /// <summary>
        /// Free-form default in the pointType,location,parameter order that GetTLPString splits the
        /// text in.
        /// </summary>
        private const string TLPTEXTBOX_DEFAULT_VALUE = "0,0,0";
        private const string DEFAULT_VALUE_0 = "0";
        /// <summary>
        /// 保存1200－Emerson的Point Type和与之关联的parameter类型
        /// </summary>
        private Dictionary<PointType, List<Parameter>> rocProtocolFile;
        /// <summary>
        /// 保存从设备属性配置文件中关联的PLC device
        /// </summary>
        private Dictionary<string, IDeviceProperty> plcDevice;
        /// <summary>
        /// These five fields hold an address parsed from TCEEditorForDeviceAddress.DeviceAddress
        /// while the dialog restores it; DeInitializeTLPValues resets all of them except DataType,
        /// so empty strings and a location of -1 mean nothing is pending.
        /// </summary>
        private string pointType = string.Empty;
        private string parameter = string.Empty;
        private string bit = string.Empty;
        private int location = -1;
        private string dataType = string.Empty;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Replacing the table after construction affects later validation and name conversion, but
        /// not the nodes already added to the dialog.
        /// </summary>
        public Dictionary<PointType, List<Parameter>> RocProtocolFile
        {
            get { return rocProtocolFile; }
            set { rocProtocolFile = value; }
        }

        /// <summary>
        /// Lookups into this table build their keys from a bare type name as "{0} ({0})", e.g. "INT
        /// (INT)".
        /// </summary>
        public Dictionary<string, IDeviceProperty> PlcDevice
        {
            get { return plcDevice; }
            set { plcDevice = value; }
        }

        public string PointType
        {
            get { return pointType; }
            set { pointType = value; }
        }

        public string Parameter
        {
            get { return parameter; }
            set { parameter = value; }
        }

        public string Bit
        {
            get { return bit; }
            set { bit = value; }
        }

        public string DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }

        /// <summary>
        /// -1 means no location was parsed; pointTypeListBox_AfterSelect only writes locationNum
        /// when the value differs from -1.
        /// </summary>
        public int Location
        {
            get { return location; }
            set { location = value; }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public TCEEditorForEmersonDlgHandler()
        {
            // Loads only the data tables and attaches no dialog, so this instance serves string
            // validation such as ValidateDeviceString and ValidateTLPString.
            InstancePLCDeivceAndROCProtocolFile();
        }

        /// <summary>
        /// 带参数的构造函数
        /// </summary>
        /// <param name="TCEEditorForEmersonDialog"></param>
        public TCEEditorForEmersonDlgHandler(TCEEditorForEmersonDialog TCEEditorForEmersonDialog)
        {
            // The dialog must be stored before Init, which fills and wires its controls.
            this.emersonTCEDlg = TCEEditorForEmersonDialog;
            // The data tables come first because InitDefaultValue enumerates both of them.
            InstancePLCDeivceAndROCProtocolFile();
            Init();
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// 初始化函数
        /// </summary>
        private void Init()
        {
            LoadPointTypeAndParameterList();
            // Runs before SubscribeEvents, so filling and selecting controls here does not reach
            // the handlers; InitDefaultValue calls the free-form handler itself to set the enabled
            // states.
            InitDefaultValue();
            // From here on, selection and check changes run the handlers, which the restore logic
            // below relies on: selecting a point-type node loads its parameters and applies the
            // parsed Parameter and Location.
            SubscribeEvents();
            // With no stored address the dialog keeps the defaults set by InitDefaultValue.
            if (!string.IsNullOrEmpty(TCEEditorForDeviceAddress.DeviceAddress))
            {
                try
                {
                    // E.g. "5.9.2[234]:USINT" splits into "5", "9" and "2[234]:USINT", which are
                    // stored as point type 5, parameter 9, bit 2, location 234 and type USINT.
                    string[] deviceList = TCEEditorForDeviceAddress.DeviceAddress.Split('.');
                    SetTLPValuesAfterReopenEmersonDialog(deviceList);
                    // DataType is set only when the address carries a ':' suffix, i.e. the numeric
                    // free-form shape; such addresses are first mapped to protocol names when the
                    // file holds a match.
                    if (!string.IsNullOrEmpty(this.DataType))
                    {
                        int bit = 0;
                        if (!string.IsNullOrEmpty(this.Bit))
                        {
                            // Convert.ToInt32 throws on a non-numeric bit, which lands in the
                            // catch below.
                            bit = Convert.ToInt32(this.Bit);
                        }
                        // The named result has no ':' suffix, so the re-parse below keeps DataType
                        // from the first parse while replacing point type, parameter, bit and
                        // location with protocol names.
                        string tlpText = changeTLPtoPointTypeAndParameter(this.pointType, this.location.ToString(), this.parameter, this.dataType, bit, !string.IsNullOrEmpty(this.Bit));
                        if (!string.IsNullOrEmpty(tlpText))
                        {
                            // E.g. a match such as "5 X.9 Y.2[234]" splits into point type "5 X",
                            // parameter "9 Y" and bit "2".
                            deviceList = tlpText.Split('.');
                            SetTLPValuesAfterReopenEmersonDialog(deviceList);
                        }
                    }
                    // Nodes are keyed by Name, which InitDefaultValue sets to the full point-type
                    // tag, so only a named point type is found; a bare number such as "5" with no
                    // protocol match falls through to free-form mode.
                    TreeNode[] tmpNodes = emersonTCEDlg.pointTypeListBox.Nodes.Find(this.PointType, false);
                    //如果在列表中找到了，就显示
                    //如果没有找到，就显示在FreeForm TLP中
                    if (tmpNodes.Length > 0)
                    {
                        // Selecting raises pointTypeListBox_AfterSelect, which fills the parameter
                        // tree, selects the parsed parameter, sets the location and clears the
                        // parsed fields.
                        emersonTCEDlg.pointTypeListBox.SelectedNode = tmpNodes[0];
                    }
                    else
                    {
                        // Checking this runs the free-form handler, which enables the free-form
                        // inputs and disables the trees and location.
                        emersonTCEDlg.editableTLP_InputTLPCheckBox.Checked = true;
                        if (!string.IsNullOrEmpty(this.Bit))
                        {
                            // Checking the bit box runs its handler, which resets the bit number
                            // to 0, so the parsed bit must be written after this line.
                            emersonTCEDlg.editableTLP_BitCheckBox.Checked = true;
                            emersonTCEDlg.editableTLP_BitNum.Value = Convert.ToInt32(this.Bit);
                        }
                        // Written in the pointType,location,parameter order that GetTLPString
                        // splits on, e.g. "5,234,9".
                        string tlpStr = $@"{this.PointType},{this.Location},{this.Parameter}";
                        emersonTCEDlg.editableTLP_TLPTextBox.Text = tlpStr;
                        // The combo holds the Name of each PLC data-type entry, as filled in
                        // InitDefaultValue.
                        emersonTCEDlg.editableTLP_DataTypeCombo.SelectedItem = this.DataType;
                        // Free-form mode leaves nothing for pointTypeListBox_AfterSelect to
                        // restore.
                        DeInitializeTLPValues();
                    }
                }
                catch (Exception)
                {
                    // Any parse or lookup failure above, such as a missing ']' or a non-numeric
                    // location, falls back to the first point type and drops the parsed values.
                    emersonTCEDlg.pointTypeListBox.SelectedNode = emersonTCEDlg.pointTypeListBox.Nodes[0];
                    DeInitializeTLPValues();
                }
            }
            // Before the tree has a handle, its selection is applied, and AfterSelect raised, when
            // the handle is created, so after SubscribeEvents. Once the dialog has been shown,
            // AfterSelect is raised at once: the selection made in InitDefaultValue, before
            // SubscribeEvents, and a reselection of that same node above leave the parameter list
            // empty, so it is filled here for the selected point type.
            if (emersonTCEDlg.pointTypeListBox.IsHandleCreated && emersonTCEDlg.parameterListBox.Nodes.Count == 0 && emersonTCEDlg.pointTypeListBox.SelectedNode != null)
            {
                pointTypeListBox_AfterSelect(emersonTCEDlg.pointTypeListBox, EventArgs.Empty);
            }
        }
        /// <summary>
        /// 设置關閉再打開emersonTCEDlg後的数据
        /// </summary>
        private void SetTLPValuesAfterReopenEmersonDialog(string[] deviceList)
        {
            // The point type is always the first segment; for lengths other than 2 or 3 it is the
            // only field set, and the other fields keep their earlier values.
            this.PointType = deviceList[0];
            if (deviceList.Length == 2)
            {
                // Two segments: a word address such as "9[234]:INT", or a bare parameter name with
                // no location.
                if (deviceList[1].Contains('['))
                {
                    this.Parameter = deviceList[1].Substring(0, deviceList[1].IndexOf('['));
                    // The location is the text between the first '[' and the first ']'; without a
                    // ']' the computed length is negative and Substring throws, which Init
                    // catches.
                    this.Location = Convert.ToInt32(deviceList[1].Substring(deviceList[1].IndexOf('[') + 1, deviceList[1].IndexOf(']') - deviceList[1].IndexOf('[') - 1));
                    if (deviceList[1].Contains(':'))
                    {
                        // Everything after the first ':' is the data type, e.g. "INT" from
                        // "9[234]:INT".
                        this.DataType = deviceList[1].Substring(deviceList[1].IndexOf(':') + 1, deviceList[1].Length - deviceList[1].IndexOf(':') - 1);
                    }
                }
                else
                {
                    this.Parameter = deviceList[1];
                }
            }
            else if (deviceList.Length == 3)
            {
                // Three segments: the parameter, then bit and location in the last one, e.g.
                // "2[234]:USINT" gives bit "2" and location 234; without a '[' IndexOf returns -1
                // and Substring throws.
                this.Parameter = deviceList[1];
                this.Bit = deviceList[2].Substring(0, deviceList[2].IndexOf('['));
                this.Location = Convert.ToInt32(deviceList[2].Substring(deviceList[2].IndexOf('[') + 1, deviceList[2].IndexOf(']') - deviceList[2].IndexOf('[') - 1));
                if (deviceList[2].Contains(':'))
                {
                    this.DataType = deviceList[2].Substring(deviceList[2].IndexOf(':') + 1, deviceList[2].Length - deviceList[2].IndexOf(':') - 1);
                }
            }
        }
        /// <summary>
        /// 初始化默认值
        /// </summary>
        private void InitDefaultValue()
        {
            // Rebuilt from scratch, so nodes are not duplicated; the protocol table must be loaded
            // and non-empty, since Nodes[0] is selected below.
            this.emersonTCEDlg.pointTypeListBox.Nodes.Clear();
            foreach (PointType pointType in rocProtocolFile.Keys)
            {
                // Text and Name are both the full tag, so Find by Name and the Text comparisons in
                // the handlers see the same value; Tag carries the point type's data type.
                TreeNode treeNode = this.emersonTCEDlg.pointTypeListBox.Nodes.Add(pointType.tag);
                treeNode.Tag = pointType.dataType;
                treeNode.Name = pointType.tag;
            }
            this.emersonTCEDlg.pointTypeListBox.SelectedNode = this.emersonTCEDlg.pointTypeListBox.Nodes[0];
            // These two only display the selected parameter's data type and its numeric TLP, so
            // the user cannot edit them.
            this.emersonTCEDlg.dataTypeTextBox.Enabled = false;
            this.emersonTCEDlg.tLPTextBox.Enabled = false;
            //设定默认值
            foreach (string key in this.plcDevice.Keys)
            {
                // Items are added in the enumeration order of plcDevice, so index positions depend
                // on what the config reader loaded.
                this.emersonTCEDlg.editableTLP_DataTypeCombo.Items.Add(plcDevice[key].Name);
            }
            // Requires at least nine data types; the same index is restored whenever free-form
            // mode is turned off.
            this.emersonTCEDlg.editableTLP_DataTypeCombo.SelectedIndex = 8;
            this.emersonTCEDlg.editableTLP_InputTLPCheckBox.Checked = false;
            // The handler is not attached yet, so it is called directly to put the free-form and
            // tree controls into their unchecked state.
            editableTLP_InputTLPCheckBox_CheckedChanged(new object(), new EventArgs());
        }
        /// <summary>
        /// Called from both constructors; each table is loaded only while it is still null.
        /// </summary>
        private void InstancePLCDeivceAndROCProtocolFile()
        {
            //实例化PLC deivce
            if (this.plcDevice == null)
            {
                // Null when no config file name is found under ROC_PROTOCOL_NODE_ID.
                this.plcDevice = GetEmersonPLCDevice();
            }
            if (this.rocProtocolFile == null)
            {
                // Null when the protocol XML file is absent; only partly filled if parsing stops
                // on an error.
                this.rocProtocolFile = LoadPointTypeAndParameterList();
            }
        }
        /// <summary>
        /// 获得设备属性中定义的1200－Emerson关联PLC属性
        /// </summary>
        /// <returns>关联的PLC属性</returns>
        private Dictionary<string, IDeviceProperty> GetEmersonPLCDevice()
        {
            // Stays null unless a config file name is found, and callers that index plcDevice need
            // it to be filled.
            Dictionary<string, IDeviceProperty> plcDevice = null;
            // Switches the shared ReaderFactory singleton to XML before its ActiveReader is
            // configured and read.
            ReaderFactory.Instance.ActiveReaderType = Common.Defines.ConfigFileType.XML_CONFIG;
            //get the name of the config file which stores the data for all the different controller properties
            string deviceConfigFile = ConfigManager.Instance.GetConfigFile(TCEEditorForEmersonDlgHandler.ROC_PROTOCOL_NODE_ID);
            if (!string.IsNullOrEmpty(deviceConfigFile))
            {
                //get the path of the file and assign it to the reader
                ReaderFactory.Instance.ActiveReader.ConfigFile = $@"{ConfigManager.Instance.Path}\{deviceConfigFile}";
                //indicate in the ICfgFileReader interface that we only want the PLC device properties
                ReaderFactory.Instance.ActiveReader.ReadableDeviceProps.Add("PLCDEVICE");
                plcDevice = new Dictionary<string, IDeviceProperty>();
                // Read fills the dictionary passed to it in place.
                ReaderFactory.Instance.ActiveReader.Read(plcDevice);
            }
            return plcDevice;
        }

        /// <summary>
        /// 通过ROC Protcol配置文件中获得在TCE Editeor中显示的Device列表
        /// </summary>
        /// <returns>1200－Emerson 在TCE Editor中的设备列表</returns>
        private Dictionary<PointType, List<Parameter>> LoadPointTypeAndParameterList()
        {
            // The file is looked up next to the executable, not under ConfigManager's path.
            string path = System.Windows.Forms.Application.StartupPath + ROC_PROTOCOL_PATH;
            Dictionary<PointType, List<Parameter>> rocPpotocolDevice = null;
            try
            {
                // A missing file is not treated as an error: the method returns null without
                // logging.
                if (File.Exists(path))
                {
                    XmlDocument xd = new XmlDocument();
                    xd.Load(path);
                    // Created before parsing, so an exception partway through returns the point
                    // types already added rather than null.
                    rocPpotocolDevice = new Dictionary<PointType, List<Parameter>>();
                    // Expected shape: a Scope element whose Device children are point types, each
                    // holding Device children for parameters, which may hold Device children for
                    // bits; with no Scope element SelectSingleNode returns null and the next call
                    // throws into the catch.
                    XmlNodeList xmlPointTypeDevices = xd.SelectSingleNode("//Scope").SelectNodes("Device");
                    foreach (XmlNode nodePointType in xmlPointTypeDevices)
                    {
                        PointType pointType = new PointType();
                        // Every attribute is required: a missing one makes the indexer return
                        // null, the .Value access throws, and loading stops in the catch.
                        pointType.tag = nodePointType.Attributes["Tag"].Value;
                        pointType.dataType = nodePointType.Attributes["DataType"].Value;
                        pointType.isUserDefined = nodePointType.Attributes["IsUserDefined"].Value;
                        // int.Parse throws on a non-numeric Used value, with the same effect.
                        pointType.used = int.Parse(nodePointType.Attributes["Used"].Value);
                        pointType.dim = nodePointType.Attributes["Dim"].Value;
                        // A point type equal, by PointType's own equality, to one already added is
                        // skipped together with its parameters.
                        if (!rocPpotocolDevice.ContainsKey(pointType))
                        {
                            List<Parameter> parameterList = new List<Parameter>();
                            foreach (XmlNode nodeParameter in nodePointType.SelectNodes("Device"))
                            {
                                // Parameter tags lose everything up to their first '.', while
                                // point-type tags are kept whole.
                                Parameter parameter = Node2Parameter(nodeParameter);
                                XmlNodeList xmlBitParameters = nodeParameter.SelectNodes("Device");
                                if (xmlBitParameters.Count!=0)
                                {
                                    // childParameter stays null for parameters without bit nodes;
                                    // addParameter and the lookups test for null rather than for
                                    // an empty list.
                                    parameter.childParameter = new List<Parameter>();
                                }
                                foreach (XmlNode nodeBitParameter in xmlBitParameters)
                                {                       
                                    parameter.childParameter.Add(Node2Parameter(nodeBitParameter));
                                }
                                parameterList.Add(parameter);
                            }
                            rocPpotocolDevice.Add(pointType, parameterList);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Errors are logged, neither shown nor rethrown.
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(exp.Message, exp.StackTrace), null);
                return rocPpotocolDevice;
            }
            return rocPpotocolDevice;
        }
        /// <summary>
        /// convert the node of Parameters to Parameter object
        /// </summary>
        /// <param name="xmlParameter"></param>
        /// <returns></returns>
        private Parameter Node2Parameter(XmlNode xmlParameter)
        {
            // E.g. Tag "5 X.9 Y" becomes "9 Y" and a bit tag "5 X.9 Y.2" becomes "9 Y.2"; a tag
            // with no '.' gives IndexOf -1, so Substring(0) keeps it whole.
            return new Parameter()
            {
                tag = xmlParameter.Attributes["Tag"].Value.Substring(xmlParameter.Attributes["Tag"].Value.IndexOf('.') + 1),
                dataType = xmlParameter.Attributes["DataType"].Value,
                isUserDefined = xmlParameter.Attributes["IsUserDefined"].Value,
                used = int.Parse(xmlParameter.Attributes["Used"].Value),
                dim = xmlParameter.Attributes["Dim"].Value,
            };
        }
        /// <summary>
        /// 订阅事件
        /// </summary>
        private void SubscribeEvents()
        {
            // Removing first keeps the handlers from being attached twice if this runs again;
            // removal with a new delegate works because delegates to the same method on the same
            // instance compare equal.
            ReleaseEventHandlers();
            this.emersonTCEDlg.editableTLP_InputTLPCheckBox.CheckedChanged += new EventHandler(editableTLP_InputTLPCheckBox_CheckedChanged);
            this.emersonTCEDlg.editableTLP_BitCheckBox.CheckedChanged += new EventHandler(editableTLP_BitCheckBox_CheckedChanged);
            this.emersonTCEDlg.locationNum.ValueChanged += new EventHandler(locationNum_ValueChanged);
            this.emersonTCEDlg.pointTypeListBox.AfterSelect += new TreeViewEventHandler(pointTypeListBox_AfterSelect);
            this.emersonTCEDlg.parameterListBox.AfterSelect += new TreeViewEventHandler(parameterListBox_AfterSelect);
        }
        /// <summary>
        /// 释放不再使用的事件
        /// </summary>
        public void ReleaseEventHandlers()
        {
            // Does nothing when no dialog is attached.
            if (this.emersonTCEDlg != null)
            {
                this.emersonTCEDlg.editableTLP_InputTLPCheckBox.CheckedChanged -= new EventHandler(editableTLP_InputTLPCheckBox_CheckedChanged);
                this.emersonTCEDlg.editableTLP_BitCheckBox.CheckedChanged -= new EventHandler(editableTLP_BitCheckBox_CheckedChanged);
                this.emersonTCEDlg.locationNum.ValueChanged -= new EventHandler(locationNum_ValueChanged);
                this.emersonTCEDlg.pointTypeListBox.AfterSelect -= new TreeViewEventHandler(pointTypeListBox_AfterSelect);
                this.emersonTCEDlg.parameterListBox.AfterSelect -= new TreeViewEventHandler(parameterListBox_AfterSelect);
            }
        }
        /// <summary>
        /// emersonTCEDlg是否被选中
        /// </summary>
        /// <returns></returns>
        public bool Selected()
        {
            bool selected = false;
            if (this.emersonTCEDlg != null)
            {
                // Selected means the dialog is visible; false when no dialog is attached.
                selected = this.emersonTCEDlg.Visible;
            }
            return selected;
        }
        /// <summary>
        /// 设置EmersonTCE dialog 的可见属性
        /// </summary>
        /// <param name="visible"> Visibel的设置值 </param>
        public void setEmersonDlgVisble(bool visible)
        {
            if(this.emersonTCEDlg != null)
            {
                this.emersonTCEDlg.Visible = visible;
            }
        }
        /// <summary>
        /// 是否是可编辑的device
        /// </summary>
        /// <param name="devName">device name</param>
        /// <returns></returns>
        public bool IsEditableDeviceName(string devName)
        {
            bool isEditable = false;
            // True only for the numeric shapes with a ':type' suffix, e.g. "5.9[234]:INT"; named
            // addresses without a suffix are what IsNotEditableDeviceName matches.
            if (EditableBitRegex.IsMatch(devName) || EditableWordRegex.IsMatch(devName))
            {
                isEditable = true;
            }
            return isEditable;
        }
        /// <summary>
        /// 是否是不可编辑的device
        /// </summary>
        /// <param name="devName">device name</param>
        /// <returns></returns>
        public bool IsNotEditableDeviceName(string devName)
        {
            bool NotEditable = false;
            // Matches addresses that end in [location] with no type suffix, such as protocol-name
            // addresses like "5 X.9 Y.2[3]".
            if (NotEditableBitRegex.IsMatch(devName) || NotEditableWordRegex.IsMatch(devName))
            {
                NotEditable = true;
            }
            return NotEditable;
        }
        /// <summary>
        /// Exist Emerson dialog
        /// </summary>
        /// <returns></returns>
        public bool ExistTCEEditorForEmersonDialog()
        {
            bool existEmersonDlg = false;
            if (emersonTCEDlg != null)
            {
                existEmersonDlg = true;
            }
            return existEmersonDlg;
        }
        /// <summary>
        /// 验证Emerson TCE 对话框的有效性
        /// </summary>
        /// <returns></returns>
        public bool ValidateEmersonTCEDlg()
        {
            bool valid = false;
            // The mode follows the free-form check box: list mode checks the selected parameter's
            // data type, free-form mode checks the typed TLP and the bit box.
            if (!emersonTCEDlg.editableTLP_InputTLPCheckBox.Checked)
            {
                //points dialog
                string parameterStr = emersonTCEDlg.parameterListBox.SelectedNode.Text;
                // The displayed data type is the node's Tag, and only the part before '[' is kept,
                // e.g. "INT[2]" yields "INT"; the text must contain '[', and a parameter node must
                // be selected.
                string dataType = emersonTCEDlg.dataTypeTextBox.Text.Substring(0, emersonTCEDlg.dataTypeTextBox.Text.IndexOf('['));
                // Both branches show an error message to the user on failure.
                valid = this.ValidateSelectedTLP(TCEManager.Instance.EditorFilter, parameterStr, dataType, true);
            }
            else
            {
                //TLP(freeform dialog)
                valid = this.ValidateEditableTLP(TCEManager.Instance.EditorFilter, true);
            }
            return valid;
        }
        /// <summary>
        /// 验证选中的EmersonTCEDlg中的TLP 是否有效
        /// </summary>
        /// <param name="editorFilter">设备类型</param>
        /// <param name="parameterStr">parameter值</param>
        /// <param name="dataType">数据类型</param>
        /// <param name="showErrMsg">是否显示错误消息</param>
        /// <returns>有效性结果</returns>
        private bool ValidateSelectedTLP(string editorFilter, string parameterStr, string dataType, bool showErrMsg)
        {
            bool valid = false;
            // Turns "INT" into the key "INT (INT)"; a type with no such key makes the indexer
            // throw KeyNotFoundException when a branch below reaches it.
            dataType = string.Format("{0} ({0})", dataType);
            switch (editorFilter)
            {
                case "BIT_R":
                    // A '.' in the parameter name marks a bit child such as "9 Y.2", which bit
                    // filters accept without consulting the data type.
                    if (parameterStr.Contains('.'))//Matched Bit Str A.B.CC
                    {
                        valid = true;
                    }
                    else if (Common.Defines.CONST.BIT.Equals(plcDevice[dataType].WordBit))
                    {
                        valid = true;
                    }
                    break;
                case "BIT_RW":
                case "BIT_R_RW":
                    // The RW filters additionally reject a read-only data type before the bit
                    // checks; BIT_R_RW is treated the same as BIT_RW.
                    if (!plcDevice[dataType].IsReadOnly)
                    {
                        if (parameterStr.Contains('.'))//Matched Bit Str A.B.CC
                        {
                            valid = true;
                        }
                        else if (Common.Defines.CONST.BIT.Equals(plcDevice[dataType].WordBit))
                        {
                            valid = true;
                        }
                    }
                    break;
                case "WORD_R":
                    // Word filters reject bit children outright and need the data type's WordBit
                    // to be "Word".
                    if (!parameterStr.Contains('.'))
                    {
                        if ("Word".Equals(plcDevice[dataType].WordBit))
                        {
                            valid = true;
                        }
                    }
                    break;
                case "WORD_RW":
                case "WORD_R_RW":
                    // WORD_R_RW is treated the same as WORD_RW: a read-only type fails before the
                    // word checks.
                    if (!plcDevice[dataType].IsReadOnly)
                    {
                        if (!parameterStr.Contains('.'))
                        {
                            if ("Word".Equals(plcDevice[dataType].WordBit))
                            {
                                valid = true;
                            }
                        }
                    }
                    break;
                // ALL accepts anything without a plcDevice lookup; any other filter string leaves
                // valid false.
                case "ALL":
                    valid = true;
                    break;
            }
            // ValidateTLPStringInNotEditableTLP passes false, so string validation never shows a
            // message box.
            if (!valid && showErrMsg)
            {
                Msg_InvalidDeviceAddress();
            }
            return valid;
        }
        /// <summary>
        /// 判断字符串是否是Emerson的字符串
        /// </summary>
        /// <param name="str">Ext.Dev Name:Parameter Name> (EQ: CPU_0: 5.9.34[239]:INT)</param>
        public bool IsEmersonString(string str)
        {
            bool isEmersonString = false;
            // Optional surrounding brackets are removed, e.g. "[CPU_0:5.9[239]:INT]" becomes
            // "CPU_0:5.9[239]:INT".
            if (str.StartsWith("[") && str.EndsWith("]"))
            {
                str = str.Substring(1, str.Length - 2);
            }
            if (str.Contains(":"))
            {
                // Keeps everything after the first ':' without trimming, so "CPU_0:5.9[239]:INT"
                // yields "5.9[239]:INT"; a string with no ':' is never an Emerson string.
                str = str.Substring(str.IndexOf(":".ToCharArray()[0]) + 1);
                if (EditableBitRegex.IsMatch(str) || EditableWordRegex.IsMatch(str) || NotEditableBitRegex.IsMatch(str) || NotEditableWordRegex.IsMatch(str))
                {
                    isEmersonString = true;
                }
            }
            return isEmersonString;
        }
        /// <summary>
        /// 判断字符串是否为Emerson类型的Bit字符串还是Word类型的Bit字符串，比如1200 COmmuicator:OS_1:2.9.33.2[234]:USINT 
        /// 则为Bit
        /// 5.9.33[234]:INT
        /// 则为Word
        /// </summary>
        /// <param name="str"> Ext.Dev Name:Parameter Name> (EQ: CPU_0: 5.9.34[239]:INT)</param>
        public string BitOrWord(string str)
        {
            string retValue = string.Empty;
            if (str.StartsWith("[") && str.EndsWith("]"))
            {
                str = str.Substring(1, str.Length - 2);
            }
            if (str.Contains(":"))
            {
                str = str.Substring(str.IndexOf(":".ToCharArray()[0]) + 1);
                // Bit patterns are tested first because a named bit address also matches
                // NotEditableWordRegex; e.g. "CPU_0:5.9.2[234]:USINT" reports Bit and
                // "CPU_0:5.9[234]:INT" reports Word.
                if (EditableBitRegex.IsMatch(str) || NotEditableBitRegex.IsMatch(str))
                {
                    retValue = Common.Defines.CONST.BIT;
                }
                else if (EditableWordRegex.IsMatch(str) || NotEditableWordRegex.IsMatch(str))
                {
                    retValue = "Word";
                }
            }
            // Empty when there is no ':' or no pattern matches.
            return retValue;
        }
        /// <summary>
        /// 验证编辑后的TLP的正确性
        /// </summary>
        /// <param name="editorFilter">editor filter</param>
        /// <param name="showedErrMsg">是否显示错误信息</param>
        /// <returns>是否验证成功</returns>
        private bool ValidateEditableTLP(string editorFilter, bool showedErrMsg)
        {
            bool isValid = true;
            // The text check comes first; the bit box only matters once the TLP is well formed.
            if (!ValidateEditableTLPText())
            {
                if (showedErrMsg)
                {
                    Msg_InvalidTLP();
                }
                isValid = false;
            }
            else
            {
                switch (editorFilter)
                {
                    case "BIT_R":
                    case "BIT_RW":
                    case "BIT_R_RW":
                        // In free-form mode, bit filters require the bit box checked and word
                        // filters require it clear; the data-type combo is not consulted.
                        if (!emersonTCEDlg.editableTLP_BitCheckBox.Checked)
                        {
                            if (showedErrMsg)
                            {
                                Msg_InvalidDeviceAddress();
                            }
                            isValid = false;
                        }
                        break;
                    case "WORD_R":
                    case "WORD_RW":
                    case "WORD_R_RW":
                        if (emersonTCEDlg.editableTLP_BitCheckBox.Checked)
                        {
                            if (showedErrMsg)
                            {
                                Msg_InvalidDeviceAddress();
                            }
                            isValid = false;
                        }
                        break;
                    // Unlike ValidateSelectedTLP, an unrecognised filter leaves isValid true.
                    case "ALL":
                        isValid = true;
                        break;
                }
            }
            return isValid;
        }
        /// <summary>
        /// 验证编辑后的TLP文本是否合法
        /// </summary>
        /// <returns>是否验证成功</returns>
        private bool ValidateEditableTLPText()
        {
            bool isValid = true;
            // Only free-form mode has typed text to check; in list mode this returns true.
            if (emersonTCEDlg.editableTLP_InputTLPCheckBox.Checked)
            {
                // Three comma-separated digit runs with no spaces, e.g. "5,234,9"; each must then
                // be 0–255, so "5,300,9" fails.
                Regex valid = new Regex(@"^\d+\,\d+\,\d+$", RegexOptions.CultureInvariant);
                string TLPText = emersonTCEDlg.editableTLP_TLPTextBox.Text;
                if (valid.IsMatch(TLPText))
                {
                    foreach (string text in TLPText.Split(','))
                    {
                        // The regex guarantees digits, but a run too long for int makes int.Parse
                        // throw OverflowException to the caller.
                        int num = int.Parse(text);
                        if (num < 0 || num > 255)
                        {
                            isValid = false;
                            break;
                        }
                    }
                }
                else
                {
                    isValid = false;
                }
            }
            return isValid;
        }
        /// <summary>
        /// 从TCE Editor dialog中获得Device的字符串
        /// </summary>
        /// <returns>device的字符串</returns>
        public string GetTLPString()
        {
            string treviewStr = string.Empty;
            // Read before the branch, but only list mode uses it; free-form mode takes the
            // location from the typed text.
            string location = emersonTCEDlg.locationNum.Value.ToString();
            if (!emersonTCEDlg.editableTLP_InputTLPCheckBox.Checked)
            {
                // Uses the full node texts, e.g. "5 X.9 Y[234]" or, for a bit child, "5 X.9
                // Y.2[234]"; both trees need a selected node.
                treviewStr += $@"{emersonTCEDlg.pointTypeListBox.SelectedNode.Text}.{emersonTCEDlg.parameterListBox.SelectedNode.Text}[{location}]";
            }
            else
            {
                // The typed order is point type, location, parameter, e.g. "5,234,9".
                string[] TLPs = emersonTCEDlg.editableTLP_TLPTextBox.Text.Split(',');
                string dataType = emersonTCEDlg.editableTLP_DataTypeCombo.SelectedItem.ToString();
                int bit = emersonTCEDlg.editableTLP_BitNum.Value;
                bool isBit = emersonTCEDlg.editableTLP_BitCheckBox.Checked;
                // Fewer than three parts returns an empty string; parts after the third are
                // ignored.
                if (TLPs.Length > 2)
                {
                    treviewStr = GetTLPStringEditableTLP(TLPs[0], TLPs[1], TLPs[2], dataType, bit, isBit);
                }
            }
            return treviewStr;
        }
        /// <summary>
        /// Get Emerson TLP String
        /// </summary>
        /// <param name="pointType">pointType</param>
        /// <param name="location">location</param>
        /// <param name="parameter">parameter</param>
        /// <param name="dataType">变量类型,比如USINT,UINT,LSING,INT,Real,UDINT,SINT,USINT</param>
        /// <param name="bit">如果是bit类型，比如OS_1.2.3.4 等级类型</param>
        /// <param name="isBit">isBit</param>
        /// <returns>字符串类型的TLP string</returns>
        public string GetTLPStringEditableTLP(string pointType, string location, string parameter, string dataType, int bit, bool isBit)
        {
            // A protocol-name match wins, e.g. point type 5, parameter 9 and type INT may become
            // "5 X.9 Y[234]" with no type suffix.
            string tlpText = changeTLPtoPointTypeAndParameter(pointType, location, parameter, dataType, bit, isBit);
            if (string.Empty.Equals(tlpText))
            {
                // Otherwise the numeric form is built with a ':type' suffix, e.g. "5.9[234]:INT"
                // or, with bit 2, "5.9.2[234]:INT", the shapes EditableWordRegex and
                // EditableBitRegex match.
                if (!isBit)
                {
                    tlpText += $@"{pointType}.{parameter}[{location}]:{dataType}";
                }
                else
                {
                    tlpText += $@"{pointType}.{parameter}.{bit}[{location}]:{dataType}";
                }
            }
            return tlpText;
        }
        /// <summary>
        /// 将TLP中pointType和ParameterName Index改成对应的pointType和ParameterName
        /// ROC protocol中对应的名字都和ROC中的Index是匹配的
        /// </summary>
        /// <param name="pointType">p</param>
        /// <param name="location">l</param>
        /// <param name="parameter">p</param>
        /// <param name="dataType">d</param>
        /// <param name="bit">b</param>
        /// <param name="isBit">c</param>
        /// <returns>s</returns>
        private string changeTLPtoPointTypeAndParameter(string pointType, string location, string parameter, string dataType, int bit, bool isBit)
        {
            string EmersonTLPSting = string.Empty;
            foreach (PointType rocptkey in this.rocProtocolFile.Keys)
            {
                // Point-type tags are matched by their leading number and a space, so "5" matches
                // "5 X" but not "50 X"; the first match in dictionary order is used.
                if (rocptkey.tag.StartsWith(pointType + STRING_SPACE))
                {
                    foreach (Parameter parameterKey in rocProtocolFile[rocptkey])
                    {
                        if (!isBit)
                        {
                            // Word case: the parameter tag must start with the number and a space,
                            // and its data type must start with the given type, e.g. "INT" against
                            // "INT[2]".
                            if (parameterKey.tag.StartsWith(parameter + STRING_SPACE) && parameterKey.dataType.StartsWith(dataType))
                            {
                                EmersonTLPSting += $@"{rocptkey.tag}.{parameterKey.tag}[{location}]";
                                return EmersonTLPSting;
                            }
                        }
                        else
                        {
                            // Bit case: only child parameters are searched; a child tag must start
                            // with the parameter number and a space and end with the bit number,
                            // and the first such child in file order is returned.
                            List<Parameter> childParameters = parameterKey.childParameter;
                            if (childParameters != null)
                            {
                                foreach (Parameter childParameter in childParameters)
                                {
                                    if (childParameter.tag.StartsWith(parameter + STRING_SPACE) && childParameter.tag.EndsWith(bit.ToString()) && childParameter.dataType.StartsWith(dataType))
                                    {
                                        EmersonTLPSting += $@"{rocptkey.tag}.{childParameter.tag}[{location}]";
                                        return EmersonTLPSting;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Empty when nothing matches, which GetTLPStringEditableTLP and Init both test for.
            return EmersonTLPSting;
        }
        /// <summary>
        /// 验证Emerson类型的Device string
        /// </summary>
        /// <param name="deviceText">device string</param>
        /// <param name="deviceTypeFilter">Device 类型过滤器</param>
        /// <returns>Boolean值</returns>
        public bool ValidateDeviceString(string deviceText, string deviceTypeFilter)
        {
            bool valid = false;
            // Needs a ':' with at least one character after it.
            if (deviceText.Contains(":") && deviceText.Length > deviceText.IndexOf(":".ToCharArray()[0]) + 1)
            {
                // The host part is the text before the first ':', trimmed; e.g. "CPU_0:
                // 5.9[239]:INT" gives "CPU_0" and, below, the TLP "5.9[239]:INT".
                string hostNum = deviceText.Split(":".ToCharArray()[0])[0].ToString().Trim();
                // Both TCEManager's host-number check and a ROC Protocol document for that name
                // are required.
                if (TCEManager.Instance.ValidateHostNumber(hostNum)
                    && ValidateEmersonExternalName(hostNum))
                {
                    string TLPStr = deviceText.Substring(deviceText.IndexOf(":".ToCharArray()[0]) + 1).Trim();
                    valid = this.ValidateTLPString(TLPStr, deviceTypeFilter);
                }
            }
            return valid;
        }
        /// <summary>
        /// 验证External Device的名称
        /// </summary>
        /// <param name="externalName">external device name</param>
        /// <returns>验证结果</returns>
        private bool ValidateEmersonExternalName(string externalName)
        {
            bool valid = false;
            // Document keys are matched by substring, either ":name" or " name:". A name that is a
            // prefix of another name can match that other document. In editor mode the names are
            // those of the editor program files.
            string vaildStr1 = ":" + externalName;
            string vaildStr2 = " " + externalName + ":";
            string tlpStr = string.Empty;
            // Editor documents are searched while an editor document is active, the regular
            // documents otherwise.
            Dictionary<string, Data.Core.Document> documents = TCEManager.Instance.DocMgr.activeEditorDocument == null ? TCEManager.Instance.DocMgr.Documents : TCEManager.Instance.DocMgr.EditorDocuments;
            foreach (string tmp in documents.Keys)
            {
                if (tmp.Contains(vaildStr1) || tmp.Contains(vaildStr2))
                {
                    // Only a matching document whose program's host PLC is "ROC Protocol" counts,
                    // and the first one found ends the search.
                    if (documents[tmp].PrgFile.HostPLCName.Equals("ROC Protocol"))
                    {
                        valid = true;
                        break;
                    }
                }
            }
            return valid;
        }

        /// <summary>
        /// Validate a emerson tlp string
        /// </summary>
        /// <param name="TLPStr">tlp string</param>
        /// <param name="deviceTypeFilter">device type filter</param>
        /// <returns>whether it is valid or not</returns>
        public bool ValidateTLPString(string TLPStr, string deviceTypeFilter)
        {
            bool valid = false;
            // The named form is tried first; the numeric form is checked only when the named check
            // returns false.
            if (ValidateTLPStringInNotEditableTLP(TLPStr, deviceTypeFilter) || ValidateTLPStringInEditableTLP(TLPStr, deviceTypeFilter))
            {
                valid = true;
            }
            return valid;
        }
        /// <summary>
        /// Is TLP String is in editable regexp format
        /// </summary>
        /// <param name="TLPStr">TLP string</param>
        /// <param name="deviceTypeFilter">device type filter</param>
        /// <returns></returns>
        private bool ValidateTLPStringInEditableTLP(string TLPStr, string deviceTypeFilter)
        {
            bool valid = false;
            // Only strings with a ':type' suffix qualify, and the text after the first ':' must be
            // a known type, e.g. "5.9[239]:INT" needs the key "INT (INT)".
            if (TLPStr.Contains(":"))
            {
                string dataType = TLPStr.Substring(TLPStr.IndexOf(':') + 1);
                dataType = string.Format("{0} ({0})", dataType);
                if (plcDevice.Keys.Contains(dataType))
                {
                    string tmpStr = TLPStr.Substring(0, TLPStr.IndexOf(':'));
                    // Bit or word is decided by the shape of the address, not by the data type's
                    // WordBit; an unknown filter leaves valid false.
                    switch (deviceTypeFilter)
                    {
                        case "BIT_R":
                        case "BIT_RW":
                        case "BIT_R_RW":
                            valid = ValidateBitStr(tmpStr);
                            break;
                        case "WORD_R":
                        case "WORD_RW":
                        case "WORD_R_RW":
                            valid = ValidateWordStr(tmpStr);
                            break;
                        case "ALL":
                            if (ValidateBitStr(tmpStr) || ValidateWordStr(tmpStr))
                            {
                                valid = true;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            return valid;
        }
        /// <summary>
        /// Validate Emerson Bit String
        /// </summary>
        /// <param name="bitStr">bit string</param>
        /// <returns>bool value</returns>
        private bool ValidateBitStr(string bitStr)
        {
            bool valid = false;
            // Four numbers in the shape a.b.c[d], with no type suffix.
            Regex valid1 = new Regex(@"^\d+\.\d+\.\d+\[\d+\]$", RegexOptions.CultureInvariant);
            if (valid1.IsMatch(bitStr))
            {
                // Splitting "5.9.2[239]" on '[', ']' and '.' gives "5", "9", "2", "239" and a
                // trailing empty string, so at least four parts are expected.
                string[] nums = bitStr.Split('[', ']', '.');
                int input = 0;
                int output = 0;
                int seg = 0;
                int addr = 0;
                // TryParse returns false instead of throwing on numbers too large for int, so such
                // input is just invalid.
                if (nums.Length > 3 && int.TryParse(nums[0], out input)
                    && int.TryParse(nums[1], out output)
                    && int.TryParse(nums[2], out seg)
                    && int.TryParse(nums[3], out addr))
                {
                    // seg, the third number, is limited to 0–31 and the others to 0–255;
                    // "5.9.34[239]" fails because 34 exceeds 31.
                    if (0 <= input && input <= 255
                        && 0 <= output && output <= 255
                        && 0 <= addr && addr <= 255
                        && 0 <= seg && seg <= 31)
                    {
                        valid = true;
                    }
                }
            }
            return valid;
        }
        /// <summary>
        /// Validate Emerson Word String
        /// </summary>
        /// <param name="wordStr">word string</param>
        /// <returns>bool value</returns>
        private bool ValidateWordStr(string wordStr)
        {
            bool valid = false;
            Regex valid1 = new Regex(@"^\d+\.\d+\[\d+\]$", RegexOptions.CultureInvariant);
            if (valid1.IsMatch(wordStr))
            {
                // E.g. "5.9[239]" gives "5", "9", "239" and an empty string; all three numbers
                // must be 0–255.
                string[] nums = wordStr.Split('[', ']', '.');
                int input = 0;
                int output = 0;
                int addr = 0;
                if (nums.Length > 2 && int.TryParse(nums[0], out input)
                    && int.TryParse(nums[1], out output)
                    && int.TryParse(nums[2], out addr))
                {
                    if (0 <= input && input <= 255
                        && 0 <= output && output <= 255
                        && 0 <= addr && addr <= 255)
                    {
                        valid = true;
                    }
                }
            }
            return valid;
        }
        /// <summary>
        /// Is TLP String is in Not Editable regexp format
        /// </summary>
        /// <param name="TLPStr">TLP string</param>
        /// <param name="deviceTypeFilter">device type filter</param>
        /// <returns>bool value</returns>
        private bool ValidateTLPStringInNotEditableTLP(string TLPStr, string deviceTypeFilter)
        {
            bool valid = false;
            // The same two patterns as NotEditableBitRegex and NotEditableWordRegex.
            Regex validInternalRegForm1 = new Regex(@"^.+\..+\.\d+\[\d+\]$", RegexOptions.CultureInvariant);
            Regex validInternalRegForm2 = new Regex(@"^.+\.\d+.+\[\d+\]$", RegexOptions.CultureInvariant);
            if (validInternalRegForm1.IsMatch(TLPStr) || validInternalRegForm2.IsMatch(TLPStr))
            {
                // The location comes from the last bracket pair and must be 0–255; int.Parse
                // throws on a value too large for int.
                string number = TLPStr.Substring(TLPStr.LastIndexOf('[') + 1, TLPStr.LastIndexOf(']') - TLPStr.LastIndexOf('[') - 1);
                if (0 <= int.Parse(number) && int.Parse(number) <= 255)
                {
                    // The point type is the text before the first '.', the parameter everything
                    // between it and the last '['; "5 X.9 Y.2[3]" gives "5 X" and "9 Y.2".
                    string pointType = TLPStr.Substring(0, TLPStr.IndexOf('.'));
                    string parameterStr = TLPStr.Substring(TLPStr.IndexOf('.') + 1);
                    parameterStr = parameterStr.Substring(0, parameterStr.LastIndexOf('['));
                    foreach (PointType keyPointType in rocProtocolFile.Keys)
                    {
                        // Tags are compared exactly here, unlike the prefix matching in
                        // changeTLPtoPointTypeAndParameter, so the address must use the full tags
                        // as GetTLPString writes them in list mode.
                        if (keyPointType.tag.Equals(pointType))
                        {
                            foreach (Parameter parameter in rocProtocolFile[keyPointType])
                            {
                                if (parameter.tag.Equals(parameterStr))
                                {
                                    // The parameter's data type is cut at '[', which it must
                                    // contain, and checked against the filter without a message
                                    // box; the first matching tag decides the result.
                                    string dataType = parameter.dataType;
                                    dataType = dataType.Substring(0, dataType.IndexOf('['));
                                    return ValidateSelectedTLP(deviceTypeFilter, parameterStr, dataType, false);
                                }
                                else if (parameter.childParameter != null)
                                {
                                    // Bit children are searched only under a parameter whose own
                                    // tag did not match.
                                    foreach (Parameter bitParameter in parameter.childParameter)
                                    {
                                        if (bitParameter.tag.Equals(parameterStr))
                                        {
                                            string dataType = bitParameter.dataType;
                                            dataType = dataType.Substring(0, dataType.IndexOf('['));
                                            return ValidateSelectedTLP(deviceTypeFilter, parameterStr, dataType, false);
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }
            // False when no tag matches or the location is out of range.
            return valid;
        }

        #endregion Methods
        #region event hanlders
        /// <summary>
        /// 处理parameterListBox aftert select 事件
        /// </summary>
        /// <param name="sender">事件的发送者,属性值:parameterListBox</param>
        /// <param name="e">事件变量</param>
        private void parameterListBox_AfterSelect(object sender, EventArgs e)
        {
            try
            {
                // Guards against being raised while no parameter node is selected.
                if (this.emersonTCEDlg.parameterListBox.SelectedNode != null)
                {
                    // Data type first, then the read-only TLP text built from both tree selections
                    // and the location.
                    reflashDataType(this.emersonTCEDlg.parameterListBox.SelectedNode);
                    reflashTLPText();
                }
            }
            catch (Exception exp)
            {
                // Exceptions, e.g. from reflashTLPText when a node text has no space, are logged
                // rather than shown.
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(exp.Message, exp.StackTrace), null);
            }
        }

        /// <summary>
        /// 处理pointType aftert select 事件
        /// </summary>
        /// <param name="sender">事件的发送者,属性值:pointTypeListBox</param>
        /// <param name="e">事件变量</param>
        private void pointTypeListBox_AfterSelect(object sender, EventArgs e)
        {
            try
            {
                if (this.emersonTCEDlg.pointTypeListBox.SelectedNode != null)
                {
                    foreach (PointType keypt in rocProtocolFile.Keys)
                    {
                        // Point types are matched by full tag text, which is also the node text
                        // set in InitDefaultValue.
                        if (this.emersonTCEDlg.pointTypeListBox.SelectedNode.Text.Equals(keypt.tag))
                        {
                            List<Parameter> parameterList = rocProtocolFile[keypt];
                            // Cleared before the new list is added so parameters of the previous
                            // point type do not remain.
                            emersonTCEDlg.parameterListBox.Nodes.Clear();
                            addParameter(emersonTCEDlg.parameterListBox.Nodes, parameterList);
                            // A non-empty Parameter means Init is restoring a saved address;
                            // otherwise the first parameter is selected.
                            if (!string.IsNullOrEmpty(this.Parameter))
                            {
                                if (!string.IsNullOrEmpty(this.Bit))
                                {
                                    // Bit children are named parameter.bit after Node2Parameter,
                                    // e.g. "9 Y" and "2" form "9 Y.2".
                                    this.Parameter = this.Parameter + "." + this.Bit;
                                }
                                // Searches child nodes too, so a bit child is found; when nothing
                                // matches, no parameter is selected.
                                TreeNode[] tmpNodes = emersonTCEDlg.parameterListBox.Nodes.Find(this.Parameter, true);
                                if (tmpNodes.Length > 0)
                                {
                                    emersonTCEDlg.parameterListBox.SelectedNode = tmpNodes[0];
                                }
                                if (this.Location != -1)
                                {
                                    // Raises locationNum_ValueChanged when the value changes,
                                    // which refreshes the TLP text.
                                    emersonTCEDlg.locationNum.Value = this.Location;
                                }
                                // Clears the pending values so later user selections of point
                                // types take the default branch below.
                                DeInitializeTLPValues();
                            }
                            else
                            {
                                // Needs at least one parameter; with none, Nodes[0] throws and the
                                // catch logs it.
                                emersonTCEDlg.parameterListBox.SelectedNode = emersonTCEDlg.parameterListBox.Nodes[0];
                            }
                            break;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(exp.Message, exp.StackTrace), null);
            }
        }
        /// <summary>
        /// 释放PointType 和Location
        /// </summary>
        private void DeInitializeTLPValues()
        {
            // DataType is left as it was.
            this.PointType = string.Empty;
            this.Parameter = string.Empty;
            this.Bit = string.Empty;
            this.Location = -1;
        }
        /// <summary>
        /// 添加Parameter的List
        /// </summary>
        /// <param name="Nodes">父parameter</param>
        /// <param name="parameterList">parameter的列表</param>
        private void addParameter(TreeNodeCollection Nodes, List<Parameter> parameterList)
        {
            // Recursive, so bit children become child nodes of their parameter.
            foreach (Parameter key in parameterList)
            {
                TreeNode treeNode = Nodes.Add(key.tag);
                // Tag carries the data type that reflashDataType shows; Name is the tag so Find
                // can locate the node.
                treeNode.Tag = key.dataType;
                treeNode.Name = key.tag;
                if (key.childParameter != null)
                {
                    addParameter(treeNode.Nodes, key.childParameter);
                }
            }
        }

        //以下是inputLayout的代码
        /// <summary>
        /// 处理editableTLP_InputTLPCheckBox checked change 事件，线路点击Free Form TLP check box
        /// </summary>
        /// <param name="sender">事件的发送者,属性值:editableTLP_InputTLPCheckBox</param>
        /// <param name="e">事件变量</param>
        private void editableTLP_InputTLPCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.emersonTCEDlg.editableTLP_InputTLPCheckBox.Checked)
                {
                    this.emersonTCEDlg.editableTLP_TLPLbl.Enabled = true;
                    this.emersonTCEDlg.editableTLP_TLPTextBox.Enabled = true;
                    this.emersonTCEDlg.editableTLP_BitCheckBox.Enabled = true;
                    this.emersonTCEDlg.editableTLP_BitNum.Enabled = true;
                    this.emersonTCEDlg.editableTLP_DataTypeLbl.Enabled = true;
                    this.emersonTCEDlg.editableTLP_DataTypeCombo.Enabled = true;
                    // In free-form mode the trees and location are disabled, so the address comes
                    // only from the typed text.
                    this.emersonTCEDlg.locationNum.Enabled = false;
                    this.emersonTCEDlg.pointTypeListBox.Enabled = false;
                    this.emersonTCEDlg.parameterListBox.Enabled = false;
                }
                else
                {
                    this.emersonTCEDlg.editableTLP_TLPLbl.Enabled = false;
                    this.emersonTCEDlg.editableTLP_TLPTextBox.Enabled = false;
                    this.emersonTCEDlg.editableTLP_BitCheckBox.Enabled = false;
                    this.emersonTCEDlg.editableTLP_BitNum.Enabled = false;
                    this.emersonTCEDlg.editableTLP_DataTypeLbl.Enabled = false;
                    this.emersonTCEDlg.editableTLP_DataTypeCombo.Enabled = false;
                    this.emersonTCEDlg.locationNum.Enabled = true;
                    this.emersonTCEDlg.pointTypeListBox.Enabled = true;
                    this.emersonTCEDlg.parameterListBox.Enabled = true;
                    //设定默认值
                    this.emersonTCEDlg.editableTLP_TLPTextBox.Text = TLPTEXTBOX_DEFAULT_VALUE;
                    this.emersonTCEDlg.editableTLP_BitCheckBox.Checked = false;
                    this.emersonTCEDlg.editableTLP_DataTypeCombo.SelectedIndex = 8;
                }
                // Called directly because the enabling above turns the bit number on
                // unconditionally and the bit box may not have changed to raise its own event;
                // this makes the bit number follow the bit box.
                editableTLP_BitCheckBox_CheckedChanged(sender, e);
            }
            catch (Exception exp)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(exp.Message, exp.StackTrace), null);
            }
        }
        /// <summary>
        /// 处理editableTLP_BitCheckBox checked change 事件，线路点击free form TLP bit check box
        /// </summary>
        /// <param name="sender">事件的发送者,属性值:editableTLP_BitCheckBox</param>
        /// <param name="e">事件变量</param>
        private void editableTLP_BitCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Checking the bit box always resets the number to 0, which is why Init writes the
                // parsed bit afterwards.
                if (this.emersonTCEDlg.editableTLP_BitCheckBox.Checked)
                {
                    this.emersonTCEDlg.editableTLP_BitNum.Enabled = true;
                    this.emersonTCEDlg.editableTLP_BitNum.Value = 0;
                    this.emersonTCEDlg.editableTLP_BitNum.Text = DEFAULT_VALUE_0;
                }
                else
                {
                    this.emersonTCEDlg.editableTLP_BitNum.Enabled = false;
                    // Null text leaves the disabled bit number blank; GetTLPString reads its
                    // Value, not its Text.
                    this.emersonTCEDlg.editableTLP_BitNum.Text = null;
                }
            }
            catch (Exception exp)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(exp.Message, exp.StackTrace), null);
            }
        }

        /// <summary>
        /// 处理locationNum ValueChanged 事件
        /// </summary>
        /// <param name="sender">事件的发送者,属性值:locationNum</param>
        /// <param name="e">事件变量</param>
        private void locationNum_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Any change of location rebuilds the read-only TLP text from the current tree
                // selections.
                reflashTLPText();
            }
            catch (Exception exp)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(exp.Message, exp.StackTrace), null);
            }
        }
        /// <summary>
        /// 刷新数据类型
        /// </summary>
        /// <param name="treenode">treenode为parameterListBox中的TreeNode数据</param>
        private void reflashDataType(TreeNode treenode)
        {
            // Tag holds the parameter's data type string, as set in addParameter.
            this.emersonTCEDlg.dataTypeTextBox.Text = (string)treenode.Tag;
        }
        /// <summary>
        /// 刷新TLP text
        /// </summary>
        private void reflashTLPText()
        {
            // Keeps the text before the first space, e.g. "5" from "5 X"; a node text without a
            // space makes Substring throw, which the calling handler logs.
            string PointType = emersonTCEDlg.pointTypeListBox.SelectedNode.Text.Substring(0, emersonTCEDlg.pointTypeListBox.SelectedNode.Text.IndexOf(' '));
            // A null location text becomes "0".
            string location = emersonTCEDlg.locationNum.Text == null? DEFAULT_VALUE_0 : emersonTCEDlg.locationNum.Text;
            // For a bit child such as "9 Y.2" this keeps only "9", so the bit does not appear in
            // this text.
            string parameter = this.emersonTCEDlg.parameterListBox.SelectedNode.Text.Substring(0, this.emersonTCEDlg.parameterListBox.SelectedNode.Text.IndexOf(' '));
            // The result looks like "5,234,9", the same order as the free-form text.
            this.emersonTCEDlg.tLPTextBox.Text = string.Format("{0},{1},{2}", PointType, location, parameter);
        }
        #endregion event hanlders
        #region Message
        /// <summary>
        /// 错误信息：无效的设备地址
        /// </summary>
        private void Msg_InvalidDeviceAddress()
        {
            //Invalid device, please verify
            string message = Common.Multilang.ResourceManager.Instance.GetString("EMERSON_ERRORMSG_INVALID_DEVICE_ADDRESS");
            // Both error messages share this title resource.
            string caption = Common.Multilang.ResourceManager.Instance.GetString("WNV_ERROR_TITLE_0");
            System.Windows.Forms.MessageBox.Show(message, caption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        }
        /// <summary>
        /// 错误信息：无效的TLP指令
        /// </summary>
        private void Msg_InvalidTLP()
        {
            //Invalid TLP, please verify
            string message = Common.Multilang.ResourceManager.Instance.GetString("EMERSON_ERRORMSG_INVALID_TLP");
            string caption = Common.Multilang.ResourceManager.Instance.GetString("WNV_ERROR_TITLE_0");
            System.Windows.Forms.MessageBox.Show(message, caption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

        }
        #endregion Message
    }
}
