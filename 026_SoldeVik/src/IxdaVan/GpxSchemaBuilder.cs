/*
 * Creates XML names in the GPX 1.1 namespace and assembles a SchemaDefinition for one feature
 * type. BuildSchema takes service fields and both attribute groups from GpxHelpers, and, when a
 * gpx element is given, keeps only the extension handlers whose child elements are found under
 * that element's extensions child and adds numbered link fields. The element helpers fall back to
 * the GPX namespace when the given namespace is null, while CreateAttribute builds attributes with
 * no namespace.
 */
using System;
using System.Linq;

using System.Xml.Linq;
using SoldeVik.GPX;

using FieldInfo = SoldeVik.GPX.FieldInfo;

namespace IxdaVan
{
    static class GpxSchemaBuilder
    {
        internal const string Gpx11Namespace = "http://www.topografix.com/GPX/1/1";
        internal const string Gpx11SchemaLocation = "http://www.topografix.com/GPX/1/1/gpx.xsd";

        private static readonly XNamespace gpxNamespace = XNamespace.Get(Gpx11Namespace);

        internal static XNamespace GpxNamespace
        {
            get { return gpxNamespace; }
        }

        internal static XAttribute CreateAttribute(string name, object value)
        {
            return new XAttribute(name, value);
        }
        internal static XElement CreateElement(string name)
        {
            return new XElement(GpxNamespace + name);
        }
        internal static XElement CreateElementInNamespace(XNamespace @namespace, string name)
        {
            return new XElement((@namespace ?? GpxNamespace) + name);
        }
        internal static XElement CreateElementWithValue(string name, object value)
        {
            return new XElement(GpxNamespace + name, value);
        }
        internal static XElement CreateElementInNamespaceWithValue(XNamespace @namespace, string name, object value)
        {
            return new XElement((@namespace ?? GpxNamespace) + name, value);
        }

        #region Gpx Schema Definition

        /// <summary>
        /// Main and additional attributes are requested in two calls so the definition keeps the
        /// two groups apart rather than one merged list.
        /// </summary>
        internal static SchemaDefinition BuildSchema(XElement gpx, GpxFeatureType gpxFeatureType)
        {
            SchemaDefinition schemaDefinition = new SchemaDefinition();
            schemaDefinition.ServiceFields = GpxHelpers.GetServiceFields(gpxFeatureType);
            schemaDefinition.MainAttributes = GpxHelpers.GetAttributes(gpxFeatureType, ExportOptions2.Main);
            schemaDefinition.AdditionalAttributes = GpxHelpers.GetAttributes(gpxFeatureType, ExportOptions2.Additional);
            if (gpx != null)
            {
                // The filter object carries the extensions element so that Matches can be handed
                // to Where as a method group; the element is null when gpx has no extensions
                // child, and every candidate is tested against that same element.
                ExtensionFilter filter = new ExtensionFilter();
                filter.extensionElement = XElementExtensions.GetChild(gpx, "extensions");
                schemaDefinition.Extensions = GpxHelpers.GetFeatureExtensions(gpxFeatureType).Where(filter.Matches).ToArray();

                int linkCounter = XElementExtensions.ChildrenNamed(gpx, "link").Count();
                // With no link children, a metadata child still reserves one link field: zero
                // links with metadata yields a single link_1 field, while zero links and no
                // metadata leaves LinkAttributes unset.
                if (linkCounter == 0)
                {
                    if (XElementExtensions.GetChild(gpx, "metadata") != null)
                        linkCounter = 1;
                }
                if (linkCounter > 0)
                {
                    GpxAttribute[] linkAttributes = new GpxAttribute[linkCounter];
                    // Field names are numbered from one: three link children produce link_1,
                    // link_2 and link_3 with captions Link_1 to Link_3, all mapped to the same
                    // Link attribute name.
                    for (int i = 0; i < linkCounter; ++i)
                    {
                        linkAttributes[i] = new GpxAttribute()
                        {
                            Name = GpxFeature.CommonAttributeNames.Link,
                            Field = FieldInfo.Create(
                                string.Format("link_{0}", i + 1),
                                string.Format("Link_{0}", i + 1),
                                GpxFieldType.String),
                        };
                    }
                    schemaDefinition.LinkAttributes = linkAttributes;
                }
            }
            return schemaDefinition;
        }

        #endregion

        /// <summary>
        /// Holds the extensions element that Matches checks each extension against; BuildSchema
        /// sets the field right after construction and before the filter is used.
        /// </summary>
        private sealed class ExtensionFilter
        {
            public XElement extensionElement;

            internal bool Matches(GpxExtension extension)
            {
                return extension.HasChildElements(extensionElement);
            }
        }
    }
}
