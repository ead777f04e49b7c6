/*
 * A 3 by 3 grid of rounded buttons in which each cell holds a priority from 0 to MaxPriority-1. A
 * left click on a cell adds one to its priority, wraps back to 0 at the top, and repaints only
 * that cell. OnPaint fills each cell with a gradient that starts at the color its priority selects
 * from _buttonColors and ends at ButtonBackColor, then writes the number in the middle. Whenever
 * MaxPriority or Priopities is set, the priorities are clamped into range, and changing
 * MaxPriority also resizes the color table so every lookup stays in range. The control's width is
 * forced to equal its height.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Diagnostics.CodeAnalysis;

namespace SoldeVik.IxdaVan.UI.WinFormsControls
{
	public class PlacementControl : UserControl
	{
		#region Constants
		const int _BORDER_WIDTH = 3;
		const int _DIMENSION = 3;
		#endregion Constants

		#region Fields
		int _splitSize
		  ,	_maxPriority;

		/// <summary>
		/// One priority per cell in row-major order (index = row * 3 + column), used as an index
		/// into _buttonColors.
		/// </summary>
		int[] _priopities;
		/// <summary>
		/// Indexed by priority, so its length is kept equal to MaxPriority by UpdateButtonsColors
		/// and the ButtonColors setter.
		/// </summary>
		Color[] _buttonColors;
		Color _buttonBackColor;
		Pen _buttonBorderPen;
		readonly StringFormat _centeredStringFormat;
		float _angle = 90f;
		#endregion fields

		#region Properties
		public float Angle
		{
			get { return _angle; }
			set
			{
				if (_angle == value)
					return;

				_angle = value;
				Invalidate();
			}
		}

		public int MaxPriority
		{
			get { return _maxPriority; }
			set
			{
				// Priorities are clamped first and the color table is resized second, so each cell
				// still points at a valid color.
				if (value < 0)
					throw new ArgumentException("value must be more or equal to zero");

				if (_maxPriority == value)
					return;

				_maxPriority = value;
				UpdatePriorityes();
				UpdateButtonsColors();
			}
		}

		public int[] Priopities
		{
			get { return _priopities; }
			set
			{
				// The array is cloned, so later edits to the caller's array do not reach the
				// control, but the getter returns the internal array itself. Values out of range
				// are clamped, not rejected.
				if (value == null || value.Length != 9)
					throw new ArgumentException("Value must be not null, and must contains 9 elements");

				_priopities = (int[])value.Clone();
				UpdatePriorityes();
				Invalidate();
			}
		}

		public int SplitSize
		{
			get { return _splitSize; }
			set
			{
				if (_splitSize == value)
					return;

				_splitSize = value;
				Invalidate();
			}
		}

		public Color ButtonBorderColor
		{
			get { return _buttonBorderPen.Color; }
			set
			{
				_buttonBorderPen.Color = value;
				Invalidate();
			}
		}
		
		public Color ButtonBackColor
		{
			get { return _buttonBackColor; }
			set
			{
				// Colors are compared by ARGB, so a named and an unnamed color with the same value
				// count as equal and do not trigger a repaint.
				if (_buttonBackColor.ToArgb() == value.ToArgb())
					return;

				_buttonBackColor = value;
				Invalidate();
			}
		}

		public Color[] ButtonColors
		{
			get { return _buttonColors; }
			set
			{
				if (value.Length != _maxPriority)
					throw new ArgumentException("ButtonColors length must be equal to MaxPriopity.");

				_buttonColors = (Color[])value.Clone();
				Invalidate();
			}
		}

		#endregion Properties

		#region Constructor

		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public PlacementControl()
		{
			// All painting happens in OnPaint, and both resize repaint and double buffering are
			// turned off.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, false);
			_maxPriority = 4;
			_splitSize = 2;
			_buttonColors = new Color[]
				{
					Color.LightGray,
					Color.LightGreen,
					Color.LightBlue,
					Color.LightSalmon
				};
			
			this._priopities = new int[] { 0, 0, 0, 0, 0, 0, 0, 0, 0 };
			_buttonBackColor = Control.DefaultBackColor;
			_buttonBorderPen = new Pen(Color.DimGray);
			
			_centeredStringFormat = new StringFormat();
			_centeredStringFormat.Alignment = StringAlignment.Center;
			_centeredStringFormat.LineAlignment = StringAlignment.Center;

		}
		#endregion Constructor

		#region Methods

		/// <summary>
		/// Clamps every priority into 0..MaxPriority-1. For example, with MaxPriority 3 a value of
		/// 5 becomes 2 and -1 becomes 0.
		/// </summary>
		void UpdatePriorityes()
		{
			for (int i = 0; i < _priopities.Length; i++)
			{
				if (_priopities[i] >= _maxPriority)
					_priopities[i] = _maxPriority - 1;

				if (_priopities[i] < 0)
					_priopities[i] = 0;
			}
		}

		/// <summary>
		/// Resizes the color table to MaxPriority by dropping extra colors or filling new slots
		/// with BackColor. For example, 4 colors with MaxPriority 6 gains two BackColor entries.
		/// When the lengths already match, nothing changes and no repaint happens.
		/// </summary>
		void UpdateButtonsColors()
		{
			if (_buttonColors.Length > _maxPriority)
			{
				var newColors = new Color[_maxPriority];
				Array.Copy(_buttonColors, newColors, _maxPriority);
				_buttonColors = newColors;
				Invalidate();
			}
			else if (_buttonColors.Length < _maxPriority)
			{
				var newColors = new Color[_maxPriority];
				_buttonColors.CopyTo(newColors, 0);
				for (int i = _buttonColors.Length; i < _maxPriority; i++)
					newColors[i] = BackColor;

				_buttonColors = newColors;
				Invalidate();
			}
		}


		#endregion Methods

		#region Overrides

		protected override void Dispose(Boolean disposing)
		{
			if (disposing && _buttonBorderPen != null)
			{
				_buttonBorderPen.Dispose();
				_buttonBorderPen = null;
			}

			base.Dispose(disposing);
		}

		protected override void OnLoad(EventArgs e)
		{
			MinimumSize = new Size(48, 48);
			base.OnLoad(e);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			// Keeps the control square by matching width to height. Assigning Width raises this
			// handler again, and on that second call the two are equal.
			if (Width != Height)
				Width = Height;

			base.OnSizeChanged(e);
		}

		/// <summary>
		/// Left empty because OnPaint clears the whole surface with BackColor.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return;

			// Finds the cell by thirds of the size. For a 90x90 control, X=70 and Y=20 give
			// horizontal index 2 and vertical index 0, so the cell is 0*3+2 = 2.
			var row = (int)(((double)e.X) / (Width / (double)_DIMENSION));
			var col = (int)(((double)e.Y) / (Height / (double)_DIMENSION));
			var num = col * _DIMENSION + row;

			if (num < 0 || num >= _priopities.Length)
				return;

			// Advances the cell through 0..MaxPriority-1. With MaxPriority 4, a value of 3 wraps
			// to 0.
			_priopities[num] = (_priopities[num] + 1) % _maxPriority;
			var buttonSize = new SizeF(Width / (float)_DIMENSION, Height / (float)_DIMENSION);
			Invalidate(new Rectangle(
				(int)(buttonSize.Width * row),
				(int)(buttonSize.Height * col),
				(int)buttonSize.Width,
				(int)buttonSize.Height
				));

			base.OnMouseClick(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics grfx = e.Graphics;

			var width = (float)Width;
			var height = (float)Height;
			if (BorderStyle != BorderStyle.None)
			{
				width -= _BORDER_WIDTH;
				height -= _BORDER_WIDTH;
			}

			var buttonSplitSize = (float)_splitSize;
			// Each cell is shrunk by the split size, and cells are spaced 1.5 times the split size
			// apart. For a width of 90 with no border and a split of 2, cells are 28 wide at x =
			// 0, 31 and 62.
			var buttonSize = new SizeF(width / _DIMENSION - buttonSplitSize, height / _DIMENSION - buttonSplitSize);
			var buttonOffset = buttonSplitSize * 1.5f;
			
			grfx.Clear(BackColor);
			grfx.SmoothingMode = SmoothingMode.AntiAlias;
			
			// Stops at the first column whose left edge lies past the clip rectangle, and the
			// check below skips the remaining cells outside it, so a repaint after a click draws a
			// single cell.
			for (int col = 0; col < _DIMENSION && e.ClipRectangle.Right >= buttonSize.Width * col + col * buttonOffset; col++)
				for (int row = 0; row < _DIMENSION; row++)
				{
					Rectangle buttonRect = new Rectangle(
						(int)(buttonSize.Width * col + col * buttonOffset), 
						(int)(buttonSize.Height * row + row * buttonOffset), 
						(int)buttonSize.Width, 
						(int)buttonSize.Height);
					
					if (!e.ClipRectangle.IntersectsWith(buttonRect))
						continue;

					using (var buttonLinearGradinet = new LinearGradientBrush(buttonRect,
						_buttonColors[_priopities[row * _DIMENSION + col]],
						_buttonBackColor,
						Angle))
					{
						GraphicsPath buttonBorderPath = Drawer.CreateRoundedRectangles(buttonRect, 4);
						grfx.FillPath(buttonLinearGradinet, buttonBorderPath);
						grfx.DrawPath(_buttonBorderPen, buttonBorderPath);
						using (var stringBrush = new SolidBrush(ForeColor))
						{
						  grfx.DrawString(
							  _priopities[row * _DIMENSION + col].ToString(),
							  Font,
							  stringBrush,
							  buttonRect,
							  _centeredStringFormat);
						}
					}
				}

			grfx.SmoothingMode = SmoothingMode.Default;
		}


		#endregion overrides
	}
}
