using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ObriNo.UI.Controls
{
	/// <summary>
	/// Palette of the named web colours, 12 to a row. Between ShowEditor and CloseEditor a click on
	/// a swatch picks its colour and raises ColorChanged.
	/// </summary>
	[DefaultEvent("ColorChanged")]
	public class ColorEditorControl : UserControl
	{
		private const int CELL_SIZE = 16;
		private const int COLUMNS = 12;

		private readonly List<Color> _palette;
		private Color _color;
		private bool _editing;

		public event EventHandler ColorChanged;

		public Color Color
		{
			get
			{
				return _color;
			}
			set
			{
				_color = value;
				Invalidate();
			}
		}

		public ColorEditorControl()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);

			_palette = new List<Color>();
			for (KnownColor known = KnownColor.Transparent; known <= KnownColor.YellowGreen; known++)
				_palette.Add(Color.FromKnownColor(known));

			_color = Color.White;
			ClientSize = new Size(COLUMNS * CELL_SIZE + 1, (_palette.Count + COLUMNS - 1) / COLUMNS * CELL_SIZE + 1);
		}

		public void ShowEditor()
		{
			_editing = true;
			Invalidate();
		}

		public void CloseEditor()
		{
			_editing = false;
		}

		/// <summary>
		/// The colour under a client point, or Color.Empty outside the swatches.
		/// </summary>
		private Color GetColorAt(Point point)
		{
			if (point.X < 0 || point.Y < 0 || point.X >= COLUMNS * CELL_SIZE)
				return Color.Empty;

			int index = point.Y / CELL_SIZE * COLUMNS + point.X / CELL_SIZE;
			return index < _palette.Count ? _palette[index] : Color.Empty;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			Color picked = GetColorAt(e.Location);
			if (!_editing || e.Button != MouseButtons.Left || picked.IsEmpty)
				return;

			_color = picked;
			if (ColorChanged != null)
				ColorChanged(this, EventArgs.Empty);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			for (int i = 0; i < _palette.Count; i++)
			{
				Rectangle cell = new Rectangle(i % COLUMNS * CELL_SIZE, i / COLUMNS * CELL_SIZE, CELL_SIZE, CELL_SIZE);
				using (Brush brush = new SolidBrush(_palette[i]))
					e.Graphics.FillRectangle(brush, cell);
				e.Graphics.DrawRectangle(_palette[i].ToArgb() == _color.ToArgb() ? Pens.Red : SystemPens.ControlDark, cell);
			}
		}
	}
}
