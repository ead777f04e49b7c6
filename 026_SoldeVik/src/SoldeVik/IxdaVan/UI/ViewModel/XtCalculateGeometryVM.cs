/*
 * Builds the geometry calculation wizard from three pages in order: an input feature class
 * selector, a list of GeometryParameter entries and an options page. It opens on the first page
 * and then has the tool update its parameters.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Geoprocessing;
using SoldeVik.IxdaVan.GeoprocessingUI;
using SoldeVik.IxdaVan.MvvmDialogs;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtCalculateGeometryVM : XtBaseToolVM
    {
        #region Constructors

        public XtCalculateGeometryVM(IXtTool tool, IXtDocument document)
            : base(tool, document)
        {
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, Resources.XtCalculateGeometry_InputFeatureClass_Caption, false));
            _pageVMList.Add(new XtParametersPageVM<GeometryParameter>(tool, this, Resources.XtCalculateGeometry_GeometryParameters_Caption));
            _pageVMList.Add(new XtCalculateGeometryOptionsPageVM(tool, this));

            CurrentPage = _pageVMList.FirstOrDefault();
            // This runs after all pages exist, so the update covers the parameters behind every
            // page.
            tool.UpdateParameters(Parameters);
        }

        #endregion Constructors
    }
}
