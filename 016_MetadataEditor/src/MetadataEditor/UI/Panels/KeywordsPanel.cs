/*
 * Edits the keyword section of the metadata as two related tables in one DataSet. One table holds
 * a row per thesaurus: its name, which is the primary key, and one of four type strings picked in
 * a combo column. The other holds a row per keyword that points at its thesaurus by name.
 * SetMetadata clears the set and loads it from the four dictionaries of a KeywordsData (Places,
 * Stratums, Temporals, Thems). GetMetadata walks the thesaurus rows and rebuilds a new
 * KeywordsData by the same type mapping. A foreign key with cascading rules carries renames and
 * deletes of a thesaurus to its keywords, and every row change or delete is reported to
 * ControlContentChanged.
 */
namespace MetadataEditor.UI.Panels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Globalization;
    using System.Windows.Forms;

    using MetadataEditor.AL;
    using MetadataEditor.AL.Data;
    using MetadataEditor.Common;
    using MetadataEditor.Common.AL.Data;
    using MetadataEditor.Common.Utils;

    using Metadata.Standards.FGDC.Properties;

    [MetadataPanel("Keywords")]
    public class KeywordsPanel : MetadataPanel
    {
        private IContainer components = null;
        private Label BulletPointLabel;
        /// <summary>
        /// Second grid, bound to the same DataSet through a single column bound to "Word";
        /// InitHelpProvider pairs it with KeywordsLabel for help text.
        /// </summary>
        private DataGridView KeywordTypesDataGridView;
        private Label KeywordsLabel;
        /// <summary>
        /// Thesaurus grid with a type combo column and a name text column, both bound to
        /// KeywordThesaurusesTable; DataError is wired in InitializeComponent and RowValidated in
        /// the constructor.
        /// </summary>
        private DataGridView KeywordThesaurusesDataGridView;
        private DataSet MetadataDataSet;
        /// <summary>
        /// Keyword rows: column "KeywordType" holds the owning thesaurus name and column "Word"
        /// holds the keyword text.
        /// </summary>
        private DataTable KeywordTypesTable;
        private DataColumn IDColumn;
        /// <summary>
        /// Thesaurus rows: "ID2" (not null, unique primary key) holds the thesaurus name and "Name"
        /// holds one of the four thesaurus type strings.
        /// </summary>
        private DataTable KeywordThesaurusesTable;
        private DataColumn ID2Column;
        private DataColumn ThesaurusNameColumn;
        private DataColumn KeywordTypeColumn;
        /// <summary>
        /// Combo column bound to "Name" whose Items are ThesaurusType1 to ThesaurusType4 in that
        /// order; SetMetadata picks a type by index into this list, so reordering the items changes
        /// which dictionary a thesaurus loads as.
        /// </summary>
        private DataGridViewComboBoxColumn ThesaurusNameColumnAdd;
        /// <summary>
        /// Text column bound to "ID2", so the name typed here is the key that keyword rows refer
        /// to.
        /// </summary>
        private DataGridViewTextBoxColumn KeywordTypeColumnAdd;
        private DataGridViewTextBoxColumn thCustomColumn1;


        public KeywordsPanel()
        {
            this.InitializeComponent();
            this.KeywordThesaurusesDataGridView.RowValidated += new DataGridViewCellEventHandler(this.KeywordThesaurusesDataGridView_RowValidated);
            // Subscribes to the tables only after InitializeComponent has created them.
            this.BindingEvent();
        }

        /// <summary>
        /// Gets the type of the data.
        /// </summary>
        /// <value>The type of the data.</value>
        public override Type DataType
        {
            get
            {
                return typeof(KeywordsData);
            }
        }

        /// <summary>
        /// Gets the related data from manager.
        /// </summary>
        /// <param name="manager">The manager.</param>
        /// <returns></returns>
        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetKeywordData();
        }

        /// <summary>
        /// Sets the related data to manager.
        /// </summary>
        /// <param name="manager">The manager.</param>
        /// <param name="data">The data.</param>
        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            // The as-cast passes null to the manager when data is not a KeywordsData.
            manager.SetKeywordData(data as KeywordsData);
        }

        /// <summary>
        /// Sets the metadata.
        /// </summary>
        /// <param name="data">The data.</param>
        public override void SetMetadata(AbstractData data)
        {
            KeywordsData coreData = data as KeywordsData;
            // Anything other than a KeywordsData, including null, leaves the current rows
            // untouched.
            if (coreData == null)
            {
                return;
            }

            try
            {
                // Paired with EndInitMetadata in the finally block, so the panel leaves init mode
                // even if loading throws.
                this.BeginInitMetadata();

                // Clearing first makes each call replace the previous content rather than merge
                // with it.
                this.MetadataDataSet.Clear();
                this.MetadataDataSet.BeginInit();
                // BeginLoadData suspends notifications, index upkeep and constraint checks until
                // EndLoadData, so keyword rows are checked against their thesaurus rows only once
                // loading ends.
                this.KeywordThesaurusesTable.BeginLoadData();
                this.KeywordTypesTable.BeginLoadData();

                // Places uses combo item 0, Stratums 1, Temporals 2 and Thems 3, matching the
                // type-to-dictionary order GetMetadata reads back.
                foreach (KeyValuePair<string, List<string>> pv in coreData.Places)
                {
                    // create thesaurus name
                    if (!this.KeywordThesaurusesTable.Rows.Contains(pv.Key))
                    {
                        // A name already added by an earlier dictionary gets no second row, which
                        // the primary key on ID2 would refuse; it keeps the type it was first
                        // given, and its keywords are still added below under that name.
                        this.KeywordThesaurusesTable.Rows.Add(new object[] { pv.Key, this.ThesaurusNameColumnAdd.Items[0] });
                    }
                    // add keyword related
                    foreach (string kw in pv.Value)
                    {
                        // Each keyword row refers to its thesaurus by name through the KeywordType
                        // column.
                        this.KeywordTypesTable.Rows.Add(new object[] { pv.Key, kw });
                    }
                }

                foreach (KeyValuePair<string, List<string>> pv in coreData.Stratums)
                {
                    // create thesaurus name
                    if (!this.KeywordThesaurusesTable.Rows.Contains(pv.Key))
                    {
                        // Same pattern as the Places loop, with combo item 1 (ThesaurusType2).
                        this.KeywordThesaurusesTable.Rows.Add(new object[] { pv.Key, this.ThesaurusNameColumnAdd.Items[1] });
                    }
                    // add keyword related
                    foreach (string kw in pv.Value)
                    {
                        this.KeywordTypesTable.Rows.Add(new object[] { pv.Key, kw });
                    }
                }

                foreach (KeyValuePair<string, List<string>> pv in coreData.Temporals)
                {
                    // create thesaurus name
                    if (!this.KeywordThesaurusesTable.Rows.Contains(pv.Key))
                    {
                        this.KeywordThesaurusesTable.Rows.Add(new object[] { pv.Key, this.ThesaurusNameColumnAdd.Items[2] });
                    }
                    // add keyword related
                    foreach (string kw in pv.Value)
                    {
                        this.KeywordTypesTable.Rows.Add(new object[] { pv.Key, kw });
                    }
                }

                foreach (KeyValuePair<string, List<string>> pv in coreData.Thems)
                {
                    // create thesaurus name
                    if (!this.KeywordThesaurusesTable.Rows.Contains(pv.Key))
                    {
                        this.KeywordThesaurusesTable.Rows.Add(new object[] { pv.Key, this.ThesaurusNameColumnAdd.Items[3] });
                    }
                    // add keyword related
                    foreach (string kw in pv.Value)
                    {
                        this.KeywordTypesTable.Rows.Add(new object[] { pv.Key, kw });
                    }
                }
            }
            finally
            {
                // Re-enables constraints; every keyword row added above names a thesaurus row
                // added in the same loop, so the foreign key holds.
                this.KeywordTypesTable.EndLoadData();
                this.KeywordThesaurusesTable.EndLoadData();

                this.MetadataDataSet.EndInit();
                // Reset after loading so the content just set is not reported as unsaved edits.
                this.IsDataDirty = false;
                this.EndInitMetadata();
            }
        }

        /// <summary>
        /// Gets the metadata.
        /// </summary>
        /// <returns></returns>
        public override AbstractData GetMetadata()
        {
            int rowIdx;
            DataRow ktRow;
            // Built fresh on each call; the tables are only read, never changed.
            KeywordsData data = new KeywordsData();

            foreach (object childRow in this.KeywordThesaurusesTable.Rows)
            {
                DataRow row = childRow as DataRow;
                // Column 0 is ID2, the thesaurus name; a value that is not a string falls back to
                // the empty string.
                string thName = row.ItemArray[0] as string;
                if (thName == null)
                {
                    thName = string.Empty;
                }

                // Column 1 is the type chosen in the combo column. A row whose type matches none
                // of the four strings adds no dictionary entry and none of its keywords.
                string thType = row.ItemArray[1] as string;
                if (thType == Resources.ThesaurusType1)
                {
                    if (!data.Places.ContainsKey(thName))
                    {
                        data.Places.Add(thName, new List<string>());
                    }
                }
                else if (thType == Resources.ThesaurusType2)
                {
                    if (!data.Stratums.ContainsKey(thName))
                    {
                        data.Stratums.Add(thName, new List<string>());
                    }
                }
                else if (thType == Resources.ThesaurusType3)
                {
                    if (!data.Temporals.ContainsKey(thName))
                    {
                        data.Temporals.Add(thName, new List<string>());
                    }
                }
                else if (thType == Resources.ThesaurusType4)
                {
                    if (!data.Thems.ContainsKey(thName))
                    {
                        data.Thems.Add(thName, new List<string>());
                    }
                }

                // Filter expressions quote text with single quotes, so each quote in the name is
                // doubled; for example, Lake's Edge becomes KeywordType = 'Lake''s Edge'.
                // InvariantCulture keeps the formatting independent of the user's locale.
                DataRow[] children = this.KeywordTypesTable.Select(string.Format(CultureInfo.InvariantCulture, "KeywordType = '{0}'", thName.Replace("'", "''")));
                for (rowIdx = 0; rowIdx < children.Length; ++rowIdx)
                {
                    ktRow = children[rowIdx];

                    // The type is read again from the parent row for each keyword, so it always
                    // equals thType and the dictionary entry created above exists.
                    string type = row.ItemArray[1] as string;
                    if (type == Resources.ThesaurusType1)
                    {
                        // Column 1 of a keyword row is Word; a DBNull word is added as null.
                        data.Places[thName].Add(ktRow.ItemArray[1] as string);
                    }
                    else if (type == Resources.ThesaurusType2)
                    {
                        data.Stratums[thName].Add(ktRow.ItemArray[1] as string);
                    }
                    else if (type == Resources.ThesaurusType3)
                    {
                        data.Temporals[thName].Add(ktRow.ItemArray[1] as string);
                    }
                    else if (type == Resources.ThesaurusType4)
                    {
                        data.Thems[thName].Add(ktRow.ItemArray[1] as string);
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// Called when [initialize help provider].
        /// </summary>
        /// <param name="helper">The helper.</param>
        public override void InitHelpProvider(HelpProvider helper)
        {
            // Help text needs a provider to attach to, so null is rejected before any control is
            // touched.
            if (helper == null)
            {
                throw new ArgumentNullException("helper");
            }
            
            Gui.InitHelpText(helper, this.KeywordsLabel, this.KeywordTypesDataGridView, Resources.LocalizedString51);
            Gui.InitHelpText(helper, this.KeywordThesaurusesDataGridView, Resources.LocalizedString52, new string[] { Resources.LocalizedString53, Resources.LocalizedString54 });
            // BulletPointLabel reuses the thesaurus grid's help string.
            Gui.InitHelpText(helper, this.BulletPointLabel, Resources.LocalizedString52);
        }

        /// <summary>
        /// Bindings the event.
        /// </summary>
        private void BindingEvent()
        {
            // Change and delete events of both tables all go to ControlContentChanged, so adding,
            // editing or removing a thesaurus or a keyword reports a change; a cascaded delete of
            // keyword rows also raises RowDeleted on KeywordTypesTable.
            this.KeywordThesaurusesTable.RowChanged += new DataRowChangeEventHandler(this.ControlContentChanged);
            this.KeywordTypesTable.RowChanged += new DataRowChangeEventHandler(this.ControlContentChanged);
            this.KeywordThesaurusesTable.RowDeleted += new DataRowChangeEventHandler(this.ControlContentChanged);
            this.KeywordTypesTable.RowDeleted += new DataRowChangeEventHandler(this.ControlContentChanged);
        }

        /// <summary>
        /// Handles the DataError event of the KeywordThesaurusesDataGridView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.DataGridViewDataErrorEventArgs"/> instance containing the event data.</param>
        private void KeywordThesaurusesDataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // A ConstraintException comes from a constraint such as the unique ID2 key, for
            // example typing a thesaurus name another row already uses; only this case shows a
            // message.
            if (e.Exception as ConstraintException != null)
            {
                MessageBox.Show(Resources.LocalizedText273);
            }

            // Every data error, whether shown or not, is swallowed and the edit cancelled, so the
            // grid keeps the old value instead of throwing.
            e.ThrowException = false;
            e.Cancel = true;
        }

        /// <summary>
        /// Handles the RowValidated event of the KeywordThesaurusesDataGridView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.DataGridViewCellEventArgs"/> instance containing the event data.</param>
        private void KeywordThesaurusesDataGridView_RowValidated(object sender, DataGridViewCellEventArgs e)
        {
            // Acts only when the grid holds a single row.
            if (this.KeywordThesaurusesDataGridView.Rows.Count != 1)
            {
                return;
            }

            // That single row must also be the new-row placeholder, meaning the grid shows no real
            // data rows.
            if (!this.KeywordThesaurusesDataGridView.Rows[e.RowIndex].IsNewRow)
            {
                return;
            }

            // Commits pending changes in both tables, marking remaining rows Unchanged and
            // discarding deleted ones.
            this.MetadataDataSet.AcceptChanges();
        }

                #region IDisposable Members

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on explicit disposal, not when called from a finalizer.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KeywordsPanel));
            this.KeywordsLabel = new System.Windows.Forms.Label();
            this.KeywordThesaurusesDataGridView = new System.Windows.Forms.DataGridView();
            this.ThesaurusNameColumnAdd = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.KeywordTypeColumnAdd = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BulletPointLabel = new System.Windows.Forms.Label();
            this.KeywordTypesDataGridView = new System.Windows.Forms.DataGridView();
            this.thCustomColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MetadataDataSet = new System.Data.DataSet();
            this.KeywordThesaurusesTable = new System.Data.DataTable();
            this.ID2Column = new System.Data.DataColumn();
            this.ThesaurusNameColumn = new System.Data.DataColumn();
            this.KeywordTypesTable = new System.Data.DataTable();
            this.IDColumn = new System.Data.DataColumn();
            this.KeywordTypeColumn = new System.Data.DataColumn();
            ((System.ComponentModel.ISupportInitialize)(this.KeywordThesaurusesDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MetadataDataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.KeywordThesaurusesTable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.KeywordTypesTable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.KeywordTypesDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // KeywordsLabel
            // 
            resources.ApplyResources(this.KeywordsLabel, "KeywordsLabel");
            this.KeywordsLabel.Name = "KeywordsLabel";
            // 
            // KeywordThesaurusesDataGridView
            // 
            resources.ApplyResources(this.KeywordThesaurusesDataGridView, "KeywordThesaurusesDataGridView");
            this.KeywordThesaurusesDataGridView.AutoGenerateColumns = false;
            this.KeywordThesaurusesDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.KeywordThesaurusesDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ThesaurusNameColumnAdd,
            this.KeywordTypeColumnAdd});
            this.KeywordThesaurusesDataGridView.DataMember = "KeywordThesaurusesTable";
            this.KeywordThesaurusesDataGridView.DataSource = this.MetadataDataSet;
            this.KeywordThesaurusesDataGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.KeywordThesaurusesDataGridView_DataError);
            this.KeywordThesaurusesDataGridView.Name = "KeywordThesaurusesDataGridView";
            // 
            // ThesaurusNameColumnAdd
            // 
            resources.ApplyResources(this.ThesaurusNameColumnAdd, "ThesaurusNameColumnAdd");
            this.ThesaurusNameColumnAdd.DataPropertyName = "Name";
            this.ThesaurusNameColumnAdd.DisplayStyleForCurrentCellOnly = true;
            this.ThesaurusNameColumnAdd.Items.AddRange(new object[] {
            Resources.ThesaurusType1,
            Resources.ThesaurusType2,
            Resources.ThesaurusType3,
            Resources.ThesaurusType4});
            this.ThesaurusNameColumnAdd.Name = "ThesaurusNameColumnAdd";
            this.ThesaurusNameColumnAdd.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ThesaurusNameColumnAdd.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // KeywordTypeColumnAdd
            // 
            this.KeywordTypeColumnAdd.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.KeywordTypeColumnAdd.DataPropertyName = "ID2";
            resources.ApplyResources(this.KeywordTypeColumnAdd, "KeywordTypeColumnAdd");
            this.KeywordTypeColumnAdd.Name = "KeywordTypeColumnAdd";
            // 
            // BulletPointLabel
            // 
            resources.ApplyResources(this.BulletPointLabel, "BulletPointLabel");
            this.BulletPointLabel.Name = "BulletPointLabel";
            // 
            // KeywordTypesDataGridView
            // 
            resources.ApplyResources(this.KeywordTypesDataGridView, "KeywordTypesDataGridView");
            this.KeywordTypesDataGridView.AutoGenerateColumns = false;
            this.KeywordTypesDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.KeywordTypesDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.thCustomColumn1});
            this.KeywordTypesDataGridView.DataMember = "KeywordThesaurusesTable";
            this.KeywordTypesDataGridView.DataSource = this.MetadataDataSet;
            this.KeywordTypesDataGridView.Name = "KeywordTypesDataGridView";
            // 
            // thCustomColumn1
            // 
            this.thCustomColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.thCustomColumn1.DataPropertyName = "Word";
            resources.ApplyResources(this.thCustomColumn1, "thCustomColumn1");
            this.thCustomColumn1.Name = "thCustomColumn1";
            // 
            // MetadataDataSet
            // 
            this.MetadataDataSet.DataSetName = "Metadata";
            this.MetadataDataSet.Relations.AddRange(new System.Data.DataRelation[] {
            new System.Data.DataRelation("Keywords", "KeywordThesaurusesTable", "KeywordTypesTable", new string[] {
                        "ID2"}, new string[] {
                        "KeywordType"}, false)});
            this.MetadataDataSet.Tables.AddRange(new System.Data.DataTable[] {
            this.KeywordThesaurusesTable,
            this.KeywordTypesTable});
            // 
            // KeywordThesaurusesTable
            // 
            this.KeywordThesaurusesTable.Columns.AddRange(new System.Data.DataColumn[] {
            this.ID2Column,
            this.ThesaurusNameColumn});
            this.KeywordThesaurusesTable.Constraints.AddRange(new System.Data.Constraint[] {
            new System.Data.UniqueConstraint("Constraint1", new string[] {
                            "ID2"}, true)});
            this.KeywordThesaurusesTable.PrimaryKey = new System.Data.DataColumn[] {
        this.ID2Column};
            this.KeywordThesaurusesTable.TableName = "KeywordThesaurusesTable";
            // 
            // ID2Column
            // 
            this.ID2Column.AllowDBNull = false;
            this.ID2Column.ColumnName = "ID2";
            // 
            // ThesaurusNameColumn
            // 
            this.ThesaurusNameColumn.ColumnName = "Name";
            // 
            // KeywordTypesTable
            // 
            this.KeywordTypesTable.Columns.AddRange(new System.Data.DataColumn[] {
            this.IDColumn,
            this.KeywordTypeColumn});
            this.KeywordTypesTable.Constraints.AddRange(new System.Data.Constraint[] {
            new System.Data.ForeignKeyConstraint("Keywords", "KeywordThesaurusesTable", new string[] {
                            "ID2"}, new string[] {
                            "KeywordType"}, System.Data.AcceptRejectRule.Cascade, System.Data.Rule.Cascade, System.Data.Rule.Cascade)});
            this.KeywordTypesTable.TableName = "KeywordTypesTable";
            // 
            // IDColumn
            // 
            this.IDColumn.ColumnName = "KeywordType";
            // 
            // KeywordTypeColumn
            // 
            this.KeywordTypeColumn.Caption = "ID";
            this.KeywordTypeColumn.ColumnName = "Word";
            // 
            // KeywordsPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.KeywordTypesDataGridView);
            this.Controls.Add(this.KeywordsLabel);
            this.Controls.Add(this.KeywordThesaurusesDataGridView);
            this.Controls.Add(this.BulletPointLabel);
            this.Name = "KeywordsPanel";
            ((System.ComponentModel.ISupportInitialize)(this.KeywordThesaurusesDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MetadataDataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.KeywordThesaurusesTable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.KeywordTypesTable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.KeywordTypesDataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
