/*
 * Mirrors Device field for field, but keeps its uses as CrossReference_CrossREF items instead of
 * CrossReference. Serialize writes every public read/write property except DevProp as XML under
 * this type's own root element. DeSerialize parses such XML into a temporary instance and copies
 * its values into this one, and Clone copies member by member. Equals compares the text fields and
 * the references, and GetHashCode uses only the allocation number. The explicit IComSerialize
 * members forward to the public ones.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

namespace VELRELIN.ICore.Data
{
    /// <summary>
    /// A device row in the cross-reference view: its allocation number, tag and comment, its
    /// references and where it came from. Copies are made by XML round trip or by Clone.
    /// </summary>
    public class Device_CrossREF : Interfaces.IDevice_CrossREF, Interfaces.IComSerialize
    {
        /// <summary>
        /// Every constructor creates CrossRefList, which Clone, DeSerialize and Equals iterate
        /// without a null check.
        /// </summary>
        public Device_CrossREF()
        {
            CrossRefList = new List<CrossReference_CrossREF>();
        }

        /// <summary>
        /// The allocation number is stored without a null check. GetHashCode maps a null number to
        /// an empty string.
        /// </summary>
        public Device_CrossREF(string AllocNo)
        {
            this.AllocationNo = AllocNo;
            CrossRefList = new List<CrossReference_CrossREF>();
        }

        /// <summary>
        /// comment passes through the Comment setter, so a null comment throws here.
        /// </summary>
        public Device_CrossREF(string Allocno, string tag, string comment)
        {
            this.AllocationNo = Allocno;
            this.Tag = tag;
            this.Comment = comment;
            CrossRefList = new List<CrossReference_CrossREF>();
        }

        /// <summary>
        /// count is stored in Used, which Equals ignores and Clone does not copy.
        /// </summary>
        public Device_CrossREF(string Allocno, string tag, string comment, int count)
        {
            this.AllocationNo = Allocno;
            this.Tag = tag;
            this.Comment = comment;
            this.Used = count;
            CrossRefList = new List<CrossReference_CrossREF>();
        }

        /// <summary>
        /// Starts empty rather than null, like every other string field except programFileName, so
        /// a new instance writes it as an empty XML element.
        /// </summary>
        private string allocationNo = string.Empty;

        #region IDevice Members
        public string AllocationNo
        {
            get
            {
                return allocationNo;
            }
            set
            {
                allocationNo = value;
            }
        }

        public string Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }
        private string tag = string.Empty;

        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                // Line breaks are normalised to a single "\n", so comments typed on Windows
                // compare equal to ones read back from XML. A null value throws here.
                comment = value.Replace("\r\n", "\n");
            }
        }
        private string comment = string.Empty;

        /// <summary>
        /// type and used both default to 0.
        /// </summary>
        private int type;
        public int Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }
        private int used;
        public int Used
        {
            get
            {
                return used;
            }
            set
            {
                used = value;
            }
        }
        /// <summary>
        /// typ backs the string DeviceType. It is separate from the int Type.
        /// </summary>
        private string typ = string.Empty;

        public string DeviceType
        {
            get
            {
                return typ;
            }
            set
            {
                typ = value;
            }
        }

        /// <summary>
        /// Has no initializer, so ProgramFileName is null until set. XmlSerializer omits null
        /// strings, so the value is still null after a round trip.
        /// </summary>
        private string programFileName;
        public string ProgramFileName
        {
            get
            {
                return programFileName;
            }
            set
            {
                programFileName = value;
            }
        }

        private List<CrossReference_CrossREF> crossRefList;
        /// <summary>
        /// Returned by reference, so adding to it changes this device. The setter accepts null,
        /// after which Clone, DeSerialize and Equals throw.
        /// </summary>
        public List<CrossReference_CrossREF> CrossRefList
        {
            get
            {
                return crossRefList;
            }
            set
            {
                crossRefList = value;
            }
        }


        /// <summary>
        /// DevProp is left out of XML, so Serialize drops it, and DeSerialize never restores it.
        /// </summary>
        [XmlIgnore()]
        private DeviceProperty devProp;
        [XmlIgnore()]
        public DeviceProperty DevProp
        {
            get
            {
                return devProp;
            }

            set
            {
                devProp = value;
            }
        }
        #endregion

        /// <summary>
        /// ColorCode is serialized, cloned and deserialized, but Equals does not compare it.
        /// </summary>
        private uint colorCode;
        public uint ColorCode
        {
            get
            {
                return colorCode;
            }
            set
            {
                colorCode = value;
            }
        }
        #region IComSerialize Members

        public string Key
        {
            get
            {
                return this.key;
            }
            set
            {
                this.key = value;
            }
        }
        /// <summary>
        /// DeSerialize reads this field directly on the parsed instance. Its value matches the Key
        /// property.
        /// </summary>
        private string key = string.Empty;

        public string DeviceAddress
        {
            get
            {
                return this.deviceAddress;
            }
            set
            {
                this.deviceAddress = value;
            }
        }
        private string deviceAddress = string.Empty;

        public string DeviceID
        {
            get
            {
                return this.deviceID;
            }
            set
            {
                this.deviceID = value;
            }
        }
        private string deviceID = string.Empty;

        public string PortNo
        {
            get
            {
                return this.portNo;
            }
            set
            {
                this.portNo = value;
            }
        }
        private string portNo = string.Empty;

        public string Bit
        {
            get
            {
                return this.bit;
            }
            set
            {
                this.bit = value;
            }
        }
        private string bit = string.Empty;

        public string Originator
        {
            get
            {
                return originator;
            }
            set
            {
                originator = value;
            }
        }
        private string originator = string.Empty;

        public string TagFileName
        {
            get
            {
                return tagFileName;
            }
            set
            {
                tagFileName = value;
            }
        }
        private string tagFileName = string.Empty;

        /// <summary>
        /// Returns an empty string, not an exception, when serialization fails.
        /// </summary>
        public string Serialize()
        {
            // Successful output holds at least the XML declaration and a root element, so an empty
            // result means the catch below discarded an exception.
            string ser = string.Empty;
            try
            {
                using (StringWriter textWriter = new StringWriter())
                {
                    // The root element follows this type's name. XML made by Device.Serialize has
                    // a different root, so DeSerialize here rejects it.
                    XmlSerializer mySerializer = new XmlSerializer(typeof(Data.Device_CrossREF));
                    mySerializer.Serialize(textWriter, this);
                    ser = textWriter.ToString();
                    textWriter.Close();
                }
            }
            catch
            {
            }
                return ser;
        }

        /// <summary>
        /// Copies the parsed fields into this object rather than replacing it. DevProp is not
        /// copied, and references are appended to any already present, so calling it twice doubles
        /// the list.
        /// </summary>
        public void DeSerialize(string xmlString)
        {
            using (StringReader stringReader = new StringReader(xmlString))
            {
                XmlSerializer mySerializer = new XmlSerializer(typeof(Data.Device_CrossREF));
                // Malformed XML makes Deserialize throw before any field is copied, so this object
                // is left unchanged and the exception reaches the caller.
                Data.Device_CrossREF dev2 = (Data.Device_CrossREF)mySerializer.Deserialize(stringReader);
                this.AllocationNo = dev2.AllocationNo;
                this.Tag = dev2.Tag;
                // Reads dev2's private key field, which code in the same class may access.
                this.Key = dev2.key;
                this.Comment = dev2.Comment;
                this.ProgramFileName = dev2.ProgramFileName;
                this.DeviceType = dev2.DeviceType;
                this.DeviceAddress = dev2.DeviceAddress;
                this.DeviceID = dev2.DeviceID;
                this.Bit = dev2.Bit;
                this.PortNo = dev2.PortNo;
                this.Type = dev2.Type;
                this.Used = dev2.Used;
                this.ColorCode = dev2.ColorCode;
                // Set through the fields. Because those setters only store the value, the effect
                // matches using the properties.
                this.originator = dev2.Originator;
                this.tagFileName = dev2.TagFileName;

                foreach (CrossReference_CrossREF xref in dev2.CrossRefList)
                {
                    this.CrossRefList.Add(xref.Clone());
                }
            }
        }

        /// <summary>
        /// Copies each reference through its own Clone, but shares DevProp with the source. Spaces
        /// are stripped from Key, so the copy's key can differ from the original's.
        /// </summary>
        public Interfaces.IComSerialize Clone()
        {
            // The parameterless constructor gives an empty CrossRefList and a Used of 0. Used
            // stays 0 because it is not copied.
            Device_CrossREF retDeviceItem = new Device_CrossREF();
            retDeviceItem.AllocationNo = this.AllocationNo;
            retDeviceItem.Tag = this.Tag;
            retDeviceItem.Comment = this.Comment;
            retDeviceItem.ProgramFileName = this.ProgramFileName;
            retDeviceItem.DevProp = this.DevProp;
            retDeviceItem.Type = this.Type;
            // A null Key throws here, since Replace is called on it.
            retDeviceItem.Key = this.Key.Replace(" ", "");
            retDeviceItem.DeviceType = this.DeviceType;
            retDeviceItem.ColorCode = this.ColorCode;
            retDeviceItem.DeviceAddress = this.DeviceAddress;
            retDeviceItem.Bit = this.Bit;
            retDeviceItem.DeviceID = this.DeviceID;
            retDeviceItem.PortNo = this.PortNo;
            retDeviceItem.originator = this.Originator;
            retDeviceItem.tagFileName = this.TagFileName;
            foreach (Data.CrossReference_CrossREF xref in this.CrossRefList)
            {
                retDeviceItem.CrossRefList.Add(xref.Clone());
            }
            return retDeviceItem;
        }

        /// <summary>
        /// These explicit members forward to the public ones, so interface calls and direct calls
        /// behave alike.
        /// </summary>
        void Interfaces.IComSerialize.DeSerialize(string xmlString)
        {
            DeSerialize(xmlString);
        }

        string Interfaces.IComSerialize.Serialize()
        {
            return Serialize();
        }

        Interfaces.IComSerialize Interfaces.IComSerialize.Clone()
        {
            return Clone();
        }

        #endregion

        #region Equals

        /// <summary>
        /// Compares the text fields and the number of references, then checks that every reference
        /// here has an equal one in obj. A cast failure throws on a non-device obj; a null obj is
        /// not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            Interfaces.IDevice_CrossREF dev = (Interfaces.IDevice_CrossREF)obj;
            bool flag = dev != null;

            // Each step short-circuits once flag is false. Strings compare ordinally with ==, and
            // ProgramFileName, Type, Used, Key and ColorCode are not compared. Example: two rows
            // that differ only in Used are equal.
            flag = (flag && this.AllocationNo == dev.AllocationNo);
            flag = (flag && this.Tag == dev.Tag);
            flag = (flag && this.Comment == dev.Comment);
            flag = (flag && this.DeviceType == dev.DeviceType);
            flag = (flag && this.DeviceAddress == dev.DeviceAddress);
            flag = (flag && this.Bit == dev.Bit);
            flag = (flag && this.DeviceID == dev.DeviceID);
            flag = (flag && this.PortNo == dev.PortNo);
            flag = (flag && this.Originator == dev.Originator);
            flag = (flag && this.TagFileName == dev.TagFileName);
            flag = (flag && this.CrossRefList.Count == dev.CrossRefList.Count);

            if (flag)
            {
                // Matching runs one way over lists of equal length. A reference in dev may be the
                // match for more than one reference here.
                foreach (Data.CrossReference_CrossREF xref in this.CrossRefList)
                {
                    bool gotcr = false;
                    foreach (Data.CrossReference_CrossREF oth in dev.CrossRefList)
                    {
                        if (xref.Equals(oth))
                        {
                            gotcr = true;
                            break;
                        }
                    }
                    if (!gotcr)
                    {
                        flag = false;
                        break;
                    }

                }
            }
            return flag;
        }

        /// <summary>
        /// From the allocation number, which Equals compares, so equal devices hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return (this.AllocationNo ?? string.Empty).GetHashCode();
        }
        #endregion
    }
}
