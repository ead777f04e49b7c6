/*
 * Exposes Minimum and Maximum as double bounds for a numeric attribute.
 */
using SoldeVik.IxdaVan.Core;
using SoldeVik.Utils.Configurator;

namespace SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro.Attributes
{
    public interface INumericAttribute
    {
        double Minimum { get; }
        double Maximum { get; }
    }
}
