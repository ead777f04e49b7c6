/*
 * String constants naming the FeatureDatasets table and its four columns, the Datasets columns
 * without TYPE and FEATURE_DATASET_ID.
 */
namespace IxdaVan
{
    internal static class FeatureDatasetColumns
    {
        internal const string FeatureDatasetsTable = "FeatureDatasets";
        internal const string IdColumn = "ID";
        internal const string HashColumn = "HASH";
        internal const string Name = "NAME";
        internal const string WorkspaceIdColumn = "WORKSPACE_ID";
    }
}
