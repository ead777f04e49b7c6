/*
 * Describes two versions of a track-point extension schema for GPX track points. Each class
 * supplies an alias, an XML namespace, a schema location, the element it attaches to and a fixed
 * array of typed attribute descriptors. Each descriptor is built with CreateAttr from a local
 * name, a FieldInfo (title, description, GpxFieldType) and the class's namespace. Version 2
 * repeats version 1's five fields with the same local names and types, and adds vertical speed,
 * ground speed and course as doubles.
 */
using System;
using System.Xml.Linq;
using SoldeVik.GPX;

namespace IxdaVan
{
    /// <summary>
    /// Version 1 carries three error estimates as doubles and the satellite count and fix type as
    /// integers.
    /// </summary>
    class TrackPointExtensionV1 : GpxExtension
    {
        /// <summary>
        /// The alias differs from version 2's, while the local attribute names are the same in both
        /// versions.
        /// </summary>
        protected const string EXT_NAME = "tpx1";
        protected const string EXT_NAMESPACE = @"http://www.garmin.com/xmlschemas/TrackPointExtension/v1";

        #region IGpxExtension Members

        public override string Alias { get { return EXT_NAME; } }

        public override string Namespace { get { return EXT_NAMESPACE; } }

        public override string SchemaURL { get { return @"http://www.garmin.com/xmlschemas/TrackPointExtension/v1.xsd"; } }

        /// <summary>
        /// Both versions attach to "trkpt", the GPX track point element.
        /// </summary>
        public override string Tag { get { return "trkpt"; } }

        /// <summary>
        /// These strings are the local names used when the descriptors are built below.
        /// </summary>
        public static class AttributeNamesV1
        {
            public static readonly string AttrDoubleOne = "epx";
            public static readonly string AttrDoubleTwo = "epy";
            public static readonly string EpvFieldName = "epv";
            public static readonly string AttrIntOne = "sat";
            public static readonly string AttrIntTwo = "fix";
        }

        /// <summary>
        /// The descriptors are built once per instance. In each entry the generic type matches the
        /// GpxFieldType: double goes with Double and int with Integer. The fix type description
        /// lists the allowed codes 1 to 4.
        /// </summary>
        private readonly GpxAttributeDescriptor[] attributes = new GpxAttributeDescriptor[]
            {
                CreateAttr<double>(AttributeNamesV1.AttrDoubleOne, FieldInfo.Create("GPS X (Longitude) Error Estimate", "xmax-xmin / 2.0 or a single positive number", GpxFieldType.Double), EXT_NAMESPACE),
                CreateAttr<double>(AttributeNamesV1.AttrDoubleTwo, FieldInfo.Create("GPS Y (Latitude) Error Estimate", "ymax-ymin / 2.0 or a single positive number", GpxFieldType.Double), EXT_NAMESPACE),
                CreateAttr<double>(AttributeNamesV1.EpvFieldName, FieldInfo.Create("GPS Z (Elevation) Error Estimate", "zmax-zmin / 2.0 or a single positive number", GpxFieldType.Double), EXT_NAMESPACE),
                CreateAttr<int>(AttributeNamesV1.AttrIntOne, FieldInfo.Create("Satellite Count", "Number of Satellites used for this Measurement", GpxFieldType.Integer), EXT_NAMESPACE),
                CreateAttr<int>(AttributeNamesV1.AttrIntTwo, FieldInfo.Create("GPS Fix Type", "1 = Fix cannot be determined, 2 = 2 dim, 3 = 3 dim, 4 = Differential", GpxFieldType.Integer), EXT_NAMESPACE)
            };
        /// <summary>
        /// The same array instance is returned on every call, so a change made by a caller is seen
        /// by every later caller.
        /// </summary>
        public override GpxAttributeDescriptor[] Attributes
        {
            get { return attributes; }
        }

        #endregion
    }

