/*
 * Pairs a column with a sort direction and a position in the sort order; ColumnIndex and FieldName
 * read through to Column on every access.
 */
namespace SoldeVik.AttributeInfo.Independent.Entities
{
	using System;



	public class SortingOption
	{

        public SortingOption(
            int sortingOrderIndex,
			bool isAscending,
			ColumnInfo column
		)
		{
            this.SortingOrderIndex = sortingOrderIndex;
            this.IsAscending = isAscending;
            this.Column = column;
		}

        public ColumnInfo Column { get; set; }

        public int ColumnIndex
        {
            get
            {
                return this.Column.Index;
            }
        }

        public bool IsAscending { get; set; }

        public string FieldName
        {
            get
            {
                return this.Column.Name;
            }
        }



        /// <summary>
        /// Stored exactly as given, with no check against other options.
        /// </summary>
        public int SortingOrderIndex { get; set; }



    }
}
