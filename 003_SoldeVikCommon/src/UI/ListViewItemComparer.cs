/*
 * Orders ListView items by the text of one sub-item column, either as a ListView sorter or in a
 * generic sort. The column, the direction and the string comparer are checked by the constructors
 * and properties. Compare reads them on every call, so changing them between sorts changes the
 * next ordering. Null items go after non-null ones in either direction.
 */
using System;
using System.Windows.Forms;

namespace SoldeVik.Common.UI
{
    // Implements the manual sorting of items by columns.
    public class ListViewItemComparer : System.Collections.Generic.IComparer<ListViewItem>, System.Collections.IComparer
    {
        private int col;
        private SortOrder order;
        private System.Collections.Generic.IComparer<string> strcmp;
        /// <summary>
        /// The order keeps its default value, SortOrder.None, so Compare returns 0 for every pair
        /// until a SortOrder is set.
        /// </summary>
        public ListViewItemComparer()
        {	
            col = -1;
            strcmp = System.StringComparer.CurrentCulture;
        }
        public ListViewItemComparer(int columnIndex, SortOrder sortOrder)
        {
            if (columnIndex < 0)
                throw new ArgumentOutOfRangeException("column", columnIndex, "column must be greater than zero.");
            if (!Enum.IsDefined(typeof(SortOrder), sortOrder))
                throw new System.ComponentModel.InvalidEnumArgumentException("order", (int)sortOrder, typeof(SortOrder));

            this.col = columnIndex;
            this.order = sortOrder;
            this.strcmp = System.StringComparer.CurrentCulture;
        }
        /// <summary>
        /// Runs the same checks as the two-argument constructor and also requires a non-null
        /// comparer, such as StringComparer.OrdinalIgnoreCase, to replace the current-culture
        /// comparison.
        /// </summary>
        public ListViewItemComparer(int columnIndex, SortOrder sortOrder, System.Collections.Generic.IComparer<string> customStringComparer)
        {
            if (columnIndex < 0)
                throw new ArgumentOutOfRangeException("column", columnIndex, "column must be greater than zero.");
            if (!Enum.IsDefined(typeof(SortOrder), sortOrder))
                throw new System.ComponentModel.InvalidEnumArgumentException("order", (int)sortOrder, typeof(SortOrder));
            if (customStringComparer == null)
                throw new ArgumentNullException("customStringComparer");


            this.col = columnIndex;
            this.order = sortOrder;
            this.strcmp = customStringComparer;
        }

        public int ColumnIndex
        {
            get { return this.col; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("ColumnIndex", value, "column must be greater than zero.");
                this.col = value;
            }
        }
        public SortOrder SortOrder
        {
            get { return this.order; }
            set
            {
                if (!Enum.IsDefined(typeof(SortOrder), value))
                    throw new System.ComponentModel.InvalidEnumArgumentException("SortOrder", (int)value, typeof(SortOrder));
                this.order = value;
            }
        }
        public System.Collections.Generic.IComparer<string> StringComparer
        {
            get { return this.strcmp; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("StringComparer");
                this.strcmp = value;
            }
        }

        /// <summary>
        /// Descending order negates the comparer result. For example, "apple" against "banana"
        /// gives a negative number when ascending and a positive one when descending. col must be a
        /// valid SubItems index for both items, or the indexer throws.
        /// </summary>
        public virtual int Compare(ListViewItem x, ListViewItem y)
        {
            if ((x == null && y == null) || this.order == SortOrder.None)
                return 0;
            if (x != null && y != null) {
                int cmp = this.strcmp.Compare(x.SubItems[col].Text, y.SubItems[col].Text);
                return this.order == SortOrder.Ascending ? cmp : -cmp;
            } else if (x != null)
                return -1;
            else
                return 1;
        }
        /// <summary>
        /// Arguments that are not a ListViewItem become null through as. They are then treated like
        /// null items and sorted after real items.
        /// </summary>
        int System.Collections.IComparer.Compare(object x, object y)
        {
            return this.Compare(x as ListViewItem, y as ListViewItem);
        }
    }
}
