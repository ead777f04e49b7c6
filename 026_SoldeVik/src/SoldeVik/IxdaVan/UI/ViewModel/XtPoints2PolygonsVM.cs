/*
 * Sets up the wizard pages for building polygons from points in the order shown. These are two
 * data source selector pages, two field pages and a distance page, after which the tool receives
 * the base class's Parameters.
 */
using System.Linq;

using IxdaVan;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.UI;
using SoldeVik.IxdaVan.UI.PageVM;
using SoldeVik.IxdaVan.Tools;


namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtPoints2PolygonsVM : XtBaseToolVM
    {
        public XtPoints2PolygonsVM(IXtTool tool, IXtDocument document)
            : base(tool, document)
        {
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, StringLookup.Decrypt("", 58925), false));

            // Only this second selector is given a ToolNameToGenerateDefaultPath value.
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, StringLookup.Decrypt("", 58315), false) { ToolNameToGenerateDefaultPath = StringLookup.Decrypt("", 58161) });
            _pageVMList.Add(new XtFieldsPageVM(tool, this, StringLookup.Decrypt("", 57646), false));
            _pageVMList.Add(new XtFieldsPageVM(tool, this, StringLookup.Decrypt("", 60502), false));
            _pageVMList.Add(new XtDistancePageVM(tool, this, StringLookup.Decrypt("", 62696)));

            CurrentPage = _pageVMList.FirstOrDefault();

            tool.UpdateParameters(Parameters);
        }
    }
}
