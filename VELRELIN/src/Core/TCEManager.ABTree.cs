using System;
using System.Collections.Generic;
using System.Xml;
using Data.Core;
using VELRELIN.ICore.Data;
using VELRELIN.ICore.EvtArgs;
using VELRELIN.ICore.Interfaces;

namespace VELRELIN
{
    public partial class TCEManager
    {
        #region Tag tree of the AB tag file
        /// <summary>
        /// Fills the tag tree with the devices of the scope chosen in the header.
        /// </summary>
        public void UpdateTreeView()
        {
            TCEMain.TCETreeView.Nodes.Clear();
            XmlDocument tagInfoXML = DocMgr.ActiveDocument.ActiveABTagDocument;
            if (tagInfoXML == null || TCEHdr.ScopeCombo.SelectedItem == null)
                return;
            XmlNode scope = tagInfoXML.SelectSingleNode(string.Format("/TagInfo/Scopes/Scope[@id='{0}']", TCEHdr.ScopeCombo.SelectedItem));
            if (scope == null)
                return;
            foreach (XmlNode parentNode in scope.ChildNodes)
                AddParentNode(parentNode);
        }

        /// <summary>
        /// Adds a top-level tree node for a Device element (Tag, DataType, Used); its members are
        /// added when the node is expanded.
        /// </summary>
        public void AddParentNode(XmlNode parentNode)
        {
            if (parentNode.Name != "Device")
                return;
            TCEMain.TCETreeView.Nodes.Add(CreateTreeNode(parentNode));
        }

        /// <summary>
        /// A tree node for a Device element; a node with members gets one empty child so that it
        /// shows as expandable until its members are loaded.
        /// </summary>
        public DevComponents.AdvTree.Node CreateTreeNode(XmlNode deviceNode)
        {
            DevComponents.AdvTree.Node node = new DevComponents.AdvTree.Node();
            node.Text = deviceNode.Attributes[0].Value;
            node.Cells.Add(new DevComponents.AdvTree.Cell(deviceNode.Attributes[1].Value));
            node.Cells.Add(new DevComponents.AdvTree.Cell(deviceNode.Attributes[3].Value));
            node.Tag = deviceNode;
            if (deviceNode.SelectSingleNode("Device") != null)
                node.Nodes.Add(new DevComponents.AdvTree.Node());
            return node;
        }

        /// <summary>
        /// Sets isUsed when the node or any Device below it is used in the project.
        /// </summary>
        public void GetChildNodeUsedStatusInProject(XmlNode node, ref bool isUsed)
        {
            if (node == null || isUsed)
                return;
            if (node.Name == "Device" && node.Attributes.Count > 3 && Convert.ToInt32(node.Attributes[3].Value) > 0)
            {
                isUsed = true;
                return;
            }
            foreach (XmlNode child in node.ChildNodes)
                GetChildNodeUsedStatusInProject(child, ref isUsed);
        }
        #endregion
    }
}
