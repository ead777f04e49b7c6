/*
 * Builds the rotate-point-symbols wizard from a layer selector, a feature selector, a search
 * radius page, a field name page and a final options page.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  public sealed class XtRotatePointSymbolsVM : XtBaseToolVM
  {
    public XtRotatePointSymbolsVM(IXtTool tool, IXtDocument document)
        : base(tool, document)
    {
      //page 1 
      _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, DatasetArgNames.featureLayer, false));
      _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, DatasetArgNames.inFeature, false));
      _pageVMList.Add(new XtDistancePageVM(tool, this, DatasetArgNames.search_radius) { ShowSlider = false, ShowLabel = false });
      _pageVMList.Add(new XtStringPageVM(tool, this, ArgNames.field_name));
      // The options page nests two sub-pages: the rotation style list with item tooltips, and a
      // second distance page for DatasetArgNames.search_radius shown without label or slider.
      _pageVMList.Add(new XtOptionsPageVM(tool, this, new XtBaseParamPageVM[] {
                new XtEnumValuePageVM<RotationStyle>(tool, this, ArgNames.rotationStyle){ShowItemsToolTip = true},
                new XtDistancePageVM(tool, this, DatasetArgNames.search_radius){ShowLabel = false, ShowSlider = false}
            }));

      // Opens on the first page, then pushes Parameters to the tool.
      CurrentPage = _pageVMList.FirstOrDefault();
      tool.UpdateParameters(Parameters);
    }
  }
}
