using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;

// ReSharper disable once CheckNamespace


namespace SoldeVik.IxdaVan.UI.View
{
  /// <summary>
  /// Displays a window listing the datasets to which a domain is assigned.
  /// </summary>
  public partial class XtDomainUsageWindow : MetroWindow
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="XtDomainUsageWindow"/> class.
    /// </summary>
    public XtDomainUsageWindow()
    {
      Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
      InitializeComponent();
    }

    private void CloseWindowCommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
      e.Handled = true;
    }

    private void CloseWindowCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      e.Handled = true;
      SystemCommands.CloseWindow(this);
    }
  }
}
