/*
 * Builds a four-page wizard that exports a table to an Excel file: input table, output file, input
 * fields, then export options.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtTable2ExcelVM : XtBaseToolVM
    {
        public XtTable2ExcelVM(IXtTool tool, IXtDocument document, IXtTocItem table = null)
            : base(tool, document)
        {
            // A table passed to the constructor preselects the input; with the default null, the
            // user picks it.
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "Input_Table_Label", false, table));
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "Output_Excel_File_Label", false) { ToolNameToGenerateDefaultPath = tool.Name });
            _pageVMList.Add(new XtFieldsPageVM(tool, this, "Input_Table_Fields_Label", true));
            _pageVMList.Add(new XtTable2ExcelOptionsPageVM(tool, this));
            CurrentPage = _pageVMList.FirstOrDefault();
            // Hands the assembled parameters to the tool only after every page has been added.
            tool.UpdateParameters(Parameters);
        }
    }
}
