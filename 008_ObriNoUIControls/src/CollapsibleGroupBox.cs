/*
 * A GroupBox that folds to a fixed 24-pixel height and unfolds to the height it had when it was
 * folded. The control paints itself: OnPaint draws the standard group box with the title pushed
 * right by a run of spaces, then draws an expand or collapse image in a small square at the top
 * left. Releasing the mouse inside that square flips Collapsed and then raises
 * CollapseStateChanged. Setting Collapsed from code changes the height but raises no event.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;
using Properties = ObriNo.UI.Controls.Properties;

namespace ObriNo.UI.Controls
{
	[ToolboxBitmap(typeof(GroupBox))]
	public class CollapsibleGroupBox : GroupBox
	{
		/// <summary>
		/// Height used while collapsed; UpdateToggleString also uses it as the minimum pixel width
		/// of the title prefix.
		/// </summary>
		private const int _COLLAPSED_HEIGHT = 24;

		private bool _collapsed;
		/// <summary>
		/// Height restored on expand. It is captured from Height each time the box collapses, so a
		/// resize made while expanded is not recorded until the next collapse.
		/// </summary>
		private int _totalHeight;
		private string _togglePrefix;

		private readonly Rectangle _toggleRectangle;
		private readonly Image _expand;
		private readonly Image _collapse;

		#region GetSet

		[DefaultValue(false)]
		public bool Collapsed
		{
			get
			{
				return _collapsed;
			}
			set
			{
				if (value == _collapsed)
				{
					return;
				}
				
				_collapsed = value;

				if (!value)
				{
					this.Height = _totalHeight;
				}
				else
				{
					_totalHeight = this.Height;
					this.Height = _COLLAPSED_HEIGHT;
				}

				this.Invalidate();
			}
		}

		public int TotalHeight
		{
			get
			{
				return _totalHeight;
			}
		}

		#endregion GetSet
		#region Events

		public event EventHandler CollapseStateChanged;

		protected void OnCollapseStateChanged(EventArgs e)
		{
			EventHandler temp = CollapseStateChanged;
			if (temp != null)
			{
				temp(this, e);
			}
		}

		#endregion Events
		#region Constructors

		public CollapsibleGroupBox()
		{
			_collapsed = false;
			_totalHeight = Height;

			_toggleRectangle = new Rectangle(8, 2, 9, 9);
			_expand = Properties.Resources.Expand;
			_collapse = Properties.Resources.Collapse;

			UpdateToggleString();
			
#region Double Buffering
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
#endregion Double Buffering
			// UserPaint hands all drawing to OnPaint, which replaces the default group box
			// rendering.
			SetStyle(ControlStyles.UserPaint, true);
		}

		#endregion Constructors

		#region Mouse

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (_toggleRectangle.Contains(e.Location))
			{
				ChangeCollapsedState();
			}

			base.OnMouseUp(e);
		}

		#endregion Mouse
		#region Graphics

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			GroupBoxRenderer.DrawGroupBox(graphics, ClientRectangle,
				_togglePrefix + Text, Font, TextFormatFlags.Default,
				Enabled ? GroupBoxState.Normal : GroupBoxState.Disabled);
			graphics.DrawImage(!Collapsed ? _collapse : _expand, _toggleRectangle);
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);

			UpdateToggleString();
		}

		private void UpdateToggleString()
		{
			string result = ".";

			// Leading spaces are added until the string is at least 24 pixels wide in the current
			// font. For example, if five spaces plus the dot first reach that width, the prefix
			// becomes those five spaces plus one more, six in all.
			while (TextRenderer.MeasureText(result, Font).Width < _COLLAPSED_HEIGHT)
			{
				result = " " + result;
			}

			_togglePrefix = result.Substring(0, result.Length - 1) + " ";
		}

		#endregion Graphics

		private void ChangeCollapsedState()
		{
			Collapsed = !Collapsed;
			OnCollapseStateChanged(EventArgs.Empty);
		}
	}
}
