/*
 * Holds the criteria for one fetch: an optional list of object ids and an optional where clause.
 */
namespace IxdaVan {
    using System.Collections.Generic;
    using ESRI.ArcGIS.Geometry;

    class QueryFilter {

        #region Properties

        public IReadOnlyList<long> ObjectIds { get; set; }

        public string WhereClause { get; set; }
        #endregion
    }

}
