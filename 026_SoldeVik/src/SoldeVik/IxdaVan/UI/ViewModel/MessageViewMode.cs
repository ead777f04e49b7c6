/*
 * Lists the message view modes: Message or List.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public enum MessageViewMode
    {
        Message,
        List
    }
}
