using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using SoldeVik.GPX;
using System.Text;

namespace IxdaVan
{
    #region GPX DATASET
    internal sealed class GpxDataset : IXmlPersistable, IGpxDataset
    {
        internal const string Tag = "gpx";
        #region PRIVATE FIELDS
        private string _version;
        private string _creator;
        private Metadata2 _metadata;
        private IList<GpxWayPoint> _wayPoints;
        private IList<GpxRoute> _routes;
        private IList<GpxTrack> _tracks;
        #endregion

        #region PUBLIC OVERRIDE PROPERTIES
        /// <summary>
        ///  Gets or sets the GPX Specification version string.
        /// </summary>
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        /// <summary>
        /// Gets or sets the name of the file/dataset creator.
        /// </summary>
        public string Creator
        {
            get { return _creator; }
            set { _creator = value; }
        }

        /// <summary>
        /// Gets the recoder's search keywords (if supported by the GPX specification) separated by commas.
        /// </summary>
        public string Keywords
        {
            get { return (_metadata != null) ? _metadata.Keywords : null; }
        }
        #endregion

        #region PUBLIC OVERRIDE METHODS
        /// <summary>
        /// Gets the feature types (the "child" element types) that this GPX dataset contains.
        /// </summary>
        /// <returns>An enumerable collection of the feature types (WayPoint, Route, RoutePoint, Track, TrackPoint) that contain data.</returns>
        public IEnumerable<GpxFeatureType> GetFeatureTypes()
        {
            if (_wayPoints != null && _wayPoints.Count > 0)
                yield return GpxFeatureType.WayPoint;

            if (_routes != null && _routes.Count > 0)
            {
                yield return GpxFeatureType.RoutePoint;
                yield return GpxFeatureType.Route;
            }

            if (_tracks != null && _tracks.Count > 0)
            {
                yield return GpxFeatureType.TrackPoint;
                yield return GpxFeatureType.Track;
            }
        }

        /// <summary>
        /// Gets the fields in this GPX dataset for the specified feature type.
        /// </summary>
        /// <param name="featureType">The desired GpxFeatureType.</param>
        /// <param name="basicOnly">When true, gets only the basic fields.</param>
        /// <returns>An enumerable collection of the GpxFeature FieldInfo objects (name and max length).</returns>
        public IEnumerable<FieldInfo> GetFields(GpxFeatureType featureType, bool basicOnly)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            IGpxFeature feature = GetFeatures(featureType).FirstOrDefault();
            while (feature != null)
            {
                fields.AddRange(feature.BasicFields);
                if (!basicOnly)
                {
                    // Get additional fields from the feature.
                    fields.AddRange(feature.AdditionalFields);
                }

                break;
            }

            return fields;
        }

        /// <summary>
        /// Gets a collection of the features of the specified type contained in this GPX dataset.
        /// </summary>
        /// <param name="featureType">The desired GpxFeatureType.</param>
        /// <returns>An enumerable collection of one of the GPX Feature*interfaces* IGpxWayPoint, IGpxRoute, or IGpxTrack.</returns>
        public IEnumerable<IGpxFeature> GetFeatures(GpxFeatureType featureType)
        {
            switch (featureType)
            {
                case (GpxFeatureType.WayPoint):
                    return _wayPoints;

                case (GpxFeatureType.Route):
                    return _routes;

                case (GpxFeatureType.RoutePoint):
                    return _routes.SelectMany(r => r.Points).Cast<IGpxFeature>();

                case (GpxFeatureType.Track):
                    return _tracks;

                case (GpxFeatureType.TrackPoint):
                    return _tracks.SelectMany(t => t.Segments).SelectMany(s => s.Points).Cast<IGpxFeature>();

                default:
                    return Enumerable.Empty<IGpxFeature>();
            }
        }

