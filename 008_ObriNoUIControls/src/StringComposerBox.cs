/*
 * A drop-down-list ComboBox whose own list holds a single string: the checked entries of a hosted
 * CheckedListBox joined by Separator. A mouse click, Enter or Space opens a ToolStripDropDown
 * holding that checked list in place of the native list, which is kept at height 1. Every mutator,
 * and closing the popup, calls UpdateCaption so the shown text matches the checks. FillByEnum adds
 * one unchecked ComboBoxItem per enum member.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ObriNo.UI.Controls
{
    using System.Windows.Forms;

    [DefaultEvent("ItemCheck")]
    public class StringComposerBox : ComboBox
    {
        private const string SEPARATOR = ", ";

        /// <summary>
        /// Time the popup last closed, used by OnMouseDown to ignore the click that closed it.
        /// </summary>
        private DateTime _lastCloseTime;
        private string _separator;
        private ToolStripDropDown _dropDown;
        private CheckedListBox _stringComposerCheckBox;
        private ToolStripControlHost _stringComposerHost;

        public string Separator
        {
            get
            {
                return _separator;
            }
            set
            {
                // Assigning the same separator skips the rebuild.
                if (_separator == value)
                    return;

                _separator = value;
                UpdateCaption();
            }
        }

        public int CheckedItemsCount { get { return _stringComposerCheckBox.CheckedItems.Count; } }

        public object[] CheckedItems
        {
            get
            {
                object[] result = new object[_stringComposerCheckBox.CheckedItems.Count];
                _stringComposerCheckBox.CheckedItems.CopyTo(result, 0);
                return result;
            }
        }

        /// <summary>
        /// Handlers attach to the inner checked list, which raises ItemCheck before the new state
        /// is applied.
        /// </summary>
        public event ItemCheckEventHandler ItemCheck
        {
            add
            {
                _stringComposerCheckBox.ItemCheck += value;
            }
            remove
            {
                _stringComposerCheckBox.ItemCheck -= value;
            }
        }

        public StringComposerBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            SetStyle(ControlStyles.ResizeRedraw, false);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            InitializeStringComposer();
            // A one-pixel native list keeps the standard drop-down out of the way of the custom
            // popup.
            DropDownHeight = 1;
            _separator = SEPARATOR;
            _lastCloseTime = DateTime.MinValue;
        }

        public void AddItem(object item, bool isChecked)
        {
            // Lookup uses Equals, so an equal item (for ComboBoxItem, an equal value) is not added
            // twice; only its check state is set.
            int index = _stringComposerCheckBox.Items.IndexOf(item);

            if (index < 0)
                index = _stringComposerCheckBox.Items.Add(item);

            _stringComposerCheckBox.SetItemChecked(index, isChecked);
            UpdateCaption();
        }

        public void RemoveItem(object item)
        {
            _stringComposerCheckBox.Items.Remove(item);
            UpdateCaption();
        }

        public void Clear()
        {
            _stringComposerCheckBox.Items.Clear();
            UpdateCaption();
        }

        public void SetAllItemCheck(bool isChecked)
        {
            for (int i = 0; i < _stringComposerCheckBox.Items.Count; i++)
                _stringComposerCheckBox.SetItemChecked(i, isChecked);

            UpdateCaption();
        }

        public void SetItemChecked(object item, bool isChecked)
        {
            int index = _stringComposerCheckBox.Items.IndexOf(item);

            if (index < 0) return;

            _stringComposerCheckBox.SetItemChecked(index, isChecked);
            UpdateCaption();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // The popup parts are disposed only once; after that the fields are null and this
            // block is skipped.
            if (_dropDown != null)
            {
                _dropDown.Dispose();
                _stringComposerCheckBox.Dispose();
                _stringComposerHost.Dispose();
                _dropDown = null;
                _stringComposerCheckBox = null;
                _stringComposerHost = null;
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

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A press within 50 ms of the popup closing is taken as the click that closed it, so
            // it only closes the native list instead of reopening the popup.
            if ((DateTime.UtcNow - _lastCloseTime).TotalMilliseconds < 50)
            {
                DroppedDown = false;
                return;
            }

            base.OnMouseDown(e);
            // ShowDropDown toggles, so a click while the popup is open closes it.
            ShowDropDown();
        }

        private void InitializeStringComposer()
        {
            _stringComposerCheckBox = new CheckedListBox();
            _stringComposerCheckBox.CheckOnClick = true;
            _stringComposerCheckBox.Location = new Point(0, 0);
            _stringComposerCheckBox.BorderStyle = BorderStyle.None;

            _dropDown = new ToolStripDropDown();
            _dropDown.Closed += DropDown_Closed;

            _stringComposerHost = new ToolStripControlHost(_stringComposerCheckBox);
            // Without autosizing, the host keeps the list width set in ShowDropDown.
            _stringComposerHost.AutoSize = false;
            _dropDown.Items.Add(_stringComposerHost);
        }

        private void DropDown_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            UpdateCaption();
            // Stamped in UTC to match the comparison in OnMouseDown.
            _lastCloseTime = DateTime.UtcNow;
        }

        private void UpdateCaption()
        {
            StringBuilder builder = new StringBuilder();

            foreach (object item in _stringComposerCheckBox.CheckedItems)
            {
                builder.Append(item.ToString());
                builder.Append(_separator);
            }

            // Replaces the list with one joined entry and selects it. The trailing separator is
            // cut off, e.g. "A", "B" with ", " builds "A, B, " and keeps the first 4 characters,
            // "A, B"; with nothing checked, the entry is empty.
            Items.Clear();
            Items.Add(builder.Length > 0 ? builder.ToString(0, builder.Length - _separator.Length) : string.Empty);
            SelectedIndex = 0;
        }

        private void ShowDropDown()
        {
            if (!_dropDown.Visible)
            {
                // Two pixels narrower than the box, presumably to allow for the popup border;
                // boxes of 2 pixels or less use the full width.
                if (Width > 2)
                    _stringComposerCheckBox.Width = Width - 2;
                else
                    _stringComposerCheckBox.Width = Width;

                // Opens just under the box, overlapping its bottom edge by one pixel.
                _dropDown.Show(this, 0, Height - 1);
                _stringComposerCheckBox.Focus();
            }
            else
                _dropDown.Close();
        }

        /// <summary>
        /// T must be an enum type, or Enum.GetValues throws.
        /// </summary>
        public static void FillByEnum<T>(StringComposerBox box, Converter<T, string> converter)
        {
            foreach (T value in Enum.GetValues(typeof(T)))
                box.AddItem(new ComboBoxItem<T>(value, converter(value)), false);
        }
    }
}
