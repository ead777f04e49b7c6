// Stand-in for the host's API (ESRI.ArcGIS.Carto.MapFrameClass): a frame element that keeps its map, geometry and lock.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public class MapFrameClass : IMapFrame, IElement, IFrameElement
    {
        public IMap Map { get; set; }
        public IGeometry Geometry { get; set; }
        public bool Locked { get; set; }
    }
}