        /// <summary>
        /// Gets all points of the specified GpxFeatureType from this GPX data source instance. 
        /// The GPX Feature*classes* GpxWayPoint, GpxRoute, and GpxTrack are derived from the IGpxList interface, 
        /// making them enumerable of points, e.g. "Feature.Points" refers to the points (vertices) in the given feature.
        /// </summary>
        /// <param name="featureType">The desired GpxFeatureType.</param>
        /// <returns>An enumerable collection of all of the GPX points of the given type.</returns>
        public IEnumerable<IGeoPoint> GetPoints(GpxFeatureType featureType)
        {
            switch (featureType)
            {
                case (GpxFeatureType.WayPoint):
                    return _wayPoints;

                case (GpxFeatureType.Route):
                case (GpxFeatureType.RoutePoint):
                    return _routes.SelectMany(r => r.Points);

                case (GpxFeatureType.Track):
                case (GpxFeatureType.TrackPoint):
                    return _tracks.SelectMany(t => t.Segments).SelectMany(s => s.Points);

                default:
                    return Enumerable.Empty<IGeoPoint>();
            }
        }

        /// <summary>
        /// Adds the given GpxFeature (GpxWayPoint, GpxRoute, or GpxTrack) to this GPX dataset.
        /// </summary>
        /// <param name="feature">The GpxFeature to add to this dataset.</param>
        public void AddFeature(GpxFeature feature)
        {
            switch (feature.FeatureType)
            {
                case GpxFeatureType.WayPoint:
                    if (_wayPoints == null)
                        _wayPoints = new List<GpxWayPoint>();

                    _wayPoints.Add((GpxWayPoint)feature);
                    break;

                case GpxFeatureType.Route:
                    if (_routes == null)
                        _routes = new List<GpxRoute>();

                    _routes.Add((GpxRoute)feature);
                    break;

                case GpxFeatureType.Track:
                    if (_tracks == null)
                        _tracks = new List<GpxTrack>();

                    _tracks.Add((GpxTrack)feature);
                    break;
            }
        }
        #endregion

        #region PUBLIC HIDDEN (ADVANCED USERS) PROPERTIES
        internal Metadata2 Metadata
        {
            get { return _metadata; }
            set { _metadata = value; }
        }

        /// <summary>
        /// Gets the list of WayPoints contained within this GPX dataset.
        /// </summary>
        internal IList<GpxWayPoint> WayPoints
        {
            get { return _wayPoints; }
            set { _wayPoints = value; }
        }

        /// <summary>
        /// Gets the list of Routes contained within this GPX dataset.
        /// </summary>
        internal IList<GpxRoute> Routes
        {
            get { return _routes; }
            set { _routes = value; }
        }

        /// <summary>
        /// Gets the list of Tracks contained within this GPX dataset.
        /// </summary>
        internal IList<GpxTrack> Tracks
        {
            get { return _tracks; }
            set { _tracks = value; }
        }
        #endregion

        #region PUBLIC OVERRIDE ("DATASET LEVEL") METHODS
        public XElement Serialize(XNamespace ns)
        {
            int i;
            XNamespace schemaInstanceNS;
            StringBuilder schemaLocations;
            XElement gpxElement = GpxSchemaBuilder.CreateElement("gpx");
            gpxElement.Add(GpxSchemaBuilder.CreateAttribute("creator", StringLookup.Decrypt("", 58550)));
            gpxElement.Add(GpxSchemaBuilder.CreateAttribute("version", StringLookup.Decrypt("", 59732)));
            gpxElement.Add(new XAttribute("default", GpxSchemaBuilder.GpxNamespace));
            schemaInstanceNS = XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance");
            gpxElement.Add(new XAttribute(XNamespace.Xmlns + "xsi", schemaInstanceNS));
            schemaLocations = new StringBuilder(StringLookup.Decrypt("", 59059));
            GpxExtension[] extensions = GpxHelpers.GetExtensions();
            List<string> namespaceUris = new List<string>();
            i = 0;
            while (i < extensions.Length)
            {
                var s = extensions[i];
                string namespaceUri = s.Namespace;
                if (!namespaceUris.Contains(namespaceUri))
                {
                    schemaLocations.Append(string.Concat(namespaceUri, " ", s.SchemaURL, " "));
                    gpxElement.Add(new XAttribute(XNamespace.Xmlns + s.Alias, namespaceUri));
                    namespaceUris.Add(namespaceUri);
                }

                i++;
            }
            gpxElement.Add(new XAttribute(schemaInstanceNS + "schemaLocation", schemaLocations.ToString()));

            if (_wayPoints != null)
            {
                foreach (var wayPoint in _wayPoints)
                {
                    gpxElement.Add(wayPoint.Serialize(ns));
                }
            }

            if (_routes != null)
            {
                foreach (var route in _routes)
                {
                    gpxElement.Add(route.Serialize(ns));
                }
            }

            if (_tracks != null)
            {
                foreach (var track in _tracks)
                {
                    gpxElement.Add(track.Serialize(ns));
                }
            }
            return gpxElement;
        }

