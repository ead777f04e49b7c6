/*
 * Turns a ToolStrip into a single-choice list of objects. Each object is held in the Tag of a
 * ToolStripButton, and _elements keeps these buttons in insertion order, which defines
 * SelectedIndex. Selection changes from code and from the user both go through a button click
 * handled by NewObjectSelected, which raises the cancelable SelectedItemChanging and then
 * SelectedItemChanged. Creators added to the split button build new objects that are appended and
 * selected, while changers in the context menu turn the selected object into a new one that
 * replaces it on its button. The context menu stores the right-clicked button in its Tag from
 * opening until removal or closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SoldeVik.IxdaVan.UI.WinFormsControls {

    [DefaultEvent(nameof(SelectedItemChanged))]
    public partial class SmartObjectSelector : ToolStrip {

        private bool _allowAdd;
        private bool _allowRemove;
        private bool _allowChangeType;
        private int _selectedIndex;
        private object _selectedItem;

        /// <summary>
        /// Holds object buttons only, in insertion order; the separator and split button live in
        /// Items but not here, and positions here are what SelectedIndex counts.
        /// </summary>
        private readonly List<ToolStripButton> _elements;

        [DefaultValue(true)]
        public bool AllowAdd {
            get => _allowAdd;
            set {
                _allowAdd = value;

                _separator.Visible = _allowAdd;
                _addNewObjectButton.Visible = _allowAdd;
            }
        }

        [DefaultValue(true)]
        public bool AllowRemove {
            get => _allowRemove;
            set => _allowRemove = value;
        }

        [DefaultValue(true)]
        public bool AllowChangeType {
            get => _allowChangeType;
            set => _allowChangeType = value;
        }

        public object SelectedItem => _selectedItem;

        public int SelectedIndex {
            get => _selectedIndex;
            set {
                if (value > ObjectsCount) {
                    throw new IndexOutOfRangeException(nameof(value));
                }

                // Negative values clear every check and the selection directly, raising no events.
                if (value < 0) {
                    foreach (var b in _elements) {
                        b.Checked = false;
                    }

                    _selectedItem = null;
                    _selectedIndex = -1;
                }
                else {
                    // Selection goes through the click handler, so it raises the events, can be
                    // cancelled, and does nothing when that button's object is already selected.
                    _elements[value].PerformClick();
                }
            }
        }

        public int ObjectsCount => _elements.Count;

        public IEnumerable<object> Objects {
            get {
                // The separator and the split button are not ToolStripButtons, so only object
                // buttons are yielded, in toolbar order.
                foreach (ToolStripItem item in Items) {
                    if (item is ToolStripButton) {
                        yield return item.Tag;
                    }
                }
            }
        }

        public event EventHandler SelectedItemChanged;

        public event CancelEventHandler SelectedItemChanging;

        public SmartObjectSelector() {
            InitializeComponent();

            _allowAdd = true;
            _allowRemove = true;
            _allowChangeType = false;
            _selectedIndex = -1;
            _elements = new List<ToolStripButton>();

            // The add button and separator stay hidden until AddCreator registers the first
            // creator.
            _separator.Visible = false;
            _addNewObjectButton.Visible = false;
        }

        protected virtual void OnSelectedItemChanging(CancelEventArgs e) {
            var handler = SelectedItemChanging;
            handler?.Invoke(this, e);
        }

        protected virtual void OnSelectedItemChanged(EventArgs e) {
            var handler = SelectedItemChanged;
            handler?.Invoke(this, e);
        }

        public void UpdateSelectedItem(object newValue) {
            // Does nothing when no object is selected.
            if (_selectedIndex < 0 || _selectedIndex >= _elements.Count) {
                return;
            }

            // Replaces the object on the selected button and in SelectedItem without raising
            // either selection event.
            _elements[_selectedIndex].Tag = newValue;
            _selectedItem = newValue;
        }

        public void ClearChangers() {
            _changeTypeMenuItem.DropDownItems.Clear();
        }

        public void ClearCreators() {
            _addNewObjectButton.DropDownItems.Clear();
            _addNewObjectButton.Visible = false;
            _separator.Visible = false;
        }

        public void AddChanger(string caption, string tooltip, Image image, ParameterizedWorkHandler changeHandler) {
            if (caption == null) {
                throw new ArgumentNullException(nameof(caption));
            }
            if (tooltip == null) {
                throw new ArgumentNullException(nameof(tooltip));
            }
            if (changeHandler == null) {
                throw new ArgumentNullException(nameof(changeHandler));
            }

            var item = new ToolStripButton(caption) {
                Tag = changeHandler,
                ToolTipText = tooltip
            };
            item.Click += ChangeObjectType;
            if (image != null) {
                item.Image = image;
            }

            _changeTypeMenuItem.DropDownItems.Add(item);
        }

        public void AddCreator(string caption, string tooltip, Image image, WorkHandler creationHandler) {
            if (caption == null) {
                throw new ArgumentNullException(nameof(caption));
            }
            if (tooltip == null) {
                throw new ArgumentNullException(nameof(tooltip));
            }
            if (creationHandler == null) {
                throw new ArgumentNullException(nameof(creationHandler));
            }

            var item = new ToolStripButton(caption) {
                Tag = creationHandler,
                ToolTipText = tooltip
            };
            item.Click += CreateNewObject;
            if (image != null) {
                item.Image = image;
            }

            _addNewObjectButton.DropDownItems.Add(item);
            // The newest creator becomes the one the split button's main part runs.
            _addNewObjectButton.DefaultItem = item;

            // The add controls are shown on the first creator only if AllowAdd is true.
            if (_addNewObjectButton.Visible || !_allowAdd) {
                return;
            }
            _addNewObjectButton.Visible = true;
            _separator.Visible = true;
        }

        public void AddSelectionObject(string caption, string tooltip, Image image, object data) {
            if (caption == null) {
                throw new ArgumentNullException(nameof(caption));
            }
            if (tooltip == null) {
                throw new ArgumentNullException(nameof(tooltip));
            }

            var item = new ToolStripButton(caption) {
                ToolTipText = tooltip,
                Text = caption,
                Tag = data,
            };
            if (image != null) {
                item.Image = image;
            }

            item.Click += NewObjectSelected;
            // Inserts before the last two items, the separator and the add button, so objects stay
            // to their left: with two objects Items holds four entries and the new button goes in
            // at index 2.
            var indexOfContextMenu = Items.Count - 2;
            if (indexOfContextMenu >= 0) {
                Items.Insert(indexOfContextMenu, item);
            }
            else {
                Items.Add(item);
            }

            _elements.Add(item);

            // Selects the new object at once, raising the selection events.
            item.PerformClick();
        }

        private void NewObjectSelected(object sender, EventArgs e) {
            var item = (ToolStripButton)sender;

            // Tags are compared by reference, so clicking the already selected object raises
            // nothing.
            if (_selectedItem == item.Tag) {
                return;
            }

            var cancel = new CancelEventArgs();
            OnSelectedItemChanging(cancel);
            if (cancel.Cancel) {
                return;
            }

            _selectedItem = item.Tag;
            // The index comes from _elements, not Items, so it ignores the separator and add
            // button.
            _selectedIndex = _elements.IndexOf(item);

            foreach (var b in _elements) {
                b.Checked = b == sender;
            }

            OnSelectedItemChanged(e);
        }

        private void ChangeObjectType(object sender, EventArgs e) {
            // Passes the current object to the changer's handler and takes its result as the
            // replacement.
            object newItem = ((ParameterizedWorkHandler)((ToolStripButton)sender).Tag)(_selectedItem);

            foreach (var b in _elements) {
                if (!b.Checked) {
                    continue;
                }

                // Clearing the selection first keeps NewObjectSelected from treating the new
                // object as already selected, so the click below raises the selection events for
                // it.
                _selectedItem = null;
                _selectedIndex = -1;

                b.Tag = newItem;
                b.PerformClick();
                break;
            }
        }

        private void CreateNewObject(object sender, EventArgs e) {
            var creatorButton = (ToolStripButton)sender;
            // Makes the clicked creator the split button's default, so its main part repeats the
            // last creation.
            _addNewObjectButton.DefaultItem = creatorButton;

            object newObject = ((WorkHandler)creatorButton.Tag)();
            // The new object gets an empty caption and tooltip and the creator's image, and
            // AddSelectionObject selects it.
            AddSelectionObject(string.Empty, string.Empty, creatorButton.Image, newObject);
        }

        private void RemoveMenuItem_Click(object sender, EventArgs e) {
            // ContextMenuOpening stored the right-clicked button here.
            var button = _contextMenu.Tag as ToolStripButton;

            if (button == null) {
                return;
            }

            _contextMenu.Tag = null;

            button.GetCurrentParent()?.Items.Remove(button);
            _elements.Remove(button);

            // When the removed button was the checked one, the first remaining object is selected
            // through its click handler.
            if (button.Checked && _elements.Count > 0) {
                _elements[0].PerformClick();
            }

            if (_elements.Count == 0) {
                _selectedIndex = -1;
            }
        }

        private void ContextMenuOpening(object sender, CancelEventArgs e) {
            if (!AllowRemove) {
                // When removal is off, the menu opens only if type changes are allowed and at
                // least one changer exists.
                if (!AllowChangeType || _changeTypeMenuItem.DropDownItems.Count <= 0) {
                    e.Cancel = true;
                    return;
                }
            }

            _removeMenuItem.Visible = AllowRemove;
            _changeTypeMenuItem.Visible = AllowChangeType;

            _contextMenu.Tag = null;

            // Only a ToolStripButton under the pointer counts; the split button, the separator or
            // empty space cancel the menu.
            var button = GetItemAt(PointToClient(Control.MousePosition)) as ToolStripButton;
            if (button == null) {
                e.Cancel = true;
                return;
            }

            // Highlights the target while the menu is open; ContextMenuClosed resets it to
            // SystemColors.Control.
            button.BackColor = SystemColors.MenuHighlight;
            _contextMenu.Tag = button;
        }

        private void ContextMenuClosed(object sender, ToolStripDropDownClosedEventArgs e) {
            var button = _contextMenu.Tag as ToolStripButton;
            if (button != null) {
                button.BackColor = SystemColors.Control;
            }
        }
    }
}
