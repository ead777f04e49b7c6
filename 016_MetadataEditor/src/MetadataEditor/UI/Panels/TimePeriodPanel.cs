/*
 * Edits a time-period record in a Windows Forms panel: a free-text "current" field plus one of
 * three date forms (a single date, a list of dates, or a start/end range), picked by radio
 * buttons. SetMetadata fills the controls from a TimePeriodData between BeginInitMetadata and
 * EndInitMetadata, then clears the dirty flag. GetMetadata builds a new TimePeriodData that holds
 * at most one date form, the one whose radio button is checked. One shared CheckedChanged handler
 * enables the checked form's controls, disables the others and moves error marks along with them.
 * Text and grid edits are all routed to ControlContentChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using MetadataEditor.AL;
using MetadataEditor.UI;
using MetadataEditor.AL.Data;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.Utils;
using IxdaVan;

namespace MetadataEditor.UI.Panels
{
    using Properties = Metadata.Standards.FGDC.Properties;
    [MetadataPanel("Time period")]
    public class TimePeriodPanel : MetadataPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// The order matters because InitializeComponent creates the controls that InitializeEvents
        /// subscribes to; swapping the two calls would subscribe on null fields and throw.
        /// </summary>
        public TimePeriodPanel()
        {
            InitializeComponent();

            InitializeEvents();
        }

        /// <summary>
        /// Names TimePeriodData as the data type this panel handles; the two overrides below
        /// exchange that same type with the manager.
        /// </summary>
        public override Type DataType
        {
            get { return typeof(TimePeriodData); }
        }

        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetTimePeriodData();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            manager.SetTimePeriodData(data as TimePeriodData);
        }

        /// <summary>
        /// The multiple-dates radio button and the grid share one help text, and so do the three
        /// Today buttons.
        /// </summary>
        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
            {
                throw new ArgumentNullException("helper");
            }

            Gui.InitHelpText(helper, labelCurrent, textBoxCurrent, Properties.Resources.LocalizedText034);
            Gui.InitHelpText(helper, radioButtonSingleDate, Properties.Resources.LocalizedText044);
            Gui.InitHelpText(helper, radioButtonMultipleDates, Properties.Resources.LocalizedText054);
            Gui.InitHelpText(helper, radioButtonDateRange, Properties.Resources.LocalizedText064);
            Gui.InitHelpText(helper, maskedTextBoxSingleDate, Properties.Resources.LocalizedText074);
            Gui.InitHelpText(helper, labelRangeDateStartHelp, maskedTextBoxRangeDateStart, Properties.Resources.LocalizedText084);
            Gui.InitHelpText(helper, labelRangeDateEndHelp, maskedTextBoxRangeDateEnd, Properties.Resources.LocalizedText094);
            Gui.InitHelpText(helper, dataGridViewMultipleDates, Properties.Resources.LocalizedText054);
            Gui.InitHelpText(helper, buttonTodaySingle, Properties.Resources.LocalizedText61784);
            Gui.InitHelpText(helper, buttonTodayRangeStart, Properties.Resources.LocalizedText61784);
            Gui.InitHelpText(helper, buttonTodayRangeEnd, Properties.Resources.LocalizedText61784);
        }

        /// <summary>
        /// Current is always copied and all four date fields start as null, so only the checked
        /// form is filled; with no radio checked, every date field stays null. In single and range
        /// mode, text that DateTime.TryParse rejects, such as an empty or half-filled mask, becomes
        /// DateTime.Now instead of null.
        /// </summary>
        public override AbstractData GetMetadata()
        {
            var metaData = new TimePeriodData();

            metaData.Current = textBoxCurrent.Text;
            metaData.Sngdate = null;
            metaData.Rngdates_begdate = null;
            metaData.Rngdates_enddate = null;
            metaData.Mdattim = null;

            if (radioButtonSingleDate.Checked)
            {
                DateTime outDate;
                metaData.Sngdate = DateTime.TryParse(maskedTextBoxSingleDate.Text, out outDate) ? outDate : DateTime.Now;
            }
            else if (radioButtonMultipleDates.Checked)
            {
                metaData.Mdattim = new List<DateTime>();
                DateTime outDate;
                // Rows whose first cell is not a parsable string are skipped. This includes the
                // grid's new-row placeholder, whose null value makes TryParse return false, so an
                // all-invalid grid yields an empty list, not null.
                foreach (DataGridViewRow row in dataGridViewMultipleDates.Rows)
                {
                    if (DateTime.TryParse(row.Cells[0].Value as string, out outDate))
                    {
                        metaData.Mdattim.Add(outDate);
                    }
                }
            }
            else if (radioButtonDateRange.Checked)
            {
                DateTime outDate;
                metaData.Rngdates_begdate = DateTime.TryParse(maskedTextBoxRangeDateStart.Text, out outDate) ? outDate : DateTime.Now;
                metaData.Rngdates_enddate = DateTime.TryParse(maskedTextBoxRangeDateEnd.Text, out outDate) ? outDate : DateTime.Now;
            }

            return metaData;
        }

        /// <summary>
        /// Input that is null or not a TimePeriodData is ignored. The checks run in order of
        /// precedence: Sngdate wins over Mdattim, which wins over the range. An empty list does not
        /// count, and the range needs both ends. If nothing matches, the fields are cleared but the
        /// radio selection is left as it was.
        /// </summary>
        public override void SetMetadata(AbstractData data)
        {
            var metaData = data as TimePeriodData;
            if (metaData == null) return;

            try
            {
                BeginInitMetadata();

                // Clearing every input first stops a previous record's values from lingering in
                // the controls of forms this record does not use.
                maskedTextBoxSingleDate.Text = "";
                maskedTextBoxRangeDateStart.Text = "";
                maskedTextBoxRangeDateEnd.Text = "";
                dataGridViewMultipleDates.Rows.Clear();
                textBoxCurrent.Text = metaData.Current;

                if (metaData.Sngdate != null)
                {
                    radioButtonSingleDate.Checked = true;
                    maskedTextBoxSingleDate.Text = DateFormatter.FormatInvariantTime(metaData.Sngdate.Value);
                    Validators.ValidateEmptyString(maskedTextBoxSingleDate, errorProviderDates);
                }
                else if (metaData.Mdattim != null && metaData.Mdattim.Count > 0)
                {
                    radioButtonMultipleDates.Checked = true;
                    foreach (var item in metaData.Mdattim)
                    {
                        dataGridViewMultipleDates.Rows.Add(DateFormatter.FormatInvariantTime(item));
                    }
                }
                else if (metaData.Rngdates_begdate != null && metaData.Rngdates_enddate != null)
                {
                    radioButtonDateRange.Checked = true;
                    maskedTextBoxRangeDateStart.Text = DateFormatter.FormatInvariantTime(metaData.Rngdates_begdate.Value);
                    Validators.ValidateEmptyString(maskedTextBoxRangeDateStart, errorProviderDates);
                    maskedTextBoxRangeDateEnd.Text = DateFormatter.FormatInvariantTime(metaData.Rngdates_enddate.Value);
                    Validators.ValidateEmptyString(maskedTextBoxRangeDateEnd, errorProviderDates);
                }
            }
            finally
            {
                // This runs in finally because the Text and Rows changes above raise events wired
                // to ControlContentChanged. Loading a record must not leave the panel marked as
                // edited, even if a step throws.
                IsDataDirty = false;
                EndInitMetadata();
            }
        }

        /// <summary>
        /// RowsRemoved catches deleted rows, which CellValueChanged does not report. It also fires
        /// for Rows.Clear in SetMetadata, which runs inside the Begin/End init bracket.
        /// </summary>
        private void InitializeEvents()
        {
            textBoxCurrent.TextChanged += ControlContentChanged;
            maskedTextBoxSingleDate.TextChanged += ControlContentChanged;
            maskedTextBoxRangeDateStart.TextChanged += ControlContentChanged;
            maskedTextBoxRangeDateEnd.TextChanged += ControlContentChanged;

            dataGridViewMultipleDates.CellValueChanged += ControlContentChanged;
            dataGridViewMultipleDates.RowsRemoved += ControlContentChanged;
        }

        /// <summary>
        /// Each Today button fills its box with the current time via DateFormatter and reruns the
        /// empty check, so any error mark already on that box is cleared.
        /// </summary>
        void buttonTodaySingle_Click(object sender, EventArgs e)
        {
            var now = DateTime.Now;
            maskedTextBoxSingleDate.Text = DateFormatter.FormatInvariantTime(now);
            Validators.ValidateEmptyString(maskedTextBoxSingleDate, errorProviderDates);
        }

        void buttonTodayRangeStart_Click(object sender, EventArgs e)
        {
            var now = DateTime.Now;
            maskedTextBoxRangeDateStart.Text = DateFormatter.FormatInvariantTime(now);
            Validators.ValidateEmptyString(maskedTextBoxRangeDateStart, errorProviderDates);
        }

        void buttonTodayRangeEnd_Click(object sender, EventArgs e)
        {
            var now = DateTime.Now;
            maskedTextBoxRangeDateEnd.Text = DateFormatter.FormatInvariantTime(now);
            Validators.ValidateEmptyString(maskedTextBoxRangeDateEnd, errorProviderDates);
        }

        /// <summary>
        /// All three radio buttons are wired to this handler. Switching modes raises it twice, once
        /// for the button losing its check and once for the one gaining it. Because each call
        /// branches on whichever button is now checked, both calls do the same work.
        /// </summary>
        void radioButtonSingleDate_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonSingleDate.Checked)
            {
                maskedTextBoxSingleDate.Enabled = true;
                buttonTodaySingle.Enabled = true;
                Validators.ValidateEmptyString(maskedTextBoxSingleDate, errorProviderDates);

                // The disabled grid is greyed with ControlLight and its selection cleared, since a
                // disabled DataGridView keeps its normal colours and any selection.
                dataGridViewMultipleDates.Enabled = false;
                dataGridViewMultipleDates.DefaultCellStyle.BackColor = SystemColors.ControlLight;
                dataGridViewMultipleDates.ClearSelection();

                labelRangeDateStartHelp.Enabled = false;
                labelRangeDateEndHelp.Enabled = false;
                maskedTextBoxRangeDateStart.Enabled = false;
                maskedTextBoxRangeDateEnd.Enabled = false;
                buttonTodayRangeStart.Enabled = false;
                buttonTodayRangeEnd.Enabled = false;

                // Error marks are removed from boxes being disabled, so stale warnings don't show
                // on inputs that GetMetadata will ignore.
                Validators.UndoValidation(maskedTextBoxRangeDateStart, errorProviderDates);
                Validators.UndoValidation(maskedTextBoxRangeDateEnd, errorProviderDates);
                // Switching modes counts as an edit, because it changes which date form
                // GetMetadata produces.
                ControlContentChanged(sender, e);
            }
            else if (radioButtonMultipleDates.Checked)
            {
                maskedTextBoxSingleDate.Enabled = false;
                buttonTodaySingle.Enabled = false;
                Validators.UndoValidation(maskedTextBoxSingleDate, errorProviderDates);

                dataGridViewMultipleDates.Enabled = true;
                dataGridViewMultipleDates.DefaultCellStyle.BackColor = SystemColors.Window;

                labelRangeDateStartHelp.Enabled = false;
                labelRangeDateEndHelp.Enabled = false;
                maskedTextBoxRangeDateStart.Enabled = false;
                maskedTextBoxRangeDateEnd.Enabled = false;
                buttonTodayRangeStart.Enabled = false;
                buttonTodayRangeEnd.Enabled = false;

                Validators.UndoValidation(maskedTextBoxRangeDateStart, errorProviderDates);
                Validators.UndoValidation(maskedTextBoxRangeDateEnd, errorProviderDates);
                ControlContentChanged(sender, e);
            }
            else if (radioButtonDateRange.Checked)
            {
                maskedTextBoxSingleDate.Enabled = false;
                buttonTodaySingle.Enabled = false;
                Validators.UndoValidation(maskedTextBoxSingleDate, errorProviderDates);

                dataGridViewMultipleDates.Enabled = false;
                dataGridViewMultipleDates.DefaultCellStyle.BackColor = SystemColors.ControlLight;
                dataGridViewMultipleDates.ClearSelection();

                labelRangeDateStartHelp.Enabled = true;
                labelRangeDateEndHelp.Enabled = true;
                maskedTextBoxRangeDateStart.Enabled = true;
                maskedTextBoxRangeDateEnd.Enabled = true;
                buttonTodayRangeStart.Enabled = true;
                buttonTodayRangeEnd.Enabled = true;

                // Both range boxes are rechecked on entering range mode, so an empty start or end
                // shows its mark straight away.
                Validators.ValidateEmptyString(maskedTextBoxRangeDateStart, errorProviderDates);
                Validators.ValidateEmptyString(maskedTextBoxRangeDateEnd, errorProviderDates);
                ControlContentChanged(sender, e);
            }
        }

        /// <summary>
        /// Shared by textBoxCurrent through InitializeComponent; because it validates the sender,
        /// each box checks itself. None of these handlers sets e.Cancel, so focus can always leave
        /// a box whose value is flagged.
        /// </summary>
        private void maskedTextBoxSingleDate_Validating(object sender, CancelEventArgs e)
        {
            Validators.ValidateEmptyString(sender as Control, errorProviderDates);
        }

        private void maskedTextBoxRangeDateStart_Validating(object sender, CancelEventArgs e)
        {
            Validators.ValidateEmptyString(sender as Control, errorProviderDates);
        }

        private void maskedTextBoxRangeDateEnd_Validating(object sender, CancelEventArgs e)
        {
            Validators.ValidateEmptyString(sender as Control, errorProviderDates);
        }

        /// <summary>
        /// Checks e.FormattedValue, the text being committed, not the old cell value. The error
        /// text only marks the cell and the edit is never cancelled, so unparsable text is kept and
        /// later skipped by GetMetadata.
        /// </summary>
        private void dataGridViewMultipleDates_CellValidating(Object sender, DataGridViewCellValidatingEventArgs e)
        {
            DataGridViewCell cell = dataGridViewMultipleDates.Rows[e.RowIndex].Cells[e.ColumnIndex];
            DateTime result;
            if (DateTime.TryParse(e.FormattedValue as String, out result))
            {
                cell.ErrorText = "";
            }
            else
            {
                // An empty ErrorText clears the cell's error icon, while this resource string sets
                // it.
                cell.ErrorText = Properties.Resources.LocalizedText024;
            }
        }

        /// <summary>
        /// components owns errorProviderDates, which InitializeComponent constructs with this
        /// container, so disposing components also releases the error provider.
        /// </summary>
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimePeriodPanel));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            this.textBoxCurrent = new System.Windows.Forms.TextBox();
            this.labelCurrent = new System.Windows.Forms.Label();
            this.groupBoxDates = new System.Windows.Forms.GroupBox();
            this.labelRangeDateEndHelp = new System.Windows.Forms.Label();
            this.labelRangeDateStartHelp = new System.Windows.Forms.Label();
            this.buttonTodayRangeEnd = new System.Windows.Forms.Button();
            this.buttonTodayRangeStart = new System.Windows.Forms.Button();
            this.maskedTextBoxRangeDateEnd = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBoxRangeDateStart = new System.Windows.Forms.MaskedTextBox();
            this.dataGridViewMultipleDates = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumnMultipleDates = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.buttonTodaySingle = new System.Windows.Forms.Button();
            this.maskedTextBoxSingleDate = new System.Windows.Forms.MaskedTextBox();
            this.radioButtonDateRange = new System.Windows.Forms.RadioButton();
            this.radioButtonMultipleDates = new System.Windows.Forms.RadioButton();
            this.radioButtonSingleDate = new System.Windows.Forms.RadioButton();
            this.errorProviderDates = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBoxDates.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMultipleDates)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderDates)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxCurrent
            // 
            resources.ApplyResources(this.textBoxCurrent, "textBoxCurrent");
            this.errorProviderDates.SetIconAlignment(this.textBoxCurrent, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBoxCurrent.IconAlignment"))));
            this.textBoxCurrent.Name = "textBoxCurrent";
            this.textBoxCurrent.Validating += new System.ComponentModel.CancelEventHandler(this.maskedTextBoxSingleDate_Validating);
            // 
            // labelCurrent
            // 
            resources.ApplyResources(this.labelCurrent, "labelCurrent");
            this.labelCurrent.Name = "labelCurrent";
            // 
            // groupBoxDates
            // 
            resources.ApplyResources(this.groupBoxDates, "groupBoxDates");
            this.groupBoxDates.Controls.Add(this.labelRangeDateEndHelp);
            this.groupBoxDates.Controls.Add(this.labelRangeDateStartHelp);
            this.groupBoxDates.Controls.Add(this.buttonTodayRangeEnd);
            this.groupBoxDates.Controls.Add(this.buttonTodayRangeStart);
            this.groupBoxDates.Controls.Add(this.maskedTextBoxRangeDateEnd);
            this.groupBoxDates.Controls.Add(this.maskedTextBoxRangeDateStart);
            this.groupBoxDates.Controls.Add(this.dataGridViewMultipleDates);
            this.groupBoxDates.Controls.Add(this.buttonTodaySingle);
            this.groupBoxDates.Controls.Add(this.maskedTextBoxSingleDate);
            this.groupBoxDates.Controls.Add(this.radioButtonDateRange);
            this.groupBoxDates.Controls.Add(this.radioButtonMultipleDates);
            this.groupBoxDates.Controls.Add(this.radioButtonSingleDate);
            this.groupBoxDates.Name = "groupBoxDates";
            this.groupBoxDates.TabStop = false;
            // 
            // labelRangeDateEndHelp
            // 
            resources.ApplyResources(this.labelRangeDateEndHelp, "labelRangeDateEndHelp");
            this.labelRangeDateEndHelp.Name = "labelRangeDateEndHelp";
            // 
            // labelRangeDateStartHelp
            // 
            resources.ApplyResources(this.labelRangeDateStartHelp, "labelRangeDateStartHelp");
            this.labelRangeDateStartHelp.Name = "labelRangeDateStartHelp";
            // 
            // buttonTodayRangeEnd
            // 
            resources.ApplyResources(this.buttonTodayRangeEnd, "buttonTodayRangeEnd");
            this.buttonTodayRangeEnd.Name = "buttonTodayRangeEnd";
            this.buttonTodayRangeEnd.UseVisualStyleBackColor = true;
            this.buttonTodayRangeEnd.Click += new System.EventHandler(this.buttonTodayRangeEnd_Click);
            // 
            // buttonTodayRangeStart
            // 
            resources.ApplyResources(this.buttonTodayRangeStart, "buttonTodayRangeStart");
            this.buttonTodayRangeStart.Name = "buttonTodayRangeStart";
            this.buttonTodayRangeStart.UseVisualStyleBackColor = true;
            this.buttonTodayRangeStart.Click += new System.EventHandler(this.buttonTodayRangeStart_Click);
            // 
            // maskedTextBoxRangeDateEnd
            // 
            resources.ApplyResources(this.maskedTextBoxRangeDateEnd, "maskedTextBoxRangeDateEnd");
            this.errorProviderDates.SetIconAlignment(this.maskedTextBoxRangeDateEnd, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("maskedTextBoxRangeDateEnd.IconAlignment"))));
            this.maskedTextBoxRangeDateEnd.Name = "maskedTextBoxRangeDateEnd";
            this.maskedTextBoxRangeDateEnd.SkipLiterals = false;
            this.maskedTextBoxRangeDateEnd.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            this.maskedTextBoxRangeDateEnd.ValidatingType = typeof(System.DateTime);
            this.maskedTextBoxRangeDateEnd.Validating += new System.ComponentModel.CancelEventHandler(this.maskedTextBoxRangeDateEnd_Validating);
            // 
            // maskedTextBoxRangeDateStart
            // 
            resources.ApplyResources(this.maskedTextBoxRangeDateStart, "maskedTextBoxRangeDateStart");
            this.errorProviderDates.SetIconAlignment(this.maskedTextBoxRangeDateStart, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("maskedTextBoxRangeDateStart.IconAlignment"))));
            this.maskedTextBoxRangeDateStart.Name = "maskedTextBoxRangeDateStart";
            this.maskedTextBoxRangeDateStart.SkipLiterals = false;
            this.maskedTextBoxRangeDateStart.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            this.maskedTextBoxRangeDateStart.ValidatingType = typeof(System.DateTime);
            this.maskedTextBoxRangeDateStart.Validating += new System.ComponentModel.CancelEventHandler(this.maskedTextBoxRangeDateStart_Validating);
            // 
            // dataGridViewMultipleDates
            // 
            resources.ApplyResources(this.dataGridViewMultipleDates, "dataGridViewMultipleDates");
            this.dataGridViewMultipleDates.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewMultipleDates.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumnMultipleDates});
            this.dataGridViewMultipleDates.Name = "dataGridViewMultipleDates";
            this.dataGridViewMultipleDates.RowTemplate.DefaultCellStyle.Format = "d";
            this.dataGridViewMultipleDates.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dataGridViewMultipleDates_CellValidating);
            // 
            // dataGridViewTextBoxColumnMultipleDates
            // 
            this.dataGridViewTextBoxColumnMultipleDates.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle9.Format = "d";
            dataGridViewCellStyle9.NullValue = null;
            this.dataGridViewTextBoxColumnMultipleDates.DefaultCellStyle = dataGridViewCellStyle9;
            resources.ApplyResources(this.dataGridViewTextBoxColumnMultipleDates, "dataGridViewTextBoxColumnMultipleDates");
            this.dataGridViewTextBoxColumnMultipleDates.Name = "dataGridViewTextBoxColumnMultipleDates";
            // 
            // buttonTodaySingle
            // 
            resources.ApplyResources(this.buttonTodaySingle, "buttonTodaySingle");
            this.buttonTodaySingle.Name = "buttonTodaySingle";
            this.buttonTodaySingle.UseVisualStyleBackColor = true;
            this.buttonTodaySingle.Click += new System.EventHandler(this.buttonTodaySingle_Click);
            // 
            // maskedTextBoxSingleDate
            // 
            resources.ApplyResources(this.maskedTextBoxSingleDate, "maskedTextBoxSingleDate");
            this.errorProviderDates.SetIconAlignment(this.maskedTextBoxSingleDate, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("maskedTextBoxSingleDate.IconAlignment"))));
            this.maskedTextBoxSingleDate.Name = "maskedTextBoxSingleDate";
            this.maskedTextBoxSingleDate.SkipLiterals = false;
            this.maskedTextBoxSingleDate.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            this.maskedTextBoxSingleDate.ValidatingType = typeof(System.DateTime);
            this.maskedTextBoxSingleDate.Validating += new System.ComponentModel.CancelEventHandler(this.maskedTextBoxSingleDate_Validating);
            // 
            // radioButtonDateRange
            // 
            resources.ApplyResources(this.radioButtonDateRange, "radioButtonDateRange");
            this.radioButtonDateRange.Name = "radioButtonDateRange";
            this.radioButtonDateRange.TabStop = true;
            this.radioButtonDateRange.UseVisualStyleBackColor = true;
            this.radioButtonDateRange.CheckedChanged += new System.EventHandler(this.radioButtonSingleDate_CheckedChanged);
            // 
            // radioButtonMultipleDates
            // 
            resources.ApplyResources(this.radioButtonMultipleDates, "radioButtonMultipleDates");
            this.radioButtonMultipleDates.Name = "radioButtonMultipleDates";
            this.radioButtonMultipleDates.TabStop = true;
            this.radioButtonMultipleDates.UseVisualStyleBackColor = true;
            this.radioButtonMultipleDates.CheckedChanged += new System.EventHandler(this.radioButtonSingleDate_CheckedChanged);
            // 
            // radioButtonSingleDate
            // 
            resources.ApplyResources(this.radioButtonSingleDate, "radioButtonSingleDate");
            this.radioButtonSingleDate.Name = "radioButtonSingleDate";
            this.radioButtonSingleDate.TabStop = true;
            this.radioButtonSingleDate.UseVisualStyleBackColor = true;
            this.radioButtonSingleDate.CheckedChanged += new System.EventHandler(this.radioButtonSingleDate_CheckedChanged);
            // 
            // errorProviderDates
            // 
            this.errorProviderDates.ContainerControl = this;
            // 
            // TimePeriodPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxDates);
            this.Controls.Add(this.textBoxCurrent);
            this.Controls.Add(this.labelCurrent);
            this.Name = "TimePeriodPanel";
            this.groupBoxDates.ResumeLayout(false);
            this.groupBoxDates.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMultipleDates)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderDates)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label labelCurrent;
        private TextBox textBoxCurrent;
        private GroupBox groupBoxDates;
        private RadioButton radioButtonDateRange;
        private RadioButton radioButtonMultipleDates;
        private RadioButton radioButtonSingleDate;
        private Button buttonTodaySingle;
        private MaskedTextBox maskedTextBoxSingleDate;
        /// <summary>
        /// The grid has one text column, and GetMetadata reads each row's value from its first cell
        /// as a string.
        /// </summary>
        private DataGridView dataGridViewMultipleDates;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumnMultipleDates;
        private Button buttonTodayRangeStart;
        private Button buttonTodayRangeEnd;
        private Label labelRangeDateEndHelp;
        private Label labelRangeDateStartHelp;
        private MaskedTextBox maskedTextBoxRangeDateEnd;
        private MaskedTextBox maskedTextBoxRangeDateStart;
        /// <summary>
        /// One provider serves textBoxCurrent and all three masked date boxes, so UndoValidation on
        /// one control leaves the marks on the others in place.
        /// </summary>
        private ErrorProvider errorProviderDates;
    }
}
