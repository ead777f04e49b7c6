/*
 * Workspace filter modes: None, In or NotIn, with None as the default.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public enum XtFilterByOriginalWorkspaceType
    {
        None,
        In,
        NotIn
    }
}
