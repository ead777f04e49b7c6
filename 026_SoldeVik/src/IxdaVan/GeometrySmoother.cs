/*
 * Smooths the shapes of features whose workspace is in an edit session and collects the changed
 * shapes in an UpdateGeometryOperation. SmoothLayers keeps the operation in a field. It skips
 * layers that are not being edited and calls SmoothLayer for each remaining layer. SmoothLayer
 * builds a smoother from the smoothing algorithm, the shape type, the file-system flag and the
 * measure. For each feature it smooths a copy of the shape and simplifies that copy when it
 * supports ITopologicalOperator2. The copy is stored only when it differs spatially from the
 * original.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters.FeatureRestructurer;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools.Interactive;

namespace IxdaVan
{
    internal sealed class GeometrySmoother
    {
        private readonly SmoothingAlgorithm _algorithm;
        private readonly double _measure;
        private UpdateGeometryOperation _operation;
        /// <summary>
        /// Set to true once any processed layer is in a file-system workspace and never reset.
        /// Every later layer, in this call or in later calls, is therefore given true as well.
        /// </summary>
        private bool _hasFileSystemWorkspace;

        public GeometrySmoother(SmoothingAlgorithm smoothingAlgorithm, double measure)
        {
            _algorithm = smoothingAlgorithm;
            _measure = measure;
        }

        /// <summary>
        /// Smooth the input layers
        /// </summary>
        /// <param name="layers">input layers</param>
        /// <param name="operation">operation that collects the changed geometries</param>
        public void SmoothLayers(IEnumerable<ILayer> layers, UpdateGeometryOperation operation)
        {
            _operation = operation;
            foreach (var layer in layers)
            {
                // Every layer must be a feature layer: the direct cast throws InvalidCastException
                // for any other kind.
                var fLayer = (IFeatureLayer)layer;

                var workspace = (fLayer.FeatureClass as IDataset).Workspace;
                var exitingEditWorkspace = workspace as IWorkspaceEdit;

                // A workspace that does not implement IWorkspaceEdit, or that has no active edit
                // session, is skipped, so its features are never read.
                if (exitingEditWorkspace == null || !exitingEditWorkspace.IsBeingEdited())
                    continue;

                if (workspace.Type == esriWorkspaceType.esriFileSystemWorkspace)
                    _hasFileSystemWorkspace = true;

                SmoothLayer(fLayer);
            }
        }

        private void SmoothLayer(IFeatureLayer featureLayer)
        {
            var featureClass = featureLayer.FeatureClass;

            var hasSelection = LayerUtils.HasSelection(featureLayer);
            var geometryFunction = SmootherFactory.CreateSmoother(_algorithm, featureClass.ShapeType, _hasFileSystemWorkspace, _measure);
            foreach (var feature in LayerUtils.GetFeatures(featureLayer, null, hasSelection, true))
            {
                var geometry = feature.Shape;
                var copy = feature.ShapeCopy;
                var oid = feature.OID;

                // The cast is taken on the same object that Smooth changes in place, so the
                // simplification after it works on the smoothed shape.
                var topo = copy as ITopologicalOperator2;
                geometryFunction.Smooth(copy);
                // Geometries without ITopologicalOperator2 are stored just as smoothed, with no
                // simplification.
                if (topo != null)
                    FeatureRestructurerOper.TrySimplifyGeometry(topo);

                // Spatial equality check: a smoothing pass that leaves the shape unchanged adds no
                // entry.
                if (!((IRelationalOperator2)geometry).Equals(copy))
                    Store(copy, featureClass, oid);
            }
        }

        private void Store(IGeometry geometry, IFeatureClass featureClass, int oid)
        {
            _operation.Add(featureClass, oid, geometry);
        }
    }
}
