/*
 * Declares a delegate that opens an add-hyperlink dialog and returns a Hyperlink.
 */
using SoldeVik.IxdaVan.Tools.IdentifyPro.Hyperlinks;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public delegate Hyperlink OpenAddHyperlinkDialog();
}
