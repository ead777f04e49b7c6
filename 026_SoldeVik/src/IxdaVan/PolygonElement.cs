/*
 * Reads and writes a KML polygon geometry, adding extrusion flags, altitude mode and boundary
 * rings to the base geometry element. ReadFromXElement fills the properties from an element and
 * hands each boundary ring to a LinearRing to parse. ToXElement rebuilds the element from those
 * properties in a fixed order: base content, extrude, tessellate, optional altitude mode, outer
 * boundary, then each inner boundary. The two methods share state only through the properties.
 */
namespace IxdaVan
{
    using SoldeVik.Utils.Configurator.Configs;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    // http://code.google.com/apis/kml/documentation/kmlreference.html#polygon

    internal class PolygonElement : KmlGeometry, IExtrusionSettings, IEnableable
    {
        internal const string PolygonTagName = "Polygon";

        private const string LocalNameExtrude = "extrude";
        private const string LocalNameTessellate = "tessellate";
        private const string LocalNameAltitudeMode = "altitudeMode";
        private const string LocalNameOuterBoundary = "outerBoundaryIs";
        private const string LocalNameInnerBoundary = "innerBoundaryIs";
        /// <summary>
        /// Passed to FindKeyByValue as the value to use when the altitudeMode text maps to no key
        /// in ExtrudeAltModeLabels.
        /// </summary>
        private const ExtrudeAltMode DefaultExtrudeAltMode = ExtrudeAltMode.RelativeToGround;
        private bool extrude;
        private bool tessellate;
        private ExtrudeAltMode alt;
        private LinearRing outerBoundary;
        private List<LinearRing> innerBoundaries;

        internal PolygonElement()
        {
            // Starts with an empty list so ToXElement can loop over inner boundaries on an
            // instance that was never read.
            this.InnerBoundaries = new List<LinearRing>();
        }

        /// <summary>
        /// Overriden property that returns the name for the geometry XML element.
        /// </summary>
        protected override string Tag
        {
            get { return PolygonTagName; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to extrude lines to ground.
        /// </summary>
        public bool Extrude
        {
            get { return this.extrude; }
            set { this.extrude = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to tessellate lines.
        /// </summary>
        /// <value>A value indicating whether to tessellate lines.</value>
        public bool Tessellate
        {
            get { return this.tessellate; }
            set { this.tessellate = value; }
        }

        /// <summary>
        /// Gets or sets altitude mode.
        /// </summary>
        /// <value>Altitude mode.</value>
        public ExtrudeAltMode AltitudeMode
        {
            get { return this.alt; }
            set { this.alt = value; }
        }

        internal LinearRing OuterBoundary
        {
            get { return this.outerBoundary; }
            set { this.outerBoundary = value; }
        }

        internal List<LinearRing> InnerBoundaries
        {
            get { return this.innerBoundaries; }
            set { this.innerBoundaries = value; }
        }

        protected internal override void ReadFromXElement(XElement element)
        {
            // Check null arguments
            if (element == null)
            {
                throw new System.ArgumentNullException("element");
            }

            base.ReadFromXElement(element);

            // A missing extrude or tessellate child gives a null bool, which becomes false here.
            this.Extrude = XmlExtensions.GetBoolValue(element, LocalNameExtrude) ?? false;
            this.Tessellate = XmlExtensions.GetBoolValue(element, LocalNameTessellate) ?? false;

            string extrudeAltMode = XmlExtensions.GetStringValue(element, LocalNameAltitudeMode);
            this.AltitudeMode = XmlExtensions.FindKeyByValue(ExtrudeAltModeLabels.Labels, extrudeAltMode, DefaultExtrudeAltMode);

            // Only the first child of outerBoundaryIs is read as the ring, and First throws if
            // that element has no children.
            XElement outerBoundaryRing = XmlExtensions.FindElement(element, LocalNameOuterBoundary).Elements().First();
            this.OuterBoundary = new LinearRing();
            this.OuterBoundary.ReadFromXElement(outerBoundaryRing);

            // A fresh list replaces the old one, so reading a second element does not keep rings
            // from the first.
            this.InnerBoundaries = new List<LinearRing>();

            // Each innerBoundaryIs child adds one ring, taken from its first nested element, in
            // document order.
            using (IEnumerator<XElement> enumerator = XmlExtensions.WhereElementNamed(element, LocalNameInnerBoundary)
                .ToList().GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var nestedChild = enumerator.Current.Elements().First();
                    LinearRing ring = new LinearRing();
                    ring.ReadFromXElement(nestedChild);
                    this.InnerBoundaries.Add(ring);
                }
            }
        }

        protected internal override XElement ToXElement()
        {
            var parent = base.ToXElement();
            // XElement writes a bool as its text, so true becomes "true", unlike PolyStyle, which
            // writes 1 or 0.
            parent.Add(new XElement(LocalNameExtrude, this.Extrude));
            parent.Add(new XElement(LocalNameTessellate, this.tessellate));

            // The mode is written only when it differs from the enum's zero value, so a polygon
            // set to that value gets no altitudeMode child.
            if (this.AltitudeMode != default(ExtrudeAltMode))
            {
                string extrudeAltMode = ExtrudeAltModeLabels.Labels[this.AltitudeMode];
                parent.Add(new XElement(LocalNameAltitudeMode, extrudeAltMode));
            }

            XElement outerBoundaryElement = new XElement(LocalNameOuterBoundary);
            // OuterBoundary must be set before this call, because its element is built
            // unconditionally.
            outerBoundaryElement.Add(this.OuterBoundary.ToXElement());
            parent.Add(outerBoundaryElement);

            // Each inner ring gets its own innerBoundaryIs wrapper, in list order, matching the
            // shape that ReadFromXElement expects.
            foreach (var ib in this.InnerBoundaries)
            {
                XElement p = new XElement(LocalNameInnerBoundary);
                p.Add(ib.ToXElement());
                parent.Add(p);
            }
            
            return parent;
        }
    }
}
