/*
 * Selects the first layer in LayerTreeList whenever the list has items but no selection. It also
 * puts a clicked or focused property-grid cell into edit mode and focuses that cell's first
 * visible control. HasItems changes are watched through a DependencyPropertyDescriptor
 * subscription that is attached on Loaded and removed on Unloaded. The _shouldSelectItemOnLoad
 * flag carries the list's state across an unload and reload.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.View
{
  /// <summary>
  /// Interaction logic for LayersView.xaml
  /// </summary>
  public partial class LayersView
  {
    #region Fields

    /// <summary>
    /// Descriptor for the TreeList HasItems property, used to subscribe to and unsubscribe from its
    /// value changes on LayerTreeList.
    /// </summary>
    private DependencyPropertyDescriptor _hasItemsPropertyDescriptor;

    private bool _shouldSelectItemOnLoad;

    #endregion

    #region Event Handlers

    private void LayersView_Loaded(object sender, RoutedEventArgs e)
    {
      // Removing before adding keeps exactly one registration if Loaded fires again without an
      // Unloaded in between, so each HasItems change calls the handler once.
      _hasItemsPropertyDescriptor.RemoveValueChanged(LayerTreeList, HandleHasItemsChanged);
      _hasItemsPropertyDescriptor.AddValueChanged(LayerTreeList, HandleHasItemsChanged);

      if (_shouldSelectItemOnLoad)
      {
        // We must manually run this logic during the Load event because the change to HasItems 
        // which triggered the HandleHasItemsChanged method already fired before Load.
        SelectFirstItem(LayerTreeList);
      }
    }

    private void LayersView_Unloaded(object sender, RoutedEventArgs e)
    {
      // A value-changed registration holds references to the list and this view until it is
      // removed.
      _hasItemsPropertyDescriptor.RemoveValueChanged(LayerTreeList, HandleHasItemsChanged);

      // Example: 3 items with one selected gives true, so the next Loaded calls SelectFirstItem.
      // That call still changes nothing unless the selection has become empty by then.
      _shouldSelectItemOnLoad = LayerTreeList.HasItems && LayerTreeList.SelectedItem != null;
    }

    private void HandleHasItemsChanged(object sender, EventArgs e)
    {
      // The sender is the list registered in Loaded; other senders are ignored.
      TreeList treeList = sender as TreeList;

      if (treeList != null)
      {
        SelectFirstItem(treeList);
      }
    }

    private static void SelectFirstItem(Selector selector)
    {
      // Acts only with at least one item and no current selection, so an existing selection is
      // never overwritten.
      if (selector != null && selector.HasItems && selector.SelectedItem == null)
      {
        // The selection is queued on the dispatcher at Input priority rather than set now, and
        // Items[0] is captured when the call is queued. SetCurrentValue changes SelectedItem
        // without replacing any binding on it.
        selector.Dispatcher.BeginInvoke(
          System.Windows.Threading.DispatcherPriority.Input,
          new Action<Object, Object>(
            (control, selectedItem) =>
            {
              ((DependencyObject)control).SetCurrentValue(Selector.SelectedItemProperty, selectedItem);
            }), selector, selector.Items[0]);
      }
    }

    private void LayerPropertiesGridCell_GotFocus(object sender, RoutedEventArgs e)
    {
      // OriginalSource is a cell only when the cell itself took focus. If a child took focus, cell
      // is null, GetFirstVisibleControl returns null, and the handler exits.
      var cell = e.OriginalSource as DataGridCell;
      if (cell != null && cell.IsSelected == false)
      {
        (sender as DataGrid).BeginEdit(e);
      }
      var control = GetFirstVisibleControl(cell);
      if (control == null)
        return;
      control.Focus();
    }

    /// <summary>
    /// Depth-first over visual children in order. A child that is a Control is the candidate;
    /// otherwise the first Control found beneath it is. The first candidate that is Visible is
    /// returned. A non-visible Control is skipped without searching inside it.
    /// </summary>
    static Control GetFirstVisibleControl(DependencyObject obj)
    {
      DependencyObject child = null;

      if (obj == null)
        return null;

      for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
      {
        child = VisualTreeHelper.GetChild(obj, i);
        if (child == null) continue;

        var control = child as Control;

        if (control == null)
        {
          control = GetFirstVisibleControl(child);
        }

        if (control == null) continue;

        // return first visible control
        if (control.Visibility == Visibility.Visible)
        {
          return control;
        }
      }

      return null;
    }

    private void DataGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      var source = sender as DataGrid;
      var source1 = e.OriginalSource as DependencyObject;
      // Finds the DataGridCell that contains the clicked element. A click outside any cell yields
      // null, so nothing is edited or focused.
      DataGridCell dataGridCell = source1.FindParentByType<DataGridCell>();
      DataGridCell selectedCell = source.SelectedItem as DataGridCell;

      // Clicked on new cell which is not focused
      if (dataGridCell != null && !dataGridCell.IsSelected)
      {
        (sender as DataGrid).BeginEdit(e);
      }

      DataGridCell cell = dataGridCell;
      var control = GetFirstVisibleControl(cell);
      if (control == null)
        return;
      control.Focus();
    }

    /// <summary>
    /// Hit-tests at point in the grid's coordinates, then walks up the visual parents until a
    /// DataGridCell is found. Returns null if nothing was hit or no ancestor is a cell.
    /// </summary>
    private static DataGridCell GetDataGridCell(DataGrid source, Point point)
    {
      var element = (source.InputHitTest(point) as UIElement);
      while (element != null)
      {
        if (element is DataGridCell)
        {
          return element as DataGridCell;
        }
        else
        {
          element = VisualTreeHelper.GetParent(element) as UIElement;
        }
      }
      return null;
    }

    private void DataGrid_MouseDoubleClick(object sender, System.Windows.RoutedEventArgs e)
    {
    }

    /// <summary>
    /// Repeats the button-down logic on release: an unselected cell starts editing, then its first
    /// visible control gets focus.
    /// </summary>
    private void DataGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      var source = sender as DataGrid;
      var source1 = e.OriginalSource as DependencyObject;
      DataGridCell dataGridCell = source1.FindParentByType<DataGridCell>();
      DataGridCell selectedCell = source.SelectedItem as DataGridCell;

      // Clicked on new cell which is not focused
      if (dataGridCell != null && !dataGridCell.IsSelected)
      {
        (sender as DataGrid).BeginEdit(e);
      }

      DataGridCell cell = dataGridCell;
      var control = GetFirstVisibleControl(cell);
      if (control == null)
        return;
      control.Focus();
    }
    #endregion
  }
}
