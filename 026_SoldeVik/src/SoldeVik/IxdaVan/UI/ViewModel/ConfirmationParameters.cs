namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// What the wizard asks the user before a tool runs.
    /// </summary>
    public class ConfirmationParameters
    {
        public bool NeedConfirmation { get; set; } = true;
        public string Caption { get; set; }
        public string Question { get; set; }
        public string AffirmativeButtonText { get; set; }
        public string NegativeButtonText { get; set; }
        public bool ContinueOnAffirmativeButtonClick { get; set; }
    }
}
