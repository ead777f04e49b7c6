/*
 * Shows a color as an owner-drawn swatch and label in a drop-down-list combo box, and replaces the
 * native list with a ColorEditorControl hosted in a ToolStripDropDown. Opening the list, or
 * pressing Return or Space, calls ShowDropDown, which shows that popup under the box and focuses
 * the editor. When the editor reports a change, OnColorChanged closes the popup, copies the
 * editor's color and raises ColorChanged.
 */
using System;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using System.ComponentModel;

namespace ObriNo.UI.Controls
{
	/// <summary>
	/// Combo box which allow user to specify color.
	/// </summary>
	[DefaultEvent("ColorChanged")]
	[DefaultProperty("Color")]
	[ReflectionPermission(SecurityAction.Demand, MemberAccess = true)]
	[SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
	public class ColorComboBox : ComboBox
	{
		private Color _color;

		private ColorEditorControl _colorEditor;
		private ToolStripDropDown _dropDown;
		private ToolStripControlHost _colorEditorHost;

		/// <summary>
		/// Gets or sets color. Default value is <see cref="Color.White"/>.
		/// </summary>
		[DefaultValue(typeof(Color), "White")]
		public Color Color
		{
			get { return _color; }
			set
			{
				// Compares ARGB values, so a named color and an unnamed one with the same channels
				// count as equal and raise no event.
				if (_color.ToArgb() == value.ToArgb())
				{
					return;
				}

				_color = value;
				Invalidate();
				if (ColorChanged != null)
				{
					ColorChanged(this, EventArgs.Empty);
				}
			}
		}

		public override Font Font
		{
			set
			{
				_colorEditor.Font = value;
				base.Font = value;
			}
		}

		#region ColorChanged event

		/// <summary>
		/// Occurs when color is changed.
		/// </summary>
		public event EventHandler ColorChanged;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="ColorComboBox"/> class.
		/// </summary>
		public ColorComboBox()
		{
			InitializeColorEditor();

			DropDownStyle = ComboBoxStyle.DropDownList;
			SetStyle(ControlStyles.ResizeRedraw, false);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

			DrawMode = DrawMode.OwnerDrawFixed;
			// A height of 1 keeps the native list almost invisible while the editor popup is shown
			// instead.
			DropDownHeight = 1;
			_color = Color.White;
		}

		private void InitializeColorEditor()
		{
			_colorEditor = new ColorEditorControl();
			// _color is not yet set to White when this runs, so the editor starts with the default
			// Color value.
			_colorEditor.Color = Color;
			_colorEditor.BorderStyle = BorderStyle.None;
			_colorEditor.Location = new Point(0, 0);
			_colorEditor.ColorChanged += OnColorChanged;

			_dropDown = new ToolStripDropDown();
			_colorEditorHost = new ToolStripControlHost(_colorEditor);
			_dropDown.Items.Add(_colorEditorHost);
		}

		private void ShowDropDown()
		{
			if (_dropDown != null && !_dropDown.Visible)
			{
				// Offsetting by Height - 1 places the popup under the box, overlapping its bottom
				// edge by one pixel.
				_dropDown.Show(this, 0, Height - 1);
				_colorEditor.ShowEditor();
				_colorEditor.Focus();
			}
		}

		protected void OnColorChanged(object sender, EventArgs e)
		{
			_colorEditor.CloseEditor();
			_dropDown.Hide();

			Form form = FindForm();
			if (form != null)
			{
				form.Focus();
			}

			// Writes the field directly rather than through the Color setter, so ColorChanged is
			// raised here even if the color did not change.
			_color = _colorEditor.Color;
			Invalidate(true);

			if (ColorChanged != null)
			{
				ColorChanged(this, e);
			}
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if (_dropDown != null)
			{
				_colorEditor.Dispose();
				_dropDown.Dispose();
				_colorEditorHost.Dispose();
			}
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			Rectangle rect = e.Bounds;
			// The swatch is 1.2 times the item height wide: a 15-pixel item gives an 18-pixel
			// swatch. The height is reduced by one so the black border fits inside the bounds.
			rect.Width = (int) (rect.Height*1.2);
			rect.Height--;

			using (Brush brush = new SolidBrush(_color))
			{
				e.Graphics.FillRectangle(brush, rect);
				e.Graphics.DrawRectangle(Pens.Black, rect);
			}

			using (Brush brush = new SolidBrush(ForeColor))
			{
				string text;
				if (_color.IsNamedColor)
				{
					text = _color.Name;
				}
				else
				{
					// An opaque unnamed color shows as "12; 34; 56"; a translucent one puts alpha
					// first.
					text = _color.A == 255
					       	? String.Format("{0}; {1}; {2}", _color.R, _color.G, _color.B)
					       	: String.Format("{0}; {1}; {2}; {3}", _color.A, _color.R, _color.G, _color.B);
				}

				e.Graphics.DrawString(text, Font, brush, e.Bounds.X + (int) (rect.Height*1.2) + 4, e.Bounds.Y + 1);
			}
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Return:
				case Keys.Space:
					ShowDropDown();
					break;
			}
		}

		protected override void OnDropDown(EventArgs e)
		{
			ShowDropDown();
		}
	}
}
