using ESRI.ArcGIS.Carto;
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Configs;
using System.Xml.Linq;

namespace IxdaVan
{
    /// <summary>
    /// A proxy class that represents (and converts) a KML Track tag.
    /// </summary>
    internal class KmlTrack : KmlGeometry
    {
        /// <summary>
        /// Repesentation of a tag.
        /// </summary>
        private const string AltitudeModeTag = @"altitudeMode";

        /// <summary>
        /// Repesentation of a tag.
        /// </summary>
        private const string WhenTag = @"when";

        /// <summary>
        /// Repesentation of a tag.
        /// </summary>
        private const string CoordTag = @"coord";

        /// <summary>
        /// Default value.
        /// </summary>
        private const ExtrudeAltMode DefaultAltitudeMode = ExtrudeAltMode.ClampToGround;

        /// <summary>
        /// Unique name for this type - same string as in KML spec.
        /// </summary>
        internal new const string TrackName = @"Track";

        /// <summary>
        /// Altitude mode of this Track.
        /// </summary>
        private ExtrudeAltMode altitudeMode;

        /// <summary>
        /// List of times.
        /// </summary>
        private List<String> times;

        /// <summary>
        /// List of coords.
        /// </summary>
        private List<Coordinate> coords;

        /// <summary>
        /// Extended data of this Track.
        /// </summary>
        private ExtendedDataSection extendedData;

        /// <summary>
        /// Ctor.
        /// </summary>
        internal KmlTrack()
        {
            Coordinates = new List<String>();
            Timestamps = new List<Coordinate>();
        }

        /// <summary>
        /// Defines the tag name to use for this type
        /// </summary>
        protected override string Tag { get { return @"Track"; } }

        /// <summary>
        /// Altitude mode of this Track.
        /// </summary>
        public ExtrudeAltMode AltitudeMode { get { return altitudeMode; } set { altitudeMode = value; } }

        internal List<String> Coordinates
        {
            get { return times; }
            set { times = value; }
        }

        internal List<Coordinate> Timestamps
        {
            get { return coords; }
            set { coords = value; }
        }

        internal ExtendedDataSection ExtendedData
        {
            get { return extendedData; }
            set { extendedData = value; }
        }

        /// <summary>
        /// Reads this Track back from the KML representation.
        /// </summary>
        /// <param name="element"></param>
        protected internal override void ReadFromXElement(XElement element)
        {
            if (element == null)
                throw new ArgumentNullException(@"element");

            base.ReadFromXElement(element);

            Coordinates = new List<string>(); // times
            var altitudeModeLabel = XmlExtensions.GetStringValue(element, AltitudeModeTag);
            AltitudeMode = XmlExtensions.FindKeyByValue<ExtrudeAltMode>(ExtrudeAltModeLabels.Labels, altitudeModeLabel, DefaultAltitudeMode);
            foreach (string time in from k in XmlExtensions.WhereElementNamed(element, WhenTag).ToList() select (string)k ?? string.Empty)
                Coordinates.Add(XmlExtensions.TruncateTimestamp(time));
            IEnumerable<System.Xml.Linq.XElement> elements = XmlExtensions.WhereElementNamed(element, CoordTag).ToList();
            Timestamps = new List<Coordinate>(elements.Count()); // coords
            foreach (XElement el in elements)
            {
                Coordinate item = new Coordinate();
                item.Parse((string)el ?? string.Empty, true);
                Timestamps.Add(item);
            }

            XElement p = XmlExtensions.FindElement(element, StringLookup.Decrypt("", 58920));
            ExtendedData = new ExtendedDataSection();
            if (p != null)
                ExtendedData.LoadFromXml(p);
        }

        /// <summary>
        /// Converts this Track to its KML representation.
        /// </summary>
        /// <returns></returns>
        protected internal override XElement ToXElement()
        {
            var element = base.ToXElement();

            element.Add(new XElement(AltitudeModeTag, ExtrudeAltModeLabels.Labels[AltitudeMode]));
            foreach (var item in from k in Coordinates select k)
                element.Add(new XElement(WhenTag, item.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            foreach (var item in from k in Timestamps select k)
                element.Add(new XElement(CoordTag, item.Format()));
            if (ExtendedData != null)
                element.Add(new XElement(StringLookup.Decrypt("", 58920), ExtendedData.ToXml()));
            return element;
        }
    }
}
