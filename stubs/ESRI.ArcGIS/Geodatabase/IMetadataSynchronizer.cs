// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IMetadataSynchronizer): a plain interface or class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IMetadataSynchronizer
    {
        string Name { get; }
    }
}
