/*
 * Serializable data models for a tag browser: programs holding trees of tag names, user-defined
 * and array data types, add-on instruction definitions, a controller with plug-in and expansion
 * modules, and records of used addresses. ABTagInformation is the root object; its constructor
 * reorders the supplied dictionaries by key and puts the "Controller" program first. Each
 * UserProgram holds UserTagName trees linked in both directions, and a tag's read-only and system
 * flags are taken from its parent when it is built. ABBInformation and ABTagInformation each keep
 * an integer counter that issues sequential IDs. The copy constructors rebuild nested tag, program
 * and module objects, but some references are still shared.
 */
using System.Linq;

namespace VELRELIN.ICore.Data
{
    [System.Serializable]
    public class ABBInformation
    {
        /// <summary>
        /// Last address ID issued. NextAddressID increments it before returning, so a fresh
        /// instance issues 1, then 2, and so on.
        /// </summary>
        private int addressID;

        /// <summary>
        /// Backing field for UnUsedTagIDDict. Nothing here initializes it, so it stays null until a
        /// caller assigns it.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, int> unUsedTagIDDict;

        /// <summary>
        /// Every read of the getter increments the counter, so reading it twice uses up two IDs.
        /// The setter stores the last-issued value: after setting 10, the next read returns 11.
        /// </summary>
        public int NextAddressID
        {
            get
            {
                return ++this.addressID;
            }
            set
            {
                this.addressID = value;
            }

        }

        /// <summary>
        /// Reads the counter without advancing it. Right after NextAddressID returned 11, this
        /// returns 11.
        /// </summary>
        public int CurrentAddressID
        {
            get
            {
                return this.addressID;
            }

        }

        public System.Collections.Generic.Dictionary<int, UsedInformation> UsedInfo { get; set; } = new System.Collections.Generic.Dictionary<int, UsedInformation>();

        public System.Collections.Generic.Dictionary<int, System.String> ConfigureApplication { get; set; } = new System.Collections.Generic.Dictionary<int, System.String>();

        public System.Collections.Generic.Dictionary<int, int> UnUsedTagIDDict { get { return unUsedTagIDDict; } set { unUsedTagIDDict = value; } }

        /// <summary>
        /// Stores the caller's dictionary itself rather than a copy, so later edits on either side
        /// are shared. A null argument leaves ConfigureApplication null.
        /// </summary>
        public ABBInformation(System.Collections.Generic.Dictionary<int,System.String> configAppNoName)
        {
            this.ConfigureApplication.Clear();

            this.ConfigureApplication = configAppNoName;
        }

    }

    #region UsedInformation

    /// <summary>
    /// One used address: application, array and register numbers plus a data type, with a display
    /// name built from them.
    /// </summary>
    [System.Serializable]
    public class UsedInformation
    {
        private int id;
        string deviceName;
        private string dataType;
        private int appNumber;
        private int arraynumber;
        private int registernumber;

        public int AppNumber { get { return appNumber; } set { appNumber = value; } }

        public int ArrayNumber { get { return arraynumber; } set { arraynumber = value; } }

        public int RegisterNumber { get { return registernumber; } set { registernumber = value; } }


        /// <summary>
        /// DeviceName is computed once here from the defaults, giving "0.0.0:Byte". It is not
        /// recomputed when AppNumber, ArrayNumber, RegisterNumber or DataType change later; it only
        /// changes when DeviceName is assigned.
        /// </summary>
        public UsedInformation()
        {
            this.id = -1;
            this.appNumber = 0;
            this.arraynumber = 0;
            this.registernumber = 0;
            this.dataType = "Byte";
            this.deviceName = GetDeviceName();
        }

        public int ID { get { return id; } set { id = value; } }

        public string DeviceName { get { return deviceName; } set { deviceName = value; } }

        public string DataType { get { return dataType; } set { dataType = value; } }