        public void Deserialize(XElement element)
        {
            IEnumerable<XElement> rootElements;

            if (element == null)
                return;

            // Do not allow deserialization if this is NOT a GPX element.
            if (!XElementExtensions.DeserializeChild(element, "gpx"))
                return;

            // Get the GPX version (if supported) from the GPX element attribute "Version".
            XAttribute versionAttribute = XElementExtensions.GetAttribute(element, "version");
            Version = (versionAttribute == null) ? string.Empty : versionAttribute.Value;
            // Get the GPX creator from the GPX element attribute "Creator".
            XAttribute creatorAttribute = XElementExtensions.GetAttribute(element, "creator");
            Creator = (creatorAttribute == null) ? string.Empty : creatorAttribute.Value;

            _metadata = ReadMetadata(element);

            rootElements = XElementExtensions.ChildrenNamed(element, "wpt");
            SchemaDefinition wayPointSchema = GpxSchemaBuilder.BuildSchema(rootElements.FirstOrDefault(), GpxFeatureType.WayPoint);
            List<GpxWayPoint> deserializeWayPoints = rootElements.Select((a, i) =>
            {
                GpxWayPoint w = new GpxWayPoint(wayPointSchema)
                {
                    ID = (i + 1)
                };
                w.Deserialize(a);
                return w;
            }).ToList();
            UpdateAttributeLengths(wayPointSchema, deserializeWayPoints);
            _wayPoints = deserializeWayPoints;

            rootElements = XElementExtensions.ChildrenNamed(element, "rte");
            SchemaDefinition routeSchema = GpxSchemaBuilder.BuildSchema(rootElements.FirstOrDefault(), GpxFeatureType.Route);
            SchemaDefinition lastRouteSchema = null;
            int routePointCounter = 0;
            List<GpxRoute> deserializeRoutes = rootElements.Select((a, i) =>
            {
                GpxRoute r = new GpxRoute(routeSchema)
                {
                    ID = (i + 1),
                    InitialPointID = routePointCounter,
                    RouteSchema = lastRouteSchema
                };

                r.Deserialize(a);
                routePointCounter += r.Points.Count;

                if (lastRouteSchema == null)
                {
                    lastRouteSchema = r.RouteSchema;
                }

                return r;
            }).ToList();
            UpdateAttributeLengths(routeSchema, deserializeRoutes);
            _routes = deserializeRoutes;

            rootElements = XElementExtensions.ChildrenNamed(element, "trk");
            SchemaDefinition trackSchema = GpxSchemaBuilder.BuildSchema(rootElements.FirstOrDefault(), GpxFeatureType.Track);
            SchemaDefinition lastTrackSchema = null;
            int trackPointCounter = 0;
            List<GpxTrack> deserializeTracks = rootElements.Select((a, i) =>
            {
                GpxTrack t = new GpxTrack(trackSchema)
                {
                    ID = (i + 1),
                    InitialPointID = trackPointCounter,
                    TrackSchema = lastTrackSchema
                };
                t.Deserialize(a);
                trackPointCounter = trackPointCounter + t.Segments.Sum(x => x.Points.Count);

                if (lastTrackSchema == null)
                    lastTrackSchema = t.TrackSchema;

                return t;
            }).ToList();
            UpdateAttributeLengths(trackSchema, deserializeTracks);
            _tracks = deserializeTracks;
        }

