/*
 * Keeps one shared instance that maps program files to the device properties read from their PLC
 * configuration files, and persists grid and display settings in a TCE.ini profile. Construction
 * finds Config.xml under the startup folder, builds a table from normalized host PLC names to
 * configuration file names, and sets Path to that folder. Assigning PrgFiles or PrgFilesEditor
 * subscribes to that collection's events and passes each existing file to Add. Add picks a reader
 * type from the file name and fills a dictionary stored under the program file name. ReadINIConfig
 * must run before WriteINIConfig, because it sets the profile name both use.
 */
using System;
using Common;
using Common.ConfigurationReader;
using System.Data;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using VELRELIN.ICore.Interfaces;
using VELRELIN.ICore.EvtArgs;
using VELRELIN.ICore.Data;
using Common.Defines;
using Config.Core;

namespace Config
{
    /// <summary>
    /// Every caller gets the same object through Instance, because the constructor is private.
    /// Device property maps live in hostDeviceProperties, keyed by program file name.
    /// hostDeviceDisplayProperties holds only the display data returned by the most recent Add or
    /// Update, not one entry per file.
    /// </summary>
    public class ConfigManager : IDisposable
    {
        #region Variable declaration

        /// <summary>
        /// Selects the FT1A Touch analog configuration file
        /// </summary>
        public bool isFT1ATouchAnalogSelected = false;

        /// <summary>
        /// List of device Prop
        /// </summary>
        Dictionary<string, Dictionary<string, IDeviceProperty>> hostDeviceProperties;

        /// <summary>
        /// List of devic property
        /// </summary>
        Dictionary<string, VELRELIN.ICore.Interfaces.IDeviceProperty> deviceProperties;

        /// <summary>
        /// device display property
        /// </summary>
        Dictionary<string, DeviceDisplayProperty> hostDeviceDisplayProperties;

        /// <summary>
        /// Holds the active host
        /// </summary>
        string activeHost = string.Empty;

        /// <summary>
        /// Holds the active config file name
        /// </summary>
        string cfgFile = string.Empty;

        /// <summary>
        /// Holds the active path
        /// </summary>
        string path = string.Empty;

        /// <summary>
        /// Holds the working path
        /// </summary>
        string workingpath = string.Empty;

        /// <summary>
        /// Dictionary of config files
        /// </summary>
        Dictionary<string, string> ConfigFiles;

        /// <summary>
        /// Holds the reference to the Program files
        /// </summary>
        private ProgramFiles programFiles;

        /// <summary>
        /// Holds the reference to the Program files
        /// </summary>
        private ProgramFiles programFilesEditor;

        /// <summary>
        /// Handles TCE display setting
        /// </summary>
        TCEDisplaySetting tceDispSettting = new TCEDisplaySetting();

        /// <summary>
        /// Handles TCE Tree display setting
        /// </summary>
        TCETreeDisplaySetting tceTreeDispSettting = new TCETreeDisplaySetting();

        /// <summary>
        /// Handles CRW display settings
        /// </summary>
        CRWDisplaySettings crwDispSettting = new CRWDisplaySettings();

        /// <summary>
        /// Handles Device display type
        /// </summary>
        string deviceDisplayType = string.Empty;

        /// <summary>
        /// Holds section name
        /// </summary>
        string ProfileInfo = string.Empty;

        /// <summary>
        /// Instance
        /// </summary>
        private static ConfigManager cfgManager;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the Prg Files instance
        /// </summary>
        public ProgramFiles PrgFiles
        {
            // The getter is private, so outside code can only hand a collection in. Init,
            // LoadConfigurationData and the handlers read it back through here.
            private get
            {
                return programFiles;
            }
            set
            {
                programFiles = value;
                // Assigning a collection stores it and then runs Init, which subscribes the four
                // handlers and loads every file already present. Each assignment adds another set
                // of subscriptions. Assigning null throws when Init dereferences it.
                Init();
            }
        }

        /// <summary>
        /// Gets the Prg Files instance
        /// </summary>
        public ProgramFiles PrgFilesEditor
        {
            private get
            {
                return programFilesEditor;
            }
            set
            {
                programFilesEditor = value;
                // Same pattern for the editor collection, except that InitEditor subscribes only
                // to the added and removed events. Modified or cleared editor files therefore
                // never reach Update or Clear.
                InitEditor();
            }
        }

        /// <summary>
        /// Active Host PLC
        /// </summary>
        public string ActiveHost
        {
            get
            {
                return activeHost;
            }
            set
            {
                activeHost = value;
            }
        }

        /// <summary>
        /// Gets/Sets the active config file
        /// </summary>
        public string ConfigFile
        {
            get
            {
                return cfgFile;
            }
            set
            {
                cfgFile = value;
            }
        }

