/*
 * String constants for the Datasets table name and its six column names, so code that builds or
 * reads rows spells each name from one place.
 */
namespace IxdaVan
{
    internal static class DatasetColumns
    {
        internal const string DatasetsTable = "Datasets";
        internal const string IdColumn = "ID";
        internal const string HashColumn = "HASH";
        internal const string Type = "TYPE";
        internal const string Name = "NAME";
        internal const string FeatureDatasetIdColumn = "FEATURE_DATASET_ID";
        internal const string WorkspaceIdColumn = "WORKSPACE_ID";
    }
}
