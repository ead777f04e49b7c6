using System.ComponentModel;
using System.Windows.Forms;

namespace AttributeTable
{
	internal sealed class FormatTextColumn : DataGridViewTextBoxColumn
	{
		internal string FormatString;

		internal FormatTextColumn()
		{
			this.ReadOnly = true;
			this.CellTemplate = new FormatTextCell();
		}

		[DefaultValue(true)]
		public override bool ReadOnly
		{
			get
			{
				return true;
			}
			set
			{
				base.ReadOnly = value;
			}
		}
	}

	internal sealed class FormatTextCell : DataGridViewTextBoxCell
	{
		public FormatTextCell()
		{
			this.ReadOnly = true;
		}

		protected override object GetValue(int rowIndex)
		{
			bool canAdd = DataGridView.AllowUserToAddRows;
			int offset = 0;
			if (canAdd)
			{
				offset = 1;
			}
			if (rowIndex < DataGridView.RowCount - offset)
			{
				return string.Format(((FormatTextColumn) DataGridView.Columns[ColumnIndex]).FormatString, new object[0]);
			}
			return string.Empty;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(true)]
		public override bool ReadOnly
		{
			get
			{
				return true;
			}
			set
			{
				base.ReadOnly = value;
			}
		}
	}
}
