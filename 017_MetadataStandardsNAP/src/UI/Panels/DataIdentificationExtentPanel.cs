/*
 * A Windows Forms panel for editing a list of EX_Extent values. A combo box holds one item per
 * extent, and one shared EX_ExtentPanel editor shows whichever item is selected. The editor's Tag
 * remembers the item it is showing. Before the selection changes or data is read,
 * updateSelectedItem copies the editor's values back into that item's extent. SetMetadata fills
 * the combo from an EX_ExtentList, and GetMetadata builds a new list from the combo items.
 */
#region

using System;
using System.ComponentModel;
using System.Windows.Forms;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using Metadata.Standards.NAP.AL;
using SoldeVik.IxdaVan.UI.WinFormsControls;

#endregion

namespace Metadata.Standards.NAP.UI.Panels
{
    [MetadataPanel("Data identification extents")]
    public class DataIdentificationExtentPanel : MetadataPanel
    {
        #region Fields

        /// <summary>
        /// Variable to count node
        /// </summary>
        private int i_cnt;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private Label label3;
        private CreatableComboBox cboDataIdentificationExtent;
        private GroupBox groupBox1;
        private EX_ExtentPanel exD_extentPanel;

        #endregion

        #region Properties

        /// <summary>
        /// SetMetadata accepts only this type and GetMetadata returns it.
        /// </summary>
        public override Type DataType => typeof(EX_ExtentList);

        #endregion

        #region Event handlers

        /// <summary>
        /// Adds a new Extent.
        /// </summary>
        private void addExtentContributor(object sender, EventArgs e)
        {
            var ex_Extent = new EX_Extent();

            // Items.Add returns the new index. Assigning it to SelectedIndex fires the selection
            // handler, which saves the previous extent and loads the new one. With three loaded
            // extents, i_cnt is 3, so the new title uses 3. Titles are not renumbered when items
            // are removed.
            cboDataIdentificationExtent.SelectedIndex =
                cboDataIdentificationExtent.Items.Add(new ComboBoxItem<EX_Extent>(ex_Extent,
                    string.Format(Resources.strDataIdentificationExtentItemTitle, i_cnt++)));

            // Adding an item happens outside the editor, so the content change is reported here.
            ControlContentChanged(this, e);
        }

        private void cboDataIdentificationExtent_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This must run first, while Tag still points at the previously shown item, so its
            // edits are kept before the editor is reloaded.
            updateSelectedItem();

            if (null == cboDataIdentificationExtent.SelectedItem)
            {
                // When nothing is selected, which includes an empty list or a removed item, the
                // editor is cleared and disabled.
                exD_extentPanel.Cleanup();
                groupBox1.Enabled = false;
            }
            else
            {
                groupBox1.Enabled = true;
                var selectedContainer = (ComboBoxItem<EX_Extent>)cboDataIdentificationExtent.SelectedItem;

                var curExtent = selectedContainer.Value;

                try
                {
                    // Loading the editor inside an init bracket marks this as loading rather than
                    // a user edit.
                    BeginInitMetadata();

                    exD_extentPanel.SetMetadata(curExtent);
                }
                finally
                {
                    EndInitMetadata();
                }

                exD_extentPanel.Tag = selectedContainer;
            }
        }

        #endregion

        #region Public methods

