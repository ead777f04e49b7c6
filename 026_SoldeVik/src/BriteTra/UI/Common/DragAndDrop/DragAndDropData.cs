/*
 * Pairs a dragged payload with the UI element it is dropped on; both properties stay settable
 * after construction.
 */
using System.Windows;
using IxdaVan;

namespace BriteTra.UI.Common.DragAndDrop
{
    internal sealed class DragAndDropData
    {
        public DragAndDropData(DragPayload data, UIElement dropTarget)
        {
            DraggedData = data;
            DropTarget = dropTarget;
        }

        public DragPayload DraggedData { get; set; }

        public UIElement DropTarget { get; set; }
    }
}
