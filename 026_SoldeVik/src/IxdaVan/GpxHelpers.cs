/*
 * Supplies the per-feature-type schema pieces for GPX data: service index fields,
 * attribute-to-field mappings split into a main and an additional group, and the extension
 * handlers that may apply, plus a save helper. Each method switches on GpxFeatureType and builds a
 * new array on every call, so a caller can change a result without affecting later calls.
 * GpxSchemaBuilder.BuildSchema calls GetServiceFields, calls GetAttributes once per group and
 * calls GetFeatureExtensions to assemble a SchemaDefinition. GetSchemaDefinition reaches
 * BuildSchema without a gpx element.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using SoldeVik.GPX;

namespace IxdaVan
{
    static class GpxHelpers
    {
        public static void SaveDataset(this IGpxDataset gpx, string path)
        {
             GpxDataset dataset = gpx as GpxDataset;
             if (dataset != null)
             {
                 dataset.ToDocument().Save(path);
             }
        }

        /// <summary>
        /// Passing null as the gpx element makes BuildSchema skip extension filtering and link
        /// counting, so the result holds only service fields and main and additional attributes,
        /// and Extensions and LinkAttributes keep whatever SchemaDefinition starts with.
        /// </summary>
        public static SchemaDefinition GetSchemaDefinition(GpxFeatureType gpxFeatureType)
        {
            return GpxSchemaBuilder.BuildSchema(null, gpxFeatureType);
        }

        /// <summary>
        /// Returns one instance of each of the eleven extension handlers, regardless of feature
        /// type; the set equals the union of all the lists GetFeatureExtensions returns.
        /// </summary>
        public static GpxExtension[] GetExtensions()
        {
            return new GpxExtension[]
            {
                new TrackPointExtensionV2(),
                new TrackPointExtensionV1(),
                new GarminWaypointExtension(),
                new PointExtension(),
                new FlagLabelExtension(),
                new ListExtension(),
                new LabelExtension(),
                new CoordinateExtension(),
                new GarminGpxExtension(),
                new FlagExtension(),
                new ValueExtension(),
            };
        }

        /// <summary>
        /// Only route points and track points have service field names; every other feature type
        /// yields an empty array. The names are read from the point classes, not from
        /// GetServiceFields, so the two lists are kept separately.
        /// </summary>
        public static string[] GetServiceFieldNames(GpxFeatureType gpxFeatureType)
        {
            List<string> names = new List<string>();
            switch (gpxFeatureType)
            {
                case GpxFeatureType.RoutePoint:
                    names.AddRange(GpxRoutePoint.ServiceFieldNames);
                    break;
                case GpxFeatureType.TrackPoint:
                    names.AddRange(GpxTrackPoint.ServiceFieldNames);
                    break;
            }
            return names.ToArray();
        }

        /// <summary>
        /// Builds the index fields that place a point inside its parent: a route point gets one
        /// route index, and a track point gets a track index and a segment index. Waypoints,
        /// routes, tracks and any other type get an empty array.
        /// </summary>
        public static FieldInfo[] GetServiceFields(GpxFeatureType gpxFeatureType)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            switch (gpxFeatureType)
            {
                case GpxFeatureType.RoutePoint:
                    fields.Add(FieldInfo.Create("RouteIdx", "Route Index", GpxFieldType.Integer));
                    break;
                case GpxFeatureType.TrackPoint:
                    fields.Add(FieldInfo.Create("TrackIdx", "Track Index", GpxFieldType.Integer));
                    fields.Add(FieldInfo.Create("SegmentIdx", "Segment Index", GpxFieldType.Integer));
                    break;
            }
            return fields.ToArray();
        }

        /// <summary>
        /// Tests options with HasFlag for Main and for Additional separately, so passing both flags
        /// returns main attributes followed by additional ones, while a value with neither flag, or
        /// an unhandled feature type, returns an empty array. For example TrackPoint gives six
        /// attributes with Main, eleven with Additional and seventeen with both.
        /// </summary>
        public static GpxAttribute[] GetAttributes(GpxFeatureType gpxFeatureType, ExportOptions2 options)
        {
            List<GpxAttribute> attributes = new List<GpxAttribute>();
            switch (gpxFeatureType)
            {
                case GpxFeatureType.WayPoint:
                case GpxFeatureType.RoutePoint:
                case GpxFeatureType.TrackPoint:
                    // The three point types share one attribute list; each entry pairs a GPX
                    // attribute name with a short field name, a caption and a field type.
                    if (options.HasFlag(ExportOptions2.Main))
                    {
                        attributes.AddRange(new GpxAttribute[]
                        {
                            new GpxAttribute() { Name = GpxFeature.CommonAttributeNames.Name, Field = FieldInfo.Create("Name", "Name", GpxFieldType.String) },
                            new GpxAttribute() { Name = GpxFeature.CommonAttributeNames.Description, Field = FieldInfo.Create("Desc", "Description", GpxFieldType.String) },
                            new GpxAttribute() { Name = GpxFeature.CommonAttributeNames.Comment, Field = FieldInfo.Create("Comment", "Comment", GpxFieldType.String) },
                            new GpxAttribute() { Name = GpxPoint.PointAttributeNames.SymbolName, Field = FieldInfo.Create("Symbol", "Symbol Name", GpxFieldType.String) },
                            new GpxAttribute() { Name = GpxPoint.PointAttributeNames.Time, Field = FieldInfo.Create("Time", "Time", GpxFieldType.DateTime) },
                            new GpxAttribute() { Name = GpxPoint.PointAttributeNames.Elevation, Field = FieldInfo.Create("Elevation", "Elevation", GpxFieldType.Double) },
                        });
                    }
                    if (options.HasFlag(ExportOptions2.Additional))
                    {
                        attributes.AddRange(new GpxAttribute[]
                        {
                            new GpxAttribute() { Name = GpxPoint.PointAttributeNames.MagneticVariation, Field = FieldInfo.Create("MagVar", "Magnetic Variation", GpxFieldType.Double) },
                            new GpxAttribute() { Name = GpxPoint.PointAttributeNames.GeoidHeight, Field = FieldInfo.Create("GeoidHt", "Geoid Height", GpxFieldType.Double) },
                            new GpxAttribute() { Name = GpxFeature.CommonAttributeNames.Source, Field = FieldInfo.Create("Source", "Source", GpxFieldType.String) },
                            new GpxAttribute() { Name = GpxFeature.CommonAttributeNames.Type, Field = FieldInfo.Create("Type", "Type", GpxFieldType.String) },
                            new GpxAttribute() { Name = GpxPoint.PointAttributeNames.FixType, Field = FieldInfo.Create("Fix", "Fix Type", GpxFieldType.String) },
                            new GpxAttribute() { Name = GpxPoint.PointAttributeNames.NumberOfSatellites, Field = FieldInfo.Create("Sat", "Satellites", GpxFieldType.Integer) },
                            new GpxAttribute() { Name = GpxPoint.PointAttributeNames.HDOP, Field = FieldInfo.Create("HDOP", "Horizontal DOP", GpxFieldType.Double) },
                            new GpxAttribute() { Name = GpxPoint.PointAttributeNames.VDOP, Field = FieldInfo.Create("VDOP", "Vertical DOP", GpxFieldType.Double) },
                            new GpxAttribute() { Name = GpxPoint.PointAttributeNames.PDOP, Field = FieldInfo.Create("PDOP", "Position DOP", GpxFieldType.Double) },
                            new GpxAttribute() { Name = GpxPoint.PointAttributeNames.DGPSDataAge, Field = FieldInfo.Create("DGPSAge", "DGPS Data Age", GpxFieldType.Double) },
                            new GpxAttribute() { Name = GpxPoint.PointAttributeNames.DGPSStationID, Field = FieldInfo.Create("DGPSID", "DGPS Station ID", GpxFieldType.Integer) },
                        });
                    }
                    break;
                // Routes and tracks get no symbol, time or elevation; their main group holds three
                // attributes and their additional group three more, with Number taken from the
                // line attribute names rather than the common ones.
                case GpxFeatureType.Route:
                case GpxFeatureType.Track:
                    if (options.HasFlag(ExportOptions2.Main))
                    {
                        attributes.AddRange(new GpxAttribute[]
                        {
                            new GpxAttribute() { Name = GpxFeature.CommonAttributeNames.Name, Field = FieldInfo.Create("Name", "Name", GpxFieldType.String) },
                            new GpxAttribute() { Name = GpxFeature.CommonAttributeNames.Description, Field = FieldInfo.Create("Desc", "Description", GpxFieldType.String) },
                            new GpxAttribute() { Name = GpxFeature.CommonAttributeNames.Comment, Field = FieldInfo.Create("Comment", "Comment", GpxFieldType.String) },
                        });
                    }
                    if (options.HasFlag(ExportOptions2.Additional))
                    {
                        attributes.AddRange(new GpxAttribute[]
                        {
                            new GpxAttribute() { Name = GpxFeature.CommonAttributeNames.Source, Field = FieldInfo.Create("Source", "Source", GpxFieldType.String) },
                            new GpxAttribute() { Name = GpxLine.LineAttributeNames.Number, Field = FieldInfo.Create("Number", "Number", GpxFieldType.String) },
                            new GpxAttribute() { Name = GpxFeature.CommonAttributeNames.Type, Field = FieldInfo.Create("Type", "Type", GpxFieldType.String) },
                        });
                    }
                    break;
            }
            return attributes.ToArray();
        }

        /// <summary>
        /// Maps each feature type to the subset of handlers that GetExtensions also lists, creating
        /// new instances per call. An unhandled type gets an empty array, which leaves BuildSchema
        /// with no extensions for it.
        /// </summary>
        public static GpxExtension[] GetFeatureExtensions(GpxFeatureType gpxFeatureType)
        {
            switch (gpxFeatureType)
            {
                case GpxFeatureType.WayPoint:
                    return new GpxExtension[] { new GarminWaypointExtension(), new PointExtension(), new GarminGpxExtension() };
                case GpxFeatureType.Route:
                    return new GpxExtension[] { new FlagLabelExtension(), new FlagExtension() };
                case GpxFeatureType.RoutePoint:
                    return new GpxExtension[] { new ListExtension() };
                case GpxFeatureType.Track:
                    return new GpxExtension[] { new LabelExtension() };
                case GpxFeatureType.TrackPoint:
                    return new GpxExtension[] { new TrackPointExtensionV2(), new TrackPointExtensionV1(), new CoordinateExtension(), new ValueExtension() };
                default:
                    return new GpxExtension[0];
            }
        }
    }
}
