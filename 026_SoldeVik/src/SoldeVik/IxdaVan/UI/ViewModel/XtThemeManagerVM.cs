/*
 * Sealed tool view model that only passes its tool and document to the base.
 */
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtThemeManagerVM : XtBaseToolVM
    {
        public XtThemeManagerVM(IXtTool tool, IXtDocument document) : base(tool, document) { }
    }
}
