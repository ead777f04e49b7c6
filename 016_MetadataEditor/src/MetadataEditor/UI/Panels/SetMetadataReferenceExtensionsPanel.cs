/*
 * A Windows Forms panel that edits a mapping from reference-method strings to lists of link
 * strings. It shows them in a parent grid and a child grid, both bound to a two-table DataSet
 * joined on the spref_url column. SetMetadata fills the tables from the data object, and
 * GetMetadata rebuilds a new data object by selecting each parent row's child rows. The base class
 * moves that object to and from a MetadataManager through GetRelatedDataFrom and SetRelatedDataTo.
 * Changes and deletions in either table feed ControlContentChanged, and the dirty flag is cleared
 * after each load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using MetadataEditor.AL.Data;
using MetadataEditor.AL;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.Utils;
using Metadata.Standards.FGDC.Properties;

namespace MetadataEditor.UI.Panels
{
    [MetadataPanelAttribute("Extensions")]
    public class SetMetadataReferenceExtensionsPanel : MetadataPanel
    {
        #region generated code

        private IContainer components;
        private DataSet dataSet;
        private DataTable dataTable1;
        private DataColumn spref_url;
        private DataTable dataTable2;
        private DataColumn onlinkKey;
        private DataColumn onlink;
        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn DisplayData;
        private DataGridView dataGridView2;
        private DataGridViewTextBoxColumn Data1;

        #endregion generated code

        public SetMetadataReferenceExtensionsPanel()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because the tables it hooks are created there.
            SetUpDirtyDataEvents();
        }

        public override Type DataType
        {
            get { return typeof (MetadataReferenceExtensionsData); }
        }

        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetMetadataReferenceExtensionsData();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            manager.SetMetadataReferenceExtensionsData(data as MetadataReferenceExtensionsData);
        }

        /// <summary>
        /// Sets the metadata of this control
        /// </summary>
        public override void SetMetadata(AbstractData data)
        {
            MetadataReferenceExtensionsData metaData = data as MetadataReferenceExtensionsData;

            if (metaData == null)
            {
                return;
            }

            try
            {
                BeginInitMetadata();

                dataSet.BeginInit();

                dataTable1.BeginLoadData();
                dataTable2.BeginLoadData();

                // Clearing both tables makes a reload replace the earlier contents rather than add
                // to them.
                dataSet.Clear();
                foreach (var kvRefs in metaData.Data)
                {
                    // Each key becomes one parent row, and each of its links becomes a child row
                    // carrying the same key, which is how the relation groups them.
                    dataTable1.Rows.Add(kvRefs.Key);
                    foreach (string link in kvRefs.Value)
                    {
                        dataTable2.Rows.Add(kvRefs.Key, link);
                    }
                }
            }
            finally
            {
                // Load modes are ended in reverse order of starting; constraints suspended during
                // loading are checked again here.
                dataTable2.EndLoadData();
                dataTable1.EndLoadData();
                dataSet.EndInit();
                // This is reset in the finally block so that the rows added during loading do not
                // count as a user edit.
                IsDataDirty = false;
                EndInitMetadata();
            }
        }

        /// <summary>
        /// Gets the metadata in this control
        /// </summary>
        public override AbstractData GetMetadata()
        {
            MetadataReferenceExtensionsData data = new MetadataReferenceExtensionsData();
            foreach (DataRow dataRow in dataTable1.Rows)
            {
                // A parent row whose key cell is empty (DBNull) yields null and is skipped
                // together with its links.
                string spref_url = dataRow[0] as string;
                List<string> onlinks = new List<string>();
                if (spref_url == null)
                {
                    continue;
                }
                // Single quotes are doubled to escape them inside the filter literal, so a key a'b
                // becomes spref_url='a''b'.
                DataRow[] rows = dataTable2.Select(string.Format(CultureInfo.InvariantCulture, "spref_url='{0}'", spref_url.Replace("'", "''")));
                string onlink = null;
                for (int i = 0; i < rows.Length; i++)
                {
                    // Link cells left empty are dropped, so they do not appear as null entries.
                    onlink = rows[i][1] as string;
                    if (onlink != null)
                    {
                        onlinks.Add(onlink);
                    }
                }
                // The unique constraint on the parent column keeps keys distinct, so each key is
                // added once.
                data.Data.Add(spref_url, onlinks);
            }
            return data;
        }

        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
            {
                throw new ArgumentNullException("helper");
            }

            Gui.InitHelpText(helper, dataGridView1, Resources.LocalizedText283);
            Gui.InitHelpText(helper, dataGridView2, Resources.LocalizedText293);
        }

        private void SetUpDirtyDataEvents()
        {
            // Both tables report edits and deletions, so a change in either grid marks the panel
            // dirty.
            dataTable1.RowChanged += ControlContentChanged;
            dataTable1.RowDeleted += ControlContentChanged;
            dataTable2.RowChanged += ControlContentChanged;
            dataTable2.RowDeleted += ControlContentChanged;
        }

        /// <summary>
        /// Both grids share this handler; a constraint violation, such as a duplicate reference
        /// method, shows a message, and every error is swallowed and its edit cancelled.
        /// </summary>
        void DataGridView1DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            if (e.Exception is ConstraintException)
            {
                MessageBox.Show(Resources.LocalizedText273);
            }
            e.ThrowException = false;
            e.Cancel = true;
        }

        /// <summary>
        /// Releases the resources used by this control
        /// </summary>
        /// <param name="disposing">
        /// Flag indicating if this control is being disposed
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                    components = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The onrefs table holds unique keys, and the onlinks foreign key cascades updates and
        /// deletes to child rows. The second grid's "onrefs.dataRelation" member limits it to the
        /// links of the row selected in the first grid.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof (SetMetadataReferenceExtensionsPanel));
            dataSet = new DataSet();
            dataTable1 = new DataTable();
            spref_url = new DataColumn();
            dataTable2 = new DataTable();
            onlinkKey = new DataColumn();
            onlink = new DataColumn();
            dataGridView1 = new DataGridView();
            DisplayData = new DataGridViewTextBoxColumn();
            dataGridView2 = new DataGridView();
            Data1 = new DataGridViewTextBoxColumn();
            ((ISupportInitialize) (dataSet)).BeginInit();
            ((ISupportInitialize) (dataTable1)).BeginInit();
            ((ISupportInitialize) (dataTable2)).BeginInit();
            ((ISupportInitialize) (dataGridView1)).BeginInit();
            ((ISupportInitialize) (dataGridView2)).BeginInit();
            SuspendLayout();
            // 
            // dataSet
            // 
            dataSet.DataSetName = "NewDataSet";
            dataSet.Relations.AddRange(new DataRelation[] {new DataRelation("dataRelation", "onrefs", "onlinks", new[] {"spref_url"}, new[] {"spref_url"}, false)});
            dataSet.Tables.AddRange(new DataTable[] {dataTable1, dataTable2});
            // 
            // dataTable1
            // 
            dataTable1.Columns.AddRange(new DataColumn[] {spref_url});
            dataTable1.Constraints.AddRange(new Constraint[] {new UniqueConstraint("Constraint1", new[] {"spref_url"}, false)});
            dataTable1.TableName = "onrefs";
            // 
            // spref_url
            // 
            spref_url.Caption = "Reference method";
            spref_url.ColumnName = "spref_url";
            // 
            // dataTable2
            // 
            dataTable2.Columns.AddRange(new DataColumn[] {onlinkKey, onlink});
            dataTable2.Constraints.AddRange(new Constraint[] {new ForeignKeyConstraint("dataRelation", "onrefs", new[] {"spref_url"}, new[] {"spref_url"}, AcceptRejectRule.Cascade, Rule.Cascade, Rule.Cascade)});
            dataTable2.TableName = "onlinks";
            // 
            // onlinkKey
            // 
            onlinkKey.ColumnName = "spref_url";
            // 
            // onlink
            // 
            onlink.ColumnName = "onlink";
            // 
            // dataGridView1
            // 
            resources.ApplyResources(dataGridView1, "dataGridView1");
            dataGridView1.AutoGenerateColumns = false;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new DataGridViewColumn[] {DisplayData});
            dataGridView1.DataMember = "onrefs";
            dataGridView1.DataSource = dataSet;
            dataGridView1.Name = "dataGridView1";
            dataGridView1.DataError += DataGridView1DataError;
            DisplayData.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            DisplayData.DataPropertyName = "spref_url";
            resources.ApplyResources(DisplayData, "DisplayData");
            DisplayData.Name = "DisplayData";
            // 
            // dataGridView2
            // 
            resources.ApplyResources(dataGridView2, "dataGridView2");
            dataGridView2.AutoGenerateColumns = false;
            dataGridView2.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView2.Columns.AddRange(new DataGridViewColumn[] {Data1});
            dataGridView2.DataMember = "onrefs.dataRelation";
            dataGridView2.DataSource = dataSet;
            dataGridView2.Name = "dataGridView2";
            dataGridView2.DataError += DataGridView1DataError;
            Data1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Data1.DataPropertyName = "onlink";
            resources.ApplyResources(Data1, "Data1");
            Data1.Name = "Data1";
            // 
            // SetMetadataReferenceExtensionsPanel
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(dataGridView2);
            Controls.Add(dataGridView1);
            Name = "SetMetadataReferenceExtensionsPanel";
            ((ISupportInitialize) (dataSet)).EndInit();
            ((ISupportInitialize) (dataTable1)).EndInit();
            ((ISupportInitialize) (dataTable2)).EndInit();
            ((ISupportInitialize) (dataGridView1)).EndInit();
            ((ISupportInitialize) (dataGridView2)).EndInit();
            ResumeLayout(false);
        }
    }
}
