/*
 * Builds the dialog pages for the polygon width tool: an input polygon page, an output path page,
 * and one options page that groups three string parameters. Each page is bound to a tool parameter
 * by property name. The two path pages also record which statistics property tracks changes to the
 * input or output path. Once the pages exist, the first one becomes current and the tool is given
 * the parameter set.
 */
using System.Linq;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.CenterLines;
using IXtTool = SoldeVik.IxdaVan.Tools.IXtTool;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	/// <summary>
	/// view model for calculate polygon width tool
	/// </summary>
	public sealed class XtCalculatePolygonWidthVM : XtBaseToolVM
	{
		#region constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="XtCalculatePolygonWidthVM"/> class.
		/// </summary>
		public XtCalculatePolygonWidthVM(IXtTool tool, Core.IXtDocument document)
			: base(tool, document)
		{
			// The cast throws InvalidCastException if another tool type is passed. The variable is
			// used only inside nameof, so the parameter names are fixed at compile time.
			CalculatePolygonWidthTool calculatePolygonWidthTool = (CalculatePolygonWidthTool)tool;
			// Add additional pages
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, nameof(calculatePolygonWidthTool.InputPolygons)) { ChangedByStatisticsProperty = StatisticsPropertyType.InputDataPathChangedBy });
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, nameof(calculatePolygonWidthTool.OutputPath)) { ToolNameToGenerateDefaultPath = ToolNames.CalculatePolygonWidth, ChangedByStatisticsProperty = StatisticsPropertyType.OutputDataPathChangedBy });
			_pageVMList.Add(new XtOptionsPageVM(tool, this, Resources.CalculatePolygonWidth_OptionsPageTitle,
			                                    new XtStringPageVM(tool, this, nameof(calculatePolygonWidthTool.SideLengthConstraint)),
			                                    new XtStringPageVM(tool, this, nameof(calculatePolygonWidthTool.MinLengthBetweenCenterLines)),
			                                    new XtStringPageVM(tool, this, nameof(calculatePolygonWidthTool.SimplificationTolerance))));

			// Choose first page
			CurrentPage = _pageVMList.FirstOrDefault();
			tool.UpdateParameters(Parameters);
		}
		#endregion
	}
}
