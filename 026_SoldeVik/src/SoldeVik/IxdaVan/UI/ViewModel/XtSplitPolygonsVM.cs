using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Logging;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtSplitPolygonsVM : XtBaseToolVM
    {
        public XtSplitPolygonsVM(IXtTool tool, IXtDocument document)
            : base(tool, document)
        {
            // data sources page
            var sourceFromPageVM = new XtDataSourceSelectorPageVM(tool, this, Keywords.XtSplitPolygons_page0__SourceFromPageVM__4099507214, false, null);
            _pageVMList.Add(sourceFromPageVM);

            // split feature class page 
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, Keywords.XtSplitPolygons_page0__SplitPageVM__4099507223, false, null));

            // dissolved feature class page 
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, Keywords.XtSplitPolygons_page0_4099507228, false, null));

            // ID field selector page 
            _pageVMList.Add(new XtIdFieldPageVM(tool, this, Keywords.XtSplitPolygons_page0_4099509211, ((XtSplitPolygonsTool)tool).IdField.FieldName));

            // buffer parameters page 
            _pageVMList.Add(new XtBufferSelectionPageVM(tool, this, Keywords.XtSplitPolygons_page0_4099507228));

            // set current page as the first page in the list.
            CurrentPage = _pageVMList.FirstOrDefault();

            // update tool parameters according to planned values
            tool.UpdateParameters(Parameters);
        }

        #region Overridden Routines
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion
    }
}
