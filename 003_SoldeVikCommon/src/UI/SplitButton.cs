/*
 * A two-part toolbar button that hosts command items as menu entries, each entry's Tag holding its
 * ICommandItem. AddCommandItem fills the control's ContextMenuStrip and makes the first added
 * entry active. The left part runs the active entry's command, and the right part opens the strip.
 * Picking an entry runs it and makes it active, so the left part repeats the last choice. Mouse
 * handlers record hover and press in shared fields that OnPaint draws from, and the strip's
 * Opening and Closed handlers refresh command state and reset those fields.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;

namespace SoldeVik.Common.UI {
	public class SplitButton : Control {
		private IContainer components;

		/// <summary>
		/// True while the pointer is over the control; OnPaint draws raised borders only then.
		/// </summary>
		private bool mouseOver;
		/// <summary>
		/// Set when the strip closes with the left button held over the right part; ShowPopup
		/// consumes it and skips opening.
		/// </summary>
		private bool popupTopLevel;
		/// <summary>
		/// Which part is drawn sunken; reset on leave, on release and when the strip closes.
		/// </summary>
		private State state;

		/// <summary>
		/// Hit areas recomputed on every paint; the mouse handlers test against the values from the
		/// last paint.
		/// </summary>
		private System.Drawing.Rectangle rectLButton;
		private System.Drawing.Rectangle rectRButton;

		/// <summary>
		/// GetPreferredSize returns this whatever size is proposed.
		/// </summary>
		public static readonly Size NormalIconSize = new Size(38, 23);

		/// <summary>
		/// Null until the first command item is added.
		/// </summary>
		private ToolStripItem activeItem;

		protected override void Dispose(bool disposing) {
			if(disposing) {
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new Container();
		}
		#endregion

		public SplitButton()
		{
			InitializeComponent();

			this.SetStyle(ControlStyles.Selectable | ControlStyles.UserPaint |
				ControlStyles.FixedHeight | ControlStyles.FixedWidth |
				ControlStyles.StandardClick | ControlStyles.OptimizedDoubleBuffer |
				ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.ContainerControl | 
				ControlStyles.StandardDoubleClick, false);

			// Assigning through the overridden setter hooks the Opening and Closed handlers. Other
			// members read ContextMenuStrip without null checks, so they rely on a strip being
			// set.
			ContextMenuStrip = new ContextMenuStrip();
			ContextMenuStrip.Renderer = new ToolStripSystemRenderer();
		}

		#region AccessorsAndMutators

		/// <summary>
		/// Gets ContextMenu
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override ContextMenu ContextMenu {
			get { return base.ContextMenu; }
			set { base.ContextMenu = value; }
		}

		public override ContextMenuStrip ContextMenuStrip {
			get { return base.ContextMenuStrip; }
			set {
				// The equality check stops the handlers being attached twice to one strip.
				if(object.Equals(base.ContextMenuStrip, value))
					return;
				if(base.ContextMenuStrip != null) {
					base.ContextMenuStrip.Opening -= ContextMenuStrip_Opening;
					base.ContextMenuStrip.Closed -= new ToolStripDropDownClosedEventHandler(ContextMenuStrip_Closed);
				}

				base.ContextMenuStrip = value;

				if(base.ContextMenuStrip != null) {
					base.ContextMenuStrip.Opening += ContextMenuStrip_Opening;
					base.ContextMenuStrip.Closed += new ToolStripDropDownClosedEventHandler(ContextMenuStrip_Closed);
				}
			}
		}

		public ToolStripItem ActiveItem {
			get { return activeItem; }
			set {
				// Re-selecting the current item, as MenuItem_Click does after ExecuteCommand,
				// causes no repaint.
				if(object.Equals(activeItem, value))
					return;
				activeItem = value;
				if(activeItem != null)
					Text = activeItem.Text;
				else
					Text = string.Empty;
				Invalidate();
			}
		}

		/// <summary>
		/// This and the later accessors follow activeItem, then its Tag as ICommandItem, then
		/// Command; any missing link gives null or false.
		/// </summary>
		public ICommand ActiveCommand {
			get { 
				if(activeItem != null) {
					ICommandItem cmdItem = activeItem.Tag as ICommandItem;
					if(cmdItem != null)
						return cmdItem.Command;
				}
				return null;
			}
		}

		public bool HasMenuItems {
			get { return (ContextMenuStrip.Items.Count != 0); }
		}

		public bool ActiveCommandEnabled {
			get {
				if(activeItem != null) {
					ICommandItem cmdItem = activeItem.Tag as ICommandItem;
					if(cmdItem != null) {
						ICommand cmd = cmdItem.Command;
						if(cmd != null)
							return cmd.Enabled;
					}
				}
				return false;
			}
		}

		public bool ActiveCommandChecked {
			get {
				if(activeItem != null) {
					ICommandItem cmdItem = activeItem.Tag as ICommandItem;
					if(cmdItem != null) {
						ICommand cmd = cmdItem.Command;
						if(cmd != null)
							return cmd.Checked;
					}
				}
				return false;
			}
		}
		#endregion

		#region Overrides

		public override Size GetPreferredSize(Size proposedSize) {
			return NormalIconSize;
		}

		#endregion //Overrides

		#region PublicMethods
		public bool AddCommandItem(ICommandItem cmdItem) {
			if(cmdItem == null)
				throw new ArgumentNullException("cmdItem");
			// Only items whose Type is 0 are added; others return false. A Group item gets a
			// separator before it.
			if(cmdItem.Type != 0)
				return false;

			if(cmdItem.Group)
				ContextMenuStrip.Items.Add(new ToolStripSeparator());

			ToolStripMenuItem menuItem = new ToolStripMenuItem();
			menuItem.Tag = cmdItem;
			menuItem.Name = cmdItem.Name;
			menuItem.Text = cmdItem.Caption;
			menuItem.ToolTipText = cmdItem.Tooltip;
			menuItem.DoubleClickEnabled = false;
			try {
				ICommand cmd = cmdItem.Command;
				if(cmd != null) {
					menuItem.Enabled = cmd.Enabled;
					// Command.Bitmap is a bitmap handle; zero means no image.
					int hBitmap = cmd.Bitmap;
					if(hBitmap != 0) {
						Image image = Bitmap.FromHbitmap(new IntPtr(hBitmap));
						if(image != null)
							menuItem.Image = image;
					}
					menuItem.Checked = cmd.Checked;
				}
			} catch(Exception) {
				//EngineCommands are disabled without a valid license, but ToolStripMItem doesn't handle it.
				//resulting in this conditional
			}
			ContextMenuStrip.Items.Add(menuItem);
			menuItem.Click += new EventHandler(MenuItem_Click);
			// The first added item becomes active, so the left part works before the menu is ever
			// opened.
			if(ActiveItem == null)
				ActiveItem = menuItem;

			return true;
		}
		#endregion //PublicMethods

		#region EventOverrides
		protected override void OnMouseEnter(EventArgs e) {
			// Hover changes are ignored while the strip is open, so the pressed right part stays
			// drawn.
			if(!ContextMenuStrip.Visible && !mouseOver) {
				mouseOver = true;
				Invalidate();
			}
			base.OnMouseEnter(e);
		}
		protected override void OnMouseHover(EventArgs e) {
			base.OnMouseHover(e);
		}
		protected override void OnMouseLeave(EventArgs e) {
			if(!ContextMenuStrip.Visible) {
				mouseOver = false;
				state = State.None;
				Invalidate();
			}
			base.OnMouseLeave(e);
		}
		protected override void OnMouseDown(MouseEventArgs e) {
			if(e.Button == MouseButtons.Left) {
				mouseOver = true;
				// A right-part press shows it sunken only when there are items. A left-part press
				// shows sunken only if the active command is enabled.
				if(rectRButton.Contains(e.Location)) {
					state = (HasMenuItems ? State.RButtonPressed : State.None);
					ShowPopup();
				} else if(rectLButton.Contains(e.Location) && ActiveCommandEnabled) {
					state = State.LButtonPressed;
				}
				Invalidate();
			}
			base.OnMouseDown(e);
		}
		protected override void OnMouseUp(MouseEventArgs e) {
			if(Enabled && e.Button == MouseButtons.Left) {
				// While the strip is open a release only marks popupTopLevel, which
				// ContextMenuStrip_Closed recomputes. Otherwise releasing over the left part runs
				// the command, and any release ends the press.
				if(ContextMenuStrip.Visible) {
					if(rectRButton.Contains(e.Location))
						popupTopLevel = true;
				} else {
					if(rectLButton.Contains(e.Location))
						ExecuteCommand();
					state = State.None;
					Invalidate();
				}
			}
			base.OnMouseUp(e);
		}
		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);
			Rectangle rectDisplay = ClientRectangle;
			// For a 38 by 23 client area the left part is x 0 to 24 and the right part x 25 to 38.
			rectRButton = rectLButton = rectDisplay;
			rectLButton.Width = 24;
			rectRButton = Rectangle.FromLTRB(rectLButton.Right + 1, rectRButton.Top, rectRButton.Right, rectRButton.Bottom);
			e.Graphics.FillRectangle(SystemBrushes.ButtonFace, rectDisplay);
			if(mouseOver && Enabled) {
				if(ActiveCommandEnabled)
					ControlPaint.DrawBorder3D(e.Graphics, rectLButton, Border3DStyle.RaisedInner, Border3DSide.All);
				ControlPaint.DrawBorder3D(e.Graphics, rectRButton, Border3DStyle.RaisedInner, Border3DSide.All);
			}
			if(state == State.RButtonPressed)
				ControlPaint.DrawBorder3D(e.Graphics, rectRButton, Border3DStyle.SunkenOuter, Border3DSide.All);
			else if(state == State.LButtonPressed)
				ControlPaint.DrawBorder3D(e.Graphics, rectLButton, Border3DStyle.SunkenOuter, Border3DSide.All);
			if(activeItem != null) {
				Image image = activeItem.Image;
				if(image != null) {
					// Centres the image in the left part: a 16 by 16 image in 24 by 23 lands at
					// offset 4, 3. Only its top-left 16 by 16 pixels are drawn.
					int x = rectLButton.X + (rectLButton.Width - image.Width) / 2;
					int y = rectLButton.Y + (rectLButton.Height - image.Height) / 2;
					if(Enabled && ActiveCommandEnabled) {
						e.Graphics.DrawImage(image, x, y, RectangleF.FromLTRB(0, 0, 16, 16), GraphicsUnit.Pixel);
					} else {
						ControlPaint.DrawImageDisabled(e.Graphics, image, x, y, SystemColors.ButtonFace);
					}
				}
			}
			// At height 23 the chevron starts at x 25 + 2 = 27, y 23 / 2 - 3 = 8.
			DrawChevron(e.Graphics, rectRButton.Left + 2, rectRButton.Top + (rectRButton.Bottom - rectRButton.Top) / 2 - 3, 7);
		}

		private static void DrawChevron(Graphics g, int x, int y, int size) {
			Point[] vertices = new Point[3];
			// Odd sizes round up so size / 2 is exact: 7 becomes 8, giving vertices (x, y), (x+8,
			// y), (x+4, y+4), a downward triangle.
			if(size % 2 != 0)
				size++;
			vertices[0].X = x;
			vertices[0].Y = y;
			vertices[1].X = x + size;
			vertices[1].Y = y;
			vertices[2].X = x + size / 2;
			vertices[2].Y = y + size / 2;
			g.FillPolygon(SystemBrushes.MenuText, vertices);
		}
		#endregion //EventOverrides

		#region Utils
		private bool GetItemEnabled(ToolStripItem item) {
			if(item != null) {
				ICommandItem cmdItem = item.Tag as ICommandItem;
				if(cmdItem != null) {
					ICommand cmd = cmdItem.Command;
					if(cmd != null)
						return cmd.Enabled;
				}
			}
			return false;
		}

		private void ExecuteCommand() {
			if(activeItem != null) {
				// The click goes through MenuItem_Click, which runs the command.
				ToolStripItem item = activeItem;
				item.Enabled = GetItemEnabled(activeItem);	//This is done here because if the item was being mouseover'ed prior to command state change,
															//the enabled state wouldn't get maintained because of the return at Showpopup (Enabled && ActiveCommandEnabled)
				if(activeItem.Enabled)
					activeItem.PerformClick();
			}
		}

		private void ShowPopup() {
			// Consuming the flag makes the press that closed the strip leave it closed.
			if(popupTopLevel) {
				popupTopLevel = false;
				return;
			}

			if(Enabled && HasMenuItems) {
				// Opens below the control, aligned with its left edge.
				ContextMenuStrip.Show(this, new Point(DisplayRectangle.X, DisplayRectangle.Bottom));
			}
		}
		#endregion

		#region ContextMenuStrip Events
		private void ContextMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e) {
			Point pt = Cursor.Position;
			// Hover is recomputed here because OnMouseEnter and OnMouseLeave ignore changes while
			// the strip is visible.
			if(RectangleToScreen(DisplayRectangle).Contains(pt)) {
				mouseOver = true;
			} else mouseOver = false;
			this.state = State.None;
			Invalidate();
			popupTopLevel = RectangleToScreen(rectRButton).Contains(pt) && (Control.MouseButtons == MouseButtons.Left);	//triggers popup being topmost, prevents
																															//popup reshowng after item has been clicked
		}
 

		private void ContextMenuStrip_Opening(object sender, CancelEventArgs e) {
			ContextMenuStrip cms = sender as ContextMenuStrip;
			// Runs at every opening, so command state changes since the last opening show. Items
			// without a command, such as separators, stay enabled.
			foreach(ToolStripItem item in cms.Items) {
				ICommandItem cmdItem = item.Tag as ICommandItem;
				ICommand cmd = cmdItem != null ? cmdItem.Command : null;
				item.Enabled = cmd == null ? true : cmd.Enabled;
				if(cmd != null && item is ToolStripMenuItem) {
					((ToolStripMenuItem)item).Checked = cmd.Checked;
				}
			}
		}

		private void MenuItem_Click(object sender, EventArgs e) {
			ToolStripItem item = sender as ToolStripItem;
			if(item != null) {
				// Making the item active updates the left part's image and text before its command
				// runs.
				ActiveItem = item;
				ICommandItem cmdItem = item.Tag as ICommandItem;
				if(cmdItem != null)
					cmdItem.Execute();
			}
		}
		#endregion //ContextMenuStrip Event Handlers

		#region Nested Types
		private enum State {
			None = 0,
			LButtonPressed,
			RButtonPressed,
		}
		#endregion
	}
}
