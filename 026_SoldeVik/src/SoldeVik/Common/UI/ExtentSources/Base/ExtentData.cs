/*
 * Pairs a layer with an envelope, starting from an empty envelope tagged with an unknown
 * coordinate system, and exposes that envelope's spatial reference and the layer's name as the
 * display text.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;


namespace SoldeVik.Common.UI.ExtentSources.Base
{
    public class ExtentData
    {
        #region Constructor

        public ExtentData()
        {
            // Extent starts non-null, but its setter accepts null, which SpatialReference allows
            // for.
            Extent = CreateEmptyExtent();
        }

        private static IEnvelope CreateEmptyExtent()
        {
            var envelope = new EnvelopeClass();
            ((IEnvelope)envelope).SetEmpty();
            ((IEnvelope)envelope).SpatialReference = CreateUnknownSpatialReference();
            return envelope;
        }

        private static ISpatialReference CreateUnknownSpatialReference()
        {
            var spatialReference = new UnknownCoordinateSystemClass();
            ((ISpatialReference)spatialReference).SetFalseOriginAndUnits(-10000, -10000, 100000);
            return spatialReference;
        }

        #endregion

        #region Public Properties

        public ILayer Layer { get; set; }
        public IEnvelope Extent { get; set; }
        /// <summary>
        /// Reads the reference carried by the envelope, not the layer's own.
        /// </summary>
        public ISpatialReference SpatialReference { get { return Extent == null ? null : Extent.SpatialReference; } }

        /// <summary>
        /// Falls back to an empty string, so ToString never returns null while no layer is set.
        /// </summary>
        public string Name { get { return Layer == null ? string.Empty : Layer.Name; } }

        #endregion

        #region Object Overrides

        public override string ToString()
        {
            return Name;
        }

        #endregion
    }
}
