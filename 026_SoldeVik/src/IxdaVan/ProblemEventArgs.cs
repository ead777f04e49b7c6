/*
 * Event data for a problem report: a position, an optional error text and the ItemKind source, all
 * fixed at construction through private setters.
 */
using System;

namespace IxdaVan
{
	internal class ProblemEventArgs : EventArgs
	{
		private int _line;
		internal int Line { get { return this._line; } private set { this._line = value; } }
		private int _column;
		internal int Column { get { return this._column; } private set { this._column = value; } }
		private string _errorText;
		internal string ErrorText { get { return this._errorText; } private set { this._errorText = value; } }
		private ItemKind _source;
		internal ItemKind Source { get { return this._source; } private set { this._source = value; } }

		internal ProblemEventArgs(int iRow, int iCol, string errorItem, ItemKind attr)
		{
			Line = iCol;
			Column = iRow;
			ErrorText = errorItem;
			Source = attr;
		}

		/// <summary>
		/// ErrorText stays null with this overload.
		/// </summary>
		internal ProblemEventArgs(int iRow, int iCol, ItemKind attr)
		{
			Line = iCol;
			Column = iRow;
			Source = attr;
		}

		/// <summary>
		/// Line and Column become -1 when no position is known; ErrorText stays null.
		/// </summary>
		internal ProblemEventArgs(ItemKind attr)
		{
			Line = -1;
			Column = -1;
			Source = attr;
		}
	}
}
