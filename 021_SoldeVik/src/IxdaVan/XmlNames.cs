/*
 * Holds the XML names used elsewhere in the assembly: three nested classes build XName values, and
 * the rest are plain string constants for prefixes, namespace URIs and srs attributes. Each XName
 * field is set once when its class's static initializer runs. The field fetches a local name from
 * StringLookup.GetMessage and passes it to that class's own CreateName. CreateName joins the name
 * with a namespace from another lookup, so every name in one class shares one namespace. Nothing
 * is mutable after initialization.
 */
using System.Xml.Linq;

namespace IxdaVan
{
	internal static class XmlNames
	{
        public static class XmlElementNames
        {
            public static class GeoRssElementNames
            {
                /// <summary>
                /// Initializers run in textual order on first use of GeoRssElementNames, each doing
                /// two lookups: one here for the local name and one inside CreateName for the
                /// namespace.
                /// </summary>
                public static readonly XName ElementName1 = CreateName(StringLookup.GetMessage("", 62563));
                public static readonly XName ElementName2 = CreateName(StringLookup.GetMessage("", 58562));
                public static readonly XName ElementName3 = CreateName(StringLookup.GetMessage("", 62988));
                public static readonly XName ElementName4 = CreateName(StringLookup.GetMessage("", 60443));
                public static readonly XName ElementName5 = CreateName(StringLookup.GetMessage("", 60135));
                public static readonly XName ElementName6 = CreateName(StringLookup.GetMessage("", 62029));
                public static readonly XName ElementName7 = CreateName(StringLookup.GetMessage("", 59185));
                public static readonly XName ElementName8 = CreateName(StringLookup.GetMessage("", 58437));
                public static readonly XName ElementName9 = CreateName(StringLookup.GetMessage("", 60708));
                public static readonly XName ElementName10 = CreateName(StringLookup.GetMessage("", 57663));
                public static readonly XName ElementName11 = CreateName(StringLookup.GetMessage("", 61836));
                public static readonly XName ElementName12 = CreateName(StringLookup.GetMessage("", 62536));

                /// <summary>
                /// XName.Get atomizes names, so the same local name and namespace always give the
                /// same XName object, and fields can be compared with == against names read from
                /// parsed documents.
                /// </summary>
                private static XName CreateName(string name)
                {
                    return XName.Get(name, StringLookup.GetMessage("", 63142));
                }
            }

            public static class GmlElementNames
            {
                public static readonly XName GmlName1 = CreateName(StringLookup.GetMessage("", 62000));
                public static readonly XName GmlName2 = CreateName(StringLookup.GetMessage("", 60791));
                public static readonly XName GmlName3 = CreateName(StringLookup.GetMessage("", 60615));
                public static readonly XName GmlName4 = CreateName(StringLookup.GetMessage("", 57444));
                public static readonly XName GmlName5 = CreateName(StringLookup.GetMessage("", 59366));
                public static readonly XName GmlName6 = CreateName(StringLookup.GetMessage("", 61860));
                public static readonly XName GmlName7 = CreateName(StringLookup.GetMessage("", 61459));
                public static readonly XName GmlName8 = CreateName(StringLookup.GetMessage("", 59778));
                public static readonly XName GmlName9 = CreateName(StringLookup.GetMessage("", 63395));
                public static readonly XName GmlName10 = CreateName(StringLookup.GetMessage("", 63716));
                public static readonly XName GmlName11 = CreateName(StringLookup.GetMessage("", 58399));
                public static readonly XName GmlName12 = CreateName(StringLookup.GetMessage("", 63333));

                /// <summary>
                /// The namespace lookup differs from the one in GeoRssElementNames, so a GmlName
                /// and an ElementName with equal local names are still different XNames.
                /// </summary>
                private static XName CreateName(string name)
                {
                    return XName.Get(name, StringLookup.GetMessage("", 62555));
                }
            }

            public static class PositionElementNames
            {
                public static readonly XName PositionName1 = CreateName(StringLookup.GetMessage("", 61739));
                public static readonly XName PositionName2 = CreateName(StringLookup.GetMessage("", 58741));

                /// <summary>
                /// Uses a third namespace lookup, separate from the other two CreateName methods.
                /// </summary>
                private static XName CreateName(string name)
                {
                    return XName.Get(name, StringLookup.GetMessage("", 57714));
                }
            }
        }

        public static class NamespaceNames
		{
			/// <summary>
			/// These are const, so their values are compiled into every place that uses them rather
			/// than read at run time.
			/// </summary>
			public static class Prefixes
			{
				public const string GeorssPrefix = "georss";
				public const string GeoPrefix = "geo";
				public const string GmlPrefix = "gml";
				/// <summary>
				/// By the Namespaces in XML standard, the xmlns prefix is reserved and always bound
				/// to XmlnsUri below, which is the namespace to use when writing namespace
				/// declaration attributes.
				/// </summary>
				public const string XmlnsPrefix = "xmlns";
			}

			public static class NamespaceUris
			{
				public const string XmlnsUri = "http://www.w3.org/2000/xmlns/";
				public const string GeoRssUri = "http://www.georss.org/georss";
				public const string GmlUri = "http://www.opengis.net/gml";
				public const string Wgs84Uri = "http://www.w3.org/2003/01/geo/wgs84_pos#";
			}
		}

        public static class SrsNames
		{
			public static class SrsAttributeNames
			{
				/// <summary>
				/// Unlike the element names these are plain strings, so converting one to an XName
				/// gives a name in no namespace.
				/// </summary>
				public const string SrsNameAttribute = "srsName";
				public const string SrsDimensionAttribute = "srsDimension";
				public const string AxisLabelsAttribute = "axisLabels";
				public const string UomLabelsAttribute = "uomLabels";
			}
		}
	}
}
