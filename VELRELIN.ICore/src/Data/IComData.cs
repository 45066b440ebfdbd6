/*
 * Stores named values in a string-keyed dictionary and round-trips them through XmlSerializer.
 * Because the XML carries no type for each value, IComData.Add records each key's runtime type in
 * a static map on IComDictionary<string, object>, and ReadXml looks the key up there to choose a
 * value serializer, falling back to string for unknown keys. A key must therefore be registered in
 * the same process, by Add or as one of the five built-in names, before XML containing it is read.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace VELRELIN.ICore.Data
{
    public class IComData : Interfaces.IComSerialize
    {
        #region Properties
        private IComDictionary<string, object> AssocData = new IComDictionary<string, object>();

        public IComDictionary<string, object> AssociatedData
        {
            get { return AssocData; }
            set { AssocData = value; }
        }
        #endregion

        #region
        /// <summary>
        /// Dictionary.Add throws on a duplicate key before the type is recorded; for a new key, the
        /// first type recorded under a name stays, because AddType ignores names it already holds.
        /// </summary>
        public virtual void Add(string key, object value)
        {
            this.AssociatedData.Add(key, value);
            IComDictionary<string, object>.AddType(key, value.GetType());
        }
        #endregion

        #region IComSerialize Members

        /// <summary>
        /// Deserializes a complete IComData and takes over its dictionary, replacing the current
        /// one rather than merging into it.
        /// </summary>
        public virtual void DeSerialize(string xml)
        {
            using (StringReader stringReader = new StringReader(xml))
            {
                XmlSerializer mySerializer = new XmlSerializer(typeof(IComData));
                this.AssociatedData = ((IComData)mySerializer.Deserialize(stringReader)).AssociatedData;
            }
        }

        public virtual string Serialize()
        {
            string returnValue;
            using (StringWriter textWriter = new StringWriter())
            {
                XmlSerializer mySerializer = new XmlSerializer(typeof(IComData));
                mySerializer.Serialize(textWriter, this);
                returnValue = textWriter.ToString();
                textWriter.Close();
            }
            return returnValue;
        }

        /// <summary>
        /// Shallow copy: the new dictionary holds the same value references, and re-adding goes
        /// through Add, which leaves existing type registrations as they are.
        /// </summary>
        public Interfaces.IComSerialize Clone()
        {
            IComData retDevice = new IComData();
            foreach (KeyValuePair<string, object> kvp in this.AssociatedData)
            {
                retDevice.Add(kvp.Key, kvp.Value);
            }
            return retDevice;
        }

        #endregion
    }

    [XmlRootAttribute("IComDictionary")]
    public class IComDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        #region Static Methods

        /// <summary>
        /// Static fields of a generic class exist once per constructed type, so
        /// IComDictionary&lt;string, object&gt; has one map shared by all its instances in the
        /// process.
        /// </summary>
        static Dictionary<string, Type> typeDictionary = new Dictionary<string, Type>();
        static bool Initialized = false;

        public static void AddType(string name, Type type)
        {
            if (!typeDictionary.ContainsKey(name))
            {
                typeDictionary.Add(name, type);
            }
        }

        static void Init()
        {
            if (!Initialized)
            {
                AddType("Caption", typeof(string));
                AddType("Path", typeof(string));
                AddType("WorkingPath", typeof(string));
                AddType("Parent", typeof(string));
                AddType("Language", typeof(string));
                Initialized = true;
            }
        }

        static public Type GetType(string name)
        {
            return typeDictionary[name];
        }
        #endregion

        #region IXmlSerializerable Passoff Methods

        public void ReadXml(System.Xml.XmlReader reader)
        {
            Init();

            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));

            // Captured before Read because an empty wrapper element has no end tag; returning
            // right after Read leaves the reader past it, while going on would reach
            // ReadEndElement on the wrong node.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();
            if (wasEmpty)
            {
                return;
            }

            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");

                reader.ReadStartElement("key");
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("value");
                XmlSerializer valueSerializer;
                // The value serializer comes from the type registered for the key, not from the
                // XML, so the type WriteXml wrote must match the registered one for the value to
                // read back.
                if (typeDictionary != null && typeDictionary.ContainsKey(key.ToString()))
                {
                    valueSerializer = new XmlSerializer(typeDictionary[key.ToString()]);
                }
                else
                {
                    valueSerializer = new XmlSerializer(typeof(string));
                }

                TValue value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                this.Add(key, value);
                reader.ReadEndElement();
                // Skips whitespace so the loop condition sees either the next item or the
                // wrapper's end tag.
                reader.MoveToContent();
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only the item elements; XmlSerializer writes the wrapper element around them.
        /// Each value is serialized by its own runtime type.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));

            foreach (TKey key in this.Keys)
            {
                writer.WriteStartElement("item");

                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement("value");
                TValue value = this[key];
                XmlSerializer valueSerializer = new XmlSerializer(this[key].GetType());
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }
        #endregion
    }
}
