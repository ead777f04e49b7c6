using System.Linq;
using SoldeVik.IxdaVan.Statistics;
using IXtTool = SoldeVik.IxdaVan.Tools.IXtTool;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	/// <summary>
	/// view model for convert polygons to center lines tool
	/// </summary>
	public sealed class XtConvertPolygonsToCenterLinesVM : XtBaseToolVM
	{
		#region constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="XtConvertPolygonsToCenterLinesVM"/> class.
		/// </summary>
		public XtConvertPolygonsToCenterLinesVM(IXtTool tool, Core.IXtDocument document)
			: base(tool, document)
		{
			var cltool = (Tools.CenterLines.XtConvertPolygonsToCenterLinesTool)tool;
			// Add additional pages
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, nameof(cltool.InputPolygons)));
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, nameof(cltool.OutputPath)) { ToolNameToGenerateDefaultPath = ToolNames.XtConvertPolygonsToCenterLines });
			_pageVMList.Add(new XtIdFieldPageVM(tool, this, nameof(cltool.IdField), cltool.IdField.FieldName ));

			// Choose first page
			CurrentPage = _pageVMList.FirstOrDefault();

			tool.UpdateParameters(Parameters);
		}
		#endregion
	}
}
