using System.Linq;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.CenterLines;
using SoldeVik.IxdaVan.Utilities;
using IXtTool = SoldeVik.IxdaVan.Tools.IXtTool;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	/// <summary>
	/// View model for the convert polygons to centerlines outside tool
	/// </summary>
	public sealed class XtConvertPolygonsToCenterLinesOutsideVM : XtBaseToolVM
	{
		#region constructor
		
		/// <summary>
		/// Initializes a new instance of the <see cref="XtConvertPolygonsToCenterLinesOutsideVM"/> class.
		/// </summary>
		public XtConvertPolygonsToCenterLinesOutsideVM(IXtTool tool, Core.IXtDocument document)
			: base(tool, document)
		{
			// Add additional pages
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, nameof(((XtConvertPolygonsToCenterLinesOutsideTool) tool).InputClipFeatures)));
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, nameof(((XtConvertPolygonsToCenterLinesOutsideTool) tool).OutputPath)) { ToolNameToGenerateDefaultPath = ToolNames.XtConvertPolygonsToCenterLinesOutside });
			_pageVMList.Add(new XtDoubleDistancePageVM(tool, this, nameof(((XtConvertPolygonsToCenterLinesOutsideTool) tool).MaxDistanceInteriorRing), nameof(((XtConvertPolygonsToCenterLinesOutsideTool) tool).MaxDistanceExteriorRing)));

			// Choose first page
			CurrentPage = _pageVMList.FirstOrDefault();

			tool.UpdateParameters(Parameters);
		}
		#endregion
	}
}
