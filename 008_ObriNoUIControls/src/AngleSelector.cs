using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ObriNo.UI.Controls
{
	/// <summary>
	/// Round dial whose hand points at Angle: degrees counter-clockwise from the right, so 90 points
	/// up. Clicking or dragging on the dial turns the hand to the mouse (0..359).
	/// </summary>
	[DefaultEvent("AngleChanged")]
	[DefaultProperty("Angle")]
	public class AngleSelector : Control
	{
		private int _angle;
		private Color _fillColor;
		private Color _outlineColor;
		private Color _handColor;

		public event EventHandler AngleChanged;

		[DefaultValue(0)]
		public int Angle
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
				Invalidate();
				if (AngleChanged != null)
					AngleChanged(this, EventArgs.Empty);
			}
		}

		public Color FillColor
		{
			get { return _fillColor; }
			set { _fillColor = value; Invalidate(); }
		}

		public Color OutlineColor
		{
			get { return _outlineColor; }
			set { _outlineColor = value; Invalidate(); }
		}

		public Color HandColor
		{
			get { return _handColor; }
			set { _handColor = value; Invalidate(); }
		}

		public AngleSelector()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			_fillColor = Color.White;
			_outlineColor = Color.Black;
			_handColor = Color.Black;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			Rectangle dial = new Rectangle(0, 0, Math.Min(Width, Height) - 1, Math.Min(Width, Height) - 1);
			PointF center = new PointF(dial.Width / 2f, dial.Height / 2f);
			double radians = _angle * Math.PI / 180;
			PointF tip = new PointF(center.X + (float)(Math.Cos(radians) * center.X), center.Y - (float)(Math.Sin(radians) * center.Y));

			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			using (Brush fill = new SolidBrush(_fillColor))
			using (Pen outline = new Pen(_outlineColor))
			using (Pen hand = new Pen(_handColor, 2))
			{
				e.Graphics.FillEllipse(fill, dial);
				e.Graphics.DrawEllipse(outline, dial);
				e.Graphics.DrawLine(hand, center, tip);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left)
				TurnTo(e.Location);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (e.Button == MouseButtons.Left)
				TurnTo(e.Location);
		}

		private void TurnTo(Point point)
		{
			float radius = (Math.Min(Width, Height) - 1) / 2f;
			// Atan2 gives -180..180; below the centre that is turned into 180..359.
			int degrees = (int)Math.Round(Math.Atan2(radius - point.Y, point.X - radius) * 180 / Math.PI);
			Angle = (degrees + 360) % 360;
		}
	}
}
