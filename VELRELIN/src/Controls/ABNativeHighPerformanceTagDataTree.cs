/*
 * Shows the tags of one scope of an ABTagInformation as an expandable tree inside a virtual-mode
 * DataGridViewX. Picking a scope in the combo box assigns TagNameList, which rebuilds
 * displayTagNameCache, a flat depth-first list of the nodes currently visible. RowCount is set
 * from that list, and CellValueNeeded reads each row's node by the same index. Expanding or
 * collapsing a row inserts or removes a run of that list and resets the rows, loading children on
 * demand through the ABTagCommonHelper or ABTagMicro800CommonHelper chosen by isMicro800. Expand
 * states survive reloads through two dictionaries, one keyed by stored node and one by tag name.
 * When an ABDimesionSettingControl is supplied, the selection also drives the dialog's OK button
 * and the dimension and bit spinners that GetFinalTagName reads to build a tag reference.
 */
using DevComponents.DotNetBar.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using System.Drawing;
using TALVINIA.TCE.ExceptionManager.ErrorLogHandler;
using VELRELIN.Core;
using VELRELIN.ICore.Data;
using Common.Defines;
using Common.Multilang;
using System.Globalization;
using VELRELIN.Controls;
using DevComponents.DotNetBar.Metro.Theming;
using DevComponents.DotNetBar.Rendering;
using DevComponents.DotNetBar;
using Multilang = Common.Multilang;

using Properties = TCE.Properties;

namespace VELRELIN.Controls
{
    public class ABNativeHighPerformanceTagDataTree : DataGridViewX
    {
        #region Properties

        /// <summary>
        /// Tag list exactly as handed to TagNameList; DeleteTag removes entries from it, and
        /// GetStoreUTN resolves displayed nodes back into it by name path.
        /// </summary>
        private List<UserTagName> storeTagNameList = new List<UserTagName>();
        /// <summary>
        /// Holds one entry per storeTagNameList entry, in the same order, built by the TagNameList
        /// setter; DeleteTag depends on that index correspondence when it maps an index found here
        /// back to storeTagNameList.
        /// </summary>
        private List<UserTagName> tagNameList = new List<UserTagName>();

        public List<UserTagName> TagNameList
        {
            get { return tagNameList; }
            // Assigning rebuilds everything shown. The stored list keeps the caller's list, the
            // working list is projected from it through the UserTagName constructor that receives
            // expandStateDict, the display cache is rebuilt, and only then are the grid's rows
            // reset, because RowCount is taken from the cache.
            set
            {
                // Plain reference assignment: the field and the caller share one list object, so
                // DeleteTag's removals also change the list that was passed in.
                storeTagNameList = value;
                tagNameList = storeTagNameList.Select(utn => new UserTagName(utn, expandStateDict)).ToList();
                RefreshDisplayCache();

                SuspendLayout();
                // virtualActive is off so CellValueNeeded supplies nothing while Rows.Clear and
                // the new RowCount are applied; it is switched back on once the count matches the
                // cache.
                virtualActive = false;
                Rows.Clear();
                RowCount = GetAllRowCounts();
                virtualActive = true;
                ResumeLayout();
            }
        }

        private ABTagInformation abTagInformation;
        public ABTagInformation ABTagInformation
        {
            get { return abTagInformation; }
            // Replaces the information and recreates only the helper matching its IsABMicro800
            // flag, disposing the earlier helper of that same kind first; the helper of the other
            // kind is left as it is, and the rows are not reloaded here.
            set
            {
                abTagInformation = value;
                isMicro800 = abTagInformation.IsABMicro800;
                if (abTagInformation.IsABMicro800)
                {
                    if (abTagMicro800CommonHelper != null)
                        abTagMicro800CommonHelper.Dispose();
                    abTagMicro800CommonHelper = new ABTagMicro800CommonHelper(abTagInformation);
                }
                else
                {
                    if (abTagCommonHelper != null)
                        abTagCommonHelper.Dispose();
                    abTagCommonHelper = new ABTagCommonHelper(abTagInformation);
                }
            }
        }

        /// <summary>
        /// Gate for CellValueNeeded; it is false only inside the row-reset blocks that clear Rows
        /// and set RowCount.
        /// </summary>
        private bool virtualActive = true;
        /// <summary>
        /// Flat, depth-first list of the nodes currently shown, one per grid row in row order;
        /// every row index used in this class is an index into this list.
        /// </summary>
        private List<UserTagName> displayTagNameCache = new List<UserTagName>();
        /// <summary>
        /// Expand state keyed by nodes of storeTagNameList, filled by SaveExpandState when
        /// GetStoreUTN finds the node. It is handed to each UserTagName built by the TagNameList
        /// setter and is cleared on every scope change.
        /// </summary>
        private Dictionary<UserTagName, PlusState> expandStateDict = new Dictionary<UserTagName, PlusState>();
        public Dictionary<UserTagName, PlusState> ExpandStateDict
        {
            get { return expandStateDict; }
        }

        /// <summary>
        /// Expand state keyed by tag name, for nodes that GetStoreUTN cannot find in
        /// storeTagNameList; only ExpandAllSubTagNames passes it to the helpers.
        /// </summary>
        private Dictionary<string, PlusState> expandStateDictForStr = new Dictionary<string, PlusState>();

        private ABTagCommonHelper abTagCommonHelper;
        private ABTagMicro800CommonHelper abTagMicro800CommonHelper;
        private bool isMicro800;

        private ComboBox scopeComboBox;

        /// <summary>
        /// Localized filter captions read once at construction; SetFilter compares the incoming
        /// filter text against them by exact string equality.
        /// </summary>
        private string usedOnly = Multilang.ResourceManager.Instance.GetString("USED_ONLY_0");
        private string unUsedOnly = Multilang.ResourceManager.Instance.GetString("UNUSED_ONLY_0");

        /// <summary>
        /// Null when the tree is used without dimension settings; several members test it to decide
        /// whether selection drives the OK button, row coloring and the spinners.
        /// </summary>
        private ABDimesionSettingControl abDimensionSettingControl;
        #endregion