        /// <summary>
        /// Gets/Sets the active path
        /// </summary>
        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                // The constructor first sets this to the folder holding the Config.xml it found.
                // Assigning it later redirects the configuration file paths built in Add and
                // Update. It also moves the TCE.ini location, but only if ReadINIConfig has not
                // yet registered the profile.
                path = value;
            }
        }

        /// <summary>
        /// Gets/Sets the working path
        /// </summary>
        public string WorkingPath
        {
            get
            {
                return workingpath;
            }
            set
            {
                workingpath = value;
            }
        }

        /// <summary>
        ///  Gets/Sets TCE display setting
        /// </summary>
        public TCEDisplaySetting TceDispSettting
        {
            get
            {
                return tceDispSettting;
            }
            set
            {
                // The Read methods fill whichever object is current, and WriteINIConfig reads from
                // it. Replacing the object after ReadINIConfig therefore drops the loaded values
                // unless the new object carries them.
                tceDispSettting = value;
            }
        }

        /// <summary>
        ///  Gets/Sets TCE Tree display setting
        /// </summary>
        public TCETreeDisplaySetting TceTreeDispSettting
        {
            get
            {
                return tceTreeDispSettting;
            }
            set
            {
                tceTreeDispSettting = value;
            }
        }

        /// <summary>
        ///  Gets/Sets CRW display settings
        /// </summary>
        public CRWDisplaySettings CRWDispSettting
        {
            get
            {
                return crwDispSettting;
            }
            set
            {
                crwDispSettting = value;
            }
        }

        /// <summary>
        /// Gets/Sets Device display type
        /// </summary>
        public string DeviceDisplayType
        {
            get
            {
                return deviceDisplayType;
            }
            set
            {
                // This value is read from and written to the DEVICEDISPLAY section under the key
                // DISPLAYTYPE. IDECPLC is used when the profile has no value.
                deviceDisplayType = value;
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Private, so the only way to get an instance is Instance.
        /// </summary>
        private ConfigManager()
        {
            hostDeviceProperties = new Dictionary<string, Dictionary<string, IDeviceProperty>>();
            hostDeviceDisplayProperties = new Dictionary<string, DeviceDisplayProperty>();
            ConfigFiles = new Dictionary<string, string>();
            // The dictionaries must exist before ReadConfigFile runs, because it fills
            // ConfigFiles. It also sets path, which ReadINIConfig and Add later combine with file
            // names.
            ReadConfigFile();
        }
        #endregion

        #region Read and Save Configuration

        /// <summary>
        /// Read INI configuration
        /// </summary>
        public void ReadINIConfig()
        {
            try
            {
                // ProfileInfo is both the profile key and the file name. Every later read and
                // WriteINIConfig index the profile through it, and it stays empty until this
                // method runs.
                ProfileInfo = "TCE.ini";
                // The profile is registered and its file read only when the key is absent. Later
                // calls skip that step and only copy values out of the existing profile.
                if (!Configuration.Default.Profiles.ContainsKey(ProfileInfo))
                {
                    if (Configuration.Default.SetProfileInfo(ConfigType.Ini, ProfileInfo))
                    {
                        // The profile's file is TCE.ini inside Path, joined with a backslash.
                        Configuration.Default.Profiles[ProfileInfo].Name = Path + "\\" + ProfileInfo;

                        // A missing file is not an error. Nothing is read, and every GetValue
                        // below returns its supplied default, such as 100 for widths and False for
                        // flags.
                        if (File.Exists(Configuration.Default.Profiles[ProfileInfo].Name))
                        {
                            Configuration.Default.Profiles[ProfileInfo].Read();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Setup failures are only logged. The setting reads below still run against
                // whatever profile exists under ProfileInfo.
                Logger.Default.Log(ex);
            }
            // The three readers sit outside the try. A stored value that cannot be converted, such
            // as a flag Convert.ToBoolean cannot parse, therefore propagates to the caller.
            ReadTCEGridSettings();
            ReadCRWGridSettings();
            ReadTCETreeSettings();
            DeviceDisplayType = Configuration.Default.Profiles[ProfileInfo].GetValue<string>("DEVICEDISPLAY", "DISPLAYTYPE", "IDECPLC");
        }

        /// <summary>
        /// Read the TCE display setting
        /// </summary>
        private void ReadTCEGridSettings()
        {
            // Section names such as TCEGRIDDETTINGS and all keys are spelled exactly as
            // WriteINIConfig writes them. Changing one side alone makes the value fall back to its
            // default on the next read.
            tceDispSettting.AddressWidth = Configuration.Default.Profiles[ProfileInfo].GetValue<int>("TCEGRIDDETTINGS", "ADDRESSCOLWIDTH", 100);
            tceDispSettting.CommnetWidth = Configuration.Default.Profiles[ProfileInfo].GetValue<int>("TCEGRIDDETTINGS", "COMMENTCOLWIDTH", 100);
            tceDispSettting.TagWidth = Configuration.Default.Profiles[ProfileInfo].GetValue<int>("TCEGRIDDETTINGS", "TAGCOLWIDTH", 100);
            tceDispSettting.UsedWidth = Configuration.Default.Profiles[ProfileInfo].GetValue<int>("TCEGRIDDETTINGS", "USEDCOLWIDTH", 100);
            // Flags are stored as the text produced by bool.ToString (True or False) and parsed
            // back with Convert.ToBoolean. That call accepts those words in any letter case but
            // throws FormatException on other text.
            tceDispSettting.ShowTagCoulmn = Convert.ToBoolean(Configuration.Default.Profiles[ProfileInfo].GetValue<string>("TCEGRIDDETTINGS", "SHOWTAGNAME", false.ToString()));
            tceDispSettting.ShowCommentCoulmn = Convert.ToBoolean(Configuration.Default.Profiles[ProfileInfo].GetValue<string>("TCEGRIDDETTINGS", "SHOWCOMMENT", false.ToString()));
            tceDispSettting.TCEOnTop = Convert.ToBoolean(Configuration.Default.Profiles[ProfileInfo].GetValue<string>("TCEGRIDDETTINGS", "TCEONTOP", false.ToString()));
            // INTERVAL lives in DEVICEGENERATIONSETTINGS, not the grid section. It is read as an
            // int with default 50000 and widened to UInt64. A negative stored value makes
            // Convert.ToUInt64 throw OverflowException.
            tceDispSettting.INTERVAL = Convert.ToUInt64(Configuration.Default.Profiles[ProfileInfo].GetValue<int>("DEVICEGENERATIONSETTINGS", "INTERVAL", 50000));
            tceDispSettting.INTERVALCOMBOAUTOHIDE = Convert.ToBoolean(Configuration.Default.Profiles[ProfileInfo].GetValue<string>("DEVICEGENERATIONSETTINGS", "INTERVALCOMBOAUTOHIDE", false.ToString()));
            tceDispSettting.HeaderHeight = Configuration.Default.Profiles[ProfileInfo].GetValue<int>("TCEGRIDDETTINGS", "HEADERHEIGHT", 100);
            tceDispSettting.HeaderEditorHeight = Configuration.Default.Profiles[ProfileInfo].GetValue<int>("TCEGRIDDETTINGS", "HEADEREDITORHEIGHT", 100);
        }

        /// <summary>
        /// Read the tce tree setting
        /// </summary>
        private void ReadTCETreeSettings()
        {
            // This method fills the object the TceTreeDispSettting property currently holds, the
            // same object the field refers to.
            TceTreeDispSettting.ShowABDatatypeColumn = Convert.ToBoolean(Configuration.Default.Profiles[ProfileInfo].GetValue<string>("TCETREESETTINGS", "SHOWABDATATYPE", false.ToString()));
            TceTreeDispSettting.ABTagWidth = Configuration.Default.Profiles[ProfileInfo].GetValue<int>("TCETREESETTINGS", "ABTAGWIDTH", 100);
            TceTreeDispSettting.ABDataTypeWidth = Configuration.Default.Profiles[ProfileInfo].GetValue<int>("TCETREESETTINGS", "ABDATATYPEWIDTH", 100);
            TceTreeDispSettting.ABUsedWidth = Configuration.Default.Profiles[ProfileInfo].GetValue<int>("TCETREESETTINGS", "ABUSEDWIDTH", 100);
        }

        /// <summary>
        /// Read the CRW display settings
        /// </summary>
        private void ReadCRWGridSettings()
        {
            // Widths default to 100 and flags to False when a key is absent. The FBD block-type
            // keys contain a lowercase l and must keep that exact spelling to match
            // WriteINIConfig.
            CRWDispSettting.ProgramNameWidth = Configuration.Default.Profiles[ProfileInfo].GetValue<int>("CRWGRIDDETTINGS", "PROGRAMNAMEWIDTH", 100);
            CRWDispSettting.RungWidth = Configuration.Default.Profiles[ProfileInfo].GetValue<int>("CRWGRIDDETTINGS", "RUNGWIDTH", 100);
            CRWDispSettting.LineWidth = Configuration.Default.Profiles[ProfileInfo].GetValue<int>("CRWGRIDDETTINGS", "LINEWIDTH", 100);
            CRWDispSettting.SymbolWidth = Configuration.Default.Profiles[ProfileInfo].GetValue<int>("CRWGRIDDETTINGS", "SYMBOLWIDTH", 100);
            CRWDispSettting.TagNameWidth = Configuration.Default.Profiles[ProfileInfo].GetValue<int>("CRWGRIDDETTINGS", "TAGNAMEWIDTH", 100);
            CRWDispSettting.DataTypeWidth = Configuration.Default.Profiles[ProfileInfo].GetValue<int>("CRWGRIDDETTINGS", "DATATYPEWIDTH", 100);
            CRWDispSettting.RepeatWidth = Configuration.Default.Profiles[ProfileInfo].GetValue<int>("CRWGRIDDETTINGS", "REPEATWIDTH", 100);
            CRWDispSettting.CommentWidth = Configuration.Default.Profiles[ProfileInfo].GetValue<int>("CRWGRIDDETTINGS", "COMMENTWIDTH", 100);
            CRWDispSettting.FbdProgramNameWidth = Configuration.Default.Profiles[ProfileInfo].GetValue<int>("CRWGRIDDETTINGS", "FBDPROGRAMNAMEWIDTH", 100);
            CRWDispSettting.FbdBlockTypeWidth = Configuration.Default.Profiles[ProfileInfo].GetValue<int>("CRWGRIDDETTINGS", "FBDBlOCKTYPEWIDTH", 100);
            CRWDispSettting.FbdDeviceAddressWidth = Configuration.Default.Profiles[ProfileInfo].GetValue<int>("CRWGRIDDETTINGS", "FBDDEVICEADDRESSWIDTH", 100);
            CRWDispSettting.FbdDataTypeWidth = Configuration.Default.Profiles[ProfileInfo].GetValue<int>("CRWGRIDDETTINGS", "FBDDATATYPEWIDTH", 100);
            CRWDispSettting.FbdParameterWidth = Configuration.Default.Profiles[ProfileInfo].GetValue<int>("CRWGRIDDETTINGS", "FBDPARAMETERWIDTH", 100);
            CRWDispSettting.ShowProgramNameColumn = Convert.ToBoolean(Configuration.Default.Profiles[ProfileInfo].GetValue<string>("CRWGRIDDETTINGS", "SHOWPROGRAMNAMECOLUMN", false.ToString()));
            CRWDispSettting.ShowRungCoulmn = Convert.ToBoolean(Configuration.Default.Profiles[ProfileInfo].GetValue<string>("CRWGRIDDETTINGS", "SHOWRUNGCOULMN", false.ToString()));
            CRWDispSettting.ShowLineCoulmn = Convert.ToBoolean(Configuration.Default.Profiles[ProfileInfo].GetValue<string>("CRWGRIDDETTINGS", "SHOWLINECOULMN", false.ToString()));
            CRWDispSettting.ShowSymbolCoulmn = Convert.ToBoolean(Configuration.Default.Profiles[ProfileInfo].GetValue<string>("CRWGRIDDETTINGS", "SHOWSYMBOLCOULMN", false.ToString()));
            CRWDispSettting.ShowTagNameCoulmn = Convert.ToBoolean(Configuration.Default.Profiles[ProfileInfo].GetValue<string>("CRWGRIDDETTINGS", "SHOWTAGNAMECOULMN", false.ToString()));
            CRWDispSettting.ShowDataTypeCoulmn = Convert.ToBoolean(Configuration.Default.Profiles[ProfileInfo].GetValue<string>("CRWGRIDDETTINGS", "SHOWDATATYPECOULMN", false.ToString()));
            CRWDispSettting.ShowRepeatCoulmn = Convert.ToBoolean(Configuration.Default.Profiles[ProfileInfo].GetValue<string>("CRWGRIDDETTINGS", "SHOWREPEATCOULMN", false.ToString()));
            CRWDispSettting.ShowCommentCoulmn = Convert.ToBoolean(Configuration.Default.Profiles[ProfileInfo].GetValue<string>("CRWGRIDDETTINGS", "SHOWCOMMENTCOULMN", false.ToString()));
            // FbdShowProgramNameColumn is set to false on every read. WriteINIConfig still stores
            // SHOWFBDPROGRAMNAMECOLUMN, but that stored value is never read back.
            CRWDispSettting.FbdShowProgramNameColumn = false;
            CRWDispSettting.FbdShowBlockTypeCoulmn = Convert.ToBoolean(Configuration.Default.Profiles[ProfileInfo].GetValue<string>("CRWGRIDDETTINGS", "SHOWFBDBlOCKTYPECOLUMN", false.ToString()));
            CRWDispSettting.FbdShowDeviceAddrColumn = Convert.ToBoolean(Configuration.Default.Profiles[ProfileInfo].GetValue<string>("CRWGRIDDETTINGS", "SHOWFBDDEVICEADDRESSCOLUMN", false.ToString()));
            CRWDispSettting.FbdShowDataTypeCoulmn = Convert.ToBoolean(Configuration.Default.Profiles[ProfileInfo].GetValue<string>("CRWGRIDDETTINGS", "SHOWFBDDATATYPECOLUMN", false.ToString()));
            CRWDispSettting.FbdShowParameterCoulmn = Convert.ToBoolean(Configuration.Default.Profiles[ProfileInfo].GetValue<string>("CRWGRIDDETTINGS", "SHOWFBDPARAMETERCOLUMN", false.ToString()));
            CRWDispSettting.ScreenTypeWidth = Configuration.Default.Profiles[ProfileInfo].GetValue<int>("CRWGRIDDETTINGS", "SCREENTYPEWIDTH", 100);
            CRWDispSettting.ScreenNoWidth = Configuration.Default.Profiles[ProfileInfo].GetValue<int>("CRWGRIDDETTINGS", "SCREENNOWIDTH", 100);
            CRWDispSettting.PartNameWidth = Configuration.Default.Profiles[ProfileInfo].GetValue<int>("CRWGRIDDETTINGS", "PARTNAMEWIDTH", 100);
            CRWDispSettting.ShowScreenTypeColumn = Convert.ToBoolean(Configuration.Default.Profiles[ProfileInfo].GetValue<string>("CRWGRIDDETTINGS", "SHOWSCREENTYPECOULMN", false.ToString()));
            CRWDispSettting.ShowScreenNoColumn = Convert.ToBoolean(Configuration.Default.Profiles[ProfileInfo].GetValue<string>("CRWGRIDDETTINGS", "SHOWSCREENNOCOULMN", false.ToString()));
            CRWDispSettting.ShowPartNameCoulmn = Convert.ToBoolean(Configuration.Default.Profiles[ProfileInfo].GetValue<string>("CRWGRIDDETTINGS", "SHOWPARTNAMECOULMN", false.ToString()));
            CRWDispSettting.CRWHeaderHeight = Configuration.Default.Profiles[ProfileInfo].GetValue<int>("CRWGRIDDETTINGS", "CRWHEADERHEIGHT", 100);
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Gets Device properties for PLC
        /// </summary>
        /// <param name="programFileName"></param>
        /// <returns></returns>
        public Dictionary<string, IDeviceProperty> GetDeviceProps(string programFileName)
        {
            Dictionary<string, IDeviceProperty> values = null;
            // Returns the same dictionary instance held in the map, so changes made by a caller
            // are visible to later callers. An unknown name yields null rather than an empty
            // dictionary. A null name makes TryGetValue throw ArgumentNullException.
            if(hostDeviceProperties.TryGetValue(programFileName, out values))
            {
                return values;
            }
            return null;
        }

        /// <summary>
        /// Gets device display property
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, DeviceDisplayProperty> GetDeviceDisplayProperty()
        {
            // Returns the live reference. Each Add or Update reassigns this field to whatever the
            // reader returns, so a reference taken earlier may no longer match. Before any file is
            // read it is the empty dictionary created by the constructor.
            return hostDeviceDisplayProperties;
        }

        /// <summary>
        /// This is an explicit interface implementation, reachable only through an IDisposable
        /// reference. Only the device property map is emptied; the instance is still the one
        /// Instance returns and remains usable.
        /// </summary>
        void IDisposable.Dispose()
        {
            hostDeviceProperties.Clear();
            Clear();
        }

        /// <summary>
        /// Clears the dictionary
        /// </summary>
        public void Clear()
        {
            // Empties only the per-file device properties. ConfigFiles, the display properties and
            // the settings objects are left unchanged. It also runs when the main collection
            // raises ProgramFilesCleared.
            hostDeviceProperties.Clear();
        }
        #endregion
 
        #region Misc. methods

        /// <summary>
        /// Writes the INI configuration
        /// </summary>
        public void WriteINIConfig()
        {
            // Uses the ProfileInfo that ReadINIConfig sets, so ReadINIConfig must have run first.
            // Every value the Read methods load is written back under the same section and key.
            if (Configuration.Default.Profiles[ProfileInfo] != null)
            {
                Configuration.Default.Profiles[ProfileInfo].SetValue("TCEGRIDDETTINGS", "ADDRESSCOLWIDTH", tceDispSettting.AddressWidth);
                Configuration.Default.Profiles[ProfileInfo].SetValue("TCEGRIDDETTINGS", "COMMENTCOLWIDTH", tceDispSettting.CommnetWidth);
                Configuration.Default.Profiles[ProfileInfo].SetValue("TCEGRIDDETTINGS", "TAGCOLWIDTH", tceDispSettting.TagWidth);
                Configuration.Default.Profiles[ProfileInfo].SetValue("TCEGRIDDETTINGS", "USEDCOLWIDTH", tceDispSettting.UsedWidth);
                Configuration.Default.Profiles[ProfileInfo].SetValue("TCEGRIDDETTINGS", "SHOWTAGNAME", tceDispSettting.ShowTagCoulmn.ToString());
                Configuration.Default.Profiles[ProfileInfo].SetValue("TCEGRIDDETTINGS", "SHOWCOMMENT", tceDispSettting.ShowCommentCoulmn.ToString());
                Configuration.Default.Profiles[ProfileInfo].SetValue("TCEGRIDDETTINGS", "TCEONTOP", tceDispSettting.TCEOnTop.ToString());
                // INTERVAL is written as text, while ReadTCEGridSettings reads it back as an int.
                Configuration.Default.Profiles[ProfileInfo].SetValue("DEVICEGENERATIONSETTINGS", "INTERVAL", tceDispSettting.INTERVAL.ToString());
                Configuration.Default.Profiles[ProfileInfo].SetValue("TCEGRIDDETTINGS", "HEADERHEIGHT", tceDispSettting.HeaderHeight);
                Configuration.Default.Profiles[ProfileInfo].SetValue("TCEGRIDDETTINGS", "HEADEREDITORHEIGHT", tceDispSettting.HeaderEditorHeight);
                Configuration.Default.Profiles[ProfileInfo].SetValue("DEVICEGENERATIONSETTINGS", "INTERVALCOMBOAUTOHIDE", tceDispSettting.INTERVALCOMBOAUTOHIDE.ToString());

                Configuration.Default.Profiles[ProfileInfo].SetValue("TCETREESETTINGS", "SHOWABDATATYPE", TceTreeDispSettting.ShowABDatatypeColumn.ToString());
                Configuration.Default.Profiles[ProfileInfo].SetValue("TCETREESETTINGS", "ABTAGWIDTH", TceTreeDispSettting.ABTagWidth);
                Configuration.Default.Profiles[ProfileInfo].SetValue("TCETREESETTINGS", "ABDATATYPEWIDTH", TceTreeDispSettting.ABDataTypeWidth);
                Configuration.Default.Profiles[ProfileInfo].SetValue("TCETREESETTINGS", "ABUSEDWIDTH", TceTreeDispSettting.ABUsedWidth);

                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "PROGRAMNAMEWIDTH", CRWDispSettting.ProgramNameWidth);
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "RUNGWIDTH", CRWDispSettting.RungWidth);
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "LINEWIDTH", CRWDispSettting.LineWidth);
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "SYMBOLWIDTH", CRWDispSettting.SymbolWidth);
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "TAGNAMEWIDTH", CRWDispSettting.TagNameWidth);
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "DATATYPEWIDTH", CRWDispSettting.DataTypeWidth);
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "REPEATWIDTH", CRWDispSettting.RepeatWidth);
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "COMMENTWIDTH", CRWDispSettting.CommentWidth);
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "FBDPROGRAMNAMEWIDTH", CRWDispSettting.FbdProgramNameWidth);
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "FBDBlOCKTYPEWIDTH", CRWDispSettting.FbdBlockTypeWidth);
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "FBDDEVICEADDRESSWIDTH", CRWDispSettting.FbdDeviceAddressWidth);
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "FBDDATATYPEWIDTH", CRWDispSettting.FbdDataTypeWidth);
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "FBDPARAMETERWIDTH", CRWDispSettting.FbdParameterWidth);
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "SHOWPROGRAMNAMECOLUMN", CRWDispSettting.ShowProgramNameColumn.ToString());
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "SHOWRUNGCOULMN", CRWDispSettting.ShowRungCoulmn.ToString());
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "SHOWLINECOULMN", CRWDispSettting.ShowLineCoulmn.ToString());
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "SHOWSYMBOLCOULMN", CRWDispSettting.ShowSymbolCoulmn.ToString());
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "SHOWTAGNAMECOULMN", CRWDispSettting.ShowTagNameCoulmn.ToString());
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "SHOWDATATYPECOULMN", CRWDispSettting.ShowDataTypeCoulmn.ToString());
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "SHOWREPEATCOULMN", CRWDispSettting.ShowRepeatCoulmn.ToString());
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "SHOWCOMMENTCOULMN", CRWDispSettting.ShowCommentCoulmn.ToString());
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "SHOWFBDPROGRAMNAMECOLUMN", CRWDispSettting.FbdShowProgramNameColumn.ToString());
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "SHOWFBDBlOCKTYPECOLUMN", CRWDispSettting.FbdShowBlockTypeCoulmn.ToString());
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "SHOWFBDDEVICEADDRESSCOLUMN", CRWDispSettting.FbdShowDeviceAddrColumn.ToString());
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "SHOWFBDDATATYPECOLUMN", CRWDispSettting.FbdShowDataTypeCoulmn.ToString());
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "SHOWFBDPARAMETERCOLUMN", CRWDispSettting.FbdShowParameterCoulmn.ToString());
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "SCREENTYPEWIDTH", CRWDispSettting.ScreenTypeWidth);
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "SCREENNOWIDTH", CRWDispSettting.ScreenNoWidth);
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "PARTNAMEWIDTH", CRWDispSettting.PartNameWidth);
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "SHOWSCREENTYPECOULMN", CRWDispSettting.ShowScreenTypeColumn.ToString());
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "SHOWSCREENNOCOULMN", CRWDispSettting.ShowScreenNoColumn.ToString());
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "SHOWPARTNAMECOULMN", CRWDispSettting.ShowPartNameCoulmn.ToString());
                Configuration.Default.Profiles[ProfileInfo].SetValue("CRWGRIDDETTINGS", "CRWHEADERHEIGHT", CRWDispSettting.CRWHeaderHeight);

                Configuration.Default.Profiles[ProfileInfo].SetValue("DEVICEDISPLAY", "DISPLAYTYPE", DeviceDisplayType);

                // The profile is saved with the current in-memory settings before Refresh is
                // called on it.
                Configuration.Default.Profiles[ProfileInfo].Write();
                Configuration.Default.Profiles[ProfileInfo].Refresh();
            }
        }

        /// <summary>
        /// Checks whether host PLC is an TALVINIA PLC or not
        /// </summary>
        /// <param name="hostPLCName"></param>
        /// <returns></returns>
        public bool IsIDECPLC(string hostPLCName)
        {
            // The prefix match is case-sensitive and culture-aware, because string.StartsWith is
            // called without a comparison type. A name beginning with FC4A returns true; one
            // beginning with fc4a returns false. A null name throws NullReferenceException.
            if (hostPLCName.StartsWith("FT1A") || hostPLCName.StartsWith("FC4A") || hostPLCName.StartsWith("FC5A") || hostPLCName.StartsWith("OpenNet"))
                return true;
            return false;
        }

        /// <summary>
        /// Loads configuration data
        /// </summary>
        private void LoadConfigurationData()
        {
            // Nothing happens until PrgFiles has been set; Init calls this right after
            // subscribing.
            if (PrgFiles == null)
                return;

            // Uses the collection's First/Next cursor. A null First ends the method at once;
            // otherwise each file goes through Add until Next yields null.
            ProgramFile prgFile = PrgFiles.First;
            if (prgFile == null)
                return;

            do
            {
                // Add swallows its own exceptions, so one file with a missing or unreadable
                // configuration does not stop the loop.
                Add(prgFile);
                prgFile = PrgFiles.Next;
            } while (prgFile != null);
        }

        /// <summary>
        /// Loads configuration data
        /// </summary>
        private void LoadEditorConfigurationData()
        {
            if (PrgFilesEditor == null)
                return;

            // Same walk over the editor collection, using FirstEditor and NextEditor. Results go
            // into the same hostDeviceProperties map, so an editor file and a main file with the
            // same Name share one entry.
            ProgramFile prgFile = PrgFilesEditor.FirstEditor;
            if (prgFile == null)
                return;

            do
            {
                Add(prgFile);
                prgFile = PrgFilesEditor.NextEditor;
            } while (prgFile != null);
        }

        /// <summary>
        /// Loads the config file
        /// </summary>
        private void ReadConfigFile()
        {
            // Any failure in the search or the XML parsing is swallowed. ConfigFiles then keeps
            // whatever rows were added before the failure, and path stays empty if the failure
            // came before it was set.
            try
            {
                // Searches the startup folder and all its subfolders for Config.xml and takes the
                // first match. GetFiles does not promise an order, so when several copies exist,
                // which one is used is not fixed.
                string[] configFiles = Directory.GetFiles(Application.StartupPath, "Config.xml", SearchOption.AllDirectories);

                if (configFiles.Length > 0)
                {
                    // The folder of that file becomes Path, the base for TCE.ini and for every
                    // configuration file name listed in it.
                    path = Directory.GetParent(configFiles[0]).FullName;
                    DataSet ds = new DataSet();
                    // ReadXml infers tables from the XML. Every row of every table is treated as
                    // an ID and FileName pair.
                    ds.ReadXml(configFiles[0]);

                    foreach (DataTable tbl in ds.Tables)
                    {
                        foreach (DataRow row in tbl.Rows)
                        {
                            try
                            {
                                // IDs are upper-cased with spaces removed, the same normalization
                                // GetConfigFile applies, so the IDs ab c and AB C both become ABC.
                                // A duplicate ID makes Add throw and is skipped, so the first one
                                // wins. A row lacking either column is skipped the same way.
                                ConfigFiles.Add(row["ID"].ToString().ToUpper().Replace(" ", ""), row["FileName"].ToString());
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Initializes the Environment
        /// </summary>
        private void Init()
        {
            //Add event handlers for plc changes
            PrgFiles.ProgramFileAdded += new EventHandler<VELRELIN.ICore.EvtArgs.PrgFileEventArgs>(PrgFiles_ProgramFileAdded);
            // The added handler is attached just above, and the removed, cleared and modified
            // handlers here. The files already in the collection are then loaded directly through
            // Add.
            PrgFiles.ProgramFileRemoved += new EventHandler<VELRELIN.ICore.EvtArgs.PrgFileEventArgs>(PrgFiles_ProgramFileRemoved);
            PrgFiles.ProgramFilesCleared += new EventHandler<EventArgs>(PrgFiles_ProgramFilesCleared);
            PrgFiles.ProgramFilesModified += new EventHandler<VELRELIN.ICore.EvtArgs.PrgFileEventArgs>(PrgFiles_ProgramFilesModified);
            LoadConfigurationData();
        }

        /// <summary>
        /// Initializes the Environment
        /// </summary>
        private void InitEditor()
        {
            // The editor collection is wired only for added and removed files. Both go to the same
            // Add and Remove used for the main collection.
            PrgFilesEditor.ProgramFileAdded += new EventHandler<VELRELIN.ICore.EvtArgs.PrgFileEventArgs>(PrgFilesEditor_ProgramFileAdded);
            PrgFilesEditor.ProgramFileRemoved += new EventHandler<VELRELIN.ICore.EvtArgs.PrgFileEventArgs>(PrgFilesEditor_ProgramFileRemoved);
            LoadEditorConfigurationData();
        }

        /// <summary>
        /// Program file modified handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PrgFiles_ProgramFilesModified(object sender, PrgFileEventArgs e)
        {
            // A modified file is re-read through Update, which replaces its entry; Add would keep
            // the old one.
            Update(e.ChangedProgramFile);
        }

        /// <summary>
        /// Gets the config file for the host plc name
        /// </summary>
        /// <param name="hostPLCName"></param>
        /// <returns></returns>
        public string GetConfigFile(string hostPLCName)
        {
            try
            {
                // While this flag is set, every host name resolves to the FT1ATOUCHANALOG entry.
                // The flag must be set before Add, Update or a collection assignment runs for it
                // to affect them.
                if (isFT1ATouchAnalogSelected)
                {
                    return ConfigFiles["FT1ATouchAnalog".ToUpper().Replace(" ", "")];
                }
                else
                {
                    // The lookup key is the host name upper-cased with spaces removed; for
                    // example, Ab c becomes ABC. A missing key or a null name raises an exception,
                    // which is caught here and returns an empty string.
                    return ConfigFiles[hostPLCName.ToUpper().Replace(" ", "")];
                }
            }
            catch (Exception ex)
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Adds the  configuration for the given host
        /// </summary>
        /// <param name="programFile"></param>
        private void Add(ProgramFile programFile)
        {
            try
            {
                // The lookup is repeated below to build the reader's path. Both lookups use the
                // same flag and table, so they agree unless isFT1ATouchAnalogSelected changes in
                // between.
                programFile.ConfigFile = GetConfigFile(programFile.HostPLCName);

                // The SIF test is done on the lower-cased name, but the TAGRANGE test is case
                // sensitive. Any other .xml file is an XML device file (XML_CONFIG); for other
                // names the reader type stays whatever the previous call set.
                if (programFile.ConfigFile.ToLower().Contains(CONST.SIF))
                {
                    ReaderFactory.Instance.ActiveReaderType = ConfigFileType.SIF;
                }
                else if (programFile.ConfigFile.Contains(CONST.TAGRANGEXML))
                {
                    ReaderFactory.Instance.ActiveReaderType = ConfigFileType.TAGRANGE;
                }
                else if (programFile.ConfigFile.ToLower().EndsWith(".xml"))
                {
                    ReaderFactory.Instance.ActiveReaderType = ConfigFileType.XML_CONFIG;
                }

                // For example, folder F and file name X.xml give the reader F\X.xml.
                ReaderFactory.Instance.ActiveReader.ConfigFile = string.Format("{0}\\{1}", Path, GetConfigFile(programFile.HostPLCName));
                // The file's Section is added to the reader's list of readable device properties
                // before Read is called.
                ReaderFactory.Instance.ActiveReader.ReadableDeviceProps.Add(programFile.Section);

                // A fresh dictionary is created on each call, but it is stored only if no entry
                // exists for this Name. When the Name is already present, the new dictionary is
                // filled and then discarded, and the older properties stay.
                deviceProperties = new Dictionary<string, VELRELIN.ICore.Interfaces.IDeviceProperty>();
                if (!hostDeviceProperties.ContainsKey(programFile.Name))
                {
                    hostDeviceProperties.Add(programFile.Name, deviceProperties);
                }

                // Read fills the dictionary in place. Because the map holds the same reference,
                // the stored entry sees the results without another assignment. If Read throws,
                // the entry keeps whatever was already filled, since the catch below is empty.
                ReaderFactory.Instance.ActiveReader.Read(deviceProperties);

                // The display data replaces the previous set entirely. After several files are
                // loaded it reflects only the last one read.
                hostDeviceDisplayProperties = ReaderFactory.Instance.ActiveReader.ReadDeviceDisplayData();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Updates the  configuration for the given host
        /// </summary>
        /// <param name="programFile"></param>
        private void Update(ProgramFile programFile)
        {
            try
            {
                programFile.ConfigFile = GetConfigFile(programFile.HostPLCName);

                // The reader type is chosen by the same rules as in Add.
                if (programFile.ConfigFile.ToLower().Contains(CONST.SIF))
                {
                    ReaderFactory.Instance.ActiveReaderType = ConfigFileType.SIF;

                }
                else if (programFile.ConfigFile.Contains(CONST.TAGRANGEXML))
                {
                    ReaderFactory.Instance.ActiveReaderType = ConfigFileType.TAGRANGE;
                }
                else if (programFile.ConfigFile.ToLower().EndsWith(".xml"))
                {
                    ReaderFactory.Instance.ActiveReaderType = ConfigFileType.XML_CONFIG;
                }

                ReaderFactory.Instance.ActiveReader.ConfigFile = string.Format("{0}\\{1}", Path, GetConfigFile(programFile.HostPLCName));
                ReaderFactory.Instance.ActiveReader.ReadableDeviceProps.Add(programFile.Section);

                if (hostDeviceProperties.ContainsKey(programFile.Name))
                {
                    // Unlike Add, any existing entry for this Name is dropped and a new one
                    // stored, so a re-read always takes effect.
                    hostDeviceProperties.Remove(programFile.Name);
                }
                deviceProperties = new Dictionary<string, VELRELIN.ICore.Interfaces.IDeviceProperty>();
                hostDeviceProperties.Add(programFile.Name, deviceProperties);

                // Same in-place fill as Add. Because the old entry was already removed, an
                // exception here leaves the new and possibly partial entry in its place.
                ReaderFactory.Instance.ActiveReader.Read(deviceProperties);

                hostDeviceDisplayProperties = ReaderFactory.Instance.ActiveReader.ReadDeviceDisplayData();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Removed configuration data for the host 
        /// </summary>
        /// <param name="progarmFile"></param>
        private void Remove(string progarmFile)
        {
            // Dictionary.Remove does nothing for an unknown name. A null name throws
            // ArgumentNullException, which is not caught here.
            hostDeviceProperties.Remove(progarmFile);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles ProgramFileRemoved
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void PrgFiles_ProgramFileRemoved(object sender, PrgFileEventArgs e)
        {
            // The key removed is e.ProgramFileName, while Add stores entries under
            // ProgramFile.Name. Removal only takes effect when those two strings are equal.
            Remove(e.ProgramFileName);
        }

        /// <summary>
        /// Handles ProgramFileAdded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void PrgFiles_ProgramFileAdded(object sender, PrgFileEventArgs e)
        {
            // Follows the same path as initial loading: the new file's configuration is looked up
            // and read immediately.
            Add(e.ChangedProgramFile);
        }

        /// <summary>
        /// Handles ProgramFilesCleared
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void PrgFiles_ProgramFilesCleared(object sender, EventArgs e)
        {
            // Clearing the collection empties only the device property map; the display properties
            // and settings stay.
            Clear();
        }

        /// <summary>
        /// Handles ProgramFileAdded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void PrgFilesEditor_ProgramFileAdded(object sender, PrgFileEventArgs e)
        {
            // Handled exactly like an addition to the main collection, into the same map.
            Add(e.ChangedProgramFile);
        }

        /// <summary>
        /// Handles ProgramFileRemoved
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void PrgFilesEditor_ProgramFileRemoved(object sender, PrgFileEventArgs e)
        {
            // Removing a file from the editor deletes the shared entry, even if the main
            // collection still holds a file with the same name.
            Remove(e.ProgramFileName);
        }
        #endregion

        /// <summary>
        /// Gets the single instance
        /// </summary>
        public static ConfigManager Instance
        {
            get
            {
                // The instance is created on first access and reused afterwards; there is no lock
                // around this check. Construction scans the startup folder for Config.xml, so the
                // first access pays for that search.
                if (cfgManager == null)
                {
                    cfgManager = new ConfigManager();
                }

                return cfgManager;
            }
        }
    }
}
