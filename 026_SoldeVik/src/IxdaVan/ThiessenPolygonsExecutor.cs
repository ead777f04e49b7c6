/*
 * Writes output polygons taken from a second polygon layer, each tagged with the OID of a feature
 * from the first input layer and carrying that feature's attribute values. First it loads the
 * shape and OID of each input feature, or each selected one, into a GeometryCache. Then it
 * projects, densifies and simplifies each polygon of InputFeatureLayer2, splits it into connected
 * components and hands each component to the cache. A nonzero Serialize code becomes an exception
 * through _errorMessages. Every geometry read back is inserted through a buffered cursor inside a
 * load-only scope, and the failure flag sets the final editing state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Tools.BuildThiessenPolygons;

namespace IxdaVan
{
    internal class ThiessenPolygonsExecutor : ThiessenPolygonsExecutorBase
    {
        /// <summary>
        /// Maps nonzero Serialize result codes to messages; a code missing from the map falls back
        /// to the internal-error message. It is filled in the constructor.
        /// </summary>
        private IReadOnlyDictionary<int, string> _errorMessages;

        // required
        public IFeatureLayer InputFeatureLayer2 { get; set; }
        /// <summary>
        /// When true, only the selected features of InputFeatureLayer2 are walked in the second
        /// pass.
        /// </summary>
        public bool UseSelectedFeatures2 { get; set; }
        
        // overrides
        protected override void VerifyInputParameters()
        {
            // The base checks run first, so their exceptions take precedence over the
            // missing-layer check.
            base.VerifyInputParameters();

            if (InputFeatureLayer2 is null)
                throw new RequiredParameterNullException(BriteTra.Resources.Resource.BuildThiessenPolygonsInputFeaturesLayer);
        }
        /// <summary>
        /// Each fieldMapping entry j becomes one ConversionInfo, and its value is written through
        /// SetFieldValue(j, ...), so the list positions must line up with the output buffer's field
        /// positions.
        /// </summary>
        protected override void ExecuteInternal(ITrackCancel trackCancel, IFeatureClass outputFeatureClass,
            IList<int> fieldMapping)
        {
            // prepare the field pairing
            var conversionInfo = fieldMapping.Select(fieldIndex => new ConversionInfo(fieldIndex)).ToArray();
            // Set only in the catch block and read in the finally block, so the editing state is
            // closed according to whether processing threw.
            bool failed = false;

            // input
            IFeatureClass input = InputFeatureLayer.FeatureClass;
            // The source OID is written only when IdFieldName is non-empty and FindField also
            // locates it in the output.
            bool checkForConstrainingFields = !string.IsNullOrEmpty(IdFieldName);

            int idFieldIndex = outputFeatureClass.Fields.FindField(IdFieldName);

            // track cancel helper
            TrackCancelHelper helper = new TrackCancelHelper(trackCancel);
            // The outer try disposes the cancel helper even if the load-only scope or the editor
            // setup throws.
            try
            {
                using (LoadOnlyScope loadOnlyScope = new LoadOnlyScope(outputFeatureClass))
                {
                    // The editor is switched off with false before any insert, and it is switched
                    // again with the failure flag once the inserts end.
                    ShapefileWorkspaceEditor workspaceEditor = new ShapefileWorkspaceEditor(OutputWorkspace);
                    IFeatureBuffer outputFeatureBuffer = outputFeatureClass.CreateFeatureBuffer();
                    workspaceEditor.SetEditingState(false);

                    // cursor from the input table
                    var sourceCursor = getFeatureCursor(InputFeatureLayer, UseSelectedFeatures);

                    // A buffering insert cursor holds rows until Flush, so it is flushed every 500
                    // polygons and again in the finally block.
                    IFeatureCursor outputFeatures = outputFeatureClass.Insert(true);
                    try
                    {
                        // Conversion entries that point at this geometry-typed field are not
                        // copied, because the output shape comes from the cache.
                        int maxValueFieldIndex = sourceCursor.Fields.FindFieldByType(esriFieldType.esriFieldTypeGeometry, 0);

                        // 1. pre-processing
                        using (GeometryCache extentSet = new GeometryCache(OutputSpatialReference))
                        {
                            IFeature feature;
                            helper.Message = BriteTra.Resources.Resource.BuildThiessenPolygonsPreparingData;
                            int i = 0;
                            // Step one stores every feature's shape under its OID. That OID comes
                            // back later with each polygon the cache yields. ShapeCopy is used
                            // because the cursor is a recycling one.
                            while ((feature = sourceCursor.NextFeature()) != null)
                            {
                                extentSet.AddGeometry(feature.ShapeCopy, feature.OID);

                                // Cancel processing if the user has pressed Escape.
                                if (++i % 500 == 0)
                                    helper.VerifyCancellation<OperationCanceledException>();
                            }

                            // 2. processing
                            i = 0;
                            int progressorStep;
                            // Progress is measured in features of the second layer, not in output
                            // polygons.
                            var totalCount = LayerUtils.GetFeatureCount(InputFeatureLayer2, null, false);
                            helper.Message = string.Format(SoldeVik.IxdaVan.Tools.Properties.Resources.LocalizedText0311, totalCount);
                            // The progressor moves in 1% steps with a minimum of 1: 250 features
                            // give a step of 2, and 50 features give 0, which is raised to 1.
                            progressorStep = totalCount / 100;
                            if (progressorStep == 0)
                                progressorStep = 1;
                            helper.SetProgressorValues(0, totalCount, progressorStep);
                            int counter = helper.Position;
                            foreach (IFeature feature1 in LayerUtils.GetFeatures(InputFeatureLayer2, null, UseSelectedFeatures2, false))
                            {
                                // This per-feature check throws UserCancelException, while the
                                // checks every 500 items throw OperationCanceledException.
                                helper.VerifyCancellation<UserCancelException>();

                                // The copy is projected, densified and possibly simplified without
                                // touching the stored feature geometry.
                                IGeometry shape = feature1.ShapeCopy;
                                shape.Project(OutputSpatialReference);
                                ShapeReader.DensifyCurves(shape);

                                // Make sure the polygon is simple, otherwise correct it.
                                var topologicalOperator = shape as ITopologicalOperator;
                                // The type test guards the null-conditional; simplification
                                // happens only when the shape is not already known to be simple.
                                if (shape is ITopologicalOperator 
                                    && topologicalOperator?.IsKnownSimple == false)
                                {
                                    ShapeReader.SimplifyGeometry(shape);
                                }

                                // process each connected component of the polygon
                                var connectedComponentBag = (IGeometryCollection) ((IPolygon4) shape).ConnectedComponentBag;
                                // The cast assumes polygon shapes. Each connected component, an
                                // outer ring with its holes, is sent to the cache on its own.
                                for (int gIndex = 0; gIndex < connectedComponentBag.GeometryCount; gIndex++)
                                {
                                    var internalGeometry = connectedComponentBag.Geometry[gIndex];
                                    if (GeometryUtils.IsNullOrEmpty(internalGeometry))
                                        continue;

                                    var data = new GeometryHolder { Geometry = internalGeometry };

                                    // PrepareRead is called before every Serialize, once per
                                    // component.
                                    extentSet.PrepareRead();

                                    int result = extentSet.Serialize(data);

                                    // Any nonzero code stops the whole run: -3 yields the
                                    // duplicate-points message, and an unmapped code such as -7
                                    // yields the internal-error message.
                                    if (result != 0)
                                    {
                                        string message;
                                        if (!_errorMessages.TryGetValue(result, out message))
                                        {
                                            message = BriteTra.Resources.Resource.BuildConstrainedThiessenPolygons_InternalError;
                                        }
                                        throw new SoldeVik.Algorithms.Core.XTAlgorithmException(result, message);
                                    }

                                    // loop thru the constrained polygons
                                    int featureId;
                                    IGeometry polygon;
                                    // ReadGeometry returns null when no geometry is left, and
                                    // featureId receives the OID given to AddGeometry.
                                    while ((polygon = extentSet.ReadGeometry(out featureId)) != null)
                                    {
                                        // The counter from step one is reset and reused here. It
                                        // now counts inserted polygons across all components and
                                        // features.
                                        ++i;
                                        // populate the feature buffer
                                        outputFeatureBuffer.Shape = polygon;

                                        // add the ID of the source point
                                        if (checkForConstrainingFields)
                                        {
                                            if (idFieldIndex >= 0)
                                            {
                                                outputFeatureBuffer.set_Value(idFieldIndex, featureId);
                                            }
                                        }

                                        // 1. do the conversion
                                        for (int j = 0; j != conversionInfo.Length; ++j)
                                        {
                                            // There are three cases: a valid index other than the
                                            // geometry field copies the value from the source
                                            // feature, an index below -1 writes the default value,
                                            // and -1 or the geometry field writes nothing.
                                            if (conversionInfo[j].Index >= 0 && conversionInfo[j].Index != maxValueFieldIndex)
                                            {
                                                try
                                                {
                                                    // A new filter and search are made for every copied
                                                    // field of every polygon, each time selecting the
                                                    // source feature by featureId.
                                                    QueryFilterClass queryFilter = new QueryFilterClass()
                                                    {
                                                        WhereClause = string.Format(StringLookup.Lookup("", 62373), input.OIDFieldName, featureId)
                                                    };

                                                    // Any exception here, including a search that finds
                                                    // no feature, falls back to the entry's default
                                                    // value.
                                                    object val = InputFeatureLayer.Search(queryFilter, true).NextFeature().get_Value(conversionInfo[j].Index);
                                                    outputFeatureBuffer.SetFieldValue(j, val);
                                                }
                                                catch
                                                {
                                                    outputFeatureBuffer.SetFieldValue(j, conversionInfo[j].DefaultValue);
                                                }
                                            }
                                            else if (conversionInfo[j].Index < -1)
                                            {
                                                outputFeatureBuffer.SetFieldValue(j, conversionInfo[j].DefaultValue);
                                            }
                                        }

                                        // add new record
                                        outputFeatures.InsertFeature(outputFeatureBuffer);

                                        // Every 500th inserted polygon, for example the 500th and
                                        // the 1000th, triggers a flush and a cancellation check.
                                        if (i % 500 == 0)
                                        {
                                            // Flush the feature cache
                                            outputFeatures.Flush();

                                            // Cancel processing if the user has pressed Escape.
                                            helper.VerifyCancellation<OperationCanceledException>();
                                        };
                                    }
                                }

                                // The counter starts at the helper's current position, and after
                                // each step it is reset to zero.
                                if (++counter % progressorStep == 0)
                                {
                                    helper.Step();
                                    counter = 0;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // The flag records the failure before the throw passes the original
                        // exception on unchanged.
                        failed = true;
                        throw;
                    }
                    finally
                    {
                        // discard the cursors
                        if (sourceCursor != null)
                            Marshal.ReleaseComObject(sourceCursor);

                        // save all changes
                        outputFeatures.Flush();

                        if (outputFeatures != null)
                            Marshal.ReleaseComObject(outputFeatures);

                        // The failure flag tells the editor how to end the editing state.
                        workspaceEditor.SetEditingState(failed, "");
                    }
                }
            }
            finally
            {
                // The helper is disposed only after the load-only scope has closed.
                helper?.Dispose();
            }
        }

        /// <summary>
        /// Returns null for a layer that is not a feature layer. All returned cursors are
        /// recycling, so a feature object is reused between NextFeature calls.
        /// </summary>
        IFeatureCursor getFeatureCursor(ILayer layer, bool selectedOnly)
        {
            IFeatureLayer featureLayer = layer as IFeatureLayer;
            if (featureLayer == null)
                return null;

            IFeatureCursor cursor = null;
            QueryFilterClass queryFilter = new QueryFilterClass();
            bool recycling = true;

            if (selectedOnly)
            {
                ISelectionSet selectionSet = LayerUtils.GetSelectionSet(featureLayer);
                // When no selection set is available, a selectedOnly request falls through to a
                // search over all features.
                if (selectionSet != null)
                {
                    ICursor selectionCursor;
                    selectionSet.Search(queryFilter, true, out selectionCursor);
                    return (IFeatureCursor) selectionCursor;
                }
            }

            // The layer's display table is searched when the layer offers one; otherwise the layer
            // itself is searched.
            IDisplayTable displayTable = featureLayer as IDisplayTable;
            if (displayTable != null)
                cursor = (IFeatureCursor) displayTable.SearchDisplayTable(queryFilter, recycling);
            else
                cursor = featureLayer.Search(queryFilter, recycling);

            return cursor;
        }

        public ThiessenPolygonsExecutor()
        {
            // Codes -1 and -2 share the internal-error message; each other negative code has its
            // own message.
            _errorMessages = new Dictionary<int, string>
            {
                {-1, BriteTra.Resources.Resource.BuildConstrainedThiessenPolygons_InternalError},
                {-2, BriteTra.Resources.Resource.BuildConstrainedThiessenPolygons_InternalError},
                {-3, BriteTra.Resources.Resource.BuildConstrainedThiessenPolygons_DuplicatePoints},
                {-4, BriteTra.Resources.Resource.BuildConstrainedThiessenPolygons_PointOutOfExtentError},
                {-5, BriteTra.Resources.Resource.BuildConstrainedThiessenPolygons_CycleError},
                {-6, BriteTra.Resources.Resource.BuildConstrainedThiessenPolygons_SelfIntersectionError}
            };
        }
	}
}
