/*
 * Message severities for view models. Error is 0 and Info is 2, so numeric order runs from most to
 * least severe. Each member has only a localizable display name, with no description key.
 */
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public enum XtViewModelMessageSeverity
    {
        [DisplayNameLocalizable(typeof(Resources), "XtViewModelMessageSeverity_Error_DisplayName")]
        Error,
        [DisplayNameLocalizable(typeof(Resources), "XtViewModelMessageSeverity_Warning_DisplayName")]
        Warning,
        [DisplayNameLocalizable(typeof(Resources), "XtViewModelMessageSeverity_Info_DisplayName")]
        Info
    }
}
