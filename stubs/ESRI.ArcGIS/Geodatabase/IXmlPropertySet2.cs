// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IXmlPropertySet2): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IXmlPropertySet2
    {
        void SetPropertyX(string PropertyName, object PropertyValue, esriXmlPropertyType PropertyType, esriXmlSetPropertyAction Action, bool PropertyIsHTML);
        string GetXml(string xpath);
        void SetXml(string xml);
        void InitGeneric(string template);
        bool IsNew { get; }
        bool OverwriteSyncAttribute { get; set; }
    }
}
