/*
 * Edits a list of process steps through three linked in-memory tables bound to three grids: one
 * row per step, plus two child tables of abbreviation strings tied to a step by its auto-increment
 * id. SetMetadata copies ProcessStepData entries into rows, and GetMetadata rebuilds the entries
 * by filtering the child rows by each step's id. Each step's contact is kept outside the tables,
 * in a sorted list keyed by the same id, and is edited in a modal dialog opened from a button
 * cell. After construction, row changes and deletions in any table are routed to
 * ControlContentChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using MetadataEditor.AL.Data;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.Utils;
using Metadata.Standards.FGDC.Properties;
using MetadataEditor.AL;
using IxdaVan;

namespace MetadataEditor.UI.Panels
{
    [MetadataPanel("Process step")]
    public class ProcessStepPanel : MetadataPanel
    {
        /// <summary>
        /// Contact per step, keyed by the value of the step row's auto-increment id column, so an
        /// entry stays matched to its row while the tables are unchanged.
        /// </summary>
        private readonly SortedList<int, ContactInfoData> _listContactInfo;
        private ContactInfoPanel _contactInfoPanel;
        private Form _contactInfoForm;

        private IContainer _components;
        private DataSet _dataset;
        private DataTable _tbProcessStep;
        private DataColumn _colProcessStepId;
        private DataTable _tbSUC;
        private DataTable _tbSPC;
        private DataColumn _colDescription;
        private DataColumn _colVersion;
        private DataColumn _colDateTime;
        private DataColumn _colSucProcessStepId;
        private DataColumn _colSuc;
        private DataColumn _colSpcProcessStepId;
        private DataColumn _colSpc;
        private DataGridView _dgProcessStep;
        private Label _label4;
        private Label _label2;
        private DataGridView _dataGridView2;
        private Label _label1;
        private DataGridView _dataGridView1;
        private DataGridViewTextBoxColumn _sucProcessStepIdColumn;
        private DataGridViewTextBoxColumn _sucColumn;
        private DataGridViewTextBoxColumn _spcColumn;
        private DataGridViewTextBoxColumn _versionColumn;
        private DataGridViewTextBoxColumn _dateColumn;
        private DataGridViewTextBoxColumn _descriptionColumn;
        private DataGridViewButtonColumn _contactColumn;
        private DataGridViewTextBoxColumn _idColumn;

        #region constructors

        /// <summary>
        /// initialize instance of ProcessStepPanel
        /// </summary>
        public ProcessStepPanel()
        {
            // Must run before AfterInitializeComponent, which subscribes to events on the tables
            // created here.
            InitializeComponent();
            _listContactInfo = new SortedList<int, ContactInfoData>();
            InitContactInfo();
            AfterInitializeComponent();
        }

        #endregion

        /// <summary>
        /// gets the type of the metadata object assoicated this panel
        /// </summary>
        public override Type DataType
        {
            get { return typeof(ProcessStepData); }
        }
        /// <summary>
        /// gets the related metadata object from the manager object.
        /// </summary>
        /// <param name="manager">the <c>MetadataManager</c> object for where related data object can be obtained.</param>
        /// <returns>returns the related metadata object.</returns>
        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetProcessStepData();
        }
        /// <summary>
        /// sets the given related metadata object to manager object
        /// </summary>
        /// <param name="manager">the <c>MetadataManager</c> object for where the related metadata object should be set.</param>
        /// <param name="data">object containing the related metadata</param>
        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            manager.SetProcessStepData(data as ProcessStepData);
        }
        /// <summary>
        /// sets the given metadata object to the this panel
        /// </summary>
        /// <param name="data">object containing the metadata</param>
        public override void SetMetadata(AbstractData data)
        {
            var dataToSet = data as ProcessStepData;
            if (dataToSet == null) return;
            try
            {
                // begin the data initialize
                BeginInitMetadata();
                // initialize the object
                _dataset.BeginInit();
                // Load mode suspends notifications and index upkeep while the three tables are
                // refilled; the finally block ends it even if an entry throws.
                _tbProcessStep.BeginLoadData();
                _tbSPC.BeginLoadData();
                _tbSUC.BeginLoadData();
                _dataset.Clear();
                foreach (ProcessStepData.Entry entry in dataToSet.Items)
                {
                    // NewRow fills column 0 with the next auto-increment id, which the child rows
                    // and the contact list then copy; for example, a step given id 5 stores 5 in
                    // column 0 of each of its abbreviation rows and is added to the contact list
                    // under key 5.
                    DataRow tbProcessStepRow = _tbProcessStep.NewRow();
                    tbProcessStepRow[1] = entry.Description;
                    tbProcessStepRow[2] = entry.Version;
                    // Date and time share one text cell, joined by the Resources.Tirb separator.
                    tbProcessStepRow[3] = entry.Date + Resources.Tirb + entry.Time;
                    _tbProcessStep.Rows.Add(tbProcessStepRow);
                    foreach (string spc in entry.SpcAbbriviation)
                    {
                        DataRow tbSPCRow = _tbSPC.NewRow();
                        tbSPCRow[0] = tbProcessStepRow[0];
                        tbSPCRow[1] = spc;
                        _tbSPC.Rows.Add(tbSPCRow);
                    }
                    foreach (string suc in entry.SucAbbriviation)
                    {
                        DataRow tbSUCRow = _tbSUC.NewRow();
                        tbSUCRow[0] = tbProcessStepRow[0];
                        tbSUCRow[1] = suc;
                        _tbSUC.Rows.Add(tbSUCRow);
                    }
                    _listContactInfo.Add((int)tbProcessStepRow[0], entry.Contact);
                }
            }
            finally
            {
                _tbSUC.EndLoadData();
                _tbSPC.EndLoadData();
                _tbProcessStep.EndLoadData();
                _dataset.EndInit();
                // Loaded values are not user edits, so the panel starts out not dirty.
                IsDataDirty = false;
                // end the data intialize
                EndInitMetadata();
            }
        }

        /// <summary>
        /// gets the metadata object from this panel
        /// </summary>
        /// <returns>returns the <c>AbstractData</c> object</returns>
        public override AbstractData GetMetadata()
        {
            var data = new ProcessStepData();
            foreach (DataRow rowProcessStep in _tbProcessStep.Rows)
            {
                var entry = new ProcessStepData.Entry
                {
                    Description = rowProcessStep[1] as string ?? string.Empty,
                    Version = rowProcessStep[2] as string ?? string.Empty
                };
                DateTime date;
                // A cell that parses as a date is written back through DateFormatter; otherwise
                // the raw text is kept as Date and Time is empty, and a null cell gives a null
                // Date.
                if (DateTime.TryParse(rowProcessStep[3] as string, out date))
                {
                    entry.Date = DateFormatter.FormatInvariantDateTime(date);
                    entry.Time = DateFormatter.FormatInvariantDate(date);
                }
                else
                {
                    entry.Date = rowProcessStep[3] as string;
                    entry.Time = "";
                }
                var spcAbbriviation = new List<string>();
                // Resources.Tul is formatted with the step id under the invariant culture, so the
                // filter's number does not depend on the user's locale.
                DataRow[] spc =
                    _tbSPC.Select(string.Format(CultureInfo.InvariantCulture, Resources.Tul, rowProcessStep[0]));
                for (int i = 0; i < spc.Length; ++i)
                    spcAbbriviation.Add(spc[i][1] as string ?? string.Empty);
                entry.SpcAbbriviation = spcAbbriviation;
                var sucAbbriviation = new List<string>();
                DataRow[] suc =
                    _tbSUC.Select(string.Format(CultureInfo.InvariantCulture, Resources.Tul, rowProcessStep[0]));
                for (int i = 0; i < suc.Length; ++i)
                    sucAbbriviation.Add(suc[i][1] as string ?? string.Empty);
                entry.SucAbbriviation = sucAbbriviation;
                // Steps with no stored contact, such as rows typed into the grid whose contact
                // button was never clicked, get an empty ContactInfoData.
                entry.Contact = _listContactInfo.ContainsKey((int)rowProcessStep[0])
                                    ? _listContactInfo[(int)rowProcessStep[0]]
                                    : new ContactInfoData();
                data.Items.Add(entry);
            }
            return data;
        }
        /// <summary>
        /// initialize help provider
        /// </summary>
        public override void InitHelpProvider(HelpProvider helper)
        {
            // Fails before any control is given help text.
            if (helper == null)
                throw new ArgumentNullException(Resources.Cin);
            _contactInfoPanel.InitHelpProvider(helper);
            Gui.InitHelpText(helper, _dgProcessStep, Resources.ResourceText57364, Resources.ResourceText58994, Resources.ResourceText61070, Resources.ResourceText60469, Resources.ResourceText58451);
            Gui.InitHelpText(helper, _label2, _dataGridView2, Resources.ResourceText58428);
            Gui.InitHelpText(helper, _label1, _dataGridView1, Resources.ResourceText60367);
            Gui.InitHelpText(helper, _label4, Resources.ResourceText57364);
        }

        private void InitContactInfo()
        {
            _contactInfoPanel = new ContactInfoPanel();
            // 
            // _contactInfoForm
            // 
            _contactInfoForm = new Form();
            _contactInfoForm.Controls.Add(_contactInfoPanel);
            _contactInfoForm.FormBorderStyle = FormBorderStyle.FixedDialog;
            _contactInfoForm.MaximizeBox = false;
            _contactInfoForm.MinimizeBox = false;
            // A form's size includes its border and caption, so 28 pixels are added to the panel
            // height to keep the docked panel's content visible.
            _contactInfoForm.Size = new System.Drawing.Size(_contactInfoPanel.Size.Width, _contactInfoPanel.Size.Height + 28);
            _contactInfoForm.Text = Resources.LocalizedText12;
            _contactInfoForm.HelpButton = true;
            // Edits in the contact dialog are reported as changes to this panel.
            _contactInfoPanel.MetadataChanged += base.ControlContentChanged;
            // 
            // _contactInfoPanel
            // 
            _contactInfoPanel.Dock = DockStyle.Fill;
        }
        private void _dataGridView2_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // A row index of -1 is the header row, which has no step.
            if (e.RowIndex < 0) return;
            // Index 3 is the contact button column in the grid's column order: version, date,
            // description, contact, id.
            if (e.ColumnIndex != 3)
                return;
            // Column 4 holds the step id bound to the table's id column.
            var id = (int)_dgProcessStep.Rows[e.RowIndex].Cells[4].Value;
            // Creates an empty contact the first time a step's button is clicked, so the indexer
            // below finds a key.
            if (!_listContactInfo.ContainsKey(id))
                _listContactInfo.Add(id, new ContactInfoData());
            try
            {
                // Loading the contact into the dialog panel is wrapped in the init calls so that
                // it is not reported as an edit.
                BeginInitMetadata();
                _contactInfoPanel.SetMetadata(_listContactInfo[id]);
            }
            finally
            {
                EndInitMetadata();
            }
            _contactInfoForm.ShowDialog();
            // The dialog's contents are read back however the dialog was closed.
            _listContactInfo[id] = (ContactInfoData)_contactInfoPanel.GetMetadata();
        }
        private void _dataGridView2_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Constraint violations are dropped without a message; any other binding error shows a
            // message and cancels the change instead of throwing.
            if (!(e.Exception is ConstraintException))
                MessageBox.Show(Resources.LocalizedText36);
            e.ThrowException = false;
            e.Cancel = true;
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_components != null)
                {
                    _components.Dispose();
                    _components = null;
                }
                // The contact form is not part of _components, so it is disposed separately.
                if (_contactInfoForm != null)
                {
                    _contactInfoForm.Dispose();
                    _contactInfoForm = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the tables, the relations and the grids; each child table has a foreign key to
        /// the step table whose cascade rules delete or update a step's abbreviation rows with the
        /// step.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ProcessStepPanel));
            _dataset = new DataSet();
            _tbProcessStep = new DataTable();
            _colProcessStepId = new DataColumn();
            _colDescription = new DataColumn();
            _colVersion = new DataColumn();
            _colDateTime = new DataColumn();
            _tbSUC = new DataTable();
            _colSucProcessStepId = new DataColumn();
            _colSuc = new DataColumn();
            _tbSPC = new DataTable();
            _colSpcProcessStepId = new DataColumn();
            _colSpc = new DataColumn();
            _dgProcessStep = new DataGridView();
            _versionColumn = new DataGridViewTextBoxColumn();
            _dateColumn = new DataGridViewTextBoxColumn();
            _descriptionColumn = new DataGridViewTextBoxColumn();
            _contactColumn = new DataGridViewButtonColumn();
            _idColumn = new DataGridViewTextBoxColumn();
            _label4 = new Label();
            _label2 = new Label();
            _dataGridView2 = new DataGridView();
            _sucProcessStepIdColumn = new DataGridViewTextBoxColumn();
            _sucColumn = new DataGridViewTextBoxColumn();
            _label1 = new Label();
            _dataGridView1 = new DataGridView();
            _spcColumn = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)_dataset).BeginInit();
            ((ISupportInitialize)_tbProcessStep).BeginInit();
            ((ISupportInitialize)_tbSUC).BeginInit();
            ((ISupportInitialize)_tbSPC).BeginInit();
            ((ISupportInitialize)_dgProcessStep).BeginInit();
            ((ISupportInitialize)_dataGridView2).BeginInit();
            ((ISupportInitialize)_dataGridView1).BeginInit();
            SuspendLayout();
            // 
            // _dataset
            // 
            _dataset.DataSetName = StringLookup.bkk("", 58324);
            _dataset.Relations.AddRange(new[]
            {
                new DataRelation(StringLookup.bkk("", 60768), StringLookup.bkk("", 63643), StringLookup.bkk("", 57351),
                                 new[] { StringLookup.bkk("", 61122) }, new[] { StringLookup.bkk("", 61932) }, false),
                new DataRelation(StringLookup.bkk("", 58620), StringLookup.bkk("", 63643), StringLookup.bkk("", 57982),
                                 new[] { StringLookup.bkk("", 61122) }, new[] { StringLookup.bkk("", 61932) }, false)
            });
            _dataset.Tables.AddRange(new[] { _tbProcessStep, _tbSUC, _tbSPC });
            // 
            // _tbProcessStep
            // 
            _tbProcessStep.Columns.AddRange(new[] { _colProcessStepId, _colDescription, _colVersion, _colDateTime });
            _tbProcessStep.Constraints.AddRange(new Constraint[]
            {
                new UniqueConstraint(StringLookup.bkk("", 63567), new[] { StringLookup.bkk("", 61122) }, false)
            });
            _tbProcessStep.TableName = StringLookup.bkk("", 63643);
            // 
            // _colProcessStepId
            // 
            _colProcessStepId.AutoIncrement = true;
            _colProcessStepId.ColumnName = StringLookup.bkk("", 61122);
            _colProcessStepId.DataType = typeof(int);
            // 
            // _colDescription
            // 
            _colDescription.Caption = StringLookup.bkk("", 58387);
            _colDescription.ColumnName = StringLookup.bkk("", 63199);
            // 
            // _colVersion
            // 
            _colVersion.Caption = StringLookup.bkk("", 58734);
            _colVersion.ColumnName = StringLookup.bkk("", 58401);
            // 
            // _colDateTime
            // 
            _colDateTime.Caption = StringLookup.bkk("", 63067);
            _colDateTime.ColumnName = StringLookup.bkk("", 61856);
            // 
            // _tbSUC
            // 
            _tbSUC.Columns.AddRange(new[] { _colSucProcessStepId, _colSuc });
            _tbSUC.Constraints.AddRange(new Constraint[]
            {
                new ForeignKeyConstraint(StringLookup.bkk("", 58620), StringLookup.bkk("", 63643),
                                         new[] { StringLookup.bkk("", 61122) }, new[] { StringLookup.bkk("", 61932) },
                                         AcceptRejectRule.Cascade, Rule.Cascade, Rule.Cascade)
            });
            _tbSUC.TableName = StringLookup.bkk("", 57982);
            // 
            // _colSucProcessStepId
            // 
            _colSucProcessStepId.ColumnName = StringLookup.bkk("", 61932);
            _colSucProcessStepId.DataType = typeof(int);
            // 
            // _colSuc
            // 
            _colSuc.Caption = StringLookup.bkk("", 57640);
            _colSuc.ColumnName = StringLookup.bkk("", 58019);
            // 
            // _tbSPC
            // 
            _tbSPC.Columns.AddRange(new[] { _colSpcProcessStepId, _colSpc });
            _tbSPC.Constraints.AddRange(new Constraint[]
            {
                new ForeignKeyConstraint(StringLookup.bkk("", 60768), StringLookup.bkk("", 63643),
                                         new[] { StringLookup.bkk("", 61122) }, new[] { StringLookup.bkk("", 61932) },
                                         AcceptRejectRule.Cascade, Rule.Cascade, Rule.Cascade)
            });
            _tbSPC.TableName = StringLookup.bkk("", 57351);
            // 
            // _colSpcProcessStepId
            // 
            _colSpcProcessStepId.ColumnName = StringLookup.bkk("", 61932);
            _colSpcProcessStepId.DataType = typeof(int);
            // 
            // _colSpc
            // 
            _colSpc.Caption = StringLookup.bkk("", 61409);
            _colSpc.ColumnName = StringLookup.bkk("", 61842);
            // 
            // _dgProcessStep
            // 
            resources.ApplyResources(_dgProcessStep, StringLookup.bkk("", 61112));
            _dgProcessStep.AutoGenerateColumns = false;
            _dgProcessStep.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            _dgProcessStep.Columns.AddRange(new DataGridViewColumn[] { _versionColumn, _dateColumn, _descriptionColumn, _contactColumn, _idColumn });
            _dgProcessStep.DataMember = StringLookup.bkk("", 63643);
            _dgProcessStep.DataSource = _dataset;
            _dgProcessStep.MultiSelect = false;
            _dgProcessStep.Name = StringLookup.bkk("", 61112);
            _dgProcessStep.CellClick += _dataGridView2_CellClick;
            _dgProcessStep.DataError += _dataGridView2_DataError;
            // 
            // _versionColumn
            // 
            _versionColumn.DataPropertyName = StringLookup.bkk("", 58401);
            resources.ApplyResources(_versionColumn, StringLookup.bkk("", 62284));
            _versionColumn.Name = StringLookup.bkk("", 62284);
            // 
            // _dateColumn
            // 
            _dateColumn.DataPropertyName = StringLookup.bkk("", 61856);
            resources.ApplyResources(_dateColumn, StringLookup.bkk("", 62965));
            _dateColumn.Name = StringLookup.bkk("", 62965);
            // 
            // _descriptionColumn
            // 
            _descriptionColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            _descriptionColumn.DataPropertyName = StringLookup.bkk("", 63199);
            resources.ApplyResources(_descriptionColumn, StringLookup.bkk("", 59754));
            _descriptionColumn.Name = StringLookup.bkk("", 59754);
            // 
            // _contactColumn
            // 
            resources.ApplyResources(_contactColumn, StringLookup.bkk("", 60698));
            _contactColumn.Name = StringLookup.bkk("", 60698);
            _contactColumn.Text = StringLookup.bkk("", 61083);
            _contactColumn.UseColumnTextForButtonValue = true;
            // 
            // _idColumn
            // 
            _idColumn.DataPropertyName = StringLookup.bkk("", 61122);
            resources.ApplyResources(_idColumn, StringLookup.bkk("", 63426));
            _idColumn.Name = StringLookup.bkk("", 63426);
            // 
            // _label4
            // 
            resources.ApplyResources(_label4, StringLookup.bkk("", 63077));
            _label4.Name = StringLookup.bkk("", 63077);
            // 
            // _label2
            // 
            resources.ApplyResources(_label2, StringLookup.bkk("", 58598));
            _label2.Name = StringLookup.bkk("", 58598);
            // 
            // _dataGridView2
            // 
            resources.ApplyResources(_dataGridView2, StringLookup.bkk("", 63044));
            _dataGridView2.AutoGenerateColumns = false;
            _dataGridView2.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            _dataGridView2.Columns.AddRange(new DataGridViewColumn[] { _sucProcessStepIdColumn, _sucColumn });
            _dataGridView2.DataMember = StringLookup.bkk("", 62578);
            _dataGridView2.DataSource = _dataset;
            _dataGridView2.MultiSelect = false;
            _dataGridView2.Name = StringLookup.bkk("", 63044);
            _dataGridView2.DataError += _dataGridView2_DataError;
            // 
            // _sucProcessStepIdColumn
            // 
            _sucProcessStepIdColumn.DataPropertyName = StringLookup.bkk("", 61932);
            resources.ApplyResources(_sucProcessStepIdColumn, StringLookup.bkk("", 61821));
            _sucProcessStepIdColumn.Name = StringLookup.bkk("", 61821);
            // 
            // _sucColumn
            // 
            _sucColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            _sucColumn.DataPropertyName = StringLookup.bkk("", 58019);
            resources.ApplyResources(_sucColumn, StringLookup.bkk("", 62920));
            _sucColumn.Name = StringLookup.bkk("", 62920);
            // 
            // _label1
            // 
            resources.ApplyResources(_label1, StringLookup.bkk("", 63700));
            _label1.Name = StringLookup.bkk("", 63700);
            // 
            // _dataGridView1
            // 
            resources.ApplyResources(_dataGridView1, StringLookup.bkk("", 62444));
            _dataGridView1.AutoGenerateColumns = false;
            _dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            _dataGridView1.Columns.AddRange(new DataGridViewColumn[] { _spcColumn });
            _dataGridView1.DataMember = StringLookup.bkk("", 63128);
            _dataGridView1.DataSource = _dataset;
            _dataGridView1.MultiSelect = false;
            _dataGridView1.Name = StringLookup.bkk("", 62444);
            _dataGridView1.DataError += _dataGridView2_DataError;
            // 
            // _spcColumn
            // 
            _spcColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            _spcColumn.DataPropertyName = StringLookup.bkk("", 61842);
            resources.ApplyResources(_spcColumn, StringLookup.bkk("", 61712));
            _spcColumn.Name = StringLookup.bkk("", 61712);
            // 
            // ProcessStepPanel
            // 
            resources.ApplyResources(this, StringLookup.bkk("", 62249));
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_dataGridView1);
            Controls.Add(_label1);
            Controls.Add(_dataGridView2);
            Controls.Add(_label2);
            Controls.Add(_dgProcessStep);
            Controls.Add(_label4);
            Name = StringLookup.bkk("", 62211);
            ((ISupportInitialize)_dataset).EndInit();
            ((ISupportInitialize)_tbProcessStep).EndInit();
            ((ISupportInitialize)_tbSUC).EndInit();
            ((ISupportInitialize)_tbSPC).EndInit();
            ((ISupportInitialize)_dgProcessStep).EndInit();
            ((ISupportInitialize)_dataGridView2).EndInit();
            ((ISupportInitialize)_dataGridView1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        /// <summary>
        /// Each of the three tables reports both changed and deleted rows, so adding, editing or
        /// removing a step or an abbreviation all reach ControlContentChanged.
        /// </summary>
        private void AfterInitializeComponent()
        {
            _tbProcessStep.RowDeleted += ControlContentChanged;
            _tbProcessStep.RowChanged += ControlContentChanged;
            _tbSPC.RowChanged += ControlContentChanged;
            _tbSPC.RowDeleted += ControlContentChanged;
            _tbSUC.RowDeleted += ControlContentChanged;
            _tbSUC.RowChanged += ControlContentChanged;
        }
    }
}
