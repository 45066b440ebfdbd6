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
    public partial class TCEManager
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

    }
}
