/*
 * Builds the fishnet dialog's pages in a fixed order: output selector, extent, cell shape and
 * options. It opens on the first page and asks the tool to refresh its parameters only after every
 * page has been added.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.ViewModel.Parameters;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtCreateFishnetVM : XtBaseToolVM
    {
        public XtCreateFishnetVM(IXtTool tool, IXtDocument document)
            : base(tool, document)
        {
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, ToolParameterNames.OutputFishnet));
            _pageVMList.Add(new XtExtentPageVM(tool, this, ToolParameterNames.Extent));
            _pageVMList.Add(new XtFishnetCellShapePageVM(tool, this));
            _pageVMList.Add(new XtFishnetOptionsPageVM(tool, this));

            CurrentPage = _pageVMList.FirstOrDefault();

            tool.UpdateParameters(Parameters, null);
        }
    }
}
