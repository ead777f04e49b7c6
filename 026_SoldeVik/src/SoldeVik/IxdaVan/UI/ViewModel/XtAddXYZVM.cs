/*
 * Builds a three-page tool wizard: input table selection (optionally preselected with table),
 * coordinate parameters, then options.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtAddXYZVM : XtBaseToolVM
    {
        public XtAddXYZVM(IXtTool tool, IXtDocument document,
            IXtTocItem table = null)
            : base(tool, document)
        {
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this,
                XtAppLib.Resources.Options_InputTable, false, table));

            _pageVMList.Add(new XtParametersPageVM<CoordinateParameter>(tool, this,
                XtAppLib.Resources.Coordinates));
            _pageVMList.Add(new XtAddXYZOptionsPageVM(tool, this));

            // Starts on the first page, the input table, once all pages exist.
            CurrentPage = _pageVMList.FirstOrDefault();
            // Runs after every page is added, so the tool receives parameters with all pages in
            // place.
            tool.UpdateParameters(Parameters);
        }
    }
}
