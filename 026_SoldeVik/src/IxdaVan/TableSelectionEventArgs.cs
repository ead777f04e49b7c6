/*
 * Shows a fixed footer text in every read-only cell of a grid column, computing it when each
 * cell's value is read. Each data row returns the column's Footer after it passes through
 * string.Format. The new-row placeholder at the bottom returns an empty string.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace IxdaVan
{
    internal sealed class FormattedTextColumn : DataGridViewTextBoxColumn
    {
        internal string Footer;
        /// <summary>
        /// The constructor gives every cell of the column a FormattedTextCell template, so the
        /// column's values come from that cell's GetValue rather than from a data source.
        /// </summary>
        internal FormattedTextColumn()
        {
            this.ReadOnly = true;
            this.CellTemplate = new FormattedTextCell();
        }

        [DefaultValue(true)]
        public override bool ReadOnly { get => true; set => base.ReadOnly = value; }
    }
    internal sealed class FormattedTextCell : DataGridViewTextBoxCell
    {
        public FormattedTextCell()
        {
            this.ReadOnly = true;
        }

        /// <summary>
        /// The value comes from the column's Footer, not from stored data, so all data rows show
        /// the same text. For example, with RowCount 5 and AllowUserToAddRows true, rows 0 to 3 get
        /// the footer and row 4 (the new row) gets an empty string.
        /// </summary>
        protected override object GetValue(int rowIndex)
        {
            if (rowIndex < this.DataGridView.RowCount - (this.DataGridView.AllowUserToAddRows ? 1 : 0))
            {
                // Footer is passed as a format string with no arguments, so doubled braces
                // collapse to single ones and a placeholder such as {0} throws FormatException.
                return string.Format(((FormattedTextColumn)this.DataGridView.Columns[this.ColumnIndex]).Footer);
            }
            else
                return string.Empty;
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue(true)]
        public override bool ReadOnly { get => true; set => base.ReadOnly = value; }
    }
}
