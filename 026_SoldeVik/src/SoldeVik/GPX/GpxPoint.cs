/*
 * Holds the coordinates and optional GPS metadata of one GPX point and converts them to and from
 * XML and to and from a flat object array. Serialize writes latitude and longitude as attributes,
 * then each set value as a child element in a fixed order, with links and extensions in between
 * and at the end. Deserialize reads the same names back into the properties. The ObjectValues
 * array is positional: its getter and setter must agree on the index of each value, and latitude
 * and longitude are not part of it. The _FixTypes table is the one mapping between FixType values
 * and their text, shared by all of these paths.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using IxdaVan;

namespace SoldeVik.GPX
{
    /// <summary>
    /// Represents a GPX point element
    /// </summary>
    public abstract class GpxPoint : GpxFeature, IGeoPoint
    {
        #region Fields

        /// <summary>
        /// Latitude and longitude are not nullable, so Serialize writes them every time, as 0 if
        /// they were never set.
        /// </summary>
        private double _Latitude;
        private double _Longitude;
        /// <summary>
        /// The nullable fields below use null to mean "absent": Serialize skips them and the
        /// ObjectValues getter puts null at their index.
        /// </summary>
        private double? _Elevation;
        private DateTime? _Time;
        private double? _MagneticVariation;
        private double? _GeoidHeight;

        /// <summary>
        /// Serialize treats a null and an empty symbol alike and writes no element for either.
        /// </summary>
        private string _SymbolName;
        private FixType? _Fix;
        private int? _SatelliteNumber;
        private double? _Hdop;
        private double? _Vdop;
        private double? _Pdop;
        private double? _AgeOfDgpsData;
        private int? _DgpsID;

        /// <summary>
        /// The ObjectValues getter and Serialize look up Fix.Value here directly, so any FixType
        /// stored in Fix must be a key, or the lookup throws KeyNotFoundException. The reverse
        /// lookup from text goes through MapStringOrDefault with FixType.None as the fallback.
        /// </summary>
        private static readonly Dictionary<FixType, string> _FixTypes = new Dictionary<FixType, string>
        {
            [FixType.None] = "none",
            [FixType.TwoDimensional] = "2d",
            [FixType.ThreeDimensional] = "3d",
            [FixType.DGPS] = "dgps",
            [FixType.PPS] = "pps"
        };

        /// <summary>
        /// Serialize and Deserialize both use these names, so changing one changes the XML that is
        /// written and also the XML that is accepted.
        /// </summary>
        public static class PointAttributeNames
        {
            /// <summary>
            /// "lat" and "lon" are used as attributes on the point element. Every other name here
            /// is used as a child element.
            /// </summary>
            public static readonly string Latitude = "lat";
            public static readonly string Longitude = "lon";
            public static readonly string Elevation = "ele";
            public static readonly string Time = "time";
            public static readonly string MagneticVariation = "magvar";
            public static readonly string GeoidHeight = "geoidheight";

            public static readonly string SymbolName = "sym";
            public static readonly string FixType = "fix";
            public static readonly string NumberOfSatellites = "sat";
            public static readonly string HDOP = "hdop";
            public static readonly string VDOP = "vdop";
            public static readonly string PDOP = "pdop";
            public static readonly string DGPSDataAge = "ageofdgpsdata";
            public static readonly string DGPSStationID = "dgpsid";
        }

        #endregion Fields

        #region Constructor

        /// <summary>
        /// The schema definition goes straight to the base class. No point values are set here, so
        /// the fields keep their defaults until they are assigned or deserialized.
        /// </summary>
        public GpxPoint(SchemaDefinition schemaDefinition)
            : base(schemaDefinition)
        {
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Latitude
        /// </summary>
        public double Latitude
        {
            get { return _Latitude; }
            set { _Latitude = value; }
        }

        /// <summary>
        /// Longitude
        /// </summary>
        public double Longitude
        {
            get { return _Longitude; }
            set { _Longitude = value; }
        }

        /// <summary>
        /// Elevation
        /// </summary>
        public double? Elevation
        {
            get { return _Elevation; }
            set { _Elevation = value; }
        }

        /// <summary>
        /// Time
        /// </summary>
        public DateTime? Time
        {
            get { return _Time; }
            set { _Time = value; }
        }

        /// <summary>
        /// Magnetic variation
        /// </summary>
        public double? MagneticVariation
        {
            get { return _MagneticVariation; }
            set { _MagneticVariation = value; }
        }

        /// <summary>
        /// Geoid height (height of geoid above WGS84 earth ellipsoid)
        /// </summary>
        public double? GeoidHeight
        {
            get { return _GeoidHeight; }
            set { _GeoidHeight = value; }
        }

        /// <summary>
        /// Text of GPS symbol name
        /// </summary>
        public string Symbol
        {
            get { return _SymbolName; }
            set { _SymbolName = value; }
        }

        /// <summary>
        /// Type of GPX fix
        /// </summary>
        public FixType? Fix
        {
            get { return _Fix; }
            set { _Fix = value; }
        }

        /// <summary>
        /// Number of satellites
        /// </summary>
        public int? SatelliteNumber
        {
            get { return _SatelliteNumber; }
            set { _SatelliteNumber = value; }
        }

        /// <summary>
        /// Horizontal dilution of precision
        /// </summary>
        public double? Hdop
        {
            get { return _Hdop; }
            set { _Hdop = value; }
        }

        /// <summary>
        /// Vertical dilution of precision
        /// </summary>
        public double? Vdop
        {
            get { return _Vdop; }
            set { _Vdop = value; }
        }

        /// <summary>
        /// Position dilution of precision
        /// </summary>
        public double? Pdop
        {
            get { return _Pdop; }
            set { _Pdop = value; }
        }

        /// <summary>
        /// Seconds since last DGPS update
        /// </summary>
        public double? AgeOfDgpsData
        {
            get { return _AgeOfDgpsData; }
            set { _AgeOfDgpsData = value; }
        }

        /// <summary>
        /// DGPS station used for correction
        /// </summary>
        public int? DgpsID
        {
            get { return _DgpsID; }
            set { _DgpsID = value; }
        }

        public override object[] ObjectValues
        {
            get
            {
                // The index layout is 0 Name, 1 Description, 2 Comment, 3 Symbol, 4 Time, 5
                // Elevation, 6 MagneticVariation, 7 GeoidHeight, 8 Source, 9 Type, 10 Fix text.
                // For example, FixType.ThreeDimensional appears as "3d". The setter reads these
                // same indices, so reordering this list requires the same change there.
                var properties = new List<object>
                {
                    Name,
                    Description,
                    Comment,
                    Symbol,
                    Time,
                    Elevation,
                    MagneticVariation,
                    GeoidHeight,
                    Source,
                    Type,
                    Fix == null ? null : _FixTypes[Fix.Value]
                };

                // These fill indices 11 to 16 in the order that the setter expects.
                properties.Add(SatelliteNumber);
                properties.Add(Hdop);
                properties.Add(Vdop);
                properties.Add(Pdop);
                properties.Add(AgeOfDgpsData);
                properties.Add(DgpsID);

                // Links are appended from index 17 onward as their ToString text, and a null link
                // gives a null entry. The setter never reads past index 16, so links are not
                // restored from the array.
                var links = Links;
                if (links != null && links.Count > 0)
                    properties.AddRange(links.Select(l => l?.ToString()));

                return properties.ToArray();
            }
            set
            {
                // Entries are applied in two guarded blocks. If the array is shorter than a
                // block's threshold, that whole block is skipped and those properties keep their
                // current values.
                int valueLength = value.Length;
                int thisLength = this.MainAttributes.Length;

                object v;
                // This block reads indices 0 to 5, so the array needs at least six entries here,
                // whatever MainAttributes.Length is.
                if (valueLength >= thisLength)
                {
                    v = value[0];
                    // A null entry leaves the matching property unchanged instead of clearing it.
                    // The same applies to every index below.
                    if (v != null)
                    {
                        Name = Convert.ToString(v);
                    }

                    v = value[1];
                    if (v != null)
                    {
                        Description = Convert.ToString(v);
                    }

                    v = value[2];
                    if (v != null)
                    {
                        Comment = Convert.ToString(v);
                    }

                    v = value[3];
                    if (v != null)
                    {
                        Symbol = Convert.ToString(v);
                    }

                    // A value that cannot be converted is dropped silently and the old value is
                    // kept. Convert parses strings with the current culture here, unlike the
                    // invariant culture that Deserialize uses for coordinates.
                    try
                    {
                        v = value[4];
                        if (v != null)
                        {
                            Time = Convert.ToDateTime(v);
                        }
                    }
                    catch { }

                    try
                    {
                        v = value[5];
                        if (v != null)
                        {
                            Elevation = Convert.ToDouble(v);
                        }
                    }
                    catch { }
                }

                // This block reads up to index 16, so the array must hold at least 17 entries for
                // it to run without an IndexOutOfRangeException.
                if (value.Length >= this.AttributeCount)
                {
                    try
                    {
                        v = value[6];
                        if (v != null)
                        {
                            MagneticVariation = Convert.ToDouble(v);
                        }
                    }
                    catch { }

                    try
                    {
                        v = value[7];
                        if (v != null)
                        {
                            GeoidHeight = Convert.ToDouble(v);
                        }
                    }
                    catch { }

                    // String entries are not wrapped in try blocks, because Convert.ToString does
                    // not fail on ordinary objects.
                    v = value[8];
                    if (v != null)
                    {
                        Source = Convert.ToString(v);
                    }

                    v = value[9];
                    if (v != null)
                    {
                        Type = Convert.ToString(v);
                    }

                    v = value[10];
                    if (v != null)
                    {
                        // An empty string clears Fix. Any other text is mapped back through
                        // _FixTypes, so "2d" from the getter becomes FixType.TwoDimensional again.
                        // Unmatched text is resolved by MapStringOrDefault with None as the
                        // fallback.
                        string fix = v.ToString();
                        Fix = string.IsNullOrEmpty(fix) ? (FixType?)null : XElementExtensions.MapStringOrDefault(fix, _FixTypes, FixType.None);
                    }

                    try
                    {
                        v = value[11];
                        if (v != null)
                        {
                            SatelliteNumber = Convert.ToInt32(v);
                        }
                    }
                    catch { }

                    try
                    {
                        v = value[12];
                        if (v != null)
                        {
                            Hdop = Convert.ToDouble(v);
                        }
                    }
                    catch { }

                    try
                    {
                        v = value[13];
                        if (v != null)
                        {
                            Vdop = Convert.ToDouble(v);
                        }
                    }
                    catch { }

                    try
                    {
                        v = value[14];
                        if (v != null)
                        {
                            Pdop = Convert.ToDouble(v);
                        }
                    }
                    catch { }

                    try
                    {
                        v = value[15];
                        if (v != null)
                        {
                            AgeOfDgpsData = Convert.ToDouble(v);
                        }
                    }
                    catch { }

                    try
                    {
                        v = value[16];
                        if (v != null)
                        {
                            DgpsID = Convert.ToInt32(v);
                        }
                    }
                    catch { }
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Serializes the GPX feature to an XML element
        /// </summary>
        /// <returns>XML element</returns>
        public override XElement Serialize(XNamespace ns = null)
        {
            // The base element is created first, and every attribute and child below is added to
            // it.
            var element = base.Serialize(ns);

            // Longitude is added before latitude, but attribute order carries no meaning in XML.
            element.Add(GpxSchemaBuilder.CreateAttribute(
                PointAttributeNames.Longitude,
                Longitude));
            element.Add(GpxSchemaBuilder.CreateAttribute(
                PointAttributeNames.Latitude,
                Latitude));

            // The children are added in the order of the GPX point sequence: ele, time, magvar,
            // geoidheight, name, cmt, desc, src, link, sym, type, fix, sat, hdop, vdop, pdop,
            // ageofdgpsdata, dgpsid, extensions. Schema validation depends on this order.
            if (Elevation.HasValue)
            {
                element.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(
                    ns, PointAttributeNames.Elevation,
                    Elevation.Value));
            }

            if (Time.HasValue)
            {
                // The time text is the invariant culture's default DateTime pattern followed by a
                // literal "Z". The stored value is written as it is, without checking its Kind.
                element.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(
                    ns, PointAttributeNames.Time,
                    Time.Value.ToString(CultureInfo.InvariantCulture) + "Z"));
            }

            if (MagneticVariation.HasValue)
            {
                element.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(
                    ns, PointAttributeNames.MagneticVariation,
                    MagneticVariation.Value));
            }

            if (GeoidHeight.HasValue)
            {
                element.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(
                    ns, PointAttributeNames.GeoidHeight,
                    GeoidHeight.Value));
            }

            // Null and empty strings both lead to no element, so an empty name does not survive a
            // write and read.
            if (!string.IsNullOrEmpty(Name))
            {
                element.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(
                    ns, CommonAttributeNames.Name,
                    Name));
            }

            if (!string.IsNullOrEmpty(Comment))
            {
                element.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(
                    ns, CommonAttributeNames.Comment,
                    Comment));
            }

            if (!string.IsNullOrEmpty(Description))
            {
                element.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(
                    ns, CommonAttributeNames.Description,
                    Description));
            }

            if (!string.IsNullOrEmpty(Source))
            {
                element.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(
                    ns, CommonAttributeNames.Source,
                    Source));
            }

            // Links go between src and sym because that is where the point sequence places them.
            SerializeLinks(element, ns);

            if (!string.IsNullOrEmpty(Symbol))
            {
                element.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(
                    ns, PointAttributeNames.SymbolName,
                    Symbol));
            }

            if (!string.IsNullOrEmpty(Type))
            {
                element.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(
                    ns, CommonAttributeNames.Type,
                    Type));
            }

            if (Fix.HasValue)
            {
                // The fix is written as the text from _FixTypes, not as the enum name. For
                // example, FixType.DGPS is written as "dgps".
                element.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(
                    ns, PointAttributeNames.FixType,
                    _FixTypes[Fix.Value]));
            }

            if (SatelliteNumber.HasValue)
            {
                element.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(
                    ns, PointAttributeNames.NumberOfSatellites,
                    SatelliteNumber.Value));
            }

            if (Hdop.HasValue)
            {
                element.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(
                    ns, PointAttributeNames.HDOP,
                    Hdop.Value));
            }

            if (Vdop.HasValue)
            {
                element.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(
                    ns, PointAttributeNames.VDOP,
                    Vdop.Value));
            }

            if (Pdop.HasValue)
            {
                element.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(
                    ns, PointAttributeNames.PDOP,
                    Pdop.Value));
            }

            if (AgeOfDgpsData.HasValue)
            {
                element.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(
                    ns, PointAttributeNames.DGPSDataAge,
                    AgeOfDgpsData.Value));
            }

            if (DgpsID.HasValue)
            {
                element.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(
                    ns, PointAttributeNames.DGPSStationID,
                    DgpsID.Value));
            }

            // Extensions are added last, after all standard children.
            SerializeExtensions(element);

            return element;
        }

        /// <summary>
        /// Deserializes a GPX feature from an XML Element
        /// </summary>
        public override void Deserialize(XElement element)
        {
            // If the element is null or the child check on ElementTag fails, nothing is read and
            // every property keeps its current value.
            if (element == null || !element.DeserializeChild(this.ElementTag))
                return;

            // The base class reads its own part of the element before the point-specific values
            // are read.
            base.Deserialize(element);

            // Coordinates are parsed with the invariant culture, so "59.91" reads as 59.91 even
            // when the thread culture uses a comma decimal separator.
            Latitude = Convert.ToDouble(element.GetAttribute(PointAttributeNames.Latitude).Value, System.Globalization.CultureInfo.InvariantCulture);
            Longitude = Convert.ToDouble(element.GetAttribute(PointAttributeNames.Longitude).Value, System.Globalization.CultureInfo.InvariantCulture);

            // Every property below is reassigned from the element. Values set before this call are
            // replaced by whatever each helper returns, even for children that are missing.
            Elevation = element.GetDoubleOrNull(PointAttributeNames.Elevation);

            Time = element.GetDateTimeOrNull(PointAttributeNames.Time);

            MagneticVariation = element.GetDoubleOrNull(PointAttributeNames.MagneticVariation);

            GeoidHeight = element.GetDoubleOrNull(PointAttributeNames.GeoidHeight);

            Name = element.GetString(CommonAttributeNames.Name);
            Comment = element.GetString(CommonAttributeNames.Comment);
            Description = element.GetString(CommonAttributeNames.Description);
            Source = element.GetString(CommonAttributeNames.Source);

            DeserializeLinks(element);

            Symbol = element.GetString(PointAttributeNames.SymbolName);
            Type = element.GetString(CommonAttributeNames.Type);

            // Missing or empty fix text gives null. Other text is mapped through _FixTypes, with
            // FixType.None passed as the fallback.
            var fix = element.GetString(PointAttributeNames.FixType);
            Fix = string.IsNullOrEmpty(fix) ? (FixType?)null : XElementExtensions.MapStringOrDefault(fix, _FixTypes, FixType.None);

            SatelliteNumber = element.GetIntOrNull(PointAttributeNames.NumberOfSatellites);

            Hdop = element.GetDoubleOrNull(PointAttributeNames.HDOP);
            Vdop = element.GetDoubleOrNull(PointAttributeNames.VDOP);
            Pdop = element.GetDoubleOrNull(PointAttributeNames.PDOP);

            AgeOfDgpsData = element.GetDoubleOrNull(PointAttributeNames.DGPSDataAge);

            DgpsID = element.GetIntOrNull(PointAttributeNames.DGPSStationID);

            // Extensions are read last, mirroring Serialize.
            DeserializeExtensions(element);
        }

        #endregion Methods
    }
}
