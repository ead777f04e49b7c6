/*
 * A WinForms panel that edits a list of MD_ApplicationSchemaInformation entries: the combo box
 * holds one item per entry, and the docked detail panel edits whichever item is selected.
 * SetMetadata fills the combo box from a list. Each selection change first writes the detail
 * panel's fields back into the entry it was showing, which is tracked through the detail panel's
 * Tag, and then loads the newly selected entry. GetMetadata flushes the shown entry in the same
 * way and builds a new list from the combo items in display order.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Metadata.Standards.NAP.AL;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.Utils;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace Metadata.Standards.NAP.UI.Panels
{
    [MetadataPanel("General Constraints")]
    public class MD_ApplicationSchemaInformationListPanel : MetadataPanel
    {
        /// <summary>
        /// Counter for item captions built from Resources.newItem. It only grows until SetMetadata
        /// or Cleanup resets it, so deleting the entry captioned 1 of 0, 1, 2 and adding a new one
        /// gives caption 3.
        /// </summary>
        private int _index;
        private IContainer components;
        private MD_ApplicationSchemaInformationPanel _ucAppSchemaInfo;
        private Label label1;
        private CreatableComboBox _objectList;
        private GroupBox gb_metadata;

        public MD_ApplicationSchemaInformationListPanel()
        {
            InitializeComponent();
            InitializeGui();
        }

        public override Type DataType => typeof(MD_ApplicationSchemaInformationList);

        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetMD_ApplicationSchemaInformationList();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            manager.SetMD_ApplicationSchemaInformationList(data as MD_ApplicationSchemaInformationList);
        }

        public override void SetMetadata(AbstractData data)
        {
            // Null input or any other data type is ignored, and the current contents stay as they
            // are.
            if (data is MD_ApplicationSchemaInformationList metadata == false)
            {
                return;
            }

            try
            {
                BeginInitMetadata();

                _index = 0;
                _objectList.Items.Clear();
                // The details stay disabled until a selection enables them, so an empty list
                // leaves them greyed out.
                gb_metadata.Enabled = false;

                foreach (MD_ApplicationSchemaInformation application in metadata.Values)
                {
                    _objectList.Items.Add(new ComboBoxItem<MD_ApplicationSchemaInformation>(application, string.Format(Resources.newItem, _index++)));
                }

                if (_objectList.Items.Count > 0)
                {
                    // Setting the index raises ObjectListSelectedIndexChanged, which loads the
                    // first entry into the detail panel and enables the group box.
                    _objectList.SelectedIndex = 0;
                }
            }
            finally
            {
                // Because this runs in the finally block, loading the list never leaves the panel
                // marked dirty.
                IsDataDirty = false;
                EndInitMetadata();
            }
        }

        public override void Cleanup()
        {
            _objectList.Items.Clear();
            _index = 0;
            _ucAppSchemaInfo.Cleanup();
        }

        public override AbstractData GetMetadata()
        {
            // Without this flush, the last edits made in the detail panel would not reach the
            // returned list.
            UpdateEntry();

            MD_ApplicationSchemaInformationList metadata = new MD_ApplicationSchemaInformationList();

            foreach (object item in _objectList.Items)
            {
                // The cast relies on every item being this ComboBoxItem type, which each add path
                // in this class produces.
                ComboBoxItem<MD_ApplicationSchemaInformation> comboItem = (ComboBoxItem<MD_ApplicationSchemaInformation>) item;
                metadata.Values.Add(comboItem.Value);
            }

            return metadata;
        }

        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
            {
                throw new ArgumentNullException(nameof(helper));
            }
            _ucAppSchemaInfo.InitHelpProvider(helper);

            Gui.InitHelpText(helper, label1, _objectList, Resources.helpMDapplicationschemainformation);
        }

        private void InitializeGui()
        {
            // Edits in the detail panel and removals from the combo box both mark this panel as
            // changed.
            _ucAppSchemaInfo.SubscribeToChangeData(ControlContentChanged);
            _objectList.ItemRemoved += ControlContentChanged;
        }

        private void UpdateEntry()
        {
            // Tag is null before the first selection, so there is nothing to write back yet.
            if (_ucAppSchemaInfo.Tag is ComboBoxItem<MD_ApplicationSchemaInformation> comboItem)
            {
                MD_ApplicationSchemaInformation data = comboItem.Value;
                MD_ApplicationSchemaInformation metadata = _ucAppSchemaInfo.GetMetadata();

                // Fields are copied into the existing object rather than replacing it, so the
                // combo item keeps the same Value. A property that is not copied here loses its
                // edits.
                data.Name = metadata.Name;
                data.SchemaLanguage = metadata.SchemaLanguage;
                data.ConstraintLanguage = metadata.ConstraintLanguage;
                data.SchemaAscii = metadata.SchemaAscii;
                data.GraphicsFile = metadata.GraphicsFile;
                data.SoftwareDevelopmentFile = metadata.SoftwareDevelopmentFile;
                data.SoftwareDevelopmentFileFormat = metadata.SoftwareDevelopmentFileFormat;
            }
        }

        private void ObjectListSelectedIndexChanged(object sender, EventArgs e)
        {
            // The previous entry must be saved before Tag is pointed at the new item.
            UpdateEntry();

            if (_objectList.SelectedItem == null)
            {
                _ucAppSchemaInfo.Cleanup();
                gb_metadata.Enabled = false;
                return;
            }
            gb_metadata.Enabled = true;

            ComboBoxItem<MD_ApplicationSchemaInformation> comboItem = (ComboBoxItem<MD_ApplicationSchemaInformation>) _objectList.SelectedItem;

            MD_ApplicationSchemaInformation data = comboItem.Value;

            try
            {
                BeginInitMetadata();

                _ucAppSchemaInfo.SetMetadata(data);
            }
            finally
            {
                EndInitMetadata();
            }

            // Tag is set only after loading, so the next UpdateEntry writes into this entry.
            _ucAppSchemaInfo.Tag = comboItem;
        }

        private void CreateNewDataEntry(object sender, EventArgs e)
        {
            MD_ApplicationSchemaInformation metadata = new MD_ApplicationSchemaInformation();
            // Items.Add returns the new index, and selecting it loads the blank entry into the
            // detail panel.
            _objectList.SelectedIndex = _objectList.Items.Add(new ComboBoxItem<MD_ApplicationSchemaInformation>(metadata, string.Format(Resources.newItem, _index++)));

            ControlContentChanged(this, e);
        }

        private void DeleteSelectedEntry(object sender, EventArgs e)
        {
            // This handler acts only when the removal left the list empty. It then clears and
            // disables the details.
            if (_objectList.Items.Count == 0)
            {
                Cleanup();
                gb_metadata.Enabled = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit dispose call, not during finalization.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            _ucAppSchemaInfo = new MD_ApplicationSchemaInformationPanel();
            label1 = new Label();
            _objectList = new CreatableComboBox();
            gb_metadata = new GroupBox();
            gb_metadata.SuspendLayout();
            SuspendLayout();
            // 
            // _ucAppSchemaInfo
            // 
            _ucAppSchemaInfo.Dock = DockStyle.Fill;
            _ucAppSchemaInfo.Location = new Point(3, 16);
            _ucAppSchemaInfo.Name = nameof(_ucAppSchemaInfo);
            _ucAppSchemaInfo.Size = new Size(428, 658);
            _ucAppSchemaInfo.TabIndex = 0;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(3, 0);
            label1.Name = nameof(label1);
            label1.Size = new Size(178, 13);
            label1.TabIndex = 1;
            label1.Text = "Application schema information:";
            // 
            // _objectList
            // 
            _objectList.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _objectList.DropDownHeight = 1;
            _objectList.DropDownStyle = ComboBoxStyle.DropDownList;
            _objectList.FormattingEnabled = true;
            _objectList.IntegralHeight = false;
            _objectList.Location = new Point(3, 16);
            _objectList.Name = nameof(_objectList);
            _objectList.NewItemText = "<New>";
            _objectList.Size = new Size(434, 21);
            _objectList.TabIndex = 2;
            _objectList.SelectedIndexChanged += ObjectListSelectedIndexChanged;
            _objectList.ItemRemoved += DeleteSelectedEntry;
            _objectList.NewItemNeeded += CreateNewDataEntry;
            // 
            // gb_metadata
            // 
            gb_metadata.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gb_metadata.Controls.Add(_ucAppSchemaInfo);
            gb_metadata.Enabled = false;
            gb_metadata.Location = new Point(3, 43);
            gb_metadata.Name = nameof(gb_metadata);
            gb_metadata.Size = new Size(434, 677);
            gb_metadata.TabIndex = 3;
            gb_metadata.TabStop = false;
            gb_metadata.Text = "Details";
            // 
            // MD_ApplicationSchemaInformationListPanel
            // 
            Controls.Add(gb_metadata);
            Controls.Add(_objectList);
            Controls.Add(label1);
            Name = nameof(MD_ApplicationSchemaInformationListPanel);
            Size = new Size(440, 723);
            gb_metadata.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
