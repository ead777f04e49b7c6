using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ObriNo.UI.Controls
{
	/// <summary>
	/// User control for displaying text line template.
	/// It consists of cells which can have two colors (background and selected)
	/// depending on that line template has symbol or not.
	/// </summary>
	public class LineTemplateControl : Control
	{
		/// <summary>
		/// Maximal length for the line.
		/// </summary>
		private const int MAX_LINE_LENGTH = 4096;

		/// <summary>
		/// Size of the border around the pixels (in pixels).
		/// </summary>
		private const int BORDER_SIZE = 2;

		/// <summary>
		/// Minimal value for the pixel height (in pixels).
		/// </summary>
		private const int MIN_PIXEL_HEIGHT = 3;


		/// <summary>
		/// Only the first _lineLength bits of _template are shown and returned. Bits beyond that
		/// are kept, so shortening the line by dragging and lengthening it again brings earlier
		/// cells back.
		/// </summary>
		private uint _lineLength;
		private int _pixelHeight;
		/// <summary>
		/// Fixed at MAX_LINE_LENGTH bits and never reallocated.
		/// </summary>
		private readonly BitArray _template;

		// cursor change
		private bool _selectVsplitCursor;

		// materialization of new pixel value
		private bool _pixelsNewValue;
		private bool _lineLengthUpdating;     // updating line length?
		/// <summary>
		/// -1 means no left-button press is being tracked.
		/// </summary>
		private int _lastClickPixel;

		private Pen _pixelBorderPen;
		private SolidBrush _selectedPixelBrush;
		private SolidBrush _unselectedPixelBrush;

		// cached clip rectangle
		private Rectangle _cursorClipRectangle;

		/// <summary>
		/// Gets or sets line length. Default value is 10.
		/// </summary>
		[DefaultValue(10)]
		public uint LineLength
		{
			get { return _lineLength; }
			set
			{
				// LineLength is unsigned, so only the upper bound needs checking; 0 to 4096 are
				// allowed.
				if (value > _template.Length)
				{
					throw new ArgumentOutOfRangeException("value", string.Format("value must be >= 0 and <= {0}", _template.Length));
				}

				_lineLength = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets color of the border of a pixel.
		/// </summary>
		public Color PixelBorderColor
		{
			get { return _pixelBorderPen.Color; }
			set
			{
				if (_pixelBorderPen.Color != value)
				{
					_pixelBorderPen.Color = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets color of the selected pixel.
		/// </summary>
		public Color SelectedPixelColor
		{
			get { return _selectedPixelBrush.Color; }
			set
			{
				if (_selectedPixelBrush.Color != value)
				{
					_selectedPixelBrush.Color = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets color of the unselectes pixel.
		/// </summary>
		public Color UnselectedPixelColor
		{
			get { return _unselectedPixelBrush.Color; }
			set
			{
				if (_unselectedPixelBrush.Color != value)
				{
					_unselectedPixelBrush.Color = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets height of the pixel (in pixels). Default value is 16.
		/// </summary>
		[DefaultValue(16)]
		public int PixelHeight
		{
			get { return _pixelHeight; }
			set
			{
				if (value < MIN_PIXEL_HEIGHT)
				{
					// Values below 3 are raised to 3 rather than rejected.
					value = MIN_PIXEL_HEIGHT;
				}

				if (_pixelHeight != value)
				{
					_pixelHeight = value;
					// The height is the cell height plus a 2-pixel border on each side plus 1, so
					// 16 gives 21.
					Height = _pixelHeight + BORDER_SIZE * 2 + 1;
					Invalidate();
				}
			}
		}

		#region ValueChanged event

		/// <summary>
		/// Occurs when value is changed.
		/// </summary>
		public event EventHandler ValueChanged;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="LineTemplateControl"/> class.
		/// </summary>
		public LineTemplateControl()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.ResizeRedraw, true);

			_lineLength = 10;
			_pixelHeight = 16;
			_lastClickPixel = -1;
			_lineLengthUpdating = false;

			_selectVsplitCursor = false;

			_template = new BitArray(MAX_LINE_LENGTH, false);

			_pixelBorderPen = new Pen(Color.Black);
			// Clones are used because the shared Brushes instances may not have their colour
			// changed or be disposed. The colour setters above rely on this.
			_selectedPixelBrush = (SolidBrush) Brushes.DarkGray.Clone();
			_unselectedPixelBrush = (SolidBrush) Brushes.White.Clone();

			// OnSizeChanged corrects this to the fixed height, which is 21 with the default cell
			// height.
			Height = 20;
		}

		/// <summary>
		/// Raises the ValueChanged event.
		/// </summary>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected void OnValueChanged(EventArgs e)
		{
			EventHandler handler = ValueChanged;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Initializes line template from bit array.
		/// </summary>
		/// <param name="template">Array with template.</param>
		public void InitializeTemplate(BitArray template)
		{
			if (template == null)
			{
				throw new ArgumentNullException("template");
			}

			_template.SetAll(false);
			// Input longer than 4096 bits is cut off, and the line length becomes the number of
			// bits copied.
			int end = Math.Min(_template.Count, template.Count);
			for (var i = 0; i < end; i++)
			{
				_template[i] = template[i];
			}

			_lineLength = (uint) (end > 0 ? end : 0);
			Invalidate();
		}

		/// <summary>
		/// Get new instance of the current template.
		/// </summary>
		/// <returns>New instance of template.</returns>
		public BitArray GetTemplate()
		{
			// Returns a copy sized to the line length, so later edits do not affect it.
			var template = new BitArray((int) _lineLength);
			for (uint i = 0; i < _lineLength; i++)
			{
				template[(int) i] = _template[(int) i];
			}
			return template;
		}

		/// <summary>
		/// Clean'up line template.
		/// </summary>
		public void Clean()
		{
			_template.SetAll(false);
			_lineLength = 0;
			Invalidate();
		}

		#region System.Windows.Forms.Control implementation

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_pixelBorderPen != null)
				{
					_pixelBorderPen.Dispose();
					_pixelBorderPen = null;
				}
				if (_selectedPixelBrush != null)
				{
					_selectedPixelBrush.Dispose();
					_selectedPixelBrush = null;
				}
				if (_unselectedPixelBrush != null)
				{
					_unselectedPixelBrush.Dispose();
					_unselectedPixelBrush = null;
				}
			}
			base.Dispose(disposing);
		}

		// to prevent designer from change of the line template height
		protected override void OnSizeChanged(EventArgs e)
		{
			// Same formula as the PixelHeight setter. Width is left free.
			int fixedHeight = _pixelHeight + BORDER_SIZE * 2 + 1;
			if (Height != fixedHeight)
			{
				Height = fixedHeight;
			}

			base.OnSizeChanged(e);
		}

		#region Mouse implementation

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// apply new pixel value (if clicked)
			if (e.Button == MouseButtons.Left)
			{
				// The cursor stays confined to the control for the whole press. The previous clip
				// is saved and restored in FinishUpdatingLine.
				_cursorClipRectangle = Cursor.Clip;
				Cursor.Clip = RectangleToScreen(ClientRectangle);

				int pixelIndex = GetPixelIndexByPoint(e.Location);
				// A press at or past the end of the line starts dragging the length instead of
				// toggling a cell.
				if (pixelIndex >= _lineLength)
				{
					_lineLengthUpdating = true;
				}
				else if (pixelIndex < _template.Length)
				{
					// The toggled value is remembered so that dragging paints every cell it
					// crosses with the same value.
					_pixelsNewValue = !_template[pixelIndex];
					_template[pixelIndex] = _pixelsNewValue;
					Invalidate();
				}

				_lastClickPixel = pixelIndex;
			}

			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			// cursor may be changed when line length changed
			UpdateCursor(e.Location);

			// apply new pixels values when mouse button is pressed down
			if (e.Button == MouseButtons.Left && _lastClickPixel != -1)
			{
				int pixelIndex = GetPixelIndexByPoint(e.Location);
				if (pixelIndex >= 0 && _lineLengthUpdating)
				{
					// The length follows the cell under the pointer. Pointer X 98 with 16-pixel
					// cells gives (98 - 2) / 16 = 6.
					_lineLength = (uint) pixelIndex;
					Invalidate();
				}
				else if (_lastClickPixel != pixelIndex && pixelIndex >= 0 && pixelIndex < _lineLength)
				{
					// Each cell is set once on entry, and staying inside the same cell does not
					// repaint it.
					_lastClickPixel = pixelIndex;
					if (pixelIndex < _template.Length)
					{
						_template[pixelIndex] = _pixelsNewValue;
						Invalidate();
					}
				}
			}

			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			FinishUpdatingLine();
			base.OnMouseUp(e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			FinishUpdatingLine();
			base.OnLostFocus(e);
		}

		#endregion

		#region Paint implementation

		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			// the OnPaint does the whole job
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;

			using (Brush brush = new SolidBrush(BackColor))
			{
				g.FillRectangle(brush, e.ClipRectangle);
			}

			try
			{
				g.TranslateTransform(BORDER_SIZE, BORDER_SIZE);

				// Draws only cells that fit in the width, plus one partly visible, and that lie
				// within the line length.
				for (int i = 0; i < Width/_pixelHeight + 1; i++)
				{
					if (i >= _lineLength)
					{
						break;
					}

					Brush currentPixel = _template[i] ? _selectedPixelBrush : _unselectedPixelBrush;

					g.FillRectangle(currentPixel, i*_pixelHeight, 0, _pixelHeight, _pixelHeight);
					g.DrawRectangle(_pixelBorderPen, i*_pixelHeight, 0, _pixelHeight, _pixelHeight);
				}
			}
			finally
			{
				g.ResetTransform();
			}

			ControlPaint.DrawBorder3D(g, ClientRectangle, Border3DStyle.Flat);

			// indicator of the line length change (vertical split)
			using (Brush brush = new SolidBrush(Color.FromArgb(206, 219, 253)))
			{
				// The splitter sits just past the last cell. With 10 cells of 16 pixels, its fill
				// starts at X 164 and its frame at X 163.
				g.FillRectangle(brush, _lineLength*_pixelHeight + BORDER_SIZE + (float) BORDER_SIZE, 1, 2,
				                _pixelHeight + BORDER_SIZE);
			}

			// indicator of the line length change (vertical split)
			using (Pen pen = new Pen(Color.FromArgb(124, 159, 211)))
			{
				g.DrawRectangle(pen, _lineLength*_pixelHeight + BORDER_SIZE + (float) BORDER_SIZE/2, 1, BORDER_SIZE + (float) 1,
				                _pixelHeight + BORDER_SIZE);
			}
		}
		#endregion

		#endregion

		/// <summary>
		/// Resets state of updating of template (line length).
		/// </summary>
		private void FinishUpdatingLine()
		{
			// Cursor.Clip reports the screen bounds when nothing is clipped, so the saved
			// rectangle is non-empty after any left press. ValueChanged therefore fires on every
			// release, whether after a toggle or a drag.
			bool changed = _lineLengthUpdating ||
			               _cursorClipRectangle != Rectangle.Empty;

			if (_lineLengthUpdating)
			{
				Cursor = Cursors.Arrow;
				_lastClickPixel = -1;
				_lineLengthUpdating = false;
			}

			if (_cursorClipRectangle != Rectangle.Empty)
			{
				Cursor.Clip = _cursorClipRectangle;
				_cursorClipRectangle = Rectangle.Empty;
			}

			if (changed)
			{
				OnValueChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Updates the cursor by current mouse position.
		/// </summary>
		private void UpdateCursor(Point location)
		{
			// update cursor by current mouse position
			if (IsPointUnderVSplitter(location))
			{
				if (!_selectVsplitCursor)
				{
					Cursor = Cursors.VSplit;
					_selectVsplitCursor = true;
				}
			}
			else
			{
				// During a length drag the split cursor stays, even when the pointer leaves the
				// splitter.
				if (!_lineLengthUpdating && _selectVsplitCursor)
				{
					Cursor = Cursors.Arrow;
					_selectVsplitCursor = false;
				}
			}
		}

		/// <summary>
		/// Gets index of the pixel by mouse position.
		/// </summary>
		/// <param name="location">Current location of mouse pointer.</param>
		/// <returns>Pixel index.</returns>
		private int GetPixelIndexByPoint(Point location)
		{
			// Integer division truncates toward zero, so X 0 and X 1 also map to cell 0.
			return (location.X - BORDER_SIZE)/_pixelHeight;
		}

		/// <summary>
		/// Determines whether is point under line vertical splitter.
		/// </summary>
		private bool IsPointUnderVSplitter(Point location)
		{
			// The hit zone is the open interval of width 4 starting after lineLength*cell + 1.
			// With 10 cells of 16 pixels, that is X 162 to 164.
			return location.X > _lineLength*_pixelHeight + BORDER_SIZE/2 &&
			       location.X < _lineLength*_pixelHeight + BORDER_SIZE/2 + BORDER_SIZE*2;
		}
	}
}
