namespace IxdaVan
{
    using System;
    using System.Xml.Linq;

    // http://code.google.com/apis/kml/documentation/kmlreference.html#polystyle

    /// <summary>
    /// Class that represents the KML polygon style tag.
    /// </summary>
    internal class PolyStyle : ColorStyle, IEquatable<PolyStyle>
    {
        /// <summary>
        /// Polygon style XML tag name.
        /// </summary>
        internal const string PolyStyleTagName = "PolyStyle";

        private const string LocalNameFill = "fill";
        private const string LocalNameOutline = "outline";

        private bool? fill;
        private bool? outline;

        /// <summary>
        /// Initializes a new instance of the <see cref="PolyStyle"/> class.
        /// </summary>
        public PolyStyle()
            : base()
        {
        }

        internal bool? Fill
        {
            get { return this.fill; }
            set { this.fill = value; }
        }

        internal bool? Outline
        {
            get { return this.outline; }
            set { this.outline = value; }
        }

        /// <summary>
        /// Overridden property that returns the Polygon Style XML element name.
        /// </summary>
        protected override string Tag
        {
            get { return PolyStyleTagName; }
        }

        /// <summary>
        /// Sets up the instance properties based on configuration stored in the supplied XML element.
        /// </summary>
        /// <param name="element">XML element containing polygon style element name.</param>
        protected internal override void ReadFromXElement(XElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            base.ReadFromXElement(element);

            this.Fill = XmlExtensions.GetBoolValue(element, LocalNameFill);
            this.Outline = XmlExtensions.GetBoolValue(element, LocalNameOutline);
        }

        /// <summary>
        /// Returns an XML representation of the polygon style for the the current instance. 
        /// </summary>
        /// <returns>An XML element representing the feature polygon style for the current instance.</returns>
        protected internal override XElement ToXElement()
        {
            XElement element = base.ToXElement();

            bool fill = this.Fill.HasValue ? this.Fill.Value : true;
            element.Add(new XElement(LocalNameFill, fill ? 1 : 0));

            bool outline = this.Outline.HasValue ? this.Outline.Value : true;
            element.Add(new XElement(LocalNameOutline, outline ? 1 : 0));

            return element;
        }

        internal bool HasExplicitValue()
        {
            return (this.Color == null) || !this.Fill.HasValue || !this.Outline.HasValue;
        }

        internal void MergeFrom(PolyStyle defaultPolyStyle)
        {
            if (this.Color == null)
            {
                this.Color = defaultPolyStyle.Color;
            }

            if (!this.Fill.HasValue)
            {
                this.Fill = defaultPolyStyle.Fill;
            }

            if (!this.Outline.HasValue)
            {
                this.Outline = defaultPolyStyle.Outline;
            }
        }

        /// <summary>
        /// Compares the current instance with another <see cref="PolyStyle"/> object.
        /// </summary>
        /// <param name="other">A <see cref="PolyStyle"/> object to compare to this instance.</param>
        /// <returns>True if the current object is equal to the other parameter; otherwise, false.</returns>
        public bool Equals(PolyStyle other)
        {
            if (other == null)
            {
                return false;
            }

            // Save for cleaner syntax below
            bool fill = this.Fill.HasValue ? this.Fill.Value : true;
            bool otherFill = other.Fill.HasValue ? other.Fill.Value : true;
            bool outline = this.Outline.HasValue ? this.Outline.Value : true;
            bool otherOutline = other.Outline.HasValue ? other.Outline.Value : true;

            return (((this.Color == other.Color)
                   || ((this.Color != null) && this.Color.Equals(other.Color)))
                   && (fill.Equals(otherFill))
                   && (outline.Equals(otherOutline)));
        }
    }
}
