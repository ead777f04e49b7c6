/*
 * Edits a list of constraint entries: the combo box holds one item per entry, and the nested
 * constraints panel edits whichever item is selected. SetMetadata fills the combo from the list
 * and selects the first item. Each selection change first writes the nested panel's use limitation
 * back into the item shown before, found through the nested panel's Tag, and then loads the new
 * item. GetMetadata flushes pending edits the same way and then builds a new list from the combo
 * items in their order.
 */
using System;
using System.Windows.Forms;

using Metadata.Standards.NAP.AL;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.Utils;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace Metadata.Standards.NAP.UI.Panels
{
    /// <summary>
    /// In NAP, unlike INSPIRE, it is possible to have several instances of MD_Constraints.</summary>
    [MetadataPanel("General Constraints")]
    public partial class MD_ConstraintsListPanel : MetadataPanel
    {
        #region Constructors
        public MD_ConstraintsListPanel()
        {
            InitializeComponent();
            SubscribeToChangeData();
        }
        #endregion

        #region Properties

        public override Type DataType
        {
            get { return typeof(MD_ConstraintsList); }
        }
        #endregion

        #region Event Handlers

        private void CbxConstraints_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This must run before Tag is replaced below, so edits to the outgoing item are kept;
            // on the first selection Tag is still null and nothing is copied.
            UpdateMetadataInPanel();

            if (cbxConstraints.SelectedItem == null)
            {
                // A null selection, for example after Cleanup empties the combo, clears and
                // disables the nested editor.
                multipleConstraintsPanel.Cleanup();
                gbxConstraint.Enabled = false;
            }
            else
            {
                gbxConstraint.Enabled = true;
                var selected = (ComboBoxItem<MD_Constraints>) cbxConstraints.SelectedItem;
                var constraint = selected.Value;
                try
                {
                    BeginInitMetadata();
                    multipleConstraintsPanel.SetMetadata(constraint);
                }
                finally
                {
                    EndInitMetadata();
                }
                // Set after loading; UpdateMetadataInPanel reads this Tag to know which item the
                // nested panel is editing.
                multipleConstraintsPanel.Tag = selected;
            }
        }

        private void CbxConstraints_NewItemNeeded(object sender, EventArgs e)
        {
            var constraint = new MD_Constraints();
            // Items.Add returns the new index, so selecting it raises SelectedIndexChanged, which
            // saves the previous item and loads this empty one. The number continues from
            // SetMetadata: after loading three entries named 0, 1 and 2, this item gets 3.
            cbxConstraints.SelectedIndex = cbxConstraints.Items.Add(new ComboBoxItem<MD_Constraints>(constraint,
                                                                                                    string.Format(Resources.WarningConstraintDefaultName, constraintsCounter++)));
            // Additions are reported here, because the ItemRemoved subscription covers only
            // removals.
            ControlContentChanged(this, e);
        }

        #endregion

        #region Methods

        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetMD_ConstraintsList();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            manager.SetMD_ConstraintsList(data as MD_ConstraintsList);
        }
        #endregion

        public override void Cleanup()
        {
            cbxConstraints.Items.Clear();
            // Calling the handler with an empty combo disables and clears the nested panel.
            CbxConstraints_SelectedIndexChanged(this, EventArgs.Empty);
        }

        public override void SetMetadata(AbstractData data)
        {
            var constraintsList = data as MD_ConstraintsList;
            if (constraintsList == null)
                return;

            try
            {
                BeginInitMetadata();

                // Reset so that loaded entries are numbered from 0 in list order.
                constraintsCounter = 0;
                foreach (var constraint in constraintsList.Values)
                    cbxConstraints.Items.Add(new ComboBoxItem<MD_Constraints>(constraint, string.Format(Resources.WarningConstraintDefaultName, constraintsCounter++)));

                if (cbxConstraints.Items.Count > 0)
                    cbxConstraints.SelectedIndex = 0;
            }
            finally
            {
                // This sits in finally, so filling the controls never leaves the panel marked as
                // changed.
                IsDataDirty = false;
                EndInitMetadata();
            }
        }

        public override AbstractData GetMetadata()
        {
            UpdateMetadataInPanel();

            var returnValue = new MD_ConstraintsList();

            foreach (ComboBoxItem<MD_Constraints> constraints in cbxConstraints.Items)
                returnValue.Values.Add(constraints.Value);

            return returnValue;
        }

        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
                throw new ArgumentNullException("helper");

            multipleConstraintsPanel.InitHelpProvider(helper);

            Gui.InitHelpText(helper, lbTitle, cbxConstraints, Resources.WarningConstraint_HelpText_List);
        }

        private void UpdateMetadataInPanel()
        {
            var selected = multipleConstraintsPanel.Tag as ComboBoxItem<MD_Constraints>;
            if (selected != null)
            {
                var sel = selected.Value;
                var metadata = multipleConstraintsPanel.GetMetadata();

                // Only UseLimitation is taken from the nested panel; the item's other fields keep
                // their values.
                sel.UseLimitation = metadata.UseLimitation;
            }
        }

        private void SubscribeToChangeData()
        {
            multipleConstraintsPanel.SubscribeToChangeData(ControlContentChanged);
            // Any item removed from the combo counts as a content change.
            cbxConstraints.ItemRemoved += ControlContentChanged;
        }

        /// <summary>
        /// Used only to number the display names of combo items.
        /// </summary>
        private int constraintsCounter;
    }
}
