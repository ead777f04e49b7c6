/*
 * Edits a CI_Address as a user control: five text boxes hold the single-valued fields and a
 * one-column grid holds the list of email addresses. SetMetadata copies an address into the
 * controls, and GetMetadata builds a new address from them, so the controls are the only state
 * kept between those two calls. SubscribeToChangeData lets an owner hear about each edit, and
 * InitHelpProvider attaches help text to each label and input pair.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using MetadataEditor.Common.Utils;
using Metadata.Standards.NAP.AL;

namespace Metadata.Standards.NAP.UI.Panels
{
    public class AddressPanel : UserControl
    {
        private IContainer components;
        private Label lblDeliveryPoint;
        private TextBox txbDeliveryPoint;
        private TextBox txbCity;
        private Label lblCity;
        private TextBox txbAdminArea;
        private Label lblAdminArea;
        private TextBox txbPostalCode;
        private Label lblPostalCode;
        private TextBox txbCountry;
        private Label lblCountry;
        private Label lblEmail;
        private DataGridView dgvEmail;
        private DataGridViewTextBoxColumn colEmail;

        public AddressPanel()
        {
            InitializeComponent();
        }

        public void Clear()
        {
            this.txbDeliveryPoint.Text = string.Empty;
            this.txbCity.Text = string.Empty;
            this.txbAdminArea.Text = string.Empty;
            this.txbPostalCode.Text = string.Empty;
            this.txbCountry.Text = string.Empty;
            this.dgvEmail.Rows.Clear();
        }

        /// <summary>
        /// Throws on a null address rather than clearing the panel. The grid is emptied first so
        /// that emails from a previously shown address are replaced, not appended. If
        /// SubscribeToChangeData was called earlier, these assignments can raise the change
        /// handler.
        /// </summary>
        public void SetMetadata(CI_Address data)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            this.txbDeliveryPoint.Text = (string)data.DeliveryPoint;
            this.txbCity.Text = (string)data.City;
            this.txbAdminArea.Text = (string)data.AdministrativeArea;
            this.txbPostalCode.Text = (string)data.PostalCode;
            this.txbCountry.Text = (string)data.Country;
            this.dgvEmail.Rows.Clear();
            // Adds one grid row per email entry, in list order, with its Value string in the only
            // column.
            foreach (NapString deliveryPoint in data.ElectronicMailAddress)
                this.dgvEmail.Rows.Add(deliveryPoint.Value);
        }

        /// <summary>
        /// Returns a fresh CI_Address each time, so edits reach the object given to SetMetadata
        /// only if the caller stores this result. Each text box is converted as it stands,
        /// including empty text.
        /// </summary>
        public CI_Address GetMetadata()
        {
            var data = new CI_Address();
            data.DeliveryPoint = (NapString)this.txbDeliveryPoint.Text;
            data.City = (NapString)this.txbCity.Text;
            data.AdministrativeArea = (NapString)this.txbAdminArea.Text;
            data.PostalCode = (NapString)this.txbPostalCode.Text;
            data.Country = (NapString)this.txbCountry.Text;
            foreach (DataGridViewRow row in this.dgvEmail.Rows)
            {
                // Skips the grid's trailing placeholder row for new input, which holds no entered
                // email. A cell whose value is not a string is passed to the conversion as null.
                if (!row.IsNewRow)
                    data.ElectronicMailAddress.Add((NapString)(row.Cells[0].Value as string));
            }
            return data;
        }

        public void InitHelpProvider(HelpProvider helper)
        {
            Gui.InitHelpText(helper, lblDeliveryPoint, this.txbDeliveryPoint, "A unique address identifier.");
            Gui.InitHelpText(helper, lblCity, this.txbCity, "The city of the location.");
            Gui.InitHelpText(helper, lblAdminArea, this.txbAdminArea, "The state, province of the location.");
            Gui.InitHelpText(helper, lblPostalCode, this.txbPostalCode, "The ZIP or other postal code.");
            Gui.InitHelpText(helper, lblCountry, this.txbCountry, "The country of the physical address.");
            Gui.InitHelpText(helper, lblEmail, this.dgvEmail, "The email address of the contact.");
        }

        /// <summary>
        /// The text boxes raise TextChanged with the plain EventHandler type. The grid events use
        /// their own delegate types, so handler.Invoke is passed as a method group, and its
        /// (object, EventArgs) signature fits each of them. Subscribing twice makes the handler run
        /// twice for each change.
        /// </summary>
        public void SubscribeToChangeData(EventHandler handler)
        {
            this.txbDeliveryPoint.TextChanged += handler;
            this.txbCity.TextChanged += handler;
            this.txbAdminArea.TextChanged += handler;
            this.txbPostalCode.TextChanged += handler;
            this.txbCountry.TextChanged += handler;
            this.dgvEmail.RowsAdded += handler.Invoke;
            this.dgvEmail.RowsRemoved += handler.Invoke;
            this.dgvEmail.CellValueChanged += handler.Invoke;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddressPanel));
            this.lblDeliveryPoint = new System.Windows.Forms.Label();
            this.txbDeliveryPoint = new System.Windows.Forms.TextBox();
            this.txbCity = new System.Windows.Forms.TextBox();
            this.lblCity = new System.Windows.Forms.Label();
            this.txbAdminArea = new System.Windows.Forms.TextBox();
            this.lblAdminArea = new System.Windows.Forms.Label();
            this.txbPostalCode = new System.Windows.Forms.TextBox();
            this.lblPostalCode = new System.Windows.Forms.Label();
            this.txbCountry = new System.Windows.Forms.TextBox();
            this.lblCountry = new System.Windows.Forms.Label();
            this.lblEmail = new System.Windows.Forms.Label();
            this.dgvEmail = new System.Windows.Forms.DataGridView();
            this.colEmail = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvEmail)).BeginInit();
            this.SuspendLayout();
            // 
            // lblDeliveryPoint
            // 
            resources.ApplyResources(this.lblDeliveryPoint, "lblDeliveryPoint");
            this.lblDeliveryPoint.Name = "lblDeliveryPoint";
            // 
            // txbDeliveryPoint
            // 
            resources.ApplyResources(this.txbDeliveryPoint, "txbDeliveryPoint");
            this.txbDeliveryPoint.Name = "txbDeliveryPoint";
            // 
            // txbCity
            // 
            resources.ApplyResources(this.txbCity, "txbCity");
            this.txbCity.Name = "txbCity";
            // 
            // lblCity
            // 
            resources.ApplyResources(this.lblCity, "lblCity");
            this.lblCity.Name = "lblCity";
            // 
            // txbAdminArea
            // 
            resources.ApplyResources(this.txbAdminArea, "txbAdminArea");
            this.txbAdminArea.Name = "txbAdminArea";
            // 
            // lblAdminArea
            // 
            resources.ApplyResources(this.lblAdminArea, "lblAdminArea");
            this.lblAdminArea.Name = "lblAdminArea";
            // 
            // txbPostalCode
            // 
            resources.ApplyResources(this.txbPostalCode, "txbPostalCode");
            this.txbPostalCode.Name = "txbPostalCode";
            // 
            // lblPostalCode
            // 
            resources.ApplyResources(this.lblPostalCode, "lblPostalCode");
            this.lblPostalCode.Name = "lblPostalCode";
            // 
            // txbCountry
            // 
            resources.ApplyResources(this.txbCountry, "txbCountry");
            this.txbCountry.Name = "txbCountry";
            // 
            // lblCountry
            // 
            resources.ApplyResources(this.lblCountry, "lblCountry");
            this.lblCountry.Name = "lblCountry";
            // 
            // lblEmail
            // 
            resources.ApplyResources(this.lblEmail, "lblEmail");
            this.lblEmail.Name = "lblEmail";
            // 
            // dgvEmail
            // 
            resources.ApplyResources(this.dgvEmail, "dgvEmail");
            this.dgvEmail.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvEmail.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colEmail});
            this.dgvEmail.MultiSelect = false;
            this.dgvEmail.Name = "dgvEmail";
            this.dgvEmail.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // colEmail
            // 
            this.colEmail.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.colEmail, "colEmail");
            this.colEmail.Name = "colEmail";
            // 
            // AddressPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgvEmail);
            this.Controls.Add(this.lblEmail);
            this.Controls.Add(this.txbCountry);
            this.Controls.Add(this.lblCountry);
            this.Controls.Add(this.txbPostalCode);
            this.Controls.Add(this.lblPostalCode);
            this.Controls.Add(this.txbAdminArea);
            this.Controls.Add(this.lblAdminArea);
            this.Controls.Add(this.txbCity);
            this.Controls.Add(this.lblCity);
            this.Controls.Add(this.txbDeliveryPoint);
            this.Controls.Add(this.lblDeliveryPoint);
            this.Name = "AddressPanel";
            ((System.ComponentModel.ISupportInitialize)(this.dgvEmail)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
