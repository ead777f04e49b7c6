/*
 * Wraps a spatial reference bridge as a projected spatial reference and refuses any bridge that
 * does not report itself as projected.
 */
using System;

namespace SoldeVik.IxdaVan.Core
{
    public sealed class XtProjectedSpatialReference : XtSpatialReference
    {
        public XtProjectedSpatialReference(IXtSpatialReferenceBridge spatialReferenceBridge)
            : base(spatialReferenceBridge)
        {
            // This check runs only after the base constructor has already received the bridge.
            if (spatialReferenceBridge.SpatialReferenceType != XtSpatialReferenceType.Projected)
            {
                throw new ArgumentException("Spatial Reference Bridge", "Spatial reference type of bridge object is not projected");
            }
        }
    }
}
