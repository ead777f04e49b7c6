/*
 * String constants naming the Links table and its id, document id and dataset id columns.
 */
namespace IxdaVan
{
    internal static class LinkColumns
    {
        internal const string LinksTable = "Links";
        internal const string IdColumn = "ID";
        internal const string DocumentIdColumn = "DOCUMENT_ID";
        internal const string DatasetIdColumn = "DATASET_ID";
    }
}
