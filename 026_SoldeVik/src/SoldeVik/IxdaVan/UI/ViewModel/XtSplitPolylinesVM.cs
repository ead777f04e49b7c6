/*
 * Builds the split-polylines tool's wizard with four pages: data-source pages for the polyline and
 * intersect layers, a split-method page, and an ID-field page seeded from the tool's current ID
 * field name. The first page becomes current, and the tool then recomputes its parameters.
 */
using System.Linq;

using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	public class XtSplitPolylinesVM : XtBaseToolVM
	{
		public XtSplitPolylinesVM(Tools.IXtTool tool, IXtDocument document)
			: base(tool, document)
		{
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, XtSplitPolylinesTool.PolylineLayerName));
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, XtSplitPolylinesTool.IntersectLayerName));
			_pageVMList.Add(new XtSplitPolylineMethodPageVM(tool, this));
			_pageVMList.Add(new XtIdFieldPageVM(tool, this, XtSplitPolylinesTool.IdFieldParameterName,
				((XtSplitPolylinesTool) tool).IdField.FieldName));
			CurrentPage = _pageVMList.FirstOrDefault();
			tool.UpdateParameters(Parameters, null);
		}
	}
}
