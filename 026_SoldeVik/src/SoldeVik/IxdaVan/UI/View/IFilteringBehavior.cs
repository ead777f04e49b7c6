using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// IFilteringBehaviors are used to filter a list of items by a  search string.
    /// </summary>
    /// <remarks><seealso cref="XtSimpleTextFilteringBehavior"/></remarks>
    public interface IFilteringBehavior
    {
        /// <summary>
        /// Filters a list of items by a search string, possibly caseinsensitive.
        /// </summary>
        /// <remarks>Implements a search operation on a source list of items based on a 
        /// search string.  The user specifies if the search is case insensitive.</remarks>
        /// <param name="searchText">The search string.</param>
        /// <param name="items">The source list of items. (usually TextSearch.ItemCollection)</param>
        /// <param name="escapedItems">The source list of items that are unselected in ItemsSelector.</param>
        /// <param name="textSearchPath">Path to the TextSearch property inside 
        /// items that should be searched against, or an empty string to use 
        /// the ToString() representation of the item.</param>
        /// <param name="textSearchMode">Text search mode.</param>
        /// <param name="emptySearchTextMode">Specifies what mode should be assigned to XtAutoCompleteBox.SelectedText
        /// when search text is zero length</param>
        /// <returns>An enumeration of the filtered items that match the search criteria.</returns>
        IEnumerable<object> FindMatchingItems(string searchText, IList items, IEnumerable<object> escapedItems, string textSearchPath,
                                              TextSearchMode textSearchMode, EmptySearchTextMode emptySearchTextMode);
    }
}
