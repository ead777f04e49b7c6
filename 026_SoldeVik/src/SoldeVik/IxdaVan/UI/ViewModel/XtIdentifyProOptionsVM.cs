/*
 * Declares a delegate that returns an IXtSpatialReference for the given SpatialReferenceEventArgs.
 */
using SoldeVik.IxdaVan.Core;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public delegate IXtSpatialReference SelectSpatialReference(SpatialReferenceEventArgs e);
}
