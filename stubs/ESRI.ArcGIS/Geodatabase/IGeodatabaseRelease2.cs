// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IGeodatabaseRelease2): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IGeodatabaseRelease2
    {
        int MajorVersion { get; }
        int MinorVersion { get; }
    }
}
