// Stand-in for the host's API (ESRI.ArcGIS.CartoUI.IDataGraphTWizard): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Carto;
namespace ESRI.ArcGIS.CartoUI
{
    public interface IDataGraphTWizard
    {
        IApplication Application { get; set; }
        IDataGraphT DataGraphT { get; }
        bool DoModal(int hWndParent);
        void SelectDataSource(ITable table);
    }
}
