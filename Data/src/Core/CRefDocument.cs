/*
 * Keeps two cross-reference tables for the device selected in a document, and tracks that
 * selection as a property, a numeric counter and a bit index. Initialize must run first: it
 * registers both tables and then builds their columns, because rows are later filled by column
 * position. SetActiveDevice parses an allocation number into the counter and the bit.
 * AdjustOperand steps both through AdjustDeviceCounter and the property's Grad, then rebuilds an
 * address and looks it up in Devices. AddCrossReference appends that device's cross references to
 * the table chosen by each entry's type; DisplayCRWInformation clears both tables before refilling
 * them, while every other caller only appends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using VELRELIN.ICore.Data;
using System.Windows.Forms;
using System.Data;
using System.Diagnostics;
using Common;
using Common.Multilang;
using VELRELIN.ICore.Interfaces;
using System.Text;

namespace Data.Core
{
    public class CRefDocument: Document
    {
        /// <summary>
        /// Bit position of the active device: -1 is a bit device shown without a suffix, -2 a word
        /// device shown without one, and 0 to 15 a bit index appended as ".NN".
        /// </summary>
        private int devBitCounter = -1;

        private IDeviceProperty devProp;
        
        /// <summary>
        /// Numeric index of the active device, parsed from its allocation number as hex or decimal
        /// by GetDeviceCounter and stepped by AdjustDeviceCounter.
        /// </summary>
        private uint devCounter;

        /// <summary>
        /// Gets a row for each cross reference whose Type is not 2 and for each CrossReference XML
        /// node; CreateCRefTableSchema gives it five columns.
        /// </summary>
        private System.Data.DataTable wnvcrefTable = new System.Data.DataTable("WNV_CROSSREFERENCE");

        /// <summary>
        /// Gets a row for each cross reference of Type 2; CreateCRefTableSchema gives it fifteen
        /// columns.
        /// </summary>
        private System.Data.DataTable ldrcrefTable = new System.Data.DataTable("LDR_CROSSREFERENCE");

        #region CTOR
        public CRefDocument(ProgramFile prgFile, DocumentManager docMgr): base(prgFile, docMgr)
        {
        }
        #endregion

        public override void Initialize()
        {
            base.Initialize();

            // The tables are registered under their own names before they have columns; the same
            // instances are stored, so columns added afterwards show through the registration.
            this.dataTables.Add(this.WNVCRefTable.TableName, this.WNVCRefTable);

            this.dataTables.Add(this.LDRCRefTable.TableName, this.LDRCRefTable);

            this.CreateCRefTableSchema();
        }

        public override void Activate()
        {
            base.Activate();
        }

        public override void ClearDataTables()
        {
            // Only rows are removed; the columns built in Initialize stay.
            this.WNVCRefTable.Clear();

            this.LDRCRefTable.Clear();
        }

        public override bool Save(string path)
        {
            // Nothing is written to path, yet success is reported.
            return true;
        }

        /// <summary>
        ///Update the changed Device.
        /// </summary>
        /// <param name="ChangedDevice"></param>
        /// <returns></returns>
        public override IDevice UpdateDevice(IDevice ChangedDevice)
        {
            return base.UpdateDevice(ChangedDevice);
        }

        public override void UpdateTag(IDevice device)
        {
            base.UpdateTag(device);
        }

        /// <summary>
        /// A null device adds nothing. Exceptions while filling are swallowed, so rows added before
        /// a failure stay and the caller sees no error.
        /// </summary>
        private void AddCrossReference(IDevice activeDevice)
        {
            try
            {
                if (activeDevice == null)
                {
                    return;
                }
                this.AddCrossReferenceToDataTable(activeDevice);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each cross reference becomes one row: Type 2 goes to the LDR table and any other type to
        /// the WNV table. Tags is cast to Dictionary&lt;string, string&gt;, and its values fill
        /// consecutive columns from the first in enumeration order, each cut at its first '~', so
        /// "12~main" stores "12". More values than columns throws, and AddCrossReference swallows
        /// that.
        /// </summary>
        private void AddCrossReferenceToDataTable(IDevice activeDevice)
        {
            System.Data.DataRow newRow = null;
            int count = 0;

            foreach (CrossReference tag in activeDevice.CrossRefList)
            {
                count = 0;

                if (tag.Type == 2)
                {
                    newRow = this.ldrcrefTable.NewRow();
                    newRow[0] = activeDevice.DevProp != null ? activeDevice.DevProp.Symbol : string.Empty;

                    foreach (KeyValuePair<string, string> values in (Dictionary<string, string>)tag.Tags)
                    {
                        newRow[count++] = values.Value.Split('~').GetValue(0).ToString();
                    }

                    this.ldrcrefTable.Rows.Add(newRow);
                }
                else
                {
                    newRow = this.wnvcrefTable.NewRow();
                    newRow[0] = activeDevice.DevProp != null ? activeDevice.DevProp.Symbol : string.Empty;

                    foreach (KeyValuePair<string, string> values in (Dictionary<string, string>)tag.Tags)
                    {
                        newRow[count++] = values.Value.Split('~').GetValue(0).ToString();
                    }

                    this.WNVCRefTable.Rows.Add(newRow);
                }
            }
        }

        /// <summary>
        /// Each CrossReference child of node yields one WNV row; its other children are ignored.
        /// Scanning stops at the first Device child, so CrossReference nodes after it are skipped.
        /// Errors are swallowed.
        /// </summary>
        public override void SetActiveABDevice(XmlNode node)
        {
            try
            {
                System.Data.DataRow newRow = null;

                foreach (XmlNode siblingNode in node.ChildNodes)
                {
                    int count = 0;

                    if (siblingNode.Name == "CrossReference")
                    {
                        newRow = this.WNVCRefTable.NewRow();

                        foreach (XmlNode childNode in siblingNode.ChildNodes)
                        {
                            // Values are placed in document order, not by name, into the screen
                            // type, screen number, object number and part name columns in turn.
                            if (childNode.Name == "ScreenType" || childNode.Name == "ScreenNo" || childNode.Name == "PartName" || childNode.Name == "ObjectNo")
                            {
                                newRow[count++] = childNode.InnerText;
                            }
                        }

                        this.WNVCRefTable.Rows.Add(newRow);
                    }

                    // Tested after the CrossReference check, so a Device node ends the loop
                    // without adding a row.
                    if (siblingNode.Name == "Device")
                    {
                        break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// A new TagFile is built from the argument. That copy, not the argument, goes to the base
        /// and to TagReader, which loads the associated tag data into Devices.
        /// </summary>
        public override void ReadAssociatedTagFile(TagFile tagFile)
        {
            TagFile file = new TagFile(tagFile);
            base.ReadAssociatedTagFile(file);
            TagReader tagReader = new TagReader(file);
            tagReader.ReadAssociatedTagData(Devices, true, this.DocMgr, this);
        }

        //Write the TagFile name into Device File
        public override void AssociateTagFile(TagFile tagFile)
        {
            base.AssociateTagFile(tagFile);
        }

        /// <summary>
        /// Looks up the property in the manager's active document; if none is found, nothing
        /// changes. Without a dot, the text after the symbol is the counter, and the bit counter
        /// becomes -1 for a bit device or -2 for a word device. With a dot, "D100.05" and symbol
        /// "D" give counter text "100" and bit 5.
        /// </summary>
        public override void SetActiveDevice(string AllocationNo)
        {
            string temp = string.Empty;
            IDeviceProperty devicedata = DocMgr.GetDeviceProperty(DocMgr.ActiveDocument, AllocationNo);
            if (devicedata != null)
            {
                this.ActiveDevProp = devicedata;
                string bit = string.Empty;
                if (!AllocationNo.Contains("."))
                {
                    temp = AllocationNo.Substring(AllocationNo.IndexOf(devProp.Symbol) + devProp.Symbol.Length);
                    if (ActiveDevProp.IsBit)
                    {
                        ActiveDeviceBitCounter = -1;
                    }
                    else
                    {
                        ActiveDeviceBitCounter = -2;
                    }
                }
                else
                {
                    temp = AllocationNo.Split('.').GetValue(0).ToString().Substring(AllocationNo.IndexOf(devProp.Symbol) + devProp.Symbol.Length);
                    bit = AllocationNo.Split('.').GetValue(1).ToString();
                    ActiveDeviceBitCounter = int.Parse(bit);
                }
                // GetDeviceCounter already stores the value itself, so this assignment repeats it.
                ActiveDeviceCounter = GetDeviceCounter(temp);
            }
        }

     
        /// <summary>
        ///Updates the activedevice.
        /// </summary>
        /// <param name="dev"></param>
        public override void SetActiveDevice(Device dev)
        {
            // The active property is cleared first, so an early return below leaves ActiveDevProp
            // null, and AdjustOperand returns null until another device is set.
            IDeviceProperty devicedata = null;
            ActiveDevProp = devicedata;
            string temp = string.Empty;
            string bit = string.Empty;
            // Unallocated and invalid-operand devices have no property or address to parse. They
            // become active as they are, and their cross references are appended.
            if (dev.DeviceType == ResourceManager.Instance.GetString("UNALLOCATED_TAG_NAME")
                || dev.DeviceType == ResourceManager.Instance.GetString("INVALID_OUT_OF_OPERAND_RANGE"))
            {
                ActiveDevice = dev;
                this.AddCrossReference(dev);
                return;
            }
            // If the device type is not in DeviceProperties, the method returns here and
            // ActiveDevice does not change.
            if (!DeviceProperties.TryGetValue(dev.DeviceType, out devicedata)) return;

            ActiveDevProp = devicedata;
            // With an empty allocation number, the property is set but the counters and
            // ActiveDevice keep their earlier values.
            if (!string.IsNullOrEmpty(dev.AllocationNo))
            {
                if (!dev.AllocationNo.Contains("."))
                {
                    temp = dev.AllocationNo.Substring(dev.AllocationNo.IndexOf(devicedata.Symbol) + devicedata.Symbol.Length);
                    if (ActiveDevProp.IsBit)
                    {
                        ActiveDeviceBitCounter = -1;
                    }
                    else
                    {
                        ActiveDeviceBitCounter = -2;
                    }
                }
                else
                {
                    temp = dev.AllocationNo.Split('.').GetValue(0).ToString().Substring(dev.AllocationNo.IndexOf(devicedata.Symbol) + devicedata.Symbol.Length);

                    // int.Parse accepts a leading zero, so "05" gives 5.
                    bit = dev.AllocationNo.Split('.').GetValue(1).ToString().Substring(0);

                    ActiveDeviceBitCounter = int.Parse(bit);
                }

                // The text is trimmed because the hex path parses with AllowHexSpecifier alone,
                // which accepts no surrounding spaces.
                ActiveDeviceCounter = GetDeviceCounter(temp.Trim());
                //Set the Active Device with Current cursor pointed Device .
                ActiveDevice = dev;
                //Update the Cross reference Part from the current device file section.
                ActiveDevice = AdjustOperand(StepOperand.Current);
                // AdjustOperand(Current) rebuilds the address from the counters and returns the
                // stored Device when Devices has it, so that device's list is appended rather than
                // the passed object's. If it returns null, nothing is appended.
                this.AddCrossReference(ActiveDevice);
            }
        }

        /// <summary>
        /// To get the device address in decimal.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        private uint GetDeviceCounter(string device)
        {
            //if the gradual is 16 then it will be Hex so convert to dec and store it in the devicecounter
            if (this.ActiveDevProp.GetGradual().ToString().Equals("16"))
            {
                // When the gradual's text is "16", the address is hex: leading zeros are dropped,
                // and an all-zero address becomes "0" because uint.Parse rejects an empty string.
                // So "00A" gives 10, and other gradials parse as decimal.
                device = device.TrimStart('0');
                if (device == "") device = "0";
                ActiveDeviceCounter = uint.Parse(device, System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            else
            {
                ActiveDeviceCounter = uint.Parse(device);
            }

            return ActiveDeviceCounter;
        }

        /// <summary>
        /// convert dec counter to hex
        /// </summary>
        /// <param name="b_Data"></param>
        /// <returns></returns>
        public uint ConvertHexCounter(uint b_Data)
        {
            // Formats the value as hex digits and parses them back as decimal, so 16 gives "10"
            // and then 10. A value whose hex form has a letter, such as 26 ("1A"), makes
            // uint.Parse throw FormatException.
            string temp = string.Format("{0:X}", int.Parse(b_Data.ToString()));
            return uint.Parse(temp);
        }


        /// <summary>
        /// This method will add the device cross reference in Cross Reference Window. 
        /// </summary>
        /// <param name="Addeddevice"></param>
        public override void AddCrossRef(Device Addeddevice)
        {
            // The base records the cross reference first. Then the device's whole list is appended
            // to the tables, without clearing rows already there.
            base.AddCrossRef(Addeddevice);
            this.AddCrossReference(Addeddevice);
        }
        /// <summary>
        /// This method will update the device cross reference in Cross Reference Window. 
        /// </summary>
        /// <param name="Addeddevice"></param>
        /// <param name="oldCrossRef"></param>
        public override void UpdateCrossRef(Device Addeddevice, CrossReference oldCrossRef)
        {
            // UpdateDevice here only calls the base, so the tables are not refreshed.
            base.UpdateCrossRef(Addeddevice, oldCrossRef);
            this.UpdateDevice(Addeddevice);
        }

        /// <summary>
        /// Remove cross reference
        /// </summary>
        /// <param name="Addeddevice"></param>
        /// <param name="oldCrossRef"></param>
        public override void RemoveCrossRef(Device Addeddevice, CrossReference oldCrossRef)
        {
            // As in UpdateCrossRef, the tables keep their rows after the removal.
            base.RemoveCrossRef(Addeddevice, oldCrossRef);
            this.UpdateDevice(Addeddevice);
        }


        //Create a tabel for Cross reference.
        private void CreateCRefTableSchema()
        {
            // Column order matters because rows are filled by index. Names come from resource
            // strings, so they follow the current language; every column holds strings.
            this.WNVCRefTable.Columns.Add(ResourceManager.Instance.GetString("SCREEN_TYPE_0"), typeof(string));

            this.WNVCRefTable.Columns.Add(ResourceManager.Instance.GetString("SCREEN_NO_0"), typeof(string));

            this.WNVCRefTable.Columns.Add(ResourceManager.Instance.GetString("OBJECT_NO_0"), typeof(string));

            this.WNVCRefTable.Columns.Add(ResourceManager.Instance.GetString("PART_NAME_0"), typeof(string));

            this.WNVCRefTable.Columns.Add(ResourceManager.Instance.GetString("SETTING_NAME_0"), typeof(string));

            this.LDRCRefTable.Columns.Add(ResourceManager.Instance.GetString("PROGRAM_ID"), typeof(string));

            this.LDRCRefTable.Columns.Add(ResourceManager.Instance.GetString("PROGRAM_NAME"), typeof(string));

            this.LDRCRefTable.Columns.Add(ResourceManager.Instance.GetString("RUNG_0"), typeof(string));

            this.LDRCRefTable.Columns.Add(ResourceManager.Instance.GetString("LINE_0"), typeof(string));

            this.LDRCRefTable.Columns.Add(ResourceManager.Instance.GetString("SYMBOL_0"), typeof(string));

            this.LDRCRefTable.Columns.Add(ResourceManager.Instance.GetString("OPERAND_0"), typeof(string));

            this.LDRCRefTable.Columns.Add(ResourceManager.Instance.GetString("DATA_TYPE_0"), typeof(string));

            this.LDRCRefTable.Columns.Add(ResourceManager.Instance.GetString("REPEAT_0"), typeof(string));

            this.LDRCRefTable.Columns.Add(ResourceManager.Instance.GetString("COMMENTED_0"), typeof(string));

            // This is the only column named from a constant rather than a resource string.
            this.LDRCRefTable.Columns.Add(Common.Defines.LDRCROSSSECTION.POINT, typeof(string));

            this.LDRCRefTable.Columns.Add(ResourceManager.Instance.GetString("FBD_PROGRAM_NAME"), typeof(string));

            this.LDRCRefTable.Columns.Add(ResourceManager.Instance.GetString("BLOCKTYPE_0"), typeof(string));

            this.LDRCRefTable.Columns.Add(ResourceManager.Instance.GetString("FBD_DEVICE_ADDRESS_0"), typeof(string));

            this.LDRCRefTable.Columns.Add(ResourceManager.Instance.GetString("PARAMETER_0"), typeof(string));

            this.LDRCRefTable.Columns.Add(ResourceManager.Instance.GetString("FBD_DATA_TYPE_0"), typeof(string));
        }

        /// <summary>
        /// Steps the active address one place. For a bit device, an increment from -1 (no bit) goes
        /// to bit 0, and bits 0 to 14 advance by one. At bit 15 the counter moves through grad.Inc,
        /// and if it changed the bit resets to -1, so address 10 bit 15 is followed by address 11.
        /// A decrement mirrors this: from -1 the counter moves back and the bit becomes 15, bits 1
        /// to 15 drop by one, and bit 0 returns to -1.
        /// </summary>
        private void AdjustDeviceCounter(bool bIncrement)
        {
            // Without a property there is no gradual to step with, so nothing changes.
            if (ActiveDevProp == null) return;

            Gradual.Grad grad = Gradual.GradualFactory.GetGradual(ActiveDevProp);

            if (bIncrement)
            {
                if (ActiveDevProp.IsBit&&devBitCounter == -1)
                {
                    devBitCounter = 0;
                }
                else if (ActiveDevProp.IsBit&&devBitCounter != -1)
                {
                    if (devBitCounter < 15 & devBitCounter >= 0)
                    {
                        devBitCounter++;
                    }
                    else
                    {
                        uint devCount = devCounter;
                        // If grad.Inc leaves the counter unchanged, the bit stays at 15.
                        grad.Inc(ref devCounter, ActiveDevProp);
                        // If device changed, reset 
                        if (devCount != devCounter) devBitCounter = -1;
                    }
                }
                else
                {
                    // Word devices only step the counter; a bit index already set is kept.
                    grad.Inc(ref devCounter, ActiveDevProp);
                }
            }
            else
            {
                if (ActiveDevProp.IsBit&&devBitCounter == -1)
                {
                    uint devCount = devCounter;
                    grad.Dec(ref devCounter, ActiveDevProp);
                    // If device changed, reset 
                    if (devCount != devCounter) devBitCounter = 15;
                }
                else if (ActiveDevProp.IsBit&&devBitCounter != -1)
                {
                    if (devBitCounter > 0 && devBitCounter <= 15)
                    {
                        devBitCounter--;
                    }
                    else
                    {
                        // Bit 0, or any value outside 0 to 15, steps back to -1, the whole device.
                        devBitCounter = -1;
                    }
                }
                else
                {
                    grad.Dec(ref devCounter, ActiveDevProp);
                }
            }
        }

        /// <summary>
        /// Updates the active device depending on the Action selected.
        /// </summary>
        /// <param name="Adjust"></param>
        /// <returns></returns>
        public override Device AdjustOperand(StepOperand Adjust)
        {
            // Without an active property no address can be built, so null is returned.
            if (ActiveDevProp == null) return null;

            string DeviceName = string.Empty;

            try
            {
                // Current rebuilds the address without moving the counters.
                if (Adjust != StepOperand.Current)
                {
                    this.AdjustDeviceCounter(Adjust == StepOperand.Increment);
                }

                //for word devices need to append .bit
                switch (ActiveDevProp.Gradual)
                {
                    // These two gradual names print the counter in decimal, zero-padded to Digit
                    // places: symbol "D", Digit 4 and counter 12 give "D0012", and bit 5 adds
                    // ".05". The suffix is left off for a word device at -2 or a bit device at -1.
                    case "IDecDecimal":
                    case "IDecOctet":
                        if (!ActiveDevProp.IsBit && ActiveDeviceBitCounter == -2 || ActiveDevProp.IsBit && ActiveDeviceBitCounter == -1)
                        {
                            DeviceName = string.Format("{0}{1:D" + ActiveDevProp.Digit + "}", ActiveDevProp.Symbol, ActiveDeviceCounter);
                            break;
                        }

                        DeviceName = string.Format("{0}{1:D" + ActiveDevProp.Digit + "}", ActiveDevProp.Symbol, ActiveDeviceCounter) + string.Format(".{0:D2}", ActiveDeviceBitCounter);
                        break;
                    // Other gradials use FormatDeviceAddress, which inserts the separator and
                    // prints hex when the gradual's text is "16".
                    default:
                        //if a bit device .bit is not to be added
                        if (!ActiveDevProp.IsBit && ActiveDeviceBitCounter == -2 || ActiveDevProp.IsBit && ActiveDeviceBitCounter == -1)
                        {
                            DeviceName = FormatDeviceAddress(ActiveDevProp, ActiveDeviceCounter, (int)ActiveDevProp.Digit);
                        }
                        else
                        {
                            DeviceName = FormatDeviceAddress(ActiveDevProp, ActiveDeviceCounter, (int)ActiveDevProp.Digit) + string.Format(".{0:D2}", ActiveDeviceBitCounter);
                        }
                        break;
                }

                IDevice dev = null;
                // The lookup uses the address with spaces removed. An address that is not found
                // yields a new Device filled from the active document; it is returned but not
                // added to Devices.
                if (!Devices.TryGetValue(DeviceName.Replace(" ", ""), out dev))
                {
                    dev = new Device(DeviceName);
                    dev.Key = DeviceName;
                    dev.ProgramFileName = this.DocMgr.ActiveDocument.PrgFile.Name;
                    dev.TagFileName = this.DocMgr.ActiveDocument.PrgFile.TagFileName;
                    dev.DevProp = dev.DevProp;
                }

                return (Device)dev;
            }
            catch (Exception ex)
            {
                // Any exception is only printed to debug output, and null is returned.
                System.Diagnostics.Debug.Print(ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Builds the symbol, the separator, padding zeros and then the number. The digit count is
        /// reduced by the number's length, and a blank field of that width becomes zeros, so index
        /// 42 with Digit 5 gives "00042". When the gradual's text is "16" the number is hex, so 26
        /// is written "1A".
        /// </summary>
        private string FormatDeviceAddress(IDeviceProperty DevProp, uint index, int digit)
        {
            string temp = string.Empty;
            if (this.ActiveDevProp.GetGradual().ToString().Equals("16"))
            {
                temp = string.Format("{0:X}", (index)); // For "S" region alone HEX value is getting calculated ,for this case converting to decimal value and display in comment file
            }
            else
            {
                temp = index.ToString();
            }

            digit -= temp.Length;
            return DevProp.Symbol + DevProp.Seprator + string.Format("{0," + digit + "}", "").Replace(" ", "0") + temp;
        }
        /// <summary>
        /// Does nothing; the tables change only through AddCrossReference and
        /// DisplayCRWInformation.
        /// </summary>
        public override void UpdateTable(IDevice device)
        {
        }

        //Show the cross reference of the device in CRefDocument
        public override void DisplayCRWInformation(IDevice device)
        {
            // Both tables are cleared first, so a device not found by its space-stripped key
            // leaves them empty. A found device's stored cross references refill them.
            IDevice localDevice = null;

            this.LDRCRefTable.Clear();

            this.WNVCRefTable.Clear();

            if (this.Devices.TryGetValue(device.Key.Replace(" ", ""), out localDevice))
            {
                try
                {
                    this.AddCrossReference(localDevice);
                }
                catch
                {
                }
            }
        }

        #region Properties

        /// <summary>
        /// gets or sets the active device property
        /// </summary>
        public IDeviceProperty ActiveDevProp { get { return this.devProp; } set { this.devProp = value; } }

        /// <summary>
        /// gets or sets the device counter
        /// </summary>
        private uint ActiveDeviceCounter { get { return this.devCounter; } set { this.devCounter = value; } }

        /// <summary>
        /// Backed by devBitCounter, so the -2, -1 and 0 to 15 meanings apply here.
        /// </summary>
        private int ActiveDeviceBitCounter { get { return this.devBitCounter; } set { this.devBitCounter = value; } }

        /// <summary>
        /// gets the data table of a wnvcref
        /// </summary>
        public DataTable WNVCRefTable { get { return this.wnvcrefTable; } }

        /// <summary>
        /// gets the datatable of a ldrcref
        /// </summary>
        public DataTable LDRCRefTable { get { return this.ldrcrefTable; } }

	    #endregion
    }
}
