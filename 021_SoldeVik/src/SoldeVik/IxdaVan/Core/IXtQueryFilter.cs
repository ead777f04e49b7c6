/*
 * Query filter with sub-fields and a where clause. An output spatial reference is read and written
 * per field name.
 */
namespace SoldeVik.IxdaVan.Core {
    public interface IXtQueryFilter {
        IXtQueryFilterBridge Bridge { get; }
        string SubFields { get; set; }
        string WhereClause { get; set; }
        void AddField(string subField);
        IXtSpatialReference get_OutputSpatialReference(string fieldName);
        void set_OutputSpatialReference(string FieldName, IXtSpatialReference outputSpatialReference);
    }
}
