/*
 * Forwards editor requests from the wrapped window (_window) to ThemeMapBuilder, and moves
 * keyboard focus to the first cell of the selected row in the ThemesManagerWindow grid. Each
 * Request method turns the window's native handle into an int and passes it to ThemeMapBuilder
 * with the caller's arguments, returning any result unchanged. GetCell and FindVisualChild deal
 * with row and cell containers that have not been generated yet. When a lookup comes back null,
 * they scroll the item into view or apply the row template and then try once more.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using IxdaVan;
using SoldeVik.IxdaVan.Tools.ThematicMapper;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.View
{
    public class EditorWindowHelper : WindowHandler
    {
        #region Constructors

        public EditorWindowHelper(Window window)
            : base(window)
        {
        }
        #endregion Constructors

        #region API

        public bool RequestUpdateRendererFromSelectedSymbol(ThemeLayer rule)
        {
            var hwnd = new WindowInteropHelper(_window).Handle.ToInt32();
            
            return ThemeMapBuilder.SelectThemeSymbol(hwnd, rule);
        }

        public void RequestEditLabelSymbol(LabelingData labelingData, int index)
        {
           var hwnd = new WindowInteropHelper(_window).Handle.ToInt32();

           ThemeMapBuilder.UpdateAnnotationSymbol(hwnd, labelingData, index);
        }
        
        public bool RequestAddLabelClass(LabelingData labelingData, AnnotationClass annoClass, bool selectSymbol)
        {
            var hwnd = new WindowInteropHelper(_window).Handle.ToInt32();

            return ThemeMapBuilder.TryStoreAnnotationClass(hwnd, labelingData, annoClass, selectSymbol);
        }

        public void RequestSetFocusToSelectedRow()
        {
            // Requires _window to be a ThemesManagerWindow, because the as-cast gives null for any
            // other window type and reading ThemesGrid then throws.
            var itemsCtrl = (_window as ThemesManagerWindow).ThemesGrid;
            // ContainerFromIndex returns null for a row that has not been realized, for example
            // one scrolled out of a virtualized view. ScrollIntoView generates the row so the
            // second lookup can find it.
            var row = itemsCtrl.ItemContainerGenerator.ContainerFromIndex(itemsCtrl.SelectedIndex) as DataGridRow;
            if (row == null)
            {
                itemsCtrl.ScrollIntoView(itemsCtrl.SelectedItem);
                row = itemsCtrl.ItemContainerGenerator.ContainerFromIndex(itemsCtrl.SelectedIndex) as DataGridRow;
            }
            if (row != null)
            {
                var cell = GetCell(itemsCtrl, row, 0);
                if (cell != null)
                {
                    // Focus sets logical focus on the cell and Keyboard.Focus gives it keyboard
                    // focus, so the cell receives key input.
                    cell.Focus();
                    Keyboard.Focus(cell);
                }
            }
        }
        #endregion API

        #region Helper Methods
        /// <summary>
        /// Returns the cell at the given column of a row container, or null if the row is null or
        /// has no cells presenter even after its template is applied.
        /// </summary>
        public static DataGridCell GetCell(DataGrid dataGrid, DataGridRow rowContainer, int column)
        {
            if (rowContainer != null)
            {
                var presenter = FindVisualChild<DataGridCellsPresenter>(rowContainer);
                if (presenter == null)
                {
                    // A row whose template has not been applied has no visual children yet.
                    // ApplyTemplate builds them so the presenter search can succeed.
                    rowContainer.ApplyTemplate();
                    presenter = FindVisualChild<DataGridCellsPresenter>(rowContainer);
                }
                if (presenter != null)
                {
                    DataGridCell cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
                    if (cell == null)
                    {
                        // Scrolling the column into view makes a cell container that column
                        // virtualization skipped get generated before the second lookup.
                        dataGrid.ScrollIntoView(rowContainer, dataGrid.Columns[column]);
                        cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
                    }
                    return cell;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches depth-first and checks each child before descending into it, returning the
        /// first match or null. For Row→Border→Presenter, Border is not T, so the search recurses
        /// into Border and returns Presenter.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is T)
                {
                    return (T)child;
                }
                
                var childOfChild = FindVisualChild<T>(child);
                if (childOfChild != null)
                {
                    return childOfChild;
                }
            }
            return null;
        }
        #endregion Helper Methods
    }
}
