// Stand-in for the host's API (ESRI.ArcGIS.Controls.AxPageLayoutControl): a plain control that keeps the page layout it is given; it draws nothing.
using ESRI.ArcGIS.Carto;

namespace ESRI.ArcGIS.Controls
{
    public class AxPageLayoutControl : System.Windows.Forms.Control
    {
        public IPageLayout PageLayout { get; set; }
    }
}
