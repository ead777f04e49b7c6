/*
 * A ToolStrip that shows one checkable button per object and lets the user pick one. New objects
 * come from creator commands in a split button, and objects can be removed or have their type
 * changed from a context menu. Each object lives in its button's Tag. _elements keeps the buttons
 * in insertion order and SelectedIndex indexes into it, while Objects walks Items in displayed
 * order, which can differ because AllowItemReorder is set. Every selection passes through
 * NewObjectSelected, which raises the cancellable SelectedItemChanging and then
 * SelectedItemChanged.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace ObriNo.UI.Controls
{
    [DefaultEvent("SelectedItemChanged")]
    public class SmartObjectSelector : ToolStrip
    {
        private bool _allowAdd;
        private bool _allowRemove;
        private bool _allowChangeType;
        /// <summary>
        /// -1 means nothing is selected; otherwise an index into _elements.
        /// </summary>
        private int _selectedIndex;
        private object _selectedItem;
        /// <summary>
        /// Selection buttons only, in the order they were added; the separator and split button are
        /// not in it.
        /// </summary>
        private readonly List<ToolStripButton> _elements;

        private ToolStripSeparator _separator;
        private ToolStripSplitButton _addNewObjectButton;
        private ContextMenuStrip _contextMenu;
        private System.ComponentModel.IContainer components;
        private ToolStripMenuItem _removeMenuItem;
        private ToolStripMenuItem _changeTypeMenuItem;

        [DefaultValue(true)]
        public bool AllowAdd
        {
            get
            {
                return _allowAdd;
            }
            set
            {
                // Visibility follows the flag directly, even when no creators exist; AddCreator
                // shows the button only while this flag is set.
                _allowAdd = value;
                _separator.Visible = _allowAdd;
                _addNewObjectButton.Visible = _allowAdd;
            }
        }

        [DefaultValue(true)]
        public bool AllowRemove
        {
            get
            {
                return _allowRemove;
            }
            set
            {
                // Read only when the context menu opens.
                _allowRemove = value;
            }
        }

        [DefaultValue(true)]
        public bool AllowChangeType
        {
            get
            {
                return _allowChangeType;
            }
            set
            {
                _allowChangeType = value;
            }
        }

        public object SelectedItem { get { return _selectedItem; } }

        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                
                if (value > ObjectsCount)
                    throw new IndexOutOfRangeException("value");

                // A negative value clears the checks and the selection without raising either
                // event. A valid index goes through the button's click, so the change raises
                // events and can be cancelled.
                if (value < 0)
                {
                    foreach (ToolStripButton element in _elements)
                        element.Checked = false;

                    _selectedItem = null;
                    _selectedIndex = -1;
                } 
                else
                    _elements[value].PerformClick();
            }
        }

        public int ObjectsCount { get { return _elements.Count; } }

        public IEnumerable<object> Objects
        {
            get
            {
                // Yields the Tag of each ToolStripButton in display order, which skips the
                // separator and the split button.
                foreach (ToolStripItem element in Items)
                {
                    if (element is ToolStripButton)
                        yield return element.Tag;
                }
            }
        }

        /// <summary>
        /// Событие изменения выбранного объекта.
        /// </summary>
        public event System.EventHandler SelectedItemChanged;

        /// <summary>
        /// Событие перед изменением выбранного объекта.
        /// </summary>
        public event System.ComponentModel.CancelEventHandler SelectedItemChanging;

        public void OnSelectedItemChanging(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var handler = this.SelectedItemChanging;
            if (handler != null)
                handler(sender, e);
        }

        protected void OnSelectedItemChanged(object sender, System.EventArgs e)
        {
            var handler = this.SelectedItemChanged;
            if (handler != null)
                handler(sender, e);
        }



        /// <summary>
        /// InitializeComponent has to run first because it creates the separator and add button
        /// hidden below. They stay hidden until a creator is added.
        /// </summary>
        public SmartObjectSelector()
        {
            InitializeComponent();
            _allowAdd = true;
            _allowRemove = true;
            _allowChangeType = false;
            _selectedIndex = -1;
            _elements = new List<ToolStripButton>();
            _separator.Visible = false;
            _addNewObjectButton.Visible = false;
        }

        /// <summary>
        /// Swaps the object behind the selected button without raising any event; does nothing when
        /// nothing is selected.
        /// </summary>
        public void UpdateSelectedItem(object newValue)
        {
            if (_selectedIndex < 0 || _selectedIndex >= _elements.Count)
                return;

            _elements[_selectedIndex].Tag = newValue;
            _selectedItem = newValue;
        }

        public void ClearChangers()
        {
            _changeTypeMenuItem.DropDownItems.Clear();
        }

        /// <summary>
        /// With no creators left, the add button and its separator are hidden.
        /// </summary>
        public void ClearCreators()
        {
            _addNewObjectButton.DropDownItems.Clear();
            _addNewObjectButton.Visible = false;
            _separator.Visible = false;
        }

        /// <summary>
        /// The handler is kept in the button's Tag and later receives the selected object,
        /// returning its replacement.
        /// </summary>
        public void AddChanger(string caption, string tooltip, Image image, ParameterizedWorkHandler changeHandler)
        {
            if (caption == null)
                throw new ArgumentNullException("caption");

            if (tooltip == null)
                throw new ArgumentNullException("tooltip");

            if (changeHandler == null)
                throw new ArgumentNullException("changeHandler");

            ToolStripButton button = new ToolStripButton(caption);
            button.Click += ChangeObjectType;
            button.Tag = changeHandler;
            button.ToolTipText = tooltip;

            if (image != null)
                button.Image = image;

            _changeTypeMenuItem.DropDownItems.Add(button);
        }

        /// <summary>
        /// The handler is kept in Tag and returns the new object. The latest creator becomes the
        /// split button's DefaultItem, which runs when the button part is pressed.
        /// </summary>
        public void AddCreator(string caption, string tooltip, Image image, WorkHandler creationHandler)
        {
            if (caption == null)
                throw new ArgumentNullException("caption");

            if (tooltip == null)
                throw new ArgumentNullException("tooltip");

            if (creationHandler == null)
                throw new ArgumentNullException("creationHandler");

            ToolStripButton button = new ToolStripButton(caption);
            button.Click += CreateNewObject;
            button.Tag = creationHandler;
            button.ToolTipText = tooltip;

            if (image != null)
                button.Image = image;

            _addNewObjectButton.DropDownItems.Add(button);
            _addNewObjectButton.DefaultItem = button;

            // The add button appears only while AllowAdd is true.
            if (!_addNewObjectButton.Visible && _allowAdd)
            {
                _addNewObjectButton.Visible = true;
                _separator.Visible = true;
            }
        }

        /// <summary>
        /// Adds a button for data and immediately selects it. If a SelectedItemChanging handler
        /// cancels, the new button is added but stays unselected.
        /// </summary>
        public void AddSelectionObject(string caption, string tooltip, Image image, object data)
        {
            if (caption == null)
                throw new ArgumentNullException("caption");

            if (tooltip == null)
                throw new ArgumentNullException("tooltip");

            ToolStripButton button = new ToolStripButton(caption);
            button.ToolTipText = tooltip;
            button.Text = caption;
            if (image != null)
                button.Image = image;

            button.Tag = data;
            button.Click += NewObjectSelected;

            // The separator and add button are added last by InitializeComponent, so inserting at
            // Count - 2 puts new objects before them. For example, three objects plus those two
            // give Count 5 and an insert at 3.
            int index = Items.Count - 2;
            if (index >= 0)
                Items.Insert(index, button);
            else
                Items.Add(button);

            _elements.Add(button);
            button.PerformClick();
        }

        private void NewObjectSelected(object sender, EventArgs e)
        {
            ToolStripButton button = (ToolStripButton)sender;

            // A click on the button whose Tag is already the selected object (by reference) does
            // nothing and raises no events.
            if (_selectedItem == button.Tag)
                return;

            CancelEventArgs cea = new CancelEventArgs();
            OnSelectedItemChanging(this, cea);

            // On cancel, the selection fields and check marks stay as they were.
            if (cea.Cancel)
                return;

            _selectedItem = button.Tag;
            _selectedIndex = _elements.IndexOf(button);

            foreach (ToolStripButton element in _elements)
            {
                if (element == sender)
                    element.Checked = true;
                else
                    element.Checked = false;
            }

            OnSelectedItemChanged(this, e);
        }

        /// <summary>
        /// Runs the changer on the selected object and stores the result in the checked button. It
        /// clears _selectedItem first so that NewObjectSelected does not return early, and the
        /// replacement is selected with the usual events.
        /// </summary>
        private void ChangeObjectType(object sender, EventArgs e)
        {
            ToolStripButton button = (ToolStripButton)sender;
            object result = ((ParameterizedWorkHandler)button.Tag)(_selectedItem);

            foreach (ToolStripButton element in _elements)
                if (element.Checked)
                {
                    _selectedItem = null;
                    _selectedIndex = -1;
                    element.Tag = result;
                    element.PerformClick();
                    break;
                }
        }

        /// <summary>
        /// The last creator used becomes the default. The new object gets an empty caption and
        /// tooltip, showing only the creator's image.
        /// </summary>
        private void CreateNewObject(object sender, EventArgs e)
        {
            ToolStripButton button = (ToolStripButton)sender;
            _addNewObjectButton.DefaultItem = button;
            object result = ((WorkHandler)button.Tag)();
            AddSelectionObject(string.Empty, string.Empty, button.Image, result);
        }

        private void RemoveMenuItem_Click(object sender, EventArgs e)
        {
            // The target button was stored in the menu's Tag by ContextMenuOpening.
            ToolStripButton button = _contextMenu.Tag as ToolStripButton;

            if (button == null)
                return;

            _contextMenu.Tag = null;

            ToolStrip parent = button.GetCurrentParent();

            if (parent != null)
                parent.Items.Remove(button);

            _elements.Remove(button);

            // When an unselected button is removed, later buttons shift down, so the index is
            // looked up again, e.g. the selection at 3 becomes 2 after removing index 1.
            if (!button.Checked && _selectedIndex >= 0)
                _selectedIndex = _elements.FindIndex(element => element.Checked);

            // Removing the selected button selects the first remaining one through the normal
            // click path.
            if (button.Checked && _elements.Count > 0)
                _elements[0].PerformClick();

            if (_elements.Count == 0)
                _selectedIndex = -1;
        }

        /// <summary>
        /// The menu is cancelled when neither removal nor a non-empty change-type submenu is
        /// available. It is also cancelled when the pointer is not over a ToolStripButton, such as
        /// over the add button or empty space.
        /// </summary>
        private void ContextMenuOpening(object sender, CancelEventArgs e)
        {
            if (!AllowRemove && !(AllowChangeType && _changeTypeMenuItem.DropDownItems.Count > 0))
            {
                e.Cancel = true;
                return;
            }

            _removeMenuItem.Visible = AllowRemove;
            _changeTypeMenuItem.Visible = AllowChangeType;
            _contextMenu.Tag = null;

            ToolStripButton button = GetItemAt(PointToClient(MousePosition)) as ToolStripButton;

            if (button == null)
            {
                e.Cancel = true;
                return;
            }

            // Highlights the target button until ContextMenuClosed restores its colour.
            button.BackColor = SystemColors.MenuHighlight;
            _contextMenu.Tag = button;
        }

        private void ContextMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            ToolStripButton button = _contextMenu.Tag as ToolStripButton;

            if (button != null)
                button.BackColor = SystemColors.Control;
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SmartObjectSelector));
            this._addNewObjectButton = new System.Windows.Forms.ToolStripSplitButton();
            this._separator = new System.Windows.Forms.ToolStripSeparator();
            this._contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._removeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._changeTypeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._contextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // _addNewObjectButton
            // 
            this._addNewObjectButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._addNewObjectButton, "_addNewObjectButton");
            this._addNewObjectButton.Name = "_addNewObjectButton";
            // 
            // _separator
            // 
            this._separator.Name = "_separator";
            resources.ApplyResources(this._separator, "_separator");
            // 
            // _contextMenu
            // 
            this._contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._removeMenuItem,
            this._changeTypeMenuItem});
            this._contextMenu.Name = "_contextMenu";
            resources.ApplyResources(this._contextMenu, "_contextMenu");
            this._contextMenu.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.ContextMenuClosed);
            this._contextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuOpening);
            // 
            // _removeMenuItem
            // 
            resources.ApplyResources(this._removeMenuItem, "_removeMenuItem");
            this._removeMenuItem.Name = "_removeMenuItem";
            this._removeMenuItem.Click += new System.EventHandler(this.RemoveMenuItem_Click);
            // 
            // _changeTypeMenuItem
            // 
            this._changeTypeMenuItem.Name = "_changeTypeMenuItem";
            resources.ApplyResources(this._changeTypeMenuItem, "_changeTypeMenuItem");
            // 
            // SmartObjectSelector
            // 
            this.AllowItemReorder = true;
            this.ContextMenuStrip = this._contextMenu;
            this.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._separator,
            this._addNewObjectButton});
            resources.ApplyResources(this, "$this");
            this._contextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
