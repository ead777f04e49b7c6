using System;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// AdditionalItemPosition describes position of the additional item relative to all items.
    /// </summary>
    /// <remarks><seealso cref="XtAutoCompleteBox.AdditionalItem"/></remarks>
    [Serializable]
    public enum AdditionalItemPosition
    {
        /// <summary>
        /// Additional item will be displayed first.
        /// </summary>
        First,
        /// <summary>
        /// Additional item will be displayed last.
        /// </summary>
        Last
    }
}
