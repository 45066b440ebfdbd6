using System.ComponentModel;
using System.Windows.Forms;

namespace Common.DataViewAutoFilter
{
    /// <summary>
    /// Column header cell that filters the grid's bound list (IBindingListView) and can list the
    /// column's values for filtering. It keeps the style and value of the header it replaces.
    /// </summary>
    public class DataGridViewAutoFilterColumnHeaderCell : DataGridViewColumnHeaderCell
    {
        private bool automaticSortingEnabled = true;

        public DataGridViewAutoFilterColumnHeaderCell()
        {
            FilteringEnabled = true;
        }

        public DataGridViewAutoFilterColumnHeaderCell(DataGridViewColumnHeaderCell oldHeaderCell) : this()
        {
            this.ContextMenuStrip = oldHeaderCell.ContextMenuStrip;
            this.ErrorText = oldHeaderCell.ErrorText;
            this.Tag = oldHeaderCell.Tag;
            this.ToolTipText = oldHeaderCell.ToolTipText;
            this.Value = oldHeaderCell.Value;
            this.ValueType = oldHeaderCell.ValueType;
            if (oldHeaderCell.HasStyle)
                this.Style = oldHeaderCell.Style;
        }

        public bool FilteringEnabled { get; set; }

        public bool AutomaticSortingEnabled
        {
            get { return automaticSortingEnabled; }
            set
            {
                automaticSortingEnabled = value;
                if (OwningColumn != null)
                    OwningColumn.SortMode = value ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
            }
        }

        /// <summary>
        /// Filter expression of the bound list view (DataView syntax); empty shows every row.
        /// </summary>
        public string CustomFilter
        {
            set
            {
                IBindingListView list = DataGridView == null ? null : DataGridView.DataSource as IBindingListView;
                if (list == null)
                    return;
                // Values written into a row still in edit are committed first, so the filter
                // sees them.
                foreach (object item in list)
                {
                    System.Data.DataRowView row = item as System.Data.DataRowView;
                    if (row != null && row.Row.HasVersion(System.Data.DataRowVersion.Proposed))
                        row.Row.EndEdit();
                }
                list.Filter = value;
            }
        }

        /// <summary>
        /// Drops down the distinct values of the column under the header; picking one filters the
        /// rows to it, and "(All)" clears the filter.
        /// </summary>
        public void ShowDropDownList()
        {
            if (!FilteringEnabled || DataGridView == null || OwningColumn == null)
                return;
            string column = OwningColumn.DataPropertyName.Replace("]", "\\]");
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add("(All)", null, (s, e) => CustomFilter = string.Empty);
            System.Collections.Generic.HashSet<string> values = new System.Collections.Generic.HashSet<string>();
            foreach (DataGridViewRow row in DataGridView.Rows)
            {
                string text = System.Convert.ToString(row.Cells[OwningColumn.Index].Value);
                if (values.Add(text))
                    menu.Items.Add(text, null, (s, e) => CustomFilter = string.Format("[{0}]='{1}'", column, text.Replace("'", "''")));
            }
            System.Drawing.Rectangle rect = DataGridView.GetCellDisplayRectangle(OwningColumn.Index, -1, false);
            menu.Show(DataGridView, rect.Left, rect.Bottom);
        }
    }
}
