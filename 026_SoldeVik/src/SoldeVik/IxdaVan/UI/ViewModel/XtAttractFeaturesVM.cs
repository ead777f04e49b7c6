/*
 * Builds the wizard for the attract-features tool by queuing six parameter pages in display order.
 * It then opens on the first page and pushes the current Parameters back to the tool.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  public sealed class XtAttractFeaturesVM : XtBaseToolVM
  {
    public XtAttractFeaturesVM(IXtTool tool, IXtDocument document)
        : base(tool, document)
    {
      _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, DatasetArgNames.inLine, false));
      _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, DatasetArgNames.outPoint, false));
      _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, DatasetArgNames.inPoint, false));
      _pageVMList.Add(new XtDistancePageVM(tool, this, DatasetArgNames.search_radius) { ShowSlider = false, ShowLabel = false });
      _pageVMList.Add(new XtEnumValuePageVM<Core.Enums.BaselineCrossingOption>(tool, this, ArgNames.baselineCrossingOption));
      // The cast needs tool to be an XtAttractFeaturesTool, otherwise it throws
      // InvalidCastException; that tool's IdField name seeds this page.
      _pageVMList.Add(new XtIdFieldPageVM(tool, this, DatasetArgNames.IdField, ((XtAttractFeaturesTool)tool).IdField.FieldName));

      CurrentPage = _pageVMList.FirstOrDefault();
      tool.UpdateParameters(Parameters);
    }
  }
}
