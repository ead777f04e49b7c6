using System;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Is used to specify the behavior to use when the search text is empty.
    /// </summary>
    [Serializable]
    public enum EmptySearchTextMode
	{
        /// <summary>
        /// No items are shown.
        /// </summary>
        ShowNothing,

        /// <summary>
        /// AutoComplete should skip filtering and show all items.
        /// </summary>
	    ShowAll
	}
}
