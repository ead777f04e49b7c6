// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesRaster.IRasterEdit): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesRaster
{
    public interface IRasterEdit
    {
        void Write(IPnt tlc, IPixelBlock block);
        void Refresh();
    }
}
