/*
 * A WPF user control around a parameters grid that puts a cell into edit mode as soon as the cell
 * takes focus. On focus it begins editing, finds the first Control inside the cell by a
 * depth-first walk of the visual tree and focuses it, then selects its text or opens its
 * drop-down. Errors in this path are logged, not thrown.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.View
{
  /// <summary>
  /// Interaction logic for XtParametersSelectorControl.xaml
  /// </summary>
  public partial class XtParametersSelectorControl : UserControl, IXtCustomControl
  {
    public XtParametersSelectorControl()
    {
      InitializeComponent();

      // Called after InitializeComponent, so the elements built from XAML already exist.
      XtUIManager.ApplyStyle(this);
    }

    private void DataGridCell_GotFocus(Object sender, RoutedEventArgs e)
    {
      // Lookup for the source to be DataGridCell
      var cell = e.OriginalSource as DataGridCell;

      // GotFocus bubbles, so focus on the editor inside a cell also arrives here; only the cell
      // itself starts editing.
      if (cell is null)
        return;

      var grid = sender as DataGrid;

      if (grid is null)
        return;

      try
      {
        // Try to get into edit mode including the first editable element into focus
        grid.BeginEdit(e);

        // BeginEdit comes first so the cell's editing controls exist to be found.
        var control = GetFirstChildByType<Control>(cell);

        if (control is null)
          return;

        control.Focus();

        var textBox = control as TextBox;
        textBox?.SelectAll();

        var autoCompleteBox = control as AutoCompleteBox;
        autoCompleteBox?.SelectAllText();

        var comboBox = control as ComboBox;

        if (!(comboBox is null))
          comboBox.IsDropDownOpen = true;
      }
      catch (Exception ex)
      {
        Logger.Error(ex);
      }
    }

    /// <summary>
    /// Each child is tested before its subtree is searched, so for cell, then Border, then TextBox
    /// the TextBox is returned; null means no match.
    /// </summary>
    private static T GetFirstChildByType<T>(DependencyObject obj) where T : DependencyObject
    {
      DependencyObject element = null;

      for (var i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
      {
        element = VisualTreeHelper.GetChild(obj, i);

        if (!(element is null))
        {
          if (element is T castElement)
            return castElement;

          castElement = GetFirstChildByType<T>(element);

          if (!(castElement is null))
            return castElement;
        }
      }
      
      return null;
    }

    public UIElement GetDefaultElement()
    {
      return parametersGrid;
    }
  }
}
