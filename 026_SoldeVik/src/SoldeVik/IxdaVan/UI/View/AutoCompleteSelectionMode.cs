using System;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// AutoCompleteSelectionMode mode describes how AutoCompleteBox interact with
    /// a user who has selected multiple items in ItemsSelector.
    /// </summary>
    /// <remarks><seealso cref="XtAutoCompleteBox.AdditionalItemVisibility"/></remarks>
    [Serializable]
    public enum AutoCompleteSelectionMode
    {
        /// <summary>
        /// Only one selected item is handled by the AutoCompleteBox.
        /// </summary>
        Single,
        /// <summary>
        /// All selected items are handled by the AutoCompleteBox.
        /// </summary>
        Multiple
    }
}
