/*
 * Wraps a layer's display table so candidate features can be searched, fetched by object id and
 * indexed, with shapes delivered in one target spatial reference. The constructor resolves the
 * data source path, opens a cursor through Search and hands it to a feature index whose output
 * spatial reference is the target. It then records whether the class's own coordinate system
 * differs from the target. Search and GetFeature read through the layer's selection when it is
 * non-empty, while GetFeatureOidsWithinGeometry queries the feature class directly in its native
 * coordinate system.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Utilities;

namespace SoldeVik.IxdaVan.Tools.Near
{
    /// <summary>
    /// A read-only candidate feature class whose features can be delivered in a target spatial reference.
    /// </summary>
    public class CandidateFeatureClass
    {
        #region Static fields

        private const string SHP_EXT = ".shp";

        #endregion

        #region Private fields

        private readonly ISelectionSet selectionSet;
        private readonly ISpatialReference targetSpatialReference;
        /// <summary>
        /// Shared by every GetFeatureOidsWithinGeometry call; only its geometry is replaced, and
        /// the Contains relation returns features lying inside that geometry.
        /// </summary>
        private readonly ISpatialFilter spatialFilter;
        /// <summary>
        /// The cursor that feeds the feature index; it stays open for the object's lifetime and is
        /// released in the finalizer.
        /// </summary>
        private readonly IFeatureCursor cursor;
        private readonly IDisplayTable table;
        private readonly string dataSourcePath;
        private readonly bool isSource;
        private readonly IIndexQuery2 index;
        private readonly bool needsProjection;

        #endregion

        #region Constructors

        public CandidateFeatureClass(IDisplayTable displayTable, bool useSelection, bool isSource, ISpatialReference targetSpatialReference)
        {
            spatialFilter = new SpatialFilterClass { SpatialRel = esriSpatialRelEnum.esriSpatialRelContains };
            table = displayTable;
            // The selection is captured once; Search still falls back to the whole table while it
            // is empty.
            selectionSet = useSelection ? displayTable.DisplaySelectionSet : null;
            this.targetSpatialReference = targetSpatialReference;
            // Runs first so an invalid layer throws before any cursor or index is created; the
            // cast also requires the display table to be a feature layer.
            dataSourcePath = GetDataSourcePathCandidateFC((IFeatureLayer)displayTable);
            this.isSource = isSource;

            // The cursor from Search already returns shapes in the target reference and respects
            // the selection.
            FeatureIndexClass fi = new FeatureIndexClass { FeatureClass = FeatureClass, FeatureCursor = cursor = Search(null) };
            index = fi;

            var ft = (IGeoDataset)FeatureClass;
            ICompareCoordinateSystems cs = (ICompareCoordinateSystems)ft.SpatialReference;
            fi.set_OutputSpatialReference(FeatureClass.ShapeFieldName, targetSpatialReference);
            // Vertical coordinate systems are ignored in the comparison, so data differing only
            // there is treated as needing no projection.
            needsProjection = !(cs.IsEqualNoVCS(targetSpatialReference));
        }

        #endregion

        #region Destructors

        ~CandidateFeatureClass()
        {
            if (cursor != null) Marshal.ReleaseComObject(cursor);
        }

        #endregion

        #region Public properties

        private IDisplayTable Table => table;

        public IFeatureClass FeatureClass => (IFeatureClass)Table.DisplayTable;
        public string DataSourcePath => dataSourcePath;

        public bool IsSource => isSource;
        public IIndexQuery2 Index => index;
        public bool NeedsProjection => needsProjection;

        #endregion

        #region Public methods

        public IFeatureCursor Search(IQueryFilter filter)
        {
            // Every query, including a caller's filter, gets the target output spatial reference,
            // so returned shapes are already projected; the filter object passed in is modified.
            if (filter == null) filter = new QueryFilterClass();
            filter.set_OutputSpatialReference(FeatureClass.ShapeFieldName, targetSpatialReference);
            ICursor icursor;
            // Both branches request recycling cursors, which reuse one feature object per cursor,
            // so a feature must be used before the next NextFeature call.
            if (selectionSet != null && selectionSet.Count > 0) selectionSet.Search(filter, true, out icursor);
            else icursor = Table.SearchDisplayTable(filter, true);
            return (IFeatureCursor)icursor;
        }

        public IEnumerable<int> GetFeatureOidsWithinGeometry(IGeometry geometry)
        {
            var spatialReference = ((IGeoDataset)FeatureClass).SpatialReference;
            var cs = (ICompareCoordinateSystems)spatialReference;
            // Cloning keeps the caller's geometry unprojected; the search geometry is moved into
            // the feature class's coordinate system instead.
            var searchGeometry = (IGeometry)((IClone)geometry).Clone();
            if (!cs.IsEqualNoVCS(searchGeometry.SpatialReference)) searchGeometry.Project(spatialReference);
            spatialFilter.Geometry = searchGeometry;
            // Runs lazily, only when the result is enumerated, and ignores the selection set.
            var featureCursor = FeatureClass.Search(spatialFilter, false);
            IFeature feature;
            while ((feature = featureCursor.NextFeature()) != null)
                yield return feature.OID;
        }

        public IFeature GetFeature(int fid)
        {
            // Goes through Search, so an id outside a non-empty selection yields null. Example:
            // with OID field OBJECTID and fid 42 the clause is OBJECTID = 42.
            var cursor = Search(new QueryFilterClass { WhereClause = $"{FeatureClass.OIDFieldName} = {fid}" });
            var feature = cursor != null ? cursor.NextFeature() : null;
            if (cursor != null) Marshal.ReleaseComObject(cursor);
            return feature;
        }

        public string CorrectDataSourcePath(string path)
        {
            if (path == null) throw new ArgumentNullException(nameof(path));
            // Example: roads becomes roads.shp when IsShapePath accepts it, while roads.SHP or a
            // path it rejects comes back unchanged.
            if (!XtGpUtilities.IsShapePath(path) || path.EndsWith(SHP_EXT, StringComparison.OrdinalIgnoreCase))
                return path;
            return path + SHP_EXT;
        }

        public string GetDataSourcePathCandidateFC(IFeatureLayer featureLayer)
        {
            if (featureLayer == null) throw new ArgumentNullException(nameof(featureLayer));
            if (!LayerChecker.IsFeatureLayerValid(featureLayer, true)) throw new ArgumentException(@"Invalid feature layer", nameof(featureLayer));
            IDataset dataSet = (IDataset)featureLayer.FeatureClass;
            //get workspace path
            var connPropSet = dataSet.Workspace.ConnectionProperties;
            //get feature dataset name
            var datasetName = featureLayer.FeatureClass.FeatureDataset?.Name;
            //we have to distinguish situations when the feature class is put within a feature dataset
            var path = datasetName != null
                ? System.IO.Path.Combine(Convert.ToString(connPropSet.GetProperty("DATABASE")), datasetName, dataSet.Name)
                : System.IO.Path.Combine(Convert.ToString(connPropSet.GetProperty("DATABASE")), dataSet.Name);
            // Example: database base, feature dataset Net and class Pipes give base\Net\Pipes;
            // without a feature dataset the result is base\Pipes.
            return CorrectDataSourcePath(path);
        }

        #endregion
    }
}
