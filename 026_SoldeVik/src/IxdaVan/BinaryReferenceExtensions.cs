/*
 * Decodes Base64 payloads of CIM binary references into either integers, by splitting the UTF-8
 * text, or ArcObjects geometries built by the geometry environment's factory. The geometry path
 * logs any failure and returns null.
 */
using System;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.Utils.AL;

using SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM;
using ESRI.ArcGIS.Framework;

namespace IxdaVan
{
    static class BinaryReferenceExtensions
    {
        /// <summary>
        /// Gets the integers contained in this binary data.
        /// </summary>
        /// <param name="bits"></param>
        /// <returns></returns>
        internal static int[] ParseIntArray(this CIMBinaryReference bits)
        {
            byte[] data = Convert.FromBase64String(bits.Data);

            return ParseIntArray(Encoding.UTF8.GetString(data));
        }
        private static int[] ParseIntArray(string byteFormatString)
        {
            // Splits on the 0x1A character, drops the text before the first separator and the
            // first three characters of each piece, then parses the rest. Empty input gives an
            // empty array, while a shorter or non-numeric piece throws.
            return byteFormatString
                .Split(new char[] { (char)0x1A })
                .Skip(1)
                .Select(x => x.Substring(3))
                .Select(x => Convert.ToInt32(x))
                .ToArray();
        }


        /// <summary>
        /// Gets the geometry contained in this binary reference.
        /// </summary>
        /// <param name="bits"></param>
        /// <returns></returns>
        internal static IGeometry ToGeometry(this CIMBinaryReference bits)
        {
            IGeometry g = null;
            try
            {
                byte[] data = Convert.FromBase64String(bits.Data);

                IGeometryFactory geomFactory = (IGeometryFactory)GeometryUtils.GetGeometryEnvironment();

                int len = data.Length;
                // An empty payload makes data[0] throw, which the catch below turns into a null
                // result.
                geomFactory.CreateGeometry(ref len, ref data[0], out g);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "");
            }

            return g;
        }
    }
}
