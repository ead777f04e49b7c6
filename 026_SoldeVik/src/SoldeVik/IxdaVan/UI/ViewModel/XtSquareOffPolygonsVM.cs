/*
 * Builds the square-off-polygons wizard from input and output selectors, an output coordinate
 * system page, a shape options page and an ID field page. It opens on the first page and then
 * refreshes the tool's parameters.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  public sealed class XtSquareOffPolygonsVM : XtBaseToolVM
  {
    public XtSquareOffPolygonsVM(IXtTool tool, IXtDocument document)
        : base(tool, document)
    {

      _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, DatasetArgNames.inputFeatures, false));
      _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, DatasetArgNames.outputFeatures, false));
      _pageVMList.Add(new XtOutputCSPageVM(tool, this, ArgNames.output_coordinate_system, Core.Properties.Resources.SMF_Output_CS_DisplayName));
      _pageVMList.Add(new XtSquareOffPolygonsOptionsPageVM(tool, this));
      // Casting tool to XtSquareOffPolygonsTool throws InvalidCastException for any other tool;
      // that tool's IdField name seeds this page.
      _pageVMList.Add(new XtIdFieldPageVM(tool, this, ArgNames.IdField, ((XtSquareOffPolygonsTool)tool).IdField.FieldName));
      CurrentPage = _pageVMList.FirstOrDefault();
      tool.UpdateParameters(Parameters);
    }
  }
}
