/*
 * Splits overlapping polygons read from the given feature layers and queues each resulting shape
 * as a geometry update for the feature it came from. AddLayer projects each shape copy into the
 * first layer's spatial reference, densifies curves, and widens a running bounding box. Analyze
 * hands the list and that box to a ShapeBufferWriter and reads back pieces, each tagged with the
 * index of its input polygon. Pieces with the same index that arrive one after another are flushed
 * together, merged into a multipart polygon when there are several, projected back to the owning
 * class, and added under that feature's OID. The fields are never reset, so a second Execute on
 * one instance keeps the earlier polygons and extent.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using IxdaVan;
using GeometryUtils = SoldeVik.Utils.AL.GeometryUtils;
using LayerUtils = SoldeVik.Utils.AL.LayerUtils;

namespace SoldeVik.IxdaVan.Tools.Interactive
{
    public sealed class SplitOverlappingPolygonsInteractiveExecutor
    {
        /// <summary>
        /// The extent starts inverted, with minimums at MaxValue and maximums at MinValue, so the
        /// first polygon's envelope replaces all four values.
        /// </summary>
        double xmin = double.MaxValue;
        double ymin = double.MaxValue;
        double xmax = double.MinValue;
        double ymax = double.MinValue;

        /// <summary>
        /// Both lists are appended together in AddLayer, so position i in inputOwners holds the
        /// layer and OID of the polygon at position i in inputPolygons; the indexes the analyzer
        /// returns are looked up here.
        /// </summary>
        readonly List<IGeometry> inputPolygons = new List<IGeometry>();
        readonly List<Tuple<IFeatureLayer, int>> inputOwners = new List<Tuple<IFeatureLayer, int>>();

        /// <summary>
        /// envelope and spatialReference are taken from the first non-null layer, which sets the
        /// analysis spatial reference for all later layers.
        /// </summary>
        UpdateGeometryOperation operation;
        IEnvelope envelope;
        ISpatialReference spatialReference;

        public Boolean FillInHoles { get; set; }

        /// <summary>
        /// All layers load before the extent is written; PutCoords overwrites the first layer's
        /// extent object with the union of polygon envelopes, and if every layer is null, envelope
        /// stays null and this call throws NullReferenceException.
        /// </summary>
        public void Execute(IFeatureLayer[] featureLayers, UpdateGeometryOperation operation)
        {
            this.operation = operation;

            foreach (var featureLayer in featureLayers)
                this.AddLayer(featureLayer);

            //the analysis extent covers all input polygons
            this.envelope.PutCoords(xmin, ymin, xmax, ymax);

            this.Analyze();
        }

        void AddLayer(IFeatureLayer layer)
        {
            if (layer == null)
                return;

            // Only later layers are compared with the first, and IsEqualNoVCS ignores the vertical
            // coordinate system.
            var differentSpatialReferences = false;
            if (envelope == null)
            {
                envelope = ((IGeoDataset) layer.FeatureClass).Extent;
                spatialReference = ((IGeoDataset) layer.FeatureClass).SpatialReference;
            }
            else
                differentSpatialReferences = !((ICompareCoordinateSystems)this.spatialReference).IsEqualNoVCS(((IGeoDataset)layer.FeatureClass).SpatialReference);

            var queryEnvelope = new EnvelopeClass();
            var hasSelection = LayerUtils.HasSelection(layer);
            foreach (var feature in LayerUtils.GetFeatures(layer, null, hasSelection, true))
            {
                // ShapeCopy lets the geometry be projected and densified without changing the
                // feature's stored shape.
                var geometry = feature.ShapeCopy;
                if (geometry == null || geometry.IsEmpty)
                    continue;

                //project it to maintain a common spatial reference for the analysis
                if (differentSpatialReferences)
                    geometry.Project(spatialReference);

                //in case it came from a feature with curves it must be densified before checking for holes and splitting
                if (GeometryUtils.HasCurves(geometry))
                    ((IPolycurve)geometry).Densify(0, -1);

                //add the polygon to the list
                inputPolygons.Add(geometry);
                inputOwners.Add(Tuple.Create(layer, feature.OID));

                //record the envelope of the polygon for the analysis extent
                geometry.QueryEnvelope(queryEnvelope);

                double xMinEnvelope;
                double yMinEnvelope;
                double xMaxEnvelope;
                double yMaxEnvelope;
                queryEnvelope.QueryCoords(out xMinEnvelope, out yMinEnvelope, out xMaxEnvelope, out yMaxEnvelope);

                // Each bound widens independently, e.g. envelopes (0,0,5,5) and (3,-2,8,4) give an
                // extent of (0,-2,8,5).
                if (xMinEnvelope < xmin)
                    xmin = xMinEnvelope;
                if (yMinEnvelope < ymin)
                    ymin = yMinEnvelope;
                if (xMaxEnvelope > xmax)
                    xmax = xMaxEnvelope;
                if (yMaxEnvelope > ymax)
                    ymax = yMaxEnvelope;
            }
        }

        private void Analyze()
        {
            ShapeBufferWriter polygonAnalyzer = null;
            try
            {
                // FillInHoles is read only here at construction, so it must be set before Execute.
                polygonAnalyzer = new ShapeBufferWriter(this.spatialReference, p => true, this.FillInHoles);

                polygonAnalyzer.SetGeometries(inputPolygons);

                // A negative return is an error code turned into an exception.
                var outputPolygonIndex = polygonAnalyzer.WriteEnvelopeBuffer(this.envelope);
                if (outputPolygonIndex < 0)
                    ThrowAnalysisError(outputPolygonIndex);

                //we'll temporarily write the output into regular old lists
                //in case an error occurs along the way we don't want to have partially-written data
                //so we only commit after everything has been successfully analyzed
                List<IGeometry> splitPolygons = new List<IGeometry>();
                int outputPolygonIndex1;
                // Holds the input index of the group being collected; -2 means no group yet, so
                // the first piece starts a group without flushing anything.
                int outputPolygonIndex2 = -2;
                int inputIndex = 0;

                IGeometry outputPolygon;
                // Pieces sharing an index are combined only when they arrive consecutively; each
                // piece is read with either its input index or a negative error code.
                while ((outputPolygon = polygonAnalyzer.ReadGeometry(out outputPolygonIndex1)) != null)
                {
                    if (outputPolygonIndex1 < 0)
                        ThrowAnalysisError(outputPolygonIndex1);

                    outputPolygon = GeometryUtils.Simplify(outputPolygon);

                    //if this is a continuation of the current group, process it
                    if (outputPolygonIndex1 == outputPolygonIndex2)
                    {
                        splitPolygons.Add(outputPolygon);
                    }
                    else
                    {
                        //flush output when a new group is beginning
                        if (outputPolygonIndex2 >= 0)
                        {
                            // For pieces tagged 0, 0, 1 the first two collect together; when 1
                            // arrives, group 0 is flushed with the OID and class from
                            // inputOwners[0], and group 1 is flushed after the loop.
                            inputIndex = inputOwners[outputPolygonIndex2].Item2;
                            FlushOutputPolygons(splitPolygons, inputOwners[outputPolygonIndex2].Item1.FeatureClass, inputIndex);

                            splitPolygons.Clear();
                        }

                        outputPolygonIndex2 = outputPolygonIndex1;
                        splitPolygons.Add(outputPolygon);
                    }
                }

                //there may be no output geometries if it's all overlapping the same feature
                if (outputPolygonIndex2 >= 0)
                {
                    var layer = inputOwners[outputPolygonIndex2].Item1.FeatureClass;
                    inputIndex = inputOwners[outputPolygonIndex2].Item2;
                    FlushOutputPolygons(splitPolygons, layer, inputIndex);
                }
            }
            finally
            {
                // Runs even when an analysis error was thrown, clearing the converter before
                // disposing.
                if (polygonAnalyzer != null)
                {
                    polygonAnalyzer.ClearConverter();
                    polygonAnalyzer.Dispose();
                }
            }
        }

        private void ThrowAnalysisError(int errorCode)
        { 
            // Codes without a message of their own fall back to the UnknownError message.
            if (SplitOverlappingPolygonsExecutor.ErrorMessages.ContainsKey((ResultCode) errorCode))
                throw new Exception(SplitOverlappingPolygonsExecutor.ErrorMessages[(ResultCode)errorCode]);
            
            throw new Exception(SplitOverlappingPolygonsExecutor.ErrorMessages[ResultCode.UnknownError]);
        }

        private void FlushOutputPolygons(List<IGeometry> outputPolygons, IFeatureClass inputFeatureClass, int inputIndex)
        {
            // One piece is written unchanged, none writes nothing, and two or more are merged into
            // a single multipart polygon.
            if (outputPolygons.Count == 1)
            {
                this.WriteOutputPolygon(outputPolygons[0], inputFeatureClass, inputIndex);
                return;
            }
            else if (outputPolygons.Count == 0)
                return;
            //assemble the geometry parts into a multipart feature for output
            var fullGeometry = SplitOverlappingPolygonsExecutor.BuildMultipartPolygon(outputPolygons);

            this.WriteOutputPolygon(fullGeometry, inputFeatureClass, inputIndex);
        }

        private void WriteOutputPolygon(IGeometry outputPolygon, IFeatureClass inputFeatureClass, int inputIndex)
        {
            //project the output geometry to match the layer being edited
            var outputSpatialReference = ((IGeoDataset)inputFeatureClass).SpatialReference;
            // Output is projected only when the feature class's spatial reference differs from the
            // analysis reference.
            if (!((ICompareCoordinateSystems)this.spatialReference).IsEqualNoVCS(outputSpatialReference))
                outputPolygon.Project(outputSpatialReference);

            // inputIndex here carries the feature's OID, not a list position.
            this.operation.Add(inputFeatureClass, inputIndex, outputPolygon);
        }
    }
}
