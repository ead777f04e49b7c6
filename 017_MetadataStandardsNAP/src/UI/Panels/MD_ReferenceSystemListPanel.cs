/*
 * Edits a list of reference systems through one combo box of wrapped entries and a single embedded
 * reference-system editor that shows whichever entry is selected. SetMetadata fills the combo box
 * from the list and selects the first entry. Every selection change goes through FilterEditMemory,
 * which first writes the editor's identifier back into the item it showed last (kept in the
 * editor's Tag) and then loads the newly selected item. GetMetadata does the same write-back
 * before gathering every item's value into a new list, so the last edits reach the result.
 * Programmatic loads are wrapped in BeginInitMetadata/EndInitMetadata, while user additions and
 * removals are reported through ControlContentChanged.
 */
using System;
using Metadata.Standards.NAP.AL;

namespace Metadata.Standards.NAP.UI.Panels
{
    [MetadataEditor.Common.MetadataPanel("Reference System Information")]
    public class MD_ReferenceSystemListPanel : MetadataPanel
    {
        /// <summary>
        /// Counter used to number the combo labels. It is reset to zero in SetMetadata and
        /// incremented for each loaded or added entry, and it is never decremented on removal. For
        /// example, loading two entries gives labels numbered 0 and 1, and adding one afterwards
        /// gives 2.
        /// </summary>
        private int numRefSysIdentifiers;

        #region constructor

        public MD_ReferenceSystemListPanel()
        {
            InitializeComponent();

            // Runs after InitializeComponent because the handlers it attaches need the controls
            // that method creates.
            this.InitGui();
        }

        #endregion constructor

        #region MetadataPanel implementation

        /// <summary>
        /// Gets the type of metadata managed by this panel
        /// </summary>
        public override Type DataType
        {
            get { return typeof(MD_ReferenceSystemList); }
        }

        /// <summary>
        /// Cleans up GUI controls
        /// </summary>
        public override void Cleanup()
        {
            this.cbReferenceSystem.Items.Clear();

            // Runs the selection handler with nothing selected. This writes the editor back into
            // its last item, clears the editor and disables the group.
            this.FilterEditMemory(this, EventArgs.Empty);
        }

        protected override MetadataEditor.Common.AL.Data.AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetMD_ReferenceSystemList();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, MetadataEditor.Common.AL.Data.AbstractData data)
        {
            manager.SetMD_ReferenceSystemList(data as MD_ReferenceSystemList);
        }

        /// <summary>
        /// Copies the relevant values from the provided metadata object into the GUI controls of this panel.
        /// </summary>
        /// <param name="data">The object to get the values from</param>
        public override void SetMetadata(MetadataEditor.Common.AL.Data.AbstractData data)
        {
            // Clears first so entries from a previously shown list do not remain.
            this.Cleanup();

            MD_ReferenceSystemList refSyss = data as MD_ReferenceSystemList;
            // Null data or data of another type leaves the panel empty.
            if (refSyss == null) return;

            try
            {
                this.BeginInitMetadata();

                numRefSysIdentifiers = 0;
                foreach (MD_ReferenceSystem refSys in refSyss.Values)
                {
                    cbReferenceSystem.Items.Add(new SoldeVik.IxdaVan.UI.WinFormsControls.ComboBoxItem<MD_ReferenceSystem>(refSys, String.Format(Resources.RefSysLabelWithNum, numRefSysIdentifiers++)));
                }

                // Setting the index raises SelectedIndexChanged, which loads the first entry into
                // the editor. An empty list leaves the group disabled.
                if (cbReferenceSystem.Items.Count > 0) cbReferenceSystem.SelectedIndex = 0;
            }
            finally
            {
                // Runs in the finally block, so the panel is marked unchanged even if loading
                // throws, because filling the panel is not a user edit.
                this.IsDataDirty = false;
                this.EndInitMetadata();
            }
        }

        /// <summary>
        /// Creates a new metadata object from the values in the GUI controls
        /// </summary>
        /// <returns>The metadata object holding the values</returns>
        public override MetadataEditor.Common.AL.Data.AbstractData GetMetadata()
        {
            // Saves pending editor values into the item on display; without this the most recent
            // edits would be missing from the result.
            CleanupTag();

            MD_ReferenceSystemList retval = new MD_ReferenceSystemList();
            foreach (SoldeVik.IxdaVan.UI.WinFormsControls.ComboBoxItem<MD_ReferenceSystem> item in cbReferenceSystem.Items)
            {
                // Adds the item objects themselves, so the returned list shares its entries with
                // the combo box.
                retval.Values.Add(item.Value);
            }

            return retval;
        }

        /// <summary>
        /// Initializes the tooltip text displayed when hovering over controls of this metadata panel
        /// </summary>
        public override void InitHelpProvider(System.Windows.Forms.HelpProvider helper)
        {
            if (helper == null)
            {
                throw new ArgumentNullException("helper");
            }

            // The embedded editor sets up help for its own controls.
            refSysIdent.InitHelpProvider(helper);

            MetadataEditor.Common.Utils.Gui.InitHelpText(helper, lblTitle, cbReferenceSystem, Resources.RefSysMsgDefaultHelp);
        }
        #endregion MetadataPanel implementation

