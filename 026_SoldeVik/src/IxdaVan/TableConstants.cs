/*
 * Holds shared table values: the placeholder text for null cells, the feature-image column name,
 * and a NoLocation point.
 */
using System.Drawing;

namespace IxdaVan
{
    internal static class TableConstants
    {
        internal const string NullText = "<Null>";
        internal static readonly string FeatureImageColumnName = SoldeVik.AttributeInfo.Properties.Resources.Constants_FeatureImage_ColumnName;
        internal static readonly Point NoLocation = new Point(-2, -2);
    }
}
