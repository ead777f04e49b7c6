// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.XmlPropertySetClass): an XML property set held in an XmlDocument; no GIS engine.
using System.Xml;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public class XmlPropertySetClass : IXmlPropertySet2
    {
        private readonly XmlDocument _document = new XmlDocument();

        public bool IsNew { get; private set; } = true;
        public bool OverwriteSyncAttribute { get; set; }

        public void InitGeneric(string template) { _document.LoadXml("<metadata />"); }

        public void SetXml(string xml) { _document.LoadXml(xml); IsNew = false; }

        public string GetXml(string xpath)
        {
            var node = string.IsNullOrEmpty(xpath) || xpath == "/" ? _document.DocumentElement : _document.SelectSingleNode(xpath);
            return node == null ? string.Empty : node.OuterXml;
        }

        public void SetPropertyX(string PropertyName, object PropertyValue, esriXmlPropertyType PropertyType, esriXmlSetPropertyAction Action, bool PropertyIsHTML)
        {
            XmlNode node = _document.DocumentElement;
            foreach (var name in PropertyName.Trim('/').Split('/'))
                node = node.SelectSingleNode(name) ?? node.AppendChild(_document.CreateElement(name));
            node.InnerText = PropertyValue == null ? string.Empty : PropertyValue.ToString();
        }
    }
}
