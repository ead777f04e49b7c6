/*
 * Whether a scale range bound is unspecified, or specified as open or closed.
 */
using System;

namespace SoldeVik.IxdaVan.UI.ViewModel.MapScaleManager
{
    [Serializable]
    public enum ScaleRangeBoundKind
    {
        Unspecified, SpecifiedOpened, SpecifiedClosed
    }
}
