/*
 * Options page for splitting overlapping polygons. It passes an empty primary parameter name to
 * the base, takes its title from the OptionsPageTitle resource and binds the view to itself.
 */
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtSplitOverlappingPolygonsOptionsPageVM : XtBaseParamPageVM
    {
        public XtSplitOverlappingPolygonsOptionsPageVM(IXtTool tool, XtBaseToolVM toolVM)
            : base(tool, toolVM, "")
        {
            _title = Resources.OptionsPageTitle;
        }

        protected override System.Windows.Controls.UserControl ConstructView()
        {
            return new XtSplitOverlappingPolygonsOptionsPage { DataContext = this };
        }
    }
}
