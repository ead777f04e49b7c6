/*
 * Sets up the tool view model with three pages in this order: feature source selection, target
 * source selection and target field selection, then opens on the first page and hands the current
 * parameters to the tool.
 */
using System.Linq;
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  public sealed class XtTransferConvertFeaturesVM : XtBaseToolVM
  {
    public XtTransferConvertFeaturesVM(IXtTool tool, IXtDocument document)
      : base(tool, document)
    {
      // Steps:
      _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "Features", false, null));
      // The target page hides the no-records warning and the selected-objects option that the
      // features page keeps.
      _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "Targets", false, null) { ShowNoRecordsWarning = false, ShowSelectedObjectsOption = false });
      // The field page hides its selected-only, date and other filter buttons.
      _pageVMList.Add(new XtFieldsPageVM(tool, this, "Target Fields", false) { ShowSelectedOnlyFilterButton = false, ShowDateFilterButton = false, ShowOtherFilterButton = false });

      // FirstOrDefault gives null rather than throwing if the list were empty.
      CurrentPage = _pageVMList.FirstOrDefault();
      // Runs after the pages exist, so the parameters passed reflect the fully built page list.
      tool.UpdateParameters(Parameters, null);
    }
  }
}
