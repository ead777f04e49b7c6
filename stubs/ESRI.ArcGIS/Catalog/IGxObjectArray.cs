// Stand-in for the host's API (ESRI.ArcGIS.Catalog.IGxObjectArray): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Catalog
{
    public interface IGxObjectArray
    {
        void Insert(int Index, IGxObject gxObject);
    }
}
