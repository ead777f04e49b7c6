// Stand-in for the host's API (ESRI.ArcGIS.Carto.IAOIBookmark): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public interface IAOIBookmark
    {
        IEnvelope Location { get; set; }
    }
}
