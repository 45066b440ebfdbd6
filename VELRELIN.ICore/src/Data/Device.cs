/*
 * Holds one device's identifying text (allocation number, tag, comment, address parts, origin)
 * together with its list of CrossReference uses, and copies it in two ways: as XML text through
 * Serialize and DeSerialize, and member by member through Clone. Serialize writes every public
 * read/write property except DevProp. DeSerialize parses XML into a temporary Device built by the
 * parameterless constructor, then copies that object's values into this instance and appends
 * cloned uses. GetHashCode uses only the allocation number, which Equals also compares, so the
 * pair stays consistent in hashed collections. The explicit IComSerialize members forward to the
 * public ones or repeat them.
 */
namespace VELRELIN.ICore.Data
{
    using System.Xml.Serialization;
    using VELRELIN.ICore.Interfaces;

    /// <summary>
    /// A device with allocation number, tag, comment, address parts and the list of its uses.
    /// </summary>
    public class Device : IDevice, IComSerialize
    {
        /// <summary>
        /// Every string field except programFileName starts as an empty string, so a new Device
        /// writes these fields as empty XML elements rather than omitting them.
        /// </summary>
        private string allocationNo = string.Empty;
        private string tag = string.Empty;
        private string comment = string.Empty;
        private int type = 0;
        private int used = 0;
        /// <summary>
        /// typ backs the string DeviceType. It is separate from the int type field, which backs
        /// Type.
        /// </summary>
        private string typ = string.Empty;
        /// <summary>
        /// Has no initializer, so it is null until set. XmlSerializer omits null strings, so the
        /// value is still null after a Serialize and DeSerialize round trip.
        /// </summary>
        private string programFileName;
        private string key = string.Empty;
        private string deviceAddress = string.Empty;
        private string deviceID = string.Empty;
        private string portNo = string.Empty;
        private string bit = string.Empty;
        private string originator = string.Empty;
        private string tagFileName = string.Empty;




        /// <summary>
        /// Null until a constructor assigns it. The setter also accepts null, after which Equals,
        /// Clone and DeSerialize throw when they walk the list.
        /// </summary>
        private System.Collections.Generic.List<CrossReference> crossRefList;

        /// <summary>
        /// XmlIgnore is ignored on a private field; the attribute on DevProp is what keeps it out
        /// of the XML.
        /// </summary>
        [XmlIgnore]
        private DeviceProperty devProp;
        /// <summary>
        /// ColorCode is serialized, cloned and deserialized, but Equals does not compare it.
        /// </summary>
        private uint colorCode;

        /// <summary>
        /// Every constructor creates CrossRefList, so it is never null after construction.
        /// </summary>
        public Device()
        {
            this.CrossRefList = new System.Collections.Generic.List<CrossReference>();
        }

        /// <summary>
        /// The allocation number is stored without a null check. A null number later hashes as an
        /// empty string.
        /// </summary>
        public Device(string AllocNo)
        {
            this.AllocationNo = AllocNo;
            this.CrossRefList = new System.Collections.Generic.List<CrossReference>();
        }

        /// <summary>
        /// comment goes through the Comment setter, so a null comment throws here.
        /// </summary>
        public Device(string Allocno, string tag, string comment)
        {
            this.AllocationNo = Allocno;
            this.Tag = tag;
            this.Comment = comment;
            this.CrossRefList = new System.Collections.Generic.List<CrossReference>();
        }

        /// <summary>
        /// count is stored in Used, which Equals ignores and Clone does not carry over.
        /// </summary>
        public Device(string Allocno, string tag, string comment, int count)
        {
            this.AllocationNo = Allocno;
            this.Tag = tag;
            this.Comment = comment;
            this.Used = count;
            this.CrossRefList = new System.Collections.Generic.List<CrossReference>();
        }

        public string AllocationNo
        {
            get
            {
                return this.allocationNo;
            }

            set
            {
                this.allocationNo = value;
            }
        }

        public string Tag
        {
            get
            {
                return this.tag;
            }

            set
            {
                this.tag = value;
            }
        }

