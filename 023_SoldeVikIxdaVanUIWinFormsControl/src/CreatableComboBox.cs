/*
 * Replaces the combo box's native list with a custom popup. The native list is shrunk to one
 * pixel, and a ToolStripDropDown hosting a FlowLayoutPanel is shown instead. The panel holds one
 * row per entry in Items, followed by a fixed "new" row. Opening through OnDropDown, or by
 * pressing Return or Space, rebuilds every row from Items and then toggles the popup. A row click
 * closes the popup and selects that row's item. A row's remove button deletes the item and raises
 * ItemRemoved. The new row closes the popup and raises NewItemNeeded, leaving any adding of items
 * to the handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using ObriNo.UI.Controls.Properties;

namespace SoldeVik.IxdaVan.UI.WinFormsControls {

    public class CreatableComboBox : ComboBox {

        private ToolStripDropDown _dropDown;
        private FlowLayoutPanel _popupPanel;
        private ToolStripControlHost _popupPanelHost;
        /// <summary>
        /// Built once in InitializePopupPanel and re-added as the last row on every rebuild;
        /// AllowRemove is false, so it never shows a remove button.
        /// </summary>
        private ComboBoxItemInternal _newItem;

        public event EventHandler NewItemNeeded;
        public event EventHandler ItemRemoved;

        /// <summary>
        /// Reads and writes the label of the shared new row, which starts out with the resource
        /// caption set in InitializePopupPanel.
        /// </summary>
        [Localizable(true)]
        public string NewItemText {
            get { return _newItem.Text; }
            set { _newItem.Text = value; }
        }

        public CreatableComboBox() : base() {
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            this.SetStyle(ControlStyles.ResizeRedraw, false);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // Must run before NewItemText is touched, since _newItem is created there.
            this.InitializePopupPanel();
            // A one-pixel native list keeps the built-in dropdown practically invisible, so only
            // the custom popup opened from OnDropDown is seen.
            this.DropDownHeight = 1;
        }

        protected virtual void OnNewItemNeeded(EventArgs e) {
            EventHandler handler = this.NewItemNeeded;
            if (handler != null) handler(this, e);
        }

        protected virtual void OnItemRemoved(EventArgs e) {
            EventHandler handler = this.ItemRemoved;
            if (handler != null) handler(this, e);
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (_dropDown != null) {
                    _dropDown.Dispose();
                    _dropDown = null;
                }
                if (_popupPanel != null) {
                    _popupPanel.Dispose();
                    _popupPanel = null;
                }
                if (_popupPanelHost != null) {
                    _popupPanelHost.Dispose();
                    _popupPanelHost = null;
                }
                if (_newItem != null) {
                    _newItem.Dispose();
                    _newItem = null;
                }
            }
            base.Dispose(disposing);
        }

        private void InitializePopupPanel() {
            _popupPanel = new FlowLayoutPanel();
            _popupPanel.BackColor = SystemColors.Window;
            _popupPanel.AutoScroll = true;
            _popupPanel.FlowDirection = FlowDirection.LeftToRight;
            _popupPanel.Location = new Point(0, 0);
            _popupPanel.BorderStyle = BorderStyle.None;
            _dropDown = new ToolStripDropDown();
            _popupPanelHost = new ToolStripControlHost(_popupPanel);
            _popupPanelHost.AutoSize = false;
            _dropDown.Items.Add(_popupPanelHost);
            _popupPanel.Margin = Padding.Empty;
            // When the panel's client width changes, for example when a vertical scrollbar
            // appears, every row is resized to the new client width.
            _popupPanel.ClientSizeChanged += PopupPanel_SizeChanged;

            this._newItem = new ComboBoxItemInternal();
            this._newItem.Text = Resources.CreatableComboBox_NewCaption;
            this._newItem.AllowRemove = false;
            this._newItem.PanelSelected += NewItemlNeeded_Click;
        }

        /// <summary>
        /// Clears the rows and creates a fresh row for each entry in Items, in order. A null entry
        /// gets empty text, and the entry itself is kept in Tag so a click can select it. The flow
        /// break after each row stacks the rows vertically.
        /// </summary>
        private void ReinitPopupPanel() {
            this._popupPanel.Controls.Clear();
            foreach (var item in this.Items) {
                var cbItem = new ComboBoxItemInternal();
                cbItem.Text = item != null ? item.ToString() : String.Empty;
                // Row width is the panel width minus horizontal padding; a 148-pixel panel with no
                // padding gives 148-pixel rows.
                cbItem.Width = this._popupPanel.Width - this._popupPanel.Padding.Left - this._popupPanel.Padding.Right;
                cbItem.Tag = item;
                cbItem.PanelSelected += ComboBoxItem_PanelSelected;
                cbItem.PanelRemoved += ComboBoxItem_PanelRemoved;
                this._popupPanel.Controls.Add(cbItem);
                this._popupPanel.SetFlowBreak(cbItem, true);
            }
            this._newItem.Width = this._popupPanel.Width - this._popupPanel.Padding.Left - this._popupPanel.Padding.Right;
            this._popupPanel.Controls.Add(this._newItem);
            this._popupPanel.SetFlowBreak(this._newItem, true);
            
        }

        protected override void OnKeyUp(KeyEventArgs e) {
            var code = e.KeyCode;
            // Only Return and Space open or close the popup; every other key returns here without
            // further handling.
            if ((code != Keys.Return) && (code != Keys.Space)) return;
            ShowDropDown();
        }

        /// <summary>
        /// Toggles the popup. When it is hidden, the panel is sized to the combo width minus 2 (150
        /// gives 148), with widths of 2 or less used as they are. The rows are then rebuilt, and
        /// the popup opens one pixel above the bottom edge so it overlaps the border.
        /// </summary>
        private void ShowDropDown() {
            if (!_dropDown.Visible) {
                if (this.Width > 2) {
                    this._popupPanel.Width = this.Width - 2;
                } else {
                    this._popupPanel.Width = this.Width;
                }
                
                ReinitPopupPanel();
                _dropDown.Show(this, 0, this.Height - 1);
                // Moves keyboard focus from the combo box into the popup panel.
                this._popupPanel.Focus();
            } else {
                _dropDown.Close();
            }

        }

        /// <summary>
        /// The base method is not called, so opening goes only through the custom popup.
        /// </summary>
        protected override void OnDropDown(EventArgs e) {
            ShowDropDown();
        }

        private void PopupPanel_SizeChanged(object sender, EventArgs e) {
            foreach (Control item in this._popupPanel.Controls) {
                item.Width = this._popupPanel.ClientSize.Width;
            }
        }

        /// <summary>
        /// ShowDropDown runs while the popup is visible, so it closes the popup before the
        /// selection changes.
        /// </summary>
        private void ComboBoxItem_PanelSelected(object sender, EventArgs e) {
            this.ShowDropDown();

            var panel = sender as ComboBoxItemInternal;
            if (panel == null) return;
            this.SelectedItem = panel.Tag;
        }

        /// <summary>
        /// Deletes the row and the item in its Tag from Items, raising ItemRemoved with the row's
        /// event args. The popup stays open.
        /// </summary>
        private void ComboBoxItem_PanelRemoved(object sender, EventArgs e) {
            var panel = sender as ComboBoxItemInternal;
            if (panel == null) return;
            this._popupPanel.Controls.Remove(panel);
            this.Items.Remove(panel.Tag);
            this.OnItemRemoved(e);
        }

        /// <summary>
        /// The popup is closed before the event is raised, so the handler runs with no popup in the
        /// way.
        /// </summary>
        private void NewItemlNeeded_Click(object sender, EventArgs e) {
            this.ShowDropDown();

            OnNewItemNeeded(EventArgs.Empty);
        }


        /// <summary>
        /// A 128x24 row panel with a left-docked, auto-sized label and a 16x16 remove button
        /// anchored top-right, highlighted while the mouse is over it.
        /// </summary>
        protected class ComboBoxItemInternal : Panel {

            private Label _label;
            private Button _removeButton;
            private bool _allowRemove;

            public event EventHandler PanelRemoved;
            public event EventHandler PanelSelected;

            /// <summary>
            /// An unchanged value returns early, so the button is never added twice; removing it
            /// from Controls hides it.
            /// </summary>
            public bool AllowRemove {
                get { return _allowRemove; }
                set {
                    if (_allowRemove == value) return;
                    _allowRemove = value;
                    if (!_allowRemove) {
                        this.Controls.Remove(_removeButton);
                    } else {
                        this.Controls.Add(_removeButton);
                    }
                }
            }

            public override string Text {
                get { return _label.Text; }
                set { _label.Text = value; }
            }

            public ComboBoxItemInternal() {
                this.Margin = Padding.Empty;
                this.Padding = Padding.Empty;

                _allowRemove = true;
                this.Size = new Size(128, 24);
                // Both the panel and its label raise PanelSelected on click. The children also
                // forward MouseEnter and MouseLeave, so moving onto the label or button keeps the
                // row highlighted.
                this.Click += Item_Click;
                this.MouseEnter += Item_MouseEnter;
                this.MouseLeave += Item_MouseLeave;

                _label = new Label();
                _label.AutoSize = true;
                _label.TextAlign = ContentAlignment.MiddleLeft;
                _label.Height = 24;
                _label.Dock = DockStyle.Left;
                _label.Location = Point.Empty;
                _label.Click += Item_Click;
                _label.MouseLeave += Item_MouseLeave;
                _label.MouseEnter += Item_MouseEnter;

                this.Controls.Add(_label);
                _removeButton = new Button();
                _removeButton.Text = String.Empty;
                // 110 plus 16 ends at 126 inside the 128-wide row, leaving 2 pixels; the right
                // anchor keeps that gap as rows are widened.
                _removeButton.Location = new Point(110, 4);
                _removeButton.Size = new Size(16, 16);
                _removeButton.BackgroundImage = Resources.Close;
                _removeButton.BackgroundImageLayout = ImageLayout.Center;
                _removeButton.Anchor = AnchorStyles.Right | AnchorStyles.Top;
                _removeButton.Click += RemoveButton_Click;
                _removeButton.MouseLeave += Item_MouseLeave;
                _removeButton.MouseEnter += Item_MouseEnter;

                this.Controls.Add(_removeButton);    
            }

            protected virtual void OnPanelSelected(EventArgs e) {
                EventHandler handler = this.PanelSelected;
                if (handler != null) handler(this, e);
            }

            protected virtual void OnPanelRemoved(EventArgs e) {
                EventHandler handler = this.PanelRemoved;
                if (handler != null) handler(this, e);
            }

            /// <summary>
            /// Restores the parent's back color; with no parent the highlight stays.
            /// </summary>
            private void Item_MouseLeave(object sender, EventArgs e) {
                if (this.Parent != null)
                    this.BackColor = Parent.BackColor;
            }

            private void Item_MouseEnter(object sender, EventArgs e) {
                this.BackColor = SystemColors.Highlight;
            }

            private void Item_Click(object sender, EventArgs e) {
                this.OnPanelSelected(e);
            }

            private void RemoveButton_Click(object sender, EventArgs e) {
                this.OnPanelRemoved(EventArgs.Empty);
            }

        }
    }
}
