/*
 * Builds a five-page wizard that writes a table to a delimited file: input table, output file,
 * fields, delimiter, then options. It opens on the first page and then hands the parameters to the
 * tool.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtTable2FileVM : XtBaseToolVM
    {
        public XtTable2FileVM(IXtTool tool, IXtDocument document, IXtTocItem table = null)
            : base(tool, document)
        {
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "Input_Table_Label", false, table));
            // The default output path comes from the fixed name "XtTable2File" rather than from
            // tool.Name, as the Excel export does.
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "Output_Excel_File_Label", false) { ToolNameToGenerateDefaultPath = "XtTable2File" });
            _pageVMList.Add(new XtFieldsPageVM(tool, this, "Input_Table_Fields_Label", true) { CustomTitle = Resources.XtTable2FileFieldsPage_Label });
            _pageVMList.Add(new XtDelimiterPageVM(tool, this, "_Delimiter", "DelimiterIsChar"));
            _pageVMList.Add(new XtTable2FileOptionsPageVM(tool, this));
            CurrentPage = _pageVMList.FirstOrDefault();
            tool.UpdateParameters(Parameters);
        }
    }
}
