/*
 * Lets a drag source report, for a data context, its allowed drag effects and its string-keyed
 * drag data.
 */
using System.Collections.Generic;
using System.Windows;

namespace SoldeVik.IxdaVan.UI.Common.DragAndDrop
{
    public interface IDragSource
    {
        DragDropEffects GetDragEffects(object dataContext);
        IDictionary<string, object> GetData(object dataContext);
    }
}
