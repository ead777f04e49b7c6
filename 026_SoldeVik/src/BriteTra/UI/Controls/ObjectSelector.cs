using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObriNo.UI.Controls;
using ESRI.ArcGIS.Carto;

namespace BriteTra.UI.Controls
{
    /// <summary>
    /// Element embedded in ESRI ComboBox that is responsible for concrete objects selection
    /// </summary>
    /// <typeparam name="TObject">
    /// Type of the objects being selected
    /// </typeparam>
    [DefaultEvent("SelectedItemChanged")]
    public abstract class ObjectSelector<TObject> : UserControl where TObject : class
    {
        private IContainer components;

        /// <summary>
        /// Specifies method which checks whether object scheduled to be added to list should really be added.
        /// </summary>
        /// <param name="obj">
        /// Object sheculed to be added in list.
        /// </param>
        /// <returns>
        /// If <c>true</c> object will be added to list, otherwise it will be ignored.
        /// </returns>
        /// <remarks>
        /// Ensure that filtering only uses objects passed to this delegate in parameter <paramref name="obj" />, otherwise this may lead to
        /// unexpected results.
        /// </remarks>
        public delegate bool FilterFunc(TObject obj);

        private SmartComboBox comboBox;
        private IMap map;
        private FilterFunc filter;
        private bool ignoreEvents;
        private bool showEmptyLine = false;

        private EventHandler selectedItemChanged;

        /// <summary>
        /// Raised when selected item in combo-box is changed.
        /// </summary>
        public event EventHandler SelectedItemChanged
        {
            add { selectedItemChanged += value; }
            remove { selectedItemChanged -= value; }
        }

        #region Design-time related logic
        private short cachedPreferredHeight = -1;
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent() {
            this.comboBox = new SmartComboBox();
            this.SuspendLayout();
            // 
            // comboBox
            // 
            this.comboBox.Dock = DockStyle.Fill;
            this.comboBox.DrawMode = DrawMode.OwnerDrawFixed;
            this.comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox.FormattingEnabled = true;
            this.comboBox.Location = new Point(0, 0);
            this.comboBox.Margin = new Padding(0);
            this.comboBox.Name = "comboBox";
            this.comboBox.Size = new Size(213, 21);
            this.comboBox.TabIndex = 0;
            this.comboBox.SelectedIndexChanged += this.OnComboBoxSelectedIndexChanged;
            // 
            // This
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.comboBox);
            this.Name = "This";
            this.Size = new Size(213, 21);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Creates instance of the <see cref="ObjectSelector{TObject}"/> class.
        /// </summary>
        protected ObjectSelector()
        {
            // FixedHeight together with the SetBoundsCore override keeps the control at
            // PreferredHeight, whatever height the designer or layout requests.
            SetStyle(ControlStyles.FixedHeight, true);
            InitializeComponent();
        }

        /// <summary>
        /// Width 200 is only the initial default; the height always comes from PreferredHeight.
        /// </summary>
        protected override Size DefaultSize
        {
            get {
                return new Size(200, PreferredHeight);
            }
        }

        /// <summary>
        /// Gets the height that best suits to current font.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PreferredHeight
        {
            get {
                // A negative value means the height must be recomputed. OnFontChanged resets it to
                // -1. For example, FontHeight 13, a 3D border of 2 and a fixed frame border of 3
                // give 13 + 2 + 2 * 3 = 21.
                if (cachedPreferredHeight < 0) {
                    int height = FontHeight + SystemInformation.Border3DSize.Height + 2 * SystemInformation.FixedFrameBorderSize.Height;
                    cachedPreferredHeight = (short)height;
                    return height;
                }
                return cachedPreferredHeight;
            }
        }

