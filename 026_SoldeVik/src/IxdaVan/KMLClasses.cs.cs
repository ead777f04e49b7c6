/*
 * These classes convert KML elements (links, multi-geometries, multi-tracks, network links,
 * overlays and style map pairs) to and from LINQ to XML trees. Every class reads in an overridden
 * ReadFromXElement that first lets the base class read shared content, then pulls its own children
 * through XmlExtensions helpers. Writing goes through ToXElement: the base builds the element and
 * each class appends its own children. Nested objects are read and written through their own
 * ReadFromXElement and ToXElement, so a tree is processed the same way at every level.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using SoldeVik.Utils;
using SoldeVik.Utils.Configurator.Configs;

namespace IxdaVan
{
    #region KmlLink

    /// <summary>
    /// Holds the href of a KML Link element. NetworkLink also uses this class to read a Url
    /// element, but Tag is fixed, so writing such an object produces a Link element.
    /// </summary>
    internal class KmlLink : KmlElement {
        private string _Href;

        public KmlLink(){}

        internal KmlLink(string aElementText)
            : base(aElementText){}

        #region Properties

        protected override string Tag {
            get { return "Link"; }
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Name of the child element that carries Href, used for both reading and writing.
        /// </summary>
        private const string _HrefKeyword = "href";
        internal const string LinkElementName = "Link";
        internal const string UrlElementName = "Url";

        /// <summary>
        ///     The URI of the resource to be fetched.
        /// </summary>
        internal string Href {
            get { return _Href; }
            set { _Href = value; }
        }

        #endregion

        #region Public Methods

        protected internal override void ReadFromXElement(XElement aElement)
        {
            if (aElement == null) throw new ArgumentNullException("aElement");
            base.ReadFromXElement(aElement);
            // Href takes whatever GetStringValue returns for the href child, with no further
            // checks.
            Href = XmlExtensions.GetStringValue(aElement, _HrefKeyword);
        }

        protected internal override XElement ToXElement()
        {
            var retVal = base.ToXElement();
            // A null Href is left out, so no empty href child is written.
            if (Href != null)
                retVal.Add(new XElement(_HrefKeyword, Href));
            return retVal;
        }

        #endregion
    }

    #endregion

    #region MultiGeometry

    /// <summary>
    /// Holds a flat list of child geometries of any kind listed in KmlGeometry.GeometryTags.
    /// </summary>
    internal class MultiGeometry : KmlGeometry
    {
        internal const string MultiGeometryElementName = "MultiGeometry";
        private List<KmlGeometry> _Geometries;

        internal MultiGeometry()
        {
            Geometries = new List<KmlGeometry>();
        }

        /// <summary>
        /// The given list is stored as is, so later reads append to the caller's list and the
        /// caller sees those additions.
        /// </summary>
        internal MultiGeometry(List<KmlGeometry> aGeometries)
        {
            Geometries = aGeometries;
        }

        #region Properties

        protected override string Tag {
            get { return MultiGeometryElementName; }
        }

        internal List<KmlGeometry> Geometries {
            get { return _Geometries; }
            set { _Geometries = value; }
        }

        #endregion

        #region Public Methods

        protected internal override void ReadFromXElement(XElement aElement)
        {
            if (aElement == null) throw new ArgumentNullException("aElement");

            base.ReadFromXElement(aElement);
            // Unlike MultiTrack, reading appends to the current list instead of replacing it, so
            // reading into a populated object keeps its earlier geometries.
            if (aElement.HasElements) {
                // Only children whose names appear in GeometryTags are considered. ToList takes a
                // snapshot before parsing begins.
                foreach (var geomShape in XmlExtensions.WhereElementAmong(aElement, KmlGeometry.GeometryTags).ToList())
                {
                    var geometry = KmlGeometry.ParseGeometry(geomShape);
                    // Children that ParseGeometry cannot turn into a geometry (null) are skipped,
                    // not reported.
                    if (geometry != null)
                        Geometries.Add(geometry);
                }
            }

        }

        protected internal override XElement ToXElement()
        {
            var retVal = base.ToXElement();
            // Children are written in list order, which matches the order they were read in.
            foreach (var geometry in Geometries)
            {
                retVal.Add(geometry.ToXElement());
            }
            return retVal;
        }

        #endregion
    }

    #endregion

    #region MultiTrack

    internal class MultiTrack : KmlGeometry
    {
        private const string altitudeModeKeyword = "altitudeMode";
        private const string interpolateKeyword = "interpolate";

        /// <summary>
        /// Used when altitudeMode is missing or its text matches no entry in
        /// ExtrudeAltModeLabels.Labels.
        /// </summary>
        private const ExtrudeAltMode DEFAULT_ALTMODE = ExtrudeAltMode.ClampToGround;
        internal const string MultiTrackElementName = "MultiTrack";

        private ExtrudeAltMode _AltitudeMode;
        private bool _Interpolate;
        private List<KmlTrack> _Tracks;

        internal MultiTrack()
        {
            Tracks = new List<KmlTrack>();
        }


        #region Properties

        protected override string Tag {
            get { return MultiTrackElementName; }
        }

        public ExtrudeAltMode AltitudeMode {
            get { return _AltitudeMode; }
            set { _AltitudeMode = value; }
        }

        internal bool Interpolate {
            get { return _Interpolate; }
            set { _Interpolate = value; }
        }

        internal List<KmlTrack> Tracks
        {
            get { return _Tracks; }
            set { _Tracks = value; }
        }

        #endregion

        #region Public Methods

        protected internal override void ReadFromXElement(XElement aElement)
        {
            if (aElement == null) throw new ArgumentNullException("aElement");

            base.ReadFromXElement(aElement);
            var altModeString = XmlExtensions.GetStringValue(aElement, altitudeModeKeyword);
            var interpolate = XmlExtensions.GetBoolValue(aElement, interpolateKeyword);

            // FindKeyByValue does a reverse lookup from the label text to the enum value and falls
            // back to ClampToGround.
            AltitudeMode = XmlExtensions.FindKeyByValue(ExtrudeAltModeLabels.Labels, altModeString, DEFAULT_ALTMODE);
            // A missing or unparsable interpolate value reads as false.
            Interpolate = (interpolate.HasValue ? interpolate.Value : false);

            // The list is replaced on each read, so reading twice does not duplicate tracks.
            Tracks = new List<KmlTrack>();
            // Only direct matches named "Track" become KmlTrack objects. Other children are
            // ignored here.
            foreach (var trackElement in XmlExtensions.WhereElementNamed(aElement, "Track").ToList())
            {
                var track = new KmlTrack();
                track.ReadFromXElement(trackElement);
                Tracks.Add(track);
            }

        }

        protected internal override XElement ToXElement()
        {
            var retVal = base.ToXElement();

            // The indexer requires AltitudeMode to have an entry in Labels. altitudeMode is always
            // written, even when it holds the default.
            var altitudeModeString = ExtrudeAltModeLabels.Labels[AltitudeMode];
            retVal.Add(new XElement(altitudeModeKeyword, altitudeModeString));
            // Written as a number. For example, Interpolate true gives
            // <interpolate>1</interpolate> and false gives 0.
            retVal.Add(new XElement(interpolateKeyword, (Interpolate ? 1 : 0)));
            
            foreach (var Track in Tracks)
            {
                retVal.Add(Track.ToXElement());
            }
            
            return retVal;
        }

        #endregion
    }

    #endregion

    #region NetworkLink

    internal class NetworkLink : KmlFeature
    {
        internal const string NetworkLinkElementName = "NetworkLink";
        private KmlLink _Link;

        internal NetworkLink()
        {
        }

        /// <summary>
        /// Copies the shared KmlFeature state through the base constructor. Link is left unset.
        /// </summary>
        internal NetworkLink(KmlFeature aOther) : base(aOther)
        {
        }

        #region Properties

        protected override string Tag {
            get { return NetworkLinkElementName; }
        }

        internal KmlLink Link {
            get { return _Link; }
            set { _Link = value; }
        }

        #endregion

        #region Public Methods

        protected internal override void ReadFromXElement(XElement aElement)
        {
            if (aElement == null) throw new ArgumentNullException("aElement");
            base.ReadFromXElement(aElement);
            // The Link child is tried first and Url second. Link ends up null if neither is
            // present.
            var link = XmlExtensions.GetXMLModelFromXElement<KmlLink>(aElement, KmlLink.LinkElementName);
            if (link == null)
                link = XmlExtensions.GetXMLModelFromXElement<KmlLink>(aElement, KmlLink.UrlElementName);

            Link = link;
        }

        protected internal override XElement ToXElement()
        {
            var retVal = base.ToXElement();

            // Link must be set before writing, because its ToXElement is called unconditionally.
            retVal.Add(Link.ToXElement());

            return retVal;
        }

        #endregion
    }

    #endregion

    #region Overlay

    /// <summary>
    /// Adds the color, draw order and icon that are common to overlay features.
    /// </summary>
    internal abstract class Overlay : KmlFeature
    {
        private const string colorKeyword = "color";
        private const string drawOrderKeyword = "drawOrder";

        protected Overlay(){}

        protected Overlay(KmlFeature aOther) : base(aOther){}

        #region Properties

        internal ColorStyle.KmlColor Color { get; set; }        
        internal int DrawOrder { get; set; }

        internal Icon Icon { get; set; }

        #endregion

        #region Public Methods

        protected internal override void ReadFromXElement(XElement aElement)
        {
            if (aElement == null) throw new ArgumentNullException("aElement");

            base.ReadFromXElement(aElement);
            var colorString = XmlExtensions.GetStringValue(aElement, colorKeyword);
            // When color is absent or empty, Color keeps its current value, which is null on a
            // fresh object, and ToXElement then omits it.
            if (!string.IsNullOrEmpty(colorString))
            {
                Color = new ColorStyle.KmlColor();
                Color.ParseHex(colorString);
            }
            var drawOrder = XmlExtensions.GetIntValue(aElement, drawOrderKeyword);
            // A missing drawOrder reads as 0. ToXElement always writes the value back, including
            // 0.
            DrawOrder = (drawOrder.HasValue ? drawOrder.Value : 0);

            Icon = XmlExtensions.GetXMLModelFromXElement<Icon>(aElement, "Icon");
        }

        protected internal override XElement ToXElement()
        {
            var retVal = base.ToXElement();
            if (Color != null)
            {
                retVal.Add(new XElement(colorKeyword, Color.ToHexString()));
            }
            retVal.Add(new XElement(drawOrderKeyword, DrawOrder));
            // Icon must be set before writing, because its ToXElement is called without a null
            // check.
            retVal.Add(Icon.ToXElement());
            return retVal;
        }

        #endregion
    }

    #endregion

    #region StyleMapPair

    /// <summary>
    /// One entry of a style map. It pairs a normal or highlight key with either a style URL or an
    /// inline Style, or both.
    /// </summary>
    internal class StyleMapPair : KmlElement
    {
        internal const string PairElementName = "Pair";
        private const string keyKeyword = "key";
        private const string styleUrlKeyword = "styleUrl";
        /// <summary>
        /// Used when the key child is missing or its text is neither "normal" nor "highlight".
        /// </summary>
        private const StyleMapKey DEFAULT_KEY = StyleMapKey.Normal;

        internal StyleMapPair(){}

        internal StyleMapPair(string aElementText) : base(aElementText){}

        #region Internal Properties

        internal StyleMapKey Key { get; set; }

        internal string StyleUrl { get; set; }

        internal StyleDefinition Style { get; set; }

        #endregion

        #region Properties

        protected override string Tag {
            get { return PairElementName; }
        }

        #endregion

        #region Public Methods

        protected internal override void ReadFromXElement(XElement aElement)
        {
            if (aElement == null) throw new ArgumentNullException("aElement");
            base.ReadFromXElement(aElement);

            var keyString = XmlExtensions.GetStringValue(aElement, keyKeyword);

            // Reverse lookup in KeyStrings. For example, "highlight" gives Highlight and "hover"
            // gives Normal.
            Key = XmlExtensions.FindKeyByValue(KeyStrings, keyString, DEFAULT_KEY);
            StyleUrl = XmlExtensions.GetStringValue(aElement, styleUrlKeyword);
            Style = XmlExtensions.GetXMLModelFromXElement<StyleDefinition>(aElement, "Style");

            // A pair with neither a styleUrl nor an inline Style is rejected with an
            // ApplicationException. ToXElement enforces the same rule before writing.
            if (string.IsNullOrEmpty(StyleUrl) && Style == null)
                throw new ApplicationException();
        }

        protected internal override XElement ToXElement()
        {
            var retVal = base.ToXElement();

            if (string.IsNullOrEmpty(StyleUrl) && Style == null)
                throw new ApplicationException();

            // The key is written by its KML label, so Highlight becomes <key>highlight</key>.
            retVal.Add(new XElement(keyKeyword, KeyStrings[Key]));

            // Both styleUrl and Style are written when both are present. The key always comes
            // first.
            if (!string.IsNullOrEmpty(StyleUrl))
                retVal.Add(new XElement(styleUrlKeyword, StyleUrl));

            if (Style != null)
            {
                retVal.Add(Style.ToXElement());
            }            

            return retVal;
        }

        #endregion

        #region KeyStrings

        /// <summary>
        /// Maps each key to its KML label. It is used forward when writing and in reverse (through
        /// FindKeyByValue) when reading.
        /// </summary>
        private static readonly Dictionary<StyleMapKey, string> KeyStrings = new Dictionary<StyleMapKey, string>
        {
            {StyleMapKey.Normal, "normal"},
            {StyleMapKey.Highlight, "highlight"}
        };

        internal enum StyleMapKey { Normal = 0, Highlight = 1 }

        #endregion
    } 

    #endregion
}
