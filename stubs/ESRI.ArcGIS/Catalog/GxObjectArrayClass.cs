// Stand-in for the host's API (ESRI.ArcGIS.Catalog.GxObjectArrayClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Catalog
{
    public class GxObjectArrayClass : IGxObjectArray, IEnumGxObject
    {
        public void Insert(int Index, IGxObject gxObject) { }
        public IGxObject Next() { return default; }
        public void Reset() { }
    }
}
