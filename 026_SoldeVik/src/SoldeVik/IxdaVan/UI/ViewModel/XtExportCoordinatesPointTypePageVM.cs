using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  /// <summary>
  /// View model for selecting the point type to export
  /// </summary>
  public sealed class XtExportCoordinatesPointTypePageVM : XtBaseParamPageVM
  {
    #region Private Fields

    private XtEnumValueControlVM<ExportPointCategory> _pointLocationVM;

    #endregion Private Fields

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="XtExportCoordinatesPointTypePageVM"/> class.
    /// </summary>
    /// <param name="tool">The tool.</param>
    /// <param name="toolVM">The tool vm.</param>
    /// <param name="primaryParamName">Name of the primary param.</param>
    public XtExportCoordinatesPointTypePageVM(IXtTool tool, XtBaseToolVM toolVM, string primaryParamName)
      : base(tool, toolVM, primaryParamName)
    {
    }

    #endregion Constructors

    #region Public Properties

    /// <summary>
    /// Gets or sets the type of the point.
    /// </summary>
    /// <value>The type of the point.</value>
    public ExportPointCategory PointType
    {
      get { return PointLocationParam.Value; }
      set
      {
        OnPropertyChanging("PointType");
        PointLocationParam.Value = value;
        _tool.UpdateParameters(_toolVM.Parameters, null);
        OnPropertyChanged("PointType");
      }
    }

    private XtEnumValueParameter<ExportPointCategory> PointLocationParam
    {
      get { return (XtEnumValueParameter<ExportPointCategory>)_toolVM.Parameters["Out_Point_Location"]; }
    }

    /// <summary>
    /// Gets the point location vm.
    /// </summary>
    /// <value>The point location vm.</value>
    public XtEnumValueControlVM<ExportPointCategory> PointLocationVM
    {
      get { return _pointLocationVM ?? (_pointLocationVM = new XtEnumValueControlVM<ExportPointCategory>(_tool, _toolVM, PointLocationParam)); }
    }

    #endregion Public Properties

    #region XtBaseParamPageVM Members

    /// <summary>
    /// Constructs the view.
    /// </summary>
    /// <returns></returns>
    protected override System.Windows.Controls.UserControl ConstructView()
    {
      return new XtExportCoordinatesPointTypePage { DataContext = this };
    }

    #endregion XtBaseParamPageVM Members
  }
}