        /// <summary>
        /// Builds "App.Array.Register:DataType" from the current property values. For example,
        /// AppNumber 2, ArrayNumber 5, RegisterNumber 12 and DataType "Word" give "2.5.12:Word".
        /// </summary>
        public System.String GetDeviceName()
        {
            return (this.AppNumber.ToString() + "." + ArrayNumber.ToString() + "." + RegisterNumber.ToString() + ":" + DataType);
        }




    }
    #endregion

    #region ABMicro800Controller

    /// <summary>
    /// A controller described by its I/O point counts and slot counts, with one module entry per
    /// plug-in or expansion slot.
    /// </summary>
    [System.Serializable]
    public class ABMicro800Controller
    {
        private int id = 0;
        private string name = string.Empty;
        private string series = string.Empty;
        private int digitalInputs = 0;
        private int digitalOutputs = 0;
        private int analogInputs = 0;
        private int analogOutputs = 0;
        private int pluginSlot = 0;
        private int expansionSlot = 0;
        private System.Collections.Generic.List<ABMicro800Module> pluginModules = new System.Collections.Generic.List<ABMicro800Module>();
        private System.Collections.Generic.List<ABMicro800Module> expansionModules = new System.Collections.Generic.List<ABMicro800Module>();

        public int ID { get { return this.id; } set { this.id = value; } }
        public System.String Name { get { return this.name; } set { this.name = value; } }
        public System.String Series { get { return this.series; } set { this.series = value; } }
        public int DigitalInputs { get { return digitalInputs; } set { digitalInputs = value; } }
        public int DigitalOutputs { get { return digitalOutputs; } set { digitalOutputs = value; } }
        public int AnalogInputs { get { return analogInputs; } set { analogInputs = value; } }
        public int AnalogOutputs { get { return analogOutputs; } set { analogOutputs = value; } }
        /// <summary>
        /// Raising the slot count appends one default ABMicro800Module per new slot: going from 2
        /// to 5 adds three. Lowering it removes nothing, so PluginModules can end up with more
        /// entries than PluginSlot. Growth starts from the old slot count, not from the list's
        /// actual length.
        /// </summary>
        public int PluginSlot
        {
            get
            {
                return pluginSlot;
            }
            set
            {
                if (pluginSlot < value)
                {
                    for (int i = pluginSlot; i < value; i++)
                    {
                        pluginModules.Add(new ABMicro800Module());
                    }
                }
                pluginSlot = value;
            }
        }
        /// <summary>
        /// Same growth rule as PluginSlot, applied to expansionModules: raising the count appends
        /// default modules, and lowering it keeps the existing ones.
        /// </summary>
        public int ExpansionSlot
        {
            get
            {
                return expansionSlot;
            }
            set
            {
                if (expansionSlot < value)
                {
                    for (int i = expansionSlot; i < value; i++)
                    {
                        expansionModules.Add(new ABMicro800Module());
                    }
                }
                expansionSlot = value;
            }

        }
        /// <summary>
        /// Replacing either list does not change PluginSlot or ExpansionSlot, so the counts and
        /// list lengths can differ.
        /// </summary>
        public System.Collections.Generic.List<ABMicro800Module> PluginModules { get { return pluginModules; } set { pluginModules = value; } }
        public System.Collections.Generic.List<ABMicro800Module> ExpansionModules { get { return expansionModules; } set { expansionModules = value; } }


