/*
 * Draws a grid cell that shows formatted text and, only on the grid's current cell, a square push
 * button with a triangle along its right edge. Space key and left mouse presses change a private
 * ButtonState flag field through SetButtonState, which invalidates the cell so that Paint redraws
 * the button as pressed or released. Paint, GetContentBounds and OnMouseDown all go through
 * LayoutAndPaint. Its flags choose between drawing and only computing rectangles, and OnMouseDown
 * uses the button rectangle it returns to decide whether a press landed on the button. The owning
 * grid must be a CustomDgv, since its GetBrush and other members are used throughout.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Forms.VisualStyles;
using SoldeVik.AttributeInfo.Independent;

namespace IxdaVan
{
    /// <summary>
    /// Read-only data-grid-view cell that shows its text with a push button on the current cell
    /// </summary>
    class ButtonCell : DataGridViewCell
    {
        public ButtonCell()
            : base()
        {
        }

        /// <summary>
        /// Holds two independent flags: Checked is set while Space is held and Pushed while the
        /// left mouse button is pressed on the button. Either one makes the button paint as
        /// pressed.
        /// </summary>
        private ButtonState buttonState;
        /// <summary>
        /// The cast yields null when the cell is not yet in a grid, which is why most overrides
        /// check it first. It throws InvalidCastException if the hosting grid is not a CustomDgv.
        /// </summary>
        private CustomDgv OwnerGrid
        {
            get
            {
                return (CustomDgv)DataGridView;
            }
        }

        /// <summary>
        /// Reports only the mouse-driven Pushed flag, so a button held down by the Space key alone
        /// reads as not pushed.
        /// </summary>
        internal bool IsPushed
        {
            get
            {
                return (this.buttonState & ButtonState.Pushed) != 0;
            }
        }

        private Type formattedValueType = typeof(string);
        public override Type FormattedValueType
        {
            get
            {
                return this.formattedValueType;
            }
        }

        /// <summary>
        /// Used only as a fallback when the base cell reports no value type, so ValueType never
        /// returns null.
        /// </summary>
        private Type defaultValueType = typeof(object);
        public override Type ValueType
        {
            get
            {
                Type valueType = base.ValueType;
                if (valueType == null)
                {
                    valueType = this.defaultValueType;
                }
                return valueType;
            }
        }

        /// <summary>
        /// The getter always reports true, so the cell stays read-only whatever is assigned. The
        /// setter still forwards to the base so that base state is kept.
        /// </summary>
        [DefaultValue(true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool ReadOnly {
            get {
                return true;
            }
            set {
                base.ReadOnly = value;
            }
        }

        /// <summary>
        /// Does not convert the value to text. Outside a grid it returns null, on the new-row
        /// placeholder an empty string, for values that FieldTypeFormatter.IsEmptyValue treats as
        /// empty or the string "0" it returns "0", and for anything else the ColumnName_Raster
        /// resource string.
        /// </summary>
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            if (OwnerGrid == null)
                return null;
            if (OwnerGrid.Rows[rowIndex].IsNewRow)
                return string.Empty;
            if (FieldTypeFormatter.IsEmptyValue(value) || (value is string && string.Equals((string)value, "0")))
                return "0";
            return SoldeVik.AttributeInfo.Properties.Resources.ColumnName_Raster;
        }

        /// <summary>
        /// Pressing a bare Space sets the Checked flag so the button paints pressed while the key
        /// is held. Space combined with Alt, Ctrl or Shift is left unhandled.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e, int rowIndex)
        {
            if (OwnerGrid != null && e.KeyCode == Keys.Space && !e.Alt && !e.Control && !e.Shift)
            {
                SetButtonState(this.buttonState | ButtonState.Checked, rowIndex);
                e.Handled = true;
            }
        }

        /// <summary>
        /// The Checked flag is cleared even when a modifier is held, so the button never stays
        /// visually pressed. Only a bare Space then raises CellClick followed by CellContentClick.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e, int rowIndex)
        {
            if (OwnerGrid == null || e.KeyCode != Keys.Space)
                return;
            ButtonState state = this.buttonState & ~ButtonState.Checked;
            SetButtonState(state, rowIndex);
            if (e.Alt || e.Control || e.Shift)
                return;
            this.RaiseCellClick(new DataGridViewCellEventArgs(this.ColumnIndex, rowIndex));
            // Re-checks the grid and the indices because CellClick handlers run first and may have
            // removed the grid, the row or the column before the content click is raised.
            if (OwnerGrid != null && this.ColumnIndex < OwnerGrid.Columns.Count && rowIndex < OwnerGrid.Rows.Count)
            {
                this.RaiseCellContentClick(new DataGridViewCellEventArgs(this.ColumnIndex, rowIndex));
            }
            e.Handled = true;
        }

        /// <summary>
        /// Resets every flag when focus leaves the cell, so a button pressed by key or mouse is not
        /// left drawn as pressed.
        /// </summary>
        protected override void OnLeave(int rowIndex, bool throughMouseClick)
        {
            if (OwnerGrid == null || this.buttonState == 0)
                return;
            this.SetButtonState(ButtonState.Normal, rowIndex);
        }

        /// <summary>
        /// Only a left press counts, and only when the cursor is inside the button rectangle. That
        /// rectangle exists only while this cell is the current cell, because LayoutAndPaint sets
        /// contentBounds only in that case.
        /// </summary>
        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            if (OwnerGrid == null || e.Button != MouseButtons.Left)
                return;
            int rowIndex = e.RowIndex;
            Rectangle empty = Rectangle.Empty;
            if (rowIndex >= 0 && OwningColumn != null)
            {
                int index = e.RowIndex;
                DataGridViewCellStyle inheritedStyle = this.GetInheritedStyle(null, index, false);
                // Despite their names, these two are true when the row or column headers are
                // hidden and the grid uses single cell borders. This is the condition
                // AdjustCellBorderStyle uses for drawing the outer edge.
                bool rowHeadersVisible = !OwnerGrid.RowHeadersVisible && OwnerGrid.AdvancedCellBorderStyle.All == DataGridViewAdvancedCellBorderStyle.Single;
                bool columnHeadersVisible = !OwnerGrid.ColumnHeadersVisible && OwnerGrid.AdvancedCellBorderStyle.All == DataGridViewAdvancedCellBorderStyle.Single;
                bool flag = index == this.OwnerGrid.FirstDisplayedScrollingRowIndex;
                bool flag1 = false;
                DataGridViewColumn dataGridViewColumn = OwnerGrid.Columns.GetFirstColumn(DataGridViewElementStates.Visible);
                if (dataGridViewColumn != null)
                {
                    flag1 = this.OwningColumn.Index == dataGridViewColumn.Index;
                }
                bool flag2 = this.OwningColumn.Index == this.OwnerGrid.FirstDisplayedScrollingColumnIndex;
                DataGridViewAdvancedBorderStyle dataGridViewAdvancedBorderStyle = this.AdjustCellBorderStyle(OwnerGrid.AdvancedCellBorderStyle, new DataGridViewAdvancedBorderStyle(), rowHeadersVisible, columnHeadersVisible, flag1, flag);
                Rectangle cellDisplayRectangle = this.OwnerGrid.GetCellDisplayRectangle(this.OwningColumn.Index, index, false);
                // When the first scrolled column is partly scrolled out of view, the display
                // rectangle is widened leftward by the hidden width. The layout then matches the
                // full cell as it is painted.
                if (flag2)
                {
                    cellDisplayRectangle.X = cellDisplayRectangle.X - this.OwnerGrid.FirstDisplayedScrollingColumnHiddenWidth;
                    cellDisplayRectangle.Width = cellDisplayRectangle.Width + this.OwnerGrid.FirstDisplayedScrollingColumnHiddenWidth;
                }
                DataGridViewElementStates dataGridViewElementState = this.CombineStates(this.OwnerGrid.Rows.GetRowState(index)) | this.State;
                // No painting happens here: paint is false and computeButtonBounds is true, so the
                // temporary Graphics serves only for layout. It is disposed in the finally block
                // even if the layout throws.
                Graphics graphic = this.OwnerGrid.CreateGraphics();
                try
                {
                    this.LayoutAndPaint(graphic, cellDisplayRectangle, cellDisplayRectangle, index, dataGridViewElementState, null, null, inheritedStyle, dataGridViewAdvancedBorderStyle, DataGridViewPaintParts.ContentForeground, out empty, false, false, true, false);
                }
                finally
                {
                    if (graphic != null)
                    {
                        graphic.Dispose();
                    }
                }
            }
            // The cursor position is read directly and converted to grid client coordinates rather
            // than taken from the event arguments. If rowIndex is negative, empty stays
            // Rectangle.Empty and the press is ignored.
            if (empty.Contains(OwnerGrid.PointToClient(Control.MousePosition)))
            {
                this.SetButtonState(this.buttonState | ButtonState.Pushed, e.RowIndex);
            }
        }

        /// <summary>
        /// Clears only the mouse-driven Pushed flag, so a Space key still held keeps the button
        /// drawn pressed.
        /// </summary>
        protected override void OnMouseLeave(int rowIndex)
        {
            if (OwnerGrid == null || (buttonState & ButtonState.Pushed) == 0)
                return;
            this.SetButtonState(buttonState & ~ButtonState.Pushed, rowIndex);
        }

        protected override void OnMouseMove(DataGridViewCellMouseEventArgs e)
        {
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Only releases the visual pressed state; this handler raises no click event itself.
        /// </summary>
        protected override void OnMouseUp(DataGridViewCellMouseEventArgs e)
        {
            if (OwnerGrid == null || e.Button != MouseButtons.Left)
                return;
            this.SetButtonState(this.buttonState & ~ButtonState.Pushed, e.RowIndex);
        }

        /// <summary>
        /// Builds layout info at the origin with GetCellLayoutInfo and runs LayoutAndPaint with
        /// computeContentBounds set and paint off. The result is the text bounds over the whole
        /// padded inner area, including the part the button occupies on the current cell.
        /// </summary>
        protected override Rectangle GetContentBounds(Graphics graphics, DataGridViewCellStyle cellStyle, int rowIndex)
        {
            if (cellStyle == null)
            {
                throw new ArgumentNullException("cellStyle");
            }
            if (OwnerGrid == null || rowIndex < 0 || this.OwningColumn == null)
                return Rectangle.Empty;
            object formattedValue = GetFormattedValue(GetValue(rowIndex), rowIndex, ref cellStyle,
                null, null, DataGridViewDataErrorContexts.Formatting);
            DataGridViewAdvancedBorderStyle dataGridViewAdvancedBorderStyle;
            DataGridViewElementStates state;
            Rectangle cellBounds;
            GetCellLayoutInfo(rowIndex, out dataGridViewAdvancedBorderStyle, out state, out cellBounds);
            Rectangle contentBounds;
            return this.LayoutAndPaint(graphics, cellBounds, cellBounds, rowIndex, state,
                formattedValue, null,
                cellStyle, dataGridViewAdvancedBorderStyle, DataGridViewPaintParts.ContentForeground, out contentBounds, true, false, false, false);
        }

        /// <summary>
        /// The raw value parameter is not used; only formattedValue is drawn. All geometry and
        /// drawing are left to LayoutAndPaint with paint set to true.
        /// </summary>
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            if (cellStyle == null)
            {
                throw new ArgumentNullException("cellStyle");
            }
            this.LayoutAndPaint(graphics, clipBounds, cellBounds, rowIndex, cellState, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts, out Rectangle empty, false, false, false, true);
        }

        /// <summary>
        /// Returns text bounds or error-icon bounds, depending on the flags, and reports the button
        /// square through contentBounds. The inner rectangle starts as cellBounds minus borders
        /// and, after the background fill, is reduced further by padding.
        /// </summary>
        private Rectangle LayoutAndPaint(Graphics g, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts, out Rectangle contentBounds, bool computeContentBounds, bool computeErrorIconBounds, bool computeButtonBounds, bool paint)
        {
            contentBounds = Rectangle.Empty;
            Rectangle rectangle = Rectangle.Empty;
            if (paint)
            {
                if ((paintParts & DataGridViewPaintParts.Border) != DataGridViewPaintParts.None)
                {
                    this.PaintBorder(g, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
                }
            }
            // BorderWidths yields left and top widths in X and Y and right and bottom widths in
            // Right and Bottom. So offsetting, then subtracting Right and Bottom, removes all four
            // borders.
            Rectangle rectangle1 = this.BorderWidths(advancedBorderStyle);
            Rectangle rectangle2 = cellBounds;
            rectangle2.Offset(rectangle1.X, rectangle1.Y);
            rectangle2.Width -= rectangle1.Right;
            rectangle2.Height -= rectangle1.Bottom;
            bool row = false;
            DataGridViewCellStyle styleRenderArea = cellStyle;
            // The button appears only when this cell is the grid's current cell, not on every row
            // of the column.
            Point currentCell = this.OwnerGrid.CurrentCellAddress;
            if (currentCell.X == ColumnIndex)
            {
                row = currentCell.Y == rowIndex;
            }
            bool flag = (cellState & DataGridViewElementStates.Selected) != DataGridViewElementStates.None;
            // The selection back color is used only when the cell is selected and the
            // SelectionBackground part was requested. Otherwise the normal back color is used.
            SolidBrush brush = (paintParts & DataGridViewPaintParts.SelectionBackground) == DataGridViewPaintParts.None || !flag ? this.OwnerGrid.GetBrush(styleRenderArea.BackColor) : this.OwnerGrid.GetBrush(styleRenderArea.SelectionBackColor);
            if (paint) {
                if ((paintParts & DataGridViewPaintParts.Background) != DataGridViewPaintParts.None) {
                    Color color = brush.Color;
                    // Only a fully opaque brush fills the background, so a partly transparent back
                    // color leaves what lies under the cell visible. Empty rectangles are skipped.
                    if (color.A == 255 && rectangle2.Width > 0 && rectangle2.Height > 0) {
                        g.FillRectangle(brush, rectangle2);
                    }
                }
            }
            if (cellStyle.Padding != Padding.Empty)
            {
                // In right-to-left layout the right padding is applied as the leading offset
                // instead of the left padding.
                if (this.OwnerGrid.RightToLeft == RightToLeft.Yes)
                {
                    rectangle2.Offset(cellStyle.Padding.Right, cellStyle.Padding.Top);
                }
                else {
                    rectangle2.Offset(cellStyle.Padding.Left, cellStyle.Padding.Top);
                }
                rectangle2.Width = rectangle2.Width - cellStyle.Padding.Horizontal;
                rectangle2.Height = rectangle2.Height - cellStyle.Padding.Vertical;
            }
            if (paint && row)
            {
                // The focus rectangle covers the padded area on the current cell, and only when
                // the grid is focused and shows focus cues.
                if ((paintParts & DataGridViewPaintParts.Focus) != DataGridViewPaintParts.None && this.OwnerGrid.HasFocusCues && this.OwnerGrid.Focused && rectangle2.Width > 0 && rectangle2.Height > 0)
                {
                    ControlPaint.DrawFocusRectangle(g, rectangle2, Color.Empty, brush.Color);
                }
            }
            // Keeps the padded rectangle before the vertical trim, so the error icon is positioned
            // against the full padded area.
            Rectangle rectangle3 = rectangle2;
            // Wrapped text is shifted down 1 px and other text 2 px. The height is cut by that
            // amount plus one, so a height of 20 without wrapping becomes 17, starting 2 px lower.
            int lineAlignment = cellStyle.WrapMode == DataGridViewTriState.True ? 1 : 2;
            rectangle2.Offset(0, lineAlignment);
            rectangle2.Height = rectangle2.Height - (lineAlignment + 1);
            Rectangle textBounds = rectangle2;
            int num = 0;
            // The button is a square on the right edge whose side is the smaller of the height and
            // half the width. For an area 100 by 17, the side is min(17, 50) = 17, the button
            // starts at x + 83, and text keeps 83 px.
            if (row) {
                contentBounds = rectangle2;
                num = Math.Min(rectangle2.Height, rectangle2.Width / 2);
                contentBounds.Offset(rectangle2.Width - num, 0);
                contentBounds.Width = num;
                textBounds.Width -= contentBounds.Width;
            }
            string formattedText = formattedValue as string;
            if (formattedText != null && (paint | computeContentBounds))
            {
                if (rectangle2.Width > 0 && rectangle2.Height > 0)
                {
                    TextFormatFlags textFormatFlag = CellTextLayout.GetTextFormatFlags(this.OwnerGrid.RightToLeft == RightToLeft.Yes, cellStyle.Alignment, cellStyle.WrapMode);
                    if (paint && (paintParts & DataGridViewPaintParts.ContentForeground) != DataGridViewPaintParts.None)
                    {
                        if (row)
                        {
                            // With visual styles the button is drawn by the themed renderer.
                            // Without them it is drawn as a plain control-colored border, inset
                            // while any flag is set and outset otherwise.
                            if (Application.RenderWithVisualStyles)
                            {
                                PushButtonState pushButtonState = PushButtonState.Normal;
                                // Either flag, key-held Checked or mouse-held Pushed, selects the
                                // pressed look.
                                if ((buttonState & (ButtonState.Checked | ButtonState.Pushed)) != ButtonState.Normal)
                                { pushButtonState = PushButtonState.Pressed; }
                                if ((paintParts & DataGridViewPaintParts.Focus) != DataGridViewPaintParts.None && row && this.OwnerGrid.HasFocusCues && this.OwnerGrid.Focused)
                                {
                                    pushButtonState |= PushButtonState.Default;
                                }
                                ButtonRenderer.DrawButton(g, contentBounds, (int)pushButtonState);
                            }
                            else
                            {
                                ButtonBorderStyle buttonBorderStyle = this.buttonState != 0 ? ButtonBorderStyle.Inset : ButtonBorderStyle.Outset;
                                ControlPaint.DrawBorder(g, contentBounds, SystemColors.Control, buttonBorderStyle);
                            }
                            SolidBrush solidBrush = this.OwnerGrid.GetBrush(flag ? cellStyle.SelectionForeColor : cellStyle.ForeColor);
                            // The triangle points right and is inset by a fifth of the button on
                            // each side. For a 17 px square its corners are at (3.4, 3.4), (13.6,
                            // 8.5) and (3.4, 13.6) relative to the button.
                            g.FillPolygon(solidBrush, new PointF[] { new PointF((float)contentBounds.X + (float)contentBounds.Width / 5f, (float)contentBounds.Y + (float)contentBounds.Height / 5f), new PointF((float)contentBounds.X + (float)contentBounds.Width - (float)contentBounds.Width / 5f, (float)contentBounds.Y + (float)contentBounds.Height / 2f), new PointF((float)contentBounds.X + (float)contentBounds.Width / 5f, (float)contentBounds.Y + (float)contentBounds.Height - (float)contentBounds.Height / 5f) });

                        }
                        if ((textFormatFlag & TextFormatFlags.SingleLine) != 0)
                        {
                            // Character wrapping, ellipsis trimming and expanded tabs are only applicable for single line
                            textFormatFlag |= TextFormatFlags.EndEllipsis;
                        }
                        // Text is drawn in textBounds, which on the current cell excludes the
                        // button square, so the text never runs under the button.
                        TextRenderer.DrawText(g, formattedText, cellStyle.Font, textBounds, flag ? cellStyle.SelectionForeColor : cellStyle.ForeColor, textFormatFlag);
                    }
                    else
                    {
                        // This is reached when only measuring: text bounds come from
                        // CellTextLayout over the whole inner rectangle, not over textBounds.
                        rectangle = CellTextLayout.GetTextBounds(rectangle2, formattedText, textFormatFlag, cellStyle);
                    }
                }
            }
            else if (computeErrorIconBounds && !String.IsNullOrEmpty(errorText))
            {
                // This branch runs only when formattedValue is not a string, so a cell with text
                // never returns error-icon bounds from here.
                rectangle = this.GetErrorIconBounds(rectangle3);
            }
            // The error icon is painted against the full padded rectangle, independent of where
            // the text and button were laid out.
            if (this.OwnerGrid.ShowCellErrors && paint) {
                if ((paintParts & DataGridViewPaintParts.ErrorIcon) != DataGridViewPaintParts.None) {
                    this.PaintErrorIcon(g, cellBounds, rectangle3, errorText);
                }
            }
            return rectangle;
        }

        /// <summary>
        /// Gives a 12 by 11 icon 4 px in from the trailing edge (left in right-to-left layout),
        /// centered vertically. A height of 25 puts its top at y + 7. Areas narrower than 20 or
        /// shorter than 19 get no icon.
        /// </summary>
        private Rectangle GetErrorIconBounds(Rectangle cellBounds) {
            if (cellBounds.Width < 20 || cellBounds.Height < 19) {
                return Rectangle.Empty;
            }
            return new Rectangle((this.OwnerGrid.RightToLeft != RightToLeft.Yes) ? (cellBounds.Right - 4 - 12) : (cellBounds.Left + 4), cellBounds.Y + (cellBounds.Height - 11) / 2, 12, 11);
        }

        /// <summary>
        /// Skipping the call when the state is unchanged avoids needless repaints. Otherwise only
        /// this one cell is invalidated, so the next Paint shows the new flags.
        /// </summary>
        private void SetButtonState(ButtonState state, int rowIndex) {
            if (this.buttonState == state) {
                return;
            }
            this.buttonState = state;
            OwnerGrid.InvalidateCell(ColumnIndex, rowIndex);
        }

        /// <summary>
        /// Rebuilds border style, element state and a size-only rectangle at the origin for a cell
        /// that is not being painted. The branches handle, in order, a normal cell, a column
        /// header, a row header and the top-left header.
        /// </summary>
        private void GetCellLayoutInfo(int rowIndex, out DataGridViewAdvancedBorderStyle advancedBorderStyle, out DataGridViewElementStates state, out Rectangle cellBounds) {
            DataGridViewColumn firstColumn;
            int cachedLeftColumnIndex = -1;
            int cachedTopRowIndex = -1;
            bool rowHeadersVisible = !this.OwnerGrid.RowHeadersVisible && this.OwnerGrid.AdvancedCellBorderStyle.All == DataGridViewAdvancedCellBorderStyle.Single;
            bool columnHeadersVisible = !this.OwnerGrid.ColumnHeadersVisible && this.OwnerGrid.AdvancedCellBorderStyle.All == DataGridViewAdvancedCellBorderStyle.Single;
            // Before the grid's handle exists, both cached indices stay -1. The first-column and
            // top-row checks then fail, and the borders are laid out as for an inner cell.
            if (this.OwnerGrid != null && this.OwnerGrid.IsHandleCreated)
            {
                firstColumn = this.OwnerGrid.Columns.GetFirstColumn(DataGridViewElementStates.Visible);
                if (firstColumn != null)
                {
                    cachedLeftColumnIndex = firstColumn.Index;
                }
                cachedTopRowIndex = this.OwnerGrid.Rows.GetFirstRow(DataGridViewElementStates.Visible);
            }
            DataGridViewAdvancedBorderStyle dataGridViewAdvancedBorderStyle = new DataGridViewAdvancedBorderStyle();
            if (rowIndex > -1 && this.OwningColumn != null)
            {
                advancedBorderStyle = this.AdjustCellBorderStyle(OwnerGrid.AdvancedCellBorderStyle, dataGridViewAdvancedBorderStyle, rowHeadersVisible, columnHeadersVisible, this.ColumnIndex == cachedLeftColumnIndex, rowIndex == cachedTopRowIndex);
                state = this.State;
                DataGridViewElementStates rowState = this.OwnerGrid.Rows.GetRowState(rowIndex);
                state = state | this.CombineStates(rowState);
            }
            else if (OwningColumn != null) {
                DataGridViewColumn lastColumn = this.OwnerGrid.Columns.GetLastColumn(DataGridViewElementStates.Visible, DataGridViewElementStates.None);
                bool flag = lastColumn != null && lastColumn.Index == ColumnIndex;
                advancedBorderStyle = this.OwnerGrid.AdjustColumnHeaderBorderStyle(this.OwnerGrid.AdvancedColumnHeadersBorderStyle, dataGridViewAdvancedBorderStyle, this.ColumnIndex == cachedLeftColumnIndex, flag);
                state = OwningColumn.State | State;
            }
            else {
                if (OwningRow != null) {
                    advancedBorderStyle = this.OwningRow.AdjustRowHeaderBorderStyle(this.OwnerGrid.AdvancedRowHeadersBorderStyle, dataGridViewAdvancedBorderStyle, rowHeadersVisible, columnHeadersVisible, rowIndex == cachedTopRowIndex, rowIndex == this.OwnerGrid.Rows.GetLastRow(DataGridViewElementStates.Visible));
                    state = this.OwningRow.GetState(rowIndex) | this.State;
                }
                else {
                    advancedBorderStyle = this.OwnerGrid.AdjustedTopLeftHeaderBorderStyle;
                    state = this.State;
                }
            }
            // The bounds start at (0, 0) with the cell's size, so results from this path are
            // relative to the cell, not to the grid.
            cellBounds = new Rectangle(new Point(0, 0), this.GetSize(rowIndex));
        }

        /// <summary>
        /// ReadOnly, Resizable and Selected carry over if set on either the column or the row.
        /// Displayed, Frozen and Visible carry over only when both have them.
        /// </summary>
        private DataGridViewElementStates CombineStates(DataGridViewElementStates gridViewElementStates)
        {
            DataGridViewElementStates readOnly = DataGridViewElementStates.ReadOnly | DataGridViewElementStates.Resizable | DataGridViewElementStates.Selected;
            DataGridViewElementStates frozen = DataGridViewElementStates.Displayed | DataGridViewElementStates.Frozen | DataGridViewElementStates.Visible;
            return this.OwningColumn.State & readOnly | gridViewElementStates & readOnly | this.OwningColumn.State & frozen & (gridViewElementStates & frozen);
        }

        /// <summary>
        /// Draws pushed buttons through one shared VisualStyleRenderer for the push-button element.
        /// The renderer is created on first use and then reused for every draw.
        /// </summary>
        private class ButtonRenderer {
            private static readonly VisualStyleElement element;
            private static VisualStyleRenderer renderer;

            static ButtonRenderer() {
                ButtonRenderer.element = VisualStyleElement.Button.PushButton.Normal;
            }

            private ButtonRenderer() {
            } 

            public static VisualStyleRenderer Renderer {
                get {
                    if (ButtonRenderer.renderer == null) {
                        ButtonRenderer.renderer = new VisualStyleRenderer(ButtonRenderer.element);
                    }
                    return ButtonRenderer.renderer;
                }
            }

            /// <summary>
            /// SetParameters retargets the shared renderer to the requested part state before each
            /// draw. Drawing is clipped to the current clip bounds, truncated to whole pixels.
            /// </summary>
            public static void DrawButton(Graphics graphics, Rectangle bounds, int state) {
                ButtonRenderer.Renderer.SetParameters(ButtonRenderer.element.ClassName, ButtonRenderer.element.Part, state);
                ButtonRenderer.Renderer.DrawBackground(graphics, bounds, Rectangle.Truncate(graphics.ClipBounds));
            }
        }
    }
}
