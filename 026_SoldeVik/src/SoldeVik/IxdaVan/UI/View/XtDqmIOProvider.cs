using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Interop;
using SoldeVik.IxdaVan.UI.ViewModel;
using SoldeVik.IxdaVan.Tools.Utils;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.Properties;
using System.Text;
using System.IO;
using log4net;
using IxdaVan;

// ReSharper disable once CheckNamespace


namespace SoldeVik.IxdaVan.UI.View
{
  /// <summary>
  /// Class to manage file based operations for the Definition query manager.
  /// </summary>
  public sealed class XtDqmIOProvider : IXtDqmIOProvider
  {
    #region Fields
    private const string filter = "*.exp";

    private readonly Window _window;
    #endregion

    #region Constructors
    /// <summary>
    /// Constructs a new Expression IO provider for the specified Window.
    /// </summary>
    /// <param name="window">The window in which dialogs should be parented.</param>
    public XtDqmIOProvider(Window window)
    {
      _window = window;
    }
    #endregion

    #region Methods

    /// <summary>
    /// Prompts the user for a definition query file from which to load expressions.
    /// </summary>
    /// <returns>The source file path, or an empty string if the load is cancelled.</returns>
    public string LoadExpressionFile()
    {
      var ofd = new OpenFileDialog
                  {
                    Title = Resources.XtDefinitionQueryManager_OpenExpressionFileDialog_Title,
                    DefaultExt = filter,
                    Filter = Resources.XtDefinitionQueryManager_OpenSaveExpressionFileDialog_Filter
                  };

      if (ofd.ShowDialog(_window) != true) return string.Empty;

      string path = ofd.FileName;

      try
      {
        string text = File.ReadAllText(path, Encoding.Unicode);
      }
      catch (Exception)
      {
        return string.Empty;
      }

      return path;
    }

    /// <summary>
    /// Prompts the user for a definition query file to which to save expressions.
    /// </summary>
    /// <param name="name">The name of the queries being saved.</param>
    /// <param name="expression">The expression being saved.</param>
    /// <returns>The target file path, or an empty string if the save is cancelled.</returns>
    public string SaveExpressionFile(string name, string expression)
    {
      var sfd = new SaveFileDialog
      {
        Title = Resources.XtDefinitionQueryManager_SaveExpressionFileDialog_Title,
        DefaultExt = filter,
        Filter = Resources.XtDefinitionQueryManager_OpenSaveExpressionFileDialog_Filter,
        FileName = StringLookup.Decrypt("VT[T`",20,7772048863181707L)
      };

      return sfd.ShowDialog(_window) == true ? sfd.FileName : string.Empty;
    }

    /// <summary>
    /// Displays an SQL Builder window with the specified layer and expression.
    /// </summary>
    /// <param name="featureLayer">The <see cref="IXtFeatureLayer"/> for which to build the expression.</param>
    /// <param name="expression">The initial SQL expression to pass to the builder.</param>
    /// <returns>The output SQL expression, or the input expression if the Query Builder was cancelled.</returns>
    public string BuildExpression(IXtFeatureLayer featureLayer, string expression)
    {
      var helper = new WindowInteropHelper(_window);
      var provider = new XtQueryBuilderProvider();

      return provider.Open(helper.Handle, featureLayer, expression) ? provider.Expression : expression;
    }

    /// <summary>
    /// Informs the user of the destructive nature of the "remove all queries" operation and requests confirmation.
    /// </summary>
    /// <returns><c>true</c> if the operation should proceed; otherwise, <c>false</c>.</returns>
    public bool RequestRemoveAllQueries()
    {
      const MessageBoxButton buttons = MessageBoxButton.YesNo;
      const MessageBoxImage image = MessageBoxImage.Question;

      string caption = Resources.XtDefinitionQueryManager_Title;
      string message = Resources.XtDefinitionQueryManager_RemoveAllQueries_Confirmation_Message;

      var response = MessageBox.Show(_window, message, caption, buttons, image);

      return response == MessageBoxResult.Yes;
    }
    #endregion
  }
}
