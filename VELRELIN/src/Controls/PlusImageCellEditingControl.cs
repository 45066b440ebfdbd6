/*
 * A TextBox that serves as the grid's editing control. The grid reads and writes its text as the
 * formatted value, and PlusValue puts that text back into the PlusImageValue it was given. Any
 * other data in that value is carried through the edit unchanged. Each text change marks the
 * grid's current cell dirty.
 */
using System;
using System.Windows.Forms;

namespace VELRELIN.Controls
{
    /// <summary>
    /// Editing control of a DataGridViewPlusImageCell: a text box that edits the Text of the cell's
    /// PlusImageValue and keeps its level, state and marker.
    /// </summary>
    public class PlusImageCellEditingControl : TextBox, IDataGridViewEditingControl
    {
        private PlusImageValue plusValue = new PlusImageValue();

        public PlusImageValue PlusValue
        {
            get
            {
                // The text box holds the edited text, so the getter copies it into the stored
                // value before returning that same instance.
                plusValue.Text = this.Text;
                return plusValue;
            }
            set
            {
                // A null value is replaced by a new PlusImageValue, so the getter never works on
                // null.
                plusValue = value ?? new PlusImageValue();
                this.Text = plusValue.Text;
            }
        }

        public DataGridView EditingControlDataGridView { get; set; }

        public object EditingControlFormattedValue
        {
            get { return this.Text; }
            set { this.Text = Convert.ToString(value); }
        }

        public int EditingControlRowIndex { get; set; }

        public bool EditingControlValueChanged { get; set; }

        public Cursor EditingPanelCursor
        {
            get { return base.Cursor; }
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            this.Font = dataGridViewCellStyle.Font;
            this.ForeColor = dataGridViewCellStyle.ForeColor;
            this.BackColor = dataGridViewCellStyle.BackColor;
        }

        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            // Masking with KeyCode drops the modifier bits, so Shift+Left still counts as Left.
            // Caret keys stay with the text box, and other keys go to the grid whenever it wants
            // them.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                    return true;
                default:
                    return !dataGridViewWantsInputKey;
            }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            if (selectAll)
                this.SelectAll();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            EditingControlValueChanged = true;
            // Marking the current cell dirty tells the grid an edit is pending. Until the grid
            // sets EditingControlDataGridView, only the flag is set.
            if (EditingControlDataGridView != null)
                EditingControlDataGridView.NotifyCurrentCellDirty(true);
            base.OnTextChanged(e);
        }
    }
}
