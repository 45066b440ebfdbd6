/*
 * Keeps a string-to-string tag map with a numeric type and a tag file name, and turns it into XML
 * in two ways. The public Serialize builds XML by hand from values in "text~id" form. The explicit
 * IComSerialize.Serialize hands the whole object to XmlSerializer instead. Both DeSerialize
 * methods parse that XmlSerializer layout and take over only its tag map. Equals compares the tag
 * maps alone.
 */
namespace VELRELIN.ICore.Data
{
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using VELRELIN.ICore.EvtArgs;
    using VELRELIN.ICore.Interfaces;

    public class CrossReference: IComSerialize
    {
        /// <summary>
        /// Starts empty, so a new object can be filled through Set right away; the Tags setter
        /// swaps in the caller's map, and both sides then share that one instance.
        /// </summary>
        private IComDictionary<string, string> tagdata = new IComDictionary<string, string>();
        private uint type;
        private string tagFileName;

        public IComDictionary<string, string> Tags
        {
            get
            {
                return this.tagdata;
            }

            set
            {
                this.tagdata = value;
            }
        }

        public uint Type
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

        public virtual string Get(string attribute)
        {
            return this.tagdata[attribute];
        }

        public virtual void Set(string attribute, string value)
        {
            this.tagdata[attribute] = value;
        }

        /// <summary>
        /// Equal when both hold the same number of pairs and each of this object's pairs is in obj.
        /// obj must be a CrossReference or the cast throws.
        /// </summary>
        public override bool Equals(object obj)
        {

          
          
            CrossReference CRobj = (CrossReference)obj;
            // Type and TagFileName take no part, so two objects with the same tags but a different
            // Type count as equal.
            bool result = this.Tags.Count == CRobj.Tags.Count;
            foreach (var item1 in this.Tags)
            {
                bool r = false;
                // Scans all of obj's pairs for each pair here, so the cost grows with the product
                // of the two counts; the first pair that is not found ends the whole check.
                foreach (var item2 in CRobj.Tags)
                {
                    if (item1.Key == item2.Key && item1.Value == item2.Value)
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
            return result;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// '&amp;' must be replaced first: if it came later it would also rewrite the '&amp;' of
        /// entities already inserted, turning "a&lt;b" into "a&amp;amp;lt;b" instead of
        /// "a&amp;lt;b".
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
        /// Copies each tag pair and Type into a new object; TagFileName stays null on the copy.
        /// </summary>
        public virtual CrossReference Clone()
        {
            CrossReference Cr = new CrossReference();
            foreach (KeyValuePair<string,string> item in this.tagdata)
            {
                Cr.Tags.Add(item.Key, item.Value);
            }
            Cr.Type = this.Type;
            return Cr;
        }
       /// <summary>
       /// Builds a temporary CrossReference with XmlSerializer and keeps just its tag map, so Type
       /// and TagFileName here stay as they were. Malformed input makes Deserialize throw before
       /// the assignment, which leaves this object unchanged.
       /// </summary>
       public void DeSerialize(string xmlString)
        {
            using (System.IO.StringReader stream = new System.IO.StringReader(xmlString))
            {
                System.Xml.Serialization.XmlSerializer serializerObj = new System.Xml.Serialization.XmlSerializer(typeof(CrossReference));
                this.Tags = ((CrossReference)serializerObj.Deserialize(stream)).Tags;
            }
        }

        /// <summary>
        /// Each value must hold a '~'. The part before it becomes escaped element text, the part
        /// after it becomes the ID attribute written unescaped, and the key becomes the element
        /// name. Key "X0" with value "Start~12" gives &lt;X0 ID="12"&gt;Start&lt;/X0&gt;. Anything
        /// after a second '~' is dropped, so "a~1~2" loses "2", and a value with no '~' makes
        /// GetValue(1) throw.
        /// </summary>
        public string Serialize()
        {
            string CrossRefXML = "\n<CrossReference>\n";
            foreach (KeyValuePair<string,string> item in this.tagdata)
            {
                CrossRefXML = CrossRefXML + "<" + item.Key + " ID=\"" + item.Value.Split('~').GetValue(1) + "\">" + EscapeXMLChars(item.Value.Split('~').GetValue(0).ToString()) + "</" + item.Key + ">\n";
            }

            CrossRefXML = CrossRefXML + "</CrossReference>";
            return CrossRefXML;
        }

        /// <summary>
        /// Unlike the public Clone, this copies only the tags; Type and TagFileName keep their
        /// defaults.
        /// </summary>
        IComSerialize IComSerialize.Clone()
        {
            CrossReference CRClone = new CrossReference();
            foreach (KeyValuePair<string,string> item in this.tagdata)
            {
                CRClone.Tags.Add(item.Key, item.Value);
            }

            return CRClone;
        }

        /// <summary>
        /// Produces the layout that both DeSerialize methods read, not the hand-built one of the
        /// public Serialize.
        /// </summary>
        string IComSerialize.Serialize()
        {
            string xmlizedString = null;
            using (System.IO.StringWriter stringWriter = new System.IO.StringWriter())
            {
                System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(CrossReference));
                xmlSerializer.Serialize(stringWriter, this);
                xmlizedString = stringWriter.ToString();
                stringWriter.Close();
            }

            return xmlizedString;
        }

        void IComSerialize.DeSerialize(string xmlString)
        {
            using (System.IO.StringReader stream = new System.IO.StringReader(xmlString))
            {
                System.Xml.Serialization.XmlSerializer serializerObj = new System.Xml.Serialization.XmlSerializer(typeof(CrossReference));
                this.Tags = ((CrossReference)serializerObj.Deserialize(stream)).Tags;
            }
        }

    }
}
