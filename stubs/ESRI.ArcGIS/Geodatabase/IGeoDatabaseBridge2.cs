// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IGeoDatabaseBridge2): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IGeoDatabaseBridge2
    {
        void AddList(ISelectionSet pSelSet, ref int[] oidList);
        void RemoveList(ISelectionSet selectionSet, ref int[] OIDList);
    }
}
