/*
 * Defines file extension names with no leading dot, plus helpers that compare and append
 * extensions regardless of leading dots, surrounding whitespace and letter case. TrimExtension is
 * the normalisation that Equals, the nested comparer and AppendExtension all rely on. Because the
 * comparer follows the same rules as Equals, it can key sets or dictionaries so that ".SHP", "shp"
 * and " Shp" count as one entry.
 */
using System;
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Utilities
{
    public static class FileExtensions
    {
        /// <summary>
        /// The constants hold bare extensions, while Path.GetExtension returns the dot as well.
        /// Compare the two through Equals or the comparer, not with plain string equality.
        /// </summary>
        public const string Txt = "txt";
        public const string Csv = "csv";

        public const string Xsl = "xsl";
        public const string Xslt = "xslt";

        public const string Html = "html";

        public const string Xlsx = "xlsx";
        public const string Xls = "xls";

        public const string Shp = "shp";
        public const string Dbf = "dbf";
        public const string Gdb = "gdb";
        public const string Mdb = "mdb";
        public const string Sdc = "sdc";
        public const string Dxf = "dxf";
        public const string Dwg = "dwg";
        public const string Sde = "sde";
        public const string Kml = "kml";
        public const string Kmz = "kmz";
        public const string Las = "las";
        public const string ZLas = "zlas";
        public const string Lasd = "lasd";
        public const string Lyr = "lyr";
        public const string Mxd = "mxd";
        public const string Mxt = "mxt";
        public const string Mpk = "mpk";
        public const string Img = "img";

        public const string Rtf = "rtf";

        public const string Tif = "tif";
        public const string Tiff = "tiff";
        public const string Png = "png";
        public const string Jpg = "jpg";
        public const string Jpeg = "jpeg";

        public const string Python = "py";

        public const string Xml = "xml";
        public const string Atom = "atom";
        public const string Gpx = "gpx";

        public static class ArcGISPro
        {
            public const string Lyrx = "lyrx";
            public const string Lpkx = "lpkx";
            public const string Mapx = "mapx";
            public const string Mpkx = "mpkx";
        }

        public sealed class FileExtensionEqualityComparer : IEqualityComparer<string>
        {
            public bool Equals(string x, string y)
            {
                return FileExtensions.Equals(x, y);
            }

            public int GetHashCode(string obj)
            {
                // Hashes the trimmed value with the same invariant ignore-case rule that Equals
                // uses, so equal extensions always get equal hashes; null hashes to 0.
                return obj == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(FileExtensions.TrimExtension(obj));
            }
        }

        public static bool Equals(string extension1, string extension2)
        {
            // Null stays null, so two nulls are equal and null never equals a non-null extension.
            // For example, ".TIF" trims to "TIF" and " tif" trims to "tif", and the two compare
            // equal ignoring case.
            if (extension1 != null) extension1 = TrimExtension(extension1);
            if (extension2 != null) extension2 = TrimExtension(extension2);
            return string.Equals(extension1, extension2, StringComparison.InvariantCultureIgnoreCase);
        }

        public static string AppendExtension(this string path, string extension)
        {
            if (path == null)
                throw new ArgumentNullException("path");

            if (extension == null)
                throw new ArgumentNullException("extension");

            // Example: "map" with ".lyrx" gives "map.lyrx". An existing extension on the path is
            // kept, so "a.txt" with "csv" gives "a.txt.csv".
            return path + "." + TrimExtension(extension);
        }

        public static string TrimExtension(this string extension)
        {
            // Whitespace is trimmed before dots, so " ..shp " becomes "shp". Trailing dots and
            // inner spaces stay, and a null argument throws NullReferenceException from Trim.
            return extension.Trim().TrimStart('.');
        }
    }
}
