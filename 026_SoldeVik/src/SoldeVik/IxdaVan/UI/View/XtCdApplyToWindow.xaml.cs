using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.ChangeDatasources;
using SoldeVik.IxdaVan.Tools.Properties;

namespace SoldeVik.IxdaVan.UI.View
{
  /// <summary>
  /// Represents the dialog used to select datasets in a project to apply datasources to.
  /// </summary>
  public partial class XtCdApplyToWindow : MetroWindow
  {
    /// <summary>
    /// Constructs a new instance of this class.
    /// </summary>
    public XtCdApplyToWindow()
    {
      Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);
      InitializeComponent();
      Loaded += OnLoaded;
    }

    /// <summary>
    /// Update statistics.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The event arguments.</param>
    private void OnLoaded(object sender, EventArgs e)
    {
      global::IxdaVan.StatisticsRegistry.IncrementValue(XtStatistics.XtChangeDatasourcesOpenTime, StatisticsPropertyType.OpenCount, 1);
      EventHandler handler = null;
      handler = async (a, b) =>
      {
        ContentRendered -= handler;
        await Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
        {
          global::IxdaVan.StatisticsRegistry.StopTracking(XtStatistics.XtChangeDatasourcesOpenTime, StatisticsPropertyType.OpenTime);
        }));
      };
      ContentRendered += handler;
    }

    #region Command event handling

    /// <summary>
    /// Closes the open window.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The executed routed event.</param>
    private void CloseWindowCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      e.Handled = true;
      SystemCommands.CloseWindow(this);
    }

    /// <summary>
    /// Checks to see if the window can be closed.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The can execute event.</param>
    private void CloseWindowCommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
      e.Handled = true;
    }

    #endregion

    #region Control events

    /// <summary>
    /// Event when the OK button is clicked on.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The event arguments.</param>
    private void okButton_Click(object sender, RoutedEventArgs e)
    {
      DialogResult = true;
      SystemCommands.CloseWindow(this);
    }

    /// <summary>
    /// Event when the select items followed by all menu item is clicked.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The event arguments.</param>
    private void selectAllMenuItem_Click(object sender, RoutedEventArgs e)
    {
      layersTree.SelectAll();
    }

    /// <summary>
    /// Event when the select items followed by none menu item is clicked on.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The event arguments.</param>
    private void selectNoneMenuItem_Click(object sender, RoutedEventArgs e)
    {
      layersTree.UnselectAll();
    }

    #endregion

    #region Fields

    public const string WindowName = "ChangeDatasourcesApplyTo";
    #endregion
  }
}
