/*
 * Renders a message body in the embedded web browser, fetching it asynchronously whenever the data
 * context becomes a message view model with a model.
 */
using System;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
  /// <summary>
  /// Interaction logic for MessageView.xaml
  /// </summary>
  public partial class MessageView : UserControl
  {
    public MessageView()
    {
      this.InitializeComponent();
      this.DataContextChanged += this.MessageView_DataContextChanged;
    }

    private async void MessageView_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
    {
      // Other data contexts or a null model leave the browser content unchanged.
      if (this.DataContext is ViewModel.MessageVM vm && vm.Model != null)
      {
        var wb = this.WebBrowser;
        var body = await vm.Model.GetBodyAsync();
        wb.NavigateToString(body);
      }
    }
  }
}
