// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.GeoDatabaseHelperClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public class GeoDatabaseHelperClass : IGeoDatabaseBridge2
    {
        public void AddList(ISelectionSet pSelSet, ref int[] oidList) { }

        public void RemoveList(ISelectionSet selectionSet, ref int[] OIDList) { }
    }
}
