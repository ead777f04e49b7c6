// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.IRelateData2): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
namespace ESRI.ArcGIS.ArcMapUI
{
    public interface IRelateData2
    {
        ILayer Layer { get; set; }
        IStandaloneTable StandaloneTable { get; set; }
        IRelationshipClass DoModal(int hWnd);
    }
}
