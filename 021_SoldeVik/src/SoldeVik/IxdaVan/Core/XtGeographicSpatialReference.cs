/*
 * Wraps a spatial reference bridge as a geographic spatial reference and refuses any bridge that
 * does not report itself as geographic.
 */
using System;

namespace SoldeVik.IxdaVan.Core
{
    public sealed class XtGeographicSpatialReference : XtSpatialReference
    {
        public XtGeographicSpatialReference(IXtSpatialReferenceBridge spatialReferenceBridge)
            : base(spatialReferenceBridge)
        {
            // This check runs only after the base constructor has already received the bridge.
            if (spatialReferenceBridge.SpatialReferenceType != XtSpatialReferenceType.Geographic)
            {
                throw new ArgumentException("Spatial Reference Bridge", "Spatial reference type of bridge object is not geographic");
            }
        }
    }
}
