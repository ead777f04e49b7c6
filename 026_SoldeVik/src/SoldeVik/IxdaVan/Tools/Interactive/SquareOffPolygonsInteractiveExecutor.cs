/*
 * Squares off polygon features in each given layer whose workspace is in an edit session, using a
 * GeometryNormalizer built with a tolerance of MaxDeviation converted from degrees to radians.
 * Each shape copy is projected into the shared spatial reference when it differs, normalized, and
 * skipped when spatially equal to the stored shape. Otherwise the original Z values are restored
 * by part and vertex index before the geometry is queued on the UpdateGeometryOperation under the
 * feature's OID. When no spatial reference was set, the first layer processed supplies it and
 * later layers reuse it.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System;
using System.Collections;
using System.Collections.Generic;
using IxdaVan;
using LayerUtils = SoldeVik.Utils.AL.LayerUtils;

namespace SoldeVik.IxdaVan.Tools.Interactive
{
    public sealed class SquareOffPolygonsInteractiveExecutor
    {
        private ISpatialReference spatialReference;
        /// <summary>
        /// Given in degrees; for example 10 becomes 10 / 180 * π ≈ 0.1745 radians when the
        /// normalizer is built.
        /// </summary>
        private double maxDeviation;
        private UpdateGeometryOperation operation;

        public ISpatialReference SpatialReference
        {
            get { return this.spatialReference; }
            set { this.spatialReference = value; }
        }

        public double MaxDeviation
        {
            get { return this.maxDeviation; }
            set { this.maxDeviation = value; }
        }

        public void Execute(IEnumerable<ILayer> layers, UpdateGeometryOperation operation)
        {
            this.operation = operation;

            foreach (var layer in layers)
            {
                var featureLayer = layer as IFeatureLayer;
                var dataset = featureLayer == null ? null : featureLayer.FeatureClass as IDataset;
                var workspace = dataset == null ? null : dataset.Workspace as IWorkspaceEdit;

                // Non-feature layers, and layers whose workspace is not IWorkspaceEdit or not in
                // an edit session, are skipped without error.
                if (workspace == null || !workspace.IsBeingEdited())
                    continue;

                this.SquareOffFeatures(featureLayer);
            }
        }

        void SquareOffFeatures(IFeatureLayer layer)
        {
            var fc = layer.FeatureClass;

            if (this.spatialReference == null)
                this.spatialReference = ((IGeoDataset)layer.FeatureClass).SpatialReference;
            var differentSpatialReferences = !((ICompareCoordinateSystems)this.SpatialReference).IsEqualNoVCS(((IGeoDataset)layer.FeatureClass).SpatialReference);

            // A new normalizer is created per layer, using the spatial reference held at that
            // point.
            var executor = new GeometryNormalizer(this.spatialReference, p => true, this.MaxDeviation / 180 * Math.PI);
            executor.Serialize();

            var hasSelection = LayerUtils.HasSelection(layer);

            foreach (var feature in LayerUtils.GetFeatures(layer, null, hasSelection, true))
            {
                var geometry = feature.ShapeCopy;

                //project it to maintain a common spatial reference for the analysis
                if (differentSpatialReferences)
                    geometry.Project(this.SpatialReference);

                //stash the original Z, if any, since it won't be modified by the executor
                var origHasZ = ((IZAware)geometry).ZAware;
                // Z values are keyed by (part index, vertex index) so they can be matched to the
                // same positions after normalization.
                var origZs = new Dictionary<Tuple<int, int>, double>();
                if (origHasZ)
                {
                    var geomAsCollection = geometry as IPointCollection;
                    if (geomAsCollection != null)
                    {
                        var enumVertices = geomAsCollection.EnumVertices;
                        IPoint pt;
                        int outPartIndex;
                        int outPointIndex;
                        enumVertices.Reset();
                        enumVertices.Next(out pt, out outPartIndex, out outPointIndex);
                        while (pt != null)
                        {
                            origZs[new Tuple<int, int>(outPartIndex, outPointIndex)] = pt.Z;
                            enumVertices.Next(out pt, out outPartIndex, out outPointIndex);
                        }
                    }
                }

                var simplifiedGeometry = executor.NormalizeGeometry(geometry);

                // IRelationalOperator.Equals tests spatial equality, so features that
                // normalization leaves in place produce no update.
                if (((IRelationalOperator)feature.Shape).Equals(simplifiedGeometry))
                    continue;

                //restore the original Z
                if (origHasZ)
                {
                    ((IZAware)simplifiedGeometry).ZAware = true;
                    // Each output vertex looks up its (part, vertex) position in origZs; a
                    // position absent from the original makes the dictionary indexer throw
                    // KeyNotFoundException.
                    var simplifiedZEnumVertices = simplifiedGeometry as IPointCollection;
                    if (simplifiedZEnumVertices != null)
                    {
                        var enumVertices = simplifiedZEnumVertices.EnumVertices;
                        IPoint pt;
                        int outPartIndex;
                        int outPointIndex;
                        enumVertices.Reset();
                        enumVertices.Next(out pt, out outPartIndex, out outPointIndex);
                        while (pt != null)
                        {
                            enumVertices.put_Z(origZs[new Tuple<int, int>(outPartIndex, outPointIndex)]);
                            enumVertices.Next(out pt, out outPartIndex, out outPointIndex);
                        }
                    }
                }

                //submit the edited geometry to the operation
                this.SubmitGeometry(simplifiedGeometry, fc, feature.OID);
            }
        }

        /// <summary>
        /// The geometry is passed on as given, in the analysis spatial reference.
        /// </summary>
        private void SubmitGeometry(IGeometry geometry, IFeatureClass featureClass, int oid)
        {
            this.operation.Add(featureClass, oid, geometry);
        }
    }
}