        #region Event Handling
        /// <summary>
        /// Registers event handlers that flag the data as changed
        /// </summary>
        private void InitGui()
        {
            refSysIdent.SubscribeToChangeData(new EventHandler(this.ControlContentChanged));
            // A removal counts as an edit. Selection changes are not reported here because
            // FilterEditMemory handles them.
            cbReferenceSystem.ItemRemoved += new EventHandler(this.ControlContentChanged);
        }
        /// <summary>
        /// Copies the current metadata into the item currently shown in the editor.
        /// </summary>
        private void CleanupTag()
        {
            // Tag holds the item that was loaded into the editor last. It is null before the first
            // load.
            SoldeVik.IxdaVan.UI.WinFormsControls.ComboBoxItem<MD_ReferenceSystem> item = refSysIdent.Tag as SoldeVik.IxdaVan.UI.WinFormsControls.ComboBoxItem<MD_ReferenceSystem>;
            if (item != null)
            {
                // Only the identifier is copied back into the item.
                item.Value.ReferenceSystemIdentifier = refSysIdent.GetMetadata().ReferenceSystemIdentifier;
            }
        }

        /// <summary>
        /// Triggers when the item in the combobox changes.
        /// </summary>
        private void FilterEditMemory(object sender, EventArgs e)
        {
            SoldeVik.IxdaVan.UI.WinFormsControls.ComboBoxItem<MD_ReferenceSystem> rs;

            // Must run before the editor is reloaded, or the values typed for the previous item
            // would be overwritten and lost.
            CleanupTag();

            if (cbReferenceSystem.SelectedItem == null)
            {
                try
                {
                    // The clear is bracketed like the other programmatic loads in this class.
                    this.BeginInitMetadata();
                    refSysIdent.Cleanup();
                }
                finally
                {
                    this.EndInitMetadata();
                }
                grpReferenceSystem.Enabled = false;
                return;
            };

            grpReferenceSystem.Enabled = true;

            rs = (SoldeVik.IxdaVan.UI.WinFormsControls.ComboBoxItem<MD_ReferenceSystem>)cbReferenceSystem.SelectedItem;

            MetadataEditor.Common.AL.Data.AbstractData data = rs.Value;
            try
            {
                this.BeginInitMetadata();
                refSysIdent.SetMetadata(data as MD_ReferenceSystem);
            }            
            finally            
            {
                this.EndInitMetadata();
            }
            // Set after loading, so the next CleanupTag writes back into this item.
            refSysIdent.Tag = rs;            
        }

        void AddNewReferenceSystem(object sender, EventArgs e)
        {
            MD_ReferenceSystem newData = new MD_ReferenceSystem();
            // Items.Add returns the new index. Selecting that index triggers FilterEditMemory,
            // which saves the previous item and shows the blank new one.
            this.cbReferenceSystem.SelectedIndex = this.cbReferenceSystem.Items.Add(new SoldeVik.IxdaVan.UI.WinFormsControls.ComboBoxItem<MD_ReferenceSystem>(newData, String.Format(Resources.RefSysLabelWithNum, numRefSysIdentifiers++)));
            
            //Do not set any default values. This is because this entity is mandatory and 
            //the user must actively enter information here.
            this.ControlContentChanged(this, e);
        }
        #endregion 

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.cbReferenceSystem = new SoldeVik.IxdaVan.UI.WinFormsControls.CreatableComboBox();
            this.grpReferenceSystem = new System.Windows.Forms.GroupBox();
            this.refSysIdent = new Metadata.Standards.NAP.UI.Panels.MD_ReferenceSystemPanel();
            this.grpReferenceSystem.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(3, 4);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(97, 13);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Reference System";
            // 
            // cbReferenceSystem
            // 
            this.cbReferenceSystem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbReferenceSystem.DropDownHeight = 1;
            this.cbReferenceSystem.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbReferenceSystem.FormattingEnabled = true;
            this.cbReferenceSystem.IntegralHeight = false;
            this.cbReferenceSystem.Location = new System.Drawing.Point(3, 20);
            this.cbReferenceSystem.Name = "cbReferenceSystem";
            this.cbReferenceSystem.NewItemText = "Create New Reference Systems *";
            this.cbReferenceSystem.Size = new System.Drawing.Size(461, 21);
            this.cbReferenceSystem.TabIndex = 1;
            this.cbReferenceSystem.NewItemNeeded += new System.EventHandler(this.AddNewReferenceSystem);
            this.cbReferenceSystem.SelectedIndexChanged += new System.EventHandler(this.FilterEditMemory);
            // 
            // grpReferenceSystem
            // 
            this.grpReferenceSystem.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpReferenceSystem.Controls.Add(this.refSysIdent);
            this.grpReferenceSystem.Location = new System.Drawing.Point(3, 47);
            this.grpReferenceSystem.Name = "grpReferenceSystem";
            this.grpReferenceSystem.Size = new System.Drawing.Size(461, 493);
            this.grpReferenceSystem.TabIndex = 2;
            this.grpReferenceSystem.TabStop = false;
            this.grpReferenceSystem.Text = "Reference System";
            // 
            // refSysIdent
            // 
            this.refSysIdent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.refSysIdent.Location = new System.Drawing.Point(3, 16);
            this.refSysIdent.Name = "refSysIdent";
            this.refSysIdent.Size = new System.Drawing.Size(455, 474);
            this.refSysIdent.TabIndex = 0;
            // 
            // MD_ReferenceSystemListPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpReferenceSystem);
            this.Controls.Add(this.cbReferenceSystem);
            this.Controls.Add(this.lblTitle);
            this.Name = "MD_ReferenceSystemListPanel";
            this.Size = new System.Drawing.Size(467, 543);
            this.grpReferenceSystem.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion        

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblTitle;
        private SoldeVik.IxdaVan.UI.WinFormsControls.CreatableComboBox cbReferenceSystem;
        private System.Windows.Forms.GroupBox grpReferenceSystem;
        private MD_ReferenceSystemPanel refSysIdent;
    }
}
