// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IXmlPropertySet2): a plain interface or class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IXmlPropertySet2
    {
        string GetXml(string xpath);
        void SetXml(string xml);
    }
}
