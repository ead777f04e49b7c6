/*
 * Builds a five-page wizard: input features, output data, coordinate parameters, point type and
 * options. The optional table goes only to the input page. The first page is made current, and the
 * tool's parameters are updated only after all pages exist.
 */
using System.Linq;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.ViewModel.Utils;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtExportCoordinatesVM : XtBaseToolVM
    {
        public XtExportCoordinatesVM(IXtTool tool, IXtDocument document, IXtTocItem table = null)
            : base(tool, document)
    	{
            // Reports path changes under InputDataPathChangedBy and generates its default path
            // from the tool name.
            var inputDataPage = new XtDataSourceSelectorPageVM(tool, this, XtToolResources.InputFeatures, false, table)
                                    {
                                        ChangedByStatisticsProperty =
                                            StatisticsPropertyType.InputDataPathChangedBy,
                                        ToolNameToGenerateDefaultPath = tool.Name
                                    };

            _pageVMList.Add(inputDataPage);

            // Gets no table and no statistics property, only the default path generated from the
            // tool name.
            var outputDataPage = new XtDataSourceSelectorPageVM(tool, this, XtToolResources.OutputData, false)
                                    {
                                        ToolNameToGenerateDefaultPath = tool.Name
                                    };

            _pageVMList.Add(outputDataPage);
            // Parameters page typed by the CoordinateParameter enum.
            _pageVMList.Add(new XtParametersPageVM<Core.Enums.CoordinateParameter>(tool, this, XtToolResources.Parameters));

            _pageVMList.Add(new XtExportCoordinatesPointTypePageVM(tool, this, XtToolResources.PointType));
            _pageVMList.Add(new XtExportCoordinatesOptionsPageVM(tool, this));

            // FirstOrDefault picks the input page because it was added first.
            CurrentPage = _pageVMList.FirstOrDefault();
            tool.UpdateParameters(Parameters, null);
    	}
    }
}
