/*
 * Draws a square 3×3 grid of rounded buttons, each showing a priority from 0 to MaxPriority-1 and
 * filled with a gradient from that priority's color to ButtonBackColor. A left click cycles the
 * clicked cell's priority and repaints only that cell, while OnPaint redraws just the cells that
 * meet the clip rectangle. Priorities and ButtonColors are linked by index, because each priority
 * value selects its color from _buttonColors. For that reason, changing MaxPriority first clamps
 * the stored priorities and then resizes the color array to match.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace ObriNo.UI.Controls
{
    public class PlacementControl : UserControl
    {
		/// <summary>
		/// Subtracted from the drawing width and height whenever BorderStyle is not None.
		/// </summary>
		private const int _BORDER_WIDTH = 3;
		/// <summary>
		/// Cells per row and per column; a cell's index in the priorities array is row * 3 +
		/// column.
		/// </summary>
		private const int _DIMENSION = 3;
		/// <summary>
		/// Gradient angle in degrees, handed to LinearGradientBrush when each cell is filled.
		/// </summary>
		private float _angle = (float)90;

		private int _splitSize;
		private int _maxPriority;

		/// <summary>
		/// Nine priorities stored row by row, each used as an index into _buttonColors.
		/// </summary>
		private int[] _priopities;
		private System.Drawing.Color[] _buttonColors;
		private System.Drawing.Color _buttonBackColor;

		private System.Drawing.Pen _buttonBorderPen;

		readonly StringFormat _centeredStringFormat;

		#region .. Properties ..
		public float Angle
		{
			get
			{
				return _angle;
			}
			set
			{
				if (_angle == value)
					return;

				_angle = value;
				this.Invalidate();
			}
		}

		public int MaxPriority
		{
			get { return _maxPriority; }
			set
			{
				if (value < 0)
					throw new ArgumentException("value must be more or equal to zero");

				if (_maxPriority == value)
					return;

				_maxPriority = value;
				// Clamping runs before the colors are resized so that every priority remains a
				// valid color index; for example, lowering MaxPriority from 4 to 2 turns a
				// priority of 3 into 1 and keeps only the first two colors.
				UpdatePriorityes();
				UpdateButtonsColors();
			}
		}

		public int[] Priopities
		{
			get { return _priopities; }
			set
			{
				if (value == null || value.Length != 9)
					throw new ArgumentException("Value must be not null, and must contains 9 elements");

				// The copy is clamped into 0..MaxPriority-1, so later changes to the caller's
				// array have no effect here.
				_priopities = (Int32[])value.Clone();
				UpdatePriorityes();

				this.Invalidate();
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
				this.Invalidate();
			}
		}

		public System.Drawing.Color ButtonBorderColor
		{
			get { return _buttonBorderPen.Color; }
			set
			{
				_buttonBorderPen.Color = value;
				this.Invalidate();
			}
		}

		public System.Drawing.Color ButtonBackColor
		{
			get { return _buttonBackColor; }
			set
			{
				if (_buttonBackColor.ToArgb() == value.ToArgb())
					return;

				_buttonBackColor = value;
				this.Invalidate();
			}
		}

		public System.Drawing.Color[] ButtonColors
		{
			get { return _buttonColors; }
			set
			{
				// One color is needed per priority value, because OnPaint looks up colors by
				// priority.
				if (value.Length != _maxPriority)
					throw new ArgumentException("ButtonColors length must be equal to MaxPriopity.");

				_buttonColors = (System.Drawing.Color[])value.Clone();

				this.Invalidate();
			}
		}
		#endregion

		public PlacementControl()
		{
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, false);
			this.SetStyle(ControlStyles.ResizeRedraw, false);

			_maxPriority = 4;
			_splitSize = 2;

			_buttonColors = new System.Drawing.Color[]
			{
				System.Drawing.Color.LightGray, 
				System.Drawing.Color.LightGreen, 
				System.Drawing.Color.LightBlue, 
				System.Drawing.Color.LightSalmon
			};

			_priopities = new int[9];
			_buttonBackColor = System.Windows.Forms.Control.DefaultBackColor;
			_buttonBorderPen = new Pen(System.Drawing.Color.DimGray);
			_centeredStringFormat = new StringFormat();
			_centeredStringFormat.Alignment = StringAlignment.Center;
			_centeredStringFormat.LineAlignment = StringAlignment.Center;
		}

		#region .. Events Handling ..
		protected override void Dispose(bool disposing)
		{
			if (_buttonBorderPen != null)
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
			// Forces a square shape; setting Width raises OnSizeChanged again, and on that pass
			// both sides are already equal.
			if (this.Width != this.Height)
				this.Width = this.Height;

			base.OnSizeChanged(e);
		}

		/// <summary>
		/// Left empty because OnPaint clears the whole surface with BackColor itself.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			if (e.Button != System.Windows.Forms.MouseButtons.Left)
				return;

			// With Width 90, each column is 30 pixels wide, so a click at X = 65 lands in column
			// 2.
			int column = (int)(e.X / ((float)this.Width / (float)_DIMENSION));
			int row = (int)(e.Y / ((float)this.Height / (float)_DIMENSION));

			int index = row * _DIMENSION + column;
			if (index < 0 || index >= _priopities.Length)
				return;

			// The priority wraps around; with MaxPriority 4, a value of 3 becomes 0.
			_priopities[index] = (_priopities[index] + 1) % _maxPriority;

			SizeF buttonSize = new SizeF(this.Width / (float)_DIMENSION, this.Height / (float)_DIMENSION);

			Rectangle button = new Rectangle((int)(buttonSize.Width * column), (int)(buttonSize.Height * row), (int)buttonSize.Width, (int)buttonSize.Height);
			this.Invalidate(button);

			base.OnMouseClick(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;

			float width = this.Width;
			float height = this.Height;

			if (BorderStyle != System.Windows.Forms.BorderStyle.None)
			{
				width -= _BORDER_WIDTH;
				height -= _BORDER_WIDTH;
			}

			float splitSizeX = (float)_splitSize;
			SizeF buttonSize = new SizeF(width / (float)_DIMENSION - splitSizeX, height / (float)_DIMENSION - splitSizeX);
			// Cells shrink by the split size, while their offsets grow by 1.5 times it; a width of
			// 93 with a border gives 90, which yields 28-pixel cells at x = 0, 31 and 62.
			splitSizeX *= 1.5f;

			g.Clear(this.BackColor);
			g.SmoothingMode = SmoothingMode.AntiAlias;
			for (int i = 0; i < 3; i++)
			{
				// i is the column here; once a column starts right of the clip area, every later
				// column does too.
				if (e.ClipRectangle.Right < (float)buttonSize.Width * (float)i + (float)i * splitSizeX)
					break;

				for (int j = 0; j < 3; j++)
				{
					Rectangle rect = new Rectangle((int)((float)buttonSize.Width * (float)i + (float)i * splitSizeX), (int)((float)buttonSize.Height * (float)j + (float)j * splitSizeX), (int)buttonSize.Width, (int)buttonSize.Height);

					if (!e.ClipRectangle.IntersectsWith(rect))
						continue;

					// j is the row, so j * 3 + i matches the index that OnMouseClick computes.
					using (var gradient = new LinearGradientBrush(rect, _buttonColors[_priopities[j * 3 + i]], _buttonBackColor, Angle))
					{
						var path = Drawer.CreateRoundedRectangles(rect, 4);

						g.FillPath(gradient, path);
						g.DrawPath(_buttonBorderPen, path);

						using (var brush = new SolidBrush(ForeColor))
						{
							g.DrawString(_priopities[j * 3 + i].ToString(), Font, brush, rect, _centeredStringFormat);
						}
					}
				}
			}
			g.SmoothingMode = SmoothingMode.Default;
		}
		#endregion

		private void UpdatePriorityes()
		{
			for (int i = 0; i < _priopities.Length; i++)
			{
				if (_priopities[i] >= _maxPriority)
					_priopities[i] = _maxPriority - 1;

				if (_priopities[i] < 0)
					_priopities[i] = 0;
			}
		}

		private void UpdateButtonsColors()
		{
			// Shrinking keeps the colors for the lowest priorities.
			if (_buttonColors.Length > _maxPriority) //resize smaller
			{
				// copy the array
				var temp = new System.Drawing.Color[_maxPriority];
				Array.Copy(_buttonColors, temp, _maxPriority);
				_buttonColors = temp;

				this.Invalidate();
			}
			else if (_buttonColors.Length < _maxPriority) // resize bigger
			{
				// expand an array
				var temp = new System.Drawing.Color[_maxPriority];
				_buttonColors.CopyTo(temp, 0);

				for (int i = _buttonColors.Length; i < _maxPriority; i++)
				{
					// Slots for new priority values take the control's BackColor until
					// ButtonColors is set.
					temp[i] = this.BackColor;
				}

				_buttonColors = temp;

				this.Invalidate();
			}
		}
    }
}
