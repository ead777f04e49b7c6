/*
 * Notification for a component the license does not cover: it shows the fixed Free header and text
 * resources and offers Purchase and Register commands, with no day count.
 */
using SoldeVik.IxdaVan.UI.Properties;
using IxdaVan;

namespace SoldeVik.IxdaVan.UI.ViewModel.Utils
{
    public sealed class ComponentNotLicensedViewModel : BaseLicenseNotificationViewModel
    {
        public ComponentNotLicensedViewModel()
        {
            Commands = new CommandViewModel[]
            {
                new PurchaseCommandViewModel(),
                new RegisterCommandViewModel()
            };
        }

        public override string InformationHeader => Resources.XtLicenseNotificationWindow_FreeHeader;

        public override string InformationText => Resources.XtLicenseNotificationWindow_FreeText;
    }
}
