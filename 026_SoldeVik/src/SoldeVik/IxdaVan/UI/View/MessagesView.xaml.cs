/*
 * Keeps the messages center view model's selected tab index in step with the animated tab control
 * by copying the index on each selection change.
 */
using System.Windows;
using System.Windows.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;


namespace SoldeVik.IxdaVan.UI.View
{
  /// <summary>
  /// Interaction logic for MessagesView.xaml
  /// </summary>
  public partial class MessagesView : UserControl
  {
    public MessagesView()
    {
      this.InitializeComponent();
    }

    private void MetroAnimatedTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Any other data context leaves the selection unrecorded.
      if (this.DataContext is ViewModel.MessagesCenterViewModel viewModel)
      {
        viewModel.SelectedTabIndex = ((MetroAnimatedTabControl)sender).SelectedIndex;
      }
    }
  }
}
