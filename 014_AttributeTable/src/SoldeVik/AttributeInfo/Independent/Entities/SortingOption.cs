/*
 * Pairs a grid column with a sort direction and a position among the sort keys. ColumnIndex and
 * FieldName are read from the column, so they throw when Column is null.
 */
namespace SoldeVik.AttributeInfo.Independent.Entities
{
	public class SortingOption
	{
		private ColumnInfo column;
		private bool isAscending;
		private int sortingOrderIndex;

		public SortingOption(int sortingOrderIndex, bool isAscending, ColumnInfo column)
		{
			SortingOrderIndex = sortingOrderIndex;
			IsAscending = isAscending;
			Column = column;
		}

		public ColumnInfo Column
		{
			get => column;
			set => column = value;
		}

		public int ColumnIndex => Column.Index;

		public bool IsAscending
		{
			get => isAscending;
			set => isAscending = value;
		}

		public string FieldName => Column.Name;

		public int SortingOrderIndex
		{
			get => sortingOrderIndex;
			set => sortingOrderIndex = value;
		}
	}
}
