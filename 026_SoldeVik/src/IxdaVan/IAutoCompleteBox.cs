/*
 * Contract an auto-complete control exposes: its search text, filtered and selected items,
 * drop-down state, and populate hooks, where OnPopulating returns a bool for the given text.
 */
using System.Collections;

namespace IxdaVan
{
    internal interface IAutoCompleteBox
    {
        IEnumerable FilteredItems { get; set; }

        string SearchText { get; }

        bool IsDropDownOpen { get; set; }

        object SelectedItem { get; set; }

        IEnumerable SelectedItems { get; set; }

        bool OnPopulating(string text);

        void OnPopulated(string text);

        void InitializeSelectedItemsCollectionIfRequired();

        IEnumerable GetSelectedItems();
    }
}
