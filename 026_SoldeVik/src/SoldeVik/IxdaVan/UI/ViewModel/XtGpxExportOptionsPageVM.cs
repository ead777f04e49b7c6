using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  /// <summary>
  /// View model for options to export GPX.
  /// </summary>
  public sealed class XtGpxExportOptionsPageVM : XtBaseParamPageVM
  {
    #region Public Properties

    /// <summary>
    /// Gets the ItemsViewModel.
    /// </summary>
    /// <value>The ItemsViewModel.</value>
    public XtCollectionValuesButtonVM ItemsViewModel { get; }

    /// <summary>
    /// Use Zero Date.
    /// </summary>
    /// <value>Use Zero Date.</value>
    public XtBooleanControlVM UseZeroDateViewModel { get; }

    #endregion Public Properties

    #region XtBaseParamPageVM Members

    /// <summary>
    /// Constructs the view.
    /// </summary>
    /// <returns></returns>
    protected override System.Windows.Controls.UserControl ConstructView()
    {
      return new XtGpxExportOptionsPage { DataContext = this };
    }

    /// <summary>
    /// Disposes the specified disposing.
    /// </summary>
    /// <param name="disposing">if set to <c>true</c> clean up all managed resources.</param>
    protected override void Dispose(bool disposing)
    {
      if (!IsDisposed && disposing)
      {
        if (ItemsViewModel != null)
          ItemsViewModel.Dispose();
        if (UseZeroDateViewModel != null)
          UseZeroDateViewModel.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion XtBaseParamPageVM Members
  }
}