        #region Constructor
        /// <summary>
        /// Builds the columns and event wiring, then fills the scope combo box, whose
        /// SelectedIndexChanged handler loads the first tag list. Any exception is written to the
        /// error log and swallowed, so a failure leaves a partly set up grid instead of reaching
        /// the caller.
        /// </summary>
        public ABNativeHighPerformanceTagDataTree(ABTagInformation abTagInformation, ComboBox scopeComboBox, ABDimesionSettingControl abDimensionSettingControl, string defaultTag, TCEMain tceMain, bool isMicro800 = false)
        {
            try
            {
                isLoadingFirst = true;
                this.abTagInformation = abTagInformation;
                this.abDimensionSettingControl = abDimensionSettingControl;
                this.tceMain = tceMain;

                // Only the helper for the requested family is created and the other stays null;
                // every member that calls a helper picks it by the same isMicro800 flag.
                if (isMicro800)
                {
                    abTagMicro800CommonHelper = new ABTagMicro800CommonHelper(abTagInformation);
                }
                else
                {
                    abTagCommonHelper = new ABTagCommonHelper(abTagInformation);
                }

                this.isMicro800 = isMicro800;
                this.scopeComboBox = scopeComboBox;
                this.scopeComboBox.IntegralHeight = false;

                filterMode = Common.Defines.FilterMode.UnFiltered;

                this.Dock = System.Windows.Forms.DockStyle.Fill;
                this.RowHeadersVisible = false;

                DataGridViewPlusImageColumn cTagName = new DataGridViewPlusImageColumn("TagName", Multilang.ResourceManager.Instance.GetString("TAG_NAME_0"));
                cTagName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
                this.Columns.Add(cTagName);
                this.Columns.Add("DataType", Multilang.ResourceManager.Instance.GetString("DATA_TYPE_0"));
                this.Columns.Add("Used", Multilang.ResourceManager.Instance.GetString("USED_0"));
                // The Attribute column exists only for Micro800, so CellValueNeeded is asked for
                // column index 3 only in that case.
                if (isMicro800)
                {
                    this.Columns.Add("Attribute", Multilang.ResourceManager.Instance.GetString("TAG_EDITOR_ATTRIBUTE_0"));
                }

                CellValueNeeded += new DataGridViewCellValueEventHandler(DataGridView_CellValueNeeded);
                CellClick += new DataGridViewCellEventHandler(DataGridView_CellClick);
                if (abDimensionSettingControl != null)
                {
                    SelectionChanged += new EventHandler(DataGridView_SelectionChanged);
                    // The dialog's OK button is reached through reflection as a public instance
                    // field named btnOk, and stays disabled until DataGridView_SelectionChanged
                    // finds a single supported row.
                    Control btnOk = TCEManager.Instance.TceDialog.GetType().GetField("btnOk", BindingFlags.Instance | BindingFlags.Public).GetValue(TCEManager.Instance.TceDialog) as Control;
                    btnOk.Enabled = false;
                }

                this.VirtualMode = true;
                this.AllowUserToAddRows = false;
                this.AllowUserToDeleteRows = false;
                this.AllowUserToResizeRows = false;
                this.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
                this.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
                // Multi-row selection is allowed only without dimension settings, since those
                // settings apply to exactly one selected tag.
                this.MultiSelect = abDimensionSettingControl == null;
                this.RowCount = 0;

                // The combo box is emptied so its items are only the program keys that
                // InitSelections adds, and the handler is attached before InitSelections sets an
                // index, so that setting the index raises it and loads the tag list.
                scopeComboBox.Items.Clear();
                this.scopeComboBox.SelectedIndexChanged += new EventHandler(scopeComboBox_SelectedIndexChanged);
                InitSelections(defaultTag);
            }
            catch (Exception ex)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace));
            }
        }
        #endregion

        #region Paint
        /// <summary>
        /// True until the first paint. While it is true, FindInTree stores its match in foundUTN
        /// instead of scrolling to it, because the search started from the constructor runs before
        /// the grid is shown.
        /// </summary>
        bool isLoadingFirst = true;
        UserTagName foundUTN = null;
        /// <summary>
        /// On the first paint only, and only in dialog mode, drops the row that is selected by
        /// default and then applies any match that FindInTree deferred during construction.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (isLoadingFirst)
            {
                isLoadingFirst = false;
                if (Rows.Count > 0 && abDimensionSettingControl != null)
                {
                    if (SelectedRows.Count == 1 || foundUTN != null)
                    {
                        SelectedRows[0].Selected = false;
                        if (foundUTN != null)
                            SetSelectionForFindUTN(foundUTN);
                        foundUTN = null;
                    }
                }
            }
            base.OnPaint(e);
        }
        #endregion

        #region OnRowPrePaint
        protected override void OnRowPrePaint(DataGridViewRowPrePaintEventArgs e)
        {
            // The bounds check keeps SetRowBackground's lookup into displayTagNameCache inside the
            // current row count.
            if (e.RowIndex > -1 && e.RowIndex < RowCount)
            {
                SetRowBackground(e.RowIndex);
            }
            base.OnRowPrePaint(e);
        }
        #endregion

        #region DataGridView_SelectionChanged
        /// <summary>
        /// Attached only in dialog mode. With exactly one row selected, strips any array suffix
        /// from its data type, for example 'DINT[10]' becomes 'DINT', enables OK when the family's
        /// validate helper supports that type under the current editor filter, then sets up the
        /// dimension and bit spinners for supported atomic types. Any other selection disables OK
        /// and all four spinners. Exceptions are logged, not rethrown.
        /// </summary>
        private void DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                Control btnOk = TCEManager.Instance.TceDialog.GetType().GetField("btnOk", BindingFlags.Instance | BindingFlags.Public).GetValue(TCEManager.Instance.TceDialog) as Control;
                if (SelectedRows.Count == 1)
                {
                    UserTagName utn = GetActuallyUTN(SelectedCells[0].RowIndex);
                    string dataType = utn.DataType;
                    string dataTypeNotContainDim = dataType.Contains('[') ? dataType.Substring(0, dataType.IndexOf('[')) : dataType;

                    abDimensionSettingControl.Dim2.Visible = true;
                    abDimensionSettingControl.Dim3.Visible = true;

                    if (isMicro800)
                        btnOk.Enabled = ABTagMicro800ValidateHelper.CheckDataTypeIsSupported(dataTypeNotContainDim, TCEManager.Instance.EditorFilter, utn.IsReadOnly, false);
                    else
                        btnOk.Enabled = ABTagValidateHelper.CheckDataTypeIsSupported(dataTypeNotContainDim, TCEManager.Instance.EditorFilter, false);

                    // Spinners are configured only for supported atomic types and, for Micro800,
                    // also any type starting with 'STRING('; every other supported type leaves all
                    // spinners disabled.
                    if (!isMicro800 && btnOk.Enabled && ABDefaultMemberInfo.Instance.AtomicTypeDictionary.ContainsKey(dataTypeNotContainDim))
                    {
                        SetEnableDisableForDims(utn, dataTypeNotContainDim);
                        SetEnableDisableForBit(dataTypeNotContainDim);
                    }
                    else if (isMicro800 && btnOk.Enabled && (ABMicro800DefaultMemberInfo.Instance.AtomicTypeDictionary.ContainsKey(dataTypeNotContainDim) || dataTypeNotContainDim.StartsWith("STRING(")))
                    {
                        SetEnableDisableForMicro800Dims(utn, dataTypeNotContainDim);
                        SetEnableDisableForMicro800Bit(dataTypeNotContainDim);
                    }
                    else
                    {
                        abDimensionSettingControl.Dim1.Enabled = false;
                        abDimensionSettingControl.Dim2.Enabled = false;
                        abDimensionSettingControl.Dim3.Enabled = false;
                        abDimensionSettingControl.numericUpDownBit.Enabled = false;
                    }
                }
                else
                {
                    abDimensionSettingControl.Dim1.Enabled = false;
                    abDimensionSettingControl.Dim2.Enabled = false;
                    abDimensionSettingControl.Dim3.Enabled = false;
                    abDimensionSettingControl.numericUpDownBit.Enabled = false;
                    btnOk.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace));
            }
        }
        #endregion

        #region scopeComboBox_SelectedIndexChanged
        /// <summary>
        /// Loads the chosen program's tag list when the index lies inside ProgramDict; ElementAt by
        /// combo index relies on the items having been added in the dictionary's key order, as
        /// InitSelections does. Cross reference is then enabled only when the list produced at
        /// least one row.
        /// </summary>
        private void scopeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (abTagInformation != null && scopeComboBox.SelectedIndex < abTagInformation.ProgramDict.Count)
                {
                    // Both expand-state maps are cleared before the new list is assigned, so
                    // states from the previous scope are not applied to the new one.
                    expandStateDict.Clear();
                    expandStateDictForStr.Clear();

                    TagNameList = abTagInformation.ProgramDict.ElementAt(scopeComboBox.SelectedIndex).Value.TagNameList;

                }
                tceMain.CrossRef.Enabled = Rows.Count > 0;
                tceMain.mnuCrossReference.Enabled = tceMain.CrossRef.Enabled;
            }
            catch (Exception ex)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace));
            }
        }
        #endregion

        #region DataGridView_CellClick
        /// <summary>
        /// Toggles a row only when the click lands on its plus or minus glyph, not anywhere else in
        /// the name cell. Expanding first loads the children into the model through BeforeExpand
        /// and then inserts them into the display cache; collapsing removes them from the cache.
        /// </summary>
        private void DataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && e.RowIndex < RowCount && e.ColumnIndex < ColumnCount)
                {
                    DataGridViewCell cell = Rows[e.RowIndex].Cells[e.ColumnIndex];
                    if (cell is DataGridViewPlusImageCell)
                    {
                        PlusImageValue val = cell.Value as PlusImageValue;
                        // NeedExpand is the flag CellValueNeeded computed for the current filter,
                        // so rows drawn without a glyph ignore clicks.
                        if (val != null && val.NeedExpand)
                        {
                            Rectangle imageRect = GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);
                            // The glyph sits just left of the indented text. The indent is
                            // (SubLevel + 1) * 11 pixels, so a row at SubLevel 0 is shifted 11
                            // pixels and one at SubLevel 2 by 33; the glyph box then lies the
                            // image's width plus one pixel further left, centred vertically in the
                            // cell.
                            int sublevel = val.SubLevel + 1;
                            imageRect.X += (sublevel) * 11;
                            imageRect.Width -= (sublevel) * 11;

                            Rectangle plusRect = imageRect;
                            plusRect.X -= Properties.Resources.Plus.Width + 1;
                            plusRect.Width = Properties.Resources.Plus.Width;
                            plusRect.Height = Properties.Resources.Plus.Height;
                            plusRect.Y += (imageRect.Height - plusRect.Height) / 2;
                            // Only the location is converted to screen coordinates, to match
                            // Control.MousePosition, which reports screen coordinates.
                            plusRect.Location = this.PointToScreen(new Point(plusRect.X, plusRect.Y));
                            if (!plusRect.Contains(Control.MousePosition))
                                return;

                            // Plus means collapsed, so the click expands; any other state
                            // collapses.
                            if (val.State == PlusState.Plus)
                            {
                                BeforeExpand(e);
                                ExpandSubRows(val, e.RowIndex);
                            }
                            else
                            {
                                CollpaseSubRows(val, e.RowIndex);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace));
            }
        }
        #endregion

        #region DataGridView_CellValueNeeded
        /// <summary>
        /// Supplies each virtual cell from the node at the same index of displayTagNameCache, and
        /// supplies nothing while virtualActive is false during a row reset. Out-of-range rows and
        /// null nodes get an empty string.
        /// </summary>
        private void DataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                if (virtualActive)
                {
                    if (e.RowIndex < RowCount)
                    {
                        UserTagName utn = GetActuallyUTN(e.RowIndex);
                        if (utn != null)
                        {
                            switch (e.ColumnIndex)
                            {
                                case 0:
                                    bool needExpand = false;
                                    // Whether a glyph is drawn depends on the filter: unused mode
                                    // shows it when unloaded children may exist or not every child
                                    // is used, used mode when some sub-tag is used, and unfiltered
                                    // mode when children can be loaded or are already loaded.
                                    switch (filterMode)
                                    {
                                        case FilterMode.ByUnused:
                                            needExpand = ((utn.ChildTagNameList == null || utn.ChildTagNameList.Count == 0) && utn.IsNeedExpand) || (utn.ChildTagNameList != null && utn.UsedSubTagCount != utn.ChildTagNameList.Count);
                                            break;
                                        case FilterMode.ByUsed:
                                            needExpand = (utn.UsedSubTagCount > 0);
                                            break;
                                        case FilterMode.UnFiltered:
                                        default:
                                            needExpand = utn.IsNeedExpand || (utn.ChildTagNameList != null && utn.ChildTagNameList.Count > 0);
                                            break;
                                    }

                                    e.Value = new PlusImageValue(utn.State, utn.Level, utn.TagName, needExpand, utn.IsSystemTag);
                                    break;
                                case 1:
                                    e.Value = utn.DataType;
                                    break;
                                case 2:
                                    // The Used column shows counts only for atomic types. A
                                    // collapsed node with loaded children shows its own count plus
                                    // its direct children's counts, an expanded or childless node
                                    // only its own; for example Used 2 with children counting 1
                                    // and 3 shows 6 while collapsed and 2 while expanded.
                                    if (!isMicro800 && ABDefaultMemberInfo.Instance.AtomicTypeDictionary.ContainsKey(utn.DataType))
                                    {
                                        if (utn.State == PlusState.Minus || utn.ChildTagNameList == null || utn.ChildTagNameList.Count == 0)
                                        {
                                            e.Value = utn.Used;
                                        }
                                        else
                                        {
                                            e.Value = (utn.Used + utn.ChildTagNameList.Sum(subItem => subItem.Used));
                                        }
                                    }
                                    else if (isMicro800 && (ABMicro800DefaultMemberInfo.Instance.AtomicTypeDictionary.ContainsKey(utn.DataType) || (utn.DataType.StartsWith("STRING(") && !utn.DataType.Contains('['))))
                                    {
                                        if (utn.State == PlusState.Minus || utn.ChildTagNameList == null || utn.ChildTagNameList.Count == 0)
                                        {
                                            e.Value = utn.Used;
                                        }
                                        else
                                        {
                                            e.Value = (utn.Used + utn.ChildTagNameList.Sum(subItem => subItem.Used));
                                        }
                                    }
                                    else
                                           e.Value = string.Empty;
                                    break;
                                case 3:
                                    e.Value = utn.IsReadOnly ? "Read" : "Read/Write";
                                    break;
                            }
                        }
                        else
                            e.Value = string.Empty;
                    }
                    else
                        e.Value = string.Empty;
                }
            }
            catch (Exception ex)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace));
            }
        }
        #endregion

        #region InitSelections
        /// <summary>
        /// Fills the scope combo box with the program keys and picks the starting scope. Each
        /// assignment to SelectedIndex or SelectedItem raises scopeComboBox_SelectedIndexChanged,
        /// which loads that scope before any FindInTree call below searches it.
        /// </summary>
        private void InitSelections(string defaultTag)
        {
            if (abTagInformation != null)
            {
                if (abTagInformation.ProgramDict.Count > 0)
                {
                    scopeComboBox.Items.AddRange(abTagInformation.ProgramDict.Keys.ToArray());

                    if (TCEManager.Instance.IsInputDeviceFromOpenTCE)
                    {
                        if (string.IsNullOrEmpty(defaultTag))
                        {
                            scopeComboBox.SelectedIndex = 0;
                        }
                        else if (defaultTag.StartsWith("Program:"))
                        {
                            string programName = defaultTag.Split(".".ToCharArray())[0].Substring("Program:".Length);
                            if (abTagInformation.ProgramDict.ContainsKey(programName))
                            {
                                scopeComboBox.SelectedItem = programName;
                                string tagName = defaultTag.Substring("Program:".Length + programName.Length + 1);
                                FindInTree(tagName, true, true);
                            }
                            else
                                scopeComboBox.SelectedIndex = 0;
                        }
                        else
                        {
                            // A default without the program prefix is searched for in the first
                            // scope.
                            scopeComboBox.SelectedIndex = 0;
                            FindInTree(defaultTag, true, true);
                        }
                        // Stores a new list holding the tags of the scope selected in
                        // TCEHdr.ScopeCombo; RefreshDisplayCache later compares its count with the
                        // current list.
                        if (TCEManager.Instance.TCEHdr != null && TCEManager.Instance.TCEHdr.ScopeCombo.Items.Count > 0)
                            TCEManager.Instance.BeforeOpenTCETagNameList = new List<UserTagName>(abTagInformation.ProgramDict.ElementAt(TCEManager.Instance.TCEHdr.ScopeCombo.SelectedIndex).Value.TagNameList);
                    }
                    else
                    {
                        // Outside that path the last scope index kept by TCEManager is restored.
                        scopeComboBox.SelectedIndex = TCEManager.Instance.LatestScopeIndexForWindow;
                    }
                }
            }
        }
        #endregion

        #region SetEnableDisableForDims
        /// <summary>
        /// Reads the sizes inside the brackets of the data type and limits each spinner to 0
        /// through size minus 1, with Dim1 taken from the last listed size. For 'DINT[4,5]' the
        /// parts are '4' and '5', so Dim1 gets maximum 4, Dim2 gets maximum 3, and Dim3 stays
        /// disabled.
        /// </summary>
        private void SetEnableDisableForDims(UserTagName utn, string dataTypeNotContainDim)
        {
            if (utn.DataType.Contains('['))
            {
                // For 'SINT(STRING)' the first spinner steps by 2, otherwise by 1.
                if (string.Equals(dataTypeNotContainDim, "SINT(STRING)"))
                {
                    abDimensionSettingControl.Dim1.Increment = 2;
                }
                else
                {
                    abDimensionSettingControl.Dim1.Increment = 1;
                }
                int startIndex = utn.DataType.IndexOf('[');
                int endIndex = utn.DataType.IndexOf(']');
                // The substring runs between the first '[' and the first ']', so only the first
                // bracket group is read; a non-numeric part makes Convert.ToInt32 throw into the
                // caller's catch.
                string[] dims = utn.DataType.Substring(startIndex + 1, endIndex - 1 - startIndex).Split(',');
                if (dims.Length == 1)
                {
                    abDimensionSettingControl.Dim1.Maximum = Convert.ToInt32(dims[0]) - 1;
                    abDimensionSettingControl.Dim1.Enabled = true;
                    abDimensionSettingControl.Dim2.Enabled = false;
                    abDimensionSettingControl.Dim3.Enabled = false;
                }
                else if (dims.Length == 2)
                {
                    abDimensionSettingControl.Dim1.Maximum = Convert.ToInt32(dims[1]) - 1;
                    abDimensionSettingControl.Dim2.Maximum = Convert.ToInt32(dims[0]) - 1;
                    abDimensionSettingControl.Dim1.Enabled = true;
                    abDimensionSettingControl.Dim2.Enabled = true;
                    abDimensionSettingControl.Dim3.Enabled = false;
                }
                else if (dims.Length == 3)
                {
                    abDimensionSettingControl.Dim1.Maximum = Convert.ToInt32(dims[2]) - 1;
                    abDimensionSettingControl.Dim2.Maximum = Convert.ToInt32(dims[1]) - 1;
                    abDimensionSettingControl.Dim3.Maximum = Convert.ToInt32(dims[0]) - 1;
                    abDimensionSettingControl.Dim1.Enabled = true;
                    abDimensionSettingControl.Dim2.Enabled = true;
                    abDimensionSettingControl.Dim3.Enabled = true;
                }
            }
            else
            {
                abDimensionSettingControl.Dim1.Enabled = false;
                abDimensionSettingControl.Dim2.Enabled = false;
                abDimensionSettingControl.Dim3.Enabled = false;
            }
        }
        #endregion

        #region SetEnableDisableForMicro800Dims
        /// <summary>
        /// Micro800 bounds are written as 'low..high' ranges, and each range sets both Minimum and
        /// Maximum of its spinner, again with Dim1 taken from the last range. For 'INT[0..9,1..4]'
        /// Dim1 gets 1 to 4 and Dim2 gets 0 to 9.
        /// </summary>
        private void SetEnableDisableForMicro800Dims(UserTagName utn, string dataTypeNotContainDim)
        {
            if (utn.DataType.Contains('['))
            {
                int startIndex = utn.DataType.IndexOf('[');
                int endIndex = utn.DataType.IndexOf(']');
                string[] dims = utn.DataType.Substring(startIndex + 1, endIndex - 1 - startIndex).Split(',');
                if (dims.Length == 1)
                {
                    string[] separator = new[] { ".." };
                    string[] values = dims[0].Split(separator, StringSplitOptions.RemoveEmptyEntries);
                    abDimensionSettingControl.Dim1.Maximum = Convert.ToInt32(values[1]);
                    abDimensionSettingControl.Dim1.Minimum = Convert.ToInt32(values[0]);
                    abDimensionSettingControl.Dim1.Enabled = true;
                    abDimensionSettingControl.Dim2.Enabled = false;
                    abDimensionSettingControl.Dim3.Enabled = false;
                }
                else if (dims.Length == 2)
                {
                    string[] separator = new[] { ".." };
                    string[] values = dims[1].Split(separator, StringSplitOptions.RemoveEmptyEntries);
                    abDimensionSettingControl.Dim1.Maximum = Convert.ToInt32(values[1]);
                    abDimensionSettingControl.Dim1.Minimum = Convert.ToInt32(values[0]);
                    values = dims[0].Split(separator, StringSplitOptions.RemoveEmptyEntries);
                    abDimensionSettingControl.Dim2.Maximum = Convert.ToInt32(values[1]);
                    abDimensionSettingControl.Dim2.Minimum = Convert.ToInt32(values[0]);
                    abDimensionSettingControl.Dim1.Enabled = true;
                    abDimensionSettingControl.Dim2.Enabled = true;
                    abDimensionSettingControl.Dim3.Enabled = false;
                }
                else if (dims.Length == 3)
                {
                    string[] separator = new[] { ".." };
                    string[] values = dims[2].Split(separator, StringSplitOptions.RemoveEmptyEntries);
                    abDimensionSettingControl.Dim1.Maximum = Convert.ToInt32(values[1]);
                    abDimensionSettingControl.Dim1.Minimum = Convert.ToInt32(values[0]);
                    values = dims[1].Split(separator, StringSplitOptions.RemoveEmptyEntries);
                    abDimensionSettingControl.Dim2.Maximum = Convert.ToInt32(values[1]);
                    abDimensionSettingControl.Dim2.Minimum = Convert.ToInt32(values[0]);
                    values = dims[0].Split(separator, StringSplitOptions.RemoveEmptyEntries);
                    abDimensionSettingControl.Dim3.Maximum = Convert.ToInt32(values[1]);
                    abDimensionSettingControl.Dim3.Minimum = Convert.ToInt32(values[0]);
                    abDimensionSettingControl.Dim1.Enabled = true;
                    abDimensionSettingControl.Dim2.Enabled = true;
                    abDimensionSettingControl.Dim3.Enabled = true;
                }
            }
            else
            {
                abDimensionSettingControl.Dim1.Enabled = false;
                abDimensionSettingControl.Dim2.Enabled = false;
                abDimensionSettingControl.Dim3.Enabled = false;
            }
        }
        #endregion

        #region SetEnableDisableForBit
        /// <summary>
        /// Enables the bit spinner only under a bit-capable editor filter and for a type with a
        /// known width, setting the highest bit index: 7 for SINT, 15 for INT and SINT(STRING), 31
        /// for DINT. Any other type or filter disables it.
        /// </summary>
        private void SetEnableDisableForBit(string dataTypeNotContainDim)
        {
            string filter = TCEManager.Instance.EditorFilter;
            if (filter == "BIT_R" || filter == "BIT_R_RW" || filter == "BIT_RW" || filter == "ALL")
            {
                switch (dataTypeNotContainDim)
                {
                    case "SINT":
                        abDimensionSettingControl.numericUpDownBit.Maximum = 7;
                        abDimensionSettingControl.numericUpDownBit.Enabled = true;
                        break;
                    case "SINT(STRING)":
                        abDimensionSettingControl.numericUpDownBit.Maximum = 15;
                        abDimensionSettingControl.numericUpDownBit.Enabled = true;
                        break;
                    case "INT":
                        abDimensionSettingControl.numericUpDownBit.Maximum = 15;
                        abDimensionSettingControl.numericUpDownBit.Enabled = true;
                        break;
                    case "DINT":
                        abDimensionSettingControl.numericUpDownBit.Maximum = 31;
                        abDimensionSettingControl.numericUpDownBit.Enabled = true;
                        break;
                    default:
                        abDimensionSettingControl.numericUpDownBit.Enabled = false;
                        break;
                }
            }
            else
            {
                abDimensionSettingControl.numericUpDownBit.Enabled = false;
            }

            // Under the ALL filter the spinner text is cleared, so GetFinalTagName appends no bit
            // unless the user types one.
            if (abDimensionSettingControl.numericUpDownBit.Enabled && string.Equals(TCEManager.Instance.EditorFilter, "ALL"))
            {
                abDimensionSettingControl.numericUpDownBit.ResetText();
            }
        }
        #endregion

        #region SetEnableDisableForMicro800Bit
        /// <summary>
        /// Same rule for Micro800 types: SINT, BYTE and USINT allow bits 0 to 7; UINT, WORD and INT
        /// 0 to 15; DINT, DATE, TIME, UDINT and DWORD 0 to 31.
        /// </summary>
        private void SetEnableDisableForMicro800Bit(string dataTypeNotContainDim)
        {
            string filter = TCEManager.Instance.EditorFilter;
            if (filter == "BIT_R" || filter == "BIT_R_RW" || filter == "BIT_RW" || filter == "ALL")
            {
                switch (dataTypeNotContainDim)
                {
                    case "SINT":
                    case "BYTE":
                    case "USINT":
                        abDimensionSettingControl.numericUpDownBit.Maximum = 7;
                        abDimensionSettingControl.numericUpDownBit.Enabled = true;
                        break;
                    case "UINT":
                    case "WORD":
                    case "INT":
                        abDimensionSettingControl.numericUpDownBit.Maximum = 15;
                        abDimensionSettingControl.numericUpDownBit.Enabled = true;
                        break;
                    case "DINT":
                    case "DATE":
                    case "TIME":
                    case "UDINT":
                    case "DWORD":
                        abDimensionSettingControl.numericUpDownBit.Maximum = 31;
                        abDimensionSettingControl.numericUpDownBit.Enabled = true;
                        break;
                    default:
                        abDimensionSettingControl.numericUpDownBit.Enabled = false;
                        break;
                }
            }
            else
            {
                abDimensionSettingControl.numericUpDownBit.Enabled = false;
            }

            if (abDimensionSettingControl.numericUpDownBit.Enabled && string.Equals(TCEManager.Instance.EditorFilter, "ALL"))
            {
                abDimensionSettingControl.numericUpDownBit.ResetText();
            }
        }
        #endregion

        #region SetRowBackground
        /// <summary>
        /// In dialog mode, paints rows whose type the family's validate helper rejects under the
        /// current editor filter in gray, both normal and selected, and all other rows in black;
        /// without dimension settings rows keep their default colors. It runs for each row just
        /// before that row is painted, so a filter change shows on the next repaint.
        /// </summary>
        private void SetRowBackground(int rowIndex)
        {
            if (abDimensionSettingControl != null)
            {
                UserTagName utn = GetActuallyUTN(rowIndex);
                string dataType = utn.DataType;
                string dataTypeNotContainDim = dataType.Contains('[') ? dataType.Substring(0, dataType.IndexOf('[')) : dataType;
                if (!isMicro800 && ABTagValidateHelper.CheckDataTypeIsSupported(dataTypeNotContainDim, TCEManager.Instance.EditorFilter, false))
                {
                    Rows[rowIndex].DefaultCellStyle.ForeColor = Color.Black;
                    Rows[rowIndex].DefaultCellStyle.SelectionForeColor = Color.Black;
                }
                else if (isMicro800 && ABTagMicro800ValidateHelper.CheckDataTypeIsSupported(dataTypeNotContainDim, TCEManager.Instance.EditorFilter, utn.IsReadOnly, false))
                {
                    Rows[rowIndex].DefaultCellStyle.ForeColor = Color.Black;
                    Rows[rowIndex].DefaultCellStyle.SelectionForeColor = Color.Black;
                }
                else
                {
                    Rows[rowIndex].DefaultCellStyle.ForeColor = Color.Gray;
                    Rows[rowIndex].DefaultCellStyle.SelectionForeColor = Color.Gray;
                }
            }
        }
        #endregion

        #region BeforeExpand
        /// <summary>
        /// Loads the children of the clicked node into the model before ExpandSubRows flattens
        /// them; nothing is loaded for nodes that cannot expand, or that are fully loaded and
        /// already have at least one child.
        /// </summary>
        private void BeforeExpand(DataGridViewCellEventArgs e)
        {
            UserTagName rootUTN = GetRootUTN(e.RowIndex);
            UserTagName utn = GetActuallyUTN(e.RowIndex);
            if (utn != null && utn.IsNeedExpand)
            {
                if (!utn.IsAllExpanded || utn.ChildTagNameList == null || utn.ChildTagNameList.Count == 0)
                {
                    // Children already present are passed to the helper keyed by TagName, along
                    // with the root and the current program key; ToDictionary throws when two
                    // children share a name, and CellClick's catch then logs it.
                    Dictionary<string, UserTagName> preUserUTNDict = new Dictionary<string, UserTagName>();
                    if (utn.ChildTagNameList != null && utn.ChildTagNameList.Count > 0)
                    {
                        preUserUTNDict = utn.ChildTagNameList.ToDictionary(input => input.TagName);
                    }
                    if (isMicro800)
                    {
                        string dataType = utn.DataType;
                        utn.ChildTagNameList = abTagMicro800CommonHelper.GetSubTagNames(rootUTN, utn, dataType, abTagInformation.ProgramDict.ElementAt(scopeComboBox.SelectedIndex).Key, preUserUTNDict);
                    }
                    else
                    {
                        utn.ChildTagNameList = abTagCommonHelper.GetSubTagNames(rootUTN, utn, utn.DataType, abTagInformation.ProgramDict.ElementAt(scopeComboBox.SelectedIndex).Key, preUserUTNDict);
                    }
                    // Marked fully loaded so later expansions reuse the list instead of asking the
                    // helper again.
                    utn.IsAllExpanded = true;
                }
            }
        }
        #endregion

        #region ExpandSubRows
        /// <summary>
        /// Marks the node and its glyph as expanded, records the state, inserts the node's visible
        /// descendants into the cache right after its row, and resets the grid's rows. The first
        /// visible row and column and the selected cell's indexes are saved before the reset and
        /// restored afterwards, each scroll value only if it is still within range.
        /// </summary>
        private void ExpandSubRows(PlusImageValue piv, int rowIndex)
        {
            UserTagName utn = GetActuallyUTN(rowIndex);
            if (utn != null)
            {
                piv.State = PlusState.Minus;
                utn.State = PlusState.Minus;
                SaveExpandState(utn, utn.State);
                InsertDataToCache(utn, rowIndex);


                SuspendLayout();

                int frs = FirstDisplayedScrollingRowIndex;
                int frc = FirstDisplayedScrollingColumnIndex;
                bool isShowSelectCell = SelectedCells.Count > 0;
                int selectedRowIndex = 0;
                int selectedColumnIndex = 0;
                if (isShowSelectCell)
                {
                    selectedRowIndex = SelectedCells[0].RowIndex;
                    selectedColumnIndex = SelectedCells[0].ColumnIndex;
                }

                virtualActive = false;
                Rows.Clear();
                RowCount = GetAllRowCounts();
                
                virtualActive = true;

                if (frs >= 0 && frs < RowCount)
                    FirstDisplayedScrollingRowIndex = frs;
                if (frc >= 0 && frc < ColumnCount)
                    FirstDisplayedScrollingColumnIndex = frc;
                
                // Whatever the grid selects after the reset is cleared, so that only the saved
                // cell is reselected.
                if (SelectedCells.Count > 0)
                {
                    SelectedCells[0].Selected = false;
                }

                if (isShowSelectCell)
                {
                    Rows[selectedRowIndex].Cells[selectedColumnIndex].Selected = true;
                }

                ResumeLayout();
            }
        }
        #endregion

        #region GetDisplayTagNameCache
        /// <summary>
        /// Returns the live list itself, so changes made through it change what every row maps to.
        /// </summary>
        public List<UserTagName> GetDisplayTagNameCache()
        {
            return displayTagNameCache;
        }
        #endregion

        #region CollpaseSubRows
        /// <summary>
        /// Reverses ExpandSubRows: removes the node's shown descendants from the cache, resets the
        /// rows, then moves the saved selection so it still points at the same node or at the
        /// collapsed row.
        /// </summary>
        private void CollpaseSubRows(PlusImageValue piv, int rowIndex)
        {
            piv.State = PlusState.Plus;
            UserTagName utn = GetActuallyUTN(rowIndex);
            if (utn != null)
            {
                utn.State = PlusState.Plus;
                SaveExpandState(utn, utn.State);
                
                SuspendLayout();

                int frs = FirstDisplayedScrollingRowIndex;
                int frc = FirstDisplayedScrollingColumnIndex;
                bool isShowSelectCell = SelectedCells.Count > 0;
                int selectedRowIndex = 0;
                int selectedColumnIndex = 0;
                if (isShowSelectCell)
                {
                    selectedRowIndex = SelectedCells[0].RowIndex;
                    selectedColumnIndex = SelectedCells[0].ColumnIndex;
                }

                int removedCount = DeleteDataFromCache(utn, rowIndex);
                virtualActive = false;
                Rows.Clear();
                RowCount = GetAllRowCounts();
                virtualActive = true;
                
                if (frs >= 0 && frs < RowCount)
                    FirstDisplayedScrollingRowIndex = frs;
                if (frc >= 0 && frc < ColumnCount)
                    FirstDisplayedScrollingColumnIndex = frc;
                if (SelectedCells.Count > 0)
                {
                    SelectedCells[0].Selected = false;
                }
                if (isShowSelectCell)
                {
                    // Example: collapsing row 5 removes rows 6 to 8, so removedCount is 3; a
                    // selection at row 10 moves to 7, one at row 7, inside the removed block,
                    // moves to 5, and one at row 5 or above stays put.
                    if (selectedRowIndex > rowIndex + removedCount)
                        selectedRowIndex -= removedCount;
                    else if (selectedRowIndex > rowIndex)
                        selectedRowIndex = rowIndex;
                    Rows[selectedRowIndex].Cells[selectedColumnIndex].Selected = true;
                }

                ResumeLayout();
            }
        }
        #endregion

        #region GetAllRowCounts
        /// <summary>
        /// Row count equals the number of cached nodes; every row reset sets RowCount from this
        /// value.
        /// </summary>
        private int GetAllRowCounts()
        {
            return displayTagNameCache.Count;
        }
        #endregion

        #region RefreshDisplayCache
        /// <summary>
        /// Rebuilds the display cache from tagNameList under the current filter. While
        /// TCEManager.IsNotUpdateABTagTree is set, the cache is instead taken from TCEManager when
        /// the earlier tag list has the same count, when the used filter is active, or when the
        /// earlier list is empty and the program file combo reads 'MICRO/I'; that path also sets
        /// IsUpdateSelectionForABTag.
        /// </summary>
        private void RefreshDisplayCache()
        {
            if (!TCEManager.Instance.IsNotUpdateABTagTree)
            {
                displayTagNameCache.Clear();
                for (int i = 0; i < tagNameList.Count; i++)
                {
                    AddSubTagsToCache(tagNameList[i], displayTagNameCache);
                }
            }
            else if (TCEManager.Instance.BeforeOpenTCETagNameList.Count == tagNameList.Count ||
                (filterMode == FilterMode.ByUsed) ||
                (TCEManager.Instance.BeforeOpenTCETagNameList.Count == 0 && TCEManager.Instance.ProgramFileComboForTCEEditor == "MICRO/I"))
            {
                // Assigns the list returned by TCEManager to the field rather than filling the
                // existing list.
                displayTagNameCache = TCEManager.Instance.GetDisplayTagNameCache;
                TCEManager.Instance.IsUpdateSelectionForABTag = true;
            }
            else
            {
                displayTagNameCache.Clear();
                for (int i = 0; i < tagNameList.Count; i++)
                {
                    AddSubTagsToCache(tagNameList[i], displayTagNameCache);
                }
            }
        }
        #endregion

        #region AddSubTagsToCache
        /// <summary>
        /// Appends a node and, when it is expanded, its descendants in depth-first order, so the
        /// output matches the tree's row order. The tagNameList parameter is the target list and
        /// hides the field of the same name.
        /// </summary>
        private void AddSubTagsToCache(UserTagName utn, List<UserTagName> tagNameList)
        {
            switch (filterMode)
            {
                case FilterMode.ByUsed:
                case FilterMode.ByUnused:
                    // Used counts are recomputed once per top-level node, from its root, before
                    // that subtree is filtered.
                    if (utn.ParentTag == null)
                        VELRELIN.Core.ABTagValidateHelper.SetSubUserTagNamesUsedCount(utn);
                    // Used mode keeps a node when it or any of its sub-tags is used; unused mode
                    // considers only nodes whose own count is zero.
                    if ((filterMode == FilterMode.ByUsed && (utn.Used > 0 || utn.UsedSubTagCount > 0)) ||
                        (filterMode == FilterMode.ByUnused && utn.Used == 0))
                    {
                        bool isAdd = false;
                        if (filterMode == FilterMode.ByUnused)
                        {
                            // Unused mode loads all children first so it can tell whether every
                            // child is used; a node whose loaded children are all used is dropped,
                            // for example 3 children with UsedSubTagCount 3.
                            ExpandAllSubTagNames(utn);
                            if ((utn.ChildTagNameList != null && utn.ChildTagNameList.Count > 0 && utn.UsedSubTagCount < utn.ChildTagNameList.Count)
                                || (utn.ChildTagNameList != null && utn.ChildTagNameList.Count == 0 && utn.Used == 0))
                            {
                                tagNameList.Add(utn);
                                isAdd = true;
                            }
                        }
                        else
                        {
                            tagNameList.Add(utn);
                            isAdd = true;
                        }

                        // Descendants are added only for an expanded node that was itself added
                        // and still has matching children: used sub-tags in used mode, or fewer
                        // used children than children in unused mode.
                        if (isAdd &&
                            ((utn.State == PlusState.Minus) &&
                             ((filterMode == FilterMode.ByUsed && utn.UsedSubTagCount > 0) || (filterMode == FilterMode.ByUnused && utn.ChildTagNameList != null && utn.UsedSubTagCount < utn.ChildTagNameList.Count)) &&
                             ((utn.ChildTagNameList != null && utn.ChildTagNameList.Count >= 0))))
                        {
                            for (int i = 0; i < utn.ChildTagNameList.Count; i++)
                            {
                                AddSubTagsToCache(utn.ChildTagNameList[i], tagNameList);
                            }
                        }
                    }
                    break;
                case FilterMode.UnFiltered:
                default:
                    // Unfiltered mode adds every node and, for an expanded one, loads its children
                    // before recursing into them.
                    tagNameList.Add(utn);
                    if (utn.State == PlusState.Minus)
                    {
                        ExpandAllSubTagNames(utn);
                        for (int i = 0; i < utn.ChildTagNameList.Count; i++)
                        {
                            AddSubTagsToCache(utn.ChildTagNameList[i], tagNameList);
                        }
                    }
                    break;
            }
        }
        #endregion

        #region ExpandAllSubTagNames
        /// <summary>
        /// Loads a node's children through the helper when none are loaded, or when the node can
        /// expand but is not fully loaded. Existing children are passed keyed by name, and
        /// expandStateDictForStr is passed as well; afterwards the node counts as fully loaded.
        /// </summary>
        private void ExpandAllSubTagNames(UserTagName utn)
        {
            if (utn.ChildTagNameList == null || utn.ChildTagNameList.Count == 0 || (utn.IsNeedExpand && !utn.IsAllExpanded))
            {
                Dictionary<string, UserTagName> preUserUTNDict = new Dictionary<string, UserTagName>();
                if (utn.ChildTagNameList != null && utn.ChildTagNameList.Count > 0)
                {
                    preUserUTNDict = utn.ChildTagNameList.ToDictionary(item => item.TagName);
                }
                if (isMicro800)
                {
                    string dataType = utn.DataType;
                    utn.ChildTagNameList = abTagMicro800CommonHelper.GetSubTagNames(VELRELIN.Core.ABTagMicro800ValidateHelper.GetRootUTN(utn), utn, dataType, abTagInformation.ProgramDict.ElementAt(scopeComboBox.SelectedIndex).Key, preUserUTNDict, expandStateDictForStr);
                }
                else
                {
                    utn.ChildTagNameList = abTagCommonHelper.GetSubTagNames(VELRELIN.Core.ABTagValidateHelper.GetRootUTN(utn), utn, utn.DataType, abTagInformation.ProgramDict.ElementAt(scopeComboBox.SelectedIndex).Key, preUserUTNDict, expandStateDictForStr);
                }
                utn.IsAllExpanded = true;
            }
        }
        #endregion

        #region InsertDataToCache
        /// <summary>
        /// Sorts the node's children with the family's helper, flattens them under the current
        /// filter, and inserts the result right after rowIndex, since the node itself already
        /// occupies rowIndex. ChildTagNameList must be non-null here: the click path loads it in
        /// BeforeExpand and the search path in FindInSubTags.
        /// </summary>
        private void InsertDataToCache(UserTagName utn, int rowIndex)
        {
            List<UserTagName> tempTagNameList = new List<UserTagName>();
            if (isMicro800)
                ABTagMicro800ValidateHelper.SortSubTags(utn);
            else
                ABTagValidateHelper.SortSubTags(utn);
            for (int i = 0; i < utn.ChildTagNameList.Count; i++)
            {
                AddSubTagsToCache(utn.ChildTagNameList[i], tempTagNameList);
            }
            displayTagNameCache.InsertRange(rowIndex + 1, tempTagNameList);
        }
        #endregion

        #region DeleteDataFromCache
        /// <summary>
        /// Removes the rows after rowIndex until it reaches a row at the same level or higher that
        /// is not a direct child; this removes the whole shown subtree. Returns the number of rows
        /// removed.
        /// </summary>
        private int DeleteDataFromCache(UserTagName utn, int rowIndex)
        {
            int count = 0;
            for (int i = rowIndex + 1; i < displayTagNameCache.Count; i++)
            {
                // Example: a node at Level 1 in row 4, with rows 5 to 7 at Levels 2, 3 and 2 and
                // row 8 at Level 1, gives a count of 3.
                if (!ReferenceEquals(displayTagNameCache[i].ParentTag, utn) && displayTagNameCache[i].Level <= utn.Level)
                {
                    break;
                }
                count++;
            }
            displayTagNameCache.RemoveRange(rowIndex + 1, count);
            return count;
        }
        #endregion

        #region GetAllTagNamesUTN
        /// <summary>
        /// Collects names from the node up through its parents, leaf first: a node 'A' under 'Tag1'
        /// yields ['A', 'Tag1'].
        /// </summary>
        private List<string> GetAllTagNamesUTN(UserTagName utn)
        {
            List<string> allTagNamePath = new List<string>();
            allTagNamePath.Add(utn.TagName);
            while (utn.ParentTag != null)
            {
                allTagNamePath.Add(utn.ParentTag.TagName);
                utn = utn.ParentTag;
            }
            return allTagNamePath;
        }
        #endregion

        #region GetAllParentUTN
        /// <summary>
        /// Returns the ancestors nearest first and ending at the root; a top-level node gives an
        /// empty list.
        /// </summary>
        private List<UserTagName> GetAllParentUTN(UserTagName utn)
        {
            List<UserTagName> allParentUTN = new List<UserTagName>();
            while (utn.ParentTag != null)
            {
                allParentUTN.Add(utn.ParentTag);
                utn = utn.ParentTag;
            }
            return allParentUTN;
        }
        #endregion

        #region SaveExpandState
        /// <summary>
        /// Records the state against the matching node of storeTagNameList when one exists,
        /// otherwise against the tag name. An existing entry is overwritten, so repeated toggles
        /// keep only the latest state.
        /// </summary>
        private void SaveExpandState(UserTagName utn, PlusState state)
        {
            UserTagName utnOri = GetStoreUTN(utn);
            if (utnOri != null)
            {
                if (expandStateDict.ContainsKey(utnOri))
                {
                    expandStateDict[utnOri] = state;
                }
                else
                {
                    expandStateDict.Add(utnOri, state);
                }
            }
            else
            {
                if (expandStateDictForStr.ContainsKey(utn.TagName))
                {
                    expandStateDictForStr[utn.TagName] = state;
                }
                else
                {
                    expandStateDictForStr.Add(utn.TagName, state);
                }
            }
        }
        #endregion

        #region FindInSubTags
        /// <summary>
        /// Searches the whole subtree below utn, loading children on demand as BeforeExpand does,
        /// so hidden descendants are found too. Names are lowered with ToLowerInvariant, and
        /// findText must already be lowered, as FindInTree ensures. Forward order tests each child
        /// before its subtree, first child first; backward order walks the children last first and
        /// tests each child after its subtree, giving the nearest earlier match in tree order.
        /// </summary>
        private bool FindInSubTags(UserTagName rootUTN, UserTagName utn, string findText, out UserTagName foundUTN, bool directionForward, bool allTextMode)
        {
            bool found = false;
            foundUTN = null;
            if (utn.IsNeedExpand)
            {
                if (!utn.IsAllExpanded || utn.ChildTagNameList == null || utn.ChildTagNameList.Count == 0)
                {
                    Dictionary<string, UserTagName> preUserUTNDict = new Dictionary<string, UserTagName>();
                    if (utn.ChildTagNameList != null && utn.ChildTagNameList.Count > 0)
                    {
                        preUserUTNDict = utn.ChildTagNameList.ToDictionary(item => item.TagName);
                    }
                    if (isMicro800)
                    {
                        string dataType = utn.DataType;
                        utn.ChildTagNameList = abTagMicro800CommonHelper.GetSubTagNames(rootUTN, utn, dataType, abTagInformation.ProgramDict.ElementAt(scopeComboBox.SelectedIndex).Key, preUserUTNDict);
                    }
                    else
                    {
                        utn.ChildTagNameList = abTagCommonHelper.GetSubTagNames(rootUTN, utn, utn.DataType, abTagInformation.ProgramDict.ElementAt(scopeComboBox.SelectedIndex).Key, preUserUTNDict);
                    }
                    utn.IsAllExpanded = true;
                }
            }
            if (utn.ChildTagNameList != null && utn.ChildTagNameList.Count > 0)
            {
                int index = directionForward ? 0 : utn.ChildTagNameList.Count - 1;
                UserTagName tempUTN = null;
                string tempTagName = string.Empty;
                for (int i = index; 0 <= i && i < utn.ChildTagNameList.Count; )
                {
                    tempUTN = utn.ChildTagNameList[i];
                    tempTagName = tempUTN.TagName.ToLowerInvariant();
                    if (directionForward)
                    {
                        // Partial mode matches when the name contains the text; exact mode matches
                        // only on equality.
                        if ((!allTextMode && tempTagName.Contains(findText))
                            || (allTextMode && string.Equals(tempTagName, findText)))
                        {
                            found = true;
                            foundUTN = tempUTN;
                        }
                        else
                        {
                            found = FindInSubTags(rootUTN, tempUTN, findText, out foundUTN, directionForward, allTextMode);
                        }
                    }
                    else
                    {
                        found = FindInSubTags(rootUTN, tempUTN, findText, out foundUTN, directionForward, allTextMode);
                        if (!found)
                        {
                            if ((!allTextMode && tempTagName.Contains(findText)) || (allTextMode && string.Equals(tempTagName, findText)))
                            {
                                found = true;
                                foundUTN = tempUTN;
                            }
                        }
                    }

                    if (found)
                    {
                        break;
                    }

                    if (directionForward)
                        i++;
                    else
                        i--;
                }
            }
            return found;
        }
        #endregion

        #region SetSelectionForFindUTN
        /// <summary>
        /// Makes the found node visible, scrolls to it and selects only that row. Ancestors are
        /// expanded from the root down, because each expansion puts the next ancestor into the
        /// cache, where the following step looks up its row.
        /// </summary>
        private void SetSelectionForFindUTN(UserTagName foundUTN)
        {
            if (!displayTagNameCache.Contains(foundUTN))
            {
                List<UserTagName> allParentUTN = GetAllParentUTN(foundUTN);
                // GetAllParentUTN lists the nearest parent first, so walking from the end starts
                // at the root; ancestors already expanded are skipped.
                for (int i = allParentUTN.Count - 1; i >= 0; i--)
                {
                    if (allParentUTN[i].State != PlusState.Minus)
                    {
                        DataGridViewCell cell = Rows[displayTagNameCache.IndexOf(allParentUTN[i])].Cells[0];
                        if (cell is DataGridViewPlusImageCell)
                        {
                            PlusImageValue imageValue = cell.Value as PlusImageValue;
                            ExpandSubRows(imageValue, cell.RowIndex);
                        }
                    }
                }
            }

            // Scrolls so the row keeps one row of margin at the bottom: with the first visible row
            // at 10, 20 rows shown and the match at row 35, 10 + 20 < 37, so the first visible row
            // becomes 17. A match above the view is scrolled to directly.
            int rowInTree = displayTagNameCache.IndexOf(foundUTN);
            int lastRowIndex = DisplayedRowCount(true);
            if (FirstDisplayedScrollingRowIndex + lastRowIndex < rowInTree + 2)
            {
                var tempIndex = rowInTree + 2 - lastRowIndex;
                if (Rows.Count > tempIndex)
                    FirstDisplayedScrollingRowIndex = (rowInTree + 2 - lastRowIndex);
            }
            else if (FirstDisplayedScrollingRowIndex > rowInTree)
                FirstDisplayedScrollingRowIndex = rowInTree;
            // ClearSelection runs first so that only the found row stays selected, even when
            // MultiSelect is on.
            ClearSelection();
            Rows[rowInTree].Selected = true;
        }
        #endregion

        #region GetAllDeletedIDs
        /// <summary>
        /// Collects the IDs of used-tag entries whose root node is one of the given tags, testing
        /// membership with List.Contains; an empty or null used-ID map gives an empty list.
        /// </summary>
        private List<int> GetAllDeletedIDs(List<UserTagName> tagNameLists)
        {
            List<int> allDeletedIDs = new List<int>();
            if (abTagInformation.UsedTagIDDict != null && abTagInformation.UsedTagIDDict.Count > 0)
            {
                foreach (UserTagName item in abTagInformation.UsedTagIDDict.Values)
                {
                    UserTagName temp = abTagInformation.IsABMicro800 ? VELRELIN.Core.ABTagMicro800ValidateHelper.GetRootUTN(item) : VELRELIN.Core.ABTagValidateHelper.GetRootUTN(item);
                    if (tagNameLists.Contains(temp))
                    {
                        allDeletedIDs.Add(item.ID);
                    }
                }
            }
            return allDeletedIDs;
        }
        #endregion

        #region GetStoreUTN
        /// <summary>
        /// Maps a node to the node of storeTagNameList with the same name path, walking from the
        /// root name down one ChildTagNameList per level and taking the first entry with each name.
        /// For the path ['A', 'Tag1'] it finds 'Tag1' among the stored roots, then 'A' among its
        /// children. Returns null as soon as a level is missing or has no loaded children.
        /// </summary>
        public UserTagName GetStoreUTN(UserTagName utn)
        {
            List<string> allTagNamePath = GetAllTagNamesUTN(utn);
            List<UserTagName> tagNameList = storeTagNameList;
            UserTagName result = null;
            UserTagName tempUTN = null;
            for (int tagIndex = allTagNamePath.Count - 1; tagIndex >= 0; tagIndex--)
            {
                if (tagNameList.Count <= 0)
                    break;
                tempUTN = tagNameList.FirstOrDefault(item => item != null && string.Equals(item.TagName, allTagNamePath[tagIndex]));
                if (tagIndex == 0)
                    result = tempUTN;
                else
                {
                    if (tempUTN == null || tempUTN.ChildTagNameList == null)
                        break;
                    tagNameList = tempUTN.ChildTagNameList;
                }
            }
            return result;
        }
        #endregion

        #region FindInTree
        /// <summary>
        /// Searches from the selected row, or row 0 when none is selected, through the visible rows
        /// and through each row's subtree via FindInSubTags, stepping forward or backward. Rows
        /// deeper than the last one examined are skipped, because they lie in a subtree already
        /// covered. Returns whether a match was found; the match is selected now, or after the
        /// first paint while the control is still loading.
        /// </summary>
        public bool FindInTree(string findText, bool isDirectionForward, bool isAllTextMode = false)
        {
            bool found = false;
            int currentRow = 0;
            if (SelectedRows.Count > 0)
            {
                currentRow = SelectedRows[0].Index;
            }
            UserTagName utn;
            UserTagName rootUTN = null;
            UserTagName foundUTN = null;
            int tempLevel = int.MaxValue;
            bool isNeedToFindSubTagName = false;
            bool isSkipFindSubTagName = !isDirectionForward;
            // Lowered once here, since FindInSubTags expects lowered text.
            findText = findText.ToLowerInvariant();
            string tempTagName = string.Empty;
            for (int i = currentRow; 0 <= i && i < displayTagNameCache.Count; )
            {
                utn = GetActuallyUTN(i);
                if (utn.Level <= tempLevel || utn.ParentTag == null)
                {
                    // Going backward, a row shallower than the last one examined is an ancestor of
                    // that row; for such rows the subtree search is skipped and only the name test
                    // runs.
                    isNeedToFindSubTagName = isSkipFindSubTagName && tempLevel > utn.Level;
                    tempLevel = utn.Level;
                    tempTagName = utn.TagName.ToLowerInvariant();
                    // Going forward, the row's own name is tested except on the starting row,
                    // which exact mode tests too; that lets the exact search started by
                    // InitSelections match row 0 when nothing is selected.
                    if (isDirectionForward && !(i == currentRow) | isAllTextMode)
                    {
                        if ((!isAllTextMode && tempTagName.Contains(findText)) || (isAllTextMode && string.Equals(tempTagName, findText)))
                        {
                            foundUTN = utn;
                            found = true;
                            break;
                        }
                    }

                    if (!isNeedToFindSubTagName)
                    {
                        rootUTN = GetRootUTN(i);
                        tempTagName = rootUTN.TagName.ToLowerInvariant();
                        // Exact mode searches a subtree only when the text starts with the root's
                        // lowered name, for example 'tag1.a' is searched under root 'Tag1' but not
                        // under 'Tag2'.
                        if (isAllTextMode && findText.StartsWith(tempTagName))
                        {
                            if (FindInSubTags(rootUTN, utn, findText, out foundUTN, isDirectionForward, isAllTextMode))
                            {
                                found = true;
                                break;
                            }
                        }
                        else if (!isAllTextMode && FindInSubTags(rootUTN, utn, findText, out foundUTN, isDirectionForward, isAllTextMode))
                        {
                            found = true;
                            break;
                        }

                    }

                    // Going backward, the name test runs after the subtree search and is never
                    // applied to the starting row.
                    if (!found)
                    {
                        if (!isDirectionForward && i != currentRow)
                        {
                            if ((!isAllTextMode && tempTagName.Contains(findText)) || (isAllTextMode && string.Equals(tempTagName, findText)))
                            {
                                foundUTN = utn;
                                found = true;
                                break;
                            }
                        }
                    }
                }
                if (isDirectionForward)
                    i++;
                else
                    i--;
            }

            // The local foundUTN hides the field, hence this.foundUTN for the deferred case.
            if (foundUTN != null)
            {
                if (isLoadingFirst)
                {
                    this.foundUTN = foundUTN;
                }
                else
                    SetSelectionForFindUTN(foundUTN);
            }
            return found;
        }
        #endregion

        #region RefreshTreeAndKeepSelection
        /// <summary>
        /// Reloads the tree from the given list and reselects rows by tag name. A selected node
        /// named oldTagName is renamed first through the family's helper, so its new name is the
        /// one reselected. Every shown row whose name is in the saved set is selected, at any
        /// level; Micro800 rows also need a matching data type, or, when oldDataType is given, the
        /// saved types must contain it. The first reselected row is scrolled to the top.
        /// </summary>
        public void RefreshTreeAndKeepSelection(List<VELRELIN.ICore.Data.UserTagName> tagNameList, string oldTagName = "", string newTagName = "", string oldDataType = "")
        {
            List<string> selectedTagName = new List<string>();
            List<string> selectedTagDataType = new List<string>();
            bool isFillFirstVisibleRow = false;
            UserTagName actuallyUtn;
            foreach (DataGridViewRow row in SelectedRows)
            {
                actuallyUtn = GetActuallyUTN(row.Index);
                if (!string.IsNullOrEmpty(oldTagName) && string.Equals(actuallyUtn.TagName, oldTagName))
                {
                    if (isMicro800)
                        ABTagMicro800ValidateHelper.RenameTagName(actuallyUtn, newTagName);
                    else
                        ABTagValidateHelper.RenameTagName(actuallyUtn, newTagName);
                }
                selectedTagName.Add(actuallyUtn.TagName);
                selectedTagDataType.Add(actuallyUtn.DataType);
            }

            // The setter rebuilds the cache and resets the rows, which drops the previous
            // selection; that is why names and types were saved above.
            TagNameList = tagNameList;

            ClearSelection();
            for (int i = 0; i < displayTagNameCache.Count; i++)
            {
                if (Rows.Count > i)
                {
                    if (selectedTagName.Contains(displayTagNameCache[i].TagName))
                    {
                        if ((isMicro800 && ((string.IsNullOrEmpty(oldDataType) && selectedTagDataType.Contains(displayTagNameCache[i].DataType)) || (!string.IsNullOrEmpty(oldDataType) && selectedTagDataType.Contains(oldDataType)))) || !isMicro800)
                        {
                            Rows[i].Selected = true;
                            if (!isFillFirstVisibleRow)
                            {
                                isFillFirstVisibleRow = true;
                                FirstDisplayedScrollingRowIndex = i;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region SetFilter
        /// <summary>
        /// Set to UnFiltered in the constructor; AddSubTagsToCache, RefreshDisplayCache and
        /// CellValueNeeded all branch on it.
        /// </summary>
        private FilterMode filterMode;
        /// <summary>
        /// Maps the caption to a mode, where any text other than the two localized captions means
        /// UnFiltered, and rebuilds the cache and rows only when the mode actually changes.
        /// </summary>
        public void SetFilter(string filterText)
        {
            FilterMode tempMode = Common.Defines.FilterMode.UnFiltered;
            if (string.Equals(filterText, usedOnly))
            {
                tempMode = Common.Defines.FilterMode.ByUsed;
            }
            else if (string.Equals(filterText, unUsedOnly))
            {
                tempMode = Common.Defines.FilterMode.ByUnused;
            }
            if (filterMode != tempMode)
            {
                filterMode = tempMode;
                RefreshDisplayCache();

                SuspendLayout();
                virtualActive = false;
                Rows.Clear();
                RowCount = GetAllRowCounts();

                virtualActive = true;

                ResumeLayout();
            }
        }
        #endregion

        #region Get Method
        /// <summary>
        /// Maps a row index to its node; ElementAt throws ArgumentOutOfRangeException for an index
        /// outside the cache.
        /// </summary>
        public UserTagName GetActuallyUTN(int rowIndex)
        {
            return displayTagNameCache.ElementAt(rowIndex);
        }

        /// <summary>
        /// Follows ParentTag links from the row's node to its top-level ancestor; a top-level node
        /// returns itself.
        /// </summary>
        public UserTagName GetRootUTN(int rowIndex)
        {
            UserTagName u = displayTagNameCache.ElementAt(rowIndex);
            while(u != null && u.ParentTag != null)
                u = u.ParentTag;

            return u;
        }
        #endregion

        #region Delete Tags
        /// <summary>
        /// Deletes the selected top-level tags and ignores selected sub-tags. Each selected root is
        /// matched by name in tagNameList and the same index is taken from storeTagNameList,
        /// relying on both lists having the same order. The program's TotalRowCount is reduced by
        /// each removed type's row count from the helper, the IDs of used tags under the removed
        /// roots are handed to AddUnUsedID, and the tree is reloaded with the selection kept.
        /// </summary>
        public void DeleteTag()
        {
            UserTagName currentUserTagName;
            List<UserTagName> utnList = new List<UserTagName>();
            foreach (DataGridViewRow item in SelectedRows)
            {
                currentUserTagName = GetActuallyUTN(item.Index);
                if (currentUserTagName.ParentTag == null)
                {
                    int foundIndex = tagNameList.FindIndex(x => (x.TagName == currentUserTagName.TagName));
                    if (foundIndex >= 0)
                        utnList.Add(storeTagNameList[foundIndex]);
                }
            }
            if (utnList.Count > 0)
            {
                List<int> allDeletedIDs = GetAllDeletedIDs(utnList);
                long deleteTotalRowCount = 0;
                foreach (var utn in utnList)
                {
                    storeTagNameList.Remove(utn);
                    deleteTotalRowCount += isMicro800 ? abTagMicro800CommonHelper.GetTotalRowCount(utn.DataType) : abTagCommonHelper.GetTotalRowCount(utn.DataType);

                }

                // The selected combo item is the ProgramDict key of the current scope.
                string programName = scopeComboBox.SelectedItem.ToString();
                abTagInformation.ProgramDict[programName].TotalRowCount = abTagInformation.ProgramDict[programName].TotalRowCount - deleteTotalRowCount;
                foreach (int id in allDeletedIDs)
                {
                    if (isMicro800)
                        VELRELIN.Core.ABTagMicro800ValidateHelper.AddUnUsedID(abTagInformation, id);
                    else
                        VELRELIN.Core.ABTagValidateHelper.AddUnUsedID(abTagInformation, id);
                }
                RefreshTreeAndKeepSelection(storeTagNameList);
            }

        }
        #endregion

        #region GetFinalTagName
        /// <summary>
        /// Builds the reference text for a row: 'Program:&lt;scope&gt;.' unless the scope is
        /// 'Controller', then the tag name, then in dialog mode the indexes and bit. With scope
        /// 'Main', tag 'Tag1', Dim1 at 3, Dim2 at 1, Dim3 disabled and bit 5, the result is
        /// 'Program:Main.Tag1[1,3].5'. Errors are logged and the text built so far is returned.
        /// </summary>
        public string GetFinalTagName(int rowIndex, bool isIncludeDimSettings = true)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                UserTagName utn = GetActuallyUTN(rowIndex);
                if (!string.Equals(scopeComboBox.SelectedItem.ToString(), "Controller"))
                {
                    sb.Append("Program:");
                    sb.Append(scopeComboBox.SelectedItem.ToString());
                    sb.Append(".");
                }

                sb.Append(utn.TagName);

                if (isIncludeDimSettings && abDimensionSettingControl != null)
                {
                    // ignoreZero is false here, so an index of 0 is still written.
                    sb.Append(GetDimensionString(abDimensionSettingControl.Dim1, abDimensionSettingControl.Dim2, abDimensionSettingControl.Dim3, false));
                    if (abDimensionSettingControl.numericUpDownBit.Enabled)
                    {
                        // A bit is appended when the spinner has text, or always under a filter
                        // other than ALL; under ALL a spinner left empty, as
                        // SetEnableDisableForBit leaves it, adds no bit.
                        if (!string.IsNullOrWhiteSpace(abDimensionSettingControl.numericUpDownBit.Text) || !string.Equals(TCEManager.Instance.EditorFilter, "ALL"))
                        {
                            sb.Append(".");
                            // Invariant culture keeps the number free of locale formatting.
                            sb.Append(abDimensionSettingControl.numericUpDownBit.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogHandler.Instance.AddErrorLog(new ErrorLog(ex.Message, ex.StackTrace));
            }

            return sb.ToString();
        }
        #endregion

        #region GetDimensionString
        /// <summary>
        /// Writes the enabled spinners outermost first, Dim3 then Dim2 then Dim1, as '[a,b,c]'.
        /// With ignoreZero true a zero index is left out; with false any value above -1 counts.
        /// Returns an empty string when no spinner contributes, for example when all are disabled.
        /// </summary>
        public string GetDimensionString(NumericUpDown dim1, NumericUpDown dim2, NumericUpDown dim3, bool ignoreZero = true)
        {
            bool hasSettingDims = false;
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            int minValue = ignoreZero ? 0 : -1;
            if (dim3.Enabled && dim3.Value > minValue)
            {
                hasSettingDims = true;
                sb.Append(((int)dim3.Value) + ",");
            }

            if (dim2.Enabled && dim2.Value > minValue)
            {
                hasSettingDims = true;
                sb.Append(((int)dim2.Value) + ",");
            }

            if (dim1.Enabled && dim1.Value > minValue)
            {
                hasSettingDims = true;
                sb.Append(((int)dim1.Value));
            }

            sb.Append("]");

            if (!hasSettingDims)
                return string.Empty;

            return sb.ToString();
        }
        #endregion

        #region GetMicro800DimensionString
        /// <summary>
        /// Same order, but each entry is a 'from..to' range taken from a pair of spinners and gated
        /// by the 'to' spinner's Enabled flag and value; from 0 to 9 on the first pair alone gives
        /// '[0..9]'.
        /// </summary>
        public string GetMicro800DimensionString(NumericUpDown dim1F, NumericUpDown dim2F, NumericUpDown dim3F, NumericUpDown dim1T, NumericUpDown dim2T, NumericUpDown dim3T, bool ignoreZero = true)
        {
            bool hasSettingDims = false;
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            int minValue = ignoreZero ? 0 : -1;
            if (dim3T.Enabled && dim3T.Value > minValue)
            {
                hasSettingDims = true;
                sb.Append(((int)dim3F.Value).ToString() + ".." + ((int)dim3T.Value).ToString() + ",");
            }

            if (dim2T.Enabled && dim2T.Value > minValue)
            {
                hasSettingDims = true;
                sb.Append(((int)dim2F.Value).ToString() + ".." + ((int)dim2T.Value).ToString() + ",");
            }

            if (dim1T.Enabled && dim1T.Value > minValue)
            {
                hasSettingDims = true;
                sb.Append(((int)dim1F.Value).ToString() + ".." + ((int)dim1T.Value).ToString());
            }

            sb.Append("]");

            if (!hasSettingDims)
                return string.Empty;

            return sb.ToString();
        }
        #endregion

        #region GetMicro800DimensionStringForDataTypeString
        /// <summary>
        /// Variant that covers only the second and third pairs: with Dim3 from 0 to 3 and Dim2 from
        /// 1 to 2 it gives '[0..3,1..2]'.
        /// </summary>
        public string GetMicro800DimensionStringForDataTypeString(NumericUpDown dim2F, NumericUpDown dim3F, NumericUpDown dim2T, NumericUpDown dim3T, bool ignoreZero = true)
        {
            bool hasSettingDims = false;
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            int minValue = ignoreZero ? 0 : -1;
            if (dim3T.Enabled && dim3T.Value > minValue)
            {
                hasSettingDims = true;
                sb.Append(((int)dim3F.Value).ToString() + ".." + ((int)dim3T.Value).ToString() + ",");
            }

            if (dim2T.Enabled && dim2T.Value > minValue)
            {
                hasSettingDims = true;
                sb.Append(((int)dim2F.Value).ToString() + ".." + ((int)dim2T.Value).ToString());
            }

            sb.Append("]");

            if (!hasSettingDims)
                return string.Empty;

            return sb.ToString();
        }
        #endregion
		#region Dispose
        /// <summary>
        /// Main window whose cross-reference button and menu item
        /// scopeComboBox_SelectedIndexChanged enables and disables.
        /// </summary>
        TCEMain tceMain;
        /// <summary>
        /// Detaches the handlers attached in the constructor, drops references to the lists, maps
        /// and controls, disposes whichever helpers exist, and then lets the base grid dispose.
        /// Removing handlers with new delegate instances works because delegates compare equal by
        /// target and method.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            CellValueNeeded -= new DataGridViewCellValueEventHandler(DataGridView_CellValueNeeded);
            CellClick -= new DataGridViewCellEventHandler(DataGridView_CellClick);
            SelectionChanged -= new EventHandler(DataGridView_SelectionChanged);
            
            scopeComboBox.SelectedIndexChanged -= new EventHandler(scopeComboBox_SelectedIndexChanged);

            abDimensionSettingControl = null;
            abTagInformation = null;
            storeTagNameList = null;
            tagNameList = null;
            displayTagNameCache = null;
            scopeComboBox = null;
            expandStateDict = null;
            expandStateDictForStr = null;
            if (abTagCommonHelper != null)
            {
                abTagCommonHelper.Dispose();
                abTagCommonHelper = null;
            }
            if (abTagMicro800CommonHelper != null)
            {
                abTagMicro800CommonHelper.Dispose();
                abTagMicro800CommonHelper = null;
            }
            base.Dispose(disposing);
        }
		#endregion
    }
}
