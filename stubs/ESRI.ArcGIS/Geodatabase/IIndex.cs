// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IIndex): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IIndex
    {
        IFields Fields { get; }
        bool IsAscending { get; }
        bool IsUnique { get; }
        string Name { get; }
    }
}
