// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IUnit): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IUnit
    {
        string Name { get; }
        int FactoryCode { get; }
    }
}