        public string Comment
        {
            get
            {
                return this.comment;
            }

            // Stores Windows line breaks as "\n", so "a\r\nb" is kept as "a\nb"; a null value
            // throws.
            set
            {
                this.comment = value.Replace("\r\n", "\n");
            }
        }

        public int Type
        {
            get
            {
                return this.type;
            }

            set
            {
                this.type = value;
            }
        }

        public int Used
        {
            get
            {
                return this.used;
            }

            set
            {
                this.used = value;
            }
        }

        public string DeviceType
        {
            get
            {
                return this.typ;
            }

            set
            {
                this.typ = value;
            }
        }

        public string ProgramFileName
        {
            get
            {
                return this.programFileName;
            }

            set
            {
                this.programFileName = value;
            }
        }

        /// <summary>
        /// Returned by reference, so callers that add to the list change this device directly.
        /// XmlSerializer reads this property to write each use as a child element.
        /// </summary>
        public System.Collections.Generic.List<CrossReference> CrossRefList
        {
            get
            {
                return this.crossRefList;
            }

            set
            {
                this.crossRefList = value;
            }
        }

        /// <summary>
        /// DeSerialize never assigns DevProp, so the target of a round trip keeps whatever DevProp
        /// it already had.
        /// </summary>
        [XmlIgnore]
        public DeviceProperty DevProp
        {
            get
            {
                return this.devProp;
            }

            set
            {
                this.devProp = value;
            }
        }

        public uint ColorCode
        {
            get
            {
                return this.colorCode;
            }

            set
            {
                this.colorCode = value;
            }
        }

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

        public string Originator
        {
            get
            {
                return this.originator;
            }

            set
            {
                this.originator = value;
            }
        }

        public string TagFileName
        {
            get
            {
                return this.tagFileName;
            }

            set
            {
                this.tagFileName = value;
            }
        }

        /// <summary>
        /// Any exception is caught and discarded. Successful output holds at least the XML
        /// declaration and a root element, so an empty result means serialization failed.
        /// </summary>
        public string Serialize()
        {
            string xmlizedString = string.Empty; //So if it crashes, it will at least return an empty string rather than null and lead to other errors.
            try
            {
                using (System.IO.StringWriter stringWriter = new System.IO.StringWriter())
                {
                    // Built for typeof(Device), so the root element is named after Device.
                    // DeSerialize uses the same type and can read the result back.
                    System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(Device));
                    xmlSerializer.Serialize(stringWriter, this);
                    xmlizedString = stringWriter.ToString();
                    stringWriter.Close();
                }
            }
            catch (System.Exception)
            {
            }

            return xmlizedString;
        }

        /// <summary>
        /// Adds the parsed uses to CrossRefList without clearing it, so reading twice duplicates
        /// them.
        /// </summary>
        public void DeSerialize(string xmlString)
        {
            // Unlike Serialize, parse errors are not caught here and reach the caller. They occur
            // before any value is copied, so this object is left unchanged.
            using (System.IO.StringReader stream = new System.IO.StringReader(xmlString))
            {
                System.Xml.Serialization.XmlSerializer serializerObj = new System.Xml.Serialization.XmlSerializer(typeof(Device));
                // Temp comes from the parameterless constructor, so its Comment went through the
                // setter, and its CrossRefList exists even when the XML holds no uses.
                Device Temp = (Device)serializerObj.Deserialize(stream);
                this.AllocationNo = Temp.AllocationNo;
                this.Tag = Temp.Tag;
                // Reads Temp's private key field directly. It holds the same value as Temp.Key.
                this.Key = Temp.key;
                this.Comment = Temp.Comment;
                this.ProgramFileName = Temp.ProgramFileName;
                this.DeviceType = Temp.DeviceType;
                this.DeviceAddress = Temp.DeviceAddress;
                this.DeviceID = Temp.DeviceID;
                this.Bit = Temp.Bit;
                this.PortNo = Temp.PortNo;
                this.Type = Temp.Type;
                this.Used = Temp.Used;
                this.ColorCode = Temp.ColorCode;
                // Assigns the fields directly, skipping the property setters.
                this.originator = Temp.Originator;
                this.tagFileName = Temp.TagFileName;
                foreach (CrossReference item in Temp.CrossRefList)
                {
                    // Each parsed use goes through its own Clone before being added to this
                    // device's list.
                    this.CrossRefList.Add(item.Clone());
                }
            }
        }

