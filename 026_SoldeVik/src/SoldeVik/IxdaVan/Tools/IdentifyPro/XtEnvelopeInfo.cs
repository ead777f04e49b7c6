/*
 * Wraps an ArcGIS envelope's bounds as labelled attribute objects, one per coordinate limit. The
 * constructor builds every value once from the envelope, and the read-only properties only hand
 * them back. X and Y bounds are always built, while Z bounds are built only when the envelope
 * carries Z values.
 */
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;
using SoldeVik.Utils.AL;

namespace SoldeVik.IxdaVan.Tools.IdentifyPro
{
    public class XtEnvelopeInfo
    {
        /// <summary>
        /// The caller's format is applied to the X and Y bounds only.
        /// </summary>
        public XtEnvelopeInfo(IEnvelope envelope, string format)
        {
            this.xMin = new XtSimpleAttribute(IdentifyProResources.LocalizedText25, envelope.XMin, format, null);
            this.xMax = new XtSimpleAttribute(IdentifyProResources.LocalizedText24, envelope.XMax, format, null);
            this.yMin = new XtSimpleAttribute(IdentifyProResources.LocalizedText27, envelope.YMin, format, null);
            this.yMax = new XtSimpleAttribute(IdentifyProResources.LocalizedText26, envelope.YMax, format, null);

            if (GeometryUtils.HasZ(envelope))
            {
                // Z values take the fixed "0.00" pattern rather than the caller's format.
                this.zMin = new XtSimpleAttribute(IdentifyProResources.LocalizedText29, envelope.ZMin, "0.00", null);
                this.zMax = new XtSimpleAttribute(IdentifyProResources.LocalizedText28, envelope.ZMax, "0.00", null);
            }
        }

        private readonly XtSimpleAttribute xMin;
        private readonly XtSimpleAttribute xMax;
        private readonly XtSimpleAttribute yMin;
        private readonly XtSimpleAttribute yMax;
        /// <summary>
        /// Stays null, as does zMax, when the envelope has no Z, so callers must check ZMin and
        /// ZMax before using them.
        /// </summary>
        private readonly XtSimpleAttribute zMin;
        private readonly XtSimpleAttribute zMax;
        public XtSimpleAttribute XMin { get { return this.xMin; } }
        public XtSimpleAttribute XMax { get { return this.xMax; } }
        public XtSimpleAttribute YMin { get { return this.yMin; } }
        public XtSimpleAttribute YMax { get { return this.yMax; } }
        public XtSimpleAttribute ZMin { get { return this.zMin; } }
        public XtSimpleAttribute ZMax { get { return this.zMax; } }
    }
}
