/*
 * Shows an accuracy record as a text box plus an editable grid bound to a one-table data set, and
 * converts it back. SetMetadata fills the table from AccuracyData, and GetMetadata builds a new
 * AccuracyData from the current rows. Between those two calls, the table is the only store for the
 * attribute list. InitHelpProvider and SubscribeToChangeData attach help text and one change
 * handler to the controls. Grid data errors are swallowed, so a bad cell edit is cancelled rather
 * than thrown.
 */
using System;
using System.Data;
using System.Windows.Forms;
using MetadataEditor.AL.Data;
using MetadataEditor.Common.Utils;
using Metadata.Standards.FGDC.Properties;

namespace MetadataEditor.UI.Panels
{
    public partial class AccuracyPanel : UserControl
    {
        public AccuracyPanel()
        {
            InitializeComponent();
        }

        #region Public methods

        /// <summary>
        /// Sets the metadata to be displayed on this control.
        /// </summary>
        /// <param name="data">The metadata variables.</param>
        public void SetMetadata(AccuracyData data)
        {
            // Load mode suspends notifications, index upkeep and constraint checks while the table
            // is refilled, and Clear first drops the rows of any earlier record.
            dataSet.BeginInit();
            attracTable.BeginLoadData();
            attracTable.Clear();
            attracrTextBox.Text = data.Attraccr;

            foreach (var attr in data.Qattracc)
            {
                // Argument order follows the table's columns, value then explain.
                attracTable.Rows.Add(attr.Attraccv, attr.Attracce);
            }
            attracTable.EndLoadData();
            dataSet.EndInit();
        }

        /// <summary>
        /// Gets the metadata displayed on this control.
        /// </summary>
        /// <returns>The metadata variables.</returns>
        public AccuracyData GetMetadata()
        {
            AccuracyData data = new AccuracyData();
            data.Attraccr = attracrTextBox.Text;

            foreach (DataRow row in attracTable.Rows)
            {
                // A null or DBNull cell, such as one left blank, is read back as an empty string.
                AccuracyData.Attribute a =
                    new AccuracyData.Attribute()
                    {
                        Attraccv = row.ItemArray[0] as string ?? string.Empty,
                        Attracce = row.ItemArray[1] as string ?? string.Empty,
                    };
                data.Qattracc.Add(a);
            }
            return data;
        }

        /// <summary>
        /// Initializes the help provider connection to controls.
        /// </summary>
        /// <param name="helper">The HelpProvider component.</param>
        public void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
                throw new ArgumentNullException("helper");
            Gui.InitHelpText(helper, accuracyHelpLabel, attracrTextBox, Resources.LocalizedText43);
            Gui.InitHelpText(helper, attracrLabel, Resources.LocalizedText44);
            Gui.InitHelpText(helper, attracDataGrid, 
                Resources.LocalizedText44, new string[] { Resources.LocalizedText45, Resources.LocalizedText46 });
        }

        /// <summary>
        /// Subscribe to value change event.
        /// </summary>
        public void SubscribeToChangeData(EventHandler handler)
        {
            if (handler == null)
                throw new ArgumentNullException("handler");
            // One handler receives row edits, row deletes and text changes alike, so callers learn
            // only that something changed, not what.
            DataRowChangeEventHandler eh_row = new DataRowChangeEventHandler(handler);
            attracTable.RowChanged += eh_row;
            attracTable.RowDeleted += eh_row;
            attracrTextBox.TextChanged += handler;
        }

        #endregion

        #region Private methods

        private void attracDataGrid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            ConstraintException ex = e.Exception as ConstraintException;
            if (ex != null)
                MessageBox.Show(Resources.LocalizedText42);
            // Every grid data error is suppressed and the edit cancelled; only constraint
            // violations show a message.
            e.ThrowException = false;
            e.Cancel = true;
        }

        #endregion
    }
}
