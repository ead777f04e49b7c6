/*
 * Builds a simple-window wizard of four interactive editing pages: simplify, smooth, square off
 * and disperse points. Each page is bound to its own input argument name, and the simplify and
 * disperse pages are also bound to an output one. It opens on the first page, refreshes the tool's
 * parameters and then hides the help button.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.ViewModel.InteractiveOptions;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  public sealed class XtInteractiveOptionsVM : XtToolSimpleWindowVM
  {
    public XtInteractiveOptionsVM(IXtTool tool, IXtDocument document)
        : base(tool, document)
    {
      _pageVMList.Add(
        new XtSimplifyPageVM(
          tool,
          this,
          DatasetArgNames.input_interactive_layer,
          DatasetArgNames.simplify_out_feature_class));

      _pageVMList.Add(
        new XtSmoothPageVM(
          tool,
          this,
          DatasetArgNames.smooth_in_features));

      _pageVMList.Add(
        new XtSquareOffPolygonsPageVM(
          tool,
          this,
          DatasetArgNames.squareoff_input_features));

      _pageVMList.Add(
        new XtDispersePointsPageVM(
          tool,
          this,
          DatasetArgNames.dispersePoints_input_features,
          DatasetArgNames.dispersePoints_output_feature_class));

      CurrentPage = _pageVMList.FirstOrDefault();
      tool.UpdateParameters(Parameters);
      _showHelpButton = false;
    }
  }
}
