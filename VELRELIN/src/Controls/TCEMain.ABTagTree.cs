using System;
using System.Windows.Forms;
using System.Xml;
using Config;

namespace VELRELIN.Controls
{
    /// <summary>
    /// Handlers of the AB tag tree that the designer wires.
    /// </summary>
    public partial class TCEMain : UserControl
    {
        #region AB tag tree
        /// <summary>
        /// The dialog stays open until a valid tag is written; it then saves the tag file and
        /// refreshes the tree itself.
        /// </summary>
        private void btnAddABTag_Click(object sender, EventArgs e)
        {
            using (DlgABTag dialog = new DlgABTag(false))
                dialog.ShowDialog(this);
        }

        private void btnEditABTag_Click(object sender, EventArgs e)
        {
            if (TCETreeView.SelectedNode == null)
                return;
            using (DlgABTag dialog = new DlgABTag(true))
                dialog.ShowDialog(this);
        }

        /// <summary>
        /// Loads the members of an array or structure when its node is first expanded.
        /// </summary>
        private void TCETreeView_BeforeExpand(object sender, DevComponents.AdvTree.AdvTreeNodeCancelEventArgs e)
        {
            XmlNode deviceNode = e.Node.Tag as XmlNode;
            if (deviceNode == null || e.Node.Nodes.Count != 1 || e.Node.Nodes[0].Tag != null)
                return;
            e.Node.Nodes.Clear();
            foreach (XmlNode child in deviceNode.ChildNodes)
            {
                if (child.Name == "Device")
                    e.Node.Nodes.Add(TCEManager.Instance.CreateTreeNode(child));
            }
        }

        private void TCETreeView_NodeDoubleClick(object sender, DevComponents.AdvTree.TreeNodeMouseEventArgs e)
        {
            if (e.Node != null && e.Node.Parent == null && btnEditABTag.Enabled)
                btnEditABTag_Click(sender, e);
            else if (e.Node != null)
                ShowABTagCRW();
        }

        private void TCETreeView_ColumnResized(object sender, EventArgs e)
        {
            ConfigManager.Instance.TceTreeDispSettting.ABTagWidth = TCETreeView.Columns[0].Width.Absolute;
            ConfigManager.Instance.TceTreeDispSettting.ABDataTypeWidth = TCETreeView.Columns[1].Width.Absolute;
            ConfigManager.Instance.TceTreeDispSettting.ABUsedWidth = TCETreeView.Columns[2].Width.Absolute;
        }

        /// <summary>
        /// A top-level tag can be edited; a member can't.
        /// </summary>
        private void TCETreeView_CellSelected(object sender, DevComponents.AdvTree.AdvTreeCellEventArgs e)
        {
            btnEditABTag.Enabled = TCETreeView.SelectedNode != null && TCETreeView.SelectedNode.Parent == null;
        }
        #endregion
    }
}
