/*
 * Builds the wizard view model for creating intersection points from four pages: input features,
 * output features, intersect features and options. It selects the first page and runs
 * tool.UpdateParameters once. No change handlers are overridden.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Service;
using SoldeVik.IxdaVan.UI.Controller;
using SoldeVik.IxdaVan.UI.Model;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtCreateIntersectionPointsVM : XtBaseToolVM
    {
        #region Constructors and Destructors

        public XtCreateIntersectionPointsVM(IXtTool tool, IXtDocument document) : base(tool, document)
        {
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "in_features"));
            // The tool name given here is used to build a default output path.
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "out_features") { ToolNameToGenerateDefaultPath = "CreateIntersectionPoints" });
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "intersect_features"));
            _pageVMList.Add(new XtCreateIntersectionPointsOptionsPageVM(tool, this));

            // Select the first page
            CurrentPage = _pageVMList.FirstOrDefault();

            // Init the parameters
            tool.UpdateParameters(Parameters);
        }
        #endregion
    }
}
