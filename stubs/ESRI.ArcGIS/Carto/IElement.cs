// Stand-in for the host's API (ESRI.ArcGIS.Carto.IElement): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public interface IElement
    {
        IGeometry Geometry { get; set; }
        bool Locked { get; set; }
    }
}
