/*
 * Sets up the density tool's wizard pages in the order they are shown. These are two data source
 * selector pages, a field page, a KernelFunctionType choice, a neighborhood type page and an
 * options page. After the pages are built, the tool is given the base class's Parameters.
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
    public class XtDensityVM : XtBaseToolVM
    {
        public XtDensityVM(IXtTool tool, IXtDocument document)
            : base(tool, document)
        {
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, StringLookup.Decrypt("", 58925), false) { UpdateTool = true });
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, StringLookup.Decrypt("", 58448), false));

            // All four filter buttons are turned off, so this page only picks fields and offers no
            // filtering.
            _pageVMList.Add(new XtFieldsPageVM(tool, this, StringLookup.Decrypt("", 60601), false) { ShowNumericFilterButton = false, ShowTextFilterButton = false, ShowDateFilterButton = false, ShowOtherFilterButton = false });
            _pageVMList.Add(new XtEnumValuePageVM<KernelFunctionType>(tool, this, StringLookup.Decrypt("", 57929)));

            _pageVMList.Add(new XtDensityNeighborhoodTypePageVM(tool, this));
            _pageVMList.Add(new XtDensityOptionsPageVM(tool, this));

            // The first page added is the page shown first.
            CurrentPage = _pageVMList.FirstOrDefault();

            // This call comes after every page has been added, handing the base view model's
            // Parameters to the tool.
            tool.UpdateParameters(Parameters);
        }
    }
}
