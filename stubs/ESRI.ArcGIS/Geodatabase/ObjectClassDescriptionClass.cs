// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.ObjectClassDescriptionClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public class ObjectClassDescriptionClass : IObjectClassDescription
    {
        public const string CLASSID = "{7A566981-C114-11D2-8A28-006097AFF44E}";
        public IFields RequiredFields { get; set; }
    }
}
