// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IGPFileDomain): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPFileDomain : IGPDomain
    {
        int Count { get; }
        IndexedProperty<int, string> Type { get; }
        void AddType(string type);
        void DeleteType(string type);
        string get_Type(int index);
    }
}
