// Stand-in for the host's API (ESRI.ArcGIS.Carto.AOIBookmarkClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public class AOIBookmarkClass : ISpatialBookmark, IAOIBookmark
    {
        public string Name { get; set; }
        public IEnvelope Location { get; set; }
    }
}