        #region Constructors
        public ABMicro800Controller()
        {
            id = 0;
            name = string.Empty;
            series = string.Empty;
            digitalInputs = 0;
            digitalOutputs = 0;
            analogInputs = 0;
            analogOutputs = 0;
            pluginSlot = 0;
            expansionSlot = 0;
            pluginModules = new System.Collections.Generic.List<ABMicro800Module>();
            expansionModules = new System.Collections.Generic.List<ABMicro800Module>();
        }
        /// <summary>
        /// Slot counts are written to the fields directly, bypassing the property setters, so no
        /// default modules are added for them. The module lists hold only the modules passed in,
        /// and those are the same objects rather than copies. A null list leaves the corresponding
        /// list empty.
        /// </summary>
        public ABMicro800Controller(int familyId, int id, string name, string series, int digitalInputs, int digitalOutputs, int analogInputs, int analogOutputs, int pluginSlot, int expansionSlot,
            System.Collections.Generic.List<ABMicro800Module> pluginModules,
            System.Collections.Generic.List<ABMicro800Module> expansionModules)
        {
            this.id = id;
            this.name = name;
            this.series = series;
            this.digitalInputs = digitalInputs;
            this.digitalOutputs = digitalOutputs;
            this.analogInputs = analogInputs;
            this.analogOutputs = analogOutputs;
            this.pluginSlot = pluginSlot;
            this.expansionSlot = expansionSlot;

            if (pluginModules != null)
            {
                this.pluginModules.AddRange(pluginModules);
            }
            if (expansionModules != null)
            {
                this.expansionModules.AddRange(expansionModules);
            }

        }
        /// <summary>
        /// Copy constructor. Scalar fields are copied, and each module is cloned through the
        /// ABMicro800Module copy constructor, so the two controllers share no module objects. A
        /// null source leaves every field at its initializer default.
        /// </summary>
        public ABMicro800Controller(VELRELIN.ICore.Data.ABMicro800Controller aBMicro800ControllerCDC)
        {
            if (aBMicro800ControllerCDC != null)
            {
                this.id = aBMicro800ControllerCDC.id;
                this.name = aBMicro800ControllerCDC.name;
                this.series = aBMicro800ControllerCDC.series;
                this.digitalInputs = aBMicro800ControllerCDC.digitalInputs;
                this.digitalOutputs = aBMicro800ControllerCDC.digitalOutputs;
                this.analogInputs = aBMicro800ControllerCDC.analogInputs;
                this.analogOutputs = aBMicro800ControllerCDC.analogOutputs;
                this.pluginSlot = aBMicro800ControllerCDC.pluginSlot;
                this.expansionSlot = aBMicro800ControllerCDC.expansionSlot;
                this.pluginModules = new System.Collections.Generic.List<ABMicro800Module>();
                aBMicro800ControllerCDC.pluginModules.ForEach(pl => this.pluginModules.Add(new ABMicro800Module(pl)));
                this.expansionModules = new System.Collections.Generic.List<ABMicro800Module>();
                aBMicro800ControllerCDC.expansionModules.ForEach(el => this.expansionModules.Add(new ABMicro800Module(el)));
            }
        }
        #endregion
    }
    #endregion

    #region ABMicro800Module

    [System.Serializable]
    public class ABMicro800Module
    {
        private int id = 0;
        private string name = string.Empty;
        private int digitalInputs = 0;
        private int digitalOutputs = 0;
        private int analogInputs = 0;
        private int analogOutputs = 0;
        private int status = 0;
        private int control = 0;
        private string type = string.Empty;

        public int ID { get { return this.id; } set { this.id = value; } }
        public System.String Name { get { return this.name; } set { this.name = value; } }
        public int DigitalInputs { get { return digitalInputs; } set { digitalInputs = value; } }
        public int DigitalOutputs { get { return digitalOutputs; } set { digitalOutputs = value; } }
        public int AnalogInputs { get { return analogInputs; } set { analogInputs = value; } }
        public int AnalogOutputs { get { return analogOutputs; } set { analogOutputs = value; } }
        public int Status { get { return status; } set { status = value; } }
        public int Control { get { return control; } set { control = value; } }
        public System.String Type { get { return type; } set { type = value; } }


