/*
 * A DataGridView text box cell that, when it holds no value, paints a gray placeholder text in
 * place of the empty content; DataGridViewWatermarkColumn supplies these cells and keeps their
 * WatermarkText in step.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Common.DataViewAutoFilter
{
    public class DataGridViewWatermarkCell : DataGridViewTextBoxCell
    {
        private String watermarkTextValue;

        public String WatermarkText
        {
            get
            {
                return watermarkTextValue;
            }

            set
            {
                watermarkTextValue = value;
            }
        }
        
        /// <summary>
        /// base.Clone does not copy WatermarkText, so it is copied here; otherwise cells cloned
        /// from the column template would lose the placeholder.
        /// </summary>
        public override object Clone()
        {
            DataGridViewWatermarkCell dgvCloned =(DataGridViewWatermarkCell) base.Clone();
            dgvCloned.WatermarkText = WatermarkText;
            return dgvCloned;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds,
            Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState,
            object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            // The placeholder is drawn only outside the designer, when the cell is not being
            // edited (or RowIndex is negative), when WatermarkText has text, and when the value is
            // null, DBNull or an empty string. The style passed in is then changed and
            // formattedValue swapped, so base.Paint does the actual drawing.
            if ((OwningColumn.Site == null ||
                !OwningColumn.Site.DesignMode) &&
                (RowIndex < 0 || !IsInEditMode) &&
                !string.IsNullOrEmpty(WatermarkText) && ( GetValue(rowIndex)==null || GetValue(rowIndex)== DBNull.Value || GetValue(rowIndex).ToString()== string.Empty))
            {
                cellStyle.Font =new Font(cellStyle.Font, FontStyle.Regular);
                cellStyle.ForeColor = Color.Gray;

                formattedValue = WatermarkText;
            }

            base.Paint(graphics, clipBounds,
                cellBounds, rowIndex, cellState, value,
                formattedValue, errorText, cellStyle,
                advancedBorderStyle, paintParts);
        }

    }
     
}
