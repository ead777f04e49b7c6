namespace IxdaVan
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    /// <summary>
    /// A KML geometry.
    /// </summary>
    internal abstract class KmlGeometry : KmlElement {
        /// <summary>
        /// Geometry XML element names.
        /// </summary>
        internal static readonly List<string> GeometryTags = new List<string> { StringLookup.Decrypt("", 62728), StringLookup.Decrypt("", 61104), StringLookup.Decrypt("", 59421), StringLookup.Decrypt("", 59853), StringLookup.Decrypt("", 58022), StringLookup.Decrypt("", 61400), StringLookup.Decrypt("", 61556) };

        /// <summary>
        /// Initializes a new instance of the <see cref="KmlGeometry"/> class.
        /// </summary>
        protected KmlGeometry()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="KmlGeometry" /> class
        /// based on the given XML element.
        /// </summary>
        /// <param name="element">The XML element from which to parse the geometry.</param>
        /// <returns>A geometry.</returns>
        internal static KmlGeometry ParseGeometry(XElement element)
        {
            if (element != null)
            {
                KmlGeometry overlay = null;

                if (element.IsElementNamed(StringLookup.Decrypt("", 62728)))
                {
                    overlay = new Point2();
                }
                else if (element.IsElementNamed(StringLookup.Decrypt("", 61104)))
                {
                    overlay = new LineString();
                }
                else if (element.IsElementNamed(StringLookup.Decrypt("", 59421)))
                {
                    overlay = new LinearRing();
                }
                else if (element.IsElementNamed(StringLookup.Decrypt("", 59853)))
                {
                    overlay = new PolygonElement();
                }
                else if (element.IsElementNamed(StringLookup.Decrypt("", 58022)))
                {
                    overlay = new MultiGeometry();
                }
                else if (element.IsElementNamed(StringLookup.Decrypt("", 61400)))
                {
                    overlay = new KmlTrack();
                }
                else if (element.IsElementNamed(StringLookup.Decrypt("", 61556)))
                {
                    overlay = new MultiTrack();
                }

                if (overlay != null)
                {
                    overlay.ReadFromXElement(element);

                    return overlay;
                }
            }

            return null;
        }
    }
}
