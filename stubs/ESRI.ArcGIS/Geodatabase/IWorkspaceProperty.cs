// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IWorkspaceProperty): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IWorkspaceProperty
    {
        bool IsSupported { get; }
        object PropertyValue { get; }
    }
}
