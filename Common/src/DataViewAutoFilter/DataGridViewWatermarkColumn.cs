/*
 * A text box column whose cells are DataGridViewWatermarkCell. Its WatermarkText lives on the cell
 * template and is copied into existing cells when it changes.
 */
using System;
using System.Windows.Forms;

namespace Common.DataViewAutoFilter
{
    public class DataGridViewWatermarkColumn: DataGridViewTextBoxColumn
    {
        public DataGridViewWatermarkColumn()
        {
            CellTemplate = new DataGridViewWatermarkCell();
        }

        public string WatermarkText
        {
            get
            {
                // If CellTemplate is replaced with another cell type, both get and set throw here,
                // because the setter reads this getter first.
                if (!(CellTemplate is DataGridViewWatermarkCell))
                    throw new InvalidOperationException("cell template required");

                return ((DataGridViewWatermarkCell)CellTemplate).WatermarkText;
            }
            set
            {
                if (WatermarkText != value)
                {
                    ((DataGridViewWatermarkCell)CellTemplate).WatermarkText = value;

                    if (DataGridView != null)
                    {
                        DataGridViewRowCollection rows = DataGridView.Rows;
                        int rowCount = rows.Count;
                        for (int i = 0; i < rowCount; i++)
                        {
                            // SharedRow reads each row without unsharing it. The text is set on
                            // the cell at this column's Index, and cells of any other type are
                            // skipped.
                            DataGridViewRow row = rows.SharedRow(i);
                            DataGridViewWatermarkCell cell = row.Cells[Index] as DataGridViewWatermarkCell;
                            if (cell != null)
                            {
                                cell.WatermarkText = value;
                            }
                        }
                    }
                }
            }
        }
    }
    
}
