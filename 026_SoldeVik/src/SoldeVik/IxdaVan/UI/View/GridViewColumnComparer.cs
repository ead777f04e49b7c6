using System.Collections;
using System.ComponentModel;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Base comparer for sorting grid view columns in a given direction.
    /// </summary>
    public abstract class GridViewColumnComparer : IGridViewColumnComparer, IComparer
    {
        private ListSortDirection? _direction;

        /// <inheritdoc />
        public abstract int Compare(object x, object y);

        /// <summary>
        /// Gets or sets the sort direction.
        /// </summary>
        public ListSortDirection? Direction
        {
            get
            {
                return _direction;
            }
            set
            {
                if (value.HasValue && !System.Enum.IsDefined(typeof(ListSortDirection), value.Value))
                {
                    throw new InvalidEnumArgumentException(global::IxdaVan.StringLookup.Decrypt("", 58860),
                                                           (int)value.Value,
                                                           typeof(ListSortDirection));
                }

                _direction = value;
            }
        }
    }
}
