using System;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Data;
using System.Text;
using VELRELIN.ICore.Data;
using VELRELIN.ICore.Interfaces;

namespace Data
{
    /// <summary>
    /// Core document management class that wraps porgram files, tag files and container communication documents into indiviual document instances.
    /// </summary>
    public class DocumentManager
    {
        /// <summary>
        /// Sets the type of document that the DocumentManager will create.
        /// Must be a type derived from Document.
        /// </summary>
        Type docType = typeof(Data.Core.TCEDocument);
        public Type DocumentType
        {
            get
            {
                return docType;
            }
            set
            {
                docType = value;
            }
        }

        #region Member variables

        /// <summary>
        /// Program files which contain device communication messages.
        /// </summary>
        readonly ProgramFiles prgFiles = new ProgramFiles();

        /// <summary>
        /// Program files which contain device communication messages.
        /// </summary>
        readonly ProgramFiles prgEditorFiles = new ProgramFiles();

        /// <summary>
        /// Program files which contain device communication messages.
        /// </summary>
        public ProgramFiles PrgFiles
        {
            get { return prgFiles; }
        }

        /// <summary>
        /// Program files which contain device communication messages.
        /// </summary>
        public ProgramFiles PrgEditorFiles
        {
            get { return prgEditorFiles; }
        }
        #region Delegates

        /// <summary>
        /// Event handler that will be called when a particular device has changed.
        /// </summary>
        public event EventHandler<VELRELIN.ICore.EvtArgs.DeviceEventArgs> DeviceChanged;

        /// <summary>
        /// Event handler that will be called whenresquested for replacing device 
        /// with xref/text data provided .
        /// </summary>
        public event EventHandler<VELRELIN.ICore.EvtArgs.DeviceEventArgs> ReplaceDevice;
        /// <summary>
        /// Event handler that will be called when a particular device 
        /// from XREF/TEXT column is dragged and is to be added to xref.
        /// </summary>
        public event EventHandler<VELRELIN.ICore.EvtArgs.DeviceEventArgs> DeviceAdded;
        /// <summary>
        /// Event handler that will be called when particular device is to be deleted
        /// </summary>
        public event EventHandler<VELRELIN.ICore.EvtArgs.DeviceEventArgs> DeviceRemoved;

        /// <summary>
        /// Event handler that will be called when the TAG file has changed.
        /// </summary>
        public event EventHandler<VELRELIN.ICore.EvtArgs.DeviceEventArgs> TagChanged;

        /// <summary>
        /// Event handler that will be called for formatting update in CrossRef DataGrid.
        /// </summary>
        public event EventHandler<VELRELIN.ICore.EvtArgs.PrgFileEventArgs> FormatCrossRefDataGrid;

        #endregion

        #endregion

        /// <summary>
        /// The currently active document that is to be displayed and for which operator changes are to be monitored.
        /// </summary>
        Core.Document activeDocument = null;

        /// <summary>
        /// Active document that is to be displayed and for which operator changes are to be monitored for editor screens(ladder simulator).
        /// </summary>
        public Core.Document activeEditorDocument = null;

        /// <summary>
        /// The currently active document that is to be displayed and for which operator changes are to be monitored.
        /// activeEditorDocument do not fire any event when the document changes in editor mode.
        /// </summary>
        public Core.Document ActiveDocument
        {
            get
            {
                // While an editor document is active, it takes precedence, so every member that
                // reads ActiveDocument works on the editor set.
                if (activeEditorDocument != null)
                    return activeEditorDocument;
                else
                    return activeDocument;
            }
            set
            {
                // The setter only writes the monitoring document. While an editor document is set,
                // assigning here has no effect on what the getter returns.
                activeDocument = value;
            }
        }

        /// <summary>
        /// The active document in the editor mode.
        /// </summary>
        Core.Document ActiveEditorDocument
        {
            set
            {
                activeEditorDocument = value;
            }
        }

