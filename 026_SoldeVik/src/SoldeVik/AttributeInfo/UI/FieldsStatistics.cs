/*
 * Shows summary statistics and a histogram for one numeric, non-OID column of the presenter's data
 * table, in a fixed dialog. OnLoad writes an all-zero statistics template and fills the combo box
 * with eligible columns. OnShown then selects the requested column. That either raises the
 * selection handler or, if the column is already selected, refreshes directly. Each refresh
 * computes statistics through a TableHistogram, writes them to the rich text box, and renders a
 * DataGraphT histogram into a bitmap for the picture box, while isPopulating and lastColumn
 * suppress redundant recomputation.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Display;
using SoldeVik.AttributeInfo.Independent.Entities;
using SoldeVik.Utils.UI;
using SoldeVik.AttributeInfo.Properties;
using IxdaVan;

namespace SoldeVik.AttributeInfo.UI
{
    internal class FieldsStatistics : Form
    {
        private readonly global::AttributeTable.AttributeGridPresenter presenter;
        private readonly int columnIndex;
        /// <summary>
        /// Binding a DataSource raises SelectedIndexChanged; this flag keeps that event from
        /// computing statistics while the list is still being filled.
        /// </summary>
        private bool isPopulating;
        /// <summary>
        /// Column whose statistics were last shown. It is set in a finally block, so it also
        /// records a column whose computation threw.
        /// </summary>
        private ColumnInfo lastColumn;

        /// <summary>
        /// a supplies columns and data; b indexes presenter.Columns and names the column to show
        /// first, and it must still be valid when OnShown runs.
        /// </summary>
        public FieldsStatistics(global::AttributeTable.AttributeGridPresenter a, int b)
        {
            presenter = a;
            columnIndex = b;
            InitializeComponent();
        }

        private ColumnInfo SelectedColumn
        {
            get { return (ColumnInfo)comboFields.SelectedItem; }
            set { comboFields.SelectedItem = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Text += presenter.HeaderPrefix;
            // The null cast picks the IStatisticsResults overload, which prints zeros for every
            // value, so the text box shows its layout before any column is computed.
            ShowStatistics((IStatisticsResults)null);
            PopulateFields();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Processing pending messages lets the dialog finish painting before the possibly slow
            // computation starts.
            Application.DoEvents();
            // If binding already selected the requested column, assigning it again would raise no
            // selection change, so the refresh must be called explicitly.
            if (SelectedColumn == presenter.Columns[columnIndex])
            {
                RefreshStatistics();
                return;
            }
            SelectedColumn = presenter.Columns[columnIndex];
        }

        private void PopulateFields()
        {
            isPopulating = true;
            try
            {
                // Only numeric non-OID columns are offered; for example, columns OBJECTID, NAME
                // and AREA would leave only AREA, given that OBJECTID is the OID and NAME is text.
                var list = presenter.Columns
                    .Where(info => info.IsNumeric && !info.IsOid)
                    .ToList();
                comboFields.ValueMember = nameof(ColumnInfo.Name);
                comboFields.DisplayMember = nameof(ColumnInfo.Name);
                comboFields.DataSource = list;
                ComboBoxUtils.AdjustDropDownWidthByItems(comboFields);
            }
            finally
            {
                isPopulating = false;
            }
        }

        private void comboFields_SelectedIndexChanged(object a, EventArgs b)
        {
            // Skips events raised during binding and reselection of the column already displayed.
            if (isPopulating || lastColumn == SelectedColumn) return;
            RefreshStatistics();
        }

        private void RefreshStatistics()
        {
            try
            {
                // The wait cursor is restored in the finally block even when computing or drawing
                // throws.
                Cursor = Cursors.WaitCursor;
                ShowStatistics(SelectedColumn);
            }
            finally
            {
                lastColumn = SelectedColumn;
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// a must not be null, since its Index is read at once; an empty combo box makes
        /// SelectedColumn null.
        /// </summary>
        private void ShowStatistics(ColumnInfo a)
        {
            IDataGraphT dataGraphT;
            Bitmap bitmap;
            tagRECT tagRECT1, tagRECT2;
            Size clientSize;

            var thistogram = new TableHistogram
            {
                Field = presenter.Columns[a.Index].Name,
                Table = presenter.DataTable
            };
            var statisticsResults = thistogram as IStatisticsResults;

            if (statisticsResults == null)
                throw new ApplicationException("Statistics are not available for the selected field.");

            ShowStatistics(statisticsResults);

            dataGraphT = new DataGraphT();
            // The histogram series reads the same data table as the statistics, splits the values
            // into 15 bins and is drawn in 3D.
            ISeriesProperties series = dataGraphT.AddSeries(nameof(IHistogramSeriesProperties));
            series.SourceData = presenter.DataTable;
            series.SetField(0, a.Name);
            series.CustomColor = 16711680;
            ((IHistogramSeriesProperties)series).BinCount = 15;
            dataGraphT.GeneralProperties.Show3D = true;
            clientSize = pictureHistogram.ClientSize;
            bitmap = new Bitmap(clientSize.Width, clientSize.Height);
            dataGraphT.GeneralProperties.Title = Resources.FieldsStatistics_GraphTitle;
            tagRECT2 = tagRECT1 = FieldTypeFormatter.akgh(pictureHistogram.DisplayRectangle);
            dataGraphT.Update(null);
            Graphics graphics = Graphics.FromImage(bitmap);
            try
            {
                // The graph draws into the bitmap through a GDI device context, which is released
                // before the Graphics object is disposed.
                IntPtr hdc = graphics.GetHdc();
                dataGraphT.DrawToDC(hdc.ToInt32(), ref tagRECT1, ref tagRECT2);
                graphics.ReleaseHdc(hdc);
            }
            finally
            {
                graphics?.Dispose();
            }
            pictureHistogram.Image = bitmap;
        }

        /// <summary>
        /// A null argument leaves all six values at zero. Doubles are rounded to six decimals, so a
        /// mean of 2.3456789 is shown as 2.345679.
        /// </summary>
        private void ShowStatistics(IStatisticsResults a)
        {
            int count = 0;
            double maximum = 0.0;
            double mean = 0.0;
            double minimum = 0.0;
            double deviation = 0.0;
            double sum = 0.0;
            if (a != null)
            {
                count = a.Count;
                minimum = a.Minimum;
                deviation = a.StandardDeviation;
                mean = a.Mean;
                maximum = a.Maximum;
                sum = a.Sum;
            }
            textStatistics.Clear();
            var writer = new System.Text.StringBuilder();
            writer.AppendFormat(Resources.FieldsStatistics_StatLine_Count, count).AppendLine();
            writer.AppendFormat(Resources.FieldsStatistics_StatLine_Minimum, Math.Round(minimum, 6)).AppendLine();
            writer.AppendFormat(Resources.FieldsStatistics_StatLine_Maximum, Math.Round(maximum, 6)).AppendLine();
            writer.AppendFormat(Resources.FieldsStatistics_StatLine_Sum, Math.Round(sum, 6)).AppendLine();
            writer.AppendFormat(Resources.FieldsStatistics_StatLine_Mean, Math.Round(mean, 6)).AppendLine();
            writer.AppendFormat(Resources.FieldsStatistics_StatLine_Deviation, Math.Round(deviation, 6)).AppendLine();

            // Tab stops at 0 and 140 pixels line up any tab-separated value in the format strings
            // at one column.
            textStatistics.SelectionTabs = new[] { 0, 140 };
            textStatistics.Text = writer.ToString();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Initializer...

        /// <summary>
        /// Text and layout for each control come from the resource entries kw1 to kw5. The
        /// DisplayMember and ValueMember set here are replaced by column names in PopulateFields.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(FieldsStatistics));
            labelField = new Label();
            comboFields = new ComboBox();
            labelStatistics = new Label();
            textStatistics = new RichTextBox();
            pictureHistogram = new PictureBox();
            ((ISupportInitialize)(pictureHistogram)).BeginInit();
            this.SuspendLayout();

            resources.ApplyResources(labelField, "kw1");
            labelField.Name = "kw1";

            comboFields.DisplayMember = "DisplayMember";
            comboFields.DropDownStyle = ComboBoxStyle.DropDownList;
            comboFields.FormattingEnabled = true;
            resources.ApplyResources(comboFields, "kw2");
            comboFields.Name = "kw2";
            comboFields.ValueMember = "ValueMember";
            comboFields.SelectedIndexChanged += comboFields_SelectedIndexChanged;

            resources.ApplyResources(labelStatistics, "kw3");
            labelStatistics.Name = "kw3";

            resources.ApplyResources(textStatistics, "kw4");
            textStatistics.Name = "kw4";
            textStatistics.ReadOnly = true;

            resources.ApplyResources(pictureHistogram, "kw5");
            pictureHistogram.Name = "kw5";
            pictureHistogram.TabStop = false;

            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(pictureHistogram);
            Controls.Add(textStatistics);
            Controls.Add(labelStatistics);
            Controls.Add(comboFields);
            Controls.Add(labelField);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            HelpButton = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FieldsStatistics";
            ShowIcon = false;
            ShowInTaskbar = false;
            ((ISupportInitialize)(pictureHistogram)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private IContainer components;
        private Label labelField;
        private ComboBox comboFields;
        private Label labelStatistics;
        private RichTextBox textStatistics;
        private PictureBox pictureHistogram;
    }
}
