/*
 * Adapts NumericTextBox as the editing control a DataGridView hosts in a cell, passing the cell's
 * style and formatted value through Value. Every value change marks the control as changed and
 * tells the grid its current cell is dirty before raising ValueChanged.
 */
using System;
using System.Windows.Forms;

namespace ObriNo.UI.Controls
{
	public class NumericEditingControl : NumericTextBox, IDataGridViewEditingControl
	{
		private DataGridView _dataGridView;
		private bool _valueChanged;
		private int _rowIndex;

		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
		{
			Font = dataGridViewCellStyle.Font;
			ForeColor = dataGridViewCellStyle.ForeColor;
			BackColor = dataGridViewCellStyle.BackColor;
		}

		public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
		{
			// Returning true keeps every key, including arrows and Enter, in the text box instead
			// of letting the grid handle it.
			return true;
		}

		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
		{
			return EditingControlFormattedValue;
		}

		public void PrepareEditingControlForEdit(bool selectAll)
		{
			SelectAll();
		}

		public DataGridView EditingControlDataGridView
		{
			get { return _dataGridView; }
			set { _dataGridView = value; }
		}

		public object EditingControlFormattedValue
		{
			get { return Value; }
			set { Value = Convert.ToDouble(value); }
		}

		public int EditingControlRowIndex
		{
			get { return _rowIndex; }
			set { _rowIndex = value; }
		}

		public bool EditingControlValueChanged
		{
			get { return _valueChanged; }
			set { _valueChanged = value; }
		}

		public Cursor EditingPanelCursor
		{
			get { return Cursor; }
		}

		public bool RepositionEditingControlOnValueChange
		{
			get { return false; }
		}

		protected override void OnValueChanged()
		{
			_valueChanged = true;
			if (EditingControlDataGridView != null)
			{
				EditingControlDataGridView.NotifyCurrentCellDirty(true);
			}
			base.OnValueChanged();
		}
	}
}
