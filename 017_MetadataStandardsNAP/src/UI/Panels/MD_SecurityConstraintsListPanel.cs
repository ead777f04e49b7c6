/*
 * A Windows Forms panel that edits a list of security constraint records. A combo box holds one
 * item per record, and a nested single-record panel inside a group box shows whichever item is
 * selected. SetMetadata fills the combo from the incoming list and selects the first item. Each
 * selection change first writes the nested panel's edits back into the record last shown, found
 * through the nested panel's Tag, before loading the newly selected one. GetMetadata flushes
 * pending edits the same way, then builds a new list from the combo items in their current order.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Metadata.Standards.NAP.AL;

using SoldeVik.IxdaVan.UI.WinFormsControls;

using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.Utils;


namespace Metadata.Standards.NAP.UI.Panels
{
    [MetadataPanel("Security constraints")]
    public class MD_SecurityConstraintsListPanel
        :
            MetadataPanel
    {
        private CreatableComboBox _cmbItems;
        private Label _static;
        private MD_SecurityConstraintsPanel _PanSingle;
        private GroupBox _grp;
        private IContainer _components;
        /// <summary>
        /// Running number used in item captions. It is reset only in SetMetadata and grows with
        /// each added item; nothing lowers it when an item is removed. For example, loading two
        /// records gives captions numbered 0 and 1, and a new item then gets 2 even if one of the
        /// first two was removed.
        /// </summary>
        private int _countConstr;

        public MD_SecurityConstraintsListPanel()
        {
            InitializeUI();
            SetCtrlEventHandler();
        }

        //## Panel public routines -------------------------------------------------------

        public override Type DataType
        { get { return typeof(MD_SecurityConstraintsList); } }

        public override void Cleanup()
        {
            _cmbItems.Items.Clear();
            // Clearing the items leaves nothing selected, so calling the selection handler
            // directly clears the nested panel and disables the group box.
            SafeControl_SelectedIndexChanged(this, EventArgs.Empty);
            //apply empty metadatacontent
        }

        //## MetadataPanel implementation -------------------------------------------------

        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetMD_SecurityConstraintsList();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            manager.SetMD_SecurityConstraintsList(data as MD_SecurityConstraintsList);
        }

        //## Interface implementation -----------------------------------------------------

        public override void SetMetadata(AbstractData data)
        {
            MD_SecurityConstraintsList constraintsList = data as MD_SecurityConstraintsList;
            // Null or wrongly typed data is ignored, and the current items stay as they are.
            if (constraintsList == null) return;

            try
            {
                // Setting SelectedIndex below fires the selection handler, which loads the first
                // record into the nested panel inside this bracket. The finally block leaves the
                // panel not marked dirty even if adding items throws.
                BeginInitMetadata();

                _countConstr = 0;
                // Items are appended. The combo is not cleared here, so any earlier items remain
                // ahead of the new ones.
                foreach (MD_SecurityConstraints constraint in constraintsList.Values)
                {
                    _cmbItems.Items.Add(new ComboBoxItem<MD_SecurityConstraints>(constraint,
                            String.Format(Resources.txtSecurityConstraintItemCaption, _countConstr++)));

                }

                if (_cmbItems.Items.Count > 0)
                    _cmbItems.SelectedIndex = 0;
            }
            finally
            {
                IsDataDirty = false;
                EndInitMetadata();
            }
        }

        public override AbstractData GetMetadata()
        {
            // The record on display may hold unsaved edits, so they are copied into its object
            // before the items are read.
            AcceptChanges();

            MD_SecurityConstraintsList csList = new MD_SecurityConstraintsList();
            foreach (ComboBoxItem<MD_SecurityConstraints> item in _cmbItems.Items)
            {
                // List order follows combo order, so the first item shown becomes the first value.
                csList.Values.Add(item.Value);
            }

            return csList;
        }

        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
            {
                throw new ArgumentNullException("helper");
            }

            _PanSingle.InitHelpProvider(helper);
            // The same help text is attached to both the caption label and the combo box.
            Gui.InitHelpText(helper, _static, _cmbItems, Resources.hlpSecurityConstraints);
        }

        //## Initializing -----------------------------------------------------------------

        private void SetCtrlEventHandler()
        {
            //base handler connection
            _PanSingle.SubscribeToChangeData(ControlContentChanged);

            //additional event handler
            _cmbItems.ItemRemoved += ControlContentChanged;
        }

        //## Persitence -------------------------------------------------------------------

        private void AcceptChanges()
        {
            // Tag holds the combo item that was last loaded into the nested panel. It is null
            // before any item has been shown, and then nothing is written.
            ComboBoxItem<MD_SecurityConstraints> selected = _PanSingle.Tag as ComboBoxItem<MD_SecurityConstraints>;
            if (selected != null)
            {
                MD_SecurityConstraints constraint = selected.Value;
                MD_SecurityConstraints written = _PanSingle.GetMetadata();

                // Only these five fields are copied into the existing object, so the combo item
                // keeps the same record instance. Any other content of the written record is not
                // carried over.
                constraint.Classification = written.Classification;
                constraint.ClassificationSystem = written.ClassificationSystem;
                constraint.HandlingDescription = written.HandlingDescription;
                constraint.UseLimitation = written.UseLimitation;
                constraint.UserNote = written.UserNote;
            }
        }

        //## Internal event handling ------------------------------------------------------

        private void SafeControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Saving has to come before loading. Otherwise SetMetadata on the nested panel would
            // overwrite the previous record's unsaved edits.
            AcceptChanges();

            if (_cmbItems.SelectedItem == null)
            {
                _PanSingle.Cleanup();
                _grp.Enabled = false;
                return;
            }

            _grp.Enabled = true;
            ComboBoxItem<MD_SecurityConstraints> selected =
                    (ComboBoxItem<MD_SecurityConstraints>)_cmbItems.SelectedItem;
            MD_SecurityConstraints constraint = selected.Value;
            try
            {
                BeginInitMetadata();
                // Loading inside the Begin/End bracket keeps the nested panel's own change
                // notifications from counting as user edits while it is filled.
                _PanSingle.SetMetadata(constraint);
            }
            finally
            {
                EndInitMetadata();
            }
            // Tag is set only after loading succeeds, so the next AcceptChanges writes into the
            // item now on display.
            _PanSingle.Tag = selected;
        }

        private void SafeControl_NewItemNeeded(object sender, EventArgs e)
        {
            MD_SecurityConstraints newitem = new MD_SecurityConstraints();

            // Add returns the new index. Selecting it fires the selection handler, which saves the
            // old record and shows the blank new one.
            _cmbItems.SelectedIndex = _cmbItems.Items.Add(new ComboBoxItem<MD_SecurityConstraints>(newitem,
                        String.Format(Resources.txtSecurityConstraintItemCaption, _countConstr++)));

            // A new item changes the list, so a change is reported even though no field has been
            // edited yet.
            ControlContentChanged(this, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (_components != null))
            {
                _components.Dispose();
            }
            // Child controls are disposed by the base control. The component container is disposed
            // only for explicit disposal, not from a finalizer.
            base.Dispose(disposing);
        }

        private void InitializeUI()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MD_SecurityConstraintsListPanel));
            this._cmbItems = new CreatableComboBox();
            this._static = new System.Windows.Forms.Label();
            this._PanSingle = new Metadata.Standards.NAP.UI.Panels.MD_SecurityConstraintsPanel();
            this._grp = new System.Windows.Forms.GroupBox();
            this._grp.SuspendLayout();
            base.SuspendLayout();
            // 
            // _cmbStandards
            // 
            resources.ApplyResources(this._cmbItems, "_cmbStandards");
            this._cmbItems.DropDownHeight = 1;
            this._cmbItems.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbItems.FormattingEnabled = true;
            // Resource keys use these control names rather than the field names, so ApplyResources
            // lookups depend on these strings staying the same.
            this._cmbItems.Name = "_cmbStandards";
            this._cmbItems.NewItemNeeded += new System.EventHandler(this.SafeControl_NewItemNeeded);
            this._cmbItems.SelectedIndexChanged += new System.EventHandler(this.SafeControl_SelectedIndexChanged);
            // 
            // _static
            // 
            resources.ApplyResources(this._static, "_static");
            this._static.Name = "_static";
            // 
            // _panI
            // 
            resources.ApplyResources(this._PanSingle, "_panI");
            this._PanSingle.Name = "_panI";
            // 
            // _groupBox1
            // 
            resources.ApplyResources(this._grp, "_groupBox1");
            this._grp.Controls.Add(this._PanSingle);
            this._grp.Name = "_groupBox1";
            this._grp.TabStop = false;
            // 
            // MD_SecurityConstraintsListPanel
            // 
            resources.ApplyResources(this, "$this");
            // Font scaling resizes the layout with the system font, so the resource-defined sizes
            // are not final pixel values.
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._cmbItems);
            this.Controls.Add(this._grp);
            this.Controls.Add(this._static);
            this.Name = "MD_SecurityConstraintsListPanel";
            this._grp.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
