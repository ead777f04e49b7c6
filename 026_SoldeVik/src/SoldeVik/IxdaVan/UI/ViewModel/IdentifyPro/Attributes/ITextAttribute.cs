/*
 * Exposes an integer MaxLength limit for a text attribute.
 */
using SoldeVik.IxdaVan.Core;
using SoldeVik.Utils.Configurator;

namespace SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro.Attributes
{
    public interface ITextAttribute
    {
        int MaxLength { get; }
    }
}
