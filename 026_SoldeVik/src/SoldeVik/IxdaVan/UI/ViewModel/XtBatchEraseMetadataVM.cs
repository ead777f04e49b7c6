/*
 * Builds the view model for a tool that takes only the "in_features" input. It shows one data
 * source page without the use-selection option, selects that page as the current one, and never
 * asks to open an output folder afterwards.
 */
using System.Linq;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Core;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtBatchEraseMetadataVM : XtBaseToolVM
    {
        public XtBatchEraseMetadataVM(IXtTool tool, IXtDocument document)
            : base(tool, document)
        {
            _pageVMList.Add(new XtDataSourceSelectorXPageVM(tool, this, "in_features") { ShowUseSelection = false });
            CurrentPage = _pageVMList.FirstOrDefault();
            tool.UpdateParameters(Parameters);

        }

        public override bool RequestOpenOutputFolder
        {
            get { return false; }
        }


    }
}
