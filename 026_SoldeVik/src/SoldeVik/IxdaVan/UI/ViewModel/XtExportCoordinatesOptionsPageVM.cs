using System;
using System.Linq;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  /// <summary>
  /// View model for options to export x y coordinate
  /// </summary>
  public sealed class XtExportCoordinatesOptionsPageVM : XtBaseParamPageVM
  {
    #region Private Fields

    private XtEnumValueControlVM<XyConvertMode> _angularUnitsFormatVM;
    private XtFieldsControlVM _fieldsControlVM;
    private XtSpatialReferenceControlVM _spatialReferenceControlVM;

    #endregion Private Fields

    #region Event Registrations

    private void ViewModel_SelectionChanged(object sender, EventArgs e)
    {
      ((IXtFieldsParameter)FieldsParam).SelectedFields = _fieldsControlVM.CheckedFields.Select(f => f.Model);
    }

    #endregion Event Registrations

    #region Public Properties

    /// <summary>
    /// Gets the vm for the template fields
    /// </summary>
    public XtFieldsControlVM FieldsVM
    {
      get { return _fieldsControlVM; }
    }

    private XtFieldsParameter FieldsParam
    {
      get { return (XtFieldsParameter)_toolVM.Parameters["Out_Fields"]; }
    }

    /// <summary>
    /// Gets the vm for the output spatial reference
    /// </summary>
    public XtSpatialReferenceControlVM OutputSpatialReferenceControlVM
    {
      get { return _spatialReferenceControlVM ?? (_spatialReferenceControlVM = new XtSpatialReferenceControlVM(_tool, _toolVM, OutputSpatialReferenceParam)); }
    }

    private XtCoordinateSystemParameter OutputSpatialReferenceParam
    {
      get { return (XtCoordinateSystemParameter)_toolVM.Parameters["Out_Sptial_Ref"]; }
    }

    /// <summary>
    /// Gets the vm for how to represent degree coordinates: decimal, degrees minutes seconds, or metric.
    /// </summary>
    /// <value>The decimal coordinate format vm.</value>
    public XtEnumValueControlVM<XyConvertMode> XYCoordFormatVM
    {
      get { return _angularUnitsFormatVM ?? (_angularUnitsFormatVM = new XtEnumValueControlVM<XyConvertMode>(_tool, _toolVM, XYCoordFormatParam)); }
    }

    private XtEnumValueParameter<XyConvertMode> XYCoordFormatParam
    {
      get { return (XtEnumValueParameter<XyConvertMode>)_toolVM.Parameters["Out_XY_Coord_Format"]; }
    }

    #endregion Public Properties

    #region Page Complete/Error/Dispose

    /// <summary>
    /// Gets a value indicating whether the page is complete.
    /// All required information has been supplied.
    /// </summary>
    /// <value><c>true</c> if this instance is complete; otherwise, <c>false</c> .</value>
    public override bool Complete
    {
      get
      {
        return base.Complete &&
                (!OutputSpatialReferenceParam.Enabled ||
                OutputSpatialReferenceControlVM.Complete) &&
                (!XYCoordFormatVM.Enabled ||
                XYCoordFormatVM.Complete);
      }
    }

    /// <summary>
    /// Gets the error message for this instance.
    /// </summary>
    /// <value>The error message.</value>
    public override string Error
    {
      get
      {
        return
            string.Join(Environment.NewLine,
                        new[] { base.Error,
                                      FieldsVM.Enabled ? FieldsVM.Error : null,
                                      OutputSpatialReferenceParam.Enabled ? OutputSpatialReferenceControlVM.Error : null,
                                      XYCoordFormatParam.Enabled ? XYCoordFormatVM.Error : null
                        }.Where(e => !string.IsNullOrWhiteSpace(e))
            ).Trim();
      }
    }

    #endregion Page Complete/Error/Dispose

    #region XtBaseParamPageVM Members

    /// <summary>
    /// Constructs the view.
    /// </summary>
    /// <returns></returns>
    protected override System.Windows.Controls.UserControl ConstructView()
    {
      return new XtExportCoordinatesOptionsPage { DataContext = this };
    }

    /// <summary>
    /// Disposes the specified disposing.
    /// </summary>
    /// <param name="disposing">if set to <c>true</c> clean up all managed resources.</param>
    protected override void Dispose(bool disposing)
    {
      if (!IsDisposed && disposing)
      {
        if (_fieldsControlVM != null)
          _fieldsControlVM.Dispose();
        if (_spatialReferenceControlVM != null)
          _spatialReferenceControlVM.Dispose();
        if (_angularUnitsFormatVM != null)
          _angularUnitsFormatVM.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion XtBaseParamPageVM Members
  }
}