        #region Constructor
        public ABMicro800Module()
        {
            id = 0;
            name = string.Empty;
            digitalInputs = 0;
            digitalOutputs = 0;
            analogInputs = 0;
            analogOutputs = 0;
            status = 0;
            control = 0;
            type = string.Empty;
        }
        public ABMicro800Module(int id, string name, int digitalInputs, int digitalOutputs, int analogInputs, int analogOutputs, int status, int control, string type)
        {
            this.id = id;
            this.name = name;
            this.digitalInputs = digitalInputs;
            this.digitalOutputs = digitalOutputs;
            this.analogInputs = analogInputs;
            this.analogOutputs = analogOutputs;
            this.status = status;
            this.control = control;
            this.type = type;
        }
        /// <summary>
        /// Copies every field from the source. A null source leaves the zero and empty-string
        /// defaults from the field initializers.
        /// </summary>
        public ABMicro800Module(VELRELIN.ICore.Data.ABMicro800Module aBMicro800ControllerCDC)
        {
            if (aBMicro800ControllerCDC != null)
            {
                this.id = aBMicro800ControllerCDC.id;
                this.name = aBMicro800ControllerCDC.name;
                this.digitalInputs = aBMicro800ControllerCDC.digitalInputs;
                this.digitalOutputs = aBMicro800ControllerCDC.digitalOutputs;
                this.analogInputs = aBMicro800ControllerCDC.analogInputs;
                this.analogOutputs = aBMicro800ControllerCDC.analogOutputs;
                this.status = aBMicro800ControllerCDC.status;
                this.control = aBMicro800ControllerCDC.control;
                this.type = aBMicro800ControllerCDC.type;
            }
        }
        #endregion
    }
    #endregion


    #region ABTagInformation

    /// <summary>
    /// Root container for one tag file's contents: data type definitions, programs, add-on
    /// instructions, controller details and tag ID bookkeeping.
    /// </summary>
    [System.Serializable]
    public class ABTagInformation
    {
        /// <summary>
        /// Last tag-name ID issued. It is advanced by NextTagNameID and copied by the copy
        /// constructor.
        /// </summary>
        private int tagNameIDIncrement;
        private System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<UserDataType>> userDefinedDataTypeDict;        
        private System.Collections.Generic.Dictionary<string, UserProgram> programDict;
        private string tagFileName;
        private bool isABMicro800;
        /// <summary>
        /// Neither this dictionary nor usedTagIDDict is set by any constructor here, so both are
        /// null until assigned through their properties.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, int> unUsedTagIDDict;
        private System.Collections.Generic.Dictionary<int, UserTagName> usedTagIDDict;
        /// <summary>
        /// This initial instance is replaced by the constructor argument, which may be null, so
        /// ControllerInfo is not guaranteed non-null.
        /// </summary>
        private ABMicro800Controller controllerInfo = new ABMicro800Controller();
        /// <summary>
        /// Initialized here so that UserArrayDataTypeDict is an empty dictionary, not null, when no
        /// array types are passed in. The copy constructor also leaves it empty.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<UserDataType>> userArrayDataTypeDict = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<UserDataType>>();
        /// <summary>
        /// Stays null when the constructor receives a null add-on list, and also in the copy
        /// constructor.
        /// </summary>
        private System.Collections.Generic.List<AddOnInformation> addonInformationList;

        /// <summary>
        /// Every read increments the counter before returning it, so read it once per new tag.
        /// Setting 40 makes the next read return 41.
        /// </summary>
        public int NextTagNameID
        {
            get
            {
                return ++this.tagNameIDIncrement;
            }
            set
            {
                this.tagNameIDIncrement = value;
            }

        }

