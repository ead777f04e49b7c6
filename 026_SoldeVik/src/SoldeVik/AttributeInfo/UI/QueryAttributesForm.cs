/*
 * Dialog for building an attribute query on the table held by a related-table manager and choosing
 * how the result combines with the current selection. On load it fills the mode combo box and
 * creates an ESRI query property page bound to the table. It copies each field's info from the
 * manager into the page and activates the page inside the form's window. OK raises
 * SelectionRequested with the page's current filter and the chosen mode without closing the
 * dialog; Close deactivates the page and then closes the form.
 */
using System;
using System.Windows.Forms;
using SoldeVik.Utils.UI;
using IxdaVan;

namespace SoldeVik.AttributeInfo.UI
{
    internal class QueryAttributesForm : Form
    {
        /// <summary>
        /// Created in OnLoad, so it is null until the form has loaded, and both button handlers
        /// depend on it.
        /// </summary>
        private ESRI.ArcGIS.GeoDatabaseUI.IQueryPropertyPage qpp;
        private readonly global::AttributeTable.RelatedTableManager tableManager;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label FirstLabel;
        private System.Windows.Forms.Label SecondLabel;
        private System.Windows.Forms.ComboBox SelectionResult;
        private System.Windows.Forms.Button OkButton;
        private System.Windows.Forms.Button CloseButton;

        /// <summary>
        /// Raised on each OK click with the page's filter and the selected mode.
        /// </summary>
        public event EventHandler<global::AttributeTable.SelectionEventArgs> SelectionRequested;

        public QueryAttributesForm(global::AttributeTable.RelatedTableManager tableManager)
        {
            this.tableManager = tableManager;
            InitializeComponent();
        }

        private void Close_Click(object sender, EventArgs e)
        {
            ((IPropertyPage)qpp).Deactivate();
            Close();
        }

        /// <summary>
        /// Forza la ricerca attributi e ne notifica il filtro
        /// </summary>
        private void Ok_Click(object sender, EventArgs e)
        {
            // Copying the delegate to a local means a subscriber that detaches between the null
            // check and the call cannot cause a null invocation.
            var handler = SelectionRequested;

            if (handler != null)
            {
                // Passa il risultato dell'interrogazione sugli attributi via eventargs
                handler(this, new global::AttributeTable.SelectionEventArgs(qpp.QueryFilter, (ESRI.ArcGIS.Carto.esriSelectionResultEnum)SelectionResult.SelectedValue));
            }
        }

        //<summary>
        //Raises the System.Windows.Forms.Form.Load event
        //</summary>
        //<param name="e">An System.EventArgs that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            InitGuiControls();
            this.Text = string.Format(SoldeVik.AttributeInfo.Properties.Resources.QueryAttributesForm_SelectByAttributesFrom, tableManager.DatasetName);

            qpp = new ESRI.ArcGIS.GeoDatabaseUI.QueryPropertyPageClass()
            {
                Table = tableManager.Table,
                ExpressionLabel = string.Format(StringLookup.Decrypt("", 63027), tableManager.DatasetName)
            };

            ESRI.ArcGIS.GeoDatabaseUI.IQueryPropertyPageFieldInfo qppFieldInfo = (ESRI.ArcGIS.GeoDatabaseUI.IQueryPropertyPageFieldInfo)qpp;
            // Walks the first FieldCount fields and pairs field i of the table with the manager's
            // info at index i, so the manager's indexes must follow the table's field order.
            for (int i = 0; i < tableManager.FieldCount; i++)
            {
                string fieldName = tableManager.Table.Fields.get_Field(i).Name;
                ESRI.ArcGIS.Geodatabase.IFieldInfo fieldInfo = tableManager.GetFieldInfo(i);
                qppFieldInfo.SetFieldInfo(fieldName, fieldInfo);
            }

            // Area in the form's window where the page is drawn: 354 wide (368 - 14) by 371 high
            // (428 - 57).
            ESRI.ArcGIS.Display.tagRECT rect = new ESRI.ArcGIS.Display.tagRECT();
            rect.left = 14;
            rect.right = 368;
            rect.top = 57;
            rect.bottom = 428;
            ((IPropertyPage)qpp).Activate(this.Handle, ref rect, 0);

