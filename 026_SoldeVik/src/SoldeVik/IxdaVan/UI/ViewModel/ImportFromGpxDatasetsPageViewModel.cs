using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  /// <summary>
  /// Page to display selectable options for Import from GPX Datasets
  /// </summary>
  public sealed class ImportFromGpxDatasetsPageViewModel : XtBaseParamPageVM
  {
    #region Private Fields

    private readonly XtFeatureLayerParameter _fileParameter;

    #endregion Private Fields

    #region Constructors

    /// <summary>
    /// Constructor to initialize page control for GPX Dataset
    /// </summary>
    /// <param name="tool">Current tool</param>
    /// <param name="toolVM">Current tool View Model</param>
    /// <param name="inFile">GPX file</param>
    /// <param name="parameter">GPX parameters Dataset</param>
    public ImportFromGpxDatasetsPageViewModel(IXtTool tool, XtBaseToolVM toolVM, XtFeatureLayerParameter inFile, XtParametersParameter<GPXGeometryTypes> parameter)
      : base(tool, toolVM, parameter.Name)
    {
      _title = parameter.DisplayName;
      _fileParameter = inFile;
      ParametersSelectorVM = new XtParametersSelectorVM<GPXGeometryTypes>(tool, toolVM, parameter)
      {
        ParameterNameColumnHeader = Resources.ImportFromGpxDatasetsPageViewModel_ParameterNameColumnHeader,
        FieldNameColumnHeader = Resources.ImportFromGpxDatasetsPageViewModel_FieldNameColumnHeader,
        SelectAll = true
      };
    }

    #endregion Constructors

    #region Public Properties

    /// <summary>
    /// Gets a value indicating whether the page is complete.
    /// All required information has been supplied.
    /// </summary>
    /// <value><c>true</c> if this instance is complete; otherwise, <c>false</c> .</value>
    public override bool Complete
    {
      get { return ParametersSelectorVM.Complete; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance has errors.
    /// </summary>
    /// <value><c>true</c> if this instance has errors; otherwise, <c>false</c>.</value>
    public override bool HasErrors
    {
      get { return ParametersSelectorVM.HasErrors; }
    }

    /// <summary>
    /// Gets the error message for this instance.
    /// </summary>
    /// <value>The error message.</value>
    public override string Error
    {
      get { return ParametersSelectorVM.Error; }
    }

    /// <summary>
    /// Gets the warning message for this instance.
    /// </summary>
    /// <value>The warning message.</value>
    public override string Warning
    {
      get { return ShowWarnings ? ParametersSelectorVM.Warning : string.Empty; }
    }

    /// <summary>
    /// Gets the VM for selecting additional parameters
    /// </summary>
    public XtParametersSelectorVM<GPXGeometryTypes> ParametersSelectorVM { get; }

    #endregion Public Properties

    #region XtBaseParamPageVM Members

    /// <summary>
    /// Constructs the view.
    /// </summary>
    /// <returns></returns>
    protected override System.Windows.Controls.UserControl ConstructView()
    {
      return new XtImportFromGpxDatasetsPage { DataContext = this };
    }

    /// <summary>
    /// Disposes the specified disposing.
    /// </summary>
    /// <param name="disposing">if set to <c>true</c> clean up all managed resources.</param>
    protected override void Dispose(bool disposing)
    {
      if (!IsDisposed && disposing)
      {
        if (ParametersSelectorVM != null)
          ParametersSelectorVM.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion XtBaseParamPageVM Members
  }
}
