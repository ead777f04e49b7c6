/*
 * Requires derived object info view models to report whether options exist and are active.
 */
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public abstract class ObjectInfoViewModel : XtBaseVM, IOptions
    {
        public abstract bool HasOptions { get; }
        public abstract bool InOptions { get; set; }
    }
}
