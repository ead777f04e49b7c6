// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IFeatureClass): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IFeatureClass : IObjectClass
    {
        esriGeometryType ShapeType { get; }
        string ShapeFieldName { get; }
        esriFeatureType FeatureType { get; }
        IFeatureDataset FeatureDataset { get; }
        object Extension { get; }
        IFeature CreateFeature();
        int FeatureCount(IQueryFilter QueryFilter);
        ISelectionSet Select(IQueryFilter QueryFilter, esriSelectionType selType, esriSelectionOption selOption, IWorkspace selectionContainer);
        IFeatureCursor Search(IQueryFilter filter, bool Recycling);
        IFeature GetFeature(int ID);
    }
}
