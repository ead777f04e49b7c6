namespace SoldeVik.Common.UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Implements the <see cref="IComparer"/> and <see cref="IComparer{ListViewItem}"/> interfaces to facilitate sorting items within a ListView control.
    /// </summary>
    public class ListViewItemComparer : IComparer, IComparer<ListViewItem>
    {
        private int columnIndex = -1;
        private SortOrder sortOrder;
        private IComparer<string> stringComparer;

        /// <summary>
        /// Initializes a new instance of the <see cref="ListViewItemComparer" /> class with the
        /// default search settings. Compares items as strings using the current culture.
        /// </summary>
        public ListViewItemComparer()
        {
            StringComparer = System.StringComparer.CurrentCulture;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListViewItemComparer" /> class using the
        /// given column index and sort order.  Items are compared as strings using the current
        /// culture.
        /// </summary>
        /// <param name="columnIndex">The column index</param>
        /// <param name="sortOrder">The sort order</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="columnIndex"/> is less than zero.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="sortOrder"/> is not a defined <see cref="SortOrder"/> value.
        /// </exception>
        public ListViewItemComparer(int columnIndex, SortOrder sortOrder)
        {
            if (columnIndex < 0)
            {
                throw new ArgumentOutOfRangeException("columnIndex", columnIndex, "Column index is less than zero.");
            }

            if (!Enum.IsDefined(typeof(SortOrder), sortOrder))
            {
                throw new InvalidEnumArgumentException("sortOrder", (int)sortOrder, typeof(SortOrder));
            }

            this.columnIndex = columnIndex;
            this.sortOrder = sortOrder;
            StringComparer = System.StringComparer.CurrentCulture;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListViewItemComparer" /> class using the
        /// given column index and sort order.  Items are compared as strings using the given
        /// string comparer.
        /// </summary>
        /// <param name="columnIndex">The column index</param>
        /// <param name="sortOrder">The sort order</param>
        /// <param name="customStringComparer">An instance of a class implementing the <see cref="IComparer{String}"/> interface that will be used to compare the strings within the column.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="columnIndex"/> is less than zero.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="sortOrder"/> is not a defined <see cref="SortOrder"/> value.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="customStringComparer"/> is <c>null</c>.
        /// </exception>
        public ListViewItemComparer(int columnIndex, SortOrder sortOrder, IComparer<string> customStringComparer)
        {
            if (columnIndex < 0)
                throw new ArgumentOutOfRangeException("columnIndex", columnIndex, "Column index is less than zero.");

            if (!Enum.IsDefined(typeof(SortOrder), sortOrder))
                throw new InvalidEnumArgumentException("sortOrder", (int)sortOrder, typeof(SortOrder));

            if (customStringComparer == null)
                throw new ArgumentNullException("customStringComparer");

            this.columnIndex = columnIndex;
            this.sortOrder = sortOrder;
            this.stringComparer = customStringComparer;
        }

        /// <summary>
        /// Gets/sets the column index of the subitem to compare.
        /// </summary>
        /// <remarks>
        /// This only has meaning for <see cref="ListView"/> controls that are in 'Details' mode.
        /// </remarks>
        /// <value>
        /// The column index.
        /// </value>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Attempt to set the column to a value that is less than zero.
        /// </exception>
        public int ColumnIndex
        {
            get
            {
                return this.columnIndex;
            }

            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value", value, "Column index is less than zero.");
                this.columnIndex = value;
            }
        }

        /// <summary>
        /// Get/sets the ordering of the sort.
        /// </summary>
        /// <remarks>
        /// When the sort order is <see cref="System.Windows.Forms.SortOrder.None"/> all items compare as equal.
        /// </remarks>
        /// <value>
        /// The sort order.
        /// </value>
        /// <seealso cref="SortOrder"/>
        /// <exception cref="ArgumentException">
        /// Attempt to set the sorting order to a value that is not a defined <see cref="SortOrder"/> value.
        /// </exception>
        public SortOrder SortOrder
        {
            get
            {
                return this.sortOrder;
            }

            set
            {
                if (!Enum.IsDefined(typeof(SortOrder), value))
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(SortOrder));
                this.sortOrder = value;
            }
        }

        /// <summary>
        /// Gets/sets the <see cref="IComparer{String}"/> instance used when
        /// comparing the text of the specified items.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// Attempt to set the property to <c>null</c>.
        /// </exception>
        public IComparer<string> StringComparer
        {
            get
            {
                return this.stringComparer;
            }

            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                this.stringComparer = value;
            }
        }

        /// <summary>
        /// Does the comparison.
        /// </summary>
        /// <param name="x">First item.</param>
        /// <param name="y">Second item.</param>
        /// <returns>Less then zero if x precedes y in the sort order, zero if the items are equal, greater than zero if x follows y in the sort order.</returns>
        public virtual int Compare(ListViewItem x, ListViewItem y)
        {
            // Two null items are equal.
            if (x == null && y == null)
            {
                return 0;
            }

            // Without a sort order all items are equal.
            if (this.sortOrder == SortOrder.None)
            {
                return 0;
            }

            // A null item follows any non-null item.
            if (object.ReferenceEquals(x, null) || object.ReferenceEquals(y, null))
            {
                return (x == null) ? 1 : -1;
            }

            int result = this.stringComparer.Compare(x.SubItems[this.columnIndex].Text, y.SubItems[this.columnIndex].Text);

            // Adjust the comparison according to the specified sort order.
            if (this.sortOrder == SortOrder.Ascending)
            {
                return result;
            }
            else
            {
                return -result;
            }
        }

        /// <summary>
        /// Does the comparison.
        /// </summary>
        /// <param name="x">First item.</param>
        /// <param name="y">Second item.</param>
        /// <returns>Less then zero if x precedes y in the sort order, zero if the items are equal, greater than zero if x follows y in the sort order.</returns>
        int IComparer.Compare(object x, object y)
        {
            return this.Compare(x as ListViewItem, y as ListViewItem);
        }
    }
}
