/*
 * Fills in and refreshes a metadata XML document for a GIS item. Synchronize reads the XML from
 * the property set and wraps it in a MetadataDocument. It then fills default values, scope, a
 * date, names, the extent, and dataset and layer details, in that order. Finally it writes the XML
 * back to the same property set.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using MetadataEditor.Common.AL;
using System;
using System.Globalization;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
    internal sealed partial class DatasetSizeCalculator : CustomSynchronizer
    {
        public DatasetSizeCalculator()
        {
        }

        /// <summary>
        /// Property sets that do not implement IXmlPropertySet2 are ignored, so nothing is read or
        /// written for them.
        /// </summary>
        public override void Synchronize(object item, IPropertySet propertySet)
        {
            var propertySet3 = propertySet as IXmlPropertySet2;
            if (propertySet3 != null)
            {
                try
                {
                    var x = new MetadataDocument(propertySet3.GetXml(StringDecryptor.DecodeString("", 60612)));
                    // Returning here happens before any write, so a document with an unexpected
                    // root is left exactly as it was.
                    if (!x.HasExpectedRoot)
                    {
                        return;
                    }
                    x.SetValueIfEmpty(StringDecryptor.DecodeString("", 62675), CultureInfo.CurrentCulture.ThreeLetterISOLanguageName);
                    x.SetValueIfEmpty(StringDecryptor.DecodeString("", 59826), StringDecryptor.DecodeString("", 62645));
                    ApplyScope(item, x);
                    // Only one date element is stamped. If the first element exists, it gets the
                    // current date and time. Otherwise the second gets today's date. Both use the
                    // same format string.
                    if (x.HasElement(StringDecryptor.DecodeString("", 62751)))
                    {
                        x.SetElementValueOrEmpty(StringDecryptor.DecodeString("", 62751), DateTime.Now.ToString(StringDecryptor.DecodeString("", 60303)));
                    }
                    else
                    {
                        x.SetElementValueOrEmpty(StringDecryptor.DecodeString("", 61726), DateTime.Today.ToString(StringDecryptor.DecodeString("", 60303)));
                    }
                    x.SetElementValueOrEmpty(StringDecryptor.DecodeString("", 60568), StringDecryptor.DecodeString("", 60290));
                    x.SetElementValueOrEmpty(StringDecryptor.DecodeString("", 62057), StringDecryptor.DecodeString("", 57484));
                    ApplyExtent(item, x);
                    WriteDatasetDetails(item, x);
                    WriteLayerDetails(item, x);
                    WriteLayerInfo(item, x);
                    // SetXml is the last step, so an exception in any earlier step leaves the
                    // stored XML unchanged.
                    propertySet3.SetXml(x.XmlText);
                }
                catch (Exception ex)
                {
                    // The exception is logged and not rethrown, so the caller continues as if
                    // synchronization had finished.
                    Logger.Error(ex, StringDecryptor.DecodeString("", 61197));
                }
            }
        }

        /// <summary>
        /// The scope is Dataset for items that implement IGeoDataset and NonGeographicDataset for
        /// all others. It is written only when no existing scope element matches the target, so a
        /// matching value is kept.
        /// </summary>
        private static void ApplyScope(object e, MetadataDocument x)
        {
            var matcher = new ScopeCodeMatcher();
            matcher.TargetScope = Metadata.Standards.NAP.General.MD_ScopeCode.Codes.Dataset;
            if (!(e is IGeoDataset))
            {
                matcher.TargetScope = Metadata.Standards.NAP.General.MD_ScopeCode.Codes.NonGeographicDataset;
            }
            if (!x.AnyElementMatches(StringDecryptor.DecodeString("", 58516), matcher.MatchesScope))
            {
                x.SetExistingElementValue(StringDecryptor.DecodeString("", 58516), matcher.TargetScope.ToString());
            }
            // This default value is replaced only when the item is an ITinLayer.
            string value = StringDecryptor.DecodeString("", 61846);
            if (e is ITinLayer)
            {
                value = StringDecryptor.DecodeString("", 57405);
            }
            x.SetElementValueOrEmpty(StringDecryptor.DecodeString("", 63138), value);
        }

        /// <summary>
        /// The names, language, operating system and raster type are written for every item. The
        /// envelope is written only for an IGeoDataset whose extent is not empty and whose spatial
        /// reference is not an unknown coordinate system.
        /// </summary>
        private static void ApplyExtent(object e, MetadataDocument x)
        {
            x.SetElementValueOrEmpty(StringDecryptor.DecodeString("", 63727), GetLayerSourceName(e));
            x.SetElementValueOrEmpty(StringDecryptor.DecodeString("", 61383), GetDatasetName(e));
            x.SetElementValueOrEmpty(StringDecryptor.DecodeString("", 58241), CultureInfo.CurrentCulture.ThreeLetterISOLanguageName);
            x.SetValueIfEmpty(StringDecryptor.DecodeString("", 58769), StringDecryptor.DecodeString("", 62645));
            x.SetElementValueOrEmpty(StringDecryptor.DecodeString("", 59562), GetOperatingSystemName());
            x.SetElementValueOrEmpty(StringDecryptor.DecodeString("", 60164), GetRasterRepresentationType(e));
            var geoDataset = e as IGeoDataset;
            if (geoDataset == null)
            {
                return;
            }
            IEnvelope extent = geoDataset.Extent;
            if (extent.IsEmpty)
            {
                return;
            }
            var spatialReference = geoDataset.SpatialReference;
            if (spatialReference is IUnknownCoordinateSystem)
            {
                return;
            }
            // A projected extent is first projected onto its underlying geographic coordinate
            // system. Any other known spatial reference is written without projection.
            var projectedCoordinateSystem = spatialReference as IProjectedCoordinateSystem;
            if (projectedCoordinateSystem != null)
            {
                var geographicCoordinateSystem = projectedCoordinateSystem.GeographicCoordinateSystem;
                if (geographicCoordinateSystem != null)
                {
                    extent.Project(geographicCoordinateSystem);
                }
            }
            WriteEnvelope(extent, x);
        }
    }
}
