// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IXmlPropertySet2): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IXmlPropertySet2
    {
        void SetPropertyX(string PropertyName, object PropertyValue, esriXmlPropertyType PropertyType, esriXmlSetPropertyAction Action, bool PropertyIsHTML);
    }
}
