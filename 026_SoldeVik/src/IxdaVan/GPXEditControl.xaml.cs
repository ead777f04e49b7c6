/*
 * A lazily created singleton factory builds empty GPX datasets, loads them from XML files, and
 * keeps a registry of string mappers keyed by element type. Two small value types, a postal
 * address and a latitude/longitude point, each write themselves to an XElement, read themselves
 * back from one, and round-trip through a "Label: value, Label: value" text form. Loading runs
 * GetXDoc, then a new GpxDataset, then FromDocument. TryLoad wraps Load and turns any exception
 * into a false result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVik.GPX;

namespace IxdaVan
{
    #region gpxfactory.cs

    /// <summary>
    ///     factory singleton for managing available serializers
    /// </summary>
    internal class GpxDatasetFactory
    {
        /// <summary>
        /// Created on the first read of Instance and never reset, so every caller shares one
        /// factory and one mapper registry.
        /// </summary>
        private static GpxDatasetFactory _gpxfactory;

        /// <summary>
        /// Register writes to this map and Create&lt;T&gt; reads from it. Dictionary.Add throws
        /// ArgumentException when the same type is registered a second time.
        /// </summary>
        private readonly Dictionary<Type, IStringMapperBase> _dict =
            new Dictionary<Type, IStringMapperBase>();

        //  cannot instantiate this class
        private GpxDatasetFactory()
        {
        }

        /// <summary>
        ///     instance property to access singleton
        /// </summary>
        public static GpxDatasetFactory Instance
        {
            // The first access creates the instance and every later access returns that same
            // object.
            get { return _gpxfactory ?? (_gpxfactory = new GpxDatasetFactory()); }
        }

        /// <summary>
        ///     return instance of IGpxDataset
        /// </summary>
        /// <returns></returns>
        public IGpxDataset Create()
        {
            // Each call returns a new dataset; the mapper registry plays no part here.
            return new GpxDataset();
        }

        /// <summary>
        ///     deserialize IGpxDataset from xml file
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public IGpxDataset Load(string filePath)
        {
            //  load document
            var xDocument = GetXDoc(filePath);

            //  create gpx dataset
            var ds = new GpxDataset();

            //  deserialize
            ds.FromDocument(xDocument);

            //  return
            return ds;
        }

        /// <summary>
        ///     attempt to deserialize and IGpxDataset from a xml file
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="ds"></param>
        /// <returns></returns>
        public bool TryLoad(string filePath, out IGpxDataset ds)
        {
            // An out parameter must be assigned before any exit, and null is the failure marker
            // that the return value tests.
            ds = null;
            // The empty catch swallows any exception from opening, reading or parsing the file, so
            // callers get only true or false and no error detail.
            try
            {
                ds = Load(filePath);
            }
            catch
            {
            }
            // True only when Load completed and returned a non-null dataset.
            return (ds != null);
        }

        /// <summary>
        ///     open an xml file and read into an XDocument instance
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private System.Xml.Linq.XDocument GetXDoc(string filePath)
        {
            //  setup file reader
            var settings = new System.Xml.XmlReaderSettings {NameTable = new System.Xml.NameTable()};
            // The namespace manager is built on the same name table as the reader settings, so the
            // reader and the context share atomized names.
            var nsmgr = new System.Xml.XmlNamespaceManager(settings.NameTable);

            // Predeclares the "pro" prefix through the parser context, so a document that uses
            // "pro:" names without declaring that prefix can still be parsed.
            nsmgr.AddNamespace("pro", "http://schemas.example/pro/1.0");

            // Passes the prefilled namespace manager to the reader with an empty xml:lang and
            // default whitespace handling.
            var ctx = new System.Xml.XmlParserContext(null, nsmgr, "",
                System.Xml.XmlSpace.Default);
            // XDocument.Load reads the whole document before returning, so disposing the reader at
            // the end of the using block is safe.
            using (var r = System.Xml.XmlReader.Create(filePath, settings, ctx))
            {
                return System.Xml.Linq.XDocument.Load(r);
            }
        }

        /// <summary>
        ///     register a serializer/deserializer for an element type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="serializeTemplate"></param>
        public void Register<T>(IStringMapper<T> serializeTemplate)
        {
            // The type argument is the key, so each element type can hold only one mapper.
            _dict.Add(typeof (T), serializeTemplate);
        }

        /// <summary>
        ///     return registered serializer/deserializer for an element type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        internal IStringMapper<T> Create<T>()
        {
            // An empty registry returns null immediately, without a lookup.
            if (_dict.Count <= 0)
                return null;
            IStringMapperBase s;
            // Returns null both when no mapper exists for T and when the stored mapper is not an
            // IStringMapper<T>, because the "as" cast yields null.
            return !_dict.TryGetValue(typeof (T), out s)
                ? null
                : s as IStringMapper<T>;
        }
    }
    #endregion

    #region address.cs

    /// <summary>
    ///     A postal address.
    /// </summary>
    internal class Address2 : IXmlPersistable, IStringRoundTrip
    {
        // symbol
        internal const string Tag = "Address";
        /// <summary>
        /// Null or empty properties are left out of Serialize and ToString, and FromString leaves
        /// them unchanged.
        /// </summary>
        public string Street { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string Apartment { get; set; }

        /// <summary>
        ///     serialize to xml
        /// </summary>
        /// <returns></returns>
        public System.Xml.Linq.XElement Serialize(System.Xml.Linq.XNamespace ns = null)
        {
            //  result
            var result = GpxSchemaBuilder.CreateElementInNamespace(ns, "Address");

            if (!string.IsNullOrEmpty(Street))
            {
                // Street is written as a child named "Address" inside the outer "Address" element,
                // and Deserialize reads it back under that same name.
                result.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(ns, "Address", Street));
            }
            if (!string.IsNullOrEmpty(City))
            {
                result.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(ns, "City", City));
            }
            if (!string.IsNullOrEmpty(State))
            {
                result.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(ns, "State", State));
            }
            if (!string.IsNullOrEmpty(PostalCode))
            {
                // PostalCode uses the element name "Zip" in both directions.
                result.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(ns, "Zip", PostalCode));
            }
            if (!string.IsNullOrEmpty(Apartment))
            {
                // Apartment is stored under the element name "Country", and ToString and
                // FromString use "Country" as its label, so every path stays consistent.
                result.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(ns, "Country", Apartment));
            }
            // return
            return result;
        }

        /// <summary>
        ///     deserialize from xml
        /// </summary>
        /// <param name="element"></param>
        public void Deserialize(System.Xml.Linq.XElement element)
        {
            //  return if no element to serialze from
            if (element == null)
                return;

            //  parse the contents
            Street = XElementExtensions.GetString(element, "Address");
            City = XElementExtensions.GetString(element, "City");
            State = XElementExtensions.GetString(element, "State");
            PostalCode = XElementExtensions.GetString(element, "Zip");
            Apartment = XElementExtensions.GetString(element, "Country");
        }

        /// <summary>
        ///     print friendly string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Labels are emitted in the order Zip, State, City, Address, Country and joined by ",
            // ". For example, PostalCode "12345" and City "Springfield" give "Zip: 12345, City:
            // Springfield".
            var sAttributes = new List<string>();

            if (!string.IsNullOrEmpty(PostalCode))
            {
                sAttributes.Add("Zip: " + PostalCode);
            }
            if (!string.IsNullOrEmpty(State))
            {
                sAttributes.Add("State: " + State);
            }
            if (!string.IsNullOrEmpty(City))
            {
                sAttributes.Add("City: " + City);
            }
            if (!string.IsNullOrEmpty(Street))
            {
                sAttributes.Add("Address: " + Street);
            }
            if (!string.IsNullOrEmpty(Apartment))
            {
                sAttributes.Add("Country: " + Apartment);
            }
            return string.Join(", ", sAttributes);
        }

        /// <summary>
        ///     parse string into instance members
        /// </summary>
        /// <param name="str"></param>
        public void FromString(string str)
        {
            // parse into properties
            if (string.IsNullOrWhiteSpace(str))
                return;
            // The string is split into entries on ", " and each entry on ": ". For each label, the
            // first entry with a matching key wins, so the order of entries does not matter.
            var members = str.Split(new[] {", "}, StringSplitOptions.RemoveEmptyEntries);
            var address = members.Select(x => x.Split(new[] {": "}, StringSplitOptions.RemoveEmptyEntries)).
                FirstOrDefault(x => x[0] == "Address");
            var city = members.Select(x => x.Split(new[] {": "}, StringSplitOptions.RemoveEmptyEntries)).
                FirstOrDefault(x => x[0] == "City");
            var state = members.Select(x => x.Split(new[] {": "}, StringSplitOptions.RemoveEmptyEntries)).
                FirstOrDefault(x => x[0] == "State");
            var zip = members.Select(x => x.Split(new[] {": "}, StringSplitOptions.RemoveEmptyEntries)).
                FirstOrDefault(x => x[0] == "Zip");
            var country = members.Select(x => x.Split(new[] {": "}, StringSplitOptions.RemoveEmptyEntries)).
                FirstOrDefault(x => x[0] == "Country");

            // Input in which none of the five labels appears, such as "hello", raises
            // FormatException. An input with at least one label is accepted.
            if (address == null && city == null && zip == null && state == null && country == null)
                throw new FormatException();

            // Only the labels that were found overwrite properties; the other properties keep
            // their earlier values.
            if (address != null) Street = address[1];
            if (state != null) State = state[1];
            if (zip != null) PostalCode = zip[1];
            if (city != null) City = city[1];
            if (country != null) Apartment = country[1];
        }
    }

    #endregion

    #region coordinateType.cs

    /// <summary>
    ///     A GPS coordinate.
    ///     Supported are geographic lat / lon coordinates
    /// </summary>
    internal class GeoPoint2 : IXmlPersistable, IStringRoundTrip
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Label { get; set; }

        /// <summary>
        ///     xml serializeer
        /// </summary>
        public System.Xml.Linq.XElement Serialize(System.Xml.Linq.XNamespace ns = null)
        {
            // Coordinates become the attributes Latitude and Longitude. Label is added as a
            // CoordinateSystem child element only when it is non-empty.
            var result = GpxSchemaBuilder.CreateElementInNamespace(ns, "GpsCoordinate");
            result.Add(GpxSchemaBuilder.CreateAttribute("Latitude", Latitude));
            result.Add(GpxSchemaBuilder.CreateAttribute("Longitude", Longitude));

            if (!string.IsNullOrEmpty(Label))
            {
                result.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(ns, "CoordinateSystem", Label));
            }

            return result;
        }

        /// <summary>
        ///     xml deserializer
        /// </summary>
        /// <param name="element"></param>
        public void Deserialize(System.Xml.Linq.XElement element)
        {
            if (element == null)
                return;

            // parse attributes
            Latitude = Convert.ToDouble(XElementExtensions.GetAttribute(element, "Latitude").Value, System.Globalization.CultureInfo.InvariantCulture);
            // Both attributes are parsed with the invariant culture, so a "." decimal separator is
            // expected whatever the machine's locale.
            Longitude =
                Convert.ToDouble(XElementExtensions.GetAttribute(element, "Longitude").Value, System.Globalization.CultureInfo.InvariantCulture);
            // Label is read from the CoordinateSystem child element that Serialize writes.
            Label = XElementExtensions.GetString(element, "CoordinateSystem");
        }

        /// <summary>
        ///     ToString override
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            var sAttributes = new List<string>();

            // Latitude is labelled X and Longitude is labelled Y, each with a " m" suffix, and
            // both are formatted with the current culture. Latitude 1.5 and Longitude 2 give "(X:
            // 1.5 m, Y: 2 m)".
            sAttributes.Add(string.Format("X: {0} m", Latitude));
            sAttributes.Add(string.Format("Y: {0} m", Longitude));

            if (!string.IsNullOrEmpty(Label))
            {
                sAttributes.Add("CS: " + Label);
            }
            return "(" + string.Join(", ", sAttributes) + ")";
        }

        /// <summary>
        ///     parse this type from a string
        /// </summary>
        /// <param name="str"></param>
        public void FromString(string str)
        {
            // Blank or whitespace input returns early and leaves all properties unchanged.
            if (string.IsNullOrWhiteSpace(str))
                return;

            // parse into properties
            var members = str.Trim(new[] {'(', ')'}).Split(new[] {", "}, StringSplitOptions.RemoveEmptyEntries);
            // Surrounding parentheses are trimmed first. Each entry is then split into a label and
            // a value, and the first entry labelled X, Y or CS is taken.
            var x = members.Select(a => a.Split(new[] {": "}, StringSplitOptions.RemoveEmptyEntries)).
                FirstOrDefault(a => a[0] == "X");
            var y = members.Select(a => a.Split(new[] {": "}, StringSplitOptions.RemoveEmptyEntries)).
                FirstOrDefault(a => a[0] == "Y");
            var cs = members.Select(a => a.Split(new[] {": "}, StringSplitOptions.RemoveEmptyEntries)).
                FirstOrDefault(a => a[0] == "CS");

            // X and Y are required and CS is optional. An input that lacks either coordinate
            // raises FormatException before any property changes.
            if (x == null || y == null)
                throw new FormatException();

            // These values are parsed with the installed UI culture's number format, unlike
            // Deserialize, which uses the invariant culture.
            Latitude = Convert.ToDouble(x[1], System.Globalization.CultureInfo.InstalledUICulture);
            Longitude = Convert.ToDouble(y[1], System.Globalization.CultureInfo.InstalledUICulture);
            if (cs != null)
                Label = cs[1];
        }
    }
    #endregion
}
