/*
 * Shows a list of strings as rows of a one-column grid and reads them back. SetMetadata replaces
 * the rows from a list. GetMetadata collects the first cell of each row in grid order.
 * SubscribeToChangeData sends row additions, row removals and cell edits to one handler, so a
 * caller can track edits. The constructor builds the grid, and every other member depends on it.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using IxdaVan;
using Metadata.Standards.FGDC.Properties;
using MetadataEditor.Common;

namespace MetadataEditor.UI.Panels
{
    public class NetworkAdapterPanel : UserControl
    {
        public NetworkAdapterPanel()
        {
            InitializeComponent();
        }

        public void SetMetadata(IList<string> networks)
        {
            if (networks == null)
            {
                throw new ArgumentNullException(("8dzNTxfA/fY="));
            }

            // Clearing first makes each call replace the grid contents rather than add to them.
            dgvNetwork.Rows.Clear();
            foreach (var network in networks)
            {
                dgvNetwork.Rows.Add(new object[] { network });
            }
        }

        /// <summary>
        /// Retrieves GUI data to the Metadata state object
        /// </summary>
        /// <returns></returns>
        public IList<string> GetMetadata()
        {
            List<string> networks = new List<string>();

            // Process all of the rows
            foreach (DataGridViewRow row in dgvNetwork.Rows)
            {
                // The placeholder row used for typing a new entry holds no data and would
                // otherwise add an extra item.
                if (row.IsNewRow)
                    continue;

                // A cell left empty has a null Value, so the returned list can contain null
                // entries.
                networks.Add(row.Cells[0].Value as string);
            }

            return networks;
        }

        public void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
            {
                throw new ArgumentNullException(("8dzNTxfA/fY="));
            }

            Common.Utils.Gui.InitHelpText(helper, dgvNetwork,
                Resources.ResourceText58393);
        }

        public void SubscribeToChangeData(EventHandler handler)
        {
            // RowsAdded and RowsRemoved use their own delegate types, so the handler is adapted
            // through its Invoke method. CurrentCellDirtyStateChanged below takes an EventHandler
            // directly.
            dgvNetwork.RowsAdded += handler.Invoke;
            dgvNetwork.RowsRemoved += handler.Invoke;
            dgvNetwork.CurrentCellDirtyStateChanged += handler;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkAdapterPanel));
            this.dgvNetwork = new System.Windows.Forms.DataGridView();
            this.networkDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvNetwork)).BeginInit();
            this.SuspendLayout();
            resources.ApplyResources(this.dgvNetwork, "dgvNetwork");
            this.dgvNetwork.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvNetwork.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.networkDataGridViewTextBoxColumn});
            this.dgvNetwork.Name = "dgvNetwork";
            this.networkDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.networkDataGridViewTextBoxColumn, "networkDataGridViewTextBoxColumn");
            this.networkDataGridViewTextBoxColumn.Name = "networkDataGridViewTextBoxColumn";
            // 
            // NetworkAdapterPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgvNetwork);
            this.Name = "NetworkAdapterPanel";
            ((System.ComponentModel.ISupportInitialize)(this.dgvNetwork)).EndInit();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.DataGridView dgvNetwork;
        private System.Windows.Forms.DataGridViewTextBoxColumn networkDataGridViewTextBoxColumn;
        #endregion
    }
}
