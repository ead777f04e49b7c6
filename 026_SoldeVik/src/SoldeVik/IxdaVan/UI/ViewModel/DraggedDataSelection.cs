/*
 * Pairs a drag payload with the selection wrapper it was dragged from, so both travel together as
 * one mutable object.
 */
using SoldeVik.IxdaVan.UI.Common.DragAndDrop;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class DraggedDataSelection
    {
        #region ctor

        public DraggedDataSelection(SelectionExtensionItemWrapper selection,
            DraggedData data)
        {
            DraggedData = data;
            Selection = selection;
        }
        #endregion

        public DraggedData DraggedData { get; set; }
        public SelectionExtensionItemWrapper Selection { get; set; }
    }
}
