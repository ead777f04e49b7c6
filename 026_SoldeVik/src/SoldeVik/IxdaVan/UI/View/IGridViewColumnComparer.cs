using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// IGridViewColumnComparer is an interface which allows to 
    /// specify <see cref="ListSortDirection" /> required by the <see cref="Comparer" />
    /// used in the <see cref="ListCollectionView" />
    /// </summary>
    public interface IGridViewColumnComparer : IComparer
    {
        /// <summary>
        /// Null means no sort direction is set, as distinct from Ascending or Descending.
        /// </summary>
        ListSortDirection? Direction { get; set; }
    }
}
