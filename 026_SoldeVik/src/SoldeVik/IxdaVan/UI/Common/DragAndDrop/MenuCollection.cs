/*
 * A WPF context menu list that adds no members of its own.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.Common.DragAndDrop
{
    public class MenuCollection:List<ContextMenu>
    {
    }
}