        /// <summary>
        /// Returns the last ID issued without advancing it.
        /// </summary>
        public int CurrentMaxTagNameID
        {
            get
            {
                return this.tagNameIDIncrement;
            }

        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so callers can add or remove entries even
        /// though there is no setter.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<UserDataType>> UserDefinedDataTypeDict { get { return userDefinedDataTypeDict; } }

        public System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<UserDataType>> UserArrayDataTypeDict { get { return userArrayDataTypeDict; } }

        public string TagFileName { get { return tagFileName; } }

        public bool IsABMicro800 { get { return isABMicro800; } set { isABMicro800 = value; } }

        public System.Collections.Generic.Dictionary<string, UserProgram> ProgramDict { get { return programDict; } set { programDict = value; } }
        
        public System.Collections.Generic.Dictionary<int, int> UnUsedTagIDDict { get { return unUsedTagIDDict; } set { unUsedTagIDDict = value; } }

        public System.Collections.Generic.Dictionary<int, UserTagName> UsedTagIDDict { get { return usedTagIDDict; } set { usedTagIDDict = value; } }

        public System.Collections.Generic.List<AddOnInformation> AddonInformationList { get { return addonInformationList; } set { addonInformationList = value; } }

        public ABMicro800Controller ControllerInfo { get { return controllerInfo; } set { controllerInfo = value; } }

        /// <summary>
        /// Builds fresh dictionaries and adds entries in ascending key order using the default
        /// string comparer. The per-type lists and the UserProgram objects are shared with the
        /// caller, not cloned.
        /// </summary>
        public ABTagInformation(System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<UserDataType>> userDefinedDataTypeDict, System.Collections.Generic.Dictionary<string, UserProgram> programDict, System.Collections.Generic.List<AddOnInformation> addonInfoList, string tagFileName, ABMicro800Controller controllerInfo = null, bool isABMicro800 = false, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<UserDataType>> userArrayDataTypeDict = null)
        {
            this.userDefinedDataTypeDict = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<UserDataType>>();
            // userDefinedDataTypeDict must not be null, because OrderBy throws
            // ArgumentNullException on a null source.
            foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<UserDataType>> userDataType in userDefinedDataTypeDict.OrderBy(userDataType => userDataType.Key))
            {
                this.userDefinedDataTypeDict.Add(userDataType.Key, userDataType.Value);                
            }

            // A null array-type dictionary is allowed and leaves the initializer's empty
            // dictionary in place.
            if(userArrayDataTypeDict != null)
            {
                foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<UserDataType>> userDataType in userArrayDataTypeDict.OrderBy(userDataType => userDataType.Key))
                {
                    this.userArrayDataTypeDict.Add(userDataType.Key, userDataType.Value);
                }
            }            

            // "Controller" is added before the sorted loop so it comes first in insertion order.
            // It is then removed from the caller's dictionary, which stops the loop's Add from
            // throwing on a duplicate key. As a side effect, the caller's dictionary loses that
            // entry. A null programDict throws here.
            this.programDict = new System.Collections.Generic.Dictionary<string, UserProgram>();
            if (programDict.ContainsKey("Controller"))
            {
                this.programDict.Add("Controller", programDict["Controller"]);
                programDict.Remove("Controller");
            }
            // Adds the remaining programs in ascending name order after "Controller".
            foreach (System.Collections.Generic.KeyValuePair<string, UserProgram> userDataType in programDict.OrderBy(userDataType => userDataType.Key))
            {
                this.programDict.Add(userDataType.Key, userDataType.Value);
            }

            this.isABMicro800 = isABMicro800;

            // Overwrites the field-initialized controller. With the default argument,
            // ControllerInfo becomes null.
            this.controllerInfo = controllerInfo;

            this.tagFileName = tagFileName;

            if (addonInfoList != null)
            {
                // Shallow copy: the list is new, but the AddOnInformation objects are shared with
                // the caller.
                addonInformationList = new System.Collections.Generic.List<AddOnInformation>(addonInfoList);
            }
        }