        /// <summary>
        /// Key loses its spaces, e.g. "X 1" becomes "X1"; a null Key throws. DevProp is shared, not
        /// copied, and Used is not copied.
        /// </summary>
        public IComSerialize Clone()
        {
            // Starts from the parameterless constructor, so dev.Used stays 0 and dev.CrossRefList
            // begins empty before the uses are copied.
            Device dev = new Device();
            dev.AllocationNo = AllocationNo;
            dev.Tag = Tag;
            // Comment was already normalised when it was stored, so passing it through the setter
            // again leaves it unchanged.
            dev.Comment = Comment;
            dev.ProgramFileName = ProgramFileName;
            dev.DevProp = DevProp;
            dev.Type = this.Type;
            dev.Key = Key.Replace(" ", "");
            dev.DeviceType = DeviceType;
            dev.ColorCode = ColorCode;
            dev.DeviceAddress = this.DeviceAddress;
            dev.Bit = this.Bit;
            dev.DeviceID = this.DeviceID;
            dev.PortNo = this.PortNo;
            // These two are set through their fields. Because their setters only store the value,
            // the effect is the same as using the properties.
            dev.originator = this.Originator;
            dev.tagFileName = this.TagFileName;
            foreach (CrossReference CR in this.CrossRefList)
            {
                // Each use goes through CrossReference.Clone, so the two lists are separate
                // objects. How deeply each use is copied depends on that Clone.
                dev.CrossRefList.Add(CR.Clone());
            }

            return dev;
        }

        /// <summary>
        /// Forwards to the public DeSerialize, so interface calls and direct calls behave alike.
        /// </summary>
        void IComSerialize.DeSerialize(string xmlString)
        {
            this.DeSerialize(xmlString);
            return;
        }

        /// <summary>
        /// Same body as the public Serialize, so both return the same XML, or an empty string when
        /// serialization fails.
        /// </summary>
        string IComSerialize.Serialize()
        {
            string xmlizedString = string.Empty; //So if it crashes, it will at least return an empty string rather than null and lead to other errors.
            try
            {
                using (System.IO.StringWriter stringWriter = new System.IO.StringWriter())
                {
                    System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(Device));
                    xmlSerializer.Serialize(stringWriter, this);
                    xmlizedString = stringWriter.ToString();
                    stringWriter.Close();
                }
            }
            catch (System.Exception)
            {
            }

            return xmlizedString;
        }

        /// <summary>
        /// The public Clone.
        /// </summary>
        IComSerialize IComSerialize.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// False when obj is no IDevice. Used, Type, Key and ColorCode are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {

            // as yields null for a null obj or one that is not an IDevice, so such input returns
            // false without throwing.
            IDevice dev2 = obj as IDevice;
            bool result = dev2 != null;

            // String == compares ordinally and treats two nulls as equal. ProgramFileName is not
            // compared either. Example: two devices that differ only in Used and ColorCode are
            // Equal.
            if (result && AllocationNo == dev2.AllocationNo && Tag == dev2.Tag 
                && Comment == dev2.Comment && DeviceType == dev2.DeviceType 
                && DeviceAddress == dev2.DeviceAddress && Bit == dev2.Bit 
                && DeviceID == dev2.DeviceID && PortNo == dev2.PortNo 
                && Originator == dev2.Originator && TagFileName == dev2.TagFileName
                && CrossRefList.Count == dev2.CrossRefList.Count)
            {
                result = true;
            }
            else
            {
                return false;
            }

            if (result)
            {
                // Both hold as many uses, and every use here must be in dev2.
                foreach (var item in this.CrossRefList)
                {
                    bool r = false;
                    foreach (var item2 in dev2.CrossRefList)
                    {
                        if (item.Equals(item2))
                        {
                            r = true;
                            break;
                        }
                    }
                    if (!r)
                    {
                        result = false;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// From the allocation number, which Equals compares, so Devices that are Equal hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return (AllocationNo ?? string.Empty).GetHashCode();
        }
    }


}
