/*
 * Names one end of a scale range. Maximum is value 0, so it is the default.
 */
using SoldeVik.IxdaVan.UI.ViewModel.MapScaleManager;

namespace SoldeVik.IxdaVan.UI.ViewModel.MapScaleManager
{
    public enum ScaleRangeBound
    {
        Maximum, Minimum
    }
}
