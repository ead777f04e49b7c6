/*
 * Sets up the wizard pages for building polylines from points in the order shown. These are two
 * data source selector pages, two field pages and one options page that holds both a distance
 * setting and a close-line choice. The tool then receives the base class's Parameters.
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
    public class XtPoints2PolylinesVM : XtBaseToolVM
    {
        public XtPoints2PolylinesVM(IXtTool tool, IXtDocument document)
            : base(tool, document)
        {
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, StringLookup.Decrypt("", 58925), false));

            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, StringLookup.Decrypt("", 58315), false) {  ToolNameToGenerateDefaultPath = StringLookup.Decrypt("", 62763) });
            _pageVMList.Add(new XtFieldsPageVM(tool, this, StringLookup.Decrypt("", 57646), false));
            _pageVMList.Add(new XtFieldsPageVM(tool, this, StringLookup.Decrypt("", 60502), false));
            // The options page bundles two sub-pages into one. The distance page shows its label
            // but hides its title, and the close-line page maps a yes/no choice onto
            // CloseLineOption, with CLOSE and NO_CLOSE as its two values.
            _pageVMList.Add(new XtOptionsPageVM(tool, this, new XtBaseParamPageVM[] 
                {
                    new XtDistancePageVM(tool, this, StringLookup.Decrypt("", 62696)) { ShowLabel = true, ShowTitle = false },
                    new XtEnumAsBooleanPageVM<CloseLineOption>(tool, this, StringLookup.Decrypt("", 62575), CloseLineOption.CLOSE, CloseLineOption.NO_CLOSE) { ShowTitle = false },
                }));

            CurrentPage = _pageVMList.FirstOrDefault();

            tool.UpdateParameters(Parameters);
        }
    }
}
