/*
 * Keeps a tree of nodes, each holding child nodes and XMLElement leaves in dictionaries keyed by
 * Key, and converts it to and from a line-based XML-like text. Serialize writes an opening tag,
 * with an ID attribute when Key differs from Name, then each element, each child node and the
 * closing tag, every one ending in a newline. DeSerialize splits that text on newlines and walks
 * the entries recursively through a shared index. Failures while adding, removing or parsing are
 * caught and dropped, so bad input leaves the tree partly built instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Interfaces;

namespace Common
{
    public class XMLNode : ISerialize
    {
        /* Private Fields */
        #region Private Fields
        private string name = string.Empty;
        /// <summary>
        /// Name and Key both start empty, so a fresh node counts as Key == Name and serializes
        /// without an ID attribute.
        /// </summary>
        private string key = string.Empty;

        /// <summary>
        /// Children are keyed by Key, not Name; Dictionary.Add throws on a repeated key and the Add
        /// methods swallow that, so the first entry under a key stays.
        /// </summary>
        private Dictionary<string, XMLNode> nodeDictionary = new Dictionary<string, XMLNode>();
        private Dictionary<string, XMLElement> elementDictionary = new Dictionary<string, XMLElement>();
        #endregion End of Private Fields

        /* Public Properties */
        #region Public Properties

        /// <summary>
        /// Gets and sets the element name. 
        /// </summary>
        public string Name
        {
            set { name = value; }
            get { return name; }
        }

        /// <summary>
        /// Gets and sets the element key.
        /// </summary>
        public string Key
        {
            set { key = value; }
            get { return key; }
        }

        /// <summary>
        /// Gets the key value pair of Nodes belonging to this XMLNode.
        /// </summary>
        public Dictionary<string, XMLNode> Nodes
        {
            get
            {
                return nodeDictionary;
            }
        }

        /// <summary>
        /// Gets the key-value pair of elements belonging to this XMLNode.
        /// </summary>
        public Dictionary<string, XMLElement> Elements
        {
            get { return elementDictionary; }
        }
        #endregion End of Public Properties

        #region Add & Delete methods
        public XMLNode AddNode(string nodeName)
        {
            XMLNode xmlNode = new XMLNode();
            xmlNode.Name = nodeName;
            xmlNode.Key = nodeName;

            try
            {
                Nodes.Add(nodeName, xmlNode);
            }
            catch { }

            // The new node is returned even when its key was already taken; it is then not in
            // Nodes, so nothing added to it reaches the tree or Serialize.
            return xmlNode;
        }

        public XMLNode AddNode(string nodeName, string key)
        {
            XMLNode xmlNode = new XMLNode();
            xmlNode.Name = nodeName;
            xmlNode.Key = key;

            try
            {
                Nodes.Add(key, xmlNode);
            }
            catch { }

            return xmlNode;
        }

        public void AddNode(XMLNode xmlNode)
        {
            try
            {
                Nodes.Add(xmlNode.Key, xmlNode);
            }
            catch { }
        }

        /// <summary>
        /// Removes by dictionary key, which is the Key the node was added under.
        /// </summary>
        public void DeleteNode(string nodeName)
        {
            try
            {
                Nodes.Remove(nodeName);
            }
            catch { }
        }

        public void AddElement(string elementName, object elementValue)
        {
            try
            {
                XMLElement element = new XMLElement();
                element.Name = elementName;
                element.ElementValue = elementValue;
                element.Key = elementName;

                Elements.Add(elementName, element);
            }
            catch { }
        }

        public void AddElement(string elementName, object elementValue, string key)
        {
            try
            {
                XMLElement element = new XMLElement();
                element.Name = elementName;
                element.ElementValue = elementValue;
                element.Key = key;

                Elements.Add(key, element);
            }
            catch { }
        }

        public void AddElement(XMLElement element)
        {
            try
            {
                Elements.Add(element.Key, element);
            }
            catch { }
        }

        public void DeleteElement(string elementName)
        {
            try
            {
                Elements.Remove(elementName);
            }
            catch { }
        }
        #endregion
        #region Abstract Method Implementations

        /// <summary>
        /// Serializes the IXMLNode into string.
        /// </summary>
        /// <returns>Serialized string.</returns>
        public string Serialize()
        {
            string retValue = string.Empty;

            try
            {
                if (Key == Name)
                {
                    retValue += string.Format("<{0}>\n", Name);
                }
                else
                {
                    // The four spaces before ID are part of the exact marker the private
                    // DeSerialize searches for, so changing this spacing stops nodes whose Key
                    // differs from Name from reading back with their key.
                    retValue += string.Format("<{0}    ID =\"{1}\">\n", Name, Key);
                }
                // To avoid the serialization of backslashes present in the node tag
                retValue = retValue.Replace("\\", "");
                // Elements are written before child nodes, one line each; since DeSerialize splits
                // on newlines, each element must stay on a single line.
                foreach (KeyValuePair<string, XMLElement> kvpElements in Elements)
                {
                    retValue += kvpElements.Value.Serialize();
                }

                foreach (KeyValuePair<string, XMLNode> kvpNodes in Nodes)
                {
                    retValue += kvpNodes.Value.Serialize();
                }

                retValue += string.Format("</{0}>\n", Name);
            }
            catch { }

            return retValue;
        }

        /// <summary>
        /// DeSerializes the given string into XMLNode.
        /// </summary>
        /// <param name="xmlString">Serialized string.</param>
        public void DeSerialize(string xmlString)   //external method called
        {
            int index = 0;

            string xmlValue = xmlString;

            // Serialize ends every line with a newline, so the split leaves an empty last entry,
            // which the loop bound GetUpperBound(0) skips. Example: "<A>\n<b>1</b>\n</A>\n" splits
            // into 4 entries and entries 0 to 2 are read.
            string[] xmlSplitArray = xmlValue.Split(new char[] { '\n' });

            try
            {
                this.DeSerialize(xmlSplitArray, ref index);
            }
            catch { }
        }

        /// <summary>
        /// The first opening tag in a call picks the target: at entry 0 it names this node itself,
        /// otherwise it creates a child of this. Each later opening tag recurses into the target
        /// from the same entry, so it becomes the target's child; element lines go to the target; a
        /// closing tag writes its position back through index and returns, so the caller's loop
        /// resumes after it. Closing tag names are not compared with opening ones.
        /// </summary>
        private void DeSerialize(string[] xmlSplitArray, ref int index)
        {
            string xmlString = string.Empty;
            string value = string.Empty;
            string nodeKey = string.Empty;
            XMLNode node = null;
            XMLElement element = null;
            int lowerBound = 0, upperBound = 0, difference = 0;

            try
            {
                for (int i = index; i < xmlSplitArray.GetUpperBound(0); i++)
                {
                    xmlString = xmlSplitArray[i];

                    // Any line without "</" is taken as an opening tag, since element lines always
                    // carry their closing tag.
                    if (xmlString.IndexOf("</") == -1)
                    {
                        if (node != null)
                        {
                            node.DeSerialize(xmlSplitArray, ref i);
                        }
                        else
                        {
                            // Only the ID attribute marker written by Serialize takes the ID branch.
                            if (xmlString.IndexOf("    ID =\"", 0) == -1)
                            {
                                lowerBound = xmlString.IndexOf("<", 0) + 1;
                                upperBound = xmlString.IndexOf(">");
                                difference = upperBound - lowerBound;
                                value = xmlString.Substring(lowerBound, difference);
                                nodeKey = value;
                                // The parsed key is held in nodeKey until it is
                                // compared below.
                                nodeKey = nodeKey.Replace("\\", "");
                            }
                            else
                            {
                                // For <A    ID ="k1"> the text from after the first quote up to
                                // '>' is k1 plus the closing quote, so one character is dropped to
                                // give k1; the name is the text between '<' and the marker, A.
                                lowerBound = xmlString.IndexOf("\"", 0) + 1;
                                upperBound = xmlString.IndexOf(">");
                                difference = upperBound - lowerBound;

                                nodeKey = xmlString.Substring(lowerBound);
                                nodeKey = nodeKey.Substring(0, difference - 1);

                                lowerBound = xmlString.IndexOf("<", 0) + 1;
                                upperBound = xmlString.IndexOf("    ID =\"");
                                difference = upperBound - lowerBound;
                                value = xmlString.Substring(lowerBound, difference);
                            }

                            // index still holds the entry this call began at, so only the call
                            // begun at entry 0 renames this node; calls begun later add children.
                            if (index == 0)
                            {
                                Name = value;
                                Key = nodeKey;
                                node = this;
                            }
                            else if (nodeKey == value)
                            {
                                node = this.AddNode(value);
                            }
                            else
                            {
                                node = this.AddNode(value, nodeKey);
                            }
                        }
                    }
                    else
                    {
                        // Trim lets indented closing tags match.
                        if (xmlString.Trim().StartsWith("</"))
                        {
                            index = i;
                            return;
                        }
                        else
                        {
                            // XMLElement.DeSerialize assigns a substring, so ElementValue comes
                            // back as a string whatever type was stored; an element line before
                            // any opening tag leaves node null, and the resulting exception ends
                            // parsing.
                            element = new XMLElement();
                            element.DeSerialize(xmlString.Trim());
                            node.AddElement(element);
                        }
                    }
                }
            }
            catch { }

        }

        #endregion

        /// <summary>
        /// To read node from xml structure based on nodename.
        /// </summary>
        /// <param name="nodeName">Name of the node.</param>
        /// <returns>Node associated with nodename.</returns>
        public XMLNode FindNode(string nodeName)
        {
            XMLNode node = null;

            try
            {
                // A missing key makes the indexer throw KeyNotFoundException, which is caught so
                // the result is null.
                node = Nodes[nodeName] as XMLNode;
            }
            catch { }
            return node;
        }

        /// <summary>
        /// To find element from xml structure based on name.
        /// </summary>
        /// <param name="elementName">Name of the element.</param>
        /// <returns>Element associated with element name.</returns>
        public XMLElement FindElement(string elementName)
        {
            XMLElement element = null;
            try
            {
                // The name is trimmed before lookup; a null name throws inside the try, so null is
                // returned.
                if (Elements.TryGetValue(elementName.Trim(), out element))
                { return element; }
            }
            catch { }

            return null;
        }

        public void DeSerialize(XMLNode xmlNode) { }

        public XMLNode CreateXMLStructure() { return null; }

    }
}
