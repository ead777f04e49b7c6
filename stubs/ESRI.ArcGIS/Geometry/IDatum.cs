// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IDatum): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IDatum
    {
        ISpheroid Spheroid { get; }

        string Name { get; }
    }
}
