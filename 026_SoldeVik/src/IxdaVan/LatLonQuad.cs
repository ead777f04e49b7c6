using System;
using System.Xml.Linq;
namespace IxdaVan
{
    /// <summary>
    ///     Represents a Google KML LatLonQuad Object.
    /// </summary>
    internal class LatLonQuad
    {
        internal const string ElementName = "LatLonQuad";

        private CoordinateList coordinates;


        /// <summary>
        ///     <para>coordinates</para>
        ///     <para>Decimal "valued" coordinates: <c>lon,lat[,alt]</c></para>
        /// </summary>
        internal CoordinateList Coordinates
        {
            get { return coordinates; }
            set { coordinates = value; }
        }

        /// <summary>
        ///     Reads the <see cref="LatLonQuad" />, <see cref="LatLonQuad" />.
        /// </summary>
        /// <param name="element">
        ///     The <see cref="XElement" /> being read.
        /// </param>
        /// <seealso cref="XElement" />

        protected internal void FromXml(XElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            var coordVal = element.GetStringValue("coordinates");

            Coordinates = new CoordinateList();
            Coordinates.ParseCoordinates(coordVal);
        }

        /// <summary>
        ///     Writes the <see cref="LatLonQuad" />.
        /// </summary>
        /// <returns>
        /// The <see cref="XElement"/>.
        /// </returns>
        /// <seealso cref="XElement" />
        protected internal XElement ToXml()
        {
            var element =
                new XElement(ElementName);

            var coordsVal = Coordinates.FormatCoordinates();

            element.Add(new XElement("coordinates", coordsVal));

            return element;
        }
    }
}
