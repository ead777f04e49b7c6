/*
 * A DataGridView column whose cells are built from ButtonCell and whose default style centres
 * content in the cell. The constructor installs that centred style, and the CellTemplate setter
 * checks which cell types may replace the template. ReadOnly always reports true.
 * ShouldSerializeDefaultCellStyle lets the Windows Forms designer skip the style while it still
 * equals that centred default.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace IxdaVan
{
	class CenteredTemplateColumn : DataGridViewColumn
	{
		public CenteredTemplateColumn() : base(new ButtonCell())
		{
			base.DefaultCellStyle = new DataGridViewCellStyle
			{
				Alignment = DataGridViewContentAlignment.MiddleCenter
			};
		}

		public override DataGridViewCell CellTemplate
		{
			get
			{
				return base.CellTemplate;
			}
			set
			{
				// Null goes straight to the base. Any other template must pass the type check
				// against ButtonCell, or InvalidCastException is thrown before the base template
				// changes.
				if (value != null && !value.GetType().IsAssignableFrom(typeof(ButtonCell)))
				{
					throw new InvalidCastException(string.Format("", typeof(ButtonCell)));
				}
				base.CellTemplate = value;
			}
		}

		[Browsable(true)]
		public override DataGridViewCellStyle DefaultCellStyle
		{
			get
			{
				return base.DefaultCellStyle;
			}
			set
			{
				base.DefaultCellStyle = value;
			}
		}

		[DefaultValue(true)]
		public override bool ReadOnly
		{
			// The getter ignores whatever the setter stored in the base, so the column always
			// reports read-only, matching the DefaultValue attribute.
			get
			{
				return true;
			}
			set
			{
				base.ReadOnly = value;
			}
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder(64);
			stringBuilder.Append("");
			stringBuilder.Append(this.Name);
			stringBuilder.Append("");
			stringBuilder.Append(this.Index);
			stringBuilder.Append("");
			return stringBuilder.ToString();
		}

		/// <summary>
		/// The designer finds this method by name. It returns false when no style exists or every
		/// property is at its default, with MiddleCenter counted as the default alignment. A style
		/// that only centres text is therefore not written out, while setting Format to, for
		/// example, N2 makes this true.
		/// </summary>
		private bool ShouldSerializeDefaultCellStyle()
		{
			if (!this.HasDefaultCellStyle)
			{
				return false;
			}
			DataGridViewCellStyle defaultCellStyle = this.DefaultCellStyle;
			return !defaultCellStyle.BackColor.IsEmpty || !defaultCellStyle.ForeColor.IsEmpty || !defaultCellStyle.SelectionBackColor.IsEmpty || !defaultCellStyle.SelectionForeColor.IsEmpty || defaultCellStyle.Font != null || !defaultCellStyle.IsNullValueDefault || !defaultCellStyle.IsDataSourceNullValueDefault || !string.IsNullOrEmpty(defaultCellStyle.Format) || !defaultCellStyle.FormatProvider.Equals(CultureInfo.CurrentCulture) || defaultCellStyle.Alignment != DataGridViewContentAlignment.MiddleCenter || defaultCellStyle.WrapMode != DataGridViewTriState.NotSet || defaultCellStyle.Tag != null || !defaultCellStyle.Padding.Equals(Padding.Empty);
		}
	}
}