        /// <summary>
        /// Serializes the current GPX dataset object as XML.
        /// </summary>
        /// <returns>An LINQ XDocument containing this GPX dataset object.</returns>
        public XDocument ToDocument()
        {
            return new XDocument(new object[] { Serialize(GpxSchemaBuilder.GpxNamespace) });
        }

        /// <summary>
        /// Deserializes an inputted XML document as a GPX dataset.
        /// </summary>
        /// <param name="doc">The XML document to deserialize to this GpxDataset instance.</param>
        public void FromDocument(XDocument doc)
        {
            Deserialize((doc == null) ? null : doc.Root);
        }
        #endregion

        #region PRIVATE METHODS
        private static void UpdateAttributeLengths(SchemaDefinition schema, IEnumerable<GpxFeature> features)
        {
            GpxFeature firstFeature = features.FirstOrDefault();
            if (firstFeature == null)
                return;

            firstFeature.SetAttributeLength(GpxFeature.CommonAttributeNames.Description, features.Max(x => x.Description.Length));

            GpxAttribute[] linkAttributes = schema.LinkAttributes;
            if (linkAttributes == null)
                return;

            for (int linkIndex = 0; linkIndex < linkAttributes.Length; linkIndex++)
            {
                linkAttributes[linkIndex].Field.Length = features.Max(x =>
                {
                    Link link = x.Links[linkIndex];
                    return (link == null) ? 0 : link.ToString().Length;
                });
            }
        }

        private Metadata2 ReadMetadata(XElement element)
        {
            if (Version != StringLookup.Decrypt("", 58302))
                return XElementExtensions.DeserializeChild<Metadata2>(element, "metadata");

            Metadata2 metadata = new Metadata2();
            metadata.Name = XElementExtensions.GetString(element, StringLookup.Decrypt("", 58096));
            metadata.Description = XElementExtensions.GetString(element, StringLookup.Decrypt("", 60716));
            metadata.Time = XElementExtensions.GetDateTimeOrNull(element, StringLookup.Decrypt("", 58752));
            metadata.Keywords = XElementExtensions.GetString(element, StringLookup.Decrypt("", 57724));
            metadata.Bounds = XElementExtensions.DeserializeChild<Bounds>(element, StringLookup.Decrypt("", 61752));

            XElement authorElement = XElementExtensions.GetChild(element, StringLookup.Decrypt("", 60589));
            string authorName = (authorElement == null) ? null : authorElement.Value;
            if (!string.IsNullOrEmpty(authorName))
            {
                if (metadata.Author == null)
                    metadata.Author = new Person();

                metadata.Author.Name = authorName;
            }

            XElement emailElement = XElementExtensions.GetChild(element, StringLookup.Decrypt("", 57841));
            string email = (emailElement == null) ? null : emailElement.Value;
            if (!string.IsNullOrEmpty(email))
            {
                if (metadata.Author == null)
                    metadata.Author = new Person();

                string[] emailParts = email.Split(new char[] { '@' });
                metadata.Author.Email = new Email
                {
                    Id = emailParts[0],
                    Domain = (emailParts.Length > 1) ? emailParts[1] : string.Empty
                };
            }

            XElement urlElement = XElementExtensions.GetChild(element, StringLookup.Decrypt("", 63063));
            string href = (urlElement == null) ? null : urlElement.Value;
            XElement urlNameElement = XElementExtensions.GetChild(element, StringLookup.Decrypt("", 58224));
            string text = (urlNameElement == null) ? null : urlNameElement.Value;
            if (!string.IsNullOrEmpty(href))
            {
                if (metadata.Author == null)
                    metadata.Author = new Person();

                metadata.Author.Link = new Link { Href = href, Text = text };
            }

            return metadata;
        }
        #endregion
    }
    #endregion
}
