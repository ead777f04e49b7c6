/*
 * Describes a GPX waypoint extension: its namespace, its prefix tag and the list of attributes it
 * carries. Each attribute pairs a key from WaypointKeys with a FieldInfo that gives its name,
 * alias and GpxFieldType, and all of them are bound to the same namespace constant. Callers read
 * the descriptors through Attributes and the extension's identity through Namespace, SchemaURL,
 * Alias and Tag. The class itself never changes any of these after construction.
 */
using SoldeVik;
using SoldeVik.GPX;
namespace IxdaVan
{
    // Extension for labeling in Garmin
    class GarminWaypointExtension : GpxExtension
    {
        ////////////////////////////////////////////////////////////////////////////////////////////////
        // Static Fields
        public static class WaypointKeys
        {
            /// <summary>
            /// Keys that identify each attribute. Proximity, Temperature, Depth and Category also
            /// serve as the alias of their FieldInfo, while Name and Comment are given a separately
            /// looked-up alias.
            /// </summary>
            public static readonly string Proximity = "Proximity";
            public static readonly string Temperature = "Temperature";
            public static readonly string Depth = "Depth";
            public static readonly string Name = StringLookup.Decrypt("", 61511);
            public static readonly string Category = "Category";
            public static readonly string Symbol = StringLookup.Decrypt("", 62678);
            public static readonly string Comment = StringLookup.Decrypt("", 58544);
            public static readonly string Satellites = StringLookup.Decrypt("", 62433);
            public static readonly string Time = StringLookup.Decrypt("", 61318);
        }

        ////////////////////////////////////////////////////////////////////////////////////////////////
        // Fields
        protected const string Prefix = "wpx1";
        protected const string Uri = "http://www.garmin.com/xmlschemas/WaypointExtension/v1";
        /// <summary>
        /// Built for each instance, in declaration order. The generic argument sets the value type:
        /// double, string, int, DateTime, StringArrayValue or Address2. The GpxFieldType passed to
        /// FieldInfo.Create is set independently of it, so Category and Symbol are declared as
        /// String while their generic types are StringArrayValue and Address2.
        /// </summary>
        private readonly GpxAttributeDescriptor[] _fields = new GpxAttributeDescriptor[] {
            CreateAttr<double>(WaypointKeys.Proximity, SoldeVik.GPX.FieldInfo.Create(StringLookup.Decrypt("", 63608), WaypointKeys.Proximity, GpxFieldType.Double), Uri),
            CreateAttr<double>(WaypointKeys.Temperature, SoldeVik.GPX.FieldInfo.Create(StringLookup.Decrypt("", 61792), WaypointKeys.Temperature, GpxFieldType.Double), Uri),
            CreateAttr<double>(WaypointKeys.Depth, SoldeVik.GPX.FieldInfo.Create(StringLookup.Decrypt("", 61083), WaypointKeys.Depth, GpxFieldType.Double), Uri),
            CreateAttr<string>(WaypointKeys.Name, SoldeVik.GPX.FieldInfo.Create(StringLookup.Decrypt("", 62308), StringLookup.Decrypt("", 60566), GpxFieldType.String), Uri),
            CreateAttr<StringArrayValue>(WaypointKeys.Category, SoldeVik.GPX.FieldInfo.Create(StringLookup.Decrypt("", 60202), WaypointKeys.Category, GpxFieldType.String), Uri),
            CreateAttr<Address2>(WaypointKeys.Symbol, SoldeVik.GPX.FieldInfo.Create(StringLookup.Decrypt("", 60113), WaypointKeys.Symbol, GpxFieldType.String), Uri),
            CreateAttr<string>(WaypointKeys.Comment, SoldeVik.GPX.FieldInfo.Create(StringLookup.Decrypt("", 60266), StringLookup.Decrypt("", 58892), GpxFieldType.String), Uri),
            CreateAttr<int>(WaypointKeys.Satellites, SoldeVik.GPX.FieldInfo.Create(StringLookup.Decrypt("", 63020), WaypointKeys.Satellites, GpxFieldType.Integer), Uri),
            CreateAttr<System.DateTime>(WaypointKeys.Time, SoldeVik.GPX.FieldInfo.Create(StringLookup.Decrypt("", 62469), WaypointKeys.Time, GpxFieldType.DateTime), Uri),
        };

        public GarminWaypointExtension()
        {
        }

        ////////////////////////////////////////////////////////////////////////////////////////////////
        // Properties
        // extension:
        public override string Namespace
        {
            // The same constant is passed to every attribute descriptor, so the extension and all
            // of its fields share one namespace.
            get { return GarminWaypointExtension.Uri; }
        }

        public override string SchemaURL
        {
            get { return StringLookup.Decrypt("", 63577); }
        }

        public override string Alias
        {
            get { return StringLookup.Decrypt("", 63577); }
        }

        public override string Tag
        {
            get { return GarminWaypointExtension.Prefix; }
        }

        // fields
        public override GpxAttributeDescriptor[] Attributes
        {
            // Returns the array itself, so each call gives back the same descriptors and any
            // element a caller replaces stays replaced.
            get { return _fields; }
        }
    }
}
