/*
 * Exposes a Minimum and Maximum DateTime bound for a date-valued attribute.
 */
using System;

using SoldeVik.IxdaVan.Core;
using SoldeVik.Utils.Configurator;

namespace SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro.Attributes
{
    public interface IDateTimeAttribute
    {
        DateTime Minimum { get; }
        DateTime Maximum { get; }
    }
}
