// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IFeatureClassDescription): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IFeatureClassDescription
    {
        string ShapeFieldName { get; }
    }
}
