/*
 * Builds the concave hull view model with five pages in order: input features, output features,
 * group fields, a level-of-detail page with slider labels hidden, and an options page. The input
 * page is selected first, and then the parameters are passed to the tool.
 */
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geometry;
using System.Linq;
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtConcaveHullVM : XtBaseToolVM
    {
        public XtConcaveHullVM(IXtTool tool, IXtDocument document)
            : base(tool, document)
        {
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "in_features"));
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "out_features"));
            _pageVMList.Add(new XtFieldsPageVM(tool, this, "group_fields",true));
            _pageVMList.Add(new XtConvexHullLodPageVM(tool, this) { ShowSliderLabels = false });
            _pageVMList.Add(new XtConcaveHullOptionsPageVM(tool, this));
            CurrentPage = _pageVMList.FirstOrDefault();
            tool.UpdateParameters(Parameters);
        }
    }
}
