/*
 * A WinForms panel that extends the grid spatial representation panel with georeferenceable
 * fields: an orientation flag and description, georeferenced parameters text, a control point flag
 * and a list of parameter citations. SetMetadata clears the controls, lets the base panel fill the
 * shared grid fields, then fills its own. GetMetadata builds a fresh MD_Georeferenceable from the
 * base result plus these controls. Each citation lives in a grid row's Tag. Clicking a row opens
 * one shared modal dialog and, on OK, writes the edited citation back and calls the handler saved
 * by SubscribeToChangeData.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MetadataEditor.Common.Utils;
using Metadata.Standards.NAP.AL;
using Metadata.Standards.NAP.UI.Panels;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using IxdaVan;

namespace Metadata.Standards.NAP.UI.Panels
{
    public class MD_GeoreferenceablePanel : MD_GridSpatialRepresentationPanel
    {
        /// <summary>
        /// Created once in the constructor and reused for every citation edit; this panel disposes
        /// it in Dispose.
        /// </summary>
        private YesNoForm citationForm;
        private CI_CitationPanel citationPanel;

        #region constructor

        public MD_GeoreferenceablePanel()
        {
            InitializeComponent();

            SetupCitationForm();
            // The binding keeps the description box enabled only while the orientation box is
            // checked, so Cleanup unchecking it also disables the box.
            textOrientationDescription.DataBindings.Add("Enabled", checkOrientationAvailability, "Checked");
        }
        #endregion


        #region overriden functions

        public override void SetMetadata(MD_GridSpatialRepresentation data)
        {
            // The as cast turns any object that is not an MD_Georeferenceable into null, which the
            // overload below rejects with ArgumentNullException.
            SetMetadata(data as MD_Georeferenceable);
        }

        public void SetMetadata(MD_Georeferenceable data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            // Clearing first removes the old citation rows; without it, each load would append its
            // citations to those already shown.
            Cleanup();
            base.SetMetadata(data);

            textOrientationDescription.Text = (string)data.OrientationParameterDescription;
            checkOrientationAvailability.Checked = (bool)data.OrientationParameterAvailability;
            textGeoreferencedParameters.Text = data.GeoreferencedParameters.InnderText;
            checkControlPointAvailability.Checked = (bool)data.ControlPointAvailability;

            foreach (var citation in data.ParameterCitation)
            {
                // Rows.Add returns the new row's index; the title fills the only column, while the
                // Tag keeps the whole citation for GetMetadata to read back.
                var row = dataGridCitations.Rows[dataGridCitations.Rows.Add(citation.Title)];
                row.Tag = citation;
            }
        }

        public override MD_GridSpatialRepresentation GetMetadata()
        {
            var baseMetadata = base.GetMetadata();

            // A new object is built on each call because the base returns only the base type; the
            // four shared fields are copied from it by hand.
            var data = new MD_Georeferenceable();

            data.NumberOfDimensions = baseMetadata.NumberOfDimensions;
            data.AxisDimensionProperties = baseMetadata.AxisDimensionProperties;
            data.CellGeometry = baseMetadata.CellGeometry;
            data.TransformationParameterAvailability = baseMetadata.TransformationParameterAvailability;

            data.ControlPointAvailability = new NapBoolean(checkControlPointAvailability.Checked);
            data.OrientationParameterAvailability = new NapBoolean(checkOrientationAvailability.Checked);
            data.OrientationParameterDescription = (NapString)textOrientationDescription.Text;
            data.GeoreferencedParameters.InnderText = textGeoreferencedParameters.Text;

            foreach (DataGridViewRow row in dataGridCitations.Rows)
            {
                // The grid's placeholder row for new entries has no citation in its Tag, so it is
                // skipped.
                if (!row.IsNewRow)
                    data.ParameterCitation.Add(row.Tag as CI_Citation);
            }

            return data;
        }

        public override void Cleanup()
        {
            base.Cleanup();

            this.textOrientationDescription.Text = string.Empty;

            this.dataGridCitations.Rows.Clear();
            this.textGeoreferencedParameters.Text = string.Empty;

            this.checkControlPointAvailability.Checked = false;
            this.checkOrientationAvailability.Checked = false;
        }

        public override void InitHelpProvider(HelpProvider helper)
        {
            base.InitHelpProvider(helper);

            Gui.InitHelpText(helper, this.checkOrientationAvailability, Resources.geoOrientationParameterAvailability);
            Gui.InitHelpText(helper, this.dataGridCitations, Resources.geoParameterCitation, new string[] { Resources.geoParameterCitation });

            Gui.InitHelpText(helper, this.checkControlPointAvailability, Resources.geoControlPointAvailability);
            Gui.InitHelpText(helper, labelOrientationDescription, this.textOrientationDescription, Resources.geoOrientationParameterDescription);
            Gui.InitHelpText(helper, labelGeoreferencedParameters, this.textGeoreferencedParameters, Resources.geoGeoreferencedParameters);
        }

        public override void SubscribeToChangeData(EventHandler handler)
        {
            base.SubscribeToChangeData(handler);

            checkOrientationAvailability.CheckedChanged += handler;
            checkControlPointAvailability.CheckedChanged += handler;

            this.textOrientationDescription.TextChanged += handler;
            this.textGeoreferencedParameters.TextChanged += handler;

            // Handler.Invoke is used as a method group so that the plain EventHandler fits the
            // grid's own event delegate types, whose argument types derive from EventArgs.
            this.dataGridCitations.CellValueChanged += handler.Invoke;
            this.dataGridCitations.RowsAdded += handler.Invoke;
            this.dataGridCitations.RowsRemoved += handler.Invoke;

            // Kept so that an accepted dialog edit, which replaces the row Tag, can report a
            // change; only the last handler passed in is kept.
            this.myCitationChanged = handler;
        }

        #endregion

        #region private functions

        private void SetupCitationForm()
        {
            citationPanel = new CI_CitationPanel();
            citationForm = DialogFactory.CreateYesNoForm(citationPanel);
            citationForm.Text = Resources.dumParameterCitation;
        }

        EventHandler myCitationChanged;

        /// <summary>
        /// Header clicks report an index of -1 and are ignored. A click on the placeholder row
        /// first adds a real row with an empty title and a new citation, then edits that row. If
        /// the dialog is cancelled, the added row stays.
        /// </summary>
        private void dataGridCitations_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;

            if (e.ColumnIndex < 0)
                return;

            var currentRow = dataGridCitations.Rows[e.RowIndex];

            if (currentRow.IsNewRow)
            {
                currentRow = dataGridCitations.Rows[dataGridCitations.Rows.Add("")];
                currentRow.Tag = new CI_Citation();
                dataGridCitations.ClearSelection();
                currentRow.Selected = true;
            }

            var currentCell = currentRow.Cells[e.ColumnIndex];

            // The shared panel is loaded with this row's citation each time, so the dialog never
            // shows the previous row's data.
            citationPanel.SetMetadata(currentRow.Tag as CI_Citation);
            // On any result other than OK, the row's Tag and cell keep their old values.
            if (this.citationForm.ShowDialog() == DialogResult.OK)
            {
                var citation = citationPanel.GetMetadata();
                currentRow.Tag = citation;
                currentCell.Value = citation.Title;

                if (myCitationChanged != null)
                    myCitationChanged.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion


        #region Windows Form Designer generated code

        /// <summary>
        /// The citation form is not held in components, so it is disposed here on its own, before
        /// the base control disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && (citationForm != null))
            {
                citationForm.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupGeoreferenced = new System.Windows.Forms.GroupBox();
            this.labelOrientationDescription = new System.Windows.Forms.Label();
            this.textOrientationDescription = new System.Windows.Forms.TextBox();
            this.checkOrientationAvailability = new System.Windows.Forms.CheckBox();
            this.labelGeoreferencedParameters = new System.Windows.Forms.Label();
            this.textGeoreferencedParameters = new System.Windows.Forms.TextBox();
            this.checkControlPointAvailability = new System.Windows.Forms.CheckBox();
            this.dataGridCitations = new System.Windows.Forms.DataGridView();
            this.colGeoParameterCitation = new SoldeVik.IxdaVan.UI.WinFormsControls.DataGridViewTextButtonColumn();
            this.groupGeoreferenced.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridCitations)).BeginInit();
            this.SuspendLayout();
            // 
            // groupGeoreferenced
            // 
            this.groupGeoreferenced.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupGeoreferenced.Controls.Add(this.textOrientationDescription);
            this.groupGeoreferenced.Controls.Add(this.labelOrientationDescription);
            this.groupGeoreferenced.Controls.Add(this.checkOrientationAvailability);
            this.groupGeoreferenced.Location = new System.Drawing.Point(5, 246);
            this.groupGeoreferenced.Name = "groupGeoreferenced";
            this.groupGeoreferenced.Size = new System.Drawing.Size(328, 106);
            this.groupGeoreferenced.TabIndex = 12;
            this.groupGeoreferenced.TabStop = false;
            this.groupGeoreferenced.Text = "Georeferenceable";
            // 
            // labelOrientationDescription
            // 
            this.labelOrientationDescription.AutoSize = true;
            this.labelOrientationDescription.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelOrientationDescription.Location = new System.Drawing.Point(6, 16);
            this.labelOrientationDescription.Name = "labelOrientationDescription";
            this.labelOrientationDescription.Size = new System.Drawing.Size(63, 13);
            this.labelOrientationDescription.TabIndex = 8;
            this.labelOrientationDescription.Text = "OrientationParameterDescription";
            // 
            // textOrientationDescription
            // 
            this.textOrientationDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textOrientationDescription.Enabled = false;
            this.textOrientationDescription.Location = new System.Drawing.Point(6, 32);
            this.textOrientationDescription.Multiline = true;
            this.textOrientationDescription.Name = "textOrientationDescription";
            this.textOrientationDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textOrientationDescription.Size = new System.Drawing.Size(316, 50);
            this.textOrientationDescription.TabIndex = 9;
            // 
            // checkOrientationAvailability
            // 
            this.checkOrientationAvailability.AutoSize = true;
            this.checkOrientationAvailability.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkOrientationAvailability.Location = new System.Drawing.Point(6, 88);
            this.checkOrientationAvailability.Name = "checkOrientationAvailability";
            this.checkOrientationAvailability.Size = new System.Drawing.Size(59, 17);
            this.checkOrientationAvailability.TabIndex = 10;
            this.checkOrientationAvailability.Text = "OrientationParameter";
            this.checkOrientationAvailability.UseVisualStyleBackColor = true;
            // 
            // labelGeoreferencedParameters
            // 
            this.labelGeoreferencedParameters.AutoSize = true;
            this.labelGeoreferencedParameters.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelGeoreferencedParameters.Location = new System.Drawing.Point(5, 355);
            this.labelGeoreferencedParameters.Name = "labelGeoreferencedParameters";
            this.labelGeoreferencedParameters.Size = new System.Drawing.Size(136, 13);
            this.labelGeoreferencedParameters.TabIndex = 13;
            this.labelGeoreferencedParameters.Text = "GeoreferencedParameters";
            // 
            // textGeoreferencedParameters
            // 
            this.textGeoreferencedParameters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textGeoreferencedParameters.Location = new System.Drawing.Point(5, 371);
            this.textGeoreferencedParameters.Multiline = true;
            this.textGeoreferencedParameters.Name = "textGeoreferencedParameters";
            this.textGeoreferencedParameters.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textGeoreferencedParameters.Size = new System.Drawing.Size(328, 50);
            this.textGeoreferencedParameters.TabIndex = 14;
            // 
            // checkControlPointAvailability
            // 
            this.checkControlPointAvailability.AutoSize = true;
            this.checkControlPointAvailability.Location = new System.Drawing.Point(5, 427);
            this.checkControlPointAvailability.Name = "checkControlPointAvailability";
            this.checkControlPointAvailability.Size = new System.Drawing.Size(130, 17);
            this.checkControlPointAvailability.TabIndex = 15;
            this.checkControlPointAvailability.Text = "ControlPointAvailability";
            this.checkControlPointAvailability.UseVisualStyleBackColor = true;
            // 
            // dataGridCitations
            // 
            this.dataGridCitations.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridCitations.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridCitations.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colGeoParameterCitation});
            this.dataGridCitations.Location = new System.Drawing.Point(5, 450);
            this.dataGridCitations.MultiSelect = false;
            this.dataGridCitations.Name = "dataGridCitations";
            this.dataGridCitations.RowHeadersWidth = 21;
            this.dataGridCitations.Size = new System.Drawing.Size(328, 80);
            this.dataGridCitations.TabIndex = 18;
            this.dataGridCitations.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridCitations_CellContentClick);
            // 
            // colGeoParameterCitation
            // 
            this.colGeoParameterCitation.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colGeoParameterCitation.HeaderText = "meTitle";
            this.colGeoParameterCitation.Name = "colGeoParameterCitation";
            // 
            // MD_GeoreferenceablePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textGeoreferencedParameters);
            this.Controls.Add(this.dataGridCitations);
            this.Controls.Add(this.checkControlPointAvailability);
            this.Controls.Add(this.labelGeoreferencedParameters);
            this.Controls.Add(this.groupGeoreferenced);
            this.Name = "MD_GeoreferenceablePanel";
            this.Size = new System.Drawing.Size(338, 535);
            this.Controls.SetChildIndex(this.groupGeoreferenced, 0);
            this.Controls.SetChildIndex(this.labelGeoreferencedParameters, 0);
            this.Controls.SetChildIndex(this.checkControlPointAvailability, 0);
            this.Controls.SetChildIndex(this.dataGridCitations, 0);
            this.Controls.SetChildIndex(this.textGeoreferencedParameters, 0);
            this.groupGeoreferenced.ResumeLayout(false);
            this.groupGeoreferenced.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridCitations)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupGeoreferenced;
        private System.Windows.Forms.Label labelOrientationDescription;
        private System.Windows.Forms.TextBox textOrientationDescription;
        private System.Windows.Forms.CheckBox checkOrientationAvailability;
        private System.Windows.Forms.Label labelGeoreferencedParameters;
        private System.Windows.Forms.TextBox textGeoreferencedParameters;
        private System.Windows.Forms.CheckBox checkControlPointAvailability;
        private System.Windows.Forms.DataGridView dataGridCitations;
        private DataGridViewTextButtonColumn colGeoParameterCitation;
    }
}
