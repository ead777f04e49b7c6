/*
 * Represents a rectangular extent as a geometry whose bounds, width and height are held by the
 * bridge object from the base class, and every property and method here forwards to that bridge.
 * An envelope is built either around an existing bridge or from the envelope geometry type,
 * optionally followed by one call that sets all four bounds.
 */
namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// Envelope 
    /// Usually represents an extent: xmin, ymin, xmax, ymax
    /// </summary>
    public class XtEnvelope:XtGeometry
    {
        #region "Constructors"

        public XtEnvelope(IXtGeometryBridge bridge):base(bridge)
        {
        }
        public XtEnvelope():base(XtGeometryType.Envelope)
        {
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the base has set up the bridge before
        /// the four bounds are written through it.
        /// </summary>
        public XtEnvelope(double xMin, double yMin, double xMax, double yMax):this()
        {
            PutCoords(xMin, yMin, xMax, yMax);
        }

        #endregion

        #region "Member Variables"

        public double XMin
        {
            get => _geometryBridge.XMin;
            set => _geometryBridge.XMin = value;
        }

        public double XMax
        {
            get => _geometryBridge.XMax;
            set => _geometryBridge.XMax = value;
        }

        public double YMin
        {
            get => _geometryBridge.YMin;
            set => _geometryBridge.YMin = value;
        }

        public double YMax
        {
            get => _geometryBridge.YMax;
            set => _geometryBridge.YMax = value;
        }

        public double Height
        {
            get => _geometryBridge.Height;
            set => _geometryBridge.Height = value;
        }

        public double Width
        {
            get => _geometryBridge.Width;
            set => _geometryBridge.Width = value;
        }

        #endregion

        #region "Functions" 


        /// <summary>
        /// Scale
        /// Increase/decrease the size of the envelope by x amount (scale=1.0 means no change)
        /// </summary>
        /// <param name="scale"></param>
        public void Scale(double scale)
        {
            _geometryBridge.Scale(scale);
        }

        /// <summary>
        /// Sets all four bounds in a single bridge call instead of through the four separate
        /// setters.
        /// </summary>
        public void PutCoords(double xMin, double yMin, double xMax, double yMax)
        {
            _geometryBridge.PutEnvelopeCoords(xMin, yMin, xMax, yMax);
        }

        public static readonly XtEnvelope Empty = new XtEnvelope();
        /// <summary>
        /// Spans the full double range, from the most negative value to the largest, so it covers
        /// any finite coordinate.
        /// </summary>
        public static readonly XtEnvelope Infinite = new XtEnvelope(double.MinValue, double.MinValue, double.MaxValue, double.MaxValue);

        #endregion

    }
}