        #region Wrapper methods
        /// <summary>
        /// Determines whether auto-complete behaviour should be enabled. Auto-complete uses the list items as its source
        /// whenever it is switched on.
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DefaultValue(AutoCompleteMode.None)]
        public AutoCompleteMode AutoCompleteMode
        {
            get
            {
                return comboBox.AutoCompleteMode;
            }
            set
            {
                // Any auto-complete mode other than None is paired with the list items as its
                // source. None also clears the source.
                switch (value) {
                    case AutoCompleteMode.Suggest:
                    case AutoCompleteMode.Append:
                    case AutoCompleteMode.SuggestAppend:
                        comboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
                        break;
                    default:
                        comboBox.AutoCompleteSource = AutoCompleteSource.None;
                        break;
                }
                comboBox.AutoCompleteMode = value;
            }
        }
        #endregion

        /// <summary>
        /// Determines whether empty string item is added to the beginning of the selector or not.
        /// </summary>
        [DefaultValue(false), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowEmptyLine
        {
            get { return this.showEmptyLine; }
            set
            {
                // Refresh runs only on a real change, because it rebuilds the whole item list.
                if (showEmptyLine != value) {
                    showEmptyLine = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// The requested height is always replaced by PreferredHeight; x, y and width pass through
        /// unchanged.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            base.SetBoundsCore(x, y, width, PreferredHeight, specified);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // Clear the cache first, or PreferredHeight would return the height measured for the
            // old font.
            cachedPreferredHeight = -1;
            Height = PreferredHeight;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), DefaultValue(null)]
        public IMap Map
        {
            get {
                return map;
            }
            set {
                // Every assignment rebuilds the list, even when the same map is assigned again.
                map = value;

                Refresh();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), DefaultValue(null)]
        public FilterFunc Filter
        {
            get {
                return filter;
            }
            set {
                // Null means no filtering: every object from Objects is listed.
                filter = value;

                Refresh();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), DefaultValue(null)]
        public TObject SelectedObject
        {
            get {
                var selectedItem = comboBox.SelectedItem as ObjectItem;
                return selectedItem == null ? null : selectedItem.ActualObject;
            }
            set {
                // Matching uses reference equality on ActualObject. If nothing matches, the
                // current selection is left unchanged. A match raises SelectedItemChanged, because
                // events are not suppressed here.
                foreach (ObjectItem item in comboBox.Items) {
                    if (item.ActualObject == value) {
                        comboBox.SelectedItem = item;
                        break;
                    }
                }
            }
        }

        [Browsable(false)]
        public int Count
        {
            // The count includes the empty line when ShowEmptyLine added one.
            get { return comboBox.Items.Count; }
        }

        public override void Refresh()
        {
            base.Refresh();
            // In the designer the list is left untouched, so Objects and the map are never queried
            // there.
            if (DesignMode || (Site != null && Site.DesignMode)) return;
            comboBox.Items.Clear();
            // With no map or no objects the list stays empty and nothing is selected.
            if (map == null || Objects == null) return;
            
            // While this is true, SelectedItemChanged is not raised for the items added and
            // selected below. It is reset in finally, so an exception does not leave events muted.
            ignoreEvents = true;
            try {
                FilterFunc objectFilter = Filter;
                comboBox.BeginUpdate();
                using (Graphics g = comboBox.CreateGraphics()) {
                    // The measurement starts from the current drop-down width, so repeated
                    // refreshes only widen the drop-down and never narrow it.
                    int maxWidth = comboBox.DropDownWidth;
                    foreach (TObject layer in Objects) {
                        if (objectFilter != null && !objectFilter(layer)) continue;
                        ObjectItem item = CreateItemWrapperInstance(layer);
                        comboBox.Items.Add(item);
                        string str = comboBox.GetItemText(item);
                        int width = g.MeasureString(str, comboBox.Font).ToSize().Width;
                        if (comboBox.ShowImage && item.Image != null) {
                            width += comboBox.ItemHeight + comboBox.ImageCaptionOffset;
                        }
                        // The scroll bar width is added only to items measured after the count
                        // exceeds MaxDropDownItems.
                        if (comboBox.Items.Count > comboBox.MaxDropDownItems) {
                            width += SystemInformation.VerticalScrollBarWidth;
                        }
                        // A 5% margin is added, so text 200 px wide needs 210 px.
                        maxWidth = Math.Max(maxWidth, (int)(width * 1.05f));
                    }
                    if (maxWidth > comboBox.DropDownWidth) {
                        comboBox.DropDownWidth = maxWidth;
                    }
                }
                // select one item if combo box is not empty just to let user just be able look through items, otherwise
                // there is no difference whether we select first item or not... anyway, user will have to select one by himself
                if (comboBox.Items.Count > 0) {
                    // The empty line is inserted after measuring, so it never affects the width.
                    // It is added only when there is at least one real item, and then it is the
                    // one selected at index 0.
                    if(ShowEmptyLine) {
                        comboBox.Items.Insert(0, this.EmptyObjectItem);
                    }
                    comboBox.SelectedIndex = 0;
                }
            } finally {
                comboBox.EndUpdate();
                ignoreEvents = false;
            }
        }

        #region Virtual members
        /// <summary>
        /// Gets objects that should be displayed to user to be chosen from.
        /// </summary>
        /// <returns>
        /// Enumerable stream of filtered objects.
        /// </returns>
        protected abstract IEnumerable<TObject> Objects
        {
            get;
        }

        /// <summary>
        /// Gets an empty <see cref="ObjectItem"/> instance, which is inserted in the beginning of
        /// the <see cref="ObjectSelector{TObject}"/> if <see cref="ObjectSelector{TObject}.ShowEmptyLine"/> property equals to <c>true</c>.
        /// </summary>
        /// <returns>
        /// Empty <see cref="ObjectItem"/> instance.
        /// </returns>
        protected abstract ObjectItem EmptyObjectItem
        {
            get;
        }

        /// <summary>
        /// Factory method to create wrapper around specified instance.
        /// </summary>
        /// <remarks>
        /// Override this method to gain a possibility to wrap concrete objects in your own versions
        /// of <see cref="ObjectItem" />s.
        /// </remarks>
        /// <param name="obj">
        /// Instance, that should be placed in wrapper.
        /// </param>
        /// <returns>
        /// Specific wrapper around specified object.
        /// </returns>
        protected virtual ObjectItem CreateItemWrapperInstance(TObject obj)
        {
            return new ObjectItem(obj);
        }
        #endregion

        /// <summary>
        /// Represents a consistent wrapper around any type of object
        /// </summary>
        protected class ObjectItem
        {
            private readonly TObject obj;
            private Image image;

            /// <summary>
            /// An item built with this constructor has a null ActualObject.
            /// </summary>
            protected ObjectItem()
            {
            }

            protected internal ObjectItem(TObject obj)
            {
                // Real items must wrap a non-null object.
                if (obj == null) throw new ArgumentNullException("obj");
                this.obj = obj;
            }

            /// <summary>
            /// Gets the instance of actual object wrapped into ObjectItem. 
            /// </summary>
            public TObject ActualObject
            {
                get { return obj; }
            }

            /// <summary>
            /// Gets the image, associated with <see cref="ActualObject" />.
            /// </summary>
            public Image Image
            {
                // A null result is not cached, so GetImage runs again on every access until it
                // returns an image.
                get { return image ?? (image = GetImage()); }
            }

            /// <summary>
            /// Gets the image, associated with <see cref="ActualObject" />.
            /// </summary>
            /// <remarks>
            /// Being overridden method just returns the <c>null</c> value.
            /// </remarks>
            protected virtual Image GetImage()
            {
                return null;
            }
        }

        private void OnComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            var handler = selectedItemChanged;
            if (handler != null) {
                // Selection changes made inside Refresh are not reported to subscribers.
                if (!ignoreEvents) {
                    handler(this, EventArgs.Empty);
                }
            }
        }
    }
}
