/*
 * A WinForms split button that hosts ArcGIS command items: each accepted command becomes an entry
 * in the control's ContextMenuStrip. The left 24-pixel part shows the active entry's image, and
 * the right part draws a triangle that opens the menu. The mouse handlers only set hover and show
 * flags and then repaint. OnPaint rebuilds the button and drop-down rectangles on every paint, so
 * hit tests use the rectangles from the last paint. Picking a menu entry makes it active and runs
 * its command, and pressing the main button performs a click on that entry, which goes through the
 * same handler for items added by AddCommandItem. The menu's Opening and Closed handlers refresh
 * command state and stop the dismissing click from reopening the menu.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;

namespace SoldeVik.Common.UI {
    #region SplitCommandButton
    /// <summary>
    /// Split button control enabling ArcGIS command items to be 
    /// associated with a single button control.
    /// </summary>
    public class SplitCommandButton : Control {
        /// <summary>
        /// Tells OnPaint which part to draw sunken; None means neither part is pressed.
        /// </summary>
        private enum PressedPart { None, MainButton, DropDownArrow }
        /// <summary>
        /// True while the pointer is over the control or it has been pressed; it makes OnPaint draw
        /// raised borders.
        /// </summary>
        private bool _showDropDown;
        /// <summary>
        /// A one-shot flag that DoDropDownClick reads and clears; ContextMenuStrip_Closed sets it
        /// when the menu was dismissed by a left click on the arrow.
        /// </summary>
        private bool _showDropDownMenu;
        private PressedPart _hoverArea;
        /// <summary>
        /// Hit rectangles are assigned only in OnPaint, so they stay empty until the first paint
        /// and clicks before then hit nothing.
        /// </summary>
        private Rectangle _button;
        private Rectangle _dropDown;
        private ToolStripItem _activeItem;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Returned as the preferred size; the FixedWidth and FixedHeight styles keep layout from
        /// stretching the control.
        /// </summary>
        static public readonly Size NormalIconSize = new Size(38, 23);

        #region Constructors
        public SplitCommandButton() {
            InitializeComponent();

            // ref: http://msdn.microsoft.com/en-us/library/system.windows.forms.controlstyles.aspx
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.FixedHeight |
                ControlStyles.FixedWidth | ControlStyles.Selectable | ControlStyles.StandardClick |
                ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
            // don't need the original styles since we're overriding ContextMenu & DropDown
            SetStyle(ControlStyles.ContainerControl | ControlStyles.StandardDoubleClick, false);

            // Assigning through the overridden setter attaches the Opening and Closed handlers
            // this control depends on.
            ContextMenuStrip = new ContextMenuStrip();
            ContextMenuStrip.Renderer = new ToolStripSystemRenderer();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Hidden from the designer and IntelliSense because the control works only with
        /// ContextMenuStrip.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override ContextMenu ContextMenu {
            get { return base.ContextMenu; }
            set { base.ContextMenu = value; }
        }
        public override ContextMenuStrip ContextMenuStrip {
            get { return base.ContextMenuStrip; }
            set { // override ContextMenuStrip to support Opening / Closed events
                // Handlers move from the old strip to the new one; reassigning the same strip is
                // skipped so handlers are never attached twice.
                if (!object.Equals(base.ContextMenuStrip, value)) {
                    // remove event handlers to original ContextMenuStrip
                    if (base.ContextMenuStrip != null) {
                        base.ContextMenuStrip.Opening -= new System.ComponentModel.CancelEventHandler(this.ContextMenuStrip_Opening);
                        base.ContextMenuStrip.Closed -= new ToolStripDropDownClosedEventHandler(this.ContextMenuStrip_Closed);
                    }
                    // update the base Control's ContextMenuStrip
                    base.ContextMenuStrip = value;
                    // add event handlers to this ContextMenuStrip
                    if (base.ContextMenuStrip != null) {
                        base.ContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuStrip_Opening);
                        base.ContextMenuStrip.Closed += new ToolStripDropDownClosedEventHandler(this.ContextMenuStrip_Closed);
                    }
                }
            }
        }

        /// <summary>
        /// Setting a new item copies its text into Text and repaints; null clears Text, and
        /// assigning the current item again does nothing.
        /// </summary>
        public ToolStripItem ActiveItem {
            get {
                return _activeItem;
            }
            set {
                if (!object.Equals(_activeItem,value)) {
                    _activeItem = value;

                    if(_activeItem != null)
                        Text = _activeItem.Text;
                    else
                        Text = string.Empty;

                    // Need to update image/text, so force a repaint
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Null when there is no active item, its Tag is not an ICommandItem, or that item has no
        /// command.
        /// </summary>
        public ICommand ActiveCommand {
            get {
                var cmdItem = _activeItem?.Tag as ICommandItem;
                if (cmdItem != null)
                    return cmdItem.Command;
                return null;
            }
        }

        /// <summary>
        /// Counts every entry, separators included.
        /// </summary>
        public bool HasMenuItems {
            get {
                return ContextMenuStrip.Items.Count > 0;
            }
        }

        /// <summary>
        /// False unless the active item carries an ICommandItem with a command; this decides the
        /// raised main-button border and whether the image is drawn in colour.
        /// </summary>
        public bool ActiveCommandEnabled {
            get {
                var cmdItem = _activeItem?.Tag as ICommandItem;
                if (cmdItem != null) {
                    var cmd = cmdItem.Command;
                    if (cmd != null) {
                        return cmd.Enabled;
                    }
                }
                return false;
            }
        }

        public bool ActiveCommandChecked {
            get {
                var cmdItem = _activeItem?.Tag as ICommandItem;
                if (cmdItem != null) {
                    var cmd = cmdItem.Command;
                    if (cmd != null) {
                        return cmd.Checked;
                    }
                }
                return false;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Always the fixed NormalIconSize, whatever size is proposed.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize) {
            return NormalIconSize;
        }

        /// <summary>
        /// Only esriCmdTypeCommand items are added; any other type returns false and changes
        /// nothing, and a null item throws.
        /// </summary>
        public bool AddCommandItem(ICommandItem cmdItem) {
            if (cmdItem == null)
                throw new ArgumentNullException("cmdItem");

            switch (cmdItem.Type) {
                case esriCommandTypes.esriCmdTypeCommand:
                    break;
                default:
                    return false; // unsupported command
            }

            // The Group flag inserts a separator before the item, even when the item is the first
            // one.
            if (cmdItem.Group) ContextMenuStrip.Items.Add(new ToolStripSeparator());

            ToolStripMenuItem toolItem = new ToolStripMenuItem();
            toolItem.Text = cmdItem.Caption;
            toolItem.Tag = cmdItem;
            toolItem.Name = cmdItem.Name;
            toolItem.ToolTipText = cmdItem.Tooltip;
            toolItem.DoubleClickEnabled = false;

            // Any exception while reading command state or its bitmap is swallowed, so the entry
            // is still added with its caption and tooltip.
            try {
                ICommand cmd = cmdItem.Command;
                if (cmd != null) {
                    toolItem.Enabled = cmd.Enabled;
                    // Bitmap is a GDI bitmap handle passed as an integer; zero means the command
                    // has no image.
                    IntPtr bitmapPtr = new IntPtr(cmd.Bitmap);
                    if (bitmapPtr != IntPtr.Zero) {
                        Image image = Image.FromHbitmap(bitmapPtr);
                        if (image != null)
                            toolItem.Image = image;
                    }
                    toolItem.Checked = cmd.Checked;
                }
            } catch (Exception) { }

            ContextMenuStrip.Items.Add(toolItem);

            toolItem.Click += new EventHandler(this.MenuItem_Click);

            // The first accepted item becomes active, so the button shows its image and text right
            // away.
            if (ActiveItem == null) ActiveItem = toolItem;

            return true;
        }

        /// <summary>
        /// While the menu is open, entering changes nothing, so the borders drawn for the open menu
        /// stay as they are.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e) {
            if (!ContextMenuStrip.Visible) {

                if (!_showDropDown) {
                    _showDropDown = true;
                    Invalidate();
                }

                // do NOT update _hoverArea here to preserve it
            }
            base.OnMouseEnter(e);
        }

        protected override void OnMouseHover(EventArgs e) {
            base.OnMouseHover(e);
        }

        /// <summary>
        /// Leaving while the menu is open keeps the hover state, so the pressed look lasts until
        /// ContextMenuStrip_Closed resets it.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e) {
            if (!ContextMenuStrip.Visible) {
                _hoverArea = PressedPart.None;
                _showDropDown = false;
                Invalidate();
            }
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {

                _showDropDown = true;

                // A press on the arrow draws it sunken only when there are entries to show, then
                // opens the menu or consumes the skip flag.
                if (_dropDown.Contains(e.Location)) {
                    // clicking the drop down area shows the drop down menu
                    _hoverArea = HasMenuItems ? PressedPart.DropDownArrow : PressedPart.None;
                    DoDropDownClick();
                } else if (ActiveCommandEnabled && _button.Contains(e.Location)) {
                    // clicking the button executes its command item
                    _hoverArea = PressedPart.MainButton;
                }

                Invalidate();
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            if (Enabled) {
                if (e.Button == MouseButtons.Left) {

                    // With the menu closed, releasing over the main part runs the command, so a
                    // press dragged off the button does nothing. With the menu open, a release
                    // over the arrow sets the skip flag.
                    if (!ContextMenuStrip.Visible) {
                        // only fire if the mouse is over the control to filter out mouse
                        // down and moving off button and then letting go scenarios
                        if (_button.Contains(e.Location)) ExecuteCommand();

                        _hoverArea = PressedPart.None;

                        Invalidate();
                    } else if (_dropDown.Contains(e.Location)) {
                        _showDropDownMenu = true;
                    }
                }
            }
            base.OnMouseUp(e);
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);

            var rect = ClientRectangle;
            e.Graphics.FillRectangle(SystemBrushes.ButtonFace, rect);

            _button = _dropDown = rect;
            // For the normal 38×23 size, _button becomes (0,0,24,23) and _dropDown runs from x=25
            // to 38. One pixel between them is left unclaimed.
            const int _buttonWidth = 24;
            _button.Width = _buttonWidth;
            _dropDown = Rectangle.FromLTRB(_button.Right + 1, _dropDown.Top, _dropDown.Right, _dropDown.Bottom);

            // draw button border if necessary
            if (_showDropDown) {
                if (Enabled) {
                    if (ActiveCommandEnabled)
                        ControlPaint.DrawBorder3D(e.Graphics, _button, Border3DStyle.RaisedInner, Border3DSide.All);
                    ControlPaint.DrawBorder3D(e.Graphics, _dropDown, Border3DStyle.RaisedInner, Border3DSide.All);
                }
            }

            switch (_hoverArea) {
                case PressedPart.DropDownArrow:
                    ControlPaint.DrawBorder3D(e.Graphics, _dropDown, Border3DStyle.SunkenOuter, Border3DSide.All);
                    break;
                case PressedPart.MainButton:
                    ControlPaint.DrawBorder3D(e.Graphics, _button, Border3DStyle.SunkenOuter, Border3DSide.All);
                    break;
            }

            if (_activeItem != null && _activeItem.Image != null) {
                Image image = _activeItem.Image;

                int x = _button.X + (_button.Width - image.Width) / 2;
                int y = _button.Y + (_button.Height - image.Height) / 2;

                if (Enabled) {
                    if (ActiveCommandEnabled)
                        e.Graphics.DrawImage(image, x, y, RectangleF.FromLTRB(0, 0, 16, 16), GraphicsUnit.Pixel);
                    else
                        ControlPaint.DrawImageDisabled(e.Graphics, image, x, y, SystemColors.ButtonFace);
                } else
                    ControlPaint.DrawImageDisabled(e.Graphics, image, x, y, SystemColors.ButtonFace);
            }

            // For a 23-pixel height the triangle starts at (27,8): 23/2 − 3 = 8.
            DrawDropDown(e.Graphics, _dropDown.Left + 2, _dropDown.Top + ((_dropDown.Bottom - _dropDown.Top) / 2) - 3, 7);
        }

        /// <summary>
        /// Odd heights are rounded up to even. For height 7, parts = 8 and the points are (x,y),
        /// (x+8,y) and (x+4,y+4), a downward triangle 8 wide and 4 deep.
        /// </summary>
        private static void DrawDropDown(Graphics g, int x, int y, int height) {
            int parts = height;
            if (parts % 2 != 0) parts = parts + 1;
            Point[] drop = new Point[3];
            drop[0].X = x;
            drop[0].Y = y;
            drop[1].X = x + parts;
            drop[1].Y = y;
            drop[2].X = x + parts / 2;
            drop[2].Y = y + parts / 2;
            g.FillPolygon(SystemBrushes.MenuText, drop);
        }

        /// <summary>
        /// Reports the given item's command Enabled state, and false when the item carries no
        /// command.
        /// </summary>
        private bool SetupCommand(ToolStripItem activeItem) {
            var cmdItem = activeItem?.Tag as ICommandItem;
            if (cmdItem != null) {
                ICommand cmd = cmdItem.Command;
                if (cmd != null) {
                    return cmd.Enabled;
                }
            }
            return false;
        }

        /// <summary>
        /// The item's Enabled is refreshed from its command before clicking. For items from
        /// AddCommandItem the click reaches MenuItem_Click, which executes the command.
        /// </summary>
        private void ExecuteCommand() {
            if (_activeItem != null) {
                _activeItem.Enabled = SetupCommand(_activeItem);
                if (_activeItem.Enabled) _activeItem.PerformClick();
            }
        }

        private void DoDropDownClick() {
            // A set skip flag means this press dismissed the menu, so the flag is cleared and the
            // menu is not reopened.
            if (_showDropDownMenu) { _showDropDownMenu = false; return; }

            if (Enabled)
                if (HasMenuItems)
                    ContextMenuStrip.Show(this, new Point(DisplayRectangle.X, DisplayRectangle.Bottom));
        }

        private void ContextMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e) {
            Point cursor = Cursor.Position;
            Rectangle bounds = RectangleToScreen(DisplayRectangle);

            // Raised borders stay if the pointer is still over the control when the menu closes.
            if (bounds.Contains(cursor))
                _showDropDown = true;
            else
                _showDropDown = false;

            _hoverArea = PressedPart.None;

            Invalidate();

            Rectangle dropDownBounds = RectangleToScreen(_dropDown);
            // True only when the left button is down over the arrow, meaning that click closed the
            // menu. The OnMouseDown that follows then skips reopening it.
            _showDropDownMenu = dropDownBounds.Contains(cursor) && Control.MouseButtons == MouseButtons.Left;
        }

        private void ContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e) {
            var cm = (sender as ContextMenuStrip);
            foreach (ToolStripItem i in cm.Items) {
                ICommand cmd = (i.Tag as ICommandItem)?.Command;
                // Entries without a command, such as separators, are enabled. Checked is synced
                // only for menu items that have a command.
                i.Enabled = cmd?.Enabled ?? true;

                if (cmd != null && i is ToolStripMenuItem)
                    ((ToolStripMenuItem)i).Checked = cmd.Checked;
            }
        }

        private void MenuItem_Click(object sender, EventArgs e) {
            var toolItem = sender as ToolStripItem;
            var cmd = toolItem?.Tag as ICommandItem;

            ActiveItem = toolItem;  // updates control image to selection

            // Execute is called on the ICommandItem itself, and does nothing when the sender's Tag
            // is not one.
            cmd?.Execute(); // execute command after the Active Item and text updates
        }

        protected override void Dispose(bool disposing) {
            // Only the designer components container is disposed here before base disposal.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
        }

        #endregion
    }
    #endregion
}