        public override void Cleanup()
        {
            // Tag is cleared first so the handler call below does not copy editor values into an
            // item that is being discarded.
            exD_extentPanel.Tag = null;

            cboDataIdentificationExtent.Items.Clear();

            exD_extentPanel.Cleanup();

            cboDataIdentificationExtent_SelectedIndexChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sets the data of this section.
        /// </summary>
        public override void SetMetadata(AbstractData data)
        {
            // Input of any other type is ignored and leaves the panel unchanged.
            if (!(data is EX_ExtentList extents))
                return;

            try
            {
                BeginInitMetadata();

                Cleanup();

                // Cleanup does not reset the counter, so it is reset here and titles start at 0
                // again.
                i_cnt = 0;

                foreach (var curExtent in extents.Extents)
                    cboDataIdentificationExtent.Items.Add(new ComboBoxItem<EX_Extent>(curExtent,
                        string.Format(Resources.strDataIdentificationExtentItemTitle, i_cnt++)));

                // Selecting the first item fires the handler, which loads that extent into the
                // editor.
                if (cboDataIdentificationExtent.Items.Count > 0)
                    cboDataIdentificationExtent.SelectedIndex = 0;
            }
            finally
            {
                // Runs even if loading throws, so freshly loaded data never counts as dirty.
                IsDataDirty = false;
                EndInitMetadata();
            }
        }

        /// <summary>
        /// Returns this component's data.
        /// </summary>
        public override AbstractData GetMetadata()
        {
            // Flushes pending editor edits into the selected item so the returned list is current.
            updateSelectedItem();

            var returnValue = new EX_ExtentList();

            // The returned list holds the same EX_Extent instances that the combo items hold.
            foreach (ComboBoxItem<EX_Extent> contactItem in cboDataIdentificationExtent.Items)
                returnValue.Extents.Add(contactItem.Value);

            return returnValue;
        }

        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetDataIdentificationExtent();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            // Any data that is not an EX_ExtentList is passed on as null.
            manager.SetDataIdentificationExtent(data as EX_ExtentList);
        }

        public override void InitHelpProvider(HelpProvider helper)
        {
            // The tooltip is set on both the label and the combo box.
            if (helper == null)
                throw new ArgumentNullException(nameof(helper));

            exD_extentPanel.InitHelpProvider(helper);

            MetadataEditor.Common.Utils.Gui.InitHelpText(helper, label3, cboDataIdentificationExtent,
                Resources.strDataIdentificationExtentToolTip);
        }

        #endregion

        #region Non-public methods

        private void updateSelectedItem()
        {
            if (!(exD_extentPanel.Tag is ComboBoxItem<EX_Extent> selectedItem)) return;

            var selectedValue = selectedItem.Value;

            var curExtent = exD_extentPanel.GetMetadata();

            // The values are copied into the existing instance rather than replacing it, so the
            // combo item and any list built from it keep referring to the same object.
            selectedValue.Description = curExtent.Description;
            selectedValue.GeographicElement = curExtent.GeographicElement;
            selectedValue.TemporalElement = curExtent.TemporalElement;
            selectedValue.VerticalElement = curExtent.VerticalElement;
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are disposed, and only when called from Dispose rather than
            // a finalizer.
            if (disposing && components != null) components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources =
                new ComponentResourceManager(typeof(DataIdentificationExtentPanel));
            label3 = new Label();
            cboDataIdentificationExtent = new CreatableComboBox();
            groupBox1 = new GroupBox();
            exD_extentPanel = new EX_ExtentPanel();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // cboDataIdentificationExtent
            // 
            resources.ApplyResources(cboDataIdentificationExtent, "cboDataIdentificationExtent");
            cboDataIdentificationExtent.DropDownHeight = 1;
            cboDataIdentificationExtent.DropDownStyle = ComboBoxStyle.DropDownList;
            cboDataIdentificationExtent.FormattingEnabled = true;
            cboDataIdentificationExtent.Name = "cboDataIdentificationExtent";
            cboDataIdentificationExtent.SelectedIndexChanged +=
                cboDataIdentificationExtent_SelectedIndexChanged;
            cboDataIdentificationExtent.ItemRemoved += cboDataIdentificationExtent_SelectedIndexChanged;
            cboDataIdentificationExtent.NewItemNeeded += addExtentContributor;
            // 
            // groupBox1
            // 
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Controls.Add(exD_extentPanel);
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // exD_extentPanel
            // 
            resources.ApplyResources(exD_extentPanel, "exD_extentPanel");
            exD_extentPanel.Name = "exD_extentPanel";
            // 
            // DataIdentificationExtentPanel
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(groupBox1);
            Controls.Add(cboDataIdentificationExtent);
            Controls.Add(label3);
            Name = "DataIdentificationExtentPanel";
            groupBox1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
