/*
 * Edits a list of entries through one shared content control: a combo box lists the entries and
 * the group box below shows the selected one. The content control's Tag records which combo item
 * it is showing, so each change of selection first writes the control's data back into that item
 * before loading the next one. The content control is driven by reflection through methods named
 * SetMetadata, GetMetadata, Cleanup and InitHelpProvider. SetMetadata fills the combo from a TData
 * collection, and GetMetadata rebuilds a new TData from the combo's item values in display order.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.Utils;
using Metadata.Standards.NAP.AL;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using ComboBoxItem = ObriNo.UI.Controls.ComboBoxItem;

namespace Metadata.Standards.NAP.UI.Panels
{
    /// <summary>
    /// Control design panel for the contained control.
    /// </summary>
	public class CollectionBasePanel<TData, TItem> : MetadataPanel where TData : AbstractData, System.Collections.IList, new() where TItem : new()
	{
        /// <summary>
        /// Number passed to string.Format with ComboBoxItemCaption; SetMetadata resets it to 0 and
        /// each added entry takes the next value, so three loaded entries are numbered 0, 1 and 2
        /// and the next new one gets 3, even if entries were removed.
        /// </summary>
        private int _itemCounter = 0;
        #region Controls and Components

        /// <summary>
        /// Its Tag holds the ComboBoxItem currently loaded into it, or null when none is.
        /// </summary>
        private Control _contentControl;
        private string _comboBoxItemCaption;
        private string _comboBoxHelp;
        private IContainer components;
        private System.Windows.Forms.Label lbTitle;
        private CreatableComboBox cbItems;
        private System.Windows.Forms.GroupBox gbContent;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
		public CollectionBasePanel(Control contentControl)
            : base()
        {
            // Make sure that a data panel or control were specified
            if (contentControl == null)
                throw new ArgumentNullException("Metadata panel cannot be null");

            // InitializeComponent sets Name to "CollectionPanel"; the next line replaces that with
            // the runtime type name.
            InitializeComponent();
            Name = GetType().Name;
            
            // Hide the content panel and show it in the group box
            this._contentControl = contentControl;
            // Used as a format string, so a {0} placeholder in the caption receives the entry's
            // number.
            this._comboBoxItemCaption = Resources.CollectionBasePanel_Strings_ComboBoxItemCaptionDefault;
            this._comboBoxHelp = string.Empty;

            AttachContentPanel();
            _contentControl.Dock = DockStyle.Fill;

            // Set control size
            Size = new System.Drawing.Size(_contentControl.Width + 10, _contentControl.Height + 70);
            // The panel was just sized 10 pixels wider and 70 taller than the content, leaving
            // room for the title, the combo box and the group box frame.
            gbContent.Controls.Add(_contentControl);
        }

        /// <summary>
        /// Help text indended for the combo box and its content
        /// </summary>
        [Localizable(true)]
        public string ComboBoxHelp
        {
            get { return _comboBoxHelp; }
            set { _comboBoxHelp = value; }
        }

        /// <summary>
        /// Caption for each entry in the combo box
        /// </summary>
        [Localizable(true)]
        public string ComboBoxItemCaption
        {
            get { return _comboBoxItemCaption; }
            set { _comboBoxItemCaption = value; }
        }

        /// <summary>
        /// Caption above the combo box
        /// </summary>
        [Localizable(true)]
        public string ComboBoxCaption
        {
            get { return lbTitle.Text; }
            set { lbTitle.Text = value; }
        }

        /// <summary>
        /// Text to display for new items
        /// </summary>
        [Localizable(true)]
        public string NewItemText
        {
            get { return cbItems.NewItemText; }
            set { cbItems.NewItemText = value; }
        }

        /// <summary>
        /// The type of meatdata handled by this panel
        /// </summary>
        public override Type DataType
        {
            get { return typeof(TData); }
        }

        /// <summary>
        /// Remove any reference to event handles
        /// </summary>
		public override void Cleanup()
        {
            // Remove any data control event handle(s)
            _contentControl.Tag = null;
            // Tag is cleared first so the selection handler called below has no item to write the
            // content back into.
            cbItems.Items.Clear();

            // Let the content panel clean up
            ReflectionHelper.SafeInvokeMethod(_contentControl, "Cleanup");
            // With no item selected, the handler cleans up the content control and disables the
            // group box.
            cbItems_SelectedIndexChanged(this, EventArgs.Empty);            
        }

        public override void SetMetadata(AbstractData data)
        {            
            // Data of any other type is ignored and the panel keeps its current items.
            TData group = data as TData;
            if (group == null) return;

            try
            {
                // New entries are added to whatever the combo already holds; selecting index 0
                // runs the selection handler, which loads the first entry into the content
                // control.
                BeginInitMetadata();
                _itemCounter = 0;
                foreach (object entry in group)
                    cbItems.Items.Add(new ComboBoxItem(entry, string.Format(ComboBoxItemCaption, _itemCounter++)));

                // Show the group (if found)
                if (cbItems.Items.Count > 0) cbItems.SelectedIndex = 0;
            }
            finally
            {
                // Runs even if loading throws, so a fresh load never counts as an unsaved edit.
                IsDataDirty = false;
                EndInitMetadata();
            }
        }

        public override AbstractData GetMetadata()
        {
            // Writes pending edits of the displayed entry into its combo item first, or they would
            // be missing from the result.
            StoreContentData();
            // An empty combo box yields an empty TData.
            TData metadata = new TData();
            foreach( ComboBoxItem cbi in cbItems.Items )
                metadata.Add( cbi.Value );

            return metadata;
        }

        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null) throw new ArgumentNullException("Helper cannot be null");

            // The same helper goes to the content control and to the title and combo box of this
            // panel.
            ReflectionHelper.SafeInvokeMethod(_contentControl, "InitHelpProvider", new object[] { helper });
            Gui.InitHelpText(helper, this.lbTitle, this.cbItems, ComboBoxHelp);
        }
        #region Wire event handlers

        /// <summary>
        /// A MetadataPanel content control gets a typed subscription; any other control is
        /// subscribed by invoking its event's add accessor by name with a plain EventHandler.
        /// Removing a combo item is routed to the same change handler.
        /// </summary>
        private void AttachContentPanel()
        {
            MetadataPanel originalPanel = _contentControl as MetadataPanel;
            if (originalPanel != null)
                (_contentControl as MetadataPanel).MetadataChanged += new EventHandler<MetadataChangedEventArgs>(ControlContentChanged);
            else
                ReflectionHelper.SafeInvokeMethod(_contentControl, "add_MetadataChanged", new EventHandler(ControlContentChanged));

            cbItems.ItemRemoved += new EventHandler(ControlContentChanged);
        }
        #endregion

        /// <summary>
        /// Store the data of the content control in the item it shows
        /// </summary>
        private void StoreContentData()
        {
            // A null Tag means nothing is displayed, so there is nothing to store.
            ComboBoxItem cbi = _contentControl.Tag as ComboBoxItem;
            if (cbi != null)
                cbi.Value = ReflectionHelper.InvokeMethod( _contentControl, "GetMetadata");
        }

        /// <summary>
        /// Show the selected item in the content control.
        /// </summary>
        private void cbItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Store the existing item in the tag so to save down the structure
            ComboBoxItem cbi = _contentControl.Tag as ComboBoxItem;
            // Saves the entry being left before the content control is reloaded with another one.
            if (cbi != null)
                cbi.Value = ReflectionHelper.InvokeMethod( _contentControl, "GetMetadata");
            ComboBoxItem item = (ComboBoxItem)(cbItems.SelectedItem);
            if (item == null) 
            {
                ReflectionHelper.SafeInvokeMethod(_contentControl, "Cleanup");
                gbContent.Enabled = false;
                return;
            }
            
            gbContent.Enabled = true;
            try
            {
                BeginInitMetadata();
                // The load is bracketed by BeginInitMetadata and EndInitMetadata, with the end
                // call guarded by finally.
                ReflectionHelper.SafeInvokeMethod( _contentControl, "SetMetadata", item.Value );
            }
            finally
            {
                EndInitMetadata();
            }

            // Set only after loading, so the next selection change writes back into this item.
            _contentControl.Tag = item;
        }

        /// <summary>
        /// Handle creation of a new item
        /// </summary>
        private void cbItems_NewItemNeeded(object sender, EventArgs e)
        {
            TItem item = new TItem();
            // Add returns the new index; selecting it runs the selection handler, which displays
            // the default-constructed item.
            cbItems.SelectedIndex = cbItems.Items.Add(new ComboBoxItem(item, string.Format(ComboBoxItemCaption, _itemCounter++)));
            // Counts the new entry as a change to the panel's data.
            ControlContentChanged(this, e);
        }
        #region form designer region

        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// ItemRemoved is also wired to the selection handler, so after a removal the content
        /// control shows the newly selected entry or is cleared and disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbTitle = new System.Windows.Forms.Label();
            this.cbItems = new CreatableComboBox();
            this.gbContent = new System.Windows.Forms.GroupBox();
            this.SuspendLayout();
            // 
            // lbTitle
            // 
            this.lbTitle.AutoSize = true;
            this.lbTitle.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lbTitle.Location = new System.Drawing.Point(5, 2);
            this.lbTitle.Name = "lbTitle";
            this.lbTitle.Size = new System.Drawing.Size(61, 13);
            this.lbTitle.TabIndex = 0;
            this.lbTitle.Text = "Title";
            // 
            // cbItems
            // 
            this.cbItems.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbItems.DropDownHeight = 1;
            this.cbItems.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbItems.FormattingEnabled = true;
            this.cbItems.IntegralHeight = false;
            this.cbItems.Location = new System.Drawing.Point(5, 20);
            this.cbItems.Name = "cbItems";
            this.cbItems.NewItemText = "NewItem";
            this.cbItems.Size = new System.Drawing.Size(421, 21);
            this.cbItems.TabIndex = 1;
            this.cbItems.NewItemNeeded += new System.EventHandler(this.cbItems_NewItemNeeded);
            this.cbItems.ItemRemoved += new System.EventHandler(this.cbItems_SelectedIndexChanged);
            this.cbItems.SelectedIndexChanged += new System.EventHandler(this.cbItems_SelectedIndexChanged);
            // 
            // gbContent
            // 
            this.gbContent.Enabled = false;
            this.gbContent.Location = new System.Drawing.Point(5, 47);
            this.gbContent.Name = "gbContent";
            this.gbContent.Size = new System.Drawing.Size(421, 530);
            this.gbContent.TabIndex = 2;
            this.gbContent.TabStop = false;
            this.gbContent.Text = "Details";
            this.gbContent.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Bottom;
            // 
            // CollectionPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.gbContent);
            this.Controls.Add(this.lbTitle);
            this.Controls.Add(this.cbItems);
            this.Name = "CollectionPanel";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.Size = new System.Drawing.Size(431, 582);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
	}
}
