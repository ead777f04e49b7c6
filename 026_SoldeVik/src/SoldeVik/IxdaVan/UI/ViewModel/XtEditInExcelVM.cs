/*
 * Builds a two-page wizard of a spreadsheet source selector and a fields page, makes the first
 * page current, then passes the initial parameters to the tool.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtEditInExcelVM : XtBaseToolVM
    {
        public XtEditInExcelVM(IXtTool tool, IXtDocument document, IXtTocItem table = null)
            : base(tool, document)
        {
            // Hides the catalog, history and favorites commands and turns off manual path editing;
            // the optional table is passed only to this page.
            var inputXLSXDataPage = new XtDataSourceSelectorPageVM(tool, this, XtToolResources.XlsxXls, true, table)
                                    {
                                        ShowCatalogCommand = false,
                                        ShowHistoryCommand = false,
                                        ShowFavoritesCommand = false,
                                        EnableManualPathEditing = false,
                                    };

            _pageVMList.Add(inputXLSXDataPage);
            _pageVMList.Add(new XtFieldsPageVM(tool, this, XtToolResources.Parameters, true));


            // Page order is the order of the Add calls, so the source selector becomes the current
            // page.
            CurrentPage = _pageVMList.FirstOrDefault();
            tool.UpdateParameters(Parameters, null);

        }
    }
}
