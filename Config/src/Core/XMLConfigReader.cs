using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using VELRELIN.ICore.Data;
using VELRELIN.ICore.Interfaces;

namespace Config.Core
{
    /// <summary>
    /// Reads device definitions from an XML device file, the XML_CONFIG counterpart of the SIF
    /// file. Each readable section is an element under the root, holding one Device element per
    /// device:
    /// <code>
    /// &lt;DeviceConfig&gt;
    ///   &lt;PLCDEVICE&gt;
    ///     &lt;Device Name="INT" WordBit="Word" IsReadOnly="false" /&gt;
    ///   &lt;/PLCDEVICE&gt;
    /// &lt;/DeviceConfig&gt;
    /// </code>
    /// Only Name, WordBit and IsReadOnly are read (ID is optional); the file carries no ranges,
    /// so no sections are built.
    /// </summary>
    public class XMLConfigReader : Config.Interfaces.Reader
    {
        private const string DEVICE = "Device";
        private const string NAME = "Name";
        private const string ID = "ID";
        private const string WORDBIT = "WordBit";
        private const string ISREADONLY = "IsReadOnly";

        public XMLConfigReader()
        {
            readableDeviceProps = new List<string>();
        }

        /// <summary>
        /// Adds the devices of every section named in ReadableDeviceProps, in file order, keyed
        /// "Symbol (Name)" like the SIF reader; the symbol is the name, so "INT" is stored under
        /// "INT (INT)". A missing or malformed file throws to the caller. A device without a name
        /// or with a name already read is logged and skipped.
        /// </summary>
        public override void Read(Dictionary<string, IDeviceProperty> DeviceProps)
        {
            devices = DeviceProps;
            XmlDocument document = new XmlDocument();
            // With no resolver, DTDs and external entities named in the file are not fetched.
            document.XmlResolver = null;
            document.Load(cfgFile);

            if (document.DocumentElement == null)
            {
                return;
            }

            foreach (XmlNode section in document.DocumentElement.ChildNodes)
            {
                if (section.NodeType != XmlNodeType.Element || !readableDeviceProps.Contains(section.Name))
                {
                    continue;
                }

                foreach (XmlNode node in section.SelectNodes(DEVICE))
                {
                    AddDevice(node);
                }
            }
        }

        /// <summary>
        /// Builds one device record from a Device element. WordBit is "Word" when the attribute
        /// contains "Word" and the bit constant when it contains that, as in the SIF reader;
        /// IsReadOnly is true only for "true" in any case.
        /// </summary>
        private void AddDevice(XmlNode node)
        {
            try
            {
                string name = GetAttribute(node, NAME);
                if (string.IsNullOrEmpty(name))
                {
                    Debugger.Log(1, string.Empty, "XMLConfigReader: a Device element has no Name.\n");
                    return;
                }

                IDeviceProperty property = new DeviceProperty();
                property.Name = name;
                property.Symbol = name;
                string id = GetAttribute(node, ID);
                property.ID = string.IsNullOrEmpty(id) ? name : id;

                string wordBit = GetAttribute(node, WORDBIT);
                if (wordBit.Contains("Word"))
                {
                    property.WordBit = "Word";
                }
                else if (wordBit.Contains(Common.Defines.CONST.BIT))
                {
                    property.WordBit = Common.Defines.CONST.BIT;
                }

                bool isReadOnly = false;
                bool.TryParse(GetAttribute(node, ISREADONLY), out isReadOnly);
                property.IsReadOnly = isReadOnly;

                property.DisplayText = property.Symbol + " (" + property.Name + ")";
                property.Seprator = " ";
                devices.Add(property.DisplayText, property);
            }
            catch (Exception ex)
            {
                Debugger.Log(1, string.Empty, ex.Message);
            }
        }

        /// <summary>
        /// The trimmed attribute value, or an empty string when the attribute is absent.
        /// </summary>
        private static string GetAttribute(XmlNode node, string attributeName)
        {
            XmlAttribute attribute = node.Attributes == null ? null : node.Attributes[attributeName];
            return attribute == null ? string.Empty : attribute.Value.Trim();
        }
    }
}
