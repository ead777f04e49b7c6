/*
 * Generalizes the shapes of features in layers that are being edited and passes every changed
 * shape to an UpdateGeometryOperation instead of writing it to the feature. SimplifyLayers stores
 * the operation in a field and calls SimplifyLayer for each editable feature layer. SimplifyLayer
 * turns the configured measure into a tolerance in that layer's spatial reference and builds a
 * simplifier from it. It runs the simplifier on a copy of each feature's shape and records the
 * copy only when the result differs. The operation has to be set by SimplifyLayers before Store
 * runs, because Store reads the field.
 */
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools.Interactive;

namespace IxdaVan
{
    internal sealed class GeometrySimplifier
    {
        /// <summary>
        /// Not readonly: each SimplifyLayers call replaces it, so later stores go to the most
        /// recently passed operation.
        /// </summary>
        private UpdateGeometryOperation _operation;
        private readonly SimplificationAlgorithm _algorithm;
        private readonly double _measure;
        private readonly Units _measureUnits;

        public GeometrySimplifier(SimplificationAlgorithm simplificationAlgorithm, double measure, Units measureUnits)
        {
            _algorithm = simplificationAlgorithm;
            _measure = measure;
            _measureUnits = measureUnits;
        }

        /// <summary>
        /// Simplify the input layers
        /// </summary>
        /// <param name="layers">input layers</param>
        /// <param name="operation">operation that collects the changed geometries</param>
        public void SimplifyLayers(IEnumerable<ILayer> layers, UpdateGeometryOperation operation)
        {
            _operation = operation;
            // Layers that are not feature layers, or that LayerUtils.IsEditing rejects, are
            // skipped without notice.
            foreach (IFeatureLayer featureLayer in layers.OfType<IFeatureLayer>().Where(x => LayerUtils.IsEditing(x)))
                SimplifyLayer(featureLayer);
        }

        private void SimplifyLayer(IFeatureLayer featureLayer)
        {
            var featureClass = featureLayer.FeatureClass;

            var sr = ((IGeoDataset)featureClass).SpatialReference;
            var tolerance = UnitConverter.ConvertUnits(_measure, _measureUnits, (ISpatialReferenceInfo)sr);
            // When the converted measure comes out zero or negative, the spatial reference's own
            // XY tolerance is used, so the simplifier never gets a non-positive tolerance.
            if (tolerance <= 0)
            {
                tolerance = ((ISpatialReferenceTolerance)sr).XYTolerance;
            }
            var algorithm = SimplifierFactory.CreateSimplifier(_algorithm, featureLayer, tolerance);

            var hasSelection = LayerUtils.HasSelection(featureLayer);
            foreach (var feature in LayerUtils.GetFeatures(featureLayer, null, hasSelection, true))
            {
                var geometry = feature.Shape;
                // ShapeCopy gives a separate geometry, so the simplifier changes the copy and
                // Shape stays available as the baseline for comparison.
                var generalized = feature.ShapeCopy;
                var oid = feature.OID;
                algorithm.Consume(generalized);

                // IRelationalOperator2.Equals tests spatial equality, so features the simplifier
                // left unchanged add no entry to the operation.
                if (!((IRelationalOperator2)geometry).Equals(generalized))
                    Store(generalized, featureClass, oid);
            }
        }

        private void Store(IGeometry geometry, IFeatureClass featureClass, int oid)
        {
            _operation.Add(featureClass, oid, geometry);
        }

    }
}
