/*
 * Same query filter members as IXtQueryFilter, plus the underlying filter as an object. Spatial
 * references stay non-bridge types.
 */
namespace SoldeVik.IxdaVan.Core {
    public interface IXtQueryFilterBridge {
        object QueryFilter { get; }
        string SubFields { get; set; }
        string WhereClause { get; set; }
        void AddField(string subField);
        IXtSpatialReference get_OutputSpatialReference(string fieldName);
        void set_OutputSpatialReference(string FieldName, IXtSpatialReference outputSpatialReference);
    }
}
