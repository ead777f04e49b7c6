using System.Windows;
using System.Windows.Controls;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.View;

/// <summary>
/// Interaction logic for XtItemListControl.xaml
/// </summary>
public partial class XtItemListControl : IXtCustomControl
{
    public XtItemListControl()
    {
        InitializeComponent();
    }

    /// <summary>
    ///     Notifies the view model that an item in the list was clicked.
    /// </summary>
    private void ListBoxItem_Select(object sender, RoutedEventArgs e)
    {
        if (!(DataContext is XtItemListControlVM dataContext)) return;

        if (e.OriginalSource is XtFavoriteButton) return;

        dataContext.InvokeSelectedChanged();
    }

    public UIElement? GetDefaultElement()
    {
        return ItemsListBox;
    }
}
