/*
 * A DataGridView cell that stores double values and edits them with a NumericEditingControl.
 * Whenever editing begins, the cell hands its integer-only flag and its bounds to that control.
 * The grid reads ValueType, EditType and DefaultNewRowValue to type new rows and to pick the
 * editor. It turns edited text back into a value through ParseFormattedValue.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ObriNo.UI.Controls;

namespace SoldeVik.IxdaVan.UI.WinFormsControls
{
	public class DataGridViewNumericCell : DataGridViewTextBoxCell
	{
		#region -----[ Fields ]-----
		double _minValue;
		double _maxValue;
		#endregion

		#region -----[ Properties ]-----
		/// <summary>
		/// Enables/disables fraction part of digits.
		/// </summary>
		[DefaultValue(false)]
		public bool IntegerOnly { get; set; }

		[DefaultValue(double.MinValue)]
		public double MinValue
		{
			get { return _minValue; }
			set
			{
				_minValue = value;
				// Keeps MinValue <= MaxValue by raising the upper bound, and MaxValue's setter
				// lowers the lower bound the same way. Example: with Min 0 and Max 10, setting Max
				// to -5 makes Min -5 too.
				if (_maxValue < _minValue) _maxValue = _minValue;
			}
		}

		[DefaultValue(double.MaxValue)]
		public double MaxValue
		{
			get { return _maxValue; }
			set
			{
				_maxValue = value;
				if (_minValue > _maxValue) _minValue = _maxValue;
			}
		}
		#endregion

		#region .ctor
		public DataGridViewNumericCell()
		{
			IntegerOnly = false;
			MinValue = double.MinValue;
			MaxValue = double.MaxValue;
		}
		#endregion

		#region Member methods overriding
		public override Type ValueType
		{
			get { return typeof(double); }
		}

		public override Type EditType
		{
			get { return typeof(NumericEditingControl); }
		}

		public override object DefaultNewRowValue
		{
			get { return (double)0; }
		}

		public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
		{
			return Convert.ToDouble(formattedValue);
		}

		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
		{
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
			// The base call has already created or reused the grid's editing control; if it is not
			// a NumericEditingControl, the cell's flag and bounds are not applied.
			NumericEditingControl editingControl = DataGridView.EditingControl as NumericEditingControl;
			if (editingControl == null) return;

			editingControl.EditingControlDataGridView = DataGridView;
			editingControl.IntegerOnly = IntegerOnly;
			editingControl.MinValue = MinValue;
			editingControl.MaxValue = MaxValue;
			// The editor starts from the cell's stored value, so a new row begins at
			// DefaultNewRowValue, 0.
			editingControl.Value = Convert.ToDouble(Value);
		}
		#endregion
	}
}
