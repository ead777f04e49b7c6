/*
 * Turns ArcObjects values into display strings through four extension overloads that all share the
 * name Tostring, so the receiver type picks the overload: geometry type, spatial reference,
 * envelope and bool. Every text piece comes from the resource table or from StringLookup.blr
 * rather than literals. The spatial reference and envelope overloads return an empty string
 * instead of throwing when there is nothing to format. The overloads share no state and can be
 * called in any order.
 */
using System.Text;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using JetBrains.Annotations;

namespace SoldeVik.Utils.AL
{
    /// <summary>
    /// Provides extension methods for common data types.
    /// </summary>
    [PublicAPI]
    public static class TypeUtils
    {
        /// <summary>
        /// Returns the name of the geometry type of the geometry object as a string. e.g. 'Polyline'.
        /// </summary>
        /// <param name="geometryType"> The type of the geometry. </param>
        [NotNull]
        public static string Tostring(this esriGeometryType geometryType)
        {
            // Each listed enumeration member maps to its own fixed string, so adding a geometry
            // type here only needs a new case and a resource entry.
            switch (geometryType)
            {
                case esriGeometryType.esriGeometryNull:
                    return StringLookup.blr("", 60285);
                case esriGeometryType.esriGeometryAny:
                    return SoldeVik.Utils.Properties.Resources.bR;
                case esriGeometryType.esriGeometryBag:
                    return SoldeVik.Utils.Properties.Resources.bS;
                case esriGeometryType.esriGeometryBezier3Curve:
                    return SoldeVik.Utils.Properties.Resources.bT;
                case esriGeometryType.esriGeometryCircularArc:
                    return SoldeVik.Utils.Properties.Resources.bU;
                case esriGeometryType.esriGeometryEllipticArc:
                    return SoldeVik.Utils.Properties.Resources.bW;
                case esriGeometryType.esriGeometryEnvelope:
                    return StringLookup.blr("", 63280);
                case esriGeometryType.esriGeometryLine:
                    return SoldeVik.Utils.Properties.Resources.bX;
                case esriGeometryType.esriGeometryMultiPatch:
                    return SoldeVik.Utils.Properties.Resources.bY;
                case esriGeometryType.esriGeometryMultipoint:
                    return SoldeVik.Utils.Properties.Resources.bZ;
                case esriGeometryType.esriGeometryPath:
                    return SoldeVik.Utils.Properties.Resources.ca;
                case esriGeometryType.esriGeometryPoint:
                    return SoldeVik.Utils.Properties.Resources.cb;
                case esriGeometryType.esriGeometryPolygon:
                    return SoldeVik.Utils.Properties.Resources.cc;
                case esriGeometryType.esriGeometryPolyline:
                    return SoldeVik.Utils.Properties.Resources.cd;
                case esriGeometryType.esriGeometryRay:
                    return SoldeVik.Utils.Properties.Resources.ce;
                case esriGeometryType.esriGeometryRing:
                    return SoldeVik.Utils.Properties.Resources.cf;
                case esriGeometryType.esriGeometrySphere:
                    return SoldeVik.Utils.Properties.Resources.cg;
                case esriGeometryType.esriGeometryTriangleStrip:
                    return SoldeVik.Utils.Properties.Resources.ch;
                case esriGeometryType.esriGeometryTriangleFan:
                    return SoldeVik.Utils.Properties.Resources.ci;
                // Any value without its own case, such as a cast integer outside the listed
                // members, gets this one shared default string.
                default:
                    return SoldeVik.Utils.Properties.Resources.ck;
            }
        }

        /// <summary>
        /// Returns the esri-well known text representation of the spatial reference.
        /// </summary>
        /// <param name="spatialReference">The spatial reference.</param>
        [NotNull]
        [Pure]
        public static string Tostring([NotNull] this ISpatialReference spatialReference)
        {
            string spatialReferenceWkt = null;
            try
            {
                // Only references that implement IESRISpatialReferenceGEN can be exported; any
                // other reference, including null, skips this block and ends at the empty-string
                // return.
                if (spatialReference is IESRISpatialReferenceGEN r)
                {
                    // The second output, the byte count of the export, is discarded because only
                    // the text is returned.
                    r.ExportToESRISpatialReference(out spatialReferenceWkt, out int _);

                    return spatialReferenceWkt;
                }
            }
            catch
            {
                // ignored
            }

            // Reached for a reference that cannot be exported and for an export that threw, since
            // the catch above swallows every exception.
            return string.Empty;
        }

        /// <summary>
        /// Returns a string that represents the bound of the envelope.
        /// </summary>
        [NotNull]
        public static string Tostring([NotNull] this IEnvelope extent, esriUnits unit = esriUnits.esriUnknownUnits)
        {
            // When GeometryUtils.IsNullOrEmpty reports the extent as null or empty, no coordinates
            // are read and the empty string below is returned.
            if (!GeometryUtils.IsNullOrEmpty(extent))
            {
                StringBuilder sb = new StringBuilder();
                // The coordinates are written in the order maxY, minX, minY, maxX, each preceded
                // by its own label resource and followed by the cu separator; for an envelope from
                // (1, 2) to (3, 4) the numbers appear as 4, 1, 2, 3. StringBuilder formats the
                // doubles with the current culture, so decimal marks differ between machines.
                extent.QueryCoords(out double minX, out double minY, out double maxX, out double maxY);
                sb.Append(SoldeVik.Utils.Properties.Resources.cq).Append(maxY).Append(SoldeVik.Utils.Properties.Resources.cu);
                sb.Append(SoldeVik.Utils.Properties.Resources.cl).Append(minX).Append(SoldeVik.Utils.Properties.Resources.cu);
                sb.Append(SoldeVik.Utils.Properties.Resources.cs).Append(minY).Append(SoldeVik.Utils.Properties.Resources.cu);
                sb.Append(SoldeVik.Utils.Properties.Resources.cv).Append(maxX).Append(SoldeVik.Utils.Properties.Resources.cu);

                // The default argument is esriUnknownUnits, so callers that pass no unit get no
                // unit suffix, and a unit whose name lookup returns null or empty is also left
                // off.
                if (unit != esriUnits.esriUnknownUnits)
                {
                    string unitString = UnitConverter.GetName(unit);
                    if (!string.IsNullOrEmpty(unitString))
                        sb.Append(SoldeVik.Utils.Properties.Resources.cp).Append(unitString);
                }

                return sb.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns a readable representation of the bool value.
        /// </summary>
        /// <param name="boolValue">if set to <c>true</c> [bool value].</param>
        [NotNull]
        public static string Tostring(this bool boolValue)
        {
            // True and false each map to one resource string, so the text follows the resource
            // table's localisation.
            return boolValue ? SoldeVik.Utils.Properties.Resources.LocalizedText23 : SoldeVik.Utils.Properties.Resources.LocalizedText06;
        }
    }
}
