using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using Microsoft.Win32;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.ChangeDatasources;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.View
{
  /// <summary>
  /// Represents all UI interactions for the Change Datasources tool.
  /// </summary>
  public sealed class XtCdIOProvider : IXtCdIOProvider
  {
    /// <summary>
    /// Constructs a new instance of this class.
    /// </summary>
    /// <param name="window">The window.</param>
    public XtCdIOProvider(Window window)
    {
      _window = window;
    }

    #region Methods

    /// <summary>
    /// Lets the user choose a datasource of the given type.
    /// </summary>
    /// <param name="dataSource">The data source component to choose in the dialog.</param>
    /// <returns>
    /// The path to the datasource.
    /// </returns>
    public string ChooseDataSource(XtDataSource dataSource)
    {
      var dialog = new global::IxdaVan.CatalogBrowser(
        SoldeVik.IxdaVan.UI.Properties.Resources.XtChangeDatasources_ChangeDialog_Title,
        SoldeVik.IxdaVan.UI.Properties.Resources.XtChangeDatasources_ChangeDialog_ButtonTitle,
        dataSource.GetFilters(), false, true);

      return dialog.BrowseForItems(new WindowInteropHelper(_window).Handle) ? dialog.FirstSelectedPath : string.Empty;
    }

    /// <summary>
    /// Lets the user choose the ToC elements to fix everything to, excluding an element from the list, if required.
    /// </summary>
    /// <param name="tocElements">The available ToC elements.</param>
    /// <param name="excludeTocElement">The ToC element to exclude from the available choices, if required.</param>
    /// <returns>
    /// The selected elements.
    /// </returns>
    public IEnumerable<XtCdTocElement> ApplyTo(IEnumerable<XtCdTocElement> tocElements, XtCdTocElement excludeTocElement = null)
    {
      using (var viewModel = new XtCdApplyToVM(tocElements, excludeTocElement))
      {
        var window = new XtCdApplyToWindow
        {
          DataContext = viewModel
        };
        global::IxdaVan.StatisticsRegistry.StartTracking(XtStatistics.XtChangeDatasourcesOpenTime, StatisticsPropertyType.OpenTime);
        return GuiSettingsManager.ShowDialog(XtStatistics.XtChangeDatasourcesOpenTime, window, new WindowInteropHelper(_window).Handle) == true
          ? viewModel.ElementsToFix.ToList()
          : Enumerable.Empty<XtCdTocElement>();
      }
    }

    /// <summary>
    /// Lets the user perform the task customization dialog.
    /// </summary>
    public void Customize()
    {
      var customizeDialog = new XtCustomizeDialog
      {
        DataContext = new XtCustomizeViewModel(XtToolCustomizer.GetAll(),
          XtToolCustomizer.Get(XtSingleton<XtChangeDatasourcesTool>.Instance))
      };
      GuiSettingsManager.ShowDialog(string.Empty, customizeDialog, new WindowInteropHelper(_window).Owner);
    }
    /// <summary>
    /// Allows the user to save the datasource mapping to a file.
    /// </summary>
    /// <returns>
    /// The path to save the datasource mapping to.
    /// </returns>
    public string SaveMapping()
    {
      return GetMapping(false);
    }

    /// <summary>
    /// Allows the user to load the datasource mapping from a file.
    /// </summary>
    /// <returns>
    /// The path of the file containing the datasource mapping.
    /// </returns>
    public string LoadMapping()
    {
      return GetMapping(true);
    }

    /// <summary>
    /// Shows the specified message.
    /// </summary>
    /// <param name="title">The title of the message.</param>
    /// <param name="message">The message.</param>
    public async void ShowMessage(string title, string message)
    {
      var window = _window as MetroWindow;
      if (window != null)
      {
        await DialogManager.ShowMessageAsync(window, title, message, MessageDialogStyle.Affirmative, new MetroDialogSettings { ColorScheme = MetroDialogColorScheme.Accented, AffirmativeButtonText = SoldeVik.IxdaVan.Core.Properties.Resources.Ok });
      }
    }
    #endregion

    #region Helper methods

    /// <summary>
    /// Gets the datasource mapping (for either saving or loading).
    /// </summary>
    /// <param name="load">If set to <c>true</c>, loads a file, otherwise saves a file.</param>
    /// <returns>
    /// The path of the file to save or load the file from.
    /// </returns>
    private string GetMapping(bool load)
    {
      FileDialog dialog = null;
      if (load)
      {
        dialog = new OpenFileDialog();
      }
      else
      {
        dialog = new SaveFileDialog
        {
          FileName = DatasourceMappingName
        };
      }
      dialog.DefaultExt = XmlExtension;
      dialog.Filter = XmlFilter;
      return dialog.ShowDialog(_window) == true ? dialog.FileName : string.Empty;
    }
    #endregion

    #region Fields

    private const string DatasourceMappingName = "DatasourceMapping";
    /// <summary>
    /// The window to open the dialogs over.
    /// </summary>
    public readonly Window _window;
    private readonly string XmlExtension = string.Format("*{0}", Path.ChangeExtension(string.Empty, XmlUtilities.GetDefaultExtension(typeof(XtChangeDatasourcesOptionsSerializable))));
    private readonly string XmlFilter = string.Format("{0}|{1}|{2}|{3}", SoldeVik.IxdaVan.Tools.Properties.Resources.ResourceText29, "*.xml", SoldeVik.IxdaVan.Tools.Properties.Resources.ResourceText28, "*.*"); 
    #endregion
  }
}
