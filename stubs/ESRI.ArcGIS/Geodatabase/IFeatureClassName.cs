// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IFeatureClassName): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IFeatureClassName : IDatasetName
    {
        IDatasetName FeatureDatasetName { get; }

        esriGeometryType ShapeType { get; set; }
    }
}
