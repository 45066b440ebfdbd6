/*
 * Reads device tags from an XML tag file and cross-reference data from a binary file, and merges
 * both into a caller-owned dictionary of devices keyed by address with spaces removed. The
 * constructors store the file names and device type, and Init does nothing. Read builds or
 * refreshes devices from each /TagInfo/Device element. ReadAssociatedTagData appends that file's
 * cross-references to devices. ReadXRef resets every device's cross-references, use count and
 * color code, then rebuilds them from a DeviceInfo list that is either passed in or deserialized
 * from XRefFileName. Each public reader catches any exception and only prints its message, so a
 * failed read leaves the dictionary partly updated.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;
using Common.Defines;
#endregion

namespace Data.Core
{
    public class TagReader
    {
        #region| field |

        /// <summary>
        /// Path of the XML tag file read by Read and ReadAssociatedTagData; its name without
        /// extension is stamped on every cross-reference built here.
        /// </summary>
        private String fileName;
        /// <summary>
        /// Path of the binary cross-reference file; ReadXRef opens it only when the caller passes
        /// no DeviceInfo list.
        /// </summary>
        private string xReffileName;
        /// <summary>
        /// Set only by the constructor that takes a program file.
        /// </summary>
        private VELRELIN.ICore.Data.ProgramFile programFile;
        /// <summary>
        /// Cast to uint and stored as the Type of every cross-reference, then ORed into device
        /// color codes; it also decides whether devices become SPECIAL or INPUTOUTPUT.
        /// </summary>
        private DeviceType devicetype;

        /// <summary>
        /// Key strings passed to CrossReference.Set in ReadXRef for the block-diagram fields; any
        /// code reading those fields back must use these exact strings.
        /// </summary>
        private const string blockType = "blockType";
        private const string parameterName = "parameterName";
        private const string fbdProgranName = "fbdPrgramName";
        private const string fbdDataType = "fbdDataType";
        private const string fbdDeviceAddress = "fbdDeviceAddress";
        #endregion

        #region| Properties |

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        public string XRefFileName
        {
            get { return xReffileName; }
            set { xReffileName = value; }
        }

        private VELRELIN.ICore.Data.ProgramFile PgmFile
        {
            get { return programFile; }
            set { programFile = value; }
        }

        public DeviceType DevType
        {
            get { return devicetype; }
            set { devicetype = value; }
        }

        #endregion
        #region| Constructors |

        /// <summary>
        /// Leaves every file name null, so callers must set FileName or XRefFileName before
        /// reading.
        /// </summary>
        public TagReader()
        {
            Init();
        }

        /// <summary>
        /// Sets both paths, so one reader can serve Read, ReadAssociatedTagData and ReadXRef.
        /// </summary>
        public TagReader(string tagFileName, string xRefFileName, DeviceType devtype)
        {
            fileName = tagFileName;
            this.XRefFileName = xRefFileName;
            this.DevType = devtype;
            Init();
        }

        /// <summary>
        /// The tag file's numeric Type is cast straight to DeviceType with no range check.
        /// </summary>
        public TagReader(VELRELIN.ICore.Data.TagFile tagFile)
        {
            fileName = tagFile.Name;
            this.DevType = (DeviceType)tagFile.Type;
            Init();
        }

        /// <summary>
        /// Sets no tag file name, so Read returns at once, because File.Exists of a null path is
        /// false; this reader is meant for ReadXRef.
        /// </summary>
        public TagReader(string xRefFileName, DeviceType devtype)
        {
            this.XRefFileName = xRefFileName;
            this.DevType = devtype;
            Init();
        }

        /// <summary>
        /// Takes both the tag file path and the device type from the program file.
        /// </summary>
        public TagReader(VELRELIN.ICore.Data.ProgramFile file)
        {
            this.PgmFile = file;
            fileName = file.Name;
            this.DevType = (DeviceType)file.Type;
            Init();
        }

        #endregion

        #region| Initialization |

        /// <summary>
        /// Empty; every constructor calls it last.
        /// </summary>
        public void Init()
        {
        }

        #endregion

        /// <summary>
        /// Changing the device addresses
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>

        #region| ProcessDeviceAddress (Function) |

        private string ProcessDeviceAddress(string address)
        {
            // Turns a dash separator into a dot, then pads the part after the first dot to two
            // digits: "X1-5" becomes "X1.5", iLast is 5, and the result is "X1.05". A suffix of
            // three or more digits is kept as is. A suffix that is not a whole integer, such as
            // "X1.1.2" or "X1.", makes Convert.ToInt32 throw, and the calling reader's outer catch
            // ends the whole read.
            address = address.Replace("-", ".");
            if (address.Contains("."))
            {
                int iLast = Convert.ToInt32(address.Substring(address.IndexOf(".") + 1));
                address = address.Substring(0, address.IndexOf("."));

                address = address + "." + string.Format("{0:D2}", iLast);
            }

            return address;
        }

        #endregion

        #region| LoadTagDocument (Function) |

        private XPathDocument LoadTagDocument(string path)
        {
            // DTD declarations are skipped and no external resources are resolved while the tag
            // file is parsed.
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;

            // The file is opened read-only with shared read access. XPathDocument loads the whole
            // tree before the stream is disposed, so the returned document no longer needs the
            // file.
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (XmlReader reader = XmlReader.Create(stream, settings))
            {
                return new XPathDocument(reader);
            }
        }

        #endregion


        #region| ReadAssociatedTagData (Function) |

        public void ReadAssociatedTagData(Dictionary<string, VELRELIN.ICore.Interfaces.IDevice> Devices, bool updateCrossRef, DocumentManager ActiveDocManager, Document ActDoc)
        {

            try
            {

                // There is no existence check here, so a missing file throws inside the try and
                // the method only prints the message.
                XPathDocument xPathDoc = this.LoadTagDocument(this.fileName);

                XPathNavigator navigator = xPathDoc.CreateNavigator();

                XPathNodeIterator nodeIter = navigator.Select("/TagInfo/Device");
                XPathNavigator nodeNavigator = null;

                string deviceAdd = string.Empty;
                while (nodeIter.MoveNext())
                {
                    nodeNavigator = nodeIter.Current;
                    // The Name attribute is normalised by ProcessDeviceAddress, and then every
                    // space is removed to form the dictionary key.
                    deviceAdd = ProcessDeviceAddress(nodeNavigator.GetAttribute(CONST.NAME, ""));
                    deviceAdd = deviceAdd.Replace(" ", "");

                    // The document manager can supply a property for this address in the active
                    // document; when it does, it rewrites the address into its corrected form.
                    VELRELIN.ICore.Interfaces.IDeviceProperty props = ActiveDocManager.GetDeviceProperty(ActDoc, deviceAdd);

                    if (props != null)
                    {
                        deviceAdd = ActiveDocManager.GetCorrectDeviceAddress(deviceAdd, props);
                    }

                    // An element whose address ends up empty is skipped, so no device gets an
                    // empty key from this method.
                    if (String.IsNullOrEmpty(deviceAdd))
                    {
                        System.Diagnostics.Debug.Print(String.Format("Empty or null Allocation no found in {0}. Skipping...", this.FileName));
                        continue;
                    }
                    VELRELIN.ICore.Interfaces.IDevice device = null;
                    // An unknown address creates a new device and adds it at once, so every listed
                    // address is present in Devices afterwards.
                    if (!Devices.TryGetValue(deviceAdd.Replace(" ", ""), out device))
                    {
                        device = new VELRELIN.ICore.Data.Device(deviceAdd);
                        device.Key = deviceAdd.Replace(" ", "");
                        Devices.Add(device.Key, device);
                    }

                    // The Tag attribute always overwrites the device's tag here, unlike Read,
                    // which fills it only when empty.
                    device.Tag = nodeNavigator.GetAttribute(CONST.TAG, "");

                    try
                    {
                        // The comment is replaced only when the CONST.COMMENT attribute is
                        // non-empty, so an existing comment survives a tag file that has none.
                        if (!String.IsNullOrEmpty(nodeNavigator.GetAttribute(CONST.COMMENT, "")))
                        {
                            device.Comment = nodeNavigator.GetAttribute(CONST.COMMENT, "");
                            if (String.IsNullOrEmpty(device.Comment))
                                device.Comment = nodeNavigator.GetAttribute("Comment", "");
                        }

                        // Any exception in this block is swallowed so that the rest of the device
                        // is still read.
                        device.Comment = device.Comment.Replace("\r\n", "\n");
                    }
                    catch
                    {

                    }


                    device.DeviceType = nodeNavigator.GetAttribute(CONST.TYPE, "");

                    // Each CrossReference child element becomes one CrossReference object on this
                    // device.
                    XPathNodeIterator nodeIter1 = nodeNavigator.SelectChildren(CONST.CROSSREFERENCE, String.Empty);


                    while (nodeIter1.MoveNext())
                    {
                        VELRELIN.ICore.Data.CrossReference crossReference = new VELRELIN.ICore.Data.CrossReference();
                        // Walks all descendant elements, not just direct children, and excludes
                        // the element itself; each element's name becomes a field key.
                        XPathNodeIterator nodeIter2 = nodeIter1.Current.SelectDescendants(String.Empty, String.Empty, false);

                        crossReference.Type = (uint)DevType;

                        while (nodeIter2.MoveNext())
                        {
                            String value = String.Empty;
                            // A Value attribute takes priority; only when it is missing or empty
                            // is the element's text content used.
                            value = nodeIter2.Current.GetAttribute("Value", "");

                            if (String.IsNullOrEmpty(value))
                            {
                                value = nodeIter2.Current.Value;
                            }

                            try
                            {
                                // Every field is stored as "value~ID". GetAttribute returns an
                                // empty string for a missing ID, so <Rung Value="12" ID="3"/>
                                // gives "12~3" and <Rung>12</Rung> gives "12~".
                                value = value + "~" + nodeIter2.Current.GetAttribute("ID", "");
                            }
                            catch
                            {
                                value = value + "~" + string.Empty;
                            }

                            crossReference.Set(nodeIter2.Current.Name, value);
                        }

                        crossReference.TagFileName = System.IO.Path.GetFileNameWithoutExtension(fileName);
                        device.CrossRefList.Add(crossReference);

                        // Cross-references are appended without clearing, so calling this method
                        // again for the same file adds duplicates and raises Used by one per entry
                        // each time.
                        device.ColorCode = device.ColorCode | crossReference.Type;
                        device.Used = device.Used + 1;

                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

        }

        #endregion


        // Converting the string
        #region| ConvertInstructionForTagFile (Function)|
        private string ConvertInstructionForTagFile(string inpString)
        {
            // Maps the five XML entity names back to their characters; the Contains tests only
            // skip Replace calls that would change nothing.
            if (inpString.Contains("&amp;"))
            {
                inpString = inpString.Replace("&amp;", "&");
            }
            if (inpString.Contains("&lt;"))
            {
                inpString = inpString.Replace("&lt;", "<");
            }
            if (inpString.Contains("&gt;"))
            {
                inpString = inpString.Replace("&gt;", ">");
            }
            if (inpString.Contains("&quot;"))
            {
                inpString = inpString.Replace("&quot;", "\"");
            }
            if (inpString.Contains("&apos;"))
            {
                inpString = inpString.Replace("&apos;", "'");
            }
            return inpString;
        }
        #endregion
        /// <summary>
        /// Reading the Tag File
        /// </summary>
        /// <param name="Devices"></param>
        /// <param name="ReadNew"></param>
        /// <param name="DocMgr"></param>
        /// <param name="ActDoc"></param>
        #region| Read (Function) |

        public void Read(Dictionary<string, VELRELIN.ICore.Interfaces.IDevice> Devices, bool ReadNew, DocumentManager DocMgr, Document ActDoc)
        {

            try
            {
                // A missing tag file is not an error: the method returns with Devices unchanged.
                if (!File.Exists(fileName))
                {
                    return;
                }

                XPathDocument xPathDoc = this.LoadTagDocument(fileName);

                XPathNavigator navigator = xPathDoc.CreateNavigator();

                XPathNodeIterator nodeIter = navigator.Select("/TagInfo/Device");

                XPathNavigator nodeNavigator = null;
                XPathNodeIterator nodeIter1 = null;
                XPathNavigator node = null;

                string deviceAdd = string.Empty;
                string actAddr = string.Empty;
                string deviceAdrs = string.Empty;

                VELRELIN.ICore.Interfaces.IDevice device;
                // Numbers devices whose address is empty, giving keys "1", "2" and so on; the
                // count restarts at 1 on every call.
                int allocationNo = 1;
                while (nodeIter.MoveNext())
                {
                    nodeNavigator = nodeIter.Current;
                    VELRELIN.ICore.Interfaces.IDeviceProperty props = null;
                    deviceAdd = ProcessDeviceAddress(nodeNavigator.GetAttribute(CONST.NAME, ""));
                    // Keeps the address as written in the file, without spaces, so that a stale
                    // entry under that key can be removed near the end of the loop.
                    deviceAdrs = deviceAdd.Replace(" ", "");
                    // Addresses written with a leading "0:" are looked up without it.
                    if (deviceAdd.StartsWith("0:"))
                    {
                        deviceAdd = deviceAdd.Replace("0:", "");
                    }
                    props = DocMgr.GetDeviceProperty(ActDoc, deviceAdd);
                    if (props != null)
                    {
                        deviceAdd = DocMgr.GetCorrectDeviceAddress(deviceAdd, props);
                    }
                    actAddr = deviceAdd;
                    if (deviceAdd.Contains("X") || deviceAdd.Contains("Y") || deviceAdd.Contains("I") || deviceAdd.Contains("Q"))
                    {
                        if (props == null)
                        {
                            if (deviceAdd.Contains("I") || deviceAdd.Contains("Q"))
                            {
                                deviceAdd = deviceAdd.Replace("I", "X");
                                deviceAdd = deviceAdd.Replace("Q", "Y");
                            }
                            else
                            {
                                deviceAdd = deviceAdd.Replace("X", "I");
                                deviceAdd = deviceAdd.Replace("Y", "Q");
                            }
                        }
                    }
                    // A property found for the swapped address gives the corrected address;
                    // otherwise the first corrected form saved in actAddr is restored, so a swap
                    // that matches nothing is never kept.
                    props = DocMgr.GetDeviceProperty(ActDoc, deviceAdd);
                    if (props != null)
                    {
                        deviceAdd = DocMgr.GetCorrectDeviceAddress(deviceAdd, props);
                    }
                    else
                    {
                        deviceAdd = actAddr;
                    }
                    // An existing device is reused and updated in place. A new device is added
                    // only at the end of the loop, after its final key is known.
                    if (!Devices.TryGetValue(deviceAdd.Replace(" ", ""), out device))
                    {
                        device = new VELRELIN.ICore.Data.Device(deviceAdd);
                    }

                    // Any DevType other than SPECIAL is recorded as INPUTOUTPUT.
                    device.Type = (this.DevType == DeviceType.SPECIAL) ? (int)DeviceType.SPECIAL : (int)DeviceType.INPUTOUTPUT;

                    // Tag and comment are filled only when empty, so values already on an existing
                    // device win over the file.
                    if (String.IsNullOrEmpty(device.Tag))
                    {
                        device.Tag = nodeNavigator.GetAttribute(CONST.TAG, "");
                    }

                    try
                    {
                        if (String.IsNullOrEmpty(device.Comment))
                        {
                            device.Comment = nodeNavigator.GetAttribute(CONST.COMMENT, "");
                        }

                        if (String.IsNullOrEmpty(device.Comment))
                            device.Comment = nodeNavigator.GetAttribute("Comment", "");
                        // Entities are decoded and CRLF is reduced to LF; any exception in this
                        // block is swallowed.
                        device.Comment = this.ConvertInstructionForTagFile(device.Comment); 
                        device.Comment = device.Comment.Replace("\r\n", "\n");
                    }
                    catch
                    {

                    }

                    device.DeviceType = nodeNavigator.GetAttribute(CONST.TYPE, "");

                    nodeIter1 = nodeNavigator.SelectChildren("Key", String.Empty);
                    nodeIter1.MoveNext();
                    node = nodeIter1.Current;
                    // Without an address, the device gets the next sequential number as its key.
                    if (String.IsNullOrEmpty(deviceAdd))
                    {
                        device.Key = "" + allocationNo;
                        allocationNo++;
                    }
                    else
                        device.Key = deviceAdd.Replace(" ", "");

                    nodeIter1 = nodeNavigator.SelectChildren(CONST.DEVICEID, String.Empty);
                    nodeIter1.MoveNext();

                    node = nodeIter1.Current;
                    // InnerXml is copied, so any markup inside these child elements is kept as
                    // text.
                    device.DeviceID = node.InnerXml;

                    nodeIter1 = nodeNavigator.SelectChildren(CONST.DEVICEADDRESS, String.Empty);
                    nodeIter1.MoveNext();

                    node = nodeIter1.Current;
                    device.DeviceAddress = node.InnerXml;

                    nodeIter1 = nodeNavigator.SelectChildren(CONST.PORTNO, String.Empty);
                    nodeIter1.MoveNext();

                    node = nodeIter1.Current;
                    device.PortNo = node.InnerXml;

                    nodeIter1 = nodeNavigator.SelectChildren(CONST.BIT, String.Empty);
                    nodeIter1.MoveNext();

                    node = nodeIter1.Current;
                    device.Bit = node.InnerXml;

                    XPathNodeIterator nodeIter11 = nodeNavigator.SelectChildren(CONST.CROSSREFERENCE, String.Empty);

                    // Unlike ReadAssociatedTagData, Read replaces the device's cross-references
                    // and color code rather than adding to them.
                    device.CrossRefList.Clear();
                    device.ColorCode = 0;

                    while (nodeIter11.MoveNext())
                    {
                        VELRELIN.ICore.Data.CrossReference crossReference = new VELRELIN.ICore.Data.CrossReference();
                        crossReference.Type = (uint)DevType;

                        // Fields are built the same way as in ReadAssociatedTagData, each one
                        // stored as "value~ID".
                        XPathNodeIterator nodeIter2 = nodeIter11.Current.SelectDescendants(String.Empty, String.Empty, false);

                        while (nodeIter2.MoveNext())
                        {
                            String value = String.Empty;
                            value = nodeIter2.Current.GetAttribute("Value", "");

                            if (String.IsNullOrEmpty(value))
                            {
                                value = nodeIter2.Current.Value;
                            }

                            try
                            {
                                value = value + "~" + nodeIter2.Current.GetAttribute("ID", "");
                            }
                            catch
                            {
                                value = value + "~" + string.Empty;
                            }

                            crossReference.TagFileName = System.IO.Path.GetFileNameWithoutExtension(fileName);
                            crossReference.Set(nodeIter2.Current.Name, value);
                        }

                        device.CrossRefList.Add(crossReference);
                        device.ColorCode = device.ColorCode | crossReference.Type;
                    }

                    // Used always equals the number of cross-references read for this device.
                    device.Used = device.CrossRefList.Count;

                    // A non-empty AllocationNo replaces the address as the device key.
                    if (string.IsNullOrEmpty(device.AllocationNo))
                    {
                        device.Key = device.Key.Replace(" ", "");
                    }
                    else
                    {
                        device.Key = device.AllocationNo.Replace(" ", "");
                    } 
                    device.Used = device.CrossRefList.Count;

                    device.TagFileName = System.IO.Path.GetFileName(fileName);
                    // When the key from the file differs from the final key, the old entry is
                    // removed so that the device is not listed under both.
                    if (Devices.ContainsKey(deviceAdrs) && device.Key != deviceAdrs)
                    {
                        Devices.Remove(deviceAdrs);
                    }
                    // If another device already holds this key, the object built here is not
                    // stored.
                    if (!Devices.ContainsKey(device.Key))
                    {
                        Devices.Add(device.Key, device);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Reading XRef
        /// </summary>
        /// <param name="Devices"></param>
        /// <param name="ReadNew"></param>
        /// <param name="CrossReferenceDeviceInfoList"></param>
        /// <param name="hostPLCName"></param>

        #region| ReadXRef (Function) |

        public void ReadXRef(Dictionary<string, VELRELIN.ICore.Interfaces.IDevice> Devices, bool ReadNew, System.Collections.Generic.List<VELRELIN.ICore.Data.DeviceInfo> CrossReferenceDeviceInfoList, string hostPLCName)
        {
            try
            {
                // A list passed by the caller is used as is; the file is read only when the list
                // is null, and a missing file returns before any device is reset.
                System.Collections.Generic.List<VELRELIN.ICore.Data.DeviceInfo> crwLsit = CrossReferenceDeviceInfoList;

                if (crwLsit == null)
                {
                    if (!File.Exists(this.XRefFileName))
                    {
                        return;
                    }

                    crwLsit = this.DerializeCRWLst(this.XRefFileName);
                }


                string deviceAdd = string.Empty;

                VELRELIN.ICore.Interfaces.IDevice device;

                VELRELIN.ICore.Data.DeviceInfo deviceInfo = null;
                VELRELIN.ICore.Data.CrossReferenceData crw = null;

                // Every device is reset first, so a device absent from the list ends with no
                // cross-references, a Used of zero and a color code of zero.
                foreach (KeyValuePair<String, VELRELIN.ICore.Interfaces.IDevice> dev in Devices)
                {
                    dev.Value.CrossRefList.Clear();
                    dev.Value.Used = 0;
                    dev.Value.ColorCode = 0;

                }

                for (int index = 0; index < crwLsit.Count; index++)
                {
                    deviceInfo = crwLsit[index];
                    bool flag = false;

                    deviceAdd = deviceInfo.symbolName;

                    if (System.IO.Path.GetFileNameWithoutExtension(Common.Multilang.ResourceManager.Instance.ResourceLocation) == "TCE_JP")
                    {
                        if (!hostPLCName.StartsWith("FT1A") && Config.ConfigManager.Instance.IsIDECPLC(hostPLCName))
                        {
                            deviceAdd = deviceAdd.Replace("I", "X");
                            deviceAdd = deviceAdd.Replace("Q", "Y");
                        }
                        else if (hostPLCName.StartsWith("FT1A"))
                        {
                            deviceAdd = deviceAdd.Replace("X", "I");
                            deviceAdd = deviceAdd.Replace("Y", "Q");
                        }
                    }
                    else
                    {
                        deviceAdd = deviceAdd.Replace("X", "I");
                        deviceAdd = deviceAdd.Replace("Y", "Q");
                    }

                    // Dictionary keys have their spaces removed, so the symbol is matched the same
                    // way.
                    if (Devices.TryGetValue(deviceAdd.Replace(" ", ""), out device))
                    {
                        device.Type = (this.DevType == DeviceType.SPECIAL) ? (int)DeviceType.SPECIAL : (int)DeviceType.INPUTOUTPUT;
                        flag = true;
                    }
                    else
                    {
                        flag = false;
                        device = new VELRELIN.ICore.Data.Device(deviceAdd);
                        // A new device is stored under its AllocationNo with spaces removed, not
                        // under the translated symbol.
                        Devices.Add(device.AllocationNo.Replace(" ", ""), device);
                    }

                    if (string.IsNullOrEmpty(device.AllocationNo))
                    {
                        device.Key = device.Key.Replace(" ", "");
                    }
                    else
                    {
                        device.Key = device.AllocationNo.Replace(" ", "");
                    } 
                    
                    
                    if (device != null)
                    {

                        // Existing devices add this entry's usedCount to Used, which was reset to
                        // zero above, so several entries that map to one device sum their counts.
                        if (flag)
                        {
                            device.Used = device.Used + deviceInfo.usedCount;
                        }
                        else
                        {
                            device.Used = deviceInfo.usedCount;
                        }
                    }

                    if (!flag)
                    {
                        device.CrossRefList.Clear();
                    }
                    // Each CrossReferenceData becomes one CrossReference whose fields end in "~",
                    // the "value~ID" shape that the tag-file readers produce, here with an empty
                    // ID.
                    for (int j = 0; j < deviceInfo.lstCrossReferenceData.Count; j++)
                    {
                        crw = deviceInfo.lstCrossReferenceData[j];

                        VELRELIN.ICore.Data.CrossReference crReference = new VELRELIN.ICore.Data.CrossReference();

                        crReference.Type = (uint)DevType;

                        crReference.Set("ProgramID", crw.programID + "~");
                        crReference.Set("ProgramName", crw.programName + "~");
                        crReference.Set("Rung", crw.rungNo + "~");
                        crReference.Set("Line", crw.lineNo + "~");

                        // The decoded name is written back into the list entry, so the caller's
                        // list object is changed too.
                        crw.instName = this.ConvertInstruction(crw.instName);
                        crReference.Set("Symbol", crw.instName + "~");

                        crReference.Set("Operand", crw.operandValue + "~");
                        crReference.Set("DataType", crw.dataType + "~");
                        crReference.Set("Rep", crw.repeatIndex + "~");
                        
                        crReference.Set("Commented", crw.commentedValue + "~"); 
                        
                        crReference.Set("Point", crw.location + "~");

                        // Block-diagram fields are stored under the key constants declared at the
                        // top of the class.
                        crReference.Set(fbdProgranName, crw.FBDProgramName + "~");
                        crReference.Set(blockType, crw.BlockType + "~");
                        crReference.Set(fbdDeviceAddress, crw.DeviceAddress + "~");
                        crReference.Set(parameterName, crw.ParameterName + "~");
                        crReference.Set(fbdDataType, crw.FBDDataType + "~");

                        // All cross-references are stamped with the tag file name, not the
                        // cross-reference file name.
                        crReference.TagFileName = System.IO.Path.GetFileNameWithoutExtension(fileName);
                        device.CrossRefList.Add(crReference);
                        device.ColorCode = device.ColorCode | crReference.Type;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private string ConvertInstruction(string inpString)
        {
            // Decodes only &lt;, &gt; and &amp;. Because &amp; is handled last, "&amp;lt;" becomes
            // "&lt;" and not "<".
            if (inpString.Contains("&lt;"))
            {
                inpString = inpString.Replace("&lt;", "<");
            }

            if (inpString.Contains("&gt;"))
            {
                inpString = inpString.Replace("&gt;", ">");
            }

            if (inpString.Contains("&amp;"))
            {
                inpString = inpString.Replace("&amp;", "&");
            }
            return inpString;
        }

        /// <summary>
        /// Derializaing the Cross Reference
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        /// 
        #endregion

        #region| DerializeCRWLst (Function) |

        private System.Collections.Generic.List<VELRELIN.ICore.Data.DeviceInfo> DerializeCRWLst(String filePath)
        {
            // Any failure here (a missing file, an unknown type or a root that is not this list)
            // throws to ReadXRef, which prints the message.
            System.Collections.Generic.List<VELRELIN.ICore.Data.DeviceInfo> devList = null;
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryfoen = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // The binder limits which types the formatter will create while reading the stream.
            binaryfoen.Binder = new CRWListBinder();
            System.IO.FileStream file;
            // FileMode.Open requires the file to exist already; this constructor overload also
            // asks for read and write access.
            file = new System.IO.FileStream(filePath, System.IO.FileMode.Open);
            // The cast throws InvalidCastException if the root object of the stream is not a List
            // of DeviceInfo.
            devList = (System.Collections.Generic.List<VELRELIN.ICore.Data.DeviceInfo>)binaryfoen.Deserialize(file);
            file.Close();

            return devList;
        }

        /// <summary>
        /// Lets the cross-reference file name only the types of the list it is written with
        /// (whatever their assembly version), so that loading it creates no other object.
        /// </summary>
        private sealed class CRWListBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// Lists, arrays and single elements of the two data types: six entries in all.
            /// </summary>
            private static readonly Type[] listTypes = { typeof(List<VELRELIN.ICore.Data.DeviceInfo>), typeof(VELRELIN.ICore.Data.DeviceInfo[]), typeof(VELRELIN.ICore.Data.DeviceInfo),
                typeof(List<VELRELIN.ICore.Data.CrossReferenceData>), typeof(VELRELIN.ICore.Data.CrossReferenceData[]), typeof(VELRELIN.ICore.Data.CrossReferenceData) };

            /// <summary>
            /// Ignores assemblyName and matches on the full type name with any assembly qualifiers
            /// removed. A name outside the list throws SerializationException, which stops the
            /// whole deserialization.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                foreach (Type type in listTypes)
                {
                    if (WithoutAssembly(type.FullName) == WithoutAssembly(typeName))
                        return type;
                }
                throw new System.Runtime.Serialization.SerializationException(typeName);
            }

            private static string WithoutAssembly(string typeName)
            {
                return System.Text.RegularExpressions.Regex.Replace(typeName, ", [^\\]]*", string.Empty);
            }
        }

        #endregion
    }
}
