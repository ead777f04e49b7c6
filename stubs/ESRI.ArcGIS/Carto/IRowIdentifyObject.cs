// Stand-in for the host's API (ESRI.ArcGIS.Carto.IRowIdentifyObject): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Carto
{
    public interface IRowIdentifyObject
    {
        IRow Row { get; }
    }
}
