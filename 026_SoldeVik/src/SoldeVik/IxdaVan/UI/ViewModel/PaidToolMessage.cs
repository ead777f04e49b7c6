namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// View model of the message about a paid tool.
    /// </summary>
    public sealed class PaidToolMessage : XtBaseVM
    {
    }
}
