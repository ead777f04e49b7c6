/*
 * Shows and edits the altitude system definition of the metadata as a Windows Forms panel: three
 * editable combo boxes and a single-column grid of remarks. The manager hooks read and store an
 * AltitudeSystemDefinitionData record. SetMetadata copies that record into the controls, and
 * GetMetadata builds a new record back from them. Every input's change events go to the base
 * ControlContentChanged handler. The three combo boxes are also checked for empty text when they
 * lose focus.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using MetadataEditor.AL;
using MetadataEditor.AL.Data;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.Utils;
using Metadata.Standards.FGDC.Properties;

namespace MetadataEditor.UI.Panels
{
    [MetadataPanel("Altitude system definition")]
    public class AltitudeSystemDefinitionPanel : MetadataPanel
    {
        private IContainer components;
        private Label altDatumLabel;
        private ComboBox altitudeDatumNameComboBox;
        private ComboBox altitudeDistanceUnitsComboBox;
        private Label altDistanceUnitsLabel;
        private ComboBox altitudeEncodingComboBox;
        private Label label2;
        private Label label3;
        private DataGridView altitudeDistanceEncodingRemarksGridView;
        private DataGridViewTextBoxColumn remarksColumn;
        private ErrorProvider errorProvider;

        public AltitudeSystemDefinitionPanel()
        {
            InitializeComponent();
            InitializeEvents();
        }

        /// <summary>
        /// Gives the record type the panel edits, so it matches the type taken by the manager hooks
        /// below and by SetMetadata.
        /// </summary>
        public override Type DataType
        {
            get { return typeof(AltitudeSystemDefinitionData); }
        }

        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetAltitudeSystemDefinitionData();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            manager.SetAltitudeSystemDefinitionData(data as AltitudeSystemDefinitionData);
        }

        /// <summary>
        /// Ignores data of any other type, or null, and leaves the controls as they were. The
        /// controls are written inside BeginInitMetadata/EndInitMetadata.
        /// </summary>
        public override void SetMetadata(AbstractData data)
        {
            AltitudeSystemDefinitionData altitudeData = data as AltitudeSystemDefinitionData;
            if (altitudeData == null)
                return;

            try
            {
                BeginInitMetadata();

                // Setting Text rather than SelectedItem keeps values that are not in a combo box's
                // predefined item list.
                altitudeDatumNameComboBox.Text = altitudeData.Altdatum;
                altitudeDistanceUnitsComboBox.Text = altitudeData.Altunits;
                altitudeEncodingComboBox.Text = altitudeData.Altenc;
                // Clears the grid first so that reloading replaces the remarks instead of adding
                // to them; an empty Alters list leaves the grid empty.
                altitudeDistanceEncodingRemarksGridView.Rows.Clear();

                foreach (var remark in altitudeData.Alters)
                {
                    altitudeDistanceEncodingRemarksGridView.Rows.Add(remark);
                }
            }
            finally
            {
                // The control writes above raise the change events wired in InitializeEvents.
                // Clearing the flag here, in finally, leaves a freshly loaded panel not dirty,
                // even if loading threw.
                IsDataDirty = false;
                EndInitMetadata();
            }
        }

        /// <summary>
        /// Builds a fresh record on every call, so later edits in the controls do not change
        /// records already returned.
        /// </summary>
        public override AbstractData GetMetadata()
        {
            AltitudeSystemDefinitionData result = new AltitudeSystemDefinitionData();
            result.Altdatum = altitudeDatumNameComboBox.Text;
            result.Altunits = altitudeDistanceUnitsComboBox.Text;
            result.Altenc = altitudeEncodingComboBox.Text;

            foreach (DataGridViewRow row in altitudeDistanceEncodingRemarksGridView.Rows)
            {
                var remark = row.Cells[0].Value as string;

                // A cell whose Value is not a string is skipped, and that includes the grid's
                // empty new-row placeholder. Remarks keep their grid order.
                if (remark != null)
                    result.Alters.Add(remark);
            }

            return result;
        }

        /// <summary>
        /// Pairs each caption label with its input control and a localized help text; label3
        /// belongs to the remarks grid and label2 to the encoding box.
        /// </summary>
        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
                throw new ArgumentNullException("helper");

            Gui.InitHelpText(helper, altDatumLabel, altitudeDatumNameComboBox, Resources.LocalizedText53);
            Gui.InitHelpText(helper, altDistanceUnitsLabel, altitudeDistanceUnitsComboBox, Resources.LocalizedText54);
            Gui.InitHelpText(helper, label3, altitudeDistanceEncodingRemarksGridView, Resources.LocalizedText56);
            Gui.InitHelpText(helper, label2, altitudeEncodingComboBox, Resources.LocalizedText55);
        }

        private void InitializeEvents()
        {
            this.altitudeDatumNameComboBox.TextChanged += new EventHandler(base.ControlContentChanged);
            this.altitudeEncodingComboBox.TextChanged += new EventHandler(base.ControlContentChanged);
            // CurrentCellDirtyStateChanged fires as soon as a remark cell is edited, before the
            // edit is committed, so typing counts as a change straight away.
            this.altitudeDistanceEncodingRemarksGridView.CurrentCellDirtyStateChanged += new EventHandler(base.ControlContentChanged);
            this.altitudeDistanceEncodingRemarksGridView.RowsAdded += new DataGridViewRowsAddedEventHandler(base.ControlContentChanged);
            this.altitudeDistanceEncodingRemarksGridView.RowsRemoved += new DataGridViewRowsRemovedEventHandler(base.ControlContentChanged);
            this.altitudeDistanceUnitsComboBox.TextChanged += new EventHandler(base.ControlContentChanged);
        }

        /// <summary>
        /// Attached in InitializeComponent to the Validating event of the three combo boxes. It
        /// never sets e.Cancel, so an empty value only gets an errorProvider mark and focus can
        /// still leave the box.
        /// </summary>
        private void OnValidate(object sender, CancelEventArgs e)
        {
            Validators.ValidateEmptyString(sender as Control, errorProvider);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AltitudeSystemDefinitionPanel));
            this.altDatumLabel = new Label();
            this.altitudeDatumNameComboBox = new ComboBox();
            this.altitudeDistanceUnitsComboBox = new ComboBox();
            this.altDistanceUnitsLabel = new Label();
            this.altitudeEncodingComboBox = new ComboBox();
            this.label2 = new Label();
            this.label3 = new Label();
            this.altitudeDistanceEncodingRemarksGridView = new DataGridView();
            this.remarksColumn = new DataGridViewTextBoxColumn();
            this.errorProvider = new ErrorProvider(this.components);
            ((ISupportInitialize)(this.altitudeDistanceEncodingRemarksGridView)).BeginInit();
            ((ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // altDatumLabel
            // 
            resources.ApplyResources(this.altDatumLabel, "altDatumLabel");
            this.altDatumLabel.Name = "altDatumLabel";
            // 
            // altitudeDatumNameComboBox
            // 
            resources.ApplyResources(this.altitudeDatumNameComboBox, "altitudeDatumNameComboBox");
            this.altitudeDatumNameComboBox.FormattingEnabled = true;
            this.errorProvider.SetIconAlignment(this.altitudeDatumNameComboBox, ((ErrorIconAlignment)(resources.GetObject("altitudeDatumNameComboBox.IconAlignment"))));
            this.altitudeDatumNameComboBox.Items.AddRange(new object[] {
            resources.GetString("altitudeDatumNameComboBox.Items"),
            resources.GetString("altitudeDatumNameComboBox.Items1")});
            this.altitudeDatumNameComboBox.Name = "altitudeDatumNameComboBox";
            this.altitudeDatumNameComboBox.Validating += new CancelEventHandler(this.OnValidate);
            // 
            // altitudeDistanceUnitsComboBox
            // 
            resources.ApplyResources(this.altitudeDistanceUnitsComboBox, "altitudeDistanceUnitsComboBox");
            this.altitudeDistanceUnitsComboBox.FormattingEnabled = true;
            this.errorProvider.SetIconAlignment(this.altitudeDistanceUnitsComboBox, ((ErrorIconAlignment)(resources.GetObject("altitudeDistanceUnitsComboBox.IconAlignment"))));
            this.altitudeDistanceUnitsComboBox.Items.AddRange(new object[] {
            resources.GetString("altitudeDistanceUnitsComboBox.Items"),
            resources.GetString("altitudeDistanceUnitsComboBox.Items1")});
            this.altitudeDistanceUnitsComboBox.Name = "altitudeDistanceUnitsComboBox";
            this.altitudeDistanceUnitsComboBox.Validating += new CancelEventHandler(this.OnValidate);
            // 
            // altDistanceUnitsLabel
            // 
            resources.ApplyResources(this.altDistanceUnitsLabel, "altDistanceUnitsLabel");
            this.altDistanceUnitsLabel.Name = "altDistanceUnitsLabel";
            // 
            // altitudeEncodingComboBox
            // 
            resources.ApplyResources(this.altitudeEncodingComboBox, "altitudeEncodingComboBox");
            this.altitudeEncodingComboBox.FormattingEnabled = true;
            this.errorProvider.SetIconAlignment(this.altitudeEncodingComboBox, ((ErrorIconAlignment)(resources.GetObject("altitudeEncodingComboBox.IconAlignment"))));
            this.altitudeEncodingComboBox.Items.AddRange(new object[] {
            resources.GetString("altitudeEncodingComboBox.Items"),
            resources.GetString("altitudeEncodingComboBox.Items1"),
            resources.GetString("altitudeEncodingComboBox.Items2")});
            this.altitudeEncodingComboBox.Name = "altitudeEncodingComboBox";
            this.altitudeEncodingComboBox.Validating += new CancelEventHandler(this.OnValidate);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // altitudeDistanceEncodingRemarksGridView
            // 
            resources.ApplyResources(this.altitudeDistanceEncodingRemarksGridView, "altitudeDistanceEncodingRemarksGridView");
            this.altitudeDistanceEncodingRemarksGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.altitudeDistanceEncodingRemarksGridView.Columns.AddRange(new DataGridViewColumn[] {
            this.remarksColumn});
            this.altitudeDistanceEncodingRemarksGridView.Name = "altitudeDistanceEncodingRemarksGridView";
            // 
            // remarksColumn
            // 
            this.remarksColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.remarksColumn, "remarksColumn");
            this.remarksColumn.Name = "remarksColumn";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // AltitudeSystemDefinitionPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.altitudeDistanceEncodingRemarksGridView);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.altitudeEncodingComboBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.altitudeDistanceUnitsComboBox);
            this.Controls.Add(this.altDistanceUnitsLabel);
            this.Controls.Add(this.altitudeDatumNameComboBox);
            this.Controls.Add(this.altDatumLabel);
            this.Name = "AltitudeSystemDefinitionPanel";
            ((ISupportInitialize)(this.altitudeDistanceEncodingRemarksGridView)).EndInit();
            ((ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
