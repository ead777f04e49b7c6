/*
 * A drop target reports the effects it accepts, performs the drop given a ControlDroping flag and
 * an above-element flag, and names a drop menu.
 */
using System.Windows;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.Common.DragAndDrop
{
    public enum ControlDroping
    {
        Default,
        Control
    }

    public interface IDropTarget
    {
        DragDropEffects GetDropEffects(IDraggedData dataObject);
        void Drop(IDraggedData dataObject, ControlDroping controlFlag, bool isAboveElement);
        string GetDropMenuName(IDraggedData dataObject);
    }
}
