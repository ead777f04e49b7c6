// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IGPFeatureClassDomain): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IGPFeatureClassDomain : IGPDomain
    {
        int Count { get; }
        int FeatureTypeCount { get; }
        void AddType(esriGeometryType Type);
        void DeleteType(esriGeometryType Type);
        void AddFeatureType(esriFeatureType Type);
        esriFeatureType get_FeatureType(int Index);
        esriGeometryType get_Type(int Index);
    }
}
