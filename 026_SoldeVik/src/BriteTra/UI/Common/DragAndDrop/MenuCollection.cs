/*
 * Holds a list of WPF context menus, adding nothing to List.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace BriteTra.UI.Common.DragAndDrop
{
    public class MenuCollection : List<ContextMenu>
    {
        public MenuCollection()
        {
        }
    }
}
