/*
 * Builds the page sequence for the polyline-to-polygon tool: input features, output features whose
 * default path name comes from nameof(XtPolylines2Points), ID fields, polygon algorithm, sort
 * fields, cut distance, and output error features. Both field pages are created with false as
 * their last argument. The first page becomes current, and the tool then receives the view model's
 * parameters.
 */
using System.Linq;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtPolylines2PolygonsVM : XtBaseToolVM
    {
        public XtPolylines2PolygonsVM(IXtTool tool, IXtDocument document) : base(tool, document)
        {
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, nameof(Polylines2PolygonsParameter.InputFeatures)));
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, nameof(Polylines2PolygonsParameter.OutputFeatures)) { ToolNameToGenerateDefaultPath = nameof(XtPolylines2Points) });
            _pageVMList.Add(new XtFieldsPageVM(tool, this, nameof(Polylines2PolygonsParameter.IdFields), false));
            _pageVMList.Add(new XtPolygonAlgorithmPageVM(tool, this));
            _pageVMList.Add(new XtFieldsPageVM(tool, this, nameof(Polylines2PolygonsParameter.SortFields), false));
            _pageVMList.Add(new XtDistancePageVM(tool, this, nameof(Polylines2PolygonsParameter.CutDistance)));
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, nameof(Polylines2PolygonsParameter.OutputErrorFeatures)));
            CurrentPage = _pageVMList.FirstOrDefault();
            tool.UpdateParameters(this.Parameters);
        }
    }
}
