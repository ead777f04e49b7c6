/*
 * Sets up a polygons-to-polylines wizard with four pages: an input source, an output source with a
 * default-path tool name, a choice of split method for adjacent polylines and an ID field. It then
 * opens the first page and passes the parameters to the tool.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using IxdaVan;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	public sealed class XtPolygons2PolylinesVM : XtBaseToolVM
	{
		public XtPolygons2PolylinesVM(IXtTool tool, IXtDocument document) : base(tool, document)
		{
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, StringLookup.Decrypt("", 58925)));
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, StringLookup.Decrypt("", 58315))
			{
				ToolNameToGenerateDefaultPath = StringLookup.Decrypt("", 63305)
			});
			_pageVMList.Add(new XtEnumValuePageVM<SplitAdjacentPolylinesMethod>(tool, this, StringLookup.Decrypt("", 62355)));
			// The cast requires the tool to be an XtPolygons2PolylinesTool; any other IXtTool
			// throws InvalidCastException.
			_pageVMList.Add(new XtIdFieldPageVM(tool, this, StringLookup.Decrypt("", 62863), ((XtPolygons2PolylinesTool)tool).IdField.FieldName));

			CurrentPage = _pageVMList.FirstOrDefault();
			tool.UpdateParameters(Parameters);

		}
	}
}
