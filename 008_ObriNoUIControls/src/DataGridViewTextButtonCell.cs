/*
 * A DataGridView button cell that, when wider than its column's ButtonWidth, draws the cell's
 * value as text on the left and a narrow button at the right edge. The button caption and width
 * both come from the owning column cast to DataGridViewTextButtonColumn, so the cell only works
 * inside such a column. ShowButton turns off both the painted button and its clickable content
 * area, leaving only the text.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace ObriNo.UI.Controls
{
    public class DataGridViewTextButtonCell : DataGridViewButtonCell
    {
        /// <summary>
        /// Starts as true in the constructor.
        /// </summary>
        private bool _showButton;

        public bool ShowButton
        {
            get
            {
                return _showButton;
            }
            set
            {
                if (_showButton != value)
                {
                    _showButton = value;
                    // A cell not yet attached to a grid has nothing to repaint, so invalidation is
                    // skipped.
                    if (this.DataGridView != null)
                        this.DataGridView.InvalidateCell(this);
                }
            }
        }

        /// <summary>
        /// Throws InvalidCastException when the cell sits in a column of another type.
        /// </summary>
        private int ButtonWidth { get { return ((DataGridViewTextButtonColumn)OwningColumn).ButtonWidth; } }
        

        public DataGridViewTextButtonCell()
        {
            _showButton = true;
        }

        /// <summary>
        /// Ignores the cell value and returns the column's caption. The base button painter
        /// therefore labels the button with the caption, while Paint draws the real value as text.
        /// </summary>
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            return ((DataGridViewTextButtonColumn)OwningColumn).ButtonCaption;
        }

        /// <summary>
        /// Content bounds are the clickable button region. They are empty when the button is
        /// hidden, so no part of the cell counts as button content.
        /// </summary>
        protected override Rectangle GetContentBounds(Graphics graphics, DataGridViewCellStyle cellStyle, int rowIndex)
        {
            if (!ShowButton)
                return Rectangle.Empty;

            Rectangle bounds = base.GetContentBounds(graphics, cellStyle, rowIndex);

            // Narrows the content to the rightmost ButtonWidth pixels, e.g. X=10, Width=100,
            // ButtonWidth=20 gives X=90, Width=20. A narrower cell keeps its whole content area.
            if (bounds.Width > ButtonWidth)
            {
                bounds.X = bounds.X + bounds.Width - ButtonWidth;
                bounds.Width = ButtonWidth;
            }

            return bounds;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // The text part is painted only if the cell is wider than the button and the
            // background is being painted. Otherwise the base class paints the whole cell as a
            // button.
            if (cellBounds.Width > ButtonWidth && (paintParts & DataGridViewPaintParts.Background) == DataGridViewPaintParts.Background)
            {
                Color backColor = Selected ? cellStyle.SelectionBackColor : cellStyle.BackColor;
                Color foreColor = Selected ? cellStyle.SelectionForeColor : cellStyle.ForeColor;

                Rectangle cellRect = cellBounds;
                // Shrinking by one pixel keeps the fill off the right and bottom grid lines.
                cellRect.Width -= 1;
                cellRect.Height -= 1;

                using (Brush brush = new SolidBrush(backColor))
                    graphics.FillRectangle(brush, cellRect);

                // The outline is drawn one pixel up and left of the cell, over the grid lines, in
                // the grid colour.
                Rectangle buttonRect = cellBounds;
                buttonRect.X -= 1;
                buttonRect.Y -= 1;

                using (Pen pen = new Pen(DataGridView.GridColor))
                    graphics.DrawRectangle(pen, buttonRect);

                // Draws the cell's own Value rather than formattedValue, because the formatted
                // value is the button caption; RowIndex below 0 skips the shared row.
                if (RowIndex >= 0 && Value != null)
                {
                    using (Brush brush = new SolidBrush(foreColor))
                    {
                        StringFormat strFormat = new StringFormat();

                        // Maps the grid alignment onto StringFormat; any other value keeps the
                        // default near/near placement.
                        switch (cellStyle.Alignment)
                        {
                            case DataGridViewContentAlignment.TopLeft:
                                strFormat.Alignment = StringAlignment.Near;
                                strFormat.LineAlignment = StringAlignment.Near;
                                break;
                            case DataGridViewContentAlignment.TopCenter:
                                strFormat.Alignment = StringAlignment.Center;
                                strFormat.LineAlignment = StringAlignment.Near;
                                break;
                            case DataGridViewContentAlignment.TopRight:
                                strFormat.Alignment = StringAlignment.Far;
                                strFormat.LineAlignment = StringAlignment.Near;
                                break;
                            case DataGridViewContentAlignment.MiddleLeft:
                                strFormat.Alignment = StringAlignment.Near;
                                strFormat.LineAlignment = StringAlignment.Center;
                                break;
                            case DataGridViewContentAlignment.MiddleCenter:
                                strFormat.Alignment = StringAlignment.Center;
                                strFormat.LineAlignment = StringAlignment.Center;
                                break;
                            case DataGridViewContentAlignment.MiddleRight:
                                strFormat.Alignment = StringAlignment.Far;
                                strFormat.LineAlignment = StringAlignment.Center;
                                break;
                            case DataGridViewContentAlignment.BottomLeft:
                                strFormat.Alignment = StringAlignment.Near;
                                strFormat.LineAlignment = StringAlignment.Far;
                                break;
                            case DataGridViewContentAlignment.BottomCenter:
                                strFormat.Alignment = StringAlignment.Center;
                                strFormat.LineAlignment = StringAlignment.Far;
                                break;
                            case DataGridViewContentAlignment.BottomRight:
                                strFormat.Alignment = StringAlignment.Far;
                                strFormat.LineAlignment = StringAlignment.Far;
                                break;
                        }

                        // Removes the button strip from the text area; the clip below keeps long
                        // text from running under the button.
                        cellRect.Width -= ButtonWidth;
                        
                        try
                        {
                            graphics.SetClip(cellRect);
                            graphics.DrawString(Value.ToString(), cellStyle.Font, brush, cellRect, strFormat);
                        }
                        finally
                        {
                            // Resetting in finally restores the full clip even if DrawString
                            // throws, so the base paint below is not clipped.
                            graphics.ResetClip();
                        }
                    }
                }

                // Shrinks cellBounds to the button strip for the base paint, e.g. X=0, Width=120,
                // ButtonWidth=24 gives X=96, Width=24.
                cellBounds.X += cellBounds.Width - ButtonWidth;
                cellBounds.Width = ButtonWidth;
            }

            if (ShowButton)
            {
                // Centres the caption in the button whatever alignment the text used.
                cellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            }
        }
    }
}
