using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Data.Core;
using VELRELIN.Core;
using VELRELIN.ICore.Data;
using VELRELIN.ICore.EvtArgs;
using VELRELIN.ICore.Interfaces;
using WLRNV4CommonDialog.Constants;

namespace VELRELIN
{
    public partial class TCEManager
    {
        #region AB native tags
        /// <summary>
        /// A helper saved the AB tag file of a document: the uses of its tags are read again.
        /// </summary>
        public void Instance_ABTagFileUpdated(object sender, EventArgs e)
        {
            Document doc = sender as Document;
            if (doc != null)
                UpdateCRWDataForABNativeTag(doc, true);
        }

        /// <summary>
        /// Reads the uses of every document's devices into CurrentCRWDataDict: by the tag file name
        /// in upper case, then by device (the AB tag name), one DeviceInfo with its uses.
        /// </summary>
        public void CRW_GetLastestCRWData(object sender, EventArgs e)
        {
            Dictionary<string, Dictionary<string, List<DeviceInfo>>> dict = new Dictionary<string, Dictionary<string, List<DeviceInfo>>>();
            foreach (Document doc in DocMgr.Documents.Values)
                dict[doc.TagFileName.ToUpperInvariant()] = GetCRWData(doc);
            CurrentCRWDataDict = dict;
        }

        /// <summary>
        /// Sets the Used count of the document's AB tags from CurrentCRWDataDict; with
        /// reloadCRWData the uses are read from the documents first. Used members and elements are
        /// built in the model as the address check builds them.
        /// </summary>
        public void UpdateCRWDataForABNativeTag(Document doc, bool reloadCRWData)
        {
            if (doc == null || doc.ABTagInformation == null)
                return;
            if (reloadCRWData || CurrentCRWDataDict == null)
                CRW_GetLastestCRWData(doc, EventArgs.Empty);
            Dictionary<string, List<DeviceInfo>> devices;
            if (!CurrentCRWDataDict.TryGetValue(doc.TagFileName.ToUpperInvariant(), out devices))
                return;
            // The address check sets the current pick; it is kept as it was.
            string dataType = CurrentDataTypeOfDevice;
            UserTagName validTag = CurrentValidTagNameOfDevice;
            foreach (UserProgram program in doc.ABTagInformation.ProgramDict.Values)
                program.TagNameList.ForEach(ResetUsed);
            foreach (KeyValuePair<string, List<DeviceInfo>> device in devices)
            {
                UserTagName utn = FindABTag(doc, device.Key);
                if (utn != null)
                    utn.Used = device.Value.Sum(info => info.usedCount);
            }
            CurrentDataTypeOfDevice = dataType;
            CurrentValidTagNameOfDevice = validTag;
        }

        private static Dictionary<string, List<DeviceInfo>> GetCRWData(Document doc)
        {
            Dictionary<string, List<DeviceInfo>> devices = new Dictionary<string, List<DeviceInfo>>();
            foreach (KeyValuePair<string, IDevice> device in doc.Devices)
            {
                if (device.Value.CrossRefList.Count == 0)
                    continue;
                DeviceInfo info = new DeviceInfo();
                info.symbolName = device.Value.Tag;
                info.usedCount = device.Value.CrossRefList.Count;
                foreach (CrossReference use in device.Value.CrossRefList)
                    info.lstCrossReferenceData.Add(new CrossReferenceData() { programName = doc.PrgFileName, operandValue = device.Key });
                devices[device.Key] = new List<DeviceInfo> { info };
            }
            return devices;
        }

        private static void ResetUsed(UserTagName utn)
        {
            utn.Used = 0;
            if (utn.ChildTagNameList != null)
                utn.ChildTagNameList.ForEach(ResetUsed);
        }

        /// <summary>
        /// The model's tag of a device such as "Tag", "Arr[2].Member", "Word.3" or, on Logix,
        /// "Program:Main.Tag"; null when the model has none.
        /// </summary>
        private static UserTagName FindABTag(Document doc, string device)
        {
            ABTagInformation info = doc.ABTagInformation;
            UserTagName utn = null;
            bool isValid;
            if (info.IsABMicro800)
                isValid = ABTagMicro800ValidateHelper.ValidateABMicro800ControllerTagByScope(info, "Controller", ABTagMicro800ValidateHelper.GetAttributesOfTag(device), new StringBuilder(), "ALL", out utn, false);
            else
            {
                string scope = "Controller";
                if (device.StartsWith("Program:") && device.IndexOf('.') > "Program:".Length)
                {
                    scope = device.Substring("Program:".Length, device.IndexOf('.') - "Program:".Length);
                    device = device.Substring(device.IndexOf('.') + 1);
                }
                isValid = info.ProgramDict.ContainsKey(scope) && ABTagValidateHelper.ValidateABNativeTagByScope(doc, info, scope, device.Split('.').ToList(), new StringBuilder(), "ALL", out utn, false);
            }
            return isValid ? utn : null;
        }

        /// <summary>
        /// An AB tag was renamed or its type changed (the devices are those of the active
        /// document): renamed devices move to their new name, then the listed devices are
        /// dropped; on a type change only those the changed tag no longer has.
        /// </summary>
        public void ABDialog_ValidateAndRemoveDevice(object sender, ValidateAndRemoveDeviceEventArgs e)
        {
            Document doc = DocMgr.ActiveDocument;
            Dictionary<string, string> replaceDict = e.ReplaceDeviceDict ?? new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> replace in replaceDict)
            {
                IDevice device;
                if (doc.Devices.TryGetValue(replace.Key, out device))
                {
                    doc.Devices.Remove(replace.Key);
                    device.AllocationNo = replace.Value;
                    doc.Devices[replace.Value] = device;
                }
            }
            if (e.ValidateDeviceList == null)
                return;
            foreach (string device in e.ValidateDeviceList)
            {
                string name = replaceDict.ContainsKey(device) ? replaceDict[device] : device;
                if (e.ValidateDeviceMode == ValidateDeviceMode.TagChanged || FindABTag(doc, name) == null)
                    doc.Devices.Remove(name);
            }
        }
        #endregion
    }
}
