/*
 * Three display sizings for a report: Scale, FitToWidth or FitFullPage.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel.FeatureReport
{
    public enum ReportDisplayType
    {
        Scale, FitToWidth, FitFullPage
    }
}
