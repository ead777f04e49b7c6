/*
 * Holds a drag payload together with the element it is dropped onto; both values stay writable
 * after construction.
 */
namespace SoldeVik.IxdaVan.UI.Common.DragAndDrop
{
    public sealed class DragAndDropData
    {
        public DragAndDropData(DraggedData data, System.Windows.UIElement dropTarget)
        {
            this.DraggedData = data;
            DropTarget = dropTarget;
        }
        public DraggedData DraggedData { get; set; }
        public System.Windows.UIElement DropTarget { get; set; }
    }
}
