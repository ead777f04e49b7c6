/*
 * Builds the page sequence for the point-dispersal tool: input features, boundary features,
 * method, minimum distance, and then output features, whose default path name comes from
 * nameof(XtDispersePoints). The first page becomes current, and the tool then receives the view
 * model's parameters.
 */
using System.Linq;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtDispersePointsVM : XtBaseToolVM
    {
        public XtDispersePointsVM(IXtTool tool, IXtDocument document) : base(tool, document)
        {
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, nameof(DispersePointsParameter.InputFeatures)));
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, nameof(DispersePointsParameter.InputBoundaryFeatures)));
            _pageVMList.Add(new XtDispersePointsMethodPageVM(tool, this));
            _pageVMList.Add(new XtParametersPageVM<DispersePointsParameter>(tool, this, nameof(DispersePointsParameter.InputMinimumDistance)));
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, nameof(DispersePointsParameter.OutputFeatures))
            { ToolNameToGenerateDefaultPath = nameof(XtDispersePoints) });
            // Five pages are always added above, so the first of them becomes current.
            CurrentPage = _pageVMList.FirstOrDefault();
            tool.UpdateParameters(this.Parameters);
        }
    }
}