            ((IPropertyPage)qpp).Show(5);
        }

        private void InitGuiControls()
        {
            // Each item pairs an esriSelectionResultEnum key with a localized label, and the key
            // is what Ok_Click reads back through SelectedValue.
            var list = new System.Collections.Generic.List<Independent.Entities.ComboBoxItem>() {
                new Independent.Entities.ComboBoxItem() { Key = ESRI.ArcGIS.Carto.esriSelectionResultEnum.esriSelectionResultNew, Value = SoldeVik.AttributeInfo.Properties.Resources.QueryAttributesForm_SelectionResult_CreateNewSelection},
                new Independent.Entities.ComboBoxItem() { Key = ESRI.ArcGIS.Carto.esriSelectionResultEnum.esriSelectionResultAdd, Value =  SoldeVik.AttributeInfo.Properties.Resources.QueryAttributesForm_SelectionResult_AddToCurrent },
                new Independent.Entities.ComboBoxItem() { Key = ESRI.ArcGIS.Carto.esriSelectionResultEnum.esriSelectionResultSubtract, Value = SoldeVik.AttributeInfo.Properties.Resources.QueryAttributesForm_SelectionResult_RemoveFromCurrent },
                new Independent.Entities.ComboBoxItem() { Key = ESRI.ArcGIS.Carto.esriSelectionResultEnum.esriSelectionResultAnd, Value = SoldeVik.AttributeInfo.Properties.Resources.QueryAttributesForm_SelectionResult_SelectFromCurrent }
            };

            SelectionResult.DataSource = list;
            // The display and value member names come from lambda expressions over ComboBoxItem,
            // so the bindings follow its Value and Key members.
            SelectionResult.DisplayMember = SoldeVik.Utils.Configurator.ReflectionUtils.GetName(()=> ((Independent.Entities.ComboBoxItem)null).Value);
            SelectionResult.ValueMember = SoldeVik.Utils.Configurator.ReflectionUtils.GetName(()=> ((Independent.Entities.ComboBoxItem)null).Key);

            ComboBoxUtils.AdjustDropDownWidthByItems(SelectionResult);

            // Set after ValueMember so the match is made on the key, which makes a new selection
            // the default.
            SelectionResult.SelectedValue = ESRI.ArcGIS.Carto.esriSelectionResultEnum.esriSelectionResultNew;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each control takes its layout and text from the form's resources, and the two buttons
        /// are wired to Ok_Click and Close_Click.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QueryAttributesForm));
            this.FirstLabel = new System.Windows.Forms.Label();
            this.SecondLabel = new System.Windows.Forms.Label();
            this.SelectionResult = new System.Windows.Forms.ComboBox();
            this.OkButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // FirstLabel
            // 
            resources.ApplyResources(this.FirstLabel, StringLookup.Decrypt("", 58899));
            this.FirstLabel.Name = StringLookup.Decrypt("", 58899);
            // 
            // SecondLabel
            // 
            resources.ApplyResources(this.SecondLabel, StringLookup.Decrypt("", 62120));
            this.SecondLabel.Name = StringLookup.Decrypt("", 62120);
            // 
            // SelectionResult
            // 
            resources.ApplyResources(this.SelectionResult, StringLookup.Decrypt("", 62454));
            this.SelectionResult.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SelectionResult.FormattingEnabled = true;
            this.SelectionResult.Name = StringLookup.Decrypt("", 62454);
            // 
            // OkButton
            // 
            resources.ApplyResources(this.OkButton, StringLookup.Decrypt("", 60595));
            this.OkButton.Name = StringLookup.Decrypt("", 60595);
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new System.EventHandler(this.Ok_Click);
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, StringLookup.Decrypt("", 63689));
            this.CloseButton.Name = StringLookup.Decrypt("", 63689);
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.Close_Click);
            // 
            // QueryAttributesForm
            // 
            resources.ApplyResources(this, StringLookup.Decrypt("", 60922));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.SelectionResult);
            this.Controls.Add(this.SecondLabel);
            this.Controls.Add(this.FirstLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringLookup.Decrypt("", 58846);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
