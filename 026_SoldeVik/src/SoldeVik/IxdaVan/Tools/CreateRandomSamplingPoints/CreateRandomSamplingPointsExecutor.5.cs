/*
 * Checks the tool's parameters for a reference feature layer and then generates random sampling
 * points inside its features, with point and non-point geometries taking separate paths. Validate
 * runs before Generate and enforces the layer, geometry type, constraining layers, point-count
 * unit and value, and the optional count and minimum-distance fields that the generation later
 * reads by index. For polylines and polygons, features are read through an optional extent filter,
 * clipped to that extent, given a per-feature point count and minimum distance, and handed to a
 * shape-specific sampler. Those samplers share one MinDistanceChecker and one reusable point, and
 * progress is reported as features are processed.
 */
using System;
using System.Collections.Generic;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Utils;

namespace SoldeVik.IxdaVan.Tools.CreateRandomSamplingPoints
{
	/// <summary>
	/// The executor for the related tool.
	/// </summary>
	public sealed partial class CreateRandomSamplingPointsExecutor
	{
        private partial class FeatureSampler : CreateRandomSamplingPointsExecutor.SamplingBase
        {
            public override void Validate()
            {
                // Base checks run first, so the reference selection read below has already passed
                // them.
                base.Validate();
                IFeatureLayer referenceLayer = this.Executor.ReferenceLayer;
                if (referenceLayer == null)
                    throw new RequiredParameterNullException(global::IxdaVan.StringLookup.Decrypt("", 57486));
                if (!Localization2.LayerChecker.IsLayerValid(this.Executor.ReferenceLayer, true))
                    throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 57486));
                // Only polygon, polyline and point reference geometries are accepted.
                if (this.ReferenceSelection.GeometryType != esriGeometryType.esriGeometryPolygon && this.ReferenceSelection.GeometryType != esriGeometryType.esriGeometryPolyline && this.ReferenceSelection.GeometryType != esriGeometryType.esriGeometryPoint)
                    throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 57486), global::IxdaVan.StringLookup.Decrypt("", 63398));
                IFeatureLayer[] constrainingLayers = this.Executor.ConstrainingLayers;
                if (constrainingLayers != null)
                {
                    // A constraining layer is rejected if it is the reference layer itself, or if
                    // it resolves to the same feature class through a different layer.
                    foreach (IFeatureLayer constrainingLayer in constrainingLayers)
                    {
                        if (this.ReferenceSelection.FeatureLayer == constrainingLayer)
                            throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 63679), global::IxdaVan.StringLookup.Decrypt("", 57570));
                        if (this.ReferenceSelection.FeatureClass == CreateRandomSamplingPointsExecutor.GetFeatureClass(constrainingLayer))
                            throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 63679), global::IxdaVan.StringLookup.Decrypt("", 57570));
                    }
                }
                if (this.ReferenceSelection.GeometryType == esriGeometryType.esriGeometryPoint)
                {
                    // Point input accepts Percentage, which must lie in (0, 100], so 100 passes
                    // and 0 or 150 fail, or Total with no range check here.
                    if (this.Executor.PointNumberUnit == CreateRandomSamplingPointsExecutor.PointNumberUnits.Percentage)
                    {
                        if (this.Executor.PointNumberValue <= 0.0 || this.Executor.PointNumberValue > 100.0)
                            throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 61772), global::IxdaVan.StringLookup.Decrypt("", 61179));
                    }
                    else if (this.Executor.PointNumberUnit != CreateRandomSamplingPointsExecutor.PointNumberUnits.Total)
                        throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 58547), global::IxdaVan.StringLookup.Decrypt("", 63043));
                }
                else
                {
                    // Lines and polygons accept only the enum's default value or Total.
                    if (this.Executor.PointNumberUnit != default(CreateRandomSamplingPointsExecutor.PointNumberUnits) && this.Executor.PointNumberUnit != CreateRandomSamplingPointsExecutor.PointNumberUnits.Total)
                        throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 58547), global::IxdaVan.StringLookup.Decrypt("", 58224));
                    // A point-count field overrides the fixed value, so the fixed value is only
                    // required to be positive when no field is named.
                    if (!string.IsNullOrEmpty(this.Executor.PointNumberFieldName))
                    {
                        IField pointNumberField = this.ReferenceSelection.GetField(this.Executor.PointNumberFieldName);
                        if (pointNumberField == null)
                            throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 61871), string.Format(global::IxdaVan.StringLookup.Decrypt("", 61018), (object)this.Executor.PointNumberFieldName));
                        esriFieldType fieldType = pointNumberField.Type;
                        // This accepts the esriFieldType members up to and including Double, which
                        // are the numeric types, plus OID, because the value is later read with
                        // Convert.ToInt32.
                        if (fieldType > esriFieldType.esriFieldTypeDouble && fieldType != esriFieldType.esriFieldTypeOID)
                            throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 61871), string.Format(global::IxdaVan.StringLookup.Decrypt("", 57359), (object)this.Executor.PointNumberFieldName));
                    }
                    else if (this.Executor.PointNumberValue <= 0.0)
                        throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 61772), global::IxdaVan.StringLookup.Decrypt("", 60550));
                }
                if (!string.IsNullOrEmpty(this.Executor.MinAllowedDistanceFieldName))
                {
                    IField minDistanceField = this.ReferenceSelection.GetField(this.Executor.MinAllowedDistanceFieldName);
                    if (minDistanceField == null)
                        throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 63379), string.Format(global::IxdaVan.StringLookup.Decrypt("", 61018), (object)this.Executor.MinAllowedDistanceFieldName));
                    esriFieldType fieldType = minDistanceField.Type;
                    // A valid distance field ends validation here, so MinAllowedDistanceValue is
                    // checked only when no distance field is named.
                    if (fieldType <= esriFieldType.esriFieldTypeDouble)
                        return;
                    throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 63379), string.Format(global::IxdaVan.StringLookup.Decrypt("", 57359), (object)this.Executor.MinAllowedDistanceFieldName));
                }
                if (this.Executor.MinAllowedDistanceValue < 0.0)
                    throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 58994), global::IxdaVan.StringLookup.Decrypt("", 59289));
            }

            /// <summary>
            /// Point layers go to a separate sampler, and lines and polygons share the feature loop
            /// below.
            /// </summary>
            protected override void Generate(CreateRandomSamplingPointsExecutor.FeatureWriter pObject, TrackCancelHelper trackCancel)
            {
                if (this.ReferenceSelection.GeometryType == esriGeometryType.esriGeometryPoint)
                    this.SamplePointFeatures(pObject, trackCancel);
                else
                    this.SampleLineAndPolygonFeatures(pObject, trackCancel);
            }

            private void SampleLineAndPolygonFeatures(CreateRandomSamplingPointsExecutor.FeatureWriter featureWriter, TrackCancelHelper trackCancel)
            {
                // In Total mode pointNumber is a budget for the whole selection, spread across
                // features by the weights built below, and otherwise it is a count per feature.
                bool isTotal = this.Executor.PointNumberUnit == CreateRandomSamplingPointsExecutor.PointNumberUnits.Total;
                int generatedCount = 0;
                CreateRandomSamplingPointsExecutor.MinDistanceChecker distanceChecker = new CreateRandomSamplingPointsExecutor.MinDistanceChecker(this.Executor.MinAllowedDistanceUnits, featureWriter.SpatialReference);
                // These indexes stay negative when the field name is empty or absent, which turns
                // off per-feature reads in the loop.
                int minDistanceFieldIndex = this.ReferenceSelection.FindFieldIndex(this.Executor.MinAllowedDistanceFieldName);
                int pointNumberFieldIndex = this.ReferenceSelection.FindFieldIndex(this.Executor.PointNumberFieldName);
                // A fractional count is rounded down, so 12.7 requests 12 points.
                int pointNumber = (int)Math.Floor(this.Executor.PointNumberValue);
                // A single point object carries the reference spatial reference and is reused by
                // every sampler call instead of being allocated per point.
                IPoint point = new PointClass() { SpatialReference = this.ReferenceSelection.SpatialReference };
                double minDistance = this.Executor.MinAllowedDistanceValue;
                int startPosition = trackCancel.Position;
                // Progress is mapped from the current position up to 98 by processed features, so
                // with a start of 10 and 4 features, two processed features give 10 + 2 * 88 / 4 =
                // 54.
                int positionRange = 98 - startPosition;
                IEnvelope extent = null;
                // The constraining extent is projected into the reference spatial reference so it
                // can both filter the query and clip each shape.
                if (!Localization2.GeometryUtils.IsNullOrEmpty((IGeometry)this.Executor.ConstrainingExtent))
                    extent = Localization2.GeometryUtils.CloneAndProject<IEnvelope>(this.Executor.ConstrainingExtent, this.ReferenceSelection.SpatialReference);
                IQueryFilter filter = this.CreateSpatialFilter((IGeometry)extent, this.ReferenceSelection.FeatureClass.ShapeFieldName);
                int featureCount = this.ReferenceSelection.CountMatchingFeatures(filter);
                int processedCount = 0;
                // Weights are keyed by feature OID and are built only in Total mode, from the same
                // filter used for the search.
                IReadOnlyDictionary<int, int> pointsPerFeature = isTotal ? this.ReferenceSelection.BuildFeatureWeights(filter, pointNumber) : (IReadOnlyDictionary<int, int>)null;
                using (IEnumerator<IFeature> enumerator = CreateRandomSamplingPointsExecutor.EnumerateFeatures(this.ReferenceSelection.SearchFeatures(filter)).GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        IFeature feature = enumerator.Current;
                        // Cancellation is checked once per feature before any geometry work.
                        CreateRandomSamplingPointsExecutor.ThrowIfCancelled(trackCancel);
                        try
                        {
                            IGeometry shape = feature.Shape;
                            // Features with empty geometry produce no points but still count
                            // toward progress through the finally block.
                            if (Localization2.GeometryUtils.IsNullOrEmpty(shape))
                                continue;
                            if (pointNumberFieldIndex >= 0)
                            {
                                // A field value of zero or less skips the feature.
                                pointNumber = Convert.ToInt32(feature.get_Value(pointNumberFieldIndex));
                                if (pointNumber <= 0)
                                    continue;
                            }
                            if (minDistanceFieldIndex >= 0)
                                minDistance = Convert.ToDouble(feature.get_Value(minDistanceFieldIndex));
                            if (!Localization2.GeometryUtils.IsNullOrEmpty((IGeometry)extent))
                            {
                                // A copy is clipped because Clip changes the geometry in place,
                                // which leaves the feature's own shape unmodified.
                                shape = feature.ShapeCopy;
                                ((ITopologicalOperator)shape).Clip(extent);
                            }
                            int featurePointNumber = pointNumber;
                            if (isTotal && pointsPerFeature != null)
                                pointsPerFeature.TryGetValue(feature.OID, out featurePointNumber);
                            // Attempts are capped at three times the requested count, so 5 points
                            // allow 15 tries.
                            long maxAttempts = (long)(featurePointNumber * 3);
                            // The distance grid is rebuilt for each feature's envelope and
                            // distance, so spacing is enforced within one feature and not across
                            // features.
                            distanceChecker.BuildGrid(shape.Envelope, minDistance);
                            esriGeometryType geometryType = this.ReferenceSelection.GeometryType;
                            if (geometryType == esriGeometryType.esriGeometryPolyline)
                                this.SamplePolylineByDistance(featureWriter, trackCancel, distanceChecker, shape, point, maxAttempts, featurePointNumber);
                            else if (geometryType == esriGeometryType.esriGeometryPolygon)
                                this.SampleAreaByCells(featureWriter, trackCancel, distanceChecker, shape, point, maxAttempts, featurePointNumber, pointNumberFieldIndex);
                            // This sums the counts allotted to each feature, not the points
                            // actually written, and stops once the sum reaches the total.
                            if (isTotal && (generatedCount = generatedCount + featurePointNumber) >= pointNumber)
                                return;
                        }
                        finally
                        {
                            // Running in finally means skipped, returned or failed features still
                            // advance the counter, so progress keeps moving.
                            ++processedCount;
                            // While cancellation is pending, the position is left unchanged.
                            if (!trackCancel.CancellationPending)
                                trackCancel.Position = startPosition + processedCount * positionRange / featureCount;
                        }
                    }
                }
            }
        }
	}
}
