/*
 * Event data holding an earlier text plus a selection start and length, all settable.
 */
using System;

namespace SoldeVik.IxdaVan.UI.View
{
    public class TextChangedByUserInteractionEventArgs : EventArgs
    {
        public string OldText { get; set; }

        public int OldSelectionStart { get; set; }

        public int OldSelectionLength { get; set; }

    }
}
