/*
 * Holds one key/value string pair and converts it to and from XML with XmlSerializer. DeSerialize
 * parses the XML into a temporary instance and copies its Key and Value onto this object.
 * Serialize writes this object's public Key and Value. Clone builds a new instance carrying the
 * same two strings.
 */
using VELRELIN.ICore.Data;
using VELRELIN.ICore.Interfaces;
using System.Xml.Serialization;
using System.IO;

namespace VELRELIN.ICore.Data
{
    public class IComString : IComSerialize
    {
        string key = string.Empty;
        string val = string.Empty;

        public IComString(string kee, string value)
        {
            // A null or empty key leaves both Key and Value empty, and the given value is dropped
            // too.
            if (string.IsNullOrEmpty(kee))
                return;

            Key = kee;
            val = value;
        }

        public IComString()
        {
        }

        public string Key
        {
            get { return key; }
            set { key = value; }
        }

        public string Value
        {
            get { return val; }
            set { val = value; }
        }

        /// <summary>
        /// Nothing is caught here, so malformed XML makes XmlSerializer throw to the caller.
        /// </summary>
        public void DeSerialize(string xmlString)
        {
            using (StringReader stReader = new StringReader(xmlString))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(IComString));
                IComString cr = (IComString)xmlSerializer.Deserialize(stReader);

                this.Key = cr.Key;
                this.Value = cr.Value;
            }
        }

        public string Serialize()
        {
            string Retval = string.Empty;
            using (StringWriter stWriter = new StringWriter())
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(IComString));
                xmlSerializer.Serialize(stWriter, this);
                Retval = stWriter.ToString();
                stWriter.Close();
            }

            return Retval;
        }

        public IComSerialize Clone()
        {
            IComString icStr = new IComString();
            icStr.Key = this.Key;
            icStr.Value = this.Value;
            return (IComSerialize)icStr;
        }
    }
}
