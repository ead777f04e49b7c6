using System;
using System.Globalization;
using System.Xml.Linq;
namespace IxdaVan
{
    /// <summary>
    ///     Represents a Google KML LatLonBox Object.
    /// </summary>
    internal class LatLonBox
    {
        internal const string ElementName = "LatLonBox";

        // double >= -90 and <= 90. Units are decimal degrees.
        private const string NorthLocal = "north";

        // double >= -90 and <= 90. Units are decimal degrees.
        private const string SouthLocal = "south";

        // double >= -180 and <= 180. Units are decimal degrees.
        private const string EastLocal = "east";

        // double >= -180 and <= 180. Units are decimal degrees.
        private const string WestLocal = "west";

        // double >= -180 and <= 180. Units are decimal degrees.
        // default of 0 (north)
        private const string RotationLocal = "rotation";
        private double north;

        private double south;

        private double east;

        private double west;

        private double rotation;

        /// <summary>
        ///     <para>north</para>
        ///     <para>Value: double ≥ -90 and ≤ 90 (in decimal degrees)</para>
        ///     <para>Specifies the latitude of the north edge of the bounding box.</para>
        /// </summary>
        internal double North
        {
            get { return north; }
            set { north = value; }
        }

        /// <summary>
        ///     <para>south</para>
        ///     <para>Value: double ≥ -90 and ≤ 90 (in decimal degrees)</para>
        ///     <para>Specifies the latitude of the south edge of the bounding box.</para>
        /// </summary>
        internal double South
        {
            get { return south; }
            set { south = value; }
        }

        /// <summary>
        ///     <para>east</para>
        ///     <para>Value: double ≥ -180 and ≤ 180 (in decimal degrees)</para>
        ///     <para>Specifies the longitude of the east edge of the bounding box.</para>
        /// </summary>
        internal double East
        {
            get { return east; }
            set { east = value; }
        }

        /// <summary>
        ///     <para>west</para>
        ///     <para>Value: double ≥ -180 and ≤ 180 (in decimal degrees)</para>
        ///     <para>
        ///         Specifies the longitude of the west edge of the bounding box.
        ///     </para>
        /// </summary>
        internal double West
        {
            get { return west; }
            set { west = value; }
        }

        /// <summary>
        ///     <para>rotation</para>
        ///     <para>Value: double ≥ -180 and ≤ 180 (in decimal degrees)</para>
        ///     <para>Specifies a rotation of the overlay about its center.</para>
        ///     <para>Positive rotations are counterclockwise.</para>
        /// </summary>
        internal double Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }


        /// <summary>
        ///     Reads the <see cref="LatLonBox" />, <see cref="LatLonBox" />.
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

            var north = element.GetDoubleValue(NorthLocal);
            var south = element.GetDoubleValue(SouthLocal);
            var east = element.GetDoubleValue(EastLocal);
            var west = element.GetDoubleValue(WestLocal);

            if (!north.HasValue || !south.HasValue || !east.HasValue || !west.HasValue)
                throw new ApplicationException();

            North = north.Value;
            South = south.Value;
            East = east.Value;
            West = west.Value;

            var rotation = element.GetDoubleValue(RotationLocal);

            Rotation = rotation.HasValue ? rotation.Value : 0;
        }

        /// <summary>
        ///     Writes the <see cref="LatLonBox" />.
        /// </summary>
        /// <returns>
        /// The <see cref="XElement"/>.
        /// </returns>
        /// <seealso cref="XElement" />
        protected internal XElement ToXml()
        {
            var element =
                new XElement(ElementName);

            element.Add(new XElement(NorthLocal, North.ToString("##0.0########", CultureInfo.InvariantCulture)));

            element.Add(new XElement(SouthLocal, South.ToString("##0.0########", CultureInfo.InvariantCulture)));

            element.Add(new XElement(EastLocal, East.ToString("##0.0########", CultureInfo.InvariantCulture)));

            element.Add(new XElement(WestLocal, West.ToString("##0.0########", CultureInfo.InvariantCulture)));

            if (Math.Abs(Rotation - 0d) > double.Epsilon)
                element.Add(new XElement(RotationLocal, Rotation.ToString("##0.0########", CultureInfo.InvariantCulture)));

            return element;
        }
    }
}
