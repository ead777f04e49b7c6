// Stand-in for the host's API (ESRI.ArcGIS.Carto.IDataLayer): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Carto
{
    public interface IDataLayer
    {
        IName DataSourceName { get; set; }
    }
}
