/*
 * Holds a device document's device table, a DataTable whose columns are named from resource
 * strings, and fills it through Grad objects cached per device display text. Initialize registers
 * the table under "DeviceTable" in dataTables and builds its columns, and Activate then adds the
 * unallocated-tag rows and validates them. GenerateDevice chooses a source by the requested type,
 * swaps the table for an empty clone and registers the new instance again. UpdateTable edits the
 * tag and comment of a matching row, while RemoveCrossRef and UpdateCrossRef keep a device's
 * cross-reference list and its Used count in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Common;
using Common.Multilang;
using Data.Gradual;
using VELRELIN.ICore.Data;
using VELRELIN.ICore.Interfaces;

namespace Data.Core
{
    public class TCEDocument : Document
    {
        #region Member Declaration
        /// <summary>
        /// Backing field of DeviceTable; GenerateDevice reads it directly, so both names always
        /// refer to the same instance, including after ClearDeviceTable swaps it.
        /// </summary>
        DataTable dtGeneric = new DataTable("DeviceTable");
        Grad currentGrad;
        /// <summary>
        /// Caches one Grad per device DisplayText, so generating the same type again reuses that
        /// object; ClearDataTables empties it.
        /// </summary>
        Dictionary<string, Grad> grd = new Dictionary<string, Grad>();
        #endregion

        #region Constructor
        public TCEDocument(ProgramFile programFile, DocumentManager docMgr)
            : base(programFile, docMgr)
        {
        }
        #endregion

        #region Public Properties
        public override int PositionID
        {
            get
            {
                return positionID;
            }
            set
            {
                positionID = value;
                // Setting PositionID also sets currentSection, so both hold the same value;
                // PopulateDevice hands this value to the Grad as its section.
                currentSection = positionID;
            }
        }
        #endregion

        #region Member Properities
        DataTable DeviceTable
        {
            get
            {
                return dtGeneric;
            }
            set
            {
                dtGeneric = value;
            }
        }

        public Grad CurrentGrad
        {
            get
            {
                return currentGrad;
            }
            set
            {
                currentGrad = value;
            }
        }
        #endregion

        #region Overrided Methods
        /// <summary>
        /// Intialization actions to be done for a device document.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // The table is registered before its columns exist; because the dictionary holds the
            // same object, the schema added next is visible through it.
            this.dataTables.Add("DeviceTable", DeviceTable);
            CreateDeviceTableSchema();
        }

        public override void Activate()
        {
            base.Activate();
            // Fills the unallocated-tag rows into the table whose columns Initialize created.
            CreateDevices();
        }

        public override void ClearDataTables()
        {
            // Resets the markers of the last generation; UpdateTable checks LastGeneratedDevice to
            // decide whether to add unallocated rows.
            LastGeneratedSectionsID = -1;
            LastGeneratedDevice = string.Empty;
            LastSelectedPrgFileName = string.Empty;
            ClearDeviceTable();
            // ClearDeviceTable creates a new instance, so the entry must be reassigned or it would
            // keep the old table with its rows.
            this.dataTables["DeviceTable"] = DeviceTable;
            grd.Clear();
            blockEvents = false;
        }

        private void ClearDeviceTable()
        {
            // Clone copies the columns and their defaults but no rows, so the result is an empty
            // table with the same schema.
            DeviceTable = DeviceTable.Clone();
        }

        public override void UpdateTag(IDevice device)
        {
            base.UpdateTag(device);
        }

        private void CreateDeviceTableSchema()
        {
            // Column order matters: UpdateTable indexes by position, 0 bit, 1 operand type, 2
            // allocation number, 3 tag name, 4 comment, 5 used, 6 sort key and 7 replace key.
            DataColumn dc = new DataColumn(ResourceManager.Instance.GetString("BIT_COL"), typeof(int));
            dc.DefaultValue = 0;
            DeviceTable.Columns.Add(dc);
            DeviceTable.Columns.Add(ResourceManager.Instance.GetString("OPERAND_TYPE_0"), typeof(string));
            DeviceTable.Columns.Add(ResourceManager.Instance.GetString("ALLOCATION_NO_0"), typeof(string));
            DeviceTable.Columns.Add(ResourceManager.Instance.GetString("TAG_NAME_0"), typeof(string));
            DeviceTable.Columns.Add(ResourceManager.Instance.GetString("COMMENT_0"), typeof(string));
            DeviceTable.Columns.Add(ResourceManager.Instance.GetString("USED_0"), typeof(int));
            DeviceTable.Columns.Add(ResourceManager.Instance.GetString("ALLOCATION_NO_FOR_SORT"), typeof(ulong));
            DeviceTable.Columns.Add(ResourceManager.Instance.GetString("ALLOCATION_NO_FOR_REPLACE"), typeof(string));
            dc = new DataColumn(ResourceManager.Instance.GetString("USED_COLOR"), typeof(int));
            dc.DefaultValue = 0;
            DeviceTable.Columns.Add(dc);
            DeviceTable.Columns.Add(ResourceManager.Instance.GetString("DUPLICATE_ALLOCATION_NO_0"), typeof(string));
        }

        public override void UpdateTable(IDevice device)
        {
            try
            {
                if (device == null) return;
                DataRow[] rows = null;
                string filter = string.Empty;
                // Spaces are stripped from the key to match the replace column; brackets allow a
                // column name with spaces, and LIKE with no wildcard acts as an equality test.
                filter = string.Format("[{0}] LIKE '{1}' ", ResourceManager.Instance.GetString("ALLOCATION_NO_FOR_REPLACE"), device.Key.Replace(" ", ""));

                rows = DeviceTable.Select(filter);
                if (rows.Length > 0)
                {
                    // Only the first matching row receives the device's tag and comment.
                    rows[0][3] = device.Tag;
                    rows[0][4] = device.Comment;
                }
                // Previously for UnAllocateTag All the columns are blank
                // adding new rows to display the un allocation tags which were allocated previously.
                if (LastGeneratedDevice == ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME"))
                {
                    // When the unallocated-tag view was the last one generated, every row of that
                    // operand type is scanned.
                    filter = string.Format("[{0}] LIKE '{1}' ", ResourceManager.Instance.GetString("OPERAND_TYPE_0"), ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME"));
                    DataRow[] rows1 = this.DeviceTable.Select(filter);

                    bool isTagEmpty = true;
                    int order = 1;
                    foreach (DataRow dr in rows1)
                    {
                        // order ends as the column-7 value of the last row scanned, and isTagEmpty
                        // turns false if any row already has an empty tag name; for tagged rows
                        // with values 1, 2 and 3 a blank row with 4 is appended, and with no rows
                        // the new one gets 2.
                        order = int.Parse(dr[7].ToString());
                        if (string.IsNullOrEmpty(dr[ResourceManager.Instance.GetString("TAG_NAME_0")].ToString()))
                            isTagEmpty = false;
                    }



                    if (isTagEmpty)
                    {
                        DataRow addRow = DeviceTable.NewRow();
                        addRow[1] = ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME");
                        addRow[2] = string.Empty;
                        addRow[6] = 0;
                        addRow[5] = 0;
                        addRow[0] = 0;
                        addRow[7] = order + 1;
                        DeviceTable.Rows.Add(addRow);
                    }
                    // A device without an allocation number loses its row: the first row matching
                    // its key with an empty tag name is deleted.
                    if (string.IsNullOrEmpty(device.AllocationNo))
                    {
                        filter = string.Format(@"[{0}] LIKE '{1}' and [{2}] LIKE '{3}'  ", ResourceManager.Instance.GetString("ALLOCATION_NO_FOR_REPLACE"), device.Key.Replace(" ", ""), ResourceManager.Instance.GetString("TAG_NAME_0"), string.Empty);
                        DataRow[] blankRow = this.DeviceTable.Select(filter);

                        blankRow[0].Delete();
                    }
                }
                // Commits the edits, the added row and the deletion, so a deleted row leaves Rows.
                DeviceTable.AcceptChanges();

            }
            catch (Exception ex)
            {
                Logger.Default.Log(ex);
            }
        }

        public override void UpdateTable()
        {
            try
            {
                // ValidateDevice runs while holding the monitor of the table instance current at
                // this moment.
                lock (DeviceTable)
                {
                    ValidateDevice();
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Log(ex);
            }

        }
        void Clear()
        {
        }

        private bool PopulateDevice(object obj)
        {
            bool isPopulated = false;
            // obj must be an IDeviceProperty, otherwise the cast throws.
            IDeviceProperty device = (IDeviceProperty)obj;
            lock (this)
            {
                Grad grad = null;
                // The first request for a display text builds the Grad through GradualFactory and
                // caches it; later requests reuse it with the section and property refreshed
                // below.
                if (!grd.TryGetValue(device.DisplayText, out grad))
                {
                    grad = GradualFactory.GetGradual(device);
                    grd.Add(device.DisplayText, grad);
                }
                grad.CurrentSection = PositionID;
                grad.DevProp = device;
                // Emptying the table first leaves only this device type's rows, and the new
                // instance is registered again right after filling.
                ClearDeviceTable();
                isPopulated = grad.PopulateData(DsDevices, DeviceTable, Devices);
                this.dataTables["DeviceTable"] = DeviceTable;
                CurrentGrad = grad;
            }
            return isPopulated;
        }
        #endregion

        #region Public Mathods

        public override bool GenerateDevice(string DeviceType)
        {
            string outOfOperandRangeTxt = ResourceManager.Instance.GetString("INVALID_OUT_OF_OPERAND_RANGE");
            bool isGenerated = false;
            // Three cases: the unallocated view, the out-of-range view, or a device property
            // matched by display text.
            if (DeviceType == ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME"))
            {
                // A new DummyGradual fills the table; dtGeneric is the same object as DeviceTable.
                DummyGradual dummyGrad = new DummyGradual(null);
                ClearDeviceTable();
                isGenerated = dummyGrad.PopulateData(DsDevices, dtGeneric, Devices);
                this.dataTables["DeviceTable"] = DeviceTable;
            }
            else if (DeviceType == outOfOperandRangeTxt)
            {
                // Copies the out-of-range rows from DsDevices when that table exists; isGenerated
                // stays false in this branch even after rows are merged.
                ClearDeviceTable();
                if (DsDevices.Tables.Contains(outOfOperandRangeTxt))
                {
                    this.dtGeneric.Merge(DsDevices.Tables[outOfOperandRangeTxt]);
                }
                this.dataTables["DeviceTable"] = dtGeneric;
            }
            else
            {
                // Each entry whose DisplayText matches is populated, and each one clears the table
                // first, so with several matches the last one's rows and result remain; with none
                // the method returns false.
                foreach (KeyValuePair<string, IDeviceProperty> devProPair in DeviceProperties)
                {
                    if (devProPair.Value != null)
                        if (devProPair.Value.DisplayText == DeviceType)
                        {
                            isGenerated = PopulateDevice(devProPair.Value);
                        }
                }
            }

            return isGenerated;
        }
        #endregion

        #region Public Methods
        public override void ReadAssociatedTagFile(TagFile tagFile)
        {
            // A new TagFile built from the given one goes to both the base read and the TagReader,
            // which loads tag data into Devices.
            TagFile newTagFile = new TagFile(tagFile);
            base.ReadAssociatedTagFile(newTagFile);
            TagReader tagReader = new TagReader(newTagFile);
            tagReader.ReadAssociatedTagData(Devices, false, this.DocMgr, this);
        }

        public override void AssociateTagFile(TagFile tagFile)
        {
            base.AssociateTagFile(tagFile);
        }

        public override void RemoveCrossRef(Device Addeddevice, CrossReference oldCrossRef)
        {
            bool _isDeleted = false;
            IDevice validationdevice = null;

            // Remove the CrossReference of the device which is deleted.
            string key = Addeddevice.AllocationNo.Replace(" ", "");
            // The key strips spaces as UpdateTable does. Only the first entry equal to oldCrossRef
            // is removed and Used lowered by one; the break ends the enumeration right after the
            // list has changed.
            if (Devices.TryGetValue(key, out validationdevice))
                if (validationdevice.CrossRefList != null)
                    foreach (CrossReference crossRef in validationdevice.CrossRefList)
                    {
                        if (crossRef.Equals(oldCrossRef))
                        {
                            _isDeleted = true;
                        }
                        if (_isDeleted)
                        {
                            validationdevice.CrossRefList.Remove(crossRef);
                            validationdevice.Used -= 1;
                            break;
                        }
                    }
        }

        public override void UpdateCrossRef(Device Updateddevice, CrossReference oldCrossRef)
        {
            bool added = false;
            IDevice validateDevice;
            // Each new cross-reference searches the stored list. It replaces the entry that
            // equals oldCrossRef, and otherwise is appended with Used raised by one.
            foreach (CrossReference newCrossRef in Updateddevice.CrossRefList)
            {
                validateDevice = null;
                // The stored device is found by its allocation number with spaces removed.
                string key = Updateddevice.AllocationNo.Replace(" ", "");
                if (Devices.TryGetValue(key, out validateDevice))
                    if (validateDevice.CrossRefList != null)
                    {
                        foreach (CrossReference crossRef in validateDevice.CrossRefList)
                        {
                            if (crossRef.Equals(oldCrossRef))//Updated device alloc num searching in validate list alloc num
                            {
                                added = true;
                            }
                            else
                                added = false;
                            // A match replaces the equal entry in place, so Used is left
                            // unchanged.
                            if (added)//if updated device alloc num found in validate device
                            {
                                validateDevice.CrossRefList.Remove(crossRef);
                                validateDevice.CrossRefList.Add(newCrossRef);
                                break;//break the cross ref list loop
                            }
                        }
                        // added reflects only the last comparison, but since a match breaks the
                        // loop, false here means no stored entry equalled oldCrossRef.
                        if (!added)
                        {
                            validateDevice.CrossRefList.Add(newCrossRef);
                            validateDevice.Used += 1;//if does not match the alloc num info. in validated alloc numData
                        }
                    }
                // After a replacement the outer loop stops, so later new entries are skipped; with
                // no match each new entry is appended, and two new entries raise Used by 2.
                if (added)
                    break;
            }
        }

        private void CreateDevices()
        {
            lock (this)
            {
                // A property whose Gradual is "UnAllocatedTag" makes the factory return the Grad
                // that fills the unallocated rows, and they are validated under the same lock.
                IDeviceProperty genrtDevProp = new DeviceProperty();
                genrtDevProp.Gradual = "UnAllocatedTag"; //Create Unallocated Device on add
                Grad bitGrd = GradualFactory.GetGradual(genrtDevProp);
                bitGrd.PopulateData(DsDevices, DeviceTable, Devices);
                ValidateDevice();
            }
        }

        public void UpdateDeviceUsedColor(Device device, CrossReference CrossRefObj)
        {
            switch (device.ColorCode)
            {
                case 0:
                    break;
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    break;
            }
        }

        public override void ClearSavedData()
        {
            // Drops all tables in DsDevices and resets the generation markers, but unlike
            // ClearDataTables leaves DeviceTable and the Grad cache as they are.
            DsDevices.Tables.Clear();
            LastGeneratedDevice = string.Empty;
            LastGeneratedSectionsID = -1;
            LastSelectedPrgFileName = string.Empty;
            ValidatedDevices.Clear();
        }
        #endregion




    }
}
