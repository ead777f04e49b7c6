// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IGPDatasetDomain): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPDatasetDomain : IGPDomain
    {
        int Count { get; }
        IndexedProperty<int, esriDatasetType> Type { get; }
        void AddType(esriDatasetType type);
        void DeleteType(esriDatasetType type);
        esriDatasetType get_Type(int index);
    }
}
