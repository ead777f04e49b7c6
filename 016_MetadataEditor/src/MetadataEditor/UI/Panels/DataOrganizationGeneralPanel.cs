/*
 * A panel for editing a data organization record. Two radio buttons choose between SDTS and VPF.
 * Each choice has its own two-column term grid, VPF also has a vector level box, and both share a
 * six-column description grid. SetMetadata fills the controls from a SpdoinfoGeneralData, and
 * GetMetadata builds a new one from what is on screen. rad_vpf_CheckedChanged decides which term
 * grid and level field are available, both on load and when the radio selection changes.
 * SubscribeToChangeData wires one handler to the control events and keeps a reference, so that
 * cell edits can report through grid_CurrentCellDirtyStateChanged.
 */
namespace MetadataEditor.UI.Panels
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Metadata.Standards.FGDC.Properties;

    public class DataOrganizationGeneralPanel : UserControl
    {
        /// <summary>
        /// Holds the handler given to SubscribeToChangeData. While it is null, in-progress cell
        /// edits report nothing.
        /// </summary>
        private EventHandler _onDataChanged;
        private System.ComponentModel.IContainer components;
        private GroupBox grpVariety;
        private Label label7;
        private TextBox txt_vector_level;
        private RadioButton rad_vpf;
        private RadioButton rad_sdts;
        private DataGridView grdTypesSDTS;
        private Label lblTypesSDTS;
        private DataGridView grdTypesVPF;
        private Label label1;
        /// <summary>
        /// Its item list is the set of accepted values for the first cell of grdTypesSDTS;
        /// SetMetadata checks keys against it.
        /// </summary>
        private DataGridViewComboBoxColumn Column2;
        private DataGridViewTextBoxColumn Column3;
        private Label label10;
        private DataGridView grdTypesVPFFeatures;
        /// <summary>
        /// Its item list is the set of accepted values for the first cell of grdTypesVPFFeatures;
        /// SetMetadata checks keys against it.
        /// </summary>
        private DataGridViewComboBoxColumn Column8;
        private DataGridViewTextBoxColumn Column9;
        private DataGridViewTextBoxColumn featdesc;
        private DataGridViewTextBoxColumn efeatyp;
        private DataGridViewTextBoxColumn esritopo;
        private DataGridViewTextBoxColumn efeacnt;
        private DataGridViewTextBoxColumn spindex;
        private DataGridViewTextBoxColumn linrefer;

        public DataOrganizationGeneralPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null argument leaves every control as it was. Otherwise all three grids and the level
        /// box are emptied first, so nothing from an earlier record survives.
        /// </summary>
        public void SetMetadata(MetadataEditor.AL.Data.SpdoinfoData.SpdoinfoGeneralData data)
        {
            if (data == null)
                return;
            grdTypesVPF.Rows.Clear();
            grdTypesSDTS.Rows.Clear();
            grdTypesVPFFeatures.Rows.Clear();
            txt_vector_level.Text = "";
            // Both radios sit in grpVariety, so if both flags are set, the later VPF branch wins
            // and rad_sdts ends up unchecked. If neither flag is set, the radios keep their
            // current state.
            if (data.IsSDTS)
            {
                rad_sdts.Checked = true;

                foreach (KeyValuePair<string, string> item in data.TermSDTS)
                {
                    string val1 = item.Key;
                    // A combo cell whose value is not in the column's items makes the grid raise
                    // DataError. Unknown keys are therefore replaced by the entry 60172, which
                    // appears in both item lists.
                    if (Column2.Items.Contains(val1) == false)
                        val1 = StringLookup.bkk("", 60172);
                    grdTypesSDTS.Rows.Add(val1, item.Value);
                }
            }

            if (data.IsVPF)
            {
                // This is always true inside this branch.
                rad_vpf.Checked = data.IsVPF;

                txt_vector_level.Text = data.Vpflevel;

                foreach (KeyValuePair<string, string> item in data.TermVPF)
                {
                    string val1 = item.Key;
                    if (Column8.Items.Contains(val1) == false)
                        val1 = StringLookup.bkk("", 60172);
                    grdTypesVPFFeatures.Rows.Add(val1, item.Value);
                }
            }

            // Description rows are loaded whatever the chosen type.
            foreach (var desc in data.TermDescriptions)
            {
                grdTypesVPF.Rows.Add(desc.Featdesc, desc.Efeatyp, desc.Esritopo, desc.Efeacnt, desc.Spindex, desc.Linrefer);
            }
        }

        /// <summary>
        /// Only the grid of the checked radio is read; rows in the hidden grid are left out of the
        /// result.
        /// </summary>
        public MetadataEditor.AL.Data.SpdoinfoData.SpdoinfoGeneralData GetMetadata()
        {
            var data = new MetadataEditor.AL.Data.SpdoinfoData.SpdoinfoGeneralData();

            if (rad_sdts.Checked)
            {
                data.IsSDTS = true;

                // Rows include the empty new-row placeholder, whose cells are null, so it is
                // skipped. A half-filled row such as ("x", null) becomes ("x", "").
                foreach (DataGridViewRow tag in grdTypesSDTS.Rows)
                {
                    if (tag.Cells[0].Value == null && tag.Cells[1].Value == null) continue;
                    data.TermSDTS.Add(new KeyValuePair<string, string>(tag.Cells[0].Value as string ?? "", tag.Cells[1].Value as string ?? ""));
                }
            }

            if (rad_vpf.Checked)
            {
                data.IsVPF = true;
                data.Vpflevel = txt_vector_level.Text;

                foreach (DataGridViewRow tag in grdTypesVPFFeatures.Rows)
                {
                    if (tag.Cells[0].Value == null && tag.Cells[1].Value == null) continue;
                    data.TermVPF.Add(new KeyValuePair<string, string>(tag.Cells[0].Value as string ?? "", tag.Cells[1].Value as string ?? ""));
                }
            }

            foreach (DataGridViewRow tag in grdTypesVPF.Rows)
            {
                var desc = new MetadataEditor.AL.Data.SpdoinfoData.TermDescriptionEntry();

                // The new-row placeholder and other rows whose tested cells are all null are
                // dropped. Non-string cell values become "".
                if (tag.Cells[0].Value == null && tag.Cells[1].Value == null && tag.Cells[2].Value == null && tag.Cells[4].Value == null && tag.Cells[5].Value == null)
                    continue;

                desc.Featdesc = tag.Cells[0].Value as string ?? "";
                desc.Efeatyp = tag.Cells[1].Value as string ?? "";
                desc.Esritopo = tag.Cells[2].Value as string ?? "";
                desc.Efeacnt = tag.Cells[3].Value as string ?? "";
                desc.Spindex = tag.Cells[4].Value as string ?? "";
                desc.Linrefer = tag.Cells[5].Value as string ?? "";
                data.TermDescriptions.Add(desc);
            }
            return data;
        }

        /// <summary>
        /// Throws ArgumentNullException for a null helper. The grid overloads take an extra array
        /// of texts after the grid's main text.
        /// </summary>
        public void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
                throw new ArgumentNullException(StringLookup.bkk("", 59098));
            Common.Utils.Gui.InitHelpText(helper, rad_sdts, Resources.LocalizedText112);
            Common.Utils.Gui.InitHelpText(helper, this.rad_vpf, Resources.LocalizedText122);
            Common.Utils.Gui.InitHelpText(helper, this.label7, this.txt_vector_level, Resources.LocalizedText132);
            Common.Utils.Gui.InitHelpText(helper, grdTypesVPF, Resources.LocalizedText142, new string[] { Resources.LocalizedText152 });
            Common.Utils.Gui.InitHelpText(helper, label1, Resources.LocalizedText112);
            Common.Utils.Gui.InitHelpText(helper, grdTypesSDTS, Resources.LocalizedText112, new string[] { Resources.LocalizedText162, Resources.LocalizedText172 });
            Common.Utils.Gui.InitHelpText(helper, this.label10, Resources.LocalizedText132);
            Common.Utils.Gui.InitHelpText(helper, this.grdTypesVPFFeatures, Resources.LocalizedText132, new string[] { Resources.LocalizedText182, Resources.LocalizedText172 });
        }

        /// <summary>
        /// Handlers are attached to the controls each time this is called. Changing the radio
        /// selection always raises CheckedChanged on rad_sdts, so rad_vpf needs no subscription.
        /// </summary>
        public void SubscribeToChangeData(EventHandler handler)
        {
            _onDataChanged = handler;
            rad_sdts.CheckedChanged += handler;
            txt_vector_level.TextChanged += handler;
            // handler.Invoke converts to the grid's row event delegates, because their argument
            // types derive from EventArgs.
            grdTypesVPFFeatures.RowsAdded += handler.Invoke;
            grdTypesSDTS.RowsAdded += handler.Invoke;
            grdTypesVPF.RowsAdded += handler.Invoke;
            grdTypesVPF.RowsRemoved += handler.Invoke;
            grdTypesVPFFeatures.RowsRemoved += handler.Invoke;
            grdTypesSDTS.RowsRemoved += handler.Invoke;
            // Typing in a cell raises neither RowsAdded nor RowsRemoved, so edits are caught here
            // instead.
            grdTypesVPF.CurrentCellDirtyStateChanged += grid_CurrentCellDirtyStateChanged;
            grdTypesSDTS.CurrentCellDirtyStateChanged += grid_CurrentCellDirtyStateChanged;
            grdTypesVPFFeatures.CurrentCellDirtyStateChanged += grid_CurrentCellDirtyStateChanged;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Brings visibility into line with the radio state at load time: rad_vpf as set by the
            // designer, or whatever SetMetadata chose before loading.
            rad_vpf_CheckedChanged(this, e);
        }

        #region Private methods

        /// <summary>
        /// Shared by both radios. It decides only from rad_sdts.Checked, so a switch that fires it
        /// twice gives the same result.
        /// </summary>
        private void rad_vpf_CheckedChanged(object sender, EventArgs e)
        {
            if (rad_sdts.Checked == true)
            {
                label7.Enabled = false;
                txt_vector_level.Enabled = false;
                label1.Visible = true;
                grdTypesSDTS.Visible = true;
                label10.Visible = false;
                grdTypesVPFFeatures.Visible = false;
            }
            else
            {
                label7.Enabled = true;
                txt_vector_level.Enabled = true;
                label1.Visible = false;
                grdTypesSDTS.Visible = false;
                label10.Visible = true;
                grdTypesVPFFeatures.Visible = true;
            }
        }

        /// <summary>
        /// Forwards to the stored handler only when the edited value differs from the stored one.
        /// Retyping "A" over a stored "A" raises nothing, while changing it to "B" does.
        /// </summary>
        private void grid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            var grid = sender as DataGridView;
            if (grid != null)
            {
                if (grid.IsCurrentCellDirty)
                {
                    if (grid.CurrentCell != null && !object.Equals(grid.CurrentCell.EditedFormattedValue, grid.CurrentCell.Value))
                        if (_onDataChanged != null)
                            _onDataChanged(sender, e);
                }
            }
        }

        #endregion

          #region Disposable
              /// <summary>
              /// Disposes the designer's component container when called with disposing set, then
              /// the base control.
              /// </summary>
              protected override void Dispose(bool disposing)
              {
                  if (disposing)
                  {
                      if (this.components != null)
                          this.components.Dispose();
                  }
                  base.Dispose(disposing);
              }
          #endregion

          #region Component Designer generated code

              /// <summary>
              /// Builds the layout from resources. rad_vpf starts checked, and the last five
              /// description columns are read-only with a ControlLight background. Both combo item
              /// lists include the 60172 entry used as the fallback.
              /// </summary>
              private void InitializeComponent()
              {
                  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
                  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
                  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
                  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
                  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
                  System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataOrganizationGeneralPanel));
                  this.grpVariety = new System.Windows.Forms.GroupBox();
                  this.label7 = new System.Windows.Forms.Label();
                  this.txt_vector_level = new System.Windows.Forms.TextBox();
                  this.rad_vpf = new System.Windows.Forms.RadioButton();
                  this.rad_sdts = new System.Windows.Forms.RadioButton();
                  this.grdTypesVPF = new System.Windows.Forms.DataGridView();
                  this.featdesc = new System.Windows.Forms.DataGridViewTextBoxColumn();
                  this.efeatyp = new System.Windows.Forms.DataGridViewTextBoxColumn();
                  this.esritopo = new System.Windows.Forms.DataGridViewTextBoxColumn();
                  this.efeacnt = new System.Windows.Forms.DataGridViewTextBoxColumn();
                  this.spindex = new System.Windows.Forms.DataGridViewTextBoxColumn();
                  this.linrefer = new System.Windows.Forms.DataGridViewTextBoxColumn();
                  this.lblTypesSDTS = new System.Windows.Forms.Label();
                  this.grdTypesSDTS = new System.Windows.Forms.DataGridView();
                  this.Column2 = new System.Windows.Forms.DataGridViewComboBoxColumn();
                  this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
                  this.label1 = new System.Windows.Forms.Label();
                  this.label10 = new System.Windows.Forms.Label();
                  this.grdTypesVPFFeatures = new System.Windows.Forms.DataGridView();
                  this.Column8 = new System.Windows.Forms.DataGridViewComboBoxColumn();
                  this.Column9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
                  this.grpVariety.SuspendLayout();
                  ((System.ComponentModel.ISupportInitialize)(this.grdTypesVPF)).BeginInit();
                  ((System.ComponentModel.ISupportInitialize)(this.grdTypesSDTS)).BeginInit();
                  ((System.ComponentModel.ISupportInitialize)(this.grdTypesVPFFeatures)).BeginInit();
                  this.SuspendLayout();
                  // 
                  // grpVariety
                  // 
                  resources.ApplyResources(this.grpVariety, "grpVariety");
                  this.grpVariety.Controls.Add(this.label7);
                  this.grpVariety.Controls.Add(this.txt_vector_level);
                  this.grpVariety.Controls.Add(this.rad_vpf);
                  this.grpVariety.Controls.Add(this.rad_sdts);
                  this.grpVariety.Name = "grpVariety";
                  this.grpVariety.TabStop = false;
                  // 
                  // label7
                  // 
                  resources.ApplyResources(this.label7, "label7");
                  this.label7.Name = "label7";
                  // 
                  // txt_vector_level
                  // 
                  resources.ApplyResources(this.txt_vector_level, "txt_vector_level");
                  this.txt_vector_level.Name = "txt_vector_level";
                  // 
                  // rad_vpf
                  // 
                  resources.ApplyResources(this.rad_vpf, "rad_vpf");
                  this.rad_vpf.Checked = true;
                  this.rad_vpf.Name = "rad_vpf";
                  this.rad_vpf.TabStop = true;
                  this.rad_vpf.UseVisualStyleBackColor = true;
                  this.rad_vpf.CheckedChanged += new System.EventHandler(this.rad_vpf_CheckedChanged);
                  // 
                  // rad_sdts
                  // 
                  resources.ApplyResources(this.rad_sdts, "rad_sdts");
                  this.rad_sdts.Name = "rad_sdts";
                  this.rad_sdts.UseVisualStyleBackColor = true;
                  this.rad_sdts.CheckedChanged += new System.EventHandler(this.rad_vpf_CheckedChanged);
                  // 
                  // grdTypesVPF
                  // 
                  resources.ApplyResources(this.grdTypesVPF, "grdTypesVPF");
                  this.grdTypesVPF.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
                  this.grdTypesVPF.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.featdesc,
            this.efeatyp,
            this.esritopo,
            this.efeacnt,
            this.spindex,
            this.linrefer});
                  this.grdTypesVPF.Name = "grdTypesVPF";
                  // 
                  // featdesc
                  // 
                  resources.ApplyResources(this.featdesc, "featdesc");
                  this.featdesc.Name = "featdesc";
                  // 
                  // efeatyp
                  // 
                  dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.ControlLight;
                  this.efeatyp.DefaultCellStyle = dataGridViewCellStyle1;
                  resources.ApplyResources(this.efeatyp, "efeatyp");
                  this.efeatyp.Name = "efeatyp";
                  this.efeatyp.ReadOnly = true;
                  // 
                  // esritopo
                  // 
                  dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.ControlLight;
                  this.esritopo.DefaultCellStyle = dataGridViewCellStyle2;
                  resources.ApplyResources(this.esritopo, "esritopo");
                  this.esritopo.Name = "esritopo";
                  this.esritopo.ReadOnly = true;
                  // 
                  // efeacnt
                  // 
                  dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.ControlLight;
                  this.efeacnt.DefaultCellStyle = dataGridViewCellStyle3;
                  resources.ApplyResources(this.efeacnt, "efeacnt");
                  this.efeacnt.Name = "efeacnt";
                  this.efeacnt.ReadOnly = true;
                  // 
                  // spindex
                  // 
                  dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.ControlLight;
                  this.spindex.DefaultCellStyle = dataGridViewCellStyle4;
                  resources.ApplyResources(this.spindex, "spindex");
                  this.spindex.Name = "spindex";
                  this.spindex.ReadOnly = true;
                  // 
                  // linrefer
                  // 
                  dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.ControlLight;
                  this.linrefer.DefaultCellStyle = dataGridViewCellStyle5;
                  resources.ApplyResources(this.linrefer, "linrefer");
                  this.linrefer.Name = "linrefer";
                  this.linrefer.ReadOnly = true;
                  // 
                  // lblTypesSDTS
                  // 
                  resources.ApplyResources(this.lblTypesSDTS, "lblTypesSDTS");
                  this.lblTypesSDTS.Name = "lblTypesSDTS";
                  // 
                  // grdTypesSDTS
                  // 
                  resources.ApplyResources(this.grdTypesSDTS, "grdTypesSDTS");
                  this.grdTypesSDTS.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
                  this.grdTypesSDTS.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column2,
            this.Column3});
                  this.grdTypesSDTS.Name = "grdTypesSDTS";
                  // 
                  // Column2
                  // 
                  resources.ApplyResources(this.Column2, "Column2");
                  this.Column2.Items.AddRange(new object[] {
            StringLookup.bkk("", 61750),
            StringLookup.bkk("", 58356),
            StringLookup.bkk("", 60527),
            StringLookup.bkk("", 59145),
            StringLookup.bkk("", 63205),
            StringLookup.bkk("", 61715),
            StringLookup.bkk("", 63312),
            StringLookup.bkk("", 63257),
            StringLookup.bkk("", 59420),
            StringLookup.bkk("", 57428),
            StringLookup.bkk("", 57425),
            StringLookup.bkk("", 61671),
            StringLookup.bkk("", 60375),
            StringLookup.bkk("", 59427),
            StringLookup.bkk("", 63086),
            StringLookup.bkk("", 60172),
            StringLookup.bkk("", 58775),
            StringLookup.bkk("", 60828),
            StringLookup.bkk("", 57764),
            StringLookup.bkk("", 58246),
            StringLookup.bkk("", 61084),
            StringLookup.bkk("", 59328),
            StringLookup.bkk("", 63605),
            StringLookup.bkk("", 60984),
            StringLookup.bkk("", 61015),
            StringLookup.bkk("", 57520),
            StringLookup.bkk("", 58020),
            StringLookup.bkk("", 62775)});
                  this.Column2.Name = "Column2";
                  // 
                  // Column3
                  // 
                  this.Column3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
                  resources.ApplyResources(this.Column3, "Column3");
                  this.Column3.Name = "Column3";
                  // 
                  // label1
                  // 
                  resources.ApplyResources(this.label1, "label1");
                  this.label1.Name = "label1";
                  // 
                  // label10
                  // 
                  resources.ApplyResources(this.label10, "label10");
                  this.label10.Name = "label10";
                  // 
                  // grdTypesVPFFeatures
                  // 
                  resources.ApplyResources(this.grdTypesVPFFeatures, "grdTypesVPFFeatures");
                  this.grdTypesVPFFeatures.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
                  this.grdTypesVPFFeatures.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column8,
            this.Column9});
                  this.grdTypesVPFFeatures.Name = "grdTypesVPFFeatures";
                  // 
                  // Column8
                  // 
                  resources.ApplyResources(this.Column8, "Column8");
                  this.Column8.Items.AddRange(new object[] {
            StringLookup.bkk("", 63569),
            StringLookup.bkk("", 61448),
            StringLookup.bkk("", 59435),
            StringLookup.bkk("", 60172),
            StringLookup.bkk("", 60962)});
                  this.Column8.Name = "Column8";
                  // 
                  // Column9
                  // 
                  this.Column9.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
                  resources.ApplyResources(this.Column9, "Column9");
                  this.Column9.Name = "Column9";
                  // 
                  // DataOrganizationGeneralPanel
                  // 
                  resources.ApplyResources(this, "$this");
                  this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                  this.Controls.Add(this.grdTypesVPFFeatures);
                  this.Controls.Add(this.grdTypesSDTS);
                  this.Controls.Add(this.label10);
                  this.Controls.Add(this.label1);
                  this.Controls.Add(this.grdTypesVPF);
                  this.Controls.Add(this.lblTypesSDTS);
                  this.Controls.Add(this.grpVariety);
                  this.Name = "DataOrganizationGeneralPanel";
                  this.grpVariety.ResumeLayout(false);
                  this.grpVariety.PerformLayout();
                  ((System.ComponentModel.ISupportInitialize)(this.grdTypesVPF)).EndInit();
                  ((System.ComponentModel.ISupportInitialize)(this.grdTypesSDTS)).EndInit();
                  ((System.ComponentModel.ISupportInitialize)(this.grdTypesVPFFeatures)).EndInit();
                  this.ResumeLayout(false);
                  this.PerformLayout();

              }
          #endregion
    }
}
