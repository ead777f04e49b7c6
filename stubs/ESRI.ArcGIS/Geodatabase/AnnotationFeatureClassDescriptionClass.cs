// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.AnnotationFeatureClassDescriptionClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public class AnnotationFeatureClassDescriptionClass : IObjectClassDescription, IFeatureClassDescription
    {
        public IFields RequiredFields { get; set; }
        public string ShapeFieldName { get; set; }
    }
}
