/*
 * Edits one depth system definition record: a datum name, distance units, an encoding method and a
 * list of depth resolution strings. SetMetadata copies a DepthSystemDefinitionData into the three
 * combo boxes and the one-column grid, and GetMetadata builds a new record back from whatever the
 * controls hold. Text edits and grid row changes are routed to the base ControlContentChanged, and
 * the combo boxes' Validating events flag empty fields through errorProvider.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using MetadataEditor.AL;
using MetadataEditor.AL.Data;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.Utils;
using Metadata.Standards.FGDC.Properties;

namespace MetadataEditor.UI.Panels
{
    [MetadataPanel("Depth system definition")]
    /// <summary>FGDC DepthSystemDefinitionPanel</summary>
    public partial class DepthSystemDefinitionPanel : MetadataPanel
    {
        /// <summary>Initializes a new instance of the <see cref="DepthSystemDefinitionPanel"/> class.</summary>
        public DepthSystemDefinitionPanel()
        {
            // InitializeComponent must run first, because InitEvents attaches handlers to the
            // controls it creates.
            InitializeComponent();
            InitEvents();
        }

        /// <summary>Gets the type of the data.</summary>
        /// <value>The type of the data.</value>
        public override Type DataType
        {
            get { return typeof(DepthSystemDefinitionData); }
        }

        /// <summary>Gets the related data from.</summary>
        /// <param name="manager">The manager.</param>
        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetDepthSystemDefinitionData();
        }

        /// <summary>Sets the related data to.</summary>
        /// <param name="manager">The manager.</param>
        /// <param name="data">The data.</param>
        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            manager.SetDepthSystemDefinitionData(data as DepthSystemDefinitionData);
        }

        /// <summary>Sets the metadata.</summary>
        /// <param name="data">The data.</param>
        public override void SetMetadata(AbstractData data)
        {
            // Null or wrongly typed data returns early and leaves the controls showing their
            // previous values.
            var step = data as DepthSystemDefinitionData;
            if (step == null)
                return;

            // The finally block runs EndInitMetadata and the dirty reset even if a setter throws
            // partway through loading.
            try
            {
                base.BeginInitMetadata();

                // Clearing first keeps rows from an earlier record from piling up. This raises
                // RowsRemoved and the adds below raise RowsAdded, both wired to
                // ControlContentChanged.
                this.depthResolutionGrid.Rows.Clear();
                this.datumNameComboBox.Text = step.Depthdn;
                this.distanceUnitsComboBox.Text = step.Depthdu;
                this.encodingMethodComboBox.Text = step.Depthem;

                foreach (var res in step.Depthres)
                {
                    // Each resolution string becomes one row in the single column.
                    this.depthResolutionGrid.Rows.Add(new object[] { res });
                }
            }
            finally
            {
                // The reset comes after every load step, so the change events raised by loading do
                // not leave the panel flagged as dirty.
                base.IsDataDirty = false;
                base.EndInitMetadata();
            }
        }

        /// <summary>Gets the metadata.</summary>
        public override AbstractData GetMetadata()
        {
            // A fresh object is built on each call. The combo Text is taken as typed, so a value
            // not in the drop-down list is still kept.
            var idinfo = new DepthSystemDefinitionData();
            idinfo.Depthem = this.encodingMethodComboBox.Text;
            idinfo.Depthdu = this.distanceUnitsComboBox.Text;
            idinfo.Depthdn = this.datumNameComboBox.Text;
            // Cells whose Value is not a string are skipped, including empty cells. For example,
            // rows "0.1" and an untouched blank row give Depthres ["0.1"].
            foreach (DataGridViewRow row in this.depthResolutionGrid.Rows)
            {
                String res = row.Cells[0].Value as string;
                if (res != null) idinfo.Depthres.Add(res);            
            }
            
            return idinfo;
        }

        /// <summary>Initializes the help provider.</summary>
        /// <param name="helper">The helper.</param>
        /// <exception cref="System.ArgumentNullException">helper</exception>
        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
            {
                throw new ArgumentNullException("helper");
            }

            // Each label shares its help text with the input it describes.
            Gui.InitHelpText(helper, encodingMethodLabel, encodingMethodComboBox, Resources.LocalizedText262);
            Gui.InitHelpText(helper, depthResolutionLabel, depthResolutionGrid, Resources.LocalizedText272);
            Gui.InitHelpText(helper, distanceUnitsLabel, distanceUnitsComboBox, Resources.LocalizedText252);
            Gui.InitHelpText(helper, datumNameLabel, datumNameComboBox, Resources.LocalizedText242);
        }

        private void InitEvents()
        {
            
            this.encodingMethodComboBox.TextChanged += this.ControlContentChanged;
            this.distanceUnitsComboBox.TextChanged += this.ControlContentChanged;
            this.datumNameComboBox.TextChanged += this.ControlContentChanged;
            // Row additions and removals are caught here. In-place cell edits are caught through
            // the dirty-state handler.
            this.depthResolutionGrid.RowsRemoved += ControlContentChanged;
            this.depthResolutionGrid.RowsAdded += ControlContentChanged;
            this.depthResolutionGrid.CurrentCellDirtyStateChanged += new System.EventHandler(this.depthResolutionGrid_CurrentCellDirtyStateChanged);
        }

        private void depthResolutionGrid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // The handler reports a change only when the current cell is dirty and its edited
            // value differs from the committed Value. An edit that leaves the value as it was
            // raises nothing.
            if (this.depthResolutionGrid.IsCurrentCellDirty &&
                this.depthResolutionGrid.CurrentCell != null &&
                !object.Equals(this.depthResolutionGrid.CurrentCell.EditedFormattedValue, this.depthResolutionGrid.CurrentCell.Value))
            {
                this.ControlContentChanged(sender, e);
            }
        }

        private void ProcStep_Validating(object sender, CancelEventArgs e)
        {
            // This handler only reports an empty field through errorProvider. It leaves e
            // unchanged itself.
            Validators.ValidateEmptyString(sender as Control, this.errorProvider);
        }
    }
}
