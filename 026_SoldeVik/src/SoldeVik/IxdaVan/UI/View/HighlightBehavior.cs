namespace SoldeVik.IxdaVan.UI.View
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Represents an object to be used to find the correct item to highlight from a collection of items.
    /// </summary>
    public class HighlightBehavior : IHighlightBehavior
    {
        /// <summary>
        /// Returns the index of the item to highlight inside an items collection.
        /// </summary>
        /// <returns>
        /// The index of the item to highlight if found; otherwise 0.
        /// </returns>
        /// <param name="searchText">The text to search for.</param>
        /// <param name="filteredItems">The complete or filtered items collection.</param>
        /// <param name="textSearchPath">The path to find the value to search for inside each item.</param>
        /// <param name="escapedItems">The items to not search for.</param>
        /// <param name="textSearchMode">The search behavior for the item inside the collection.</param>
        public virtual int FindHighlightedIndex(string searchText, IList filteredItems, IEnumerable<object> escapedItems, string textSearchPath, TextSearchMode textSearchMode)
        {
            return 0; //Most common case is to return the first element. If nothing is found this value must always be 0
        }
    }
}
