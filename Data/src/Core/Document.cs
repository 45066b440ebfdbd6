/*
 * Keeps one program file's devices in memory and writes them back as tag files. Construction runs
 * Initialize and then Open, which picks a path by host. For a ROC or Logix native host in the
 * PLCDEVICE section of a TCEDocument, the tag file is loaded as an XmlDocument into
 * ActiveABTagDocument. Otherwise Devices is filled through TagReader from the tag, cross-reference
 * and associated files, then checked against the configured device properties. Callers change
 * devices through UpdateDevice, UpdateTag, UpdateComment and the cross-reference methods, and Save
 * serializes Devices when no XML tag document is active; CloseAnSaveUserDataTypeForAbTag writes
 * UserDataTypes into a Host node that Open reads back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;

using VELRELIN.ICore.Data;
using VELRELIN.ICore.Interfaces;

using ConfigManager = Config.ConfigManager;
using DeviceType = Common.Defines.DeviceType;
using Multilang = Common.Multilang;

using Common;
using Data.Gradual;

namespace Data.Core
{
   public abstract class Document
   {

      #region "Public Veriable"
      public ImportABTag ABTagInstance;
      public bool isDeviceReplaced;
      public ABTagInformation ABTagInformation { get; set; }
      public ABBInformation ABBInfo { get; set; }
      #endregion "Public Veriable"

      #region "Public Data Fields"

      /// <summary>
      /// Maps each user data type name to its members, each a tag name and a data type. Open fills
      /// it from the DataType nodes under /TagInfo/Host, and CloseAnSaveUserDataTypeForAbTag writes
      /// it back under a new Host node.
      /// </summary>
      public Dictionary<string, List<MemberUserDataTypes>> UserDataTypes
      {
         get
         {
            return this.userDataTypes;
         }
         set
         {
            this.userDataTypes = value;
         }
      }

      public int LastGeneratedSectionsID = -1;
      public string LastGeneratedDevice = string.Empty;
      public string LastSelectedPrgFileName = string.Empty;
      public bool blockEvents = true;
      public Device ActiveDevice
      {
         get
         {
            return this.device;
         }
         set
         {
            this.device = value;
         }
      }

      public Dictionary<string, Dictionary<string, string>> MemberTypeCollection = new Dictionary<string, Dictionary<string, string>>();
      private Dictionary<string, List<MemberUserDataTypes>> userDataTypes = new Dictionary<string, List<MemberUserDataTypes>>();
      public string L5KFileName = string.Empty;

      /// <summary>
      /// Raises ABTagDeleteConfirmation with empty arguments; with no subscriber nothing happens.
      /// </summary>
      public void DeleteABTagConfirmation()
      {
         if (this.deleteABTag != null)
         {
            this.deleteABTag(this, new System.EventArgs());
         }
      }


      /// <summary>
      /// Holds DataTables named by a device property's DisplayText, which ValidateDeviceAddress
      /// searches for known addresses, plus the out-of-range table that ValidateDevice rebuilds on
      /// each call.
      /// </summary>
      public DataSet DsDevices
      {
         get
         {
            return this.dsDevices;
         }
         set
         {
            this.dsDevices = value;
         }
      }
      #endregion

      #region "Protected/Private Data Fields"

      /// <summary>
      /// Tables by name for AssociatedDataTables; ValidateDevice needs the one named DeviceTable
      /// and does nothing without it.
      /// </summary>
      protected Dictionary<string, DataTable> dataTables = new Dictionary<string, DataTable>();
      private DataSet dsDevices = new DataSet();
      private Dictionary<string, IDevice> devices = new Dictionary<string, IDevice>();
      /// <summary>
      /// Addresses already found valid, keyed by property ID, symbol, address and host name; the
      /// key doubles as the value. Only passing results are stored, so a failing address is checked
      /// again on every call.
      /// </summary>
      protected Dictionary<string, string> ValidatedDevices = new Dictionary<string, string>();

      #endregion

      #region "Methods & Properties"

      /// <summary>
      /// PrgFile and DocMgr must be set before Initialize, because Open reads both. Initialize is
      /// virtual and called from here, so an override in a derived class runs before that class's
      /// constructor body and cannot rely on fields the body sets.
      /// </summary>
      public Document(ProgramFile programFile, DocumentManager docMgr)
      {
         this.PrgFile = programFile;
         this.DocMgr = docMgr;
         this.Initialize();
      }

      /// <summary>
      /// Devices is cleared here, and Open(true) clears it again on the TagReader path. The result
      /// of Open is discarded, so a missing device property configuration leaves Devices empty and
      /// reports no error.
      /// </summary>
      public virtual void Initialize()
      {
         this.Devices.Clear();
         this.Open(true);
      }

      /// <summary>
      /// Runs only for a Logix native host in the PLCDEVICE section of a TCEDocument. Any
      /// exception, such as one from a null ActiveABTagDocument or a failed save, ends the method
      /// silently, possibly with nothing saved.
      /// </summary>
      public virtual void CloseAnSaveUserDataTypeForAbTag()
      {
         try
         {
            if (this.PrgFile.HostPLCName == "Ethernet/IP(Logix Native Tag)" && this.PrgFile.Section == "PLCDEVICE" && this is TCEDocument)
            {
               XmlDocument doc = this.ActiveABTagDocument;

               // Only the first Host child of TagInfo is removed, so each call replaces the node
               // an earlier call wrote instead of adding a second one.
               XmlNode hostNode = doc.SelectSingleNode("/TagInfo/Host");

               if (hostNode != null)
                  doc.DocumentElement.RemoveChild(hostNode);

               // The new Host node gets a Number attribute holding the program file name and one
               // DataType child per UserDataTypes entry, each with one MemberDataType per member;
               // Open reads this same layout back.
               XmlNode hostNode1 = doc.CreateElement("Host");

               XmlAttribute hostNumberAttribut = doc.CreateAttribute("Number");
               hostNumberAttribut.Value = this.PrgFileName;

               hostNode1.Attributes.Append(hostNumberAttribut);

               XmlNode userDataType;
               XmlNode memberDataType;
               foreach (KeyValuePair<string, List<MemberUserDataTypes>> item in this.UserDataTypes)
               {
                  userDataType = doc.CreateElement("DataType");

                  // The local is reused for every attribute, but each CreateAttribute call makes a
                  // new node, so attributes appended earlier keep their values.
                  hostNumberAttribut = doc.CreateAttribute("Type");
                  hostNumberAttribut.Value = item.Key;
                  userDataType.Attributes.Append(hostNumberAttribut);

                  foreach (MemberUserDataTypes ite in item.Value)
                  {
                     memberDataType = doc.CreateElement("MemberDataType");

                     hostNumberAttribut = doc.CreateAttribute("TagName");
                     hostNumberAttribut.Value = ite.TagName;
                     memberDataType.Attributes.Append(hostNumberAttribut);

                     hostNumberAttribut = doc.CreateAttribute("DataType");
                     hostNumberAttribut.Value = ite.DataType;
                     memberDataType.Attributes.Append(hostNumberAttribut);

                     userDataType.AppendChild(memberDataType);
                  }
                  hostNode1.AppendChild(userDataType);
               }



               doc.DocumentElement.AppendChild(hostNode1);


               // Saved under the working folder with the program's tag file name, the same file
               // Open loaded.
               doc.Save(Path.Combine(this.DocMgr.WorkingPath, this.TagFileName));


            }
         }
         catch (Exception)
         {
         }
      }


      /// <summary>
      /// Saves the document and makes it the active one. ABTagFileUpdated is raised when the tag
      /// name was not renamed, and ABTagRenamed when it was. A rename with no ABTagRenamed
      /// subscriber, or a plain update with no ABTagFileUpdated subscriber, raises nothing.
      /// </summary>
      public virtual void SaveABTagFile(XmlDocument doc, string FilePath, bool TagNameRenamed)
      {
         doc.Save(FilePath);
         this.ActiveABTagDocument = doc;

         if (this.abTagUpdated != null && !TagNameRenamed)
         {
            this.abTagUpdated(this, new System.EventArgs());
         }
         else if (this.abTagRenamed != null)
            if (TagNameRenamed)
            {
               this.abTagRenamed(this, new System.EventArgs());
            }

      }

      /// <summary>
      /// The base versions of SetActiveDevice, SetActiveABDevice and AdjustOperand all throw, so a
      /// derived document must override each one that callers use.
      /// </summary>
      public virtual void SetActiveDevice(string AllocationNo)
      {
         throw new Exception("The method or operation is not implemented.");
      }

      public virtual void SetActiveDevice(Device device)
      {
         throw new Exception("The method or operation is not implemented.");
      }

      public virtual void SetActiveABDevice(XmlNode node)
      {
         throw new Exception("The method or operation is not implemented.");
      }

      public virtual Device AdjustOperand(StepOperand Adjust)
      {
         throw new Exception("The method or operation is not implemented.");
      }
      #region ...Please help me with an appropriate comment...

      /// <summary>
      /// Writes the program's own tag file first, then each associated tag file, to the same
      /// folder. A Logix or ROC tag file (ActiveABTagDocument) is written where it is changed and
      /// is left alone here.
      /// </summary>
      public virtual bool Save(string path)
      {
         if (this.ActiveABTagDocument != null)
            return true;
         // The program's own tag file has no TagFile object, so one is built from the name and
         // type of prgFile. The result is true in every case, because Write reports no failure.
         TagFile tagFile = new TagFile();
         tagFile.Name = this.prgFile.TagFileName;
         tagFile.Type = this.prgFile.Type;

         this.Write(path, tagFile);

         foreach (TagFile file in this.prgFile.AssociatedTagFiles)
         {
            this.Write(path, file);
         }

         return true;
      }

      #endregion

      #region ...Please help me with an appropriate comment...

      /// <summary>
      /// Loads the document by host type. For ROC the tag file is loaded as XML. For Logix native
      /// tags it is loaded too, with the structures of its Host node, and the export named in
      /// L5KFileName is imported into it unless IsOpenABTag is set. Otherwise devices are read
      /// from the tag file, the cross-reference file when it exists, and the associated files,
      /// and are then validated. Returns false only when no device properties are configured;
      /// errors are printed and still return true.
      /// </summary>
      public bool Open(bool update)
      {
         try
         {
            // Host name, section and concrete type pick the branch together. A ROC or Logix native
            // host in another section, or in a document that is not a TCEDocument, falls through
            // to the TagReader path.
            if (this.PrgFile.HostPLCName == "ROC Protocol" && this.PrgFile.Section == "PLCDEVICE" && this is TCEDocument)
            {
               XmlDocument doc = new XmlDocument();

               doc.Load(this.DocMgr.WorkingPath + this.TagFileName);
               this.ActiveABTagDocument = doc;
            }
            else if (this.PrgFile.HostPLCName == "Ethernet/IP(Logix Native Tag)" && this.PrgFile.Section == "PLCDEVICE" && this is TCEDocument)
            {
               XmlDocument doc = new XmlDocument();

               doc.Load(Path.Combine(this.DocMgr.WorkingPath, this.TagFileName));
               this.ActiveABTagDocument = doc;
               ImportABTag lImportABTag = new ImportABTag(this, DocMgr, this.PrgFile.TagFileName);

               // The structures that closing saved in the Host node are known again, to the
               // import too.
               foreach (XmlNode dataType in doc.SelectNodes("/TagInfo/Host/DataType"))
               {
                  List<MemberUserDataTypes> members = new List<MemberUserDataTypes>();
                  // A MemberDataType without a TagName or DataType attribute makes the indexer
                  // return null, so Value throws. The catch below prints the message, and Open
                  // still returns true.
                  foreach (XmlNode member in dataType.SelectNodes("MemberDataType"))
                  {
                     MemberUserDataTypes userDataType = new MemberUserDataTypes();
                     userDataType.TagName = member.Attributes["TagName"].Value;
                     userDataType.DataType = member.Attributes["DataType"].Value;
                     members.Add(userDataType);
                  }
                  // Assigning by index means a type listed twice keeps its last member list, and
                  // an entry already in UserDataTypes is replaced rather than making Add throw.
                  this.UserDataTypes[dataType.Attributes["Type"].Value] = members;
               }
               lImportABTag.UserDataTypesList = this.UserDataTypes;

               // The export is imported only when IsOpenABTag is false and a file name is set;
               // with an empty L5KFileName only the saved tag file is loaded.
               if (!this.IsOpenABTag && !String.IsNullOrEmpty(this.L5KFileName))
                  lImportABTag.Read(this.L5KFileName);

            }
            else
            {
               // Device properties come from configuration for this program file name. Display
               // properties are loaded only for the PLCDEVICE section and are set to null
               // otherwise.
               this.DeviceProperties = ConfigManager.Instance.GetDeviceProps(this.PrgFile.Name);
               if (this.PrgFile.Section == "PLCDEVICE")
               {
                  this.DeviceDisplayProperty = ConfigManager.Instance.GetDeviceDisplayProperty();
               }
               else
               {
                  this.DeviceDisplayProperty = null;
               }

               // Open returns false only here, with no file read, and Devices keeps whatever it
               // held.
               if (this.DeviceProperties == null)
               {
                  return false;
               }



               // Both paths are joined with a backslash. With no working folder, the bare file
               // names are used and resolve against the process's current directory.
               string tagFileName = this.DocMgr.WorkingPath + "\\" + this.prgFile.TagFileName;
               string xrefFileName = this.DocMgr.WorkingPath + "\\" + this.prgFile.XRefFileName;

               if (String.IsNullOrEmpty(this.DocMgr.WorkingPath))
               {
                  tagFileName = this.prgFile.TagFileName;
                  xrefFileName = this.prgFile.XRefFileName;
               }

               // Open(false) keeps the devices already loaded and lets TagReader read into the
               // same dictionary.
               if (update)
               {
                  this.Devices.Clear();
               }

               TagReader reader = new TagReader(tagFileName, xrefFileName, (DeviceType)this.prgFile.Type);
               reader.Read(this.Devices, true, docMgr, this);
               // A missing cross-reference file is not an error; the devices are then kept without
               // cross-references.
               if (File.Exists(xrefFileName))
               {
                  reader.ReadXRef(this.Devices, true, null, this.PrgFile.HostPLCName);
               }

               // Associated files are read before validation, and ValidateDevice then checks every
               // device read so far against DeviceProperties.
               this.ReadAssociatedTagFiles();
               this.ValidateDevice();
            }

         }
         catch (Exception exp)
         {
            // Load and parse errors only reach debug output and the method still returns true, so
            // a caller cannot tell a failed load from a good one.
            System.Diagnostics.Debug.Print(exp.Message);
         }
         return true;
      }

      #endregion

      /// <summary>
      /// Always returns true, and exceptions go to debug output. For a POU program, every device's
      /// cross-references and usage count are reset, and the cross-reference file is read again
      /// with the given list passed on to TagReader. For other types, Devices is emptied and
      /// refilled from the tag file without a cross-reference file.
      /// </summary>
      public bool RefreshCRW(List<DeviceInfo> CrossReferenceDeviceInfoList)
      {
         try
         {
            string xrefFileName =
               this.DocMgr.WorkingPath + "\\" + this.prgFile.XRefFileName;

            if (this.prgFile.Type == (int)(DeviceType.POU))
            {
               // The bare file name replaces the joined path only when no list is given and there
               // is no working folder.
               if (CrossReferenceDeviceInfoList == null && String.IsNullOrEmpty(this.DocMgr.WorkingPath))
               {
                  xrefFileName = this.prgFile.XRefFileName;
               }

               foreach (KeyValuePair<string, IDevice> item in this.Devices)
               {
                  item.Value.CrossRefList.Clear();
                  item.Value.Used = 0;
               }

               TagReader xrefreader = new TagReader(xrefFileName, (DeviceType)this.prgFile.Type);
               xrefreader.ReadXRef(this.Devices, true, CrossReferenceDeviceInfoList, this.prgFile.HostPLCName);
               this.ReadAssociatedTagFiles();
            }
            else
            {
               string TagFileName = this.DocMgr.WorkingPath + "\\" + this.prgFile.TagFileName;

               TagReader tagreader = new TagReader(TagFileName, "", (DeviceType)this.prgFile.Type);

               this.Devices.Clear();

               // This runs before Read is given docMgr, so the manager has an active document
               // while the devices are read.
               if (docMgr.ActiveDocument == null)
               {
                  docMgr.ActiveDocument = this;
               }

               tagreader.Read(this.Devices, true, docMgr, this);

               this.ReadAssociatedTagFiles();
            }
         }
         catch (Exception exp)
         {
            System.Diagnostics.Debug.Print(exp.Message);
         }
         return true;
      }



      /// <summary>
      /// Activate, ClearDataTables and DisplayCRWInformation are empty here, as hooks that derived
      /// documents may override.
      /// </summary>
      public virtual void Activate()
      {
      }

      public virtual void ClearDataTables()
      {
      }

      /// <summary>
      /// Only the first cross-reference of the given device is added. It goes to the stored device
      /// with the same allocation number, which is created if it is missing, and that device's
      /// usage count rises by one. Keys have spaces removed, so X 10 and X10 share one entry. With
      /// an empty CrossRefList the loop does not run, and UpdateTable receives null.
      /// </summary>
      public virtual void AddCrossRef(Device Addeddevice)
      {
         IDevice ProgDevice = null;
         foreach (CrossReference Xref in Addeddevice.CrossRefList)
         {
            // Lookups and new entries both use the allocation number with spaces stripped.
            if (!this.Devices.TryGetValue(Addeddevice.AllocationNo.Replace(" ", ""), out ProgDevice))
            {
               ProgDevice = new Device(Addeddevice.AllocationNo);
               this.Devices.Add(Addeddevice.AllocationNo.Replace(" ", ""), ProgDevice);
            }

            ProgDevice.CrossRefList.Add(Xref);
            ProgDevice.Used++;
            break;
         }

         this.UpdateTable(ProgDevice);


      }

      /// <summary>
      /// Removes the first cross-reference equal to oldCrossRef from the stored device and lowers
      /// its usage count. A missing device, a null list or no match changes nothing.
      /// </summary>
      public virtual void RemoveCrossRef(Device Addeddevice, CrossReference oldCrossRef)
      {
         Boolean IsCrossRefFound = false;
         IDevice ToBeDeletedDevice = null;

         if (this.Devices.TryGetValue(Addeddevice.AllocationNo.Replace(" ", ""), out ToBeDeletedDevice))
         {

            if (ToBeDeletedDevice.CrossRefList != null)
            {
               foreach (CrossReference Xref in ToBeDeletedDevice.CrossRefList)
               {
                  if (Xref.Equals(oldCrossRef))
                  {
                     IsCrossRefFound = true;
                  }

                  if (IsCrossRefFound)
                  {
                     // The break straight after Remove is required, because continuing the foreach
                     // over the list it just changed would throw on the next step.
                     ToBeDeletedDevice.CrossRefList.Remove(Xref);
                     ToBeDeletedDevice.Used--;
                     break;
                  }
               }
            }
         }
      }

      /// <summary>
      /// For each cross-reference of the updated device, only the first entry in the stored
      /// device's list is compared. If that entry equals oldCrossRef, it is removed, the new one is
      /// appended and the count stays the same. Otherwise the new one is appended and Used rises by
      /// one. The outer loop stops after the first replacement, and a stored device with an empty
      /// list gets nothing.
      /// </summary>
      public virtual void UpdateCrossRef(Device Updateddevice, CrossReference oldCrossRef)
      {
         Boolean IsCrossRefFound = false;
         IDevice ToBedDuplicatedDevice;
         foreach (CrossReference Xref in Updateddevice.CrossRefList)
         {
            ToBedDuplicatedDevice = null;

            if (this.Devices.TryGetValue(Updateddevice.AllocationNo.Replace(" ", ""), out ToBedDuplicatedDevice))
            {
               if (ToBedDuplicatedDevice.CrossRefList != null)
               {
                  foreach (CrossReference item in ToBedDuplicatedDevice.CrossRefList)
                  {
                     if (item.Equals(oldCrossRef))
                     {
                        IsCrossRefFound = true;
                     }
                     else
                     {
                        IsCrossRefFound = false;
                     }

                     if (IsCrossRefFound)
                     {
                        // Remove and Add both change the list being enumerated, so the break that
                        // follows is required.
                        ToBedDuplicatedDevice.CrossRefList.Remove(item);
                        ToBedDuplicatedDevice.CrossRefList.Add(Xref);
                        break;
                     }
                     else
                     {
                        ToBedDuplicatedDevice.CrossRefList.Add(Xref);
                        ToBedDuplicatedDevice.Used++;
                        break;
                     }
                  }
            }
            }

            if (IsCrossRefFound)
            {
               break;
            }
         }
      }

      /// <summary>
      /// Needs DeviceProperties to be set, which happens only on Open's TagReader path.
      /// </summary>
      public virtual bool Close()
      {
         this.DeviceProperties.Clear();
         this.Devices.Clear();

         return true;
      }

      /// <summary>
      /// Merges a device edited elsewhere into Devices. It returns the stored or just-removed
      /// instance, or null when a new device carries nothing worth keeping. The lookup uses Key
      /// with spaces removed, while Add and Remove use Key as given.
      /// </summary>
      public virtual IDevice UpdateDevice(IDevice ChangedDevice)
      {
         // The incoming device takes the program file's type before it is cloned or compared.
         ChangedDevice.Type = (int)this.prgFile.Type;
         IDevice Changeddevice = null;
         if (!this.Devices.TryGetValue(ChangedDevice.Key.Replace(" ", ""), out Changeddevice))
         {
            // A device not yet in Devices is stored, as a clone, only if it has a tag, a comment
            // or a non-zero usage count.
            if (!String.IsNullOrEmpty(ChangedDevice.Tag) ||
               !String.IsNullOrEmpty(ChangedDevice.Comment) ||
               ChangedDevice.Used != 0)
            {
               Changeddevice = (IDevice)(ChangedDevice as Device).Clone();
               Changeddevice.ProgramFileName = this.PrgFileName;
               this.Devices.Add(ChangedDevice.Key, Changeddevice);
            }
         }
         else
         {
            // A stored device is dropped when the edit clears both tag and comment and the stored
            // device has no cross-references and zero usage; the removed instance is still
            // returned.
            if (String.IsNullOrEmpty(ChangedDevice.Tag) && String.IsNullOrEmpty(ChangedDevice.Comment) && Changeddevice.CrossRefList.Count == 0 && Changeddevice.Used == 0)
            {
               this.Devices.Remove(ChangedDevice.Key);
            }
            else
            {
               // When Equals finds no difference, the stored device is returned without its fields
               // being copied.
               if (Changeddevice.Equals(ChangedDevice))
               {
                  return Changeddevice;
               }

               Changeddevice.Tag = ChangedDevice.Tag;
               Changeddevice.Comment = ChangedDevice.Comment;
               Changeddevice.Used = ChangedDevice.Used;
               Changeddevice.Type = ChangedDevice.Type;
               Changeddevice.ProgramFileName = this.PrgFileName;
               Changeddevice.DeviceAddress = ChangedDevice.DeviceAddress;
               Changeddevice.Bit = ChangedDevice.Bit;
               Changeddevice.DeviceID = ChangedDevice.DeviceID;
               Changeddevice.PortNo = ChangedDevice.PortNo;
               // Used is set twice, and the stored cross-reference count replaces the copied
               // value, so after an edit the usage equals the list length.
               Changeddevice.Used = Changeddevice.CrossRefList.Count;
            }
         }

         // Both the caller's object and the stored one end up with this program file's name.
         ChangedDevice.ProgramFileName = this.PrgFileName;

         if (Changeddevice != null)
            Changeddevice.ProgramFileName = this.PrgFileName;

         return Changeddevice;
      }

      #region ...Please help me with an appropriate comment...

      /// <summary>
      /// Only adjusts the file name: it gets the working folder and a backslash in front unless
      /// there is no working folder or the name already contains it. With working folder W, a.xml
      /// becomes W\a.xml, and a second call leaves it unchanged. The TagFile passed in is changed
      /// in place.
      /// </summary>
      public virtual void ReadAssociatedTagFile(TagFile tagFile)
      {
         tagFile.Name = String.IsNullOrEmpty(this.DocMgr.WorkingPath) ? tagFile.Name : (tagFile.Name.Contains(this.DocMgr.WorkingPath) ? tagFile.Name : this.DocMgr.WorkingPath + "\\" + tagFile.Name);
      }

      #endregion

      #region ...Please help me with an appropriate comment...

      /// <summary>
      /// Returns the named table from dataTables, or null when no table has that name.
      /// </summary>
      public DataTable AssociatedDataTables(string TableName)
      {
         DataTable table;

         if (this.dataTables.TryGetValue(TableName, out table))
         {
            return table;
         }

         return null;
      }

      #endregion

      #region ...Please help me with an appropriate comment...

      /// <summary>
      /// Tries to find out a device matching with AllocationNo
      /// </summary>
      /// <param name="device"></param>
      /// <returns>Returns IDeviceProperty</returns>
      public IDeviceProperty GetDeviceProperty(string device)
      {
         try
         {
            ulong deviceAddress;
            long bit = -1;
            string deviceType = string.Empty;
            string str_bit = string.Empty;
            char[] unwanted = new char[] { ' ', '-', '.' };
            int index = 0;

            // Properties are tried in dictionary order, and the first one that passes every check
            // below is returned. For a bit property with symbol D, the name D100.3 gives address
            // 100 and bit 3. It matches when a section contains 100, the bit lies from 0 to 15 and
            // ValidateDeviceAddress agrees.
            foreach (KeyValuePair<string, IDeviceProperty> property in this.DeviceProperties)
            {
               index = device.IndexOf(property.Value.Symbol);

               // IndexOf gives the first occurrence, so 0 means the name begins with the symbol; a
               // symbol found anywhere else skips the property.
               if (index == 0)
               {
                  // Only tests that the digits after the symbol, up to any dot, read as a decimal
                  // uint, or failing that as hexadecimal; a property whose digits fit neither is
                  // skipped. A prefix-only match, such as D for DX10, fails here because X is not
                  // a digit.
                  try
                  {
                     if (device.Contains("."))
                     {
                        uint i = uint.Parse(device.Substring(property.Value.Symbol.Length).Split(new char[] { '.' }).GetValue(0).ToString());
                        double j = double.Parse(i.ToString());
                     }
                     else
                     {
                        uint i = uint.Parse(device.Substring(property.Value.Symbol.Length));
                        double j = double.Parse(i.ToString());
                     }
                  }
                  catch
                  {
                     try
                     {
                        if (device.Contains("."))
                        {
                           uint i = uint.Parse(device.Substring(property.Value.Symbol.Length).Split(new char[] { '.' }).GetValue(0).ToString(), System.Globalization.NumberStyles.HexNumber);
                           double j = double.Parse(i.ToString());
                        }
                        else
                        {
                           uint i = uint.Parse(device.Substring(property.Value.Symbol.Length), System.Globalization.NumberStyles.HexNumber);
                           double j = double.Parse(i.ToString());
                        }
                     }
                     catch
                     {
                        continue;
                     }
                  }

                  deviceType = device.Substring(index, property.Value.Symbol.Length);

                  if (deviceType == property.Value.Symbol)
                  {
                     foreach (char unwantedChar in unwanted)
                     {
                        deviceType = deviceType.Replace(unwantedChar, ' ');
                     }

                     deviceType = device.Substring(index + property.Value.Symbol.Length);
                     // A dot separates address and bit only for bit properties. For any other
                     // property, dotted text fails the parse below and the property is skipped.
                     if (property.Value.IsBit && deviceType.Contains("."))
                     {
                        str_bit = deviceType.Split(new char[] { '.' }).GetValue(1).ToString();
                        // A bit that is not a number throws into the outer catch, which ends the
                        // whole search with null.
                        bit = long.Parse(str_bit);
                        deviceType = deviceType.Split(new char[] { '.' }).GetValue(0).ToString();
                     }

                     try
                     {
                        // When the property's gradual reads 16, the digits are parsed as
                        // hexadecimal, so 1F gives 31; otherwise they are parsed as decimal.
                        if (property.Value.GetGradual().ToString() != "16")
                        {
                           deviceAddress = ulong.Parse(deviceType);
                        }
                        else
                        {
                           deviceAddress = ulong.Parse(uint.Parse(deviceType, System.Globalization.NumberStyles.HexNumber).ToString());
                        }
                     }
                     catch
                     {
                        continue;
                     }

                     // A property with no device ranges never matches, because the section loop is
                     // skipped. Sections are compared using the address as parsed above.
                     if (property.Value.DeviceRanges.Count > 0)
                     {
                        foreach (Section section in property.Value.Sections)
                        {
                           if (deviceAddress >= section.Min && deviceAddress <= section.Max)
                           {
                              if (bit != -1)
                              {
                                 // A bit outside 0 to 15 rejects the section. Without a dot, bit
                                 // stays -1 and only the address is validated.
                                 if (bit > -1 && bit < 16 && this.ValidateDeviceAddress(property.Value, deviceAddress, section.Min, section.Max))
                                    return property.Value;
                              }
                              else if (this.ValidateDeviceAddress(property.Value, deviceAddress, section.Min, section.Max))
                              {
                                 return property.Value;
                              }
                           }
                        }
                     }
                  }
               }
            }
         }
         catch
         { }

         // Null means no property accepted the name, or the search ended on an exception,
         // including one thrown inside ValidateDeviceAddress.
         return null;
      }

      #endregion

      #region ...Please help me with an appropriate comment...

      /// <summary>
      /// Checks the cache first, then the property's table in dsDevices, then the property's Grad.
      /// Only positive answers are cached.
      /// </summary>
      private bool ValidateDeviceAddress(IDeviceProperty devProp, ulong devAdd, ulong min, ulong max)
      {
         // The host name is part of the key, so the same address is checked again under a
         // different host.
         string key = devProp.ID + devProp.Symbol + devAdd.ToString() + this.PrgFile.HostPLCName;
         if (this.ValidatedDevices.ContainsKey(key))
         {
            return true;
         }

         // The DataSet indexer returns null for an unknown table name, and the lookup is then
         // skipped.
         DataTable matches = this.dsDevices.Tables[devProp.DisplayText];
         if (matches != null)
         {
            // The filter requires the localized operand-type column LIKE the display text and the
            // localized sort column equal to the address. Single quotes in the display text are
            // doubled so they stay inside the literal. A matching row counts as valid without
            // asking the gradual.
            string str1 = "[{0}] LIKE '{1}' AND [{2}] = {3}";
            object[] objArray2 = new object[] { Multilang.ResourceManager.Instance.GetString("OPERAND_TYPE_0"), devProp.DisplayText.Replace("'", "''"), Multilang.ResourceManager.Instance.GetString("ALLOCATION_NO_FOR_SORT"), devAdd.ToString() };
            string str2 = string.Format(str1, objArray2);

            if (matches.Select(str2).Length > 0)
            {
               this.ValidatedDevices.Add(key, key);

               return true;
            }
         }

         Grad gradual = null;
         gradual = GradualFactory.GetGradual(devProp);
         uint deviceAdd;

         // For a gradual other than 16, the address and both bounds are written in decimal and
         // re-read as hexadecimal, so 17 within 10 to 20 becomes 23 within 16 to 32. More than
         // eight digits overflow uint and throw. For 16, the address already holds the hex value
         // and is only cast.
         if (devProp.GetGradual().ToString() != "16")
         {
            deviceAdd = uint.Parse(devAdd.ToString(), System.Globalization.NumberStyles.HexNumber);
            min = uint.Parse(min.ToString(), System.Globalization.NumberStyles.HexNumber);
            max = uint.Parse(max.ToString(), System.Globalization.NumberStyles.HexNumber);
         }
         else
         {
            deviceAdd = (uint)devAdd;
         }

         gradual.DevProp = devProp;
         bool flag = gradual.ValidateDeviceAddress(deviceAdd, min, max);
         // ContainsKey guards Add, which would throw on a key that is already stored.
         if (flag && !this.ValidatedDevices.ContainsKey(key))
         {
            this.ValidatedDevices.Add(key, key);
         }

         return flag;
      }

      #endregion

      /// <summary>
      /// Rebuilds the table of allocation numbers that no device property accepts. The old table is
      /// removed first, because adding a second table with the same name to DsDevices would throw.
      /// The new table copies the columns of DeviceTable and is added only when Devices is not
      /// empty, so an empty document ends up with no such table.
      /// </summary>
      public void ValidateDevice()
      {
         DataTable table = this.AssociatedDataTables("DeviceTable");
         if (table == null)
         {
            return;
         }
         if (this.DsDevices.Tables.Contains(Multilang.ResourceManager.Instance.GetString("INVALID_OUT_OF_OPERAND_RANGE")))
         {
            this.DsDevices.Tables.Remove(Multilang.ResourceManager.Instance.GetString("INVALID_OUT_OF_OPERAND_RANGE"));
         }
         DataTable table2 = table.Clone();
         table2.TableName = Multilang.ResourceManager.Instance.GetString("INVALID_OUT_OF_OPERAND_RANGE");

         if (this.Devices.Count > 0)
         {
            DataRow row = null;
            foreach (KeyValuePair<string, IDevice> pair in this.Devices)
            {
               IDeviceProperty deviceProperty = this.GetDeviceProperty(pair.Value.AllocationNo);

               // Devices with an empty allocation number are never listed.
               if (!string.IsNullOrEmpty(pair.Value.AllocationNo) && deviceProperty == null)
               {
                  row = table2.NewRow();
                  // Columns are set by position and rely on DeviceTable's layout: 0 gets 0, 1 the
                  // localized reason, 2 the number, 3 the tag, 4 the comment, 5 the
                  // cross-reference count and 7 the number without spaces; 6 is left unset.
                  row[1] = Multilang.ResourceManager.Instance.GetString("INVALID_OUT_OF_OPERAND_RANGE");
                  row[2] = pair.Value.AllocationNo;
                  row[7] = pair.Value.AllocationNo.Replace(" ", "");
                  row[0] = 0;
                  row[3] = pair.Value.Tag;
                  row[4] = pair.Value.Comment;
                  row[5] = pair.Value.CrossRefList.Count;
                  table2.Rows.Add(row);
               }

            }
            this.DsDevices.Tables.Add(table2);
         }
      }

      #region ...Please help me with an appropriate comment...

      /// <summary>
      /// Replaces the five XML special characters with entities. The ampersand must go first: if it
      /// went last, the &amp;lt; made from &lt; would become &amp;amp;lt;.
      /// </summary>
      private string EscapeXMLChars(string inpString)
      {
         if (inpString.Contains("&"))
         {
            inpString = inpString.Replace("&", "&amp;");
         }
         if (inpString.Contains("<"))
         {
            inpString = inpString.Replace("<", "&lt;");
         }
         if (inpString.Contains(">"))
         {
            inpString = inpString.Replace(">", "&gt;");
         }

         if (inpString.Contains("\""))
         {
            inpString = inpString.Replace("\"", "&quot;");
         }

         if (inpString.Contains("'"))
         {
            inpString = inpString.Replace("'", "&apos;");
         }

         return inpString;
      }

      /// <summary>
      /// Builds the TagInfo XML as text. Each device gets Name, Tag and Com attributes, an empty
      /// ChangedTag, USED written as 0, its ID, address, port and bit, and then the serialized
      /// cross-references that belong to this file. Only tag and comment are escaped; the other
      /// values are written as they are.
      /// </summary>
      private bool ByteWrite(string path, TagFile FileName)
      {
         XMLNode rootnode = new XMLNode();
         rootnode.Name = "TagInfo";
         rootnode.Key = "TagInfo";
         string xmlData = "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>\n" + "<TagInfo>\n";
         string xmlvalue;

         foreach (KeyValuePair<string, IDevice> item in this.Devices)
         {
            IDevice dev = item.Value;
            // Each device is passed to the manager's setDeviceProp before its values are
            // formatted.
            this.docMgr.setDeviceProp(dev);

            string singledevice = "<Device Name=\"{0}\" Tag=\"{1}\" Com=\"{2}\">\n" +
                                   "<ChangedTag>\n" +
                                   "</ChangedTag>\n" +
                                   "<USED>0</USED>\n" +
                                   "<DeviceID>{3}</DeviceID>\n" +
                                   "<DeviceAddress>{4}</DeviceAddress>\n" +
                                   "<PortNo>{5}</PortNo>\n" +
                                   "<Bit>{6}</Bit> ";

            xmlvalue = String.Format(singledevice, dev.AllocationNo, EscapeXMLChars(dev.Tag), EscapeXMLChars(dev.Comment), dev.DeviceID, dev.DeviceAddress, dev.PortNo, dev.Bit);
            string pxref = string.Empty;
            foreach (CrossReference xref in item.Value.CrossRefList)
            {
               // A cross-reference is written only into the file whose name, without folder and
               // extension, equals its TagFileName, so each tag file keeps just its own
               // references.
               if (xref.TagFileName == Path.GetFileNameWithoutExtension(FileName.Name))
               {
                  pxref = xref.Serialize();
                  xmlvalue = xmlvalue + pxref;
               }
            }

            xmlData = xmlData + xmlvalue + "\n</Device>\n";
         }
         xmlData = xmlData + "</TagInfo>";

         // The text is encoded as UTF-8, matching the encoding named in its declaration.
         byte[] fromdata = Encoding.UTF8.GetBytes(xmlData);


         String datpath = path + "\\" + FileName.Name;

         if (File.Exists(datpath))
            File.Delete(datpath);
         FileStream file = new FileStream(datpath, FileMode.Create);
         file.Write(fromdata, 0, fromdata.Length);
         file.Close();
         return true;
      }

      /// <summary>
      /// Always returns true. Loading first only tells a readable file apart from a missing or
      /// malformed one, and both cases end in ByteWrite, which deletes any existing file itself. If
      /// the first ByteWrite throws, the catch runs ByteWrite a second time.
      /// </summary>
      private bool Write(string path, TagFile FileName)
      {
         XmlDocument doc = new XmlDocument();

         try
         {
            // if we can load then we delete the exiting file and write the new file to speed up the operation.
            doc.Load(path + "\\" + FileName.Name);
            File.Delete(path + "\\" + FileName.Name);
            this.ByteWrite(path, FileName);
         }
         catch
         {
            this.ByteWrite(path, FileName);
         }

         return true;
      }

      #endregion

      #region ...Please help me with an appropriate comment...

      /// <summary>
      /// Passes each of the program's associated TagFiles to ReadAssociatedTagFile in turn, which
      /// here only prefixes each name with the working folder.
      /// </summary>
      private void ReadAssociatedTagFiles()
      {
         foreach (TagFile item in this.PrgFile.AssociatedTagFiles)
         {
            this.ReadAssociatedTagFile(item);
         }
      }

      #endregion

      #region ...Please help me with an appropriate comment...

      /// <summary>
      /// Changes only the tag of the stored device with the same allocation number, spaces removed.
      /// When no such device exists, the device goes through UpdateDevice, which adds it only if it
      /// has a tag, a comment or a non-zero usage count.
      /// </summary>
      public virtual void UpdateTag(IDevice device)
      {
         IDevice changedDevice = null;
         if (this.Devices.TryGetValue(device.AllocationNo.Replace(" ", ""), out changedDevice))
         {
            changedDevice.Tag = device.Tag;
         }
         else
         {
            this.UpdateDevice(device);
         }
      }

      /// <summary>
      /// Same as UpdateTag, for the comment.
      /// </summary>
      public virtual void UpdateComment(IDevice device)
      {
         IDevice changedDevice = null;
         if (this.Devices.TryGetValue(device.AllocationNo.Replace(" ", ""), out changedDevice))
         {
            changedDevice.Comment = device.Comment;
         }
         else
         {
            this.UpdateDevice(device);
         }
      }

      #endregion

      #region ...Please help me with an appropriate comment...

      /// <summary>
      /// Empty here. AddCrossRef calls this overload with the changed device, which may be null.
      /// </summary>
      public virtual void UpdateTable(IDevice device)
      {
      }

      #endregion

      #region ...Please help me with an appropriate comment...

      public virtual void UpdateTable()
      {
      }

      #endregion

      #region ...Please help me with an appropriate comment...

      /// <summary>
      /// Associating a file here only prefixes its name with the working folder, through
      /// ReadAssociatedTagFile.
      /// </summary>
      public virtual void AssociateTagFile(TagFile tagFile)
      {
         this.ReadAssociatedTagFile(tagFile);
      }

      /// <summary>
      /// The base document generates nothing and returns false.
      /// </summary>
      public virtual bool GenerateDevice(string DeviceType)
      {
         return false;
      }

      public virtual void ClearSavedData()
      {}

      #endregion

      public virtual void DisplayCRWInformation(IDevice device)
      {
      }
      #endregion

      #region "Public Data Fields"

      /// <summary>
      /// Backing field of ActiveDevice; only that property sets it in this class.
      /// </summary>
      private Device device;

      public string TagFileName
      {
         get
         {
            return this.prgFile.TagFileName;
         }
      }

      public ProgramFile PrgFile
      {
         get
         {
            return this.prgFile;
         }
         private set
         {
            this.prgFile = value;
         }
      }

      public string PrgFileName
      {
         get
         {
            return this.prgFile.Name;
         }

      }

      #endregion

      #region "Protected/Private Data Fields"

      private ProgramFile prgFile;

      private DocumentManager docMgr;

      private bool isSimulationOn;

      public int currentSection;

      protected int positionID;

      private bool isOpenABTag;
      private Dictionary<string, IDeviceProperty> deviceProps;
      private Dictionary<string, DeviceDisplayProperty> deviceDisplayProperty;
      private string activeDeviceType;
      private XmlDocument activeABTagDocument;
      private string aBTagImportedFile;
      private bool aBTagTCEImportedFile;
      private EventHandler<EventArgs> abTagUpdated;
      private EventHandler<EventArgs> abTagRenamed;
      private EventHandler<EventArgs> deleteABTag;
      #endregion

      #region "Seperating Method"

      /// <summary>
      /// Returns positionID. Assigning through the base property always throws, so a derived class
      /// either overrides it or sets the protected field directly.
      /// </summary>
      public virtual int PositionID
      {
         get
         {
            return this.positionID;
         }
         set
         {
            throw new Exception();
         }
      }

      protected DocumentManager DocMgr
      {
         get
         {
            return this.docMgr;
         }
         set
         {
            this.docMgr = value;
         }
      }

      public bool IsSimulationOn
      {
         get
         {
            return this.isSimulationOn;
         }
         set
         {
            this.isSimulationOn = value;
         }
      }

      public bool IsOpenABTag
      {
         get
         {
            return this.isOpenABTag;
         }
         set
         {
            this.isOpenABTag = value;
         }
      }

      #endregion

      /// <summary>
      /// The lock covers only reading or replacing the dictionary reference; lookups, adds and
      /// removes on the returned dictionary all run outside it.
      /// </summary>
      public Dictionary<string, IDevice> Devices
      {
         get
         {
            lock (this)
            {
               Dictionary<string, IDevice> resultSet = this.devices;
               return resultSet;
            }
         }
         set
         {
            lock (this)
            {
               this.devices = value;
            }
         }
      }

      /// <summary>
      /// Set only by Open on its TagReader path, and searched by GetDeviceProperty.
      /// </summary>
      public Dictionary<string, IDeviceProperty> DeviceProperties
      {
         get
         {
            return this.deviceProps;
         }
         private set
         {
            this.deviceProps = value;
         }
      }

      public Dictionary<string, DeviceDisplayProperty> DeviceDisplayProperty
      {
         get
         {
            return this.deviceDisplayProperty;
         }
         private set
         {
            this.deviceDisplayProperty = value;
         }
      }

      public string ActiveDeviceType
      {
         get
         {
            return this.activeDeviceType;
         }
         set
         {
            this.activeDeviceType = value;
         }
      }

      /// <summary>
      /// The XML tag document for ROC and Logix native hosts; while it is set, Save writes nothing.
      /// </summary>
      public XmlDocument ActiveABTagDocument
      {
         get
         {
            return this.activeABTagDocument;
         }
         set
         {
            this.activeABTagDocument = value;
         }
      }

      /// <summary>
      /// Subscribers are added and removed without a lock. Each new delegate is built from a
      /// snapshot of the field, and CompareExchange stores it only if the field still holds that
      /// snapshot; otherwise the loop retries with the value another thread stored meanwhile.
      /// ABTagRenamed and ABTagDeleteConfirmation use the same pattern.
      /// </summary>
      public event EventHandler<EventArgs> ABTagFileUpdated
      {
         add
         {
            EventHandler<EventArgs> handler = this.abTagUpdated;
            EventHandler<EventArgs> orgHandler;
            do
            {
               orgHandler = handler;
               EventHandler<EventArgs> newHandler = (EventHandler<EventArgs>)Delegate.Combine(orgHandler, value);
               handler = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(
                  ref abTagUpdated, newHandler, orgHandler);
            } while (handler != orgHandler);
         }
         remove
         {
            EventHandler<EventArgs> handler = this.abTagUpdated;
            EventHandler<EventArgs> orgHandler;
            do
            {
               orgHandler = handler;
               EventHandler<EventArgs> remHandler = (EventHandler<EventArgs>)Delegate.Remove(orgHandler, value);
               handler = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(
                  ref abTagUpdated, remHandler, orgHandler);
            } while (handler != orgHandler);
         }
      }

      /// <summary>
      /// Raised by SaveABTagFile when the tag name was renamed.
      /// </summary>
      public event EventHandler<EventArgs> ABTagRenamed
      {
         add
         {
            EventHandler<EventArgs> handler = this.abTagRenamed;
            EventHandler<EventArgs> orgHandler;
            do
            {
               orgHandler = handler;
               EventHandler<EventArgs> newHandler = (EventHandler<EventArgs>)Delegate.Combine(orgHandler, value);
               handler = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(
                  ref abTagRenamed, newHandler, orgHandler);
            } while (handler != orgHandler);
         }
         remove
         {
            EventHandler<EventArgs> handler = this.abTagRenamed;
            EventHandler<EventArgs> orgHandler;
            do
            {
               orgHandler = handler;
               EventHandler<EventArgs> remHandler = (EventHandler<EventArgs>)Delegate.Remove(orgHandler, value);
               handler = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(
                  ref abTagRenamed, remHandler, orgHandler);
            } while (handler != orgHandler);
         }
      }

      /// <summary>
      /// Raised by DeleteABTagConfirmation.
      /// </summary>
      public event EventHandler<EventArgs> ABTagDeleteConfirmation
      {
         add
         {
            EventHandler<EventArgs> handler = this.deleteABTag;
            EventHandler<EventArgs> orgHandler;
            do
            {
               orgHandler = handler;
               EventHandler<EventArgs> newHandler = (EventHandler<EventArgs>)Delegate.Combine(orgHandler, value);
               handler = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(
                  ref deleteABTag, newHandler, orgHandler);
            } while (handler != orgHandler);
         }
         remove
         {
            EventHandler<EventArgs> handler = this.deleteABTag;
            EventHandler<EventArgs> orgHandler;
            do
            {
               orgHandler = handler;
               EventHandler<EventArgs> remHandler = (EventHandler<EventArgs>)Delegate.Remove(orgHandler, value);
               handler = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(
                  ref deleteABTag, remHandler, orgHandler);
            } while (handler != orgHandler);
         }
      }

      public string ABTagImportedFile
      {
         get
         {
            return this.aBTagImportedFile;
         }
         set
         {
            this.aBTagImportedFile = value;
         }
      }

      public bool ABTagTCEImportedFile
      {
         get
         {
            return this.aBTagTCEImportedFile;
         }
         set
         {
            this.aBTagTCEImportedFile = value;
         }
      }

      public string oldTagName = string.Empty;
      public string newTagName = string.Empty;

   }
}