    class TrackPointExtensionV2 : GpxExtension
    {
        /// <summary>
        /// The namespace ends in v2 instead of v1, so attributes with the same local names in the
        /// two versions still have distinct qualified names.
        /// </summary>
        protected const string TagPrefixV2 = "tpx2";
        protected const string EXT_NAMESPACE = @"http://www.garmin.com/xmlschemas/TrackPointExtension/v2";

        #region IGpxExtension Members

        public override string Alias { get { return TagPrefixV2; } }

        public override string Namespace { get { return EXT_NAMESPACE; } }

        public override string SchemaURL { get { return @"http://www.garmin.com/xmlschemas/TrackPointExtension/v2.xsd"; } }

        public override string Tag { get { return "trkpt"; } }

        /// <summary>
        /// The first five strings match version 1 exactly, and the last three are new in this
        /// version.
        /// </summary>
        public static class AttributeNamesV2
        {
            public static readonly string EpxFieldName = "epx";
            public static readonly string EpyFieldName = "epy";
            public static readonly string AttrDoubleThreeV2 = "epv";
            public static readonly string SatelliteCountFieldName = "sat";
            public static readonly string AttrIntTwoV2 = "fix";
            public static readonly string VerticalSpeedFieldName = "vspd";
            public static readonly string GroundSpeedFieldName = "speed";
            public static readonly string TrackFieldName = "course";
        }

        /// <summary>
        /// There are eight descriptors: the five from version 1, now in this version's namespace,
        /// then vspd, speed and course, all doubles. By their descriptions, speeds are in metres
        /// per second and course is degrees from north.
        /// </summary>
        private readonly GpxAttributeDescriptor[] attributes = new GpxAttributeDescriptor[]
            {
                CreateAttr<double>(AttributeNamesV2.EpxFieldName, FieldInfo.Create("GPS X (Longitude) Error Estimate", "xmax-xmin / 2.0 or a single positive number", GpxFieldType.Double), EXT_NAMESPACE),
                CreateAttr<double>(AttributeNamesV2.EpyFieldName, FieldInfo.Create("GPS Y (Latitude) Error Estimate", "ymax-ymin / 2.0 or a single positive number", GpxFieldType.Double), EXT_NAMESPACE),
                CreateAttr<double>(AttributeNamesV2.AttrDoubleThreeV2, FieldInfo.Create("GPS Z (Elevation) Error Estimate", "zmax-zmin / 2.0 or a single positive number", GpxFieldType.Double), EXT_NAMESPACE),
                CreateAttr<int>(AttributeNamesV2.SatelliteCountFieldName, FieldInfo.Create("Satellite Count", "Number of Satellites used for this Measurement", GpxFieldType.Integer), EXT_NAMESPACE),
                CreateAttr<int>(AttributeNamesV2.AttrIntTwoV2, FieldInfo.Create("GPS Fix Type", "1 = Fix cannot be determined, 2 = 2 dim, 3 = 3 dim, 4 = Differential", GpxFieldType.Integer), EXT_NAMESPACE),
                CreateAttr<double>(AttributeNamesV2.VerticalSpeedFieldName, FieldInfo.Create("Vertical Speed", "Vertical Component of Horizontal (Ground) Speed in [m/sec abs(z/t)]", GpxFieldType.Double), EXT_NAMESPACE),
                CreateAttr<double>(AttributeNamesV2.GroundSpeedFieldName, FieldInfo.Create("Horizontal Speed", "Speed in [m/sec] via sqrt(x^2 + y^2)]", GpxFieldType.Double), EXT_NAMESPACE),
                CreateAttr<double>(AttributeNamesV2.TrackFieldName, FieldInfo.Create("Track", "Indicates heading of collection platform in degrees with north as 0", GpxFieldType.Double), EXT_NAMESPACE)
            };

        /// <summary>
        /// Returns the shared field itself, so, as in version 1, callers all see one array.
        /// </summary>
        public override GpxAttributeDescriptor[] Attributes
        {
            get
            {
                return attributes;
            }
        }

        #endregion
    }
}
