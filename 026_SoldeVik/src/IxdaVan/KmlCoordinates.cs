/*
 * Parses and formats KML coordinate text. Coordinate turns one tuple such as "1.5,2.5,10" into X,
 * Y and Z. CoordinateList splits a whitespace-separated run of tuples into one Coordinate each,
 * and FormatCoordinates joins their formatted forms back with single spaces.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
    internal class Coordinate
    {
        /// <summary>
        /// Parse sets this flag and Format reads it to pick the separator, so Format follows the
        /// mode of the last Parse.
        /// </summary>
        private bool latitudeLongitude = false;
        private double x;
        private double y;
        private double z;

        internal double X
        {
            get { return x; }
            set { x = value; }
        }

        internal double Y
        {
            get { return y; }
            set { y = value; }
        }

        internal double Z
        {
            get { return z; }
            set { z = value; }
        }

        /// <summary>
        /// With the flag false the text is split on commas, otherwise on spaces, and fewer than two
        /// parts throws ArgumentException. Invariant culture is used, so "1.5,2.5" gives X=1.5 and
        /// Y=2.5 and leaves Z at 0 on a new instance. A part that fails to parse leaves its
        /// component unchanged. Z is read only when there are exactly three parts, so with four
        /// parts Z is ignored.
        /// </summary>
        internal void Parse(string text, bool latitudeLongitude = false)
        {
            if (text == null)
                throw new ArgumentNullException(StringLookup.Decrypt("", 61970));

            this.latitudeLongitude = latitudeLongitude;

            string[] coordinates = (latitudeLongitude ? text.Split(' ') : text.Split(','));
            if (coordinates == null || coordinates.Length < 2)
                throw new ArgumentException(text, StringLookup.Decrypt("", 61970));

            CultureInfo culture = CultureInfo.InvariantCulture;
            double result;

            if (double.TryParse(coordinates[0], NumberStyles.Any, culture, out result))
                X = result;

            if (double.TryParse(coordinates[1], NumberStyles.Any, culture, out result))
                Y = result;

            if (coordinates.Length == 3 && double.TryParse(coordinates[2], NumberStyles.Any, culture, out result))
                Z = result;
        }

        internal string Format()
        {
            // All three components are always written, so a two-part input comes back with a
            // trailing 0.
            return (latitudeLongitude ? string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", X, Y, Z) :
                string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", X, Y, Z));
        }
    }

    internal class CoordinateList
    {
        #region Constants

        internal const string CoordinatesElementName = "coordinates";

        #endregion

        #region Constructors

        internal CoordinateList()
        {
        }

        #endregion

        #region Properties

        internal List<Coordinate> Coordinates { get; set; }

        #endregion

        #region KmlObject

        internal void ParseCoordinates(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;

            // Line breaks become spaces, so tuples split across lines separate like those on one
            // line. Null or empty text returns without touching Coordinates.
            string convertedText = System.Text.RegularExpressions.Regex.Replace(text, @"[\r\n]", " ");
            string[] allCoordinates = convertedText.Split(' ');
            if (allCoordinates == null || allCoordinates.Length == 0)
                throw new ArgumentException(text, StringLookup.Decrypt("", 61970));

            Coordinates = new List<Coordinate>(allCoordinates.Length);

            int i = 0;
            while (i < allCoordinates.Length)
            {
                string coordinate = allCoordinates[i];
                // Repeated spaces produce empty tokens, which are skipped. Each tuple is parsed in
                // comma mode, and one that throws is logged and skipped, so "1,2 3,4,5 6" yields
                // two coordinates and logs an error for "6".
                if (!string.IsNullOrEmpty(coordinate.Trim()))
                {
                    try
                    {
                        var cods = new Coordinate();
                        cods.Parse(coordinate);
                        Coordinates.Add(cods);
                    }
                    catch (ArgumentException argEx)
                    {
                        Logger.Error(argEx);
                    }
                }
                i++;
            }
        }

        internal string FormatCoordinates()
        {
            StringBuilder builder = new StringBuilder();

            if (Coordinates != null)
            {
                foreach (var coordinate in Coordinates)
                {
                    if (builder.Length > 0)
                        builder.Append(' ');

                    builder.Append(coordinate.Format());
                }
            }

            return builder.ToString();
        }

        #endregion
    }
}
