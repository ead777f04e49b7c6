/*
 * Defines a read-only DataGridView column whose cells are built from a ButtonCell template and
 * whose default cell style centers content. The constructor sets up both the template and the
 * centered style. The overridden properties keep the template within ButtonCell's type chain and
 * make the column report itself as read-only. ShouldSerializeDefaultCellStyle lets the designer
 * skip writing out the style while it still matches what the constructor set.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace AttributeTable
{
  class CenteredColumn : DataGridViewColumn
  {

    public CenteredColumn() : base(new global::IxdaVan.ButtonCell())
    {
      DataGridViewCellStyle headerCellStyle = new DataGridViewCellStyle();
      headerCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

      // Assigning the centered style as the default makes every cell in the column inherit
      // middle-center alignment unless the cell sets its own style.
      this.DefaultCellStyle = headerCellStyle;
    }

    public override DataGridViewCell CellTemplate
    {
      get
      {
        return base.CellTemplate;
      }
      set
      {
        // Only null or a template whose runtime type is ButtonCell or a type it derives from
        // passes this check.
        if ((value != null) && !value.GetType().IsAssignableFrom(typeof(global::IxdaVan.ButtonCell)))
        {
          throw new InvalidCastException(String.Format("Must be a {0}", typeof(global::IxdaVan.ButtonCell)));
        }
        base.CellTemplate = value;
      }
    }

    /// <summary>
    /// Browsable(true) keeps the overridden style visible in the designer's property grid.
    /// </summary>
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
      get
      {
        // The getter ignores any value given to the setter and always reports true, although the
        // setter still passes that value on to the base column.
        return true;
      }
      set
      {
        base.ReadOnly = value;
      }
    }

    public override string ToString()
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder(64);
      sb.Append("MetroDataGridViewCheckBoxColumn { Name=");
      sb.Append(this.Name);
      sb.Append(", Index=");
      // Index is -1 while the column is not yet part of a DataGridView.
      sb.Append(this.Index.ToString(System.Globalization.CultureInfo.CurrentCulture));
      sb.Append(" }");
      return sb.ToString();
    }

    /// <summary>
    /// The designer finds this method by its ShouldSerialize naming pattern. It returns true only
    /// when the style has a setting beyond the constructor's centered default. For example, a style
    /// with only Alignment set to MiddleCenter returns false and is not serialized, while adding a
    /// BackColor makes it return true.
    /// </summary>
    private bool ShouldSerializeDefaultCellStyle()
    {
      if (this.HasDefaultCellStyle)
      {
        DataGridViewCellStyle dgvcs = this.DefaultCellStyle;
        if ((!dgvcs.BackColor.IsEmpty) ||
          (!dgvcs.ForeColor.IsEmpty) ||
          (!dgvcs.SelectionBackColor.IsEmpty) ||
          (!dgvcs.SelectionForeColor.IsEmpty) ||
          (dgvcs.Font != null) ||
          (!dgvcs.IsNullValueDefault) ||
          (!dgvcs.IsDataSourceNullValueDefault) ||
          (!String.IsNullOrEmpty(dgvcs.Format)) ||
          (!dgvcs.FormatProvider.Equals(System.Globalization.CultureInfo.CurrentCulture)) ||
          (dgvcs.Alignment != DataGridViewContentAlignment.MiddleCenter) ||
          (dgvcs.WrapMode != DataGridViewTriState.NotSet) ||
          (dgvcs.Tag != null) ||
          (!dgvcs.Padding.Equals(Padding.Empty)))
        {
          return true;
        }
      }
      return false;
    }
  }
}
