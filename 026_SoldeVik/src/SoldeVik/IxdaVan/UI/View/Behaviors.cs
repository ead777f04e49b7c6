/*
 * Two attached behaviors hook PreviewMouseDown on their host element. When it fires, each walks up
 * the visual tree from that element and selects the nearest enclosing TreeListItem or TabItem. The
 * preview event tunnels before the control's own handlers run, and neither handler marks it
 * handled, so the selection happens first and normal click handling still follows. Each handler is
 * subscribed in OnCustomAttach and removed in OnCustomDetach, so a detached behavior no longer
 * reacts.
 */
#region Using Directives

using System.Windows;
using System.Windows.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;

#endregion Using Directives

namespace SoldeVik.IxdaVan.UI.View
{
    public sealed class TreeListItemSelectBehavior : BaseElementBehavior<FrameworkElement>
    {
        protected override void OnCustomAttach()
    {
        base.AssociatedObject.PreviewMouseDown += this.OnPreviewMouseDown;
    }

    /// <summary>
    /// The search starts from sender, which is the element the behavior is attached to, not
    /// necessarily the innermost element that was clicked.
    /// </summary>
    private void OnPreviewMouseDown(object sender, RoutedEventArgs e)
    {
        FrameworkElement element = sender as FrameworkElement;
        if (element is null)
        {
            return;
        }

        // Select the current clicked TreeListItem
        TreeListItem treeListItem = TreeHelper.TryFindParent<TreeListItem>(element);
        if (treeListItem is null)
        {
            return;
        }

        treeListItem.IsSelected = true;

        // Unselect other items if necessary
        var treeList = TreeHelper.TryFindParent<TreeList>(treeListItem);
        // In single mode, selecting one item already clears the others, so only multi-item modes
        // need the manual deselect pass below.
        if (treeList is null || treeList.SelectionMode == SelectionMode.Single)
        {
            return;
        }

        var container = treeList.ItemContainerGenerator;
        if (container is null)
        {
            return;
        }

        var items = container.Items;
        if (items is null)
        {
            return;
        }

        // Indexes come from the TreeList's own generator, and ContainerFromIndex returns null for
        // items without a generated container, so those are skipped and keep their state.
        for (int i = 0; i < items.Count; i++)
        {
            var current = container.ContainerFromIndex(i) as TreeListItem;
            if (current is not null)
            {
                if (current == treeListItem)
                {
                    continue;
                }

                current.IsSelected = false;
            }
        }
    }
    
    protected override void OnCustomDetach()
        {
            base.AssociatedObject.PreviewMouseDown -= this.OnPreviewMouseDown;
        }
    }

    public sealed class TabItemSelectBehavior : BaseElementBehavior<FrameworkElement>
    {
        protected override void OnCustomAttach()
    {
        base.AssociatedObject.PreviewMouseDown += this.OnPreviewMouseDown;
    }

    private void OnPreviewMouseDown(object sender, RoutedEventArgs e)
    {
        if (sender is not FrameworkElement element)
        {
            return;
        }

        // For example, pressing a control placed inside a tab selects that tab.
        var tabItem = TreeHelper.TryFindParent<TabItem>(element);
        if (tabItem is not null)
        {
            tabItem.IsSelected = true;
        }
    }

    protected override void OnCustomDetach()
    {
        base.AssociatedObject.PreviewMouseDown -= this.OnPreviewMouseDown;
    }
}
}
