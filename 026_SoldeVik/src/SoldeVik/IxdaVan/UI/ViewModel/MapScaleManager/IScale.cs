/*
 * Converts values to and from a scale base, and between a value and its relative position within a
 * minimum-to-maximum range.
 */
using SoldeVik.IxdaVan.UI.ViewModel.MapScaleManager;

namespace SoldeVik.IxdaVan.UI.ViewModel.MapScaleManager
{
    public interface IScale
    {
        double ConvertToScaleBase(double value);
        double ConvertFromScaleBase(double value);

        double GetRelativePosition(double value, double minimum, double maximum);
        double GetValueByRelativePosition(double position, double minimum, double maximum);
    }
}
