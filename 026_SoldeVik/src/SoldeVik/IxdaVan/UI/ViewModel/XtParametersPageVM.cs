using System;
using System.Windows.Controls;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Security;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Logging;
using SoldeVik.IxdaVan.Mef;
using SoldeVik.IxdaVan.Security;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.MahApps.Extensions.BrowserDialogs;
using SoldeVik.IxdaVan.UI.Logging;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.Configuration;
using SoldeVik.IxdaVan.Utilities.Extensions;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Extensions;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  public class XtParametersPageVM<TParam> : XtBaseParamPageVM
    where TParam : struct
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public XtParametersPageVM(IXtTool tool, XtBaseToolVM toolVM, string primaryParamName)
      : base(tool, toolVM, primaryParamName)
    {
      ParametersSelectorVM = new XtParametersSelectorVM<TParam>(tool, toolVM,
        PrimaryParam as IXtParametersParameter<TParam>);
    }

    #region Properties

    public XtParametersSelectorVM<TParam> ParametersSelectorVM { get; }

    #endregion



    /// <summary>
    /// Called when the show warnings property value changes.
    /// </summary>
    protected override void OnShowWarningsChanged()
    {
      ParametersSelectorVM.ShowWarnings = ShowWarnings;
    }

    /// <summary>
    /// Construct and return the tool view.
    /// </summary>
    protected override UserControl ConstructView()
    {
      return new XtParametersPage { DataContext = this };
    }

    /// <summary>
    /// Reimplements the <see cref="Error"/> property so as to delegate it to the
    /// parameters selector.
    /// </summary>
    public override string Error { get { return ParametersSelectorVM.Error; } }

    /// <summary>
    /// Reimplements the <see cref="Warning"/> property so that it contains the
    /// parameters selector warnings when warnings are shown.
    /// </summary>
    public override string Warning
    {
      get
      {
        if (!ShowWarnings) return String.Empty;
        var warning = ParametersSelectorVM.Warning;
        return warning;
      }
    }

    /// <summary>
    /// Reimplements <see cref="Complete"/> property so that it depends on both
    /// the primary parameter completeness and the parameters selector
    /// completeness.
    /// </summary>
    public override bool Complete
    {
      get
      {
        return base.Complete && ParametersSelectorVM.Complete;
      }
    }

    /// <summary>
    /// Call any necessary clean-up operations prior to removing the page.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (!IsDisposed && disposing)
        ParametersSelectorVM?.Dispose();

      base.Dispose(disposing);
    }
  }
}
