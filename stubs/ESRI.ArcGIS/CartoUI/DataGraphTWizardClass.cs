// Stand-in for the host's API (ESRI.ArcGIS.CartoUI.DataGraphTWizardClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Carto;
namespace ESRI.ArcGIS.CartoUI
{
    public class DataGraphTWizardClass : IDataGraphTWizard
    {
        public IApplication Application { get; set; }
        public IDataGraphT DataGraphT { get; set; }
        public bool DoModal(int hWndParent) { return default; }
        public void SelectDataSource(ITable table) { }
    }
}