        /// <summary>
        /// Copy constructor. Each data-type list is copied into a new list; UserDataType is a
        /// struct, so its elements are copied, but their SubDataTypes lists stay shared. Programs
        /// are cloned through the UserProgram copy constructor. controllerInfo is the same object
        /// as the source's. The array types, add-on list and used/unused ID dictionaries are not
        /// copied.
        /// </summary>
        public ABTagInformation(ABTagInformation abInfo)
        {
            userDefinedDataTypeDict = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<UserDataType>>();
            foreach (System.String dataType in abInfo.UserDefinedDataTypeDict.Keys)
            {
                userDefinedDataTypeDict.Add(dataType, new System.Collections.Generic.List<UserDataType>(abInfo.UserDefinedDataTypeDict[dataType]));
            }

            programDict = new System.Collections.Generic.Dictionary<string, UserProgram>();
            foreach (System.String progName in abInfo.ProgramDict.Keys)
            {
                programDict.Add(progName, new UserProgram(abInfo.ProgramDict[progName]));
            }

            tagFileName = abInfo.tagFileName;
            tagNameIDIncrement = abInfo.tagNameIDIncrement;
            isABMicro800 = abInfo.isABMicro800;
            controllerInfo = abInfo.controllerInfo;
        }
    }
    #endregion

    #region UserDataType

    /// <summary>
    /// An immutable name/type pair that can nest further fields through SubDataTypes.
    /// default(UserDataType) has null for all three members.
    /// </summary>
    public struct UserDataType
    {
        private string name;
        private string dataType;

        public string Name { get { return name; } }

        public string DataType { get { return dataType; } }

        private System.Collections.Generic.List<UserDataType> subDataTypes;
        public System.Collections.Generic.List<UserDataType> SubDataTypes { get { return subDataTypes; } }

        /// <summary>
        /// subDataTypes is stored by reference, so later changes to that list show through
        /// SubDataTypes.
        /// </summary>
        public UserDataType(string name, string dataType, System.Collections.Generic.List<UserDataType> subDataTypes = null)
        {
            this.name = name;
            this.dataType = dataType;
            this.subDataTypes = subDataTypes;
        }
    }

    #endregion

    #region UserTagName

    /// <summary>
    /// One node in a tag tree. It holds a parent reference, optional children, display state such
    /// as expand state and level, and usage data.
    /// </summary>
    [System.Serializable]
    public class UserTagName
    {
        private int id;
        private string tagName;
        private string dataType;
        private bool isNeedExpand;
        private System.Collections.Generic.List<UserTagName> childTagNameList;
        private int used;
        private PlusState state;
        private int level;

        /// <summary>
        /// Back-reference to the enclosing tag. It is null for top-level tags and for the root of a
        /// copied tree.
        /// </summary>
        private UserTagName parentTag;

        private bool isAllExpanded;

        private string scope;

        private int usedSubTagCount;

        private bool isMDTType;

        private bool isSystemTag;

        private bool isReadOnly;

        private bool isMicro800;

        public int ID { get { return id; } set { id = value; } }

        public string TagName { get { return tagName; } set { tagName = value; } }

        public string DataType { get { return dataType; } set { dataType = value; } }

        public bool IsNeedExpand { get { return isNeedExpand; } set { isNeedExpand = value; } }

        public System.Collections.Generic.List<UserTagName> ChildTagNameList { get { return childTagNameList; } set { childTagNameList = value; } }

        public int Used { get { return used; } set { used = value; } }

        public PlusState State { get { return state; } set { state = value; } }

        public int Level { get { return level; } set { level = value; } }

        public UserTagName ParentTag { get { return parentTag; } set { parentTag = value; } }

        public bool IsAllExpanded { get { return isAllExpanded; } set { isAllExpanded = value; } }

        public string Scope { get { return scope; } set { scope = value; } }

        public int UsedSubTagCount { get { return usedSubTagCount; } set { usedSubTagCount = value; } }

        public bool IsMDTType { get { return isMDTType; } set { isMDTType = value; } }

        public bool IsSystemTag { get { return isSystemTag; } set { isSystemTag = value; } }

        public bool IsReadOnly { get { return isReadOnly; } set { isReadOnly = value; } }

        /// <summary>
        /// When a parent is given, its IsSystemTag and IsReadOnly replace the arguments: a
        /// read-only parent with isReadOnly false still yields a read-only node. The resulting
        /// read-only flag is then pushed to direct children only; grandchildren and the children's
        /// system flag are left unchanged. The children's ParentTag is not set here. ID starts at
        /// -1.
        /// </summary>
        public UserTagName(UserTagName parentTag, string tagName, string dataType, bool needExpand, System.Collections.Generic.List<UserTagName> childTagNameList = null, bool isReadOnly = false, bool isSystemTag = false, bool isMicro800 = false)
        {
            this.parentTag = parentTag;
            id = -1;
            this.tagName = tagName;
            this.dataType = dataType;
            this.isNeedExpand = needExpand;
            if (parentTag != null)
            {
                isSystemTag = parentTag.isSystemTag;
                isReadOnly = parentTag.isReadOnly;
            }
            if (childTagNameList != null)
            {
                childTagNameList.ForEach(child => child.isReadOnly = isReadOnly);
            }
            this.childTagNameList = childTagNameList;
            this.used = 0;
            this.level = 0;
            this.state = PlusState.Collapsed;
            isAllExpanded = false;
            isMDTType = false;
            this.isSystemTag = isSystemTag;
            this.isReadOnly = isReadOnly;
            this.isMicro800 = isMicro800;
        }

        /// <summary>
        /// Same flag inheritance as the constructor above, except that IsNeedExpand is always
        /// false.
        /// </summary>
        public UserTagName(UserTagName parentTag, string tagName, string dataType, System.Collections.Generic.List<UserTagName> childTagNameList, bool isReadOnly = false, bool isSystemTag = false, bool isMicro800 = false)
        {
            this.parentTag = parentTag;
            id = -1;
            this.tagName = tagName;
            this.dataType = dataType;
            this.isNeedExpand = false;
            if (parentTag != null)
            {
                isSystemTag = parentTag.isSystemTag;
                isReadOnly = parentTag.isReadOnly;
            }

            if (childTagNameList != null)
            {
                childTagNameList.ForEach(child => child.isReadOnly = isReadOnly);
            }
            this.childTagNameList = childTagNameList;
            this.used = 0;
            this.level = 0;
            this.state = PlusState.Collapsed;
            isAllExpanded = false;
            isMDTType = false;
            this.isSystemTag = isSystemTag;
            this.isReadOnly = isReadOnly;
            this.isMicro800 = isMicro800;
        }
        /// <summary>
        /// Recursively clones the subtree, so each copied child points to its new parent. The root
        /// copy's ParentTag is null. Scope and UsedSubTagCount are not copied, and IsMDTType is
        /// reset to false. State is taken from expandStateDict keyed by the original node; because
        /// this class does not override Equals or GetHashCode, only the exact original object
        /// matches. Otherwise State stays Collapsed, the default 0.
        /// </summary>
        public UserTagName(UserTagName utn, System.Collections.Generic.Dictionary<UserTagName, PlusState> expandStateDict = null)
        {
            this.id = utn.id;
            this.tagName = utn.tagName;
            this.dataType = utn.dataType;
            this.isNeedExpand = utn.isNeedExpand;
            this.level = utn.level;
            if (expandStateDict != null && expandStateDict.ContainsKey(utn))
            {
                this.state = expandStateDict[utn];
            }
            if (utn.childTagNameList != null)
            {
                // The object initializer runs after the child's own constructor, so parentTag is
                // set last and points at this new copy.
                this.childTagNameList = utn.childTagNameList.Select(subUTN => new UserTagName(subUTN, expandStateDict) { parentTag = this }).ToList();
            }
            else
            {
                this.childTagNameList = null;
            }
            this.used = utn.used;
            this.isAllExpanded = utn.isAllExpanded;
            this.isMDTType = false;
            this.isSystemTag = utn.isSystemTag;
            this.isReadOnly = utn.isReadOnly;
            this.isMicro800 = utn.isMicro800;
        }
    }

    #endregion

    #region UserProgram

    /// <summary>
    /// A named program with its top-level tag list and a row count.
    /// </summary>
    [System.Serializable]
    public class UserProgram
    {
        private string programName;
        private System.Collections.Generic.List<UserTagName> tagNameList;

        private long totalRowCount = 0;

        public string ProgramName { get { return this.programName; } }
        public System.Collections.Generic.List<UserTagName> TagNameList { get { return tagNameList; } set { tagNameList = value; } }

        public long TotalRowCount { get { return totalRowCount; } set {totalRowCount = value; } }

        /// <summary>
        /// Stores a new list sorted by TagName with the default string comparer; the tag objects
        /// themselves are shared. A null tagNameList throws. TotalRowCount starts at 0.
        /// </summary>
        public UserProgram(string programName, System.Collections.Generic.List<UserTagName> tagNameList)
        {
            this.programName = programName;
            this.tagNameList = tagNameList.OrderBy(utn => utn.TagName).ToList();
        }

        /// <summary>
        /// Deep-copies each tag tree in the source's order, with no expand-state dictionary, so
        /// every copied node's State is Collapsed. TotalRowCount is not copied and stays 0.
        /// </summary>
        public UserProgram(UserProgram up)
        {            
            this.programName = up.programName;
            this.tagNameList = up.tagNameList.Select(subUTN => new UserTagName(subUTN)).ToList();
        }
    }

    #endregion

    #region AddOnInformation

    [System.Serializable]
    public class AddOnInformation
    {
        private string addOnName;
        private System.Collections.Generic.List<AddOnParameter> parameters;

        private System.Collections.Generic.List<AddOnLocalTag> localTags;

        public string AddOnName { get { return addOnName; } set { addOnName = value; } }

        public System.Collections.Generic.List<AddOnParameter> Parameters { get { return parameters; } set { parameters = value; } }

        public System.Collections.Generic.List<AddOnLocalTag> LocalTags { get { return localTags; } set { localTags = value; } }

        /// <summary>
        /// Both lists start empty rather than null, so callers can add parameters and local tags
        /// right away.
        /// </summary>
        public AddOnInformation()
        {
            addOnName = string.Empty;
            parameters = new System.Collections.Generic.List<AddOnParameter>();
            localTags = new System.Collections.Generic.List<AddOnLocalTag>();
        }
    }

    #endregion

    #region AddOnParameter

    
    [System.Serializable]
    public class AddOnParameter
    {
        private string addOnParameterName;

        private string type;

        public string AddOnParameterName { get { return addOnParameterName; } set { addOnParameterName = value; } }

        public string Type { get { return type; } set { type = value; } }

        public AddOnParameter()
        {
            this.addOnParameterName = string.Empty;
            this.type = string.Empty;
        }
    }

    #endregion

    #region AddOnLocalTag

    [System.Serializable]
    public class AddOnLocalTag
    {
        private string localTagName;

        private string type;

        public string LocalTagName { get { return localTagName; } set { localTagName = value; } }

        public string Type { get { return type; } set { type = value; } }

        public AddOnLocalTag()
        {
            this.localTagName = string.Empty;
            this.type = string.Empty;
        }
    }

    #endregion

    #region PlusState

    /// <summary>
    /// Plus and Minus are aliases that share values with Collapsed and Expanded, so Plus ==
    /// Collapsed (0) and Minus == Expanded (1). Which name ToString returns for a shared value is
    /// not specified.
    /// </summary>
    public enum PlusState
    {
        Collapsed = 0,
        Expanded = 1,
        Plus = Collapsed,
        Minus = Expanded,
    }

    #endregion
}
