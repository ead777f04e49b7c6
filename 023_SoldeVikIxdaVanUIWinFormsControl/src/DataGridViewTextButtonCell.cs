/*
 * Renders a grid cell as free text on the left with a push button fixed to its right edge, taking
 * the button's width and caption from the owning DataGridViewTextButtonColumn. GetFormattedValue
 * gives the base button the column caption. Paint draws the cell's own Value as text in the space
 * left of the button, then lets the base class draw the button into the narrowed right strip.
 * GetContentBounds reports that same strip, so painting and content bounds agree, and ShowButton
 * removes the button from both.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SoldeVik.IxdaVan.UI.WinFormsControls {
    public class DataGridViewTextButtonCell : DataGridViewButtonCell {

        /// <summary>
        /// Set to true by the constructor; when false the cell paints only background, divider and
        /// text, and reports empty content bounds.
        /// </summary>
        private bool _showButton;

        public bool ShowButton {
            get => _showButton;
            set {
                if (_showButton == value) {
                    return;
                }

                _showButton = value;
                // Repaints only on an actual change; DataGridView is null while the cell is not
                // attached to a grid, so no repaint is requested then.
                DataGridView?.InvalidateCell(this);
            }
        }

        /// <summary>
        /// Casts OwningColumn, so the cell must sit in a DataGridViewTextButtonColumn; any other
        /// column type makes the cast throw.
        /// </summary>
        private int ButtonWidth => ((DataGridViewTextButtonColumn)OwningColumn).ButtonWidth;

        public DataGridViewTextButtonCell() {
            _showButton = true;
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, System.ComponentModel.TypeConverter valueTypeConverter, System.ComponentModel.TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context) {
            // Ignores the value and returns the column caption, which the base button paints; the
            // cell's own Value is drawn separately in Paint.
            return ((DataGridViewTextButtonColumn)OwningColumn).ButtonCaption;
        }

        protected override Rectangle GetContentBounds(Graphics graphics, DataGridViewCellStyle cellStyle, int rowIndex) {
            if (!ShowButton) {
                return Rectangle.Empty;
            }

            var bounds = base.GetContentBounds(graphics, cellStyle, rowIndex);
            // When the cell is no wider than the button, the whole content area is the button.
            if (bounds.Width <= ButtonWidth) {
                return bounds;
            }

            // Keeps only the rightmost ButtonWidth pixels: for a width of 120 and ButtonWidth 30,
            // X moves right by 90 and Width becomes 30.
            bounds.X += bounds.Width - ButtonWidth;
            bounds.Width = ButtonWidth;
            return bounds;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts) {
            // The text area is drawn only when there is room left of the button and the background
            // part is requested; otherwise cellBounds stays whole and the base class paints the
            // button across the full cell.
            if (cellBounds.Width > ButtonWidth && ((paintParts & DataGridViewPaintParts.Background) == DataGridViewPaintParts.Background)) {
                var cellBackColor = Selected ? cellStyle.SelectionBackColor : cellStyle.BackColor;
                var cellForeColor = Selected ? cellStyle.SelectionForeColor : cellStyle.ForeColor;

                // Фон ячейки
                var textBounds = cellBounds;
                // Trimming one pixel off the right and bottom leaves room for the grid line drawn
                // next.
                --textBounds.Width;
                --textBounds.Height;
                using (Brush brush = new SolidBrush(cellBackColor)) {
                    graphics.FillRectangle(brush, textBounds);
                }

                // Разделитель
                var lineBounds = cellBounds;
                // Shifting the rectangle up and left by one pixel puts its right and bottom edges
                // on the cell's last pixel column and row, where they are drawn in GridColor.
                --lineBounds.X;
                --lineBounds.Y;
                using (Pen pen = new Pen(DataGridView.GridColor)) {
                    graphics.DrawRectangle(pen, lineBounds);
                }

                // Текст ячейки
                if (RowIndex >= 0 && Value != null) {
                    using (var brush = new SolidBrush(cellForeColor)) {
                        using (var format = new StringFormat()) {
                            // Maps the nine cell alignments to horizontal and vertical
                            // StringFormat alignment; any other value keeps the StringFormat
                            // defaults.
                            switch (cellStyle.Alignment) {
                                case DataGridViewContentAlignment.BottomCenter:
                                    format.Alignment = StringAlignment.Center;
                                    format.LineAlignment = StringAlignment.Far;
                                    break;
                                case DataGridViewContentAlignment.BottomRight:
                                    format.Alignment = StringAlignment.Far;
                                    format.LineAlignment = StringAlignment.Far;
                                    break;
                                case DataGridViewContentAlignment.MiddleRight:
                                    format.Alignment = StringAlignment.Far;
                                    format.LineAlignment = StringAlignment.Center;
                                    break;
                                case DataGridViewContentAlignment.BottomLeft:
                                    format.Alignment = StringAlignment.Near;
                                    format.LineAlignment = StringAlignment.Far;
                                    break;
                                case DataGridViewContentAlignment.TopLeft:
                                    format.Alignment = StringAlignment.Near;
                                    format.LineAlignment = StringAlignment.Near;
                                    break;
                                case DataGridViewContentAlignment.TopCenter:
                                    format.Alignment = StringAlignment.Center;
                                    format.LineAlignment = StringAlignment.Near;
                                    break;
                                case DataGridViewContentAlignment.TopRight:
                                    format.Alignment = StringAlignment.Far;
                                    format.LineAlignment = StringAlignment.Near;
                                    break;
                                case DataGridViewContentAlignment.MiddleLeft:
                                    format.Alignment = StringAlignment.Near;
                                    format.LineAlignment = StringAlignment.Center;
                                    break;
                                case DataGridViewContentAlignment.MiddleCenter:
                                    format.Alignment = StringAlignment.Center;
                                    format.LineAlignment = StringAlignment.Center;
                                    break;
                            }

                            // Text stops where the button starts: a 120-pixel cell with
                            // ButtonWidth 30 gives 119 - 30 = 89 pixels of text area.
                            textBounds.Width -= ButtonWidth;
                            try {
                                // Clipping keeps long text from spilling under the button;
                                // ResetClip in finally restores the Graphics even if drawing
                                // throws.
                                graphics.SetClip(textBounds);
                                graphics.DrawString(Value.ToString(), cellStyle.Font, brush, textBounds, format);
                            }
                            finally {
                                graphics.ResetClip();
                            }
                        }
                    }
                }

                // Narrows cellBounds to the button strip, matching GetContentBounds, so the base
                // paint below draws only the button.
                cellBounds.X += cellBounds.Width - ButtonWidth;
                cellBounds.Width = ButtonWidth;
            }

            // Кнопка ячейки
            if (!ShowButton) {
                return;
            }
            // Centers the caption on the button whatever alignment the cell text uses.
            cellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
        }
    }
}
