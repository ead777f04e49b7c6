using IxdaVan;

namespace SoldeVik.IxdaVan.Core.GeoRss
{
    public sealed partial class GeoRssFeed
    {
        // the namespaces that a feed declares and that mark it as GeoRSS
        private const string _xmlns = XmlNames.NamespaceNames.NamespaceUris.XmlnsUri;
        private const string _georss = XmlNames.NamespaceNames.Prefixes.GeorssPrefix;
        private const string _georssNamespace = XmlNames.NamespaceNames.NamespaceUris.GeoRssUri;
        private const string _gml = XmlNames.NamespaceNames.Prefixes.GmlPrefix;
        private const string _gmlNamespace = XmlNames.NamespaceNames.NamespaceUris.GmlUri;

        // the suite's own namespace, which the feeds it writes declare
        private const string _xt = "xt";
        private const string _xtNamespace = "urn:" + IxdaVanductName.ProductName + ":georss";
    }
}
