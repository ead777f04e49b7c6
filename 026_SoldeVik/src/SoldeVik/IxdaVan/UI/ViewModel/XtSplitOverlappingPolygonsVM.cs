/*
 * Builds the split-overlapping-polygons wizard from input, output and ID field pages, and opens on
 * the first.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  public sealed class XtSplitOverlappingPolygonsVM : XtBaseToolVM
  {
    public XtSplitOverlappingPolygonsVM(IXtTool tool, IXtDocument document)
        : base(tool, document)
    {

      _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, DatasetArgNames.inputFeatures, false));
      _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, DatasetArgNames.outFeatures, false));
      // The cast needs an XtSplitOverlappingPolygonsTool, otherwise it throws
      // InvalidCastException; that tool's IdField name seeds the page.
      _pageVMList.Add(new XtIdFieldPageVM(tool, this, DatasetArgNames.IdField, ((XtSplitOverlappingPolygonsTool)tool).IdField.FieldName));
      CurrentPage = _pageVMList.FirstOrDefault();
      tool.UpdateParameters(Parameters);
    }
  }
}
