// Stand-in for the host's API (ESRI.ArcGIS.Carto.IPage): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;
namespace ESRI.ArcGIS.Carto
{
    public interface IPage
    {
        IEnvelope PrintableBounds { get; }
    }
}
