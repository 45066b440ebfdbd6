using System;
using System.Collections.Generic;
using System.Xml;
using Data.Core;
using VELRELIN.ICore.Data;
using VELRELIN.ICore.EvtArgs;
using VELRELIN.ICore.Interfaces;

namespace VELRELIN
{
    public partial class TCEManager
    {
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
