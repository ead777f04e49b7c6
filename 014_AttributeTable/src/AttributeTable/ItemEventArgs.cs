/*
 * Event data that names a grid cell by column and row, with a StatusCode and optional text; the
 * constructors take the column before the row.
 */
using System;

namespace AttributeTable
{
	class ItemEventArgs : EventArgs
	{
		int _rowIndex;
		int _columnIndex;
		string _text;
		StatusCode _cell;

		internal ItemEventArgs(int columnIndex, int rowIndex, string text, StatusCode cell)
		{
			this.RowIndex = rowIndex;
			this.ColumnIndex = columnIndex;
			this.Text = text;
			this.Cell = cell;
		}

		/// <summary>
		/// Text stays null with this overload.
		/// </summary>
		internal ItemEventArgs(int columnIndex, int rowIndex, StatusCode cell)
		{
			this.RowIndex = rowIndex;
			this.ColumnIndex = columnIndex;
			this.Cell = cell;
		}

		/// <summary>
		/// Both indices are -1 here, so handlers can tell the status applies to no particular cell.
		/// </summary>
		internal ItemEventArgs(StatusCode cell)
		{
			this.RowIndex = -1;
			this.ColumnIndex = -1;
			this.Cell = cell;
		}

		internal int RowIndex
		{
			get { return this._rowIndex; }
			private set { this._rowIndex = value; }
		}

		internal int ColumnIndex
		{
			get { return this._columnIndex; }
			private set { this._columnIndex = value; }
		}

		internal string Text
		{
			get { return this._text; }
			private set { this._text = value; }
		}

		internal StatusCode Cell
		{
			get { return this._cell; }
			private set { this._cell = value; }
		}
	}
}