        /// <summary>
        /// Path of all the Program and TAG files.
        /// </summary>
        string path = string.Empty;
        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
            }
        }

        /// <summary>
        /// Path of Working Copy of File.
        /// </summary>
        String workingpath = string.Empty;
        /// <summary>
        /// Path of Working Copy of File.
        /// </summary>
        public String WorkingPath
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
        /// Default Path of Working Copy of File.
        /// </summary>
        String backUpWorkingPath = string.Empty;
        /// <summary>
        /// Default Path of Working Copy of File.
        /// </summary>
        public String BackUpWorkingPath
        {
            get
            {
                return backUpWorkingPath;
            }
            set
            {
                backUpWorkingPath = value;
            }
        }

        /// <summary>
        /// Gets the TAG file compliant devices for the given TAG file.
        /// </summary>
        /// <returns>Container communication documents.</returns>
        public Dictionary<string, IDevice> ActiveDevices
        {
            get { return ActiveDocument.Devices; }
        }


        /// <summary>
        /// All the documents that wrap the make up the current monitoring session.
        /// </summary>
        Dictionary<string, Core.Document> Docs = new Dictionary<string, Core.Document>();

        
        Dictionary<string, Core.Document> EditorDocs = new Dictionary<string, Core.Document>();

        public Dictionary<string, Core.Document> Documents
        {
            get { return Docs; }
            set { Docs = value; }
        }

        public Dictionary<string, Core.Document> EditorDocuments
        {
            get { return EditorDocs; }
            set { EditorDocs = value; }
        }

        private void GenerateFiles()
        {
        }
        /// <summary>
        /// Get the device property , depending on the configuration settings
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="device"></param>
        /// <param name="reserved">passed as false by the editor's callers; it changes nothing</param>
        /// <returns></returns>
        public IDeviceProperty GetDeviceProperty(Core.Document doc,string device, bool reserved = false)
        {
            return doc.GetDeviceProperty(device);
        }
        private void LoadLoggerConfiguration()
        {
            Common.LoggerInfo info = new Common.LoggerInfo();
            info.IsLoggingEnabled = Common.LoggerConfig.IsLoggingEnabled;
            info.LoggerType = Common.LoggerConfig.TYPE;
            info.LogLevel = Common.LoggerConfig.LOGLEVEL;
            info.LogFileName = Common.LoggerConfig.FileName;
            info.LogMachineName = Common.LoggerConfig.MachineName;
            info.LogApplicationName = Common.LoggerConfig.LogName;
            Common.Logger.LoggerInfo = info;
        }
        /// <summary>
        /// Generates necessary files, if required, so as to make it compatible with TCE and loads all configured TCE documents.
        /// </summary>
        public void Initialize()
        {
            PrgFiles.ProgramFileAdded += PrgFiles_ProgramFileAdded;
            PrgFiles.ProgramFileRemoved += PrgFiles_ProgramFileRemoved;
            PrgFiles.ProgramFilesCleared += PrgFiles_ProgramFilesCleared;
            PrgFiles.ProgramFilesModified += PrgFiles_ProgramFilesModified;
            LoadLoggerConfiguration();
            // Files are generated for every document type except the cross reference document.
            if (DocumentType != typeof(Core.CRefDocument))
                GenerateFiles();

            if (PrgFiles.First == null)
                return;

            Core.Document doc = null;

            for (ProgramFile file = PrgFiles.First; file != null; file = PrgFiles.Next)
            {
                if (!Documents.TryGetValue(file.Name, out doc))
                {
                    // The document type must have a constructor that takes a ProgramFile and this
                    // manager. If it is not derived from Document, the cast yields null.
                    doc = Activator.CreateInstance(DocumentType, file, this) as Core.Document;
                    Documents.Add(file.Name, doc);
                    // The first newly created document becomes active only when none is active
                    // yet.
                    if (this.ActiveDocument == null)
                        ActiveDocument = doc;
                }
            }
        }

        public void InitializeEditor()
        {
            PrgEditorFiles.ProgramFileAdded += PrgEditorFiles_ProgramFileAdded;
            PrgEditorFiles.ProgramFileRemoved += PrgEditorFiles_ProgramFileRemoved;
            PrgEditorFiles.ProgramFilesCleared += PrgEditorFiles_ProgramFilesCleared;

            if (PrgEditorFiles.FirstEditor == null)
                return;

            Core.Document doc = null;

            for (ProgramFile file = PrgEditorFiles.FirstEditor; file != null; file = PrgEditorFiles.NextEditor)
            {
                if (!EditorDocuments.TryGetValue(file.Name, out doc))
                {
                    doc = Activator.CreateInstance(DocumentType, file, this) as Core.Document;
                    EditorDocuments.Add(file.Name, doc);
                    // The editor document field is checked directly so that the monitoring
                    // document does not count here.
                    if (this.activeEditorDocument == null)
                        ActiveEditorDocument = doc;
                }
            }
        }

        void PrgFiles_ProgramFilesModified(object sender, VELRELIN.ICore.EvtArgs.PrgFileEventArgs e)
        {
            ProgramFile ProgramFile = e.ChangedProgramFile;
            // Only the active document is reopened, and only when its program file is the one that
            // changed.
            if(ActiveDocument.PrgFileName == ProgramFile.Name)
            {
                ActiveDocument.Open(false);
            }
        }

        /// <summary>
        /// Opens documents pointed to by the given program file name.
        /// </summary>
        /// <param name="programFile">Name of the program file for which the documents are to be opened.</param>
        public void OpenDocument(string programFile)
        {
            // The outgoing document's tables are cleared before switching. An unknown program file
            // name throws KeyNotFoundException.
            if (ActiveDocument != null)
                ActiveDocument.ClearDataTables();

            ActiveDocument = Documents[programFile];
            ActiveDocument.Activate();
        }

        /// <summary>
        /// Opens documents pointed to by the given program file name on the editor screen.
        /// </summary>
        /// <param name="programFile">Name of the program file for which the documents are to be opened.</param>
        public void OpenEditorDocument(string programFile)
        {
            if (this.activeEditorDocument != null)
                activeEditorDocument.ClearDataTables();

            ActiveEditorDocument = EditorDocuments[programFile];
            activeEditorDocument.Activate();
        }


        /// <summary>
        /// Close all active documents for the current monitoring session.
        /// </summary>
        /// <returns></returns>
        public bool Close()
        {
            foreach (var doc in Documents)
            {
               doc.Value.CloseAnSaveUserDataTypeForAbTag();
            }
            return true;
        }

        /// <summary>
        /// Save all the Data into ab tag file
        /// </summary>
        /// <returns></returns>
        public bool OnClearABtagFile(string fileNames)
        {
            try
            {
                foreach (var doc in Documents)
                {
                    // The file names are separated by '|'. Each is compared with the document's
                    // program file name, ignoring case.
                    foreach (string fileName in fileNames.Split('|'))
                    {
                        if (fileName.ToUpper() == doc.Value.PrgFileName.ToUpper())
                        {
                            XmlDocument xmldoc = doc.Value.ActiveABTagDocument;
                            // Removes the Scopes and Host nodes under TagInfo, then saves the tag
                            // file to the working path.
                            XmlNode node = xmldoc.SelectSingleNode("/TagInfo/Scopes");
                            XmlNode node1 = xmldoc.SelectSingleNode("/TagInfo/Host");
                            if (node != null)
                                xmldoc.DocumentElement.RemoveChild(node);
                            if (node1 != null)
                                xmldoc.DocumentElement.RemoveChild(node1);

                            xmldoc.Save(WorkingPath + doc.Value.TagFileName);


                            doc.Value.ActiveABTagDocument = xmldoc;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return true;
        }
        /// <summary>
        /// Save all the associated working files.
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            foreach (var doc in Documents)
            {
                doc.Value.Save(WorkingPath);
            }
            return true;
        }

        public bool Save(string PrgFileName)
        {
            foreach (var doc in Documents)
            {
                if (doc.Key == PrgFileName)
                    doc.Value.Save(WorkingPath);
            }
            return true;
        }

        public void AutoSave()
        {
            foreach (var doc in Documents)
            {
                // The backup path is used instead of the working path, so automatic saves do not
                // overwrite the working copies.
                doc.Value.Save(BackUpWorkingPath);
            }
        }

        /// <summary>
        /// Add the device to the device collection managed by the document manager.
        /// </summary>
        /// <param name="device">The device to be added.</param>
        public void AddDevice(Device device)
        {
            foreach (var doc in Documents)
            {
                if (doc.Value.PrgFileName == device.ProgramFileName)
                {
                    // Adding a device uses its allocation number as the key, so a duplicate number
                    // throws. Only the first document with a matching program file name receives
                    // the device.
                    doc.Value.Devices.Add(device.AllocationNo.Replace(" ", ""), device);
                    break;
                }
            }
        }

        public void AddCrossRef(VELRELIN.ICore.Data.Device device)
        {
            foreach (var doc in Documents)
            {
                if (doc.Value.PrgFileName == device.ProgramFileName)
                {
                    doc.Value.AddCrossRef(device);
                    break;
                }
            }
        }

        public void RemoveCrossRef(VELRELIN.ICore.Data.Device device, CrossReference oldCrossReference)
        {
            foreach (var doc in Documents)
            {
                if (doc.Value.PrgFileName == device.ProgramFileName)
                {
                    doc.Value.RemoveCrossRef(device,oldCrossReference);
                    break;
                }
            }
        }

        public void UpdateCrossRef(VELRELIN.ICore.Data.Device device, CrossReference oldCrossRef)
        {
            foreach (var doc in Documents)
            {
                if (doc.Value.PrgFileName == device.ProgramFileName)
                {
                    doc.Value.UpdateCrossRef(device, oldCrossRef);
                    break;
                }
            }
        }
        /// <summary>
        /// Removes the device from the  device collection managed by the document manager.
        /// </summary>
        /// <param name="device">The device to be removed.</param>
        public void RemoveDevice(VELRELIN.ICore.Data.Device device)
        {
            foreach (var doc in Documents)
            {
                if (doc.Value.PrgFileName == device.ProgramFileName)
                {
                    break;

                }
            }
        }

        /// <summary>
        /// Update the current monitoring session with operator changes to a specific device.
        /// </summary>
        /// <param name="device">device with operator makde changes.</param>

        public void UpdateDevice(IDevice device)
        {
            setDeviceProp(device);

            // Unlike the overload with resend, this one always applies the change to the active
            // document and always raises DeviceChanged.
            ActiveDocument.UpdateDevice(device);
            if (DeviceChanged != null)
            {
                DeviceChanged(this, new VELRELIN.ICore.EvtArgs.DeviceEventArgs(device));
            }
        }

        public void UpdateDevice(IDevice oldDevice, IDevice newDevice)
        {
            setDeviceProp(oldDevice);
            setDeviceProp(newDevice);
            if (ReplaceDevice != null)
            {
                // The event arguments take the new device first and the old device second.
                ReplaceDevice(this, new VELRELIN.ICore.EvtArgs.DeviceEventArgs(newDevice, oldDevice));
            }
        }
        
        /// <summary>
        /// Update the current monitoring session with operator changes to a specific device.
        /// </summary>
        /// <param name="device">device with operator makde changes.</param>
        /// <param name="resend">If true will resend the device changes to the tag editor.</param>
        public void UpdateDevice(IDevice device, bool resend)
        {
            setDeviceProp(device);

            // Applies the change to the document that owns the device's tag file, which may be a
            // document other than the active one. If no document owns it, nothing is updated and
            // no event is raised.
            Core.Document doc = GetDocumnet(device.TagFileName);
            if (doc == null) return;

            doc.UpdateDevice(device);
            doc.UpdateTable(device);
            
            // The DeviceChanged event is raised only when resend is true.
            if (resend)
            {
                if (DeviceChanged != null)
                {
                    DeviceChanged(this, new VELRELIN.ICore.EvtArgs.DeviceEventArgs(device));
                }
            }
        }

        public void setDeviceProp(IDevice device)
        {
            if (device == null)
                return;

            Core.Document doc = GetDocumnet(device.TagFileName);
            if (doc == null) return;

            IDeviceProperty prop;
            if (doc.DeviceDisplayProperty == null)
            {
                // With no display property set, the lookup is by allocation number. Otherwise it
                // is by device key.
                prop = GetDeviceProperty(doc, device.AllocationNo);
            }
            else
            {
                prop = GetDeviceProperty(doc, device.Key);
            }


            if (prop != null && !string.IsNullOrEmpty(device.AllocationNo))
            {
                device.DeviceID = prop.ID;
                // The allocation number starts with the property symbol, so dropping its length
                // leaves the address. Example: "D100.5" with symbol "D" leaves "100.5".
                device.DeviceAddress = device.AllocationNo.Substring(prop.Symbol.Length);
                if (prop.IsBit)
                {
                    if (device.DeviceAddress.Contains("."))
                    {
                        // For bit devices, the part after the dot is the bit and the part before
                        // it is the word address. Both parts are split off from the same string
                        // before the address is overwritten.
                        device.Bit = device.DeviceAddress.Split('.').GetValue(1).ToString();
                        device.DeviceAddress = device.DeviceAddress.Split('.').GetValue(0).ToString();
                    }
                }

            }
            // This runs even when no property was found or the allocation number is empty, so the
            // tag file name and originator are always set once a document matches.
            device.TagFileName = doc.TagFileName;
            device.Originator = "TCE";
        }

        /// <summary>
        /// Publishes the changed device to other process.
        /// </summary>
        /// <remarks>Since changing a device results in changes to the entire group being sent over, we 
        /// just update the specified device and then send the resulting device group.</remarks>
        /// <param name="device"></param>
        public void UpdateTag(IDevice device)
        {
            ActiveDocument.UpdateTag(device);
        }

        /// <summary>
        /// Close all open documents and clear memory.
        /// </summary>
        public void Clear()
        {
            foreach (var doc in Documents)
            {
                doc.Value.ClearDataTables();
            }
            // Tables are cleared before the dictionary is emptied. Afterward the active monitoring
            // document is null, but an active editor document still shows through ActiveDocument.
            Documents.Clear();
            ActiveDocument = null;
        }


        /// <summary>
        /// Close all open editor documents and clear memory.
        /// </summary>
        public void ClearEditor()
        {
            foreach (var doc in EditorDocuments)
            {
                doc.Value.ClearDataTables();
            }
            EditorDocuments.Clear();
            ActiveEditorDocument = null;
        }

        public void PrgFiles_ProgramFilesCleared(object sender, EventArgs e)
        {
            Clear();
        }

        public void PrgEditorFiles_ProgramFilesCleared(object sender, EventArgs e)
        {
            ClearEditor();
        }

        /// <summary>
        /// A program file has been removed from the collection of active program files which are to be monitored.
        /// This method ensures that the corresponsing tag file and communication documents are removed from memory.
        /// </summary>
        /// <param name="programFile">The name of the program file that has been removed.</param>
        public void PrgFiles_ProgramFileRemoved(object sender, VELRELIN.ICore.EvtArgs.PrgFileEventArgs e)
        {
            string prgfile = e.ProgramFileName;
            Documents.Remove(prgfile);

            if (ActiveDocument != null)
                ActiveDocument.ClearDataTables();

            //Just get the first one in the list, since that's the next one up.
            var enm = Documents.GetEnumerator();
            enm.MoveNext();
            ActiveDocument = enm.Current.Value;
            if (ActiveDocument != null)
                ActiveDocument.Activate();
        }

        /// <summary>
        /// A program file has been removed from the collection of active program files which are to be monitored.
        /// This method ensures that the corresponsing tag file and communication documents are removed from memory.
        /// </summary>
        /// <param name="programFile">The name of the program file that has been removed.</param>
        public void PrgEditorFiles_ProgramFileRemoved(object sender, VELRELIN.ICore.EvtArgs.PrgFileEventArgs e)
        {
            string prgfile = e.ProgramFileName;
            EditorDocuments.Remove(prgfile);

            if (this.activeEditorDocument != null)
                activeEditorDocument.ClearDataTables();

            //Just get the first one in the list, since that's the next one up.
            var enm = EditorDocuments.GetEnumerator();
            enm.MoveNext();
            ActiveEditorDocument = enm.Current.Value;
            if (activeEditorDocument != null)
                activeEditorDocument.Activate();
        }


        /// <summary>
        /// A new program file has been added the collection of active program files which are to be monitored.
        /// This method creates the corresponding Document object so that communication between the process in question,
        /// container and the tag files can be established, thereby enabling TCE.
        /// </summary>
        /// <param name="source">The source of the event.</param>
        /// <param name="programFile">The details of the program file that has been added.</param>
        public void PrgFiles_ProgramFileAdded(object sender, VELRELIN.ICore.EvtArgs.PrgFileEventArgs e)
        {
            ProgramFile programFile = e.ChangedProgramFile;

            // A new document is always created and made active. It replaces any entry already
            // stored under the same program file name.
            Core.Document doc = Activator.CreateInstance(DocumentType, programFile, this) as Core.Document;

            if (ActiveDocument != null)
                ActiveDocument.ClearDataTables();

            ActiveDocument = doc;
            ActiveDocument.Activate();


            if(!Documents.ContainsKey(programFile.Name))
            {
                 Documents.Add(programFile.Name, doc);
            }
            else if (Documents.ContainsKey(programFile.Name))
            {
                Documents[programFile.Name] = doc;
            }
        }

        public void PrgEditorFiles_ProgramFileAdded(object sender, VELRELIN.ICore.EvtArgs.PrgFileEventArgs e)
        {
            ProgramFile programFile = e.ChangedProgramFile;

            Core.Document doc = Activator.CreateInstance(DocumentType, programFile, this) as Core.Document;

            if (activeEditorDocument != null)
                activeEditorDocument.ClearDataTables();

            ActiveEditorDocument = doc;
            activeEditorDocument.Activate();


            if (!EditorDocuments.ContainsKey(programFile.Name))
            {
                EditorDocuments.Add(programFile.Name, doc);
            }
            else if (EditorDocuments.ContainsKey(programFile.Name))
            {
                EditorDocuments[programFile.Name] = doc;
            }
        }

        public void CrossRefHeader_OperandTypeChanged(object sender, VELRELIN.ICore.EvtArgs.OperandEventArgs e)
        {
            ActiveDocument.SetActiveDevice(e.ChangedOperand);
            UpdateDevice((IDevice)ActiveDocument.ActiveDevice);
        }

        public void AssociateTagFile(ProgramFile programFile, TagFile tagFile)
        {
            Core.Document doc;
            if (Documents.TryGetValue(programFile.Name, out doc))
            {
                doc.AssociateTagFile(tagFile);
            }
        }

        public string GetAllocationNoFor(string inputTag)
        {
            string activeTagFileName = ActiveDocument.PrgFile.TagFileName;
            ProgramFile prgm = null;


            foreach (var doc in Documents)
            {
                prgm = doc.Value.PrgFile;

                // Tag file names are compared only up to the first dot. Example: "A.HG.TAG" and
                // "A.TAG" both compare as "A".
                if (prgm.TagFileName.Split('.').GetValue(0).ToString() == activeTagFileName.Split('.').GetValue(0).ToString())
                {
                    foreach (var dev in Documents[prgm.Name].Devices)
                    {
                        if (dev.Value.Tag.Trim() == inputTag.Trim())
                        {
                            // A matching tag with no allocation number returns the localized
                            // unallocated text instead of an empty string. An empty string means
                            // the tag was not found anywhere.
                            if (string.IsNullOrEmpty(dev.Value.AllocationNo))
                                return Common.Multilang.ResourceManager.Instance.GetString("UNALLOCATED_DEVICE");
                            else
                                return dev.Value.AllocationNo;
                        }
                    }

                   
                }

                foreach (var tagfil in prgm.AssociatedTagFiles)
                {
                    // An associated tag file matches when either its first or its second
                    // dot-separated part equals the base name of the active tag file. Reading the
                    // second part assumes the name contains a dot.
                    if (tagfil.Name.Split('.').GetValue(0).ToString() == activeTagFileName.Split('.').GetValue(0).ToString() ||
                        tagfil.Name.Split('.').GetValue(1).ToString() == activeTagFileName.Split('.').GetValue(0).ToString())
                    {
                        foreach (var dev in Documents[prgm.Name].Devices)
                        {
                            if (dev.Value.Tag.Trim() == inputTag.Trim())
                            {
                                if (string.IsNullOrEmpty(dev.Value.AllocationNo))
                                    return Common.Multilang.ResourceManager.Instance.GetString("UNALLOCATED_DEVICE");
                                else
                                    return dev.Value.AllocationNo;
                            }
                        }
                        foreach (var dr in Documents)
                        {
                            // Searches any document whose tag file is named "<base>.HG.TAG" for
                            // the associated file's base name. The comparison ignores case.
                            if ((tagfil.Name.Split('.').GetValue(0).ToString().ToUpper() + ".HG.TAG") == dr.Value.PrgFile.TagFileName.ToUpper())
                            {
                                foreach (var dev in dr.Value.Devices)
                                {
                                    if (dev.Value.Tag.Trim() == inputTag.Trim())
                                    {
                                        if (string.IsNullOrEmpty(dev.Value.AllocationNo))
                                            return Common.Multilang.ResourceManager.Instance.GetString("UNALLOCATED_DEVICE");
                                        else
                                            return dev.Value.AllocationNo;
                                    }
                                }
                            }
                        }                            
                    }

                }
            }
            return string.Empty;
        }

        public IDevice RefreshDeviceForPrgFile(Device ChangedDevice, string ProgramFileName)
        {
            Core.Document doc = null;
            IDevice dev = null;
            // Looks in the editor documents when an editor document is active, and in the
            // monitoring documents otherwise.
            if ((this.activeEditorDocument == null) ? Documents.TryGetValue(ProgramFileName, out doc) : EditorDocuments.TryGetValue(ProgramFileName, out doc))
            {
                // The tables of the old active document are cleared before the switch, and the
                // changed device is set on the target document before it is activated.
                ActiveDocument.ClearDataTables();

                doc.SetActiveDevice(ChangedDevice);
                
                if (this.activeEditorDocument == null)
                    ActiveDocument = doc;
                else
                    ActiveEditorDocument = doc;
           
                ActiveDocument.Activate();

                // The allocation number from the activated document replaces the incoming one, and
                // spaces are removed before the dictionary lookup.
                if (ActiveDocument.ActiveDevice != null)
                    ChangedDevice.AllocationNo = ActiveDocument.ActiveDevice.AllocationNo;
                doc.Devices.TryGetValue(ChangedDevice.AllocationNo.Replace(" ", ""), out dev);
                
            }
            return dev;
        }

        public void ShowCrossReference(XmlNode node, string ProgramFileName)
        {
            Core.Document doc = null;
            if (Documents.TryGetValue(ProgramFileName, out doc))
            {
                ActiveDocument.ClearDataTables();

                doc.SetActiveABDevice(node);

                ActiveDocument = doc;

                ActiveDocument.Activate();
               

            }
        }
        public IDevice getDevice(string AllocNo)
        {
            IDevice dev = null;
            // Spaces are removed because device keys are stored without them.
            ActiveDocument.Devices.TryGetValue(AllocNo.Replace(" ", ""), out dev);
            return dev;
        }

        public void UpdateFile(string tagFileName)
        {
            foreach (var doc in Documents)
            {
                // A document whose own tag file changed is opened with true. A document that only
                // lists the file among its associated tag files is opened with false.
                if (doc.Value.TagFileName == tagFileName)
                    doc.Value.Open(true);

                foreach (var tag in doc.Value.PrgFile.AssociatedTagFiles)
                {
                    if (tag.Name == tagFileName)
                        doc.Value.Open(false);
                }
            }       
        }

        /// <summary>
        /// GetCorrectDeviceAddress from tce display to devicecommunication
        /// </summary>
        /// <param name="DevAddress"></param>
        /// <param name="DevProp"></param>
        /// <returns></returns>
        public string GetCorrectDeviceAddress(string DevAddress, IDeviceProperty DevProp)
        {
            try
            {
                DevAddress = DevAddress.ToUpper();
                DevAddress = DevAddress.Replace(" ", "");
                string devAddr = string.Empty;
                string bit = string.Empty;
                uint DigitCount = DevProp.Digit;


                DevAddress = DevAddress.Substring(DevProp.Symbol.Length);

                if (DevProp.IsBit)
                {
                    if (DevAddress.Contains("."))
                    {
                        bit = DevAddress.Split('.').GetValue(1).ToString();
                        devAddr = DevAddress.Split('.').GetValue(0).ToString();
                      
                        if (DevProp.Gradual =="16")
                        {
                            // For base-16 devices the address is parsed as hex and rewritten in
                            // uppercase without leading zeros. Example: "00a" becomes "A".
                            int tmp = int.Parse(devAddr, System.Globalization.NumberStyles.HexNumber);
                            devAddr = String.Format("{0:X}", tmp);
                            // The remaining count is the number of padding zeros. It is unsigned,
                            // so an address longer than Digit wraps to a huge width.
                            DigitCount -= (uint)devAddr.Length;

                        }
                        else
                        {
                            
                            // For other devices the parse drops leading zeros. Example: "0012"
                            // becomes "12", which is then re-padded to the digit count.
                            long tmp = long.Parse(devAddr);
                            devAddr = tmp.ToString();
                            DigitCount -= (uint)devAddr.Length;
                        }

                        // Pads the number with zeros to the digit count and the bit to two digits.
                        // Example: symbol "D", empty separator, Digit 4, address "12.3" gives
                        // "D0012.03".
                        string format_devAddr = DevProp.Symbol + DevProp.Seprator +
                            string.Format("{0," + DigitCount + "}", "").Replace(" ", "0") + devAddr + "." +
                            string.Format("{0," + (2 - bit.Length) + "}", "").Replace(" ", "0") + bit;
                        
                        return format_devAddr;


                    }
                }

                // Devices without a bit part, or bit devices without a dot, fall through to here
                // and are formatted without a bit.
                if (DevProp.GetGradual().ToString() == "16")
                {
                    int tmp = int.Parse(DevAddress, System.Globalization.NumberStyles.HexNumber);
                    devAddr = String.Format("{0:X}", tmp);

                }
                else
                {
                    devAddr = long.Parse(DevAddress).ToString();
                }
                DigitCount -= (uint)devAddr.Length;

                return DevProp.Symbol + DevProp.Seprator +
                    string.Format("{0," + DigitCount + "}", "").Replace(" ", "0") + devAddr;


            }
            catch
            {
                // Any parse or format failure, including an address shorter than the symbol,
                // returns an empty string.
                return string.Empty;
            }
        }

        /// <summary>
        /// get the Document that Belong to TagFileName
        /// </summary>
        /// <param name="TagFileName"></param>
        /// <returns></returns>
        public Core.Document GetDocumnet(string TagFileName)
        {
            // Locks on this instance. Other callers that lock on the same manager are serialized
            // with this search.
            lock (this)
            {
                // Searches the editor documents while an editor document is active, and the
                // monitoring documents otherwise. The main tag file and XRef file names are
                // compared without regard to case, while associated tag file names must match
                // exactly.
                foreach (var doc in (this.activeEditorDocument == null) ? Documents : EditorDocuments)
                {
                    if (doc.Value.PrgFile.TagFileName.ToUpper().Equals(TagFileName.ToUpper()) || doc.Value.PrgFile.XRefFileName.ToUpper().Equals(TagFileName.ToUpper()))
                        return doc.Value;
                    foreach (TagFile tag in doc.Value.PrgFile.AssociatedTagFiles)
                    {
                        if (tag.Name.Equals(TagFileName))
                            return doc.Value;
                    }
                }
            }
            return null;
        }


        public void DisplayCRWInformation(IDevice dev)
        {
            ActiveDocument.DisplayCRWInformation(dev);
        }
    }
}
