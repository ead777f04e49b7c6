/*
 * Sets up the polyline simplification pages, the same sequence as for polygons but without a
 * minimum-area page. The first page becomes current, then the parameters go to the tool.
 */
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using System.Linq;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	sealed public class XtSimplifyPolylinesVM : XtBaseToolVM
	{
		public XtSimplifyPolylinesVM(IXtTool tool, IXtDocument document) : base(tool, document)
		{
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "inputfeatures", false));
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "outputfeatureclass", false));
			_pageVMList.Add(new XtEnumValuePageVM<SimplificationAlgorithm>(tool, this, "algorithm"));
			_pageVMList.Add(new XtEnumValuePageVM<HandlingTopologicalErrors>(tool, this, "handling_topological_errors"));
			_pageVMList.Add(new XtDistancePageVM(tool, this, "tolerance"));
			// The keep_points enum is presented as a two-state boolean choice between the two
			// values passed here.
			_pageVMList.Add(new XtEnumAsBooleanPageVM<KeepPointsOption>(tool, this, "keep_points", KeepPointsOption.NOKEEP, KeepPointsOption.KEEP));
			CurrentPage = _pageVMList.FirstOrDefault();
			tool.UpdateParameters(Parameters);
		}
	}
}
