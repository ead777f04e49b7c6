namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// An informational, warning or error message that <see cref="XtViewModelMessages"/> keeps for a view model's property.
    /// </summary>
    public sealed class XtViewModelMessage
    {
        public XtViewModelMessage(string message, XtViewModelMessageSeverity severity)
        {
            Message = message;
            Severity = severity;
        }

        public string Message { get; }

        public XtViewModelMessageSeverity Severity { get; }

        public override string ToString() => Message;
    }
}
