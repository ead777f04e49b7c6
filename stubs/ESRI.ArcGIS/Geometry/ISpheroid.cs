// Stand-in for the host's API (ESRI.ArcGIS.Geometry.ISpheroid): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface ISpheroid
    {
        double SemiMajorAxis { get; }

        double Flattening { get; }
        string Name { get; }
        double SemiMinorAxis { get; }
    }
}
