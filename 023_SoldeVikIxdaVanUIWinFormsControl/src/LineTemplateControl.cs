/*
 * Edits a bit pattern shown as a row of square cells whose side is PixelHeight. The pattern is
 * backed by a fixed 4096-bit array, of which only the first _lineLength bits are drawn and
 * exported. A left press on a cell toggles it, and dragging paints that same new value over the
 * other cells it crosses. A press at or past the end of the line instead starts a drag that moves
 * the end marker. Mouse release or loss of focus ends the gesture, restores the saved cursor clip
 * and raises ValueChanged. The control's height is locked to the cell size plus its border.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SoldeVik.IxdaVan.UI.WinFormsControls
{
    public class LineTemplateControl : Control
    {
        /// <summary>
        /// Capacity of _template; LineLength can never be set above this.
        /// </summary>
        private const int MAX_LINE_LENGTH = 4096;
        /// <summary>
        /// Inset between the control edge and cell 0, used the same way in painting and in hit
        /// testing.
        /// </summary>
        private const int BORDER_SIZE = 2;
        private const int MIN_PIXEL_HEIGHT = 3;
        /// <summary>
        /// Count of leading bits that are drawn and returned by GetTemplate. Shortening the line by
        /// dragging keeps the hidden bits, so lengthening it again shows them unchanged.
        /// </summary>
        private uint _lineLength;
        private int _pixelHeight;
        private readonly BitArray _template;
        /// <summary>
        /// Tracks whether the VSplit cursor is currently set, so UpdateCursor does not reassign the
        /// cursor on every mouse move.
        /// </summary>
        private bool _selectVsplitCursor;
        /// <summary>
        /// Value painted into each cell during a drag; it is the inverse of the first clicked cell.
        /// </summary>
        private bool _pixelsNewValue;
        /// <summary>
        /// True from a press at or past the line end until FinishUpdatingLine runs.
        /// </summary>
        private bool _lineLengthUpdating;
        /// <summary>
        /// Cell hit last during the current press, or -1 when no press has been recorded. It stops
        /// a drag from repainting the same cell.
        /// </summary>
        private int _lastClickPixel;
        private Pen _pixelBorderPen;
        private SolidBrush _selectedPixelBrush;
        private SolidBrush _unselectedPixelBrush;
        /// <summary>
        /// Clip in effect before the press, restored on release. Rectangle.Empty means there is
        /// nothing to restore.
        /// </summary>
        private Rectangle _cursorClipRectangle;

        /// <summary>
        /// Get/Set the length of line on item control. Take values in range 0..4096
        /// </summary>
        [DefaultValue(10)]
        public uint LineLength
        {
            get { return this._lineLength; }
            set
            {
                // The allowed range is 0..4096 because uint excludes negatives; 5000, for example,
                // throws.
                if (value > this._template.Length)
                {
                    throw new ArgumentOutOfRangeException("value", string.Format("value must be >= 0 and <= {0}", this._template.Length));
                }

                this._lineLength = value;
                // No equality check is made and ValueChanged is not raised here; only mouse
                // gestures raise it.
                Invalidate();
            }
        }

        /// <summary>
        /// Get/Set the color of pixel's border
        /// </summary>
        public Color PixelBorderColor
        {
            get { return this._pixelBorderPen.Color; }
            set
            {
                if (this._pixelBorderPen.Color == value)
                {
                    return;
                }

                this._pixelBorderPen.Color = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Get/Set the color of selected pixel
        /// </summary>
        public Color SelectedPixelColor
        {
            get { return this._selectedPixelBrush.Color; }
            set
            {
                if (this._selectedPixelBrush.Color == value)
                {
                    return;
                }

                this._selectedPixelBrush.Color = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Get/Set the color of unselected pixel
        /// </summary>
        public Color UnselectedPixelColor
        {
            get { return this._unselectedPixelBrush.Color; }
            set
            {
                if (this._unselectedPixelBrush.Color == value)
                {
                    return;
                }

                this._unselectedPixelBrush.Color = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Get/Set height of single pixel (less that <see cref="MIN_PIXEL_HEIGHT"/> are not taking into account)
        /// </summary>
        [DefaultValue(16)]
        public int PixelHeight
        {
            get { return this._pixelHeight; }
            set
            {
                // Values below the minimum are clamped rather than rejected, so 1 becomes 3.
                if (value < MIN_PIXEL_HEIGHT)
                {
                    value = MIN_PIXEL_HEIGHT;
                }

                if (this._pixelHeight == value)
                {
                    return;
                }

                this._pixelHeight = value;
                // With the default of 16 this gives 16 + 4 + 1 = 21 px, the same formula
                // OnSizeChanged enforces.
                Height = this._pixelHeight + 2 * BORDER_SIZE + 1;
                Invalidate();
            }
        }

        /// <summary>
        /// Occurs when value of the current control is changed.
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Construct new instance of <see cref="LineTemplateControl"/>.
        /// </summary>
        public LineTemplateControl()
        {
            // OnPaintBackground is left empty, so OnPaint fills the background itself under double
            // buffering.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer,
                    true);
            this._lineLength = 10;
            this._pixelHeight = 16;
            this._lastClickPixel = -1;
            this._template = new BitArray(MAX_LINE_LENGTH, false);
            this._pixelBorderPen = new Pen(Color.Black);
            // The brushes are cloned because the shared Brushes instances cannot have their Color
            // changed, and the colour setters above modify these brushes in place.
            this._selectedPixelBrush = (SolidBrush)Brushes.DarkGray.Clone();
            this._unselectedPixelBrush = (SolidBrush)Brushes.White.Clone();
            // Setting Height triggers OnSizeChanged, which replaces 20 with 16 + 4 + 1 = 21. It
            // can do this because _pixelHeight is assigned first.
            Height = 20;
        }

        /// <summary>
        ///  Call method which is raised when ValueChanged event occurred.
        /// </summary>
        /// <param name="e">Information about event.</param>
        protected virtual void OnValueChanged(EventArgs e)
        {
            EventHandler handler = ValueChanged;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Initializes template of line.
        /// </summary>
        /// <param name="template">Template vector.</param>
        public void InitializeTemplate(BitArray template)
        {
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }

            // Bits beyond the new input are cleared, so earlier content does not reappear when the
            // line is lengthened.
            this._template.SetAll(false);
            // Input longer than 4096 bits is truncated. A 12-bit input copies 12 bits and sets the
            // line length to 12. ValueChanged is not raised.
            int itemsToCopy = Math.Min(this._template.Count, template.Count);
            for (int i = 0; i < itemsToCopy; i++)
            {
                this._template[i] = template[i];
            }

            this._lineLength = (uint)(itemsToCopy > 0 ? itemsToCopy : 0);
            Invalidate();
        }

        /// <summary>
        /// Extracts template of line from the current object.
        /// </summary>
        /// <returns>Template as BitArray.</returns>
        public BitArray GetTemplate()
        {
            // A new array is returned, so callers cannot change the control's bits through it; a
            // line length of 0 gives an empty array.
            var resTemplate = new BitArray((int)this._lineLength);
            for (int i = 0; i < this._lineLength; i++)
            {
                resTemplate[i] = this._template[i];
            }

            return resTemplate;
        }

        /// <summary>
        /// Cleans template.
        /// </summary>
        public void Clean()
        {
            this._template.SetAll(false);
            // With length 0, the end marker is drawn at the left edge.
            this._lineLength = 0;
            Invalidate();
        }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        /// <param name="disposing"><see cref="Dispose"/>.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this._pixelBorderPen != null)
                {
                    // The pen and brushes are owned by this control; they are nulled so a second
                    // Dispose skips them.
                    this._pixelBorderPen.Dispose();
                    this._pixelBorderPen = null;
                }

                if (this._selectedPixelBrush != null)
                {
                    this._selectedPixelBrush.Dispose();
                    this._selectedPixelBrush = null;
                }

                if (this._unselectedPixelBrush != null)
                {
                    this._unselectedPixelBrush.Dispose();
                    this._unselectedPixelBrush = null;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Called when size of the current control changed.
        /// </summary>
        /// <param name="e"><see cref="OnSizeChanged"/>.</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            int desiredHeight = this._pixelHeight + 2 * BORDER_SIZE + 1;
            if (Height != desiredHeight)
            {
                // Any size the layout requests is overridden; only the width can change freely.
                Height = desiredHeight;
            }

            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Called when mouse button pressed.
        /// <see cref="OnMouseDown"/>.
        /// </summary>
        /// <param name="e"><see cref="OnMouseDown"/>.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this._cursorClipRectangle = Cursor.Clip;
                // The mouse is confined to the control's client area on screen until
                // FinishUpdatingLine restores the saved clip.
                Cursor.Clip = RectangleToScreen(ClientRectangle);
                int pixelIndex = GetPixelIndexByPoint(e.Location);
                // With 10 cells of 16 px, x from 162 onward gives index 10 or more. That press
                // starts a length drag and toggles nothing.
                if (pixelIndex >= this._lineLength)
                {
                    this._lineLengthUpdating = true;
                }
                else if (pixelIndex < this._template.Length)
                {
                    // The new value is the inverse of the pressed cell and is reused for every
                    // cell the drag crosses.
                    this._pixelsNewValue = !this._template[pixelIndex];
                    this._template[pixelIndex] = this._pixelsNewValue;
                    Invalidate();
                }

                // Recorded in both branches so that OnMouseMove's -1 check lets the drag continue.
                this._lastClickPixel = pixelIndex;
            }

            base.OnMouseDown(e);
        }

        /// <summary>
        /// Called when mouse moved over the cintrol
        /// <see cref="OnMouseMove"/>.
        /// </summary>
        /// <param name="e"><see cref="OnMouseMove"/>.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // The cursor is updated on every move, whether or not a button is held.
            UpdateCursor(e.Location);
            if (e.Button == MouseButtons.Left && this._lastClickPixel != -1)
            {
                int pixelIndex = GetPixelIndexByPoint(e.Location);
                if (pixelIndex >= 0 && this._lineLengthUpdating)
                {
                    // The end of the line snaps to the cell under the cursor: x = 100 with 16 px
                    // cells gives (100 - 2) / 16 = 6 cells.
                    this._lineLength = (uint)pixelIndex;
                    Invalidate();
                }
                else if (this._lastClickPixel != pixelIndex && pixelIndex >= 0 && pixelIndex < this._lineLength)
                {
                    this._lastClickPixel = pixelIndex;
                    if (pixelIndex < this._template.Length)
                    {
                        this._template[pixelIndex] = this._pixelsNewValue;
                        Invalidate();
                    }
                }
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Called when mouse button has been released.
        /// <see cref="OnMouseUp"/>.
        /// </summary>
        /// <param name="e"><see cref="OnMouseUp"/>.</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Releasing the button and losing focus both end the gesture the same way.
            FinishUpdatingLine();
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Called when the current control lost focus.
        /// </summary>
        /// <param name="e"><see cref="OnLostFocus"/>.</param>
        protected override void OnLostFocus(EventArgs e)
        {
            FinishUpdatingLine();
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Does not perform any action.
        /// </summary>
        /// <param name="pevent"><see cref="OnPaintBackground"/>.</param>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        /// <summary>
        /// Handles paining.
        /// </summary>
        /// <param name="e"><see cref="OnPaint"/>.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics gr = e.Graphics;
            using (Brush backBrush = new SolidBrush(BackColor))
            {
                // Because OnPaintBackground does nothing, the clip area is filled with BackColor
                // here.
                gr.FillRectangle(backBrush, e.ClipRectangle);
            }

            try
            {
                // Cell 0 is drawn at (BORDER_SIZE, BORDER_SIZE), matching the offset subtracted in
                // GetPixelIndexByPoint.
                gr.TranslateTransform(BORDER_SIZE, BORDER_SIZE);
                // At most as many cells as fit in the width plus one partial cell are drawn: a
                // width of 100 with 16 px cells allows up to 7.
                for (int i = 0; i < Width / this._pixelHeight + 1; i++)
                {
                    if (i >= this._lineLength)
                    {
                        break;
                    }

                    var brush = this._template[i] ? this._selectedPixelBrush : this._unselectedPixelBrush;
                    gr.FillRectangle(brush, i * this._pixelHeight, 0, this._pixelHeight, this._pixelHeight);
                    gr.DrawRectangle(this._pixelBorderPen, i * this._pixelHeight, 0, this._pixelHeight, this._pixelHeight);
                }
            }
            finally
            {
                // The transform is reset so the border and end marker below use client
                // coordinates.
                gr.ResetTransform();
            }

            ControlPaint.DrawBorder3D(gr, ClientRectangle, Border3DStyle.Flat);

            using (Brush vsplitBrush = new SolidBrush(Color.FromArgb(206, 219, 253)))
            {
                // The end-marker bar starts right after the last cell: 10 cells of 16 px put it at
                // x = 164, 2 px wide and PixelHeight + 2 tall.
                gr.FillRectangle(vsplitBrush, this._lineLength * this._pixelHeight + BORDER_SIZE + BORDER_SIZE, 1, 2, this._pixelHeight + 2);
            }

            using (Pen pen = new Pen(Color.FromArgb(124, 159, 211)))
            {
                // The outline starts 1 px left of the filled bar and is 3 px wide, enclosing it.
                gr.DrawRectangle(pen, this._lineLength * this._pixelHeight + BORDER_SIZE + 1, 1, 3, this._pixelHeight + 2);
            }
        }

        /// <summary>
        /// Ends updating and calls <see cref="ValueChanged"></see>
        /// </summary>
        private void FinishUpdatingLine()
        {
            // A non-empty saved clip also counts, so a release after simply toggling cells raises
            // ValueChanged too, not only a length drag.
            bool invalidate = this._lineLengthUpdating || this._cursorClipRectangle != Rectangle.Empty;
            if (this._lineLengthUpdating)
            {
                Cursor = Cursors.Arrow;
                // Reset only after a length drag; after toggling, the last cell index stays until
                // the next press overwrites it.
                this._lastClickPixel = -1;
                this._lineLengthUpdating = false;
            }

            if (this._cursorClipRectangle != Rectangle.Empty)
            {
                // The clip is put back as it was before the press, then marked empty so a second
                // call does nothing.
                Cursor.Clip = this._cursorClipRectangle;
                this._cursorClipRectangle = Rectangle.Empty;
            }

            if (!invalidate)
            {
                return;
            }

            OnValueChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Updates cursor and enables updating control's value.
        /// </summary>
        /// <param name="location">Location of the mouse's cursor.</param>
        private void UpdateCursor(Point location)
        {
            if (IsPointUnderVSplitter(location))
            {
                if (this._selectVsplitCursor)
                {
                    return;
                }

                Cursor = Cursors.VSplit;
                this._selectVsplitCursor = true;
            }
            else
            {
                // During a length drag the VSplit cursor is kept even after the mouse leaves the
                // marker zone.
                if (this._lineLengthUpdating || !this._selectVsplitCursor)
                {
                    return;
                }

                Cursor = Cursors.Arrow;
                this._selectVsplitCursor = false;
            }
        }

        /// <summary>
        /// Retrieves pixel's index from mouse's cursor position.
        /// </summary>
        /// <param name="location">Location of the mouse's cursor.</param>
        /// <returns>Pixel's index.</returns>
        private int GetPixelIndexByPoint(Point location)
        {
            // Integer division maps x to a cell: x = 37 with 16 px cells gives (37 - 2) / 16 = 2.
            return (location.X - BORDER_SIZE) / this._pixelHeight;
        }

        /// <summary>
        /// Verifies, is the specific point is situated over splitter.
        /// </summary>
        /// <param name="location">Point</param>
        /// <returns>True in the case when the point is situated over splitter. Otherwise false.</returns>
        private bool IsPointUnderVSplitter(Point location)
        {
            const int epsilon = 2;
            // BORDER_SIZE / 2 is 1, so the zone is x strictly between L*h + 1 and L*h + 5. With 10
            // cells of 16 px, that is x = 162..164, the same x where OnMouseDown starts a length
            // drag.
            return location.X > this._lineLength * this._pixelHeight + BORDER_SIZE / 2 &&
                   location.X < this._lineLength * this._pixelHeight + BORDER_SIZE / 2 + epsilon * 2;
        }
    }
}
