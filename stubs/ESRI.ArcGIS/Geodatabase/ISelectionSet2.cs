// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.ISelectionSet2): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface ISelectionSet2 : ISelectionSet
    {
    }
}
