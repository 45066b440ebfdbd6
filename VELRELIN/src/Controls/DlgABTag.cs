/*
 * Adds a new tag entry to, or edits an existing one in, the active document's tag XML, as a modal
 * dialog. On load it fills the scope list from the header's scope combo and the data type list
 * from the document's member types and user data types; in edit mode it also reads the selected
 * tree entry's name, scope, type and array dimensions into the Original* fields. OK checks the
 * name, then either writes a new Device element into a clone of the tag document (add) or compares
 * the controls with the Original* fields and runs EditTagName, EditScope and
 * EditDataTypeAndDimension in a fixed order (edit). The three dimension controls unlock in a
 * chain: Dim0, then Dim1, then Dim2.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using Data.Core;
using Common.ConfigurationReader;
using Common.Multilang;
using System.Text;
using System.Text.RegularExpressions;

namespace VELRELIN.Controls
{
    public partial class DlgABTag : Office2007Form
    {
        /// <summary>
        /// The Original* values are captured only in edit mode during load. EditTagInformation
        /// compares the controls against them to tell which of name, scope, type and dimensions the
        /// user changed. In add mode they stay empty or zero.
        /// </summary>
        private string OriginalTagName = String.Empty;
        private string OriginalScope = String.Empty;
        private string OriginalDataType = String.Empty;
        private string OriginalComment = String.Empty;
        /// <summary>
        /// Dim0 is the last index written inside the brackets, so for "DINT[2,3,4]" it holds 4.
        /// Each Original dimension stays 0 when the loaded type has no such index.
        /// </summary>
        private Decimal OriginalDim0;
        private Decimal OriginalDim1;
        private Decimal OriginalDim2;
        /// <summary>
        /// Chooses the edit path over the add path, both when loading and when OK is pressed.
        /// </summary>
        private bool IsEdited;
        private TCEMain TceMain;
        /// <summary>
        /// Set during load in edit mode by the manager's usage check. When true, EditTagInformation
        /// refuses any change to scope, type or dimensions.
        /// </summary>
        bool isTagNameUsedInProject = false;

        /// <summary>
        /// Edit selects edit mode; the main window is taken from the manager so the tree view and
        /// its edit button can be reached later.
        /// </summary>
        public DlgABTag(bool Edit)
        {
            InitializeComponent();
            this.IsEdited = Edit;
            this.TceMain = TCEManager.Instance.TCEMain;
        }

        /// <summary>
        /// Builds both lists before any selection is made, because edit mode selects items by value
        /// and add mode selects index 0.
        /// </summary>
        private void DlgABTag_Load(object sender, EventArgs e)
        {
            // Each designer caption is a resource key (the Tag holds "TXT=" plus the key), and the
            // form is passed to the resource manager before anything else runs.
            ResourceManager.Instance.UpdateStrings(this);
            // The DATATYPE/AB_TAG value is itself a profile name, used below to read the CUSTOM
            // section and the sections it names. If the key is missing, the default is an empty
            // string.
            string datatypeINIPath = Configuration.Default.Profiles[ResourceManager.Instance.GetString("TCE.ini")].GetValue("DATATYPE", "AB_TAG", String.Empty);

            // read data type file and add to DatatypeCombo
            this.ScopeCombo.Items.Clear();
            this.DatatypeCombo.Items.Clear();
            // Reset for each type; it becomes true when the type appears as a value in any section
            // named by a value of the CUSTOM section.
            bool bBoolTopParser = false;

            // Copies the header's scope items in order, so the header's selected item can be
            // selected here in edit mode.
            foreach (object objScope in TCEManager.Instance.TCEHdr.ScopeCombo.Items)
                this.ScopeCombo.Items.Add(objScope);

            // A built-in type is skipped when it is "CUSTOM", when it is "SINT(STRING)", or when a
            // section named by the CUSTOM section lists it. For example, if CUSTOM holds a value
            // TIMERS and section TIMERS lists "TIMER", then TIMER is not added in this loop.
            foreach (string objDataType in TCEManager.Instance.DocMgr.ActiveDocument.MemberTypeCollection.Keys)
            {
                bBoolTopParser = false;
                if (objDataType != "CUSTOM")
                {
                    foreach (var item in Configuration.Default.Profiles[datatypeINIPath].Sections["CUSTOM"].KeyValueItem)
                    {
                        if (Configuration.Default.Profiles[datatypeINIPath].Sections[item.Value].KeyValueItem.ContainsValue(objDataType))
                        {
                            bBoolTopParser = true;
                            break;
                        }
                    }
                    if (!bBoolTopParser && objDataType != "SINT(STRING)")
                        DatatypeCombo.Items.Add(objDataType);
                }
            }

            // Adds each user type, plus the base type of each of its members, skipping names
            // already listed so nothing appears twice.
            foreach (string dataType in TCEManager.Instance.DocMgr.ActiveDocument.UserDataTypes.Keys)
            {
                string dataTypeName = string.Empty;
                List<MemberUserDataTypes> userDataType = new List<MemberUserDataTypes>();

                if (!DatatypeCombo.Items.Contains(dataType) && dataType != "SINT(STRING)")
                    DatatypeCombo.Items.Add(dataType);

                if (TCEManager.Instance.DocMgr.ActiveDocument.UserDataTypes.TryGetValue(dataType, out userDataType))
                {
                    foreach (MemberUserDataTypes member in userDataType)
                    {
                        // Removes any array suffix, so a member typed "DINT[10]" yields "DINT".
                        dataTypeName = member.DataType.Contains("[") ? member.DataType.Substring(0, member.DataType.IndexOf("[")) : member.DataType;

                        // Only names known as user or member types are added. A built-in type
                        // skipped by the loop above can therefore come back here when a user
                        // type's member uses it.
                        if (TCEManager.Instance.DocMgr.ActiveDocument.UserDataTypes.ContainsKey(dataTypeName) || TCEManager.Instance.DocMgr.ActiveDocument.MemberTypeCollection.ContainsKey(dataTypeName))
                        {
                            if (!DatatypeCombo.Items.Contains(dataTypeName) && dataTypeName != "SINT(STRING)")
                                DatatypeCombo.Items.Add(dataTypeName);
                        }
                    }
                }
            }

            // Edit mode: all values come from the selected tree node and its topmost ancestor.
            if (this.IsEdited)
            {
                // The first ';'-separated segment of the tree path is the top-level node's text,
                // so for a path "Pump;Pump.Speed" the name is "Pump".
                TagNameText.Text = this.TceMain.TCETreeView.SelectedNode.FullPath.Split(';').GetValue(0).ToString();
                OriginalTagName = TagNameText.Text;
                OriginalComment = this.TceMain.TCETreeView.SelectedNode.Cells[(int)TreeColumn.COMMENT].Text;
                // The tag is assumed to live in the scope currently chosen in the header.
                ScopeCombo.SelectedItem = TCEManager.Instance.TCEHdr.ScopeCombo.SelectedItem;
                OriginalScope = this.ScopeCombo.SelectedItem.ToString();
                DevComponents.AdvTree.Node nd = null;
                // nd receives the topmost ancestor, whose DATATYPE cell holds the tag's full type
                // including array bounds.
                this.GetParentNode(this.TceMain.TCETreeView.SelectedNode, ref nd);
                XmlDocument ABTag_Doc = TCEManager.Instance.DocMgr.ActiveDocument.ActiveABTagDocument;
                // Locates the tag's Device element by scope id and Tag attribute; that element is
                // what the usage check inspects.
                string scopeTagNameXpath = "/TagInfo/Scopes/Scope[@id='{0}']/Device[@Tag='{1}']";
                scopeTagNameXpath = string.Format(scopeTagNameXpath, this.ScopeCombo.SelectedItem.ToString(), this.OriginalTagName);
                XmlNode xmlTagNode = ABTag_Doc.SelectSingleNode(scopeTagNameXpath);
                isTagNameUsedInProject = false;

                // The flag is passed by ref and filled by the manager; it is read only when OK is
                // pressed.
                TCEManager.Instance.GetChildNodeUsedStatusInProject(xmlTagNode, ref isTagNameUsedInProject);

                if (nd != null)
                {
                    // For example "DINT[3,4]".
                    string dType = nd.Cells[(int)TreeColumn.DATATYPE].Text;

                    // Selecting the base type fires DatatypeCombo_SelectedIndexChanged while the
                    // dimensions are still 0. Setting the values below then fires the ValueChanged
                    // handlers, which enable Dim1 and Dim2 as needed.
                    if (this.TceMain.TCETreeView.SelectedNode != null)
                        DatatypeCombo.SelectedItem = dType.Contains("[") ? dType.Substring(0, dType.IndexOf("[")) : dType;

                    OriginalDataType = DatatypeCombo.SelectedItem.ToString();

                    // The text between the brackets is split on commas, and the leftmost number
                    // goes to the highest control in use. "DINT[5]" sets Dim0=5; "DINT[3,4]" sets
                    // Dim1=3 and Dim0=4; "DINT[2,3,4]" sets Dim2=2, Dim1=3 and Dim0=4.
                    if (dType.Contains("["))
                    {
                        if (dType.Split(',').Length == 1)
                        {
                            // Convert.ToInt32 throws on non-numeric text. NumericUpDown throws
                            // when a value is above its maximum of 65535.
                            Dim0.Value = Convert.ToInt32(dType.Substring(dType.IndexOf("[") + 1, dType.IndexOf("]") - 1 - dType.IndexOf("[")));
                            OriginalDim0 = Dim0.Value;
                        }
                        else if (dType.Split(',').Length == 2)
                        {
                            Dim1.Value = Convert.ToInt32(dType.Substring(dType.IndexOf("[") + 1, dType.IndexOf("]") - 1 - dType.IndexOf("[")).Split(',').GetValue(0));
                            Dim0.Value = Convert.ToInt32(dType.Substring(dType.IndexOf("[") + 1, dType.IndexOf("]") - 1 - dType.IndexOf("[")).Split(',').GetValue(1));
                            OriginalDim0 = Dim0.Value;
                            OriginalDim1 = Dim1.Value;
                        }
                        else if (dType.Split(',').Length == 3)
                        {
                            Dim2.Value = Convert.ToInt32(dType.Substring(dType.IndexOf("[") + 1, dType.IndexOf("]") - 1 - dType.IndexOf("[")).Split(',').GetValue(0));
                            Dim1.Value = Convert.ToInt32(dType.Substring(dType.IndexOf("[") + 1, dType.IndexOf("]") - 1 - dType.IndexOf("[")).Split(',').GetValue(1));
                            Dim0.Value = Convert.ToInt32(dType.Substring(dType.IndexOf("[") + 1, dType.IndexOf("]") - 1 - dType.IndexOf("[")).Split(',').GetValue(2));
                            OriginalDim0 = Dim0.Value;
                            OriginalDim1 = Dim1.Value;
                            OriginalDim2 = Dim2.Value;
                        }
                    }
                }
            }
            else
            {
                // Add mode starts on the first scope and the first data type. Setting index 0
                // needs at least one item in each list.
                ScopeCombo.SelectedIndex = 0;
                DatatypeCombo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Recurses up the tree until it reaches a node with no parent. pNode then receives that
        /// root, or cNode itself when cNode is already top-level.
        /// </summary>
        private void GetParentNode(DevComponents.AdvTree.Node cNode, ref DevComponents.AdvTree.Node pNode)
        {
            if (cNode.Parent != null)
                this.GetParentNode(cNode.Parent, ref pNode);
            else
                pNode = cNode;
        }

        /// <summary>
        /// Validates the name first, then hands off to the add or edit path. On invalid input the
        /// dialog stays open.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            bool invalid = false;
            int count = this.GetByteCount(TagNameText.Text, out invalid);

            // Thanks to short-circuiting, ValidateTagName runs only when the count is 1 to 40, so
            // reading tagName[0] there cannot run past an empty string. The 40 limit matches the
            // text box's MaxLength.
            if (invalid || (count < 1 || count > 40) || !this.ValidateTagName(TagNameText.Text))
            {
                MessageBoxEx.Show(ResourceManager.Instance.GetString("INVALID_TAG_NAME_3"), ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }
            if (!this.IsEdited)
                this.AddTagInformation();
            else
                this.EditTagInformation();
        }

        /// <summary>
        /// Rejects a name that starts with a numeric character, ends with "_", contains "__",
        /// contains '-', ']' or '"', or contains any character of the bracket class below. The '|'
        /// separators are also members of that class. A name must also contain at least one ASCII
        /// letter. For example, "_1" fails the letter check and "Tank_2" passes.
        /// </summary>
        private bool ValidateTagName(string tagName)
        {
            if (Char.IsNumber(tagName[0]))
                return false;
            else if (tagName.EndsWith("_") || tagName.Contains("__"))
                return false;
            else if (tagName.Contains("-") || tagName.Contains("]") || tagName.Contains("\""))
                return false;
            else if (Regex.IsMatch(tagName, @"([#|!|$|%|.|'|&|,|'|(|[|)|+|=|-|~|^|'|@|{|+|;|*|:|}|<|>|?|/|\\])"))       // Check for Special Character
                return false;
            else if (!Regex.IsMatch(tagName, @"([a-z])|([A-Z])"))
                return false;

            return true;
        }

        /// <summary>
        /// Counts characters with codes 1 to 254 as one ASCII byte each. Any other character (code
        /// 0, or 255 and above) is measured as UTF-16, gives 2 bytes, sets inValid and returns 0 at
        /// once. So "Pump" returns 4, and an empty string returns 0 with inValid false. An
        /// exception inside the loop is swallowed, and the count so far is returned.
        /// </summary>
        public int GetByteCount(string str, out bool inValid)
        {
            inValid = false;
            int count = 0;
            try
            {
                System.Text.Encoding encoding = null;
                foreach (char ch in str)
                {
                    if (Convert.ToInt64(ch) > 0 && Convert.ToInt64(ch) < 255)
                        encoding = System.Text.Encoding.ASCII;
                    else
                        encoding = System.Text.Encoding.Unicode;
                    if (encoding.GetByteCount(ch.ToString()) >= 2)
                    {
                        inValid = true;
                        return 0;
                    }
                    count += encoding.GetByteCount(ch.ToString());
                }
            }
            catch
            {
            }
            return count;
        }

        /// <summary>
        /// The designer also gives this button DialogResult.Cancel, and it serves as the form's
        /// CancelButton.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Choosing BOOL disables every dimension but keeps their values; the add and edit paths
        /// check Enabled, so a BOOL is written without brackets. For any other type, Dim0 is
        /// enabled and the chain rule is reapplied from the current values.
        /// </summary>
        private void DatatypeCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            //if the data type is bool, don't allow dimensions
            if (DatatypeCombo.SelectedItem.ToString() == "BOOL")
            {
                Dim0.Enabled = false;
                Dim1.Enabled = false;
                Dim2.Enabled = false;
            }
            else
            {
                Dim0.Enabled = true;
                Dim1.Enabled = Dim0.Value > 0 ? true : false;
                Dim2.Enabled = Dim1.Enabled && Dim1.Value > 0 ? true : false;
            }
        }

        /// <summary>
        /// A value above zero unlocks Dim1, and unlocks Dim2 too if Dim1 already has a value.
        /// Setting Dim0 back to 0 disables both but leaves their values. For example, Dim0=5 with
        /// Dim1=0 enables only Dim1.
        /// </summary>
        private void Dim0_ValueChanged(object sender, EventArgs e)
        {
            if (Dim0.Value > 0)
            {
                Dim1.Enabled = true;

                if (Dim1.Value > 0)
                    Dim2.Enabled = true;
            }
            else
            {
                Dim1.Enabled = false;
                Dim2.Enabled = false;
            }
        }

        /// <summary>
        /// Dim2 follows Dim1 alone; Dim1 can be changed only while Dim0 has already unlocked it.
        /// </summary>
        private void Dim1_ValueChanged(object sender, EventArgs e)
        {
            if (Dim1.Value > 0)
                Dim2.Enabled = true;
            else
                Dim2.Enabled = false;
        }

        /// <summary>
        /// Matches the designer's initial Enabled=false, so OK cannot be pressed on an empty name.
        /// </summary>
        private void TagNameText_TextChanged(object sender, EventArgs e)
        {
            btnOk.Enabled = !string.IsNullOrEmpty(TagNameText.Text) ? true : false;
        }

        /// <summary>
        /// Filters typed characters only. Pasted text is not checked here, which is why btnOk_Click
        /// validates again. This set includes the backtick, which ValidateTagName's set lacks.
        /// Control keys such as Backspace are not in the set and still work.
        /// </summary>
        private void TagNameText_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '-' || e.KeyChar == '"' || e.KeyChar == ']')
                e.Handled = true;

            if (Regex.IsMatch(e.KeyChar.ToString(), @"([#|!|$|.|,|%|`|&|'|(|[|)|+|=|-|~|^|'|@|{|+|;|*|:|}|<|>|?|/|\\])"))       // Check for Special Character
                e.Handled = true;
        }

        #region Methods
        /// <summary>
        /// Builds the full type string, writes a new Device element into a clone of the tag
        /// document, checks that the element landed, then saves the clone and refreshes the tree.
        /// Any early return keeps the dialog open and saves nothing.
        /// </summary>
        private void AddTagInformation()
        {
            try
            {
                string tagName = TagNameText.Text;
                string dataType = DatatypeCombo.SelectedItem.ToString();
                string xPathScope = "/TagInfo/Scopes/Scope[@id='{0}']";
                xPathScope = String.Format(xPathScope, this.ScopeCombo.SelectedItem.ToString());

                // The highest enabled non-zero dimension decides the form. With Dim2=2, Dim1=3 and
                // Dim0=4 this gives "DINT[2,3,4]". With Dim2 disabled, Dim1=3 and Dim0=4 it gives
                // "DINT[3,4]". With Dim0 at 0 no brackets are added.
                if (Dim2.Value > 0 && Dim2.Enabled)
                    dataType = dataType + "[" + Dim2.Value.ToString() + "," + Dim1.Value.ToString() + "," + Dim0.Value.ToString() + "]";
                else if (Dim1.Value > 0 && Dim1.Enabled)
                    dataType = dataType + "[" + Dim1.Value.ToString() + "," + Dim0.Value.ToString() + "]";
                else if (Dim0.Value > 0 && Dim0.Enabled)
                    dataType = dataType + "[" + Dim0.Value.ToString() + "]";

                // Writing into a clone means a failed write leaves the active document untouched.
                // The clone is what gets saved at the end.
                XmlDocument ABTagdoc = (XmlDocument)TCEManager.Instance.DocMgr.ActiveDocument.ActiveABTagDocument.Clone();
                XmlNode xmlScopeNode = ABTagdoc.SelectSingleNode(xPathScope);

                // The flag "Y" and a final argument of true are passed when the base type is a
                // user type or a value in the CUSTOM member type collection. Otherwise "N" and
                // false are passed.
                if (TCEManager.Instance.DocMgr.ActiveDocument.UserDataTypes.ContainsKey(dataType.Contains("[") ? dataType.Substring(0, dataType.IndexOf("[")) : dataType)
                     || TCEManager.Instance.DocMgr.ActiveDocument.MemberTypeCollection["CUSTOM"].ContainsValue(dataType.Contains("[") ? dataType.Substring(0, dataType.IndexOf("[")) : dataType))
                {
                    if (!TCEManager.Instance.DocMgr.ActiveDocument.ABTagInstance.WriteTagInformation(tagName, dataType, "Y", ABTagdoc, xmlScopeNode, true, true))
                        return;
                }
                else
                {
                    if (!TCEManager.Instance.DocMgr.ActiveDocument.ABTagInstance.WriteTagInformation(tagName, dataType, "N", ABTagdoc, xmlScopeNode, true, false))
                        return;
                }

                // Attribute 0 of a Device element is its Tag name. Unless the scope's last child
                // carries the new name, the method returns without saving.
                if (xmlScopeNode.LastChild.Attributes[0].Value != tagName)
                {
                    return;
                }

                // The file path is the working path joined directly to the document's tag file
                // name.
                this.TceMain.DocMgr.ActiveDocument.SaveABTagFile(ABTagdoc, TCEManager.Instance.WorkingPath + TCEManager.Instance.DocMgr.ActiveDocument.PrgFile.TagFileName, false);

                TCEManager.Instance.UpdateTreeView();
                this.Close();
            }
            catch (Data.Core.InvalidTagNameLengthException)
            {
            }
        }


        /// <summary>
        /// A clone of the active tag document, taken at the start of each edit. When a write or a
        /// name-length check fails, it is put back as ActiveABTagDocument; otherwise edits go
        /// straight into the live document.
        /// </summary>
        XmlDocument tempdoc;

        /// <summary>
        /// Runs its checks in order: a used tag cannot change scope, type or dimensions; rename and
        /// type change cannot happen together; a new name must pass the document's validation; the
        /// name must not already exist in the target scope. After that, exactly one branch picks
        /// which edit steps run.
        /// </summary>
        private void EditTagInformation()
        {
            try
            {
                XmlDocument ABTag_Doc = TCEManager.Instance.DocMgr.ActiveDocument.ActiveABTagDocument;
                // Taken before any change, so the catch below and EditDataTypeAndDimension can
                // restore the unedited state.
                tempdoc = (XmlDocument)TCEManager.Instance.DocMgr.ActiveDocument.ActiveABTagDocument.Clone();
                // If the user is trying to edit the data type or scope
                // such that arrays will disappear, confirm that the tag is not referenced
                if (ScopeCombo.SelectedItem.ToString() != OriginalScope ||
                    DatatypeCombo.SelectedItem.ToString() != OriginalDataType ||
                    Dim0.Value != OriginalDim0 ||
                    Dim1.Value != OriginalDim1 ||
                    Dim2.Value != OriginalDim2)
                {
                    // See whether the tag has any references
                    if (isTagNameUsedInProject)
                    {
                        //Tag is reffered somewhere in Project and Data Type or Scope has been edited, So can't edit.
                        MessageBox.Show(ResourceManager.Instance.GetString("CANNOT_EDIT_TAG_0"),
                            ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                // cannot rename a tag and change its data type at the same time
                if (this.OriginalTagName != TagNameText.Text && DatatypeCombo.SelectedItem.ToString() != this.OriginalDataType)
                {
                    MessageBox.Show(ResourceManager.Instance.GetString("CANNOT_CHANGE_0"), ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    return;
                }

                if (OriginalTagName != TagNameText.Text)
                {
                    // validate the tag name based on data type and scope
                    string message = this.TceMain.DocMgr.ActiveDocument.ABTagInstance.ValidateTagInformation(TagNameText.Text, DatatypeCombo.SelectedItem.ToString());
                    if (!string.IsNullOrEmpty(message))
                    {
                        MessageBox.Show(message, ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        return;
                    }
                }

                if ((OriginalScope != ScopeCombo.SelectedItem.ToString()) || (OriginalTagName != TagNameText.Text))
                {
                    string scopeXpath = "/TagInfo/Scopes/Scope[@id='{0}']";
                    scopeXpath = String.Format(scopeXpath, ScopeCombo.SelectedItem.ToString());
                    // The comparison ignores case and includes the tag's own element when it stays
                    // in its scope. So renaming "Pump" to "PUMP" is rejected.
                    XmlNodeList tagList = ABTag_Doc.SelectSingleNode(scopeXpath).ChildNodes;
                    foreach (XmlNode tagNode in tagList)
                    {
                        if (tagNode.Attributes[0].Value.ToUpperInvariant() == TagNameText.Text.ToUpperInvariant())
                        {
                            MessageBox.Show(ResourceManager.Instance.GetString("INVALID_TAG_NAME_4"), ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            return;
                        }
                    }
                }

                // Rename plus move: EditTagName must run first, because it looks the tag up by
                // original scope and original name. EditScope then finds it in the original scope
                // under the new name. The type rewrite looks it up in the new scope under the new
                // name, so it runs last.
                if (OriginalTagName != TagNameText.Text && ScopeCombo.SelectedItem.ToString() != OriginalScope)
                {
                    bool dimChanged = (Dim0.Value != OriginalDim0) || (Dim1.Value != OriginalDim1) || (Dim2.Value != OriginalDim2);
                    if (dimChanged && MessageBox.Show(ResourceManager.Instance.GetString("DATA_TYPE_ARRAY_0"),
                                        ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) != System.Windows.Forms.DialogResult.OK)
                        return;

                    EditTagName(ABTag_Doc);
                    EditScope(ABTag_Doc);
                    if (dimChanged)
                        EditDataTypeAndDimension(ABTag_Doc, false);
                }
                else if (TagNameText.Text != OriginalTagName && ((Dim0.Value != OriginalDim0) || (Dim1.Value != OriginalDim1) || (Dim2.Value != OriginalDim2)))
                {
                    if (MessageBox.Show(ResourceManager.Instance.GetString("DATA_TYPE_ARRAY_0"),
                                        ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) != System.Windows.Forms.DialogResult.OK)
                        return;

                    EditTagName(ABTag_Doc);
                    EditDataTypeAndDimension(ABTag_Doc, false);
                }
                else if (ScopeCombo.SelectedItem.ToString() != OriginalScope &&
                    ((DatatypeCombo.SelectedItem.ToString() != OriginalDataType) || (Dim0.Value != OriginalDim0) || (Dim1.Value != OriginalDim1) || (Dim2.Value != OriginalDim2)))
                {
                    //here user can edit scope, but can't change datatype and dimension.
                    if (MessageBox.Show(ResourceManager.Instance.GetString("DATA_TYPE_ARRAY_0"),
                                        ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) != System.Windows.Forms.DialogResult.OK)
                        return;

                    EditScope(ABTag_Doc);
                    EditDataTypeAndDimension(ABTag_Doc, false);
                }
                else if (TagNameText.Text != OriginalTagName)
                {
                    EditTagName(ABTag_Doc);
                }
                else if (ScopeCombo.SelectedItem.ToString() != OriginalScope)
                {
                    EditScope(ABTag_Doc);
                }
                else if ((DatatypeCombo.SelectedItem.ToString() != OriginalDataType) || (Dim0.Value != OriginalDim0 || ((Dim1.Value != OriginalDim1) && Dim1.Enabled) || ((Dim2.Value != OriginalDim2) && Dim2.Enabled)))
                {
                    if (MessageBox.Show(ResourceManager.Instance.GetString("DATA_TYPE_ARRAY_0"),
                                        ResourceManager.Instance.GetString("TAG_COMMENT_EDITOR_0"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) != System.Windows.Forms.DialogResult.OK)
                        return;

                    bool status = this.EditDataTypeAndDimension(ABTag_Doc, false);
                    if (!status)
                    {
                        this.Close();
                        return;
                    }
                }
                else
                {
                    // Nothing changed: the dialog closes without refreshing the tree.
                    this.TceMain.btnEditABTag.Enabled = false;
                    this.Close();
                    return;
                }

                TCEManager.Instance.UpdateTreeView();
                this.TceMain.btnEditABTag.Enabled = false;
                this.Close();
            }
            catch (Data.Core.InvalidTagNameLengthException)
            {
                // Thrown from UpdateTagFileForTagName before EditTagName saves. The live document
                // is replaced by the clone, and the dialog stays open.
                TCEManager.Instance.DocMgr.ActiveDocument.ActiveABTagDocument = tempdoc;
            }
        }

        /// <summary>
        /// This method is used to edit datatype and dimensions of a given tag in AB file.
        /// </summary>
        /// <param name="doc"> AB Document of type XmlDocument</param>
        /// <param name="CheckForDucplicate">boolean type to check for duplicate tag name</param>
        /// <returns>returns true on successfull execution of update.</returns>
        private bool EditDataTypeAndDimension(XmlDocument doc, bool CheckForDucplicate)
        {
            // Builds the type string from the controls and asks the tag instance to write a fresh
            // Device element into the selected scope; the new element is read back as the scope's
            // last child. When an element for this scope and name already existed, its array
            // element children may be moved into the new element, and the new element then takes
            // the old one's place. The result is saved, and true is returned.
            try
            {
                string tagName = TagNameText.Text;
                string dataType = DatatypeCombo.SelectedItem.ToString();
                string scopeTagNameXpath = "/TagInfo/Scopes/Scope[@id='{0}']/Device[@Tag='{1}']";
                scopeTagNameXpath = String.Format(scopeTagNameXpath, this.ScopeCombo.SelectedItem.ToString(), tagName);
                // Looked up by the selected scope and current name, which is where EditTagName and
                // EditScope have left the tag. When nothing matches, the new element simply stays
                // appended.
                XmlNode OriginalTagNode = doc.SelectSingleNode(scopeTagNameXpath);

                if (Dim2.Value > 0 && Dim2.Enabled)
                    dataType = dataType + "[" + Dim2.Value.ToString() + "," + Dim1.Value.ToString() + "," + Dim0.Value.ToString() + "]";
                else if (Dim1.Value > 0 && Dim1.Enabled)
                    dataType = dataType + "[" + Dim1.Value.ToString() + "," + Dim0.Value.ToString() + "]";
                else if (Dim0.Value > 0 && Dim0.Enabled)
                    dataType = dataType + "[" + Dim0.Value.ToString() + "]";

                string scopeXpath = "/TagInfo/Scopes/Scope[@id='{0}']";
                scopeXpath = String.Format(scopeXpath, this.ScopeCombo.SelectedItem.ToString());
                XmlNode xmlScopeNode = doc.SelectSingleNode(scopeXpath);
                bool written;

                if (TCEManager.Instance.DocMgr.ActiveDocument.UserDataTypes.ContainsKey(dataType.Contains("[") ? dataType.Substring(0, dataType.IndexOf("[")) : dataType)
                    || TCEManager.Instance.DocMgr.ActiveDocument.MemberTypeCollection["CUSTOM"].ContainsValue(dataType.Contains("[") ? dataType.Substring(0, dataType.IndexOf("[")) : dataType))
                {
                    // Every caller in this dialog passes false for the duplicate check.
                    written = TCEManager.Instance.DocMgr.ActiveDocument.ABTagInstance.WriteTagInformation(tagName, dataType, "Y", doc, xmlScopeNode, CheckForDucplicate, true);
                }
                else
                {
                    written = TCEManager.Instance.DocMgr.ActiveDocument.ABTagInstance.WriteTagInformation(tagName, dataType, "N", doc, xmlScopeNode, CheckForDucplicate, false);
                }
                // On a failed write the clone taken in EditTagInformation becomes the active
                // document again.
                if (!written)
                {
                    TCEManager.Instance.DocMgr.ActiveDocument.ActiveABTagDocument = tempdoc;
                    return false;
                }
                // Keep old childnodes(array elements) in the new node after creating a new node for an array
                if (OriginalTagNode != null)
                {
                    // Attribute 1 of a Device element holds its data type, including any bracket
                    // suffix.
                    string EditDataType = xmlScopeNode.LastChild.Attributes[1].Value;
                    string EditDataTypeName = EditDataType.Contains("[") ? EditDataType.Substring(0, EditDataType.IndexOf("[")) : EditDataType;
                    string OriginalDataType = OriginalTagNode.Attributes[1].Value;
                    string OriginalDataTypeName = OriginalDataType.Contains("[") ? OriginalDataType.Substring(0, OriginalDataType.IndexOf("[")) : OriginalDataType;

                    // The dimension count must match. Two bracketed types with commas compare
                    // their comma-separated segment counts, and two without commas match. A comma
                    // on one side only, or brackets on one side only, is a mismatch. For example,
                    // "DINT[4,5]" against "DINT[6,7]" matches, while "DINT[5]" against "DINT[2,3]"
                    // does not.
                    bool dimMatched = true;
                    if (EditDataType.Contains("[") && OriginalDataType.Contains("["))
                    {
                        if (EditDataType.Contains(",") && OriginalDataType.Contains(","))
                        {
                            dimMatched = EditDataType.Split(',').Length == OriginalDataType.Split(',').Length;
                        }
                        else if ((EditDataType.Contains(",") && !(OriginalDataType.Contains(","))) ||
                            (OriginalDataType.Contains(",") && !(EditDataType.Contains(","))))
                        {
                            dimMatched = false;
                        }
                    }
                    else if ((EditDataType.Contains("[") && !(OriginalDataType.Contains("["))) ||
                            (OriginalDataType.Contains("]") && !(EditDataType.Contains("["))))
                    {
                        dimMatched = false;
                    }

                    // Element children are carried over only for plain types whose base name and
                    // dimension count are unchanged. User and custom types keep no old children.
                    if (!TCEManager.Instance.DocMgr.ActiveDocument.UserDataTypes.ContainsKey(EditDataTypeName) && !TCEManager.Instance.DocMgr.ActiveDocument.MemberTypeCollection["CUSTOM"].ContainsValue(EditDataTypeName) && EditDataTypeName == OriginalDataTypeName && dimMatched)
                    {
                        // Node Select for Array element
                        List<XmlNode> OldmemberNodes = new List<XmlNode>();
                        if (OriginalTagNode.HasChildNodes)
                        {
                            foreach (XmlNode memberNode in OriginalTagNode.ChildNodes)
                            {
                                if (memberNode.Name == "Device")
                                    OldmemberNodes.Add(memberNode);
                            }
                        }

                        if (OldmemberNodes.Count > 0)
                        {
                            foreach (XmlNode memberNode in OldmemberNodes)
                            {
                                int[] elementVal = null;
                                // Element names without '[' leave elementVal null and are always
                                // kept. A bracketed name is kept only if each parsed index is
                                // below the matching dimension. For example, if elementVal is {7}
                                // and Dim0 is now 4, the element is dropped.
                                if (memberNode.Attributes[0].Value.Contains("["))
                                    TCEManager.Instance.DocMgr.ActiveDocument.ABTagInstance.ValidateDimension(memberNode.Attributes[0].Value.Split(',').Length, memberNode.Attributes[0].Value, true, out elementVal);

                                if (elementVal == null)
                                    xmlScopeNode.LastChild.AppendChild(memberNode);
                                else if (elementVal.Length == 1 && elementVal[0] < Dim0.Value)
                                    xmlScopeNode.LastChild.AppendChild(memberNode);
                                else if (elementVal.Length == 2 && elementVal[0] < Dim0.Value && elementVal[1] < Dim1.Value)
                                    xmlScopeNode.LastChild.AppendChild(memberNode);
                                else if (elementVal.Length == 3 && elementVal[0] < Dim0.Value && elementVal[1] < Dim1.Value && elementVal[2] < Dim2.Value)
                                    xmlScopeNode.LastChild.AppendChild(memberNode);
                            }
                        }
                    }

                    // The new element takes the original's position, and the original, with any
                    // children not moved, leaves the document.
                    OriginalTagNode.ParentNode.ReplaceChild(xmlScopeNode.LastChild, OriginalTagNode);

                }
                this.TceMain.DocMgr.ActiveDocument.SaveABTagFile(doc, TCEManager.Instance.WorkingPath + TCEManager.Instance.DocMgr.ActiveDocument.PrgFile.TagFileName, false);

                return true;
            }
            catch (Data.Core.InvalidTagNameLengthException)
            {
                // The same restore as a failed write; the caller sees false in both cases.
                TCEManager.Instance.DocMgr.ActiveDocument.ActiveABTagDocument = tempdoc;
                return false;
            }
            catch (Exception)
            {
                TCEManager.Instance.DocMgr.ActiveDocument.ActiveABTagDocument = tempdoc;
                return false;
            }
        }

        /// <summary>
        /// This method is used to edit tag name in AB tag xml file
        /// </summary>
        /// <param name="doc"> xml document of type XmlDocument</param>
        private void EditTagName(XmlDocument doc)
        {
            // This searches the original scope for the original name.
            string oldTagXpath = "/TagInfo/Scopes/Scope[@id='{0}']/Device[@Tag='{1}']";
            // Looks the tag up by the values captured at load, so this must run before EditScope
            // moves the tag or anything else renames it.
            oldTagXpath = String.Format(oldTagXpath, OriginalScope, OriginalTagName);
            XmlNode oldTagNode = doc.SelectSingleNode(oldTagXpath);

            oldTagNode.Attributes[0].Value = TagNameText.Text;

            // Rewrites the names of nested Device elements and may throw
            // InvalidTagNameLengthException. That happens before the save below, so a too-long
            // child name stops the rename from being saved.
            this.UpdateTagFileForTagName(oldTagNode, TagNameText.Text);

            //Fill old ANd new tag name in Document Manager for TcTag update.
            TceMain.DocMgr.ActiveDocument.oldTagName = OriginalTagName;
            TceMain.DocMgr.ActiveDocument.newTagName = TagNameText.Text;

            // This save passes true as its last argument; the other saves in this dialog pass
            // false.
            this.TceMain.DocMgr.ActiveDocument.SaveABTagFile(doc, TCEManager.Instance.WorkingPath + TCEManager.Instance.DocMgr.ActiveDocument.PrgFile.TagFileName, true);

            // The tree has not been refreshed yet, so the top-level node is still found by its old
            // text.
            DevComponents.AdvTree.Node nd = this.TceMain.TCETreeView.FindNodeByText(TceMain.TCETreeView.SelectedNode.FullPath.Split(';').GetValue(0).ToString());

            // Replaces the part of the tag name cell before the first '.' with the new name, so
            // "Pump" becomes "Valve". The child cells are then updated recursively.
            nd.Text = nd.Cells[(int)TreeColumn.TAGNAME].Text.Replace(nd.Cells[(int)TreeColumn.TAGNAME].Text.Split('.').GetValue(0).ToString(), TagNameText.Text);
            this.UpdateTagInformation(nd, nd.Cells[(int)TreeColumn.TAGNAME].Text.Split('.').GetValue(0).ToString());
        }

        /// <summary>
        /// This method is used to edit existing scope in AB tag xml file.
        /// </summary>
        /// <param name="doc">xml docuement of type XmlDocument </param>
        private void EditScope(XmlDocument doc)
        {
            // Searches the original scope under the current name, which is already the new name
            // when EditTagName has run first. The element is moved to the end of the selected
            // scope along with all its children, and the document is saved.
            string oldTagXpath = "/TagInfo/Scopes/Scope[@id='{0}']/Device[@Tag='{1}']";
            oldTagXpath = String.Format(oldTagXpath, OriginalScope, TagNameText.Text);
            XmlNode oldTagNode = doc.SelectSingleNode(oldTagXpath);

            string scopeXpath = "/TagInfo/Scopes/Scope[@id='{0}']";
            scopeXpath = String.Format(scopeXpath, this.ScopeCombo.SelectedItem.ToString());

            // remove the node from current scope
            XmlNode xmlScopeNode = doc.SelectSingleNode(scopeXpath);
            oldTagNode.ParentNode.RemoveChild(oldTagNode);

            // Append the component node to the selected scope 
            xmlScopeNode.AppendChild(oldTagNode);
            this.TceMain.DocMgr.ActiveDocument.SaveABTagFile(doc, TCEManager.Instance.WorkingPath + TCEManager.Instance.DocMgr.ActiveDocument.PrgFile.TagFileName, false);
        }

        /// <summary>
        /// Update the TreeView to new tag name
        /// </summary>
        /// <param name="node">Adv TreeView Node</param>
        /// <param name="NewText">new tag name of type string</param>
        private void UpdateTagInformation(DevComponents.AdvTree.Node node, string NewText)
        {
            // Walks every descendant in the tree. A cell containing '[' has everything before its
            // first '[' replaced with NewText, so "Pump[2].Speed" becomes "Valve[2].Speed".
            // Otherwise a cell containing '.' has everything before its first '.' replaced, so
            // "Pump.Speed" becomes "Valve.Speed". Other cells are left unchanged.
            if (node.HasChildNodes)
            {
                foreach (DevComponents.AdvTree.Node n in node.Nodes)
                {
                    // check using the combination of '.' and '['.
                    if ((n.Cells[(int)TreeColumn.TAGNAME].Text.Contains(".") && n.Cells[(int)TreeColumn.TAGNAME].Text.Contains("[")) || n.Cells[(int)TreeColumn.TAGNAME].Text.Contains("["))
                        n.Cells[(int)TreeColumn.TAGNAME].Text = n.Cells[(int)TreeColumn.TAGNAME].Text.Replace(n.Cells[(int)TreeColumn.TAGNAME].Text.Split('[').GetValue(0).ToString(), NewText);
                    else if (n.Cells[(int)TreeColumn.TAGNAME].Text.Contains("."))
                        n.Cells[(int)TreeColumn.TAGNAME].Text = n.Cells[(int)TreeColumn.TAGNAME].Text.Replace(n.Cells[(int)TreeColumn.TAGNAME].Text.Split('.').GetValue(0).ToString(), NewText);

                    UpdateTagInformation(n, NewText);
                }
            }
        }

        /// <summary>
        /// This method is used to update tag name in the ab file.
        /// </summary>
        /// <param name="node">AB xml Node</param>
        /// <param name="NewText">tag name of type string</param>
        private void UpdateTagFileForTagName(XmlNode node, string NewText)
        {
            // For each nested Device element, the tag prefix ends at the earlier of its first '.'
            // and first '['. The new name is NewText plus everything from that point on, so
            // "Pump.Speed" becomes "Valve.Speed" and "Pump[3]" becomes "Valve[3]". The walk then
            // recurses into that element's own children.
            int index; string s;
            foreach (XmlNode n in node.ChildNodes)
            {
                if (n.Name == "Device")
                {
                    // if the tag name or dataype is array, the attribute value has combination of '.' and '[',
                    // so saerch the '.' or '[', wherever the first occurance will be considered as the end. 
                    if ((n.Attributes[0].Value.Contains(".") && n.Attributes[0].Value.Contains("[")))
                    {
                        // When both characters occur, whichever comes first ends the prefix. In
                        // "Pump[2].Speed" the '[' at 4 comes before the '.' at 7, so index is 4.
                        if (n.Attributes[0].Value.IndexOf("[") > n.Attributes[0].Value.IndexOf("."))
                        {
                            index = n.Attributes[0].Value.IndexOf(".");
                            s = n.Attributes[0].Value.Substring(0, index);
                        }
                        else
                        {
                            index = n.Attributes[0].Value.IndexOf("[");
                            s = n.Attributes[0].Value.Substring(0, index);
                        }

                    }
                    else if (n.Attributes[0].Value.Contains("."))
                    {
                        index = n.Attributes[0].Value.IndexOf(".");
                        s = n.Attributes[0].Value.Substring(0, index);
                    }
                    else
                    {
                        index = n.Attributes[0].Value.IndexOf("[");
                        s = n.Attributes[0].Value.Substring(0, index);

                    }

                    // Only index is used from the branches above; the old prefix itself is
                    // discarded.
                    s = NewText;

                    // The new name's length is checked against the selected scope before the
                    // attribute is changed. On failure the exception stops the whole walk, leaves
                    // the siblings already renamed, and reaches EditTagInformation, which restores
                    // the clone.
                    if (!TceMain.DocMgr.ActiveDocument.ABTagInstance.ValidateTagNameLength(s + n.Attributes[0].Value.Substring(index, n.Attributes[0].Value.Length - index), this.ScopeCombo.SelectedItem.ToString()))
                        throw new Data.Core.InvalidTagNameLengthException();

                    n.Attributes[0].Value = s + n.Attributes[0].Value.Substring(index, n.Attributes[0].Value.Length - index);

                    if (n.HasChildNodes)
                        this.UpdateTagFileForTagName(n, NewText);
                }
            }

        }
        #endregion
    }
}
