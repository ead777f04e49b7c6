/*
 * Edits one contact record in a form: SetMetadata copies a ContactInfoData into text boxes, a pair
 * of radio buttons and two grids, and GetMetadata builds a new ContactInfoData from whatever the
 * controls hold at that moment. The phone grid stores each value in its own row, tagged by one of
 * four combo items whose index picks the target list. The address grid flattens each address
 * record into one row per address line, and GetMetadata merges rows back into records. Handlers
 * attached in the constructor report edits through ControlContentChanged and mark required fields
 * that are empty with error icons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using MetadataEditor.AL.Data;
using MetadataEditor.AL;
using Metadata.Standards.FGDC.Properties;
using Metadata.Standards.FGDC;
using MetadataEditor.Common.Utils;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;

namespace MetadataEditor.UI.Panels
{
    /// <summary>
    /// The panel keeps no data of its own besides its controls, so the controls are the only state
    /// shared by SetMetadata and GetMetadata.
    /// </summary>
    [MetadataPanel("Contacts")]
    public class ContactInfoPanel : MetadataPanel
    {
        #region Fields
        private IContainer components;
        private TextBox txtPosition;
        private GroupBox grpPersonOrganization;
        private RadioButton radOrganization;
        private RadioButton radIndividual;
        private TextBox txtOrganization;
        private TextBox txtIndividual;
        private Label lblPosition;
        private ErrorProvider errorProvider1;
        private Label label7;
        private DataGridView dgvPhone;
        private DataGridView dgvAddress;
        private Label label8;
        private Label label9;
        private TextBox txtHours;
        private Label label10;
        private TextBox txtInstructions;
        private DataGridViewTextBoxColumn addrType;
        private DataGridViewTextBoxColumn country;
        private DataGridViewTextBoxColumn state;
        private DataGridViewTextBoxColumn city;
        private DataGridViewTextBoxColumn address;
        private DataGridViewTextBoxColumn zipCode;
        /// <summary>
        /// The order of this column's four Items is the mapping used in both directions: 0 is
        /// Cntvoice, 1 is Cntfax, 2 is Cntemail and 3 is Cnttdd. Reordering the items in the
        /// resources would put values into the wrong lists.
        /// </summary>
        private DataGridViewComboBoxColumn cnttype;
        private DataGridViewTextBoxColumn phoneNumber;
        #endregion

        #region Constructor

        public ContactInfoPanel()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because it subscribes to controls that only
            // exist once that method has created them.
            InitializeEventHandlers();
        }

        #endregion

        #region Methods
        public override Type DataType
        {
            get { return typeof(ContactInfoData); }
        }

        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetContactInfoData();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            // A value that is not a ContactInfoData reaches the manager as null, because of the as
            // cast.
            manager.SetContactInfoData(data as ContactInfoData);
        }

        public override void InitHelpProvider(HelpProvider helper)
        {
            // Fails fast on null, before any control is touched.
            if (helper == null) throw new ArgumentNullException("helper");
            Gui.InitHelpText(helper, radIndividual, Resources.LocalizedText62790);
            Gui.InitHelpText(helper, radOrganization, Resources.LocalizedText63717);
            Gui.InitHelpText(helper, txtIndividual, Resources.LocalizedText61746);
            Gui.InitHelpText(helper, txtOrganization, Resources.LocalizedText58376);
            Gui.InitHelpText(helper, lblPosition, txtPosition, Resources.LocalizedText57467);
            Gui.InitHelpText(helper, label9, txtHours, Resources.LocalizedText57487);
            Gui.InitHelpText(helper, label10, txtInstructions, Resources.LocalizedText58184);
            Gui.InitHelpText(helper, label7, Resources.LocalizedText57821);
            Gui.InitHelpText(helper, label8, Resources.LocalizedText59217);
            // The array holds six entries, one for each of the six address columns. The phone grid
            // below gets two entries for its two columns.
            Gui.InitHelpText(helper, dgvAddress, Resources.LocalizedText59217,
                             new string[] {
                                 Resources.LocalizedText58643,
                                 Resources.LocalizedText59379,
                                 Resources.LocalizedText63641,
                                 Resources.LocalizedText61511,
                                 Resources.LocalizedText62812,
                                 Resources.LocalizedText61818 });
            Gui.InitHelpText(helper, dgvPhone, Resources.LocalizedText57821,
                             new string[] {
                                 Resources.LocalizedText63370,
                                 Resources.LocalizedText60806 });
        }

        public override void SetMetadata(AbstractData data)
        {
            if (data == null) return;
            // A value of another type becomes null here, so the overload returns without changing
            // any control.
            SetMetadata(data as ContactInfoData);
        }

        public void SetMetadata(ContactInfoData data)
        {
            if (data == null) return;
            try
            {
                // Loading happens between BeginInitMetadata and EndInitMetadata. The finally block
                // still ends the bracket and resets IsDataDirty if a step throws partway through.
                BeginInitMetadata();
                txtInstructions.Text = data.Cntinst;
                txtIndividual.Text = data.Cntper;
                txtPosition.Text = data.Cntpos;
                txtHours.Text = data.Hours;
                txtOrganization.Text = data.Cntorg;

                // Only IsCntorgp is read, so data with neither flag set loads with the individual
                // option selected.
                if (data.IsCntorgp)
                {
                    radOrganization.Checked = true;
                }
                else
                {
                    radIndividual.Checked = true;
                }

                // Clearing first stops rows from a previous load from piling up. All voice rows
                // come first, then fax, email and TDD rows.
                dgvPhone.Rows.Clear();
                foreach (var voice in data.Cntvoice)
                {
                    dgvPhone.Rows.Add(cnttype.Items[0], voice);
                }
                foreach (var fax in data.Cntfax)
                {
                    dgvPhone.Rows.Add(cnttype.Items[1], fax);
                }
                foreach (var email in data.Cntemail)
                {
                    dgvPhone.Rows.Add(cnttype.Items[2], email);
                }
                foreach (var tdd in data.Cnttdd)
                {
                    dgvPhone.Rows.Add(cnttype.Items[3], tdd);
                }
                dgvAddress.Rows.Clear();
                // A record with two Addresses produces two rows that repeat its type, country,
                // state, city and postal values. GetMetadata merges those rows back into one
                // record.
                foreach (var addrdata in data.Cntaddr)
                {
                    foreach (var addr in addrdata.Addresses)
                    {
                        dgvAddress.Rows.Add(addrdata.Addrtype, addrdata.Country, addrdata.State, addrdata.City, 
                                            addr, 
                                            addrdata.Postal);
                    }
                }
            }
            finally
            {
                IsDataDirty = false;
                EndInitMetadata();
            }

        }


        public override AbstractData GetMetadata()
        {
            // Each call returns a fresh object, so later edits in the panel never change a result
            // already handed out.
            ContactInfoData data = new ContactInfoData();

            data.Cntinst = txtInstructions.Text;
            // Both flags come from radio buttons in one group box, so at most one of them is true.
            data.IsCntperp = radIndividual.Checked;
            data.Cntper = txtIndividual.Text;
            data.Cntpos = txtPosition.Text;
            data.Hours = txtHours.Text;
            data.IsCntorgp = radOrganization.Checked;
            data.Cntorg = txtOrganization.Text;

           
            // Rows with an empty type or value are skipped, which includes the grid's blank
            // new-row placeholder. A type text that matches none of the four combo items is
            // dropped silently.
            foreach (DataGridViewRow row in dgvPhone.Rows)
            {
                string type = row.Cells[0].Value as string;
                string value = row.Cells[1].Value as string;
                if (type != null && value != null)
                {
                    if (type.Equals(cnttype.Items[0]))
                    {
                        data.Cntvoice.Add(value);
                    }
                    else if (type.Equals(cnttype.Items[1]))
                    {
                        data.Cntfax.Add(value);
                    } 
                    else if (type.Equals(cnttype.Items[2]))
                    {
                        data.Cntemail.Add(value);
                    } 
                    else if (type.Equals(cnttype.Items[3]))
                    {
                        data.Cnttdd.Add(value);
                    }
                }
            }

            foreach (DataGridViewRow row in dgvAddress.Rows)
            {
                // These are direct casts, unlike the as casts in the phone loop, so a cell must
                // hold a string or null.
                string addrType = (string) row.Cells[0].Value;
                string country = (string) row.Cells[1].Value;
                string state = (string) row.Cells[2].Value;
                string city = (string)row.Cells[3].Value;
                string address = (string) row.Cells[4].Value;
                string zipCode = (string) row.Cells[5].Value;

                // Country is the only column allowed to be null here. A row with a null country
                // still forms its own record.
                if (addrType!=null && state!=null && city!=null && address !=null && zipCode!=null)
                {
                    // Rows are merged when type, country, state, city and postal all match. For
                    // example, two rows that differ only in address ("1 A St" and "2 B St")
                    // produce one CntaddrData whose Addresses lists both, in row order.
                    Predicate<CntaddrData> predicate = (o) => (o.Postal == zipCode) && (o.City == city)
                        && (o.State == state) && (o.Country == country) && (o.Addrtype == addrType);
                    var addrdata = data.Cntaddr.Find(predicate);
                    if (addrdata == null)
                    {
                        addrdata = new CntaddrData();
                        addrdata.Country = country;
                        addrdata.City = city;
                        addrdata.State = state;
                        addrdata.Addrtype = addrType;
                        addrdata.Postal = zipCode;
                        data.Cntaddr.Add(addrdata);
                    }
                    addrdata.Addresses.Add(address);
                }

            }

            return data;
        }

        #region 事件
        /// <summary>
        /// Runs on CurrentCellDirtyStateChanged. It ignores the event raised when a cell becomes
        /// dirty during typing and reports a change only once the edit is committed: the cell is
        /// then clean and its edited value equals its stored value.
        /// </summary>
        private void ControlAnyEvent_Changed(object sender, EventArgs e)
        {
            DataGridView dgv = (DataGridView)sender;
            if (!dgv.IsCurrentCellDirty && dgv.CurrentCell != null &&
                (object.Equals(dgv.CurrentCell.EditedFormattedValue, 
                   dgv.CurrentCell.Value)))
            {
                ControlContentChanged(sender, e);
            }
        }

        /// <summary>
        /// Shared by the radio buttons' CheckedChanged and the two name boxes' Validating events.
        /// It flags the box for the selected option when that box is empty and clears any error on
        /// the other box. It never cancels validation, so focus can still leave an empty box.
        /// </summary>
        private void OnCntorgpChanged(Object sender, EventArgs e)
        {
            bool isPerp = radIndividual.Checked;
            if (isPerp)
            {
                if (string.IsNullOrEmpty(txtIndividual.Text))
                {
                    errorProvider1.SetError(txtIndividual, Resources.LocalizedText37);
                }
                else
                {
                    // The error is cleared only if one is set, which avoids needless updates to
                    // the error provider.
                    if (!string.IsNullOrEmpty(errorProvider1.GetError(txtIndividual)))
                    {
                        errorProvider1.SetError(txtIndividual, "");
                    }
                }
                if (!string.IsNullOrEmpty(errorProvider1.GetError(txtOrganization)))
                {
                    errorProvider1.SetError(txtOrganization, "");
                }
            }
            else
            {
                // If neither radio button is checked, both errors stay as they were.
                if (radOrganization.Checked)
                {
                    if (string.IsNullOrEmpty(txtOrganization.Text))
                    {
                        errorProvider1.SetError(txtOrganization, Resources.LocalizedText37);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(errorProvider1.GetError(txtOrganization)))
                        {
                            errorProvider1.SetError(txtOrganization, "");
                        }
                    }
                    if (!string.IsNullOrEmpty(errorProvider1.GetError(txtIndividual)))
                    {
                        errorProvider1.SetError(txtIndividual, "");
                    }
                }
            }


        }

        private void OnValidatingDataGridViewAddress(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Country (column 1) and address (column 4) are exempt from the non-empty check. Every
            // other address column shows an error when left empty.
            if (e.ColumnIndex == 1 || e.ColumnIndex == 4) return;
            DataGridViewCell cell = dgvAddress.Rows[e.RowIndex].Cells[e.ColumnIndex];
            if (string.IsNullOrEmpty(e.FormattedValue as string))
            {
                cell.ErrorText = Resources.LocalizedText37;
            }
            else
            {
                if (!string.IsNullOrEmpty(cell.ErrorText))
                {
                    cell.ErrorText = "";
                }
            }
        }

        private void OnValidatingDataGridViewPhone(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Both phone columns are required. As in the address grid, only ErrorText is set and
            // e.Cancel is left alone, so the user can still leave an empty cell.
            DataGridViewCell cell = dgvPhone.Rows[e.RowIndex].Cells[e.ColumnIndex];
            if (string.IsNullOrEmpty(e.FormattedValue as string))
            {
                cell.ErrorText = Resources.LocalizedText37;
            }
            else
            {
                if (!string.IsNullOrEmpty(cell.ErrorText))
                {
                    cell.ErrorText = "";
                }
            }
        }

        /// <summary>
        /// Text boxes and radio buttons report every change, and the grids report rows being added
        /// or removed. Edits to grid cells are reported instead through ControlAnyEvent_Changed,
        /// once each edit is committed.
        /// </summary>
        private void InitializeEventHandlers()
        {
            txtIndividual.TextChanged += new EventHandler(ControlContentChanged);
            radOrganization.CheckedChanged += new EventHandler(ControlContentChanged);
            txtPosition.TextChanged += new EventHandler(ControlContentChanged);
            txtOrganization.TextChanged += new EventHandler(ControlContentChanged);
            txtInstructions.TextChanged += new EventHandler(ControlContentChanged);
            txtHours.TextChanged += new EventHandler(ControlContentChanged);
            radIndividual.CheckedChanged += new EventHandler(ControlContentChanged);
            dgvPhone.RowsAdded += new DataGridViewRowsAddedEventHandler(ControlContentChanged);
            dgvPhone.RowsRemoved += new DataGridViewRowsRemovedEventHandler(ControlContentChanged);
            dgvPhone.CurrentCellDirtyStateChanged += ControlAnyEvent_Changed;
            dgvAddress.CurrentCellDirtyStateChanged += ControlAnyEvent_Changed;
            dgvAddress.RowsAdded += new DataGridViewRowsAddedEventHandler(ControlContentChanged);
            dgvAddress.RowsRemoved += new DataGridViewRowsRemovedEventHandler(ControlContentChanged);
        }
        #endregion
        #endregion
        #region Windows 窗体设计器生成的代码

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components owns errorProvider1, so disposing it also releases the error provider.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContactInfoPanel));
            this.txtIndividual = new System.Windows.Forms.TextBox();
            this.grpPersonOrganization = new System.Windows.Forms.GroupBox();
            this.txtOrganization = new System.Windows.Forms.TextBox();
            this.txtPosition = new System.Windows.Forms.TextBox();
            this.radIndividual = new System.Windows.Forms.RadioButton();
            this.radOrganization = new System.Windows.Forms.RadioButton();
            this.lblPosition = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.label7 = new System.Windows.Forms.Label();
            this.dgvAddress = new System.Windows.Forms.DataGridView();
            this.addrType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.country = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.state = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.city = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.address = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.zipCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label8 = new System.Windows.Forms.Label();
            this.dgvPhone = new System.Windows.Forms.DataGridView();
            this.cnttype = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.phoneNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label9 = new System.Windows.Forms.Label();
            this.txtHours = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.txtInstructions = new System.Windows.Forms.TextBox();
            this.grpPersonOrganization.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPhone)).BeginInit();
            this.SuspendLayout();
            // 
            // txtIndividual
            // 
            resources.ApplyResources(this.txtIndividual, "txtIndividual");
            this.errorProvider1.SetIconAlignment(this.txtIndividual, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtIndividual.IconAlignment"))));
            this.txtIndividual.Name = "txtIndividual";
            this.txtIndividual.Validating += new System.ComponentModel.CancelEventHandler(this.OnCntorgpChanged);
            // 
            // grpPersonOrganization
            // 
            this.grpPersonOrganization.Controls.Add(this.txtOrganization);
            this.grpPersonOrganization.Controls.Add(this.txtIndividual);
            this.grpPersonOrganization.Controls.Add(this.radOrganization);
            this.grpPersonOrganization.Controls.Add(this.radIndividual);
            resources.ApplyResources(this.grpPersonOrganization, "grpPersonOrganization");
            this.grpPersonOrganization.Name = "grpPersonOrganization";
            this.grpPersonOrganization.TabStop = false;
            // 
            // txtOrganization
            // 
            resources.ApplyResources(this.txtOrganization, "txtOrganization");
            this.errorProvider1.SetIconAlignment(this.txtOrganization, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtOrganization.IconAlignment"))));
            this.txtOrganization.Name = "txtOrganization";
            this.txtOrganization.Validating += new System.ComponentModel.CancelEventHandler(this.OnCntorgpChanged);
            // 
            // txtPosition
            // 
            resources.ApplyResources(this.txtPosition, "txtPosition");
            this.txtPosition.AcceptsTab = true;
            this.txtPosition.Name = "txtPosition";
            // 
            // radIndividual
            // 
            resources.ApplyResources(this.radIndividual, "radIndividual");
            this.radIndividual.Checked = true;
            this.radIndividual.Name = "radIndividual";
            this.radIndividual.TabStop = true;
            this.radIndividual.UseVisualStyleBackColor = true;
            this.radIndividual.CheckedChanged += new System.EventHandler(this.OnCntorgpChanged);
            // 
            // radOrganization
            // 
            resources.ApplyResources(this.radOrganization, "radOrganization");
            this.radOrganization.Name = "radOrganization";
            this.radOrganization.UseVisualStyleBackColor = true;
            this.radOrganization.CheckedChanged += new System.EventHandler(this.OnCntorgpChanged);
            // 
            // lblPosition
            // 
            resources.ApplyResources(this.lblPosition, "lblPosition");
            this.lblPosition.Name = "lblPosition";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // dgvAddress
            // 
            this.dgvAddress.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvAddress.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.addrType,
            this.country,
            this.state,
            this.city,
            this.address,
            this.zipCode});
            resources.ApplyResources(this.dgvAddress, "dgvAddress");
            this.dgvAddress.Name = "dgvAddress";
            this.dgvAddress.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.OnValidatingDataGridViewAddress);
            // 
            // addrType
            // 
            resources.ApplyResources(this.addrType, "addrType");
            this.addrType.Name = "addrType";
            // 
            // country
            // 
            resources.ApplyResources(this.country, "country");
            this.country.Name = "country";
            // 
            // state
            // 
            resources.ApplyResources(this.state, "state");
            this.state.Name = "state";
            // 
            // city
            // 
            resources.ApplyResources(this.city, "city");
            this.city.Name = "city";
            // 
            // address
            // 
            resources.ApplyResources(this.address, "address");
            this.address.Name = "address";
            // 
            // zipCode
            // 
            resources.ApplyResources(this.zipCode, "zipCode");
            this.zipCode.Name = "zipCode";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // dgvPhone
            // 
            this.dgvPhone.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvPhone.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.cnttype,
            this.phoneNumber});
            resources.ApplyResources(this.dgvPhone, "dgvPhone");
            this.dgvPhone.Name = "dgvPhone";
            this.dgvPhone.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.OnValidatingDataGridViewPhone);
            // 
            // cnttype
            // 
            this.cnttype.DisplayStyleForCurrentCellOnly = true;
            this.cnttype.FillWeight = 180F;
            resources.ApplyResources(this.cnttype, "cnttype");
            this.cnttype.Items.AddRange(new object[] {
            resources.GetString("cnttype.Items"),
            resources.GetString("cnttype.Items1"),
            resources.GetString("cnttype.Items2"),
            resources.GetString("cnttype.Items3")});
            this.cnttype.Name = "cnttype";
            // 
            // phoneNumber
            // 
            this.phoneNumber.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.phoneNumber, "phoneNumber");
            this.phoneNumber.Name = "phoneNumber";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // txtHours
            // 
            resources.ApplyResources(this.txtHours, "txtHours");
            this.txtHours.AcceptsTab = true;
            this.txtHours.Name = "txtHours";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // txtInstructions
            // 
            resources.ApplyResources(this.txtInstructions, "txtInstructions");
            this.txtInstructions.AcceptsTab = true;
            this.txtInstructions.Name = "txtInstructions";
            // 
            // ContactInfoPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label10);
            this.Controls.Add(this.txtInstructions);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.txtHours);
            this.Controls.Add(this.dgvPhone);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.dgvAddress);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.lblPosition);
            this.Controls.Add(this.grpPersonOrganization);
            this.Controls.Add(this.txtPosition);
            this.Name = "ContactInfoPanel";
            this.grpPersonOrganization.ResumeLayout(false);
            this.grpPersonOrganization.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPhone)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion
    }
}
