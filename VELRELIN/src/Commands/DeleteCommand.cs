/*
 * Clears tags and comments of the selected cells in the active document. For each key of the State
 * dictionary, Delete finds the DeviceTable row whose column named by the ALLOCATION_NO_FOR_REPLACE
 * resource matches the key. It empties that row's tag and comment cells as the key's Copy entry
 * asks, mirrors the change on a device object and passes the device to
 * DocumentManager.UpdateDevice. The document manager is taken from TCEManager when the command is
 * built. Exceptions are caught and dropped, so without State nothing is deleted and Execute still
 * returns true.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Common;
using Common.Multilang;
using Data;
using Data.Core;
using VELRELIN.ICore.Data;
using VELRELIN.ICore.Interfaces;
using Multilang = Common.Multilang;

namespace VELRELIN.Commands
{
    class DeleteCommand : Common.Interfaces.ICommand
    {
        #region Private variables

        ////Selection Dictionary
        private SortedDictionary<string, Copy> selectedCells;
        private DocumentManager docMgr;
        #endregion

        #region Properties
        private SortedDictionary<string, Copy> SelectedCells
        {
            get { return selectedCells; }
            set { selectedCells = value; }
        }
        #endregion


        #region Constructors
        public DeleteCommand()
        {
            DocMgr = TCEManager.Instance.DocMgr;
        }
        #endregion

        #region Public methods
        public bool Execute()
        {
            Delete();
            return true;
        }

        public DocumentManager DocMgr
        {
            get
            {
                return docMgr;
            }
            private set { docMgr = value; }
        }
        #endregion

        #region Private methods
        private void Delete()
        {
            try
            {
                // Row cells are read by position: 1 is the device type, 2 the value given to a new
                // Device, 3 the tag and 4 the comment.
                DataTable dt = DocMgr.ActiveDocument.AssociatedDataTables("DeviceTable");
                string selectStr = string.Empty;
                IDevice dev = null;
                DataRow[] returndvc;
                string devAllocNum = string.Empty;
                Copy copyInfo;
                string unallocatedTagName = Multilang.ResourceManager.Instance.GetString("ALLOCATION_NO_FOR_REPLACE");
                foreach (string key in SelectedCells.Keys)
                {
                    copyInfo = SelectedCells[key];
                    // Single quotes in the key are doubled so it stays one filter literal; for
                    // example, X'1 gives LIKE 'X''1'. The characters * and % still act as LIKE
                    // wildcards.
                    selectStr = string.Format("[{1}] LIKE '{0}'", key.Replace("'", "''"), unallocatedTagName);
                    returndvc = null;
                    // A failing Select leaves returndvc null, so this key is skipped and the loop
                    // goes on with the next one.
                    try
                    {
                        returndvc = dt.Select(selectStr);
                        if (returndvc.Length == 0)
                            docMgr.GetDeviceProperty(docMgr.ActiveDocument, unallocatedTagName, false);
                    }
                    catch (System.Exception exc) { }
                    if (returndvc != null && returndvc.Length != 0 && returndvc[0] != null)
                    {
                        devAllocNum = returndvc[0][2].ToString();
                        // A device already in ActiveDevices is the object edited; otherwise a new
                        // Device is built from column 2, with the key, spaces removed, as its Key.
                        if (!docMgr.ActiveDevices.TryGetValue(key, out dev))
                        {
                            dev = new Device(devAllocNum);
                            dev.Key = key.ToString().Replace(" ", "");
                        }

                        if (returndvc[0] != null)
                        {
                            // The tag is cleared only when the entry has a tag and is not
                            // read-only; a DBNull tag cell stays DBNull while the device tag
                            // becomes empty.
                            if (!string.IsNullOrEmpty(copyInfo.Tag) && !copyInfo.ReadOnly)
                            {
                                if (returndvc[0][3] != DBNull.Value)
                                    returndvc[0][3] = string.Empty;
                                dev.Key = key.ToString().Replace(" ", "");
                                dev.Tag = "";
                            }
                            // A comment is cleared whenever the entry has one, whether it is
                            // read-only or not.
                            if (!string.IsNullOrEmpty(copyInfo.Comment))
                            {
                                returndvc[0][4] = string.Empty;
                                dev.Comment = "";
                            }
                            dev.DeviceType = returndvc[0][1].ToString();
                            // An unallocated device that still has cross references and a nonzero
                            // use count loses both.
                            if (dev.DeviceType == Multilang.ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME") && dev.CrossRefList.Count != 0 && dev.Used != 0)
                            {
                                dev.CrossRefList.Clear();
                                dev.Used = 0;
                            }
                            if (null != dev) { docMgr.UpdateDevice(dev); }
                        }
                    }
                }
            }
            catch (System.Exception exc) { }
        }
        #endregion

        #region ICommand Members

        public object State
        {
            get
            {
                return SelectedCells;
            }
            set
            {
                SelectedCells = value as SortedDictionary<string, Copy>;
            }
        }

        #endregion


    }
}
