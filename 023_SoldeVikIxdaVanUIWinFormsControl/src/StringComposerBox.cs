/*
 * Keeps a list of items that can each be checked, and shows the checked ones joined by a separator
 * as the combo box's only entry. The real entries live in a CheckedListBox hosted in a
 * ToolStripDropDown that opens just below the box. Clicks, Enter or Space open or close that
 * popup, while the box's own list stays collapsed. Each public change, and each closing of the
 * popup, rebuilds the caption through UpdateCaption. ItemCheck subscribers attach directly to the
 * inner list.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace SoldeVik.IxdaVan.UI.WinFormsControls
{
    /// <summary>
    /// Makes ItemCheck the event the designer selects by default.
    /// </summary>
    [DefaultEvent("ItemCheck")]
    public class StringComposerBox : ComboBox
    {
        /// <summary>
        /// Default separator; changing it rebuilds the caption at once.
        /// </summary>
        private string _separator = ", ";
        private const string SEPARATOR = ", ";
        /// <summary>
        /// Time the popup last closed. MinValue means the first click is never swallowed by
        /// OnMouseDown's 50 ms check.
        /// </summary>
        private DateTime _lastCloseTime;
        private ToolStripDropDown _dropDown;
        private CheckedListBox _stringComposerCheckBox;
        private ToolStripControlHost _stringComposerHost;

        /// <summary>
        ///  Gets/Sets separator of item values.
        /// </summary>
        public string Separator
        {
            get { return this._separator; }
            set
            {
                if (this._separator == value)
                {
                    return;
                }

                this._separator = value;
                UpdateCaption();
            }
        }

        /// <summary>
        ///  Gets how many item contain.
        /// </summary>
        public int CheckedItemsCount => this._stringComposerCheckBox.CheckedItems.Count;

        /// <summary>
        /// Gets checked items.
        /// </summary>
        public Object[] CheckedItems
        {
            get
            {
                // Returns a snapshot copy; later check changes do not alter the returned array.
                var objs = new object[this._stringComposerCheckBox.CheckedItems.Count];
                this._stringComposerCheckBox.CheckedItems.CopyTo(objs, 0);
                return objs;
            }
        }

        /// <summary>
        /// Occurs whe item change his value.
        /// </summary>
        public event ItemCheckEventHandler ItemCheck
        {
            // CheckedListBox raises ItemCheck before the state changes, and the caption only
            // updates when the popup closes.
            add { this._stringComposerCheckBox.ItemCheck += value; }
            remove { this._stringComposerCheckBox.ItemCheck -= value; }
        }

        /// <summary>
        /// Constructs the object.
        /// </summary>
        public StringComposerBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            SetStyle(ControlStyles.ResizeRedraw, false);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            InitializeStringComposer();
            // Keeps the native list collapsed so only the hosted popup is visible.
            DropDownHeight = 1;
            this._lastCloseTime = DateTime.MinValue;
        }

        /// <summary>
        /// Adds item with specified value of CheckState Property.
        /// </summary>
        /// <param name="item">Item.</param>
        /// <param name="isChecked">If checked item state is Checked. Otherwise item state is Unchecked.</param>
        public void AddItem(Object item, bool isChecked)
        {
            // IndexOf prevents duplicates: re-adding an existing item only sets its check state.
            int index = this._stringComposerCheckBox.Items.IndexOf(item);
            if (index < 0)
            {
                index = this._stringComposerCheckBox.Items.Add(item);
            }

            this._stringComposerCheckBox.SetItemChecked(index, isChecked);

            UpdateCaption();
        }

        /// <summary>
        /// Removes item if exists.
        /// </summary>
        /// <param name="item">Item.</param>
        public void RemoveItem(Object item)
        {
            this._stringComposerCheckBox.Items.Remove(item);
            UpdateCaption();
        }

        /// <summary>
        /// Removes all items.
        /// </summary>
        public void Clear()
        {
            this._stringComposerCheckBox.Items.Clear();
            UpdateCaption();
        }

        /// <summary>
        /// Sets a checked value to all items.
        /// </summary>
        /// <param name="isChecked">If checked all items state is Checked. Otherwise item state is Unchecked.</param>
        public void SetAllItemCheck(bool isChecked)
        {
            for (int i = 0; i < this._stringComposerCheckBox.Items.Count; i++)
            {
                this._stringComposerCheckBox.SetItemChecked(i, isChecked);
            }

            UpdateCaption();
        }

        /// <summary>
        ///  Sets check value to specified item if in collection.
        /// </summary>
        /// <param name="item">Item that need to change check value.</param>
        /// <param name="isChecked">If checked item will be than item state is Checked. Otherwise item state is Unchecked.</param>
        public void SetItemChecked(Object item, bool isChecked)
        {
            int index = this._stringComposerCheckBox.Items.IndexOf(item);
            if (index < 0)
            {
                // An unknown item is ignored and the caption is not rebuilt.
                return;
            }

            this._stringComposerCheckBox.SetItemChecked(index, isChecked);
            UpdateCaption();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Each popup part is disposed here and nulled so a repeated Dispose skips it.
                if (this._dropDown != null)
                {
                    this._dropDown.Dispose();
                    this._dropDown = null;
                }

                if (this._stringComposerCheckBox != null)
                {
                    this._stringComposerCheckBox.Dispose();
                    this._stringComposerCheckBox = null;
                }

                if (this._stringComposerHost != null)
                {
                    this._stringComposerHost.Dispose();
                    this._stringComposerHost = null;
                }
            }

            base.Dispose(disposing);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            // Other keys are ignored, and base.OnKeyUp is never called, so KeyUp subscribers are
            // not notified.
            switch (e.KeyCode)
            {
                case Keys.Enter:
                case Keys.Space:
                    ShowDropDown();
                    break;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // a click that has just closed the drop-down must not reopen it
            if ((DateTime.UtcNow - this._lastCloseTime).TotalMilliseconds < 50)
            {
                // Within 50 ms of the popup's Closed handler, the press only collapses the native
                // list. The base handler is skipped and the popup is not shown.
                DroppedDown = false;
                return;
            }

            base.OnMouseDown(e);
            ShowDropDown();
        }

        private void InitializeStringComposer()
        {
            this._stringComposerCheckBox = new CheckedListBox();
            // A single click toggles an entry instead of first selecting it.
            this._stringComposerCheckBox.CheckOnClick = true;
            this._stringComposerCheckBox.Location = new Point(0, 0);
            this._stringComposerCheckBox.BorderStyle = BorderStyle.None;

            this._dropDown = new ToolStripDropDown();
            this._dropDown.Closed += this.DropDown_Closed;

            this._stringComposerHost = new ToolStripControlHost(this._stringComposerCheckBox);
            // With AutoSize off, the host keeps the list's size, whose width ShowDropDown sets
            // before each opening.
            this._stringComposerHost.AutoSize = false;
            this._dropDown.Items.Add(this._stringComposerHost);
        }

        private void DropDown_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // User clicks in the popup reach the caption only here, together with the close time
            // used by OnMouseDown.
            UpdateCaption();
            this._lastCloseTime = DateTime.UtcNow;
        }

        private void UpdateCaption()
        {
            var sb = new StringBuilder();
            foreach (object item in this._stringComposerCheckBox.CheckedItems)
            {
                sb.Append(item.ToString());
                sb.Append(this._separator);
            }

            Items.Clear();
            // The trailing separator is trimmed: "a" and "b" with ", " build "a, b, ", and
            // removing 2 characters leaves "a, b". With nothing checked, the single entry is an
            // empty string.
            Items.Add(sb.Length > 0 ? sb.ToString(0, sb.Length - this._separator.Length) : string.Empty);
            // Index 0 is always valid because Items holds exactly one entry.
            SelectedIndex = 0;
        }

        private void ShowDropDown()
        {
            if (!this._dropDown.Visible)
            {
                // The list is made 2 px narrower than the box when the box is wider than 2 px;
                // otherwise the box's width is used as is.
                if (Width > 2)
                {
                    this._stringComposerCheckBox.Width = Width - 2;
                }
                else
                {
                    this._stringComposerCheckBox.Width = Width;
                }

                // The popup opens at y = Height - 1, overlapping the box's bottom edge by one
                // pixel.
                this._dropDown.Show(this, 0, Height - 1);
                // Focus moves to the list so keyboard input goes to the entries.
                this._stringComposerCheckBox.Focus();
            }
            else
            {
                // A second trigger while the popup is open closes it, which also runs
                // DropDown_Closed.
                this._dropDown.Close();
            }
        }

        public static void FillByEnum<T>(StringComposerBox box, Converter<T, string> converter)
        {
            if (box == null)
            {
                throw new ArgumentNullException("box");
            }

            // Each enum value is added once as an unchecked ComboBoxItem captioned by the
            // converter. A T that is not an enum makes Enum.GetValues throw.
            Array values = Enum.GetValues(typeof(T));
            foreach (T val in values)
            {
                box.AddItem(new ComboBoxItem<T>(val, converter(val)), false);
            }
        }
    }
}
