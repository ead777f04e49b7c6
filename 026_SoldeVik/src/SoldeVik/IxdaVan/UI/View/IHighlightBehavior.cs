using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// IHighlightBehaviors are used to highlight first item inside the list of filtered items
    /// that matches the search string.
    /// </summary>
    /// <remarks><seealso cref="XtSimpleTextHighlightBehavior"/></remarks>
    public interface IHighlightBehavior
    {
        /// <summary>
        /// Returns index of the item that should be highlighted.
        /// </summary>
        /// <param name="searchText">The search string.</param>
        /// <param name="filteredItems">The list of filtered items.</param>
        /// <param name="escapedItems">The source list of items that are unselected in ItemsSelector.</param>
        /// <param name="textSearchPath">Path to the TextSearch property inside 
        /// items that should be searched against, or an empty string to use 
        /// the ToString() representation of the item.</param>
        /// <param name="textSearchMode">Seaech mode.</param>
        /// <returns>Index to highlight, -1 if index is out of range.</returns>
        int FindHighlightedIndex(string searchText, IList filteredItems, IEnumerable<object> escapedItems, string textSearchPath, TextSearchMode textSearchMode);
    }
}
