/*
 * Code-behind for a Metro-style window. It sets the UI language from the current culture before
 * the XAML loads, and it handles the close and help routed commands. Help opens a topic keyed by
 * the tool's name and adds one to a statistics counter.
 */
namespace SoldeVik.IxdaVan.UI.View
{
  using System.Globalization;
  using System.Windows;
  using System.Windows.Input;
  using global::IxdaVan;
  using SoldeVik.IxdaVan.Core.Utilities;
  using SoldeVik.IxdaVan.MahApps.Metro.Controls;
  using SoldeVik.IxdaVan.Statistics;
  using SoldeVik.IxdaVan.Tools;

  /// <summary>
  /// Interaction logic for IdentifyProWindow.xaml
  /// </summary>
  public partial class IdentifyProWindow: MetroWindow
  {
    #region VARS

    private bool _forceClosing;
    #endregion

    #region CTOR

    public IdentifyProWindow()
    {
      // WPF formats bound numbers and dates with the element's Language, which defaults to en-US
      // rather than the system culture. Setting it before InitializeComponent means child elements
      // inherit CultureInfo.CurrentCulture from the start.
      this.Language = System.Windows.Markup.XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
      this.InitializeComponent();
    }
    #endregion

    #region PROPERTIES

    /// <summary>
    /// A direct cast: this throws InvalidCastException if DataContext holds another type, and gives
    /// null when DataContext is null.
    /// </summary>
    private SoldeVik.IxdaVan.UI.ViewModel.IdentifyProViewModel ViewModel => (SoldeVik.IxdaVan.UI.ViewModel.IdentifyProViewModel)this.DataContext;
    #endregion

    #region COMMANDS
    /// <summary>
    /// Stores the force flag first, so it is already set when the close request is raised.
    /// </summary>
    private void CloseWindow(bool force = false)
    {
      _forceClosing = force;
      SystemCommands.CloseWindow(this);
    }

    private void OnCloseExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // Marking the command handled stops it from routing on to other handlers.
      e.Handled = true;
      SystemCommands.CloseWindow(this);
    }

    private void OnCloseCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
      e.Handled = true;
    }

    private static readonly string StatisticsName = "IxdaVan IdentifyPro";
    private void OnHelpExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // No owner control is passed; the topic ID is whatever ErrorCodeMap2.GetErrorCode returns
      // for the tool's name.
      HelpService.Instance.ShowHelpTopicById(null as System.Windows.Forms.Control, ErrorCodeMap2.GetErrorCode(XtSingleton<XtIdentifyProTool>.Instance.Name));
      StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.HelpGeneral, 1);
    }

    /// <summary>
    /// Unlike OnCloseCanExecute, this leaves Handled unset, so the query keeps routing.
    /// </summary>
    private void OnHelpCanExecute(object sender, CanExecuteRoutedEventArgs e) { e.CanExecute = true; }

    #endregion
  }
}
