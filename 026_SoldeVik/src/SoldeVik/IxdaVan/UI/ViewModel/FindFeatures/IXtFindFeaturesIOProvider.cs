/*
 * Two user prompts: confirming a query removal and choosing a feature class location.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel.FindFeatures
{
    public interface IXtFindFeaturesIOProvider
    {
        bool SuggestToRemoveQuery();
        string SelectFeatureClassLocation();
    }
}
