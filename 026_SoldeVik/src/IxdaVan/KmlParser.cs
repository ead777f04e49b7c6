/*
 * Loads a KML file into an XDocument, parses it with KmlDocument2, and works out which attribute
 * fields the parsed features need. Fields come from style URLs, addresses, time values, geometry
 * kinds, extended data items and schema elements. ReadFields walks the feature tree recursively
 * and returns one deduplicated list. ReadFieldsByContainer returns a map from container title to
 * that container's own fields, merging entries whose titles collide. Both entry points load the
 * file and call Parse before they read any features.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using ESRI.ArcGIS.Geodatabase;
using BriteTra.Executors.Kml;

namespace IxdaVan
{
    internal sealed class KmlParser
    {
        /// <summary>
        /// Reads the specified KML file and returns a XDocument
        /// </summary>
        /// <param name="filePath">The file path to the KML file</param>
        /// <returns>An XDocument equivalent to the KML file</returns>
        public static XDocument LoadXml(string filePath)
        {
            // The same NameTable goes to the namespace manager and the reader settings, so the
            // reader and its context share one table of atomized names.
            NameTable nt = new NameTable();

            // Create the XmlNamespaceManager.
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(nt);

            // Add the namespaces used in the KML document to the namespace manager.
            nsmgr.AddNamespace("", @"http://www.opengis.net/kml/2.2");

            // Create the Parser Context
            XmlParserContext context = new XmlParserContext(null, nsmgr, "", XmlSpace.Default);

            // Create readerSettings for Xml Reader
            XmlReaderSettings readerSettings = new XmlReaderSettings()
            {
                NameTable = nt
            };
            
            // The reader opens the source's DisplayName rather than filePath itself.
            // XDocument.Load has read the whole file before either using block disposes its
            // object.
            using (var source = ImportSourceFactory.CreateSource(filePath))
            {
                using (var reader = XmlReader.Create(source.DisplayName, readerSettings, context))
                {
                    // SetBaseUri records the reader's base URI on the loaded nodes.
                    var doc = XDocument.Load(reader, LoadOptions.SetBaseUri);
                    return doc;
                }
            }            
        }

        #region Get Schema

        public static List<AttributeField> ReadFields(string filePath)
        {
            KmlDocument2 parser = new KmlDocument2();                        
            XDocument doc = LoadXml(filePath);            
            parser.Parse(doc);
            // Only Features2 is passed in; nested containers are reached through the recursion in
            // GetDatasetSchema.
            return GetDatasetSchema(parser.Features2);            
        }

        public static IDictionary<string, List<AttributeField>> ReadFieldsByContainer(string filePath)
        {
            KmlDocument2 parser = new KmlDocument2();
            XDocument doc = KmlParser.LoadXml(filePath);
            parser.Parse(doc);
            // The whole parsed document is treated as the root container, and a null schema makes
            // it start with an empty field list.
            return GetDatasetSchema((IKmlContainer)parser, null);
        }

        /// <summary>
        /// Builds a flat field list for these features and, recursively, for every FeatureContainer
        /// among them, then removes duplicates.
        /// </summary>
        private static List<AttributeField> GetDatasetSchema(List<KmlFeature> rootItem)
        {
            List<AttributeField> groupSchema = new List<AttributeField>();

            foreach (var item in rootItem)
            {
                if (!string.IsNullOrEmpty(item.StyleUrl))
                    groupSchema.Add(AttributeField.StyleUrl);

                if (!string.IsNullOrEmpty(item.Address))
                    groupSchema.Add(AttributeField.Address);

                if (item.ExtendedData is TimeSpanValue)
                {
                    groupSchema.Add(AttributeField.TimeBegin);
                    groupSchema.Add(AttributeField.TimeEnd);
                }

                if (item.ExtendedData is TimeStampValue)
                    groupSchema.Add(AttributeField.TimeStamp);

                var placemark = item as Placemark;
                if (placemark != null)
                {
                    // A null geometry would give no fields anyway, since GetGeometryTracksSchema
                    // returns an empty list for null.
                    if (placemark.Geometry != null)
                    {
                        groupSchema.AddRange(GetGeometryTracksSchema(placemark.Geometry));
                    }

                    ExtendedDataSection region = placemark.Region;
                    List<DataItem> dataItems = region == null ? null : region.DataItems;
                    if (dataItems != null)
                    {
                        groupSchema.AddRange(dataItems.Select(kmlData => new SchemaField(kmlData.Name, esriFieldType.esriFieldTypeString)).Cast<AttributeField>());
                        // Geometry fields may be added twice here; the Distinct call at the end
                        // removes the repeats.
                        groupSchema.AddRange(GetGeometryTracksSchema(placemark.Geometry));
                    }
                }

                if (item is GroundOverlay)
                {
                    groupSchema.Add(AttributeField.Altitude);
                    groupSchema.Add(AttributeField.AltitudeMode);
                    groupSchema.Add(AttributeField.DrawOrder);
                }

                var document = item as KmlDocument;
                // A KmlDocument item contributes the fields of every schema element it holds,
                // whether or not any placemark links to them.
                if (document != null && document.Placemarks != null && document.Placemarks.Count > 0)
                {
                    foreach (var schema in document.Placemarks)
                    {
                        groupSchema.AddRange(GetSchemaFields(schema));
                    }
                }
            }

            // Children are visited after all items at this level, so fields from this level come
            // first in the list.
            foreach (var container in rootItem.OfType<FeatureContainer>())
            {
                groupSchema.AddRange(GetDatasetSchema(container.Children));
            }

            // Distinct relies on AttributeField equality and keeps the first occurrence of each
            // field, so order follows the order of discovery.
            return groupSchema.Distinct().ToList();
        }

        /// <summary>
        /// Returns a map from container title to fields. Each container's fields come only from its
        /// direct features, seeded with a copy of the incoming schema; nested containers get their
        /// own entries.
        /// </summary>
        private static IDictionary<string, List<AttributeField>> GetDatasetSchema(IKmlContainer container, List<AttributeField> schema = null)
        {
            List<AttributeField> folderSchema;

            if (schema == null)
            {
                folderSchema = new List<AttributeField>(); 
            }
            else
            {
                folderSchema = new List<AttributeField>(schema);                
            }

            List<KmlFeature> items = container.Features;

            foreach (var item in items)
            {
                AddFeatureSchema(item, folderSchema);
            }

            // Duplicates are removed before the list is stored.
            folderSchema = folderSchema.Distinct().ToList();

            Dictionary<string, List<AttributeField>> datasetSchema = new Dictionary<string, List<AttributeField>>();

            // A container with a null title, or with no fields, gets no entry of its own, but its
            // children are still processed below.
            if (container.Title != null && folderSchema.Count > 0)
            {
                datasetSchema.Add(container.Title, folderSchema);
            }

            foreach (var childContainer in items.OfType<FeatureContainer>())
            {
                // Each child is seeded from the schema passed into this call, not from this
                // container's folderSchema, so a parent's fields are not inherited.
                List<AttributeField> currentFolderSchema;

                if (schema == null)
                {
                    currentFolderSchema = new List<AttributeField>();
                }
                else
                {
                    currentFolderSchema = new List<AttributeField>(schema);
                }

                var currentSchema = GetDatasetSchema((IKmlContainer)childContainer, currentFolderSchema);
                foreach (var pair in currentSchema)
                {
                    string folderName = pair.Key;
                    List<AttributeField> schemaList = pair.Value;

                    // When titles collide, the lists are joined and deduplicated. For example, two
                    // folders named "Roads" with [StyleUrl] and [StyleUrl, Address] become one
                    // "Roads" entry with [StyleUrl, Address].
                    if (datasetSchema.ContainsKey(folderName))
                    {
                        List<AttributeField> existingSchema = datasetSchema[folderName];
                        // The key is removed before the Add below, because Dictionary.Add throws
                        // when the key already exists. The existing list is extended in place.
                        if (datasetSchema.Remove(folderName))
                        {
                            existingSchema.AddRange(schemaList);
                            schemaList = existingSchema.Distinct().ToList();
                        }
                    }

                    datasetSchema.Add(folderName, schemaList);
                }
            }

           return datasetSchema;
        }

        /// <summary>
        /// Adds one feature's fields to folderSchema. Unlike the flat version, it also resolves the
        /// placemark's schema links and adds geometry fields only once.
        /// </summary>
        private static void AddFeatureSchema(KmlFeature item, List<AttributeField> folderSchema)
        {
            if (!string.IsNullOrEmpty(item.StyleUrl))
                folderSchema.Add(AttributeField.StyleUrl);

            if (!string.IsNullOrEmpty(item.Address))
                folderSchema.Add(AttributeField.Address);

            if (item.ExtendedData is TimeSpanValue)
            {
                folderSchema.Add(AttributeField.TimeBegin);
                folderSchema.Add(AttributeField.TimeEnd);
            }

            if (item.ExtendedData is TimeStampValue)
                folderSchema.Add(AttributeField.TimeStamp);

            var placemark = item as Placemark;
            if (placemark != null)
            {
                ExtendedDataSection region = placemark.Region;
                if (region != null)
                {
                    List<SchemaData> links = region.Links;
                    if (links != null)
                    {
                        // Schema links are resolved against the nearest KmlDocument ancestor. If
                        // there is none, every link is ignored.
                        KmlFeature parent = item.Parent;
                        while (parent != null && !(parent is KmlDocument))
                        {
                            parent = parent.Parent;
                        }

                        var document = parent as KmlDocument;
                        if (document != null)
                        {
                            foreach (var link in links)
                            {
                                string url = link.Url;
                                SchemaElement schema = FindSchema(document, url);
                                if (schema != null)
                                {
                                    // Links that do not resolve to a schema element add nothing.
                                    folderSchema.AddRange(GetSchemaFields(schema));
                                }
                            }
                        }
                    }

                    List<DataItem> dataItems = region.DataItems;
                    if (dataItems != null)
                    {
                        folderSchema.AddRange(dataItems.Select(kmlData => new SchemaField(kmlData.Name, esriFieldType.esriFieldTypeString)).Cast<AttributeField>());
                    }
                }

                KmlGeometry geom = placemark.Geometry;
                if (geom != null)
                {
                    folderSchema.AddRange(GetGeometryTracksSchema(geom));
                }
            }

            if (item is GroundOverlay)
            {
                folderSchema.Add(AttributeField.Altitude);
                folderSchema.Add(AttributeField.AltitudeMode);
                folderSchema.Add(AttributeField.DrawOrder);
            }
        }

        /// <summary>
        /// Resolves only local references. "#roadSchema" splits into an empty location and
        /// "roadSchema", which is matched by Id against document.Placemarks. "other.kml#roadSchema"
        /// and "roadSchema" both return null.
        /// </summary>
        private static SchemaElement FindSchema(KmlDocument document, string url)
        {
            if (document == null)
                return null;

            string[] parts = url.Split(new char[] { '#' });
            // A URL with no '#' or with more than one gives a split count other than two and is
            // rejected.
            if (parts.Length != 2)
                return null;

            string location = parts[0];
            string schemaId = parts[1];

            if (string.IsNullOrEmpty(location))
            {
                return document.Placemarks.FirstOrDefault(schema => schema.Id == schemaId);
            }

            return null;
        }

        /// <summary>
        /// Returns the fields implied by a geometry's capabilities and returns an empty list for
        /// null.
        /// </summary>
        private static IEnumerable<AttributeField> GetGeometryTracksSchema(KmlGeometry geom)
        {
            List<AttributeField> tracksSchema = new List<AttributeField>();

            var multiGeometry = geom as MultiGeometry;
            if (multiGeometry != null)
            {
                // A MultiGeometry yields only the union of its children's fields, returned early,
                // so none of the checks below apply to the container itself.
                foreach (var childGeometry in multiGeometry.Geometries)
                {
                    tracksSchema.AddRange(GetGeometryTracksSchema(childGeometry));
                }

                return tracksSchema;
            }

            if (geom is IExtrusionSettings)
            {
                tracksSchema.Add(AttributeField.Extrude);
                tracksSchema.Add(AttributeField.AltitudeMode);
            }

            if (geom is IEnableable)
            {
                tracksSchema.Add(AttributeField.Tessellate);
            }

            // Both single and multi tracks carry per-point times, so each adds a TimeStamp field.
            if (geom is KmlTrack || geom is MultiTrack)
            {
                tracksSchema.Add(AttributeField.TimeStamp);
            }

            return tracksSchema;
        }

        /// <summary>
        /// Converts each schema field to its ArcGIS form with EsriConverter and upcasts it to
        /// AttributeField. The query is lazy and runs when the caller's AddRange enumerates it.
        /// </summary>
        private static IEnumerable<AttributeField> GetSchemaFields(SchemaElement schema)
        {
            IEnumerable<SchemaField> fields = schema.Fields.Select(field => EsriConverter.ToEsriField(field));
            return fields.Select<SchemaField, AttributeField>(field => field);
        }

        #endregion
    }
}
