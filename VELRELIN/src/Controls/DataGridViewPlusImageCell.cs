/*
 * A DataGridView column and cell pair that draw each cell as an indented, tree-style row label,
 * with a plus or minus image before the text. The column makes sure its cells are
 * DataGridViewPlusImageCell. Each cell reads a PlusImageValue (state, nesting level, text and
 * flags) and uses it to paint itself and to size itself. Paint and GetPreferredSize use the same
 * indent of (SubLevel + 1) * 11 pixels, so the measured width leaves room for what is drawn. When
 * editing starts, the cell's value is handed to PlusImageCellEditingControl.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using VELRELIN.ICore.Data;

using Properties = TCE.Properties;

namespace VELRELIN.Controls
{
    // Inherit from DataGridViewColumn and define its constructors
    // to take no arguments or {string name, string headerText}
    public class DataGridViewPlusImageColumn : DataGridViewColumn
    {
        public DataGridViewPlusImageColumn()
            : base(new DataGridViewPlusImageCell())
        {
        }
        /// <summary>
        /// Uses the same cell template as the parameterless constructor, then sets the column's
        /// name and header text.
        /// </summary>
        public DataGridViewPlusImageColumn( string name, string headerText )
            : base(new DataGridViewPlusImageCell())
        {
            base.Name       = name;
            base.HeaderText = headerText;
        }
        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // Ensure that the cell used for the template is a DataGridViewPlusImageCell.
                if ((value != null) && !typeof(DataGridViewPlusImageCell).IsAssignableFrom(value.GetType()))
                {
                    throw new InvalidCastException("Must be a DataGridViewPlusImageCell");
                }
                base.CellTemplate = value;
            }
        }
    }

    // Inherit from DataGridViewTextBoxCell, override the
    // InitializeEditingControl method, designate the
    // PlusImageCellEditingControl as the editing control, and
    // ensure that only PlusImageValue values are accepted.
    public class DataGridViewPlusImageCell : DataGridViewTextBoxCell
    {
        public DataGridViewPlusImageCell()
        {
        }

        // The editing control is the PlusImageCellEditingControl.
        public override Type EditType
        {
            get
            {
                // Return the type of the editing control that this cell uses.
                return typeof(PlusImageCellEditingControl);
            }
        }

        public override Type ValueType
        {
            get
            {
                // Return the type of the value that this cell contains.
                return typeof(PlusImageValue);
            }
        }

        // Return the default value of this cell type.
        // Used when a new row is created.
        public override object DefaultNewRowValue
        {
            get
            {
                // Builds a fresh instance on every call, so new rows never share one value object.
                // Its State is the enum default, SubLevel is 0, Text is null and both flags are
                // false.
                return new PlusImageValue();
            }
        }

        /// <summary>
        /// After the base setup, the control gets the cell's PlusImageValue object itself, not its
        /// formatted text. The direct cast throws if Value holds another type; a null Value is
        /// passed on as null.
        /// </summary>
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Set the value of the editing control to the current cell value.
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            ((PlusImageCellEditingControl)this.DataGridView.EditingControl).PlusValue = (PlusImageValue)this.Value;
        }

        //---------------------------------------------------------------------
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // Any value that is not a PlusImageValue, null included, falls to the else branch,
            // which only fills the background.
            PlusImageValue plusImageValue = value as PlusImageValue;

            if (plusImageValue != null)
            {
                Rectangle borderBounds = cellBounds;

                // Indent example: SubLevel 0 gives sl = 1, an 11-pixel indent; SubLevel 2 gives sl
                // = 3, a 33-pixel indent.
                int sl = plusImageValue.SubLevel + 1;

                if (plusImageValue.IsSystemTag)
                {
                    // This changes the whole row's default style, not just this paint. The gray
                    // therefore stays for later paints of every cell in the row.
                    DataGridView.Rows[rowIndex].DefaultCellStyle.BackColor = Color.LightGray;
                }
                // Fills the indent strip with the background colour, because base.Paint only
                // covers the narrowed bounds after the shift below.
                graphics.FillRectangle(new Pen(cellStyle.BackColor).Brush, new Rectangle(cellBounds.X, cellBounds.Y, sl * 11, cellBounds.Height));
                cellBounds.X += sl * 11;
                cellBounds.Width -= sl * 11;

                Rectangle rect = cellBounds;
                // Places the image so that it ends 1 pixel before the shifted text area. For a
                // 9-pixel image with a 33-pixel indent, it spans pixels 23 to 31 of the cell.
                rect.X -= (Properties.Resources.Plus.Width + 1);
                rect.Width  = Properties.Resources.Plus.Width;
                rect.Height = Properties.Resources.Plus.Height;
                // Centres the image vertically. For a 22-pixel cell and a 9-pixel image, (22 - 9)
                // / 2 = 6 pixels down.
                rect.Y += (cellBounds.Height - rect.Height) / 2;

                if (plusImageValue.NeedExpand)
                {
                    // Only Expanded shows Minus. Collapsed and any other state show Plus.
                    switch (plusImageValue.State)
                    {
                        case PlusState.Collapsed:
                            graphics.DrawImage(Properties.Resources.Plus, rect);
                            break;
                        case PlusState.Expanded:
                            graphics.DrawImage(Properties.Resources.Minus, rect);
                            break;
                        default:
                            graphics.DrawImage(Properties.Resources.Plus, rect);
                            break;
                    }
                }
                // If the indent uses up the whole column width, the text is skipped, but the
                // border below is still drawn.
                if (cellBounds.Width > 0)
                {
                    // Passes the value's Text as the formatted value. It also passes an empty
                    // advanced border style, so the border is not drawn inside the narrowed
                    // bounds.
                    base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, plusImageValue.Text, errorText, cellStyle, new DataGridViewAdvancedBorderStyle(), paintParts);
                }
                // The border uses the bounds saved before the shift, so it covers the full cell,
                // indent included.
                base.PaintBorder(graphics, clipBounds, borderBounds, cellStyle, advancedBorderStyle);
            }
            else
            {
                graphics.FillRectangle(new Pen(cellStyle.BackColor).Brush, cellBounds);
            }
        }

        protected override Size GetPreferredSize(Graphics graphics, DataGridViewCellStyle cellStyle, int rowIndex, Size constraintSize)
        {
            Size size = base.GetPreferredSize(graphics, cellStyle, rowIndex, constraintSize);

            // RowIndex is checked on the cell itself, which can be negative, for example on the
            // column's template cell.
            if (this.RowIndex >= 0 && this.ColumnIndex >= 0)
            {
                // The indent is measured from the value in the row's first cell, not from this
                // cell.
                PlusImageValue plusImageValue = this.DataGridView.Rows[rowIndex].Cells[0].Value as PlusImageValue;

                if (plusImageValue != null)
                {
                    size.Width += (plusImageValue.SubLevel + 1) * 11;
                }
            }
            return size;
        }
    }

    //---------------------------------------------------------------------    
    /// <summary> Represents a PlusImage instance. </summary>
    public class PlusImageValue
    {
        /// <summary>
        /// These are plain backing fields. No value is checked, so a SubLevel of -1 gives a zero
        /// indent, and lower values give a negative indent in Paint.
        /// </summary>
        private PlusState state;
        private int       subLevel;
        private string    text;
        private bool      needExpand;
        private bool      isSystemTag;

        public PlusState State
        {
            get 
            {
                return state; 
            }
            set 
            {
                state = value; 
            }
        }

        public int SubLevel
        {
            get 
            {
                return subLevel; 
            }
            set 
            {
                subLevel = value; 
            }
        }

        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }

        public bool NeedExpand
        {
            get
            {
                return needExpand;
            }
            set
            {
                needExpand = value;
            }
        }

        public bool IsSystemTag
        {
            get
            {
                return isSystemTag;
            }
            set
            {
                isSystemTag = value;
            }
        }

        public PlusImageValue()
        {
        }

        public PlusImageValue( PlusState state, int level, string text, bool needExpand, bool isSystemTag )
        {
            this.state       = state;
            this.subLevel    = level;
            this.text        = text;
            this.needExpand  = needExpand;
            this.isSystemTag = isSystemTag;
        }

        /// <summary>
        /// The grid's default formatting shows this text, and it returns null when Text was never
        /// set.
        /// </summary>
        public override string ToString()
        {
            return text;
        }
    }
}
