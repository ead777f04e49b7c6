/*
 * Builds a three-page wizard: a spreadsheet input selector that receives the optional table, an
 * output selector, and a fields page.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtTableTemplateToXlsxVM : XtBaseToolVM
    {
        public XtTableTemplateToXlsxVM(IXtTool tool, IXtDocument document, IXtTocItem table = null)
            : base(tool, document)
         {
            var inputDataPage = new XtDataSourceSelectorPageVM(tool, this, XtToolResources.XlsxXls, false, table);


            _pageVMList.Add(inputDataPage);
            // The default output path is generated from a localized title resource rather than
            // from tool.Name.
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, XtToolResources.OutputData, false)
            {
                ToolNameToGenerateDefaultPath = SoldeVik.IxdaVan.UI.ViewModel.Resources.tool_Title_XToolPro_TableTemplate_To_MsxlsxFile
            });
            _pageVMList.Add(new XtFieldsPageVM(tool, this, XtToolResources.Parameters, true));
			
			// Pages appear in Add order, so the input selector is current first; parameters go to
			// the tool only once all pages exist.
			CurrentPage = _pageVMList.FirstOrDefault();
			tool.UpdateParameters(Parameters, null);
        }
    }
}
