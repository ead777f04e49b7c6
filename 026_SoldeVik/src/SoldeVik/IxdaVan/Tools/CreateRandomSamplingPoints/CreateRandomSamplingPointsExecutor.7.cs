/*
 * Samples points and writes them through a FeatureWriter, either from the point features of a
 * reference selection or at random locations inside a constraining extent. FeatureSampler collects
 * reference points that pass the raster, layer and minimum-distance tests, then either shuffles
 * them or picks them cell by cell from a grid through a quadtree, and writes the requested number.
 * ConstrainingLayerValidation checks its parameters, then places random points in grid cells, with
 * a cap on the number of attempts. Both test each candidate against a MinDistanceChecker that
 * holds every point accepted so far, check for cancellation inside their loops, and move
 * tc.Position from its starting value toward 98.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Algorithms.Core;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Core.Enums;
using IxdaVan;
using GeometryUtils = SoldeVik.Utils.AL.GeometryUtils;

namespace SoldeVik.IxdaVan.Tools.CreateRandomSamplingPoints
{
    public sealed partial class CreateRandomSamplingPointsExecutor
    {
        #region Nested type: FeatureSampler

        private partial class FeatureSampler : SamplingBase
        {
            /// <summary>
            /// Turns reference point features into sample points, keeping only those that pass
            /// every filter. If the requested count covers all matching features, each passing
            /// feature is written at once. Otherwise the passing points are first collected, then
            /// reordered or spaced, and only the first npoints are written.
            /// </summary>
            private void SampleReferenceFeatures(FeatureWriter owner, TrackCancelHelper tc)
            {
                // Stays null when there is no constraining extent, so the spatial filter and the
                // distance grid are built without a boundary.
                IEnvelope boundary = null;
                if (!GeometryUtils.IsNullOrEmpty(Executor.ConstrainingExtent))
                {
                    boundary = GeometryUtils.CloneAndProject(Executor.ConstrainingExtent, ReferenceSelection.SpatialReference);
                }

                MinDistanceChecker distanceChecker = new MinDistanceChecker(Executor.MinAllowedDistanceUnits, owner.InputLayerSR);
                distanceChecker.BuildGrid(boundary, Executor.MinAllowedDistanceValue);
                int startPosition = tc.Position;
                // Progress runs from the current position up to 98. For example, a start of 8
                // leaves 90 steps to spread over the work below.
                int progressIncrement = 98 - startPosition;
                IQueryFilter filter = CreateSpatialFilter(boundary, ReferenceSelection.FeatureClass.ShapeFieldName);
                int featureCount = ReferenceSelection.CountMatchingFeatures(filter);

                int npoints;
                if (Executor.PointNumberUnit == PointNumberUnits.Percentage)
                {
                    // The percentage applies to the selection's FeatureCount, not to the filtered
                    // featureCount. For example, with FeatureCount 250 and a value of 10, npoints
                    // is floor(25.0) = 25.
                    npoints = (int)Math.Floor(ReferenceSelection.FeatureCount * Executor.PointNumberValue / 100d);
                }
                else
                {
                    npoints = (int)Math.Floor(Executor.PointNumberValue);
                }

                // An empty filtered result (featureCount 0) also takes this branch, so the
                // progress divisions by featureCount below never run with a zero divisor.
                if (npoints >= featureCount)
                {
                    // --- All matching features are taken.
                    int created = 0;
                    foreach (IFeature feature in EnumerateFeatures(ReferenceSelection.SearchFeatures(filter)))
                    {
                        ThrowIfCancelled(tc);
                        IPoint shape = (IPoint)feature.Shape;
                        if (GeometryUtils.IsNullOrEmpty(shape)) continue;
                        if (!RasterConstraintFilter.IsValidPoint(shape)) continue;
                        if (!LayerIndexSet.IsWithinConstrainingLayers(shape)) continue;
                        shape = GeometryUtils.CloneAndProject(shape, owner.InputLayerSR);
                        StripZAndM(shape);
                        // A point is kept only when IsNearPoint returns true. AddPoint then
                        // registers it, so later candidates are tested against every point already
                        // accepted.
                        if (!distanceChecker.IsNearPoint(shape)) continue;

                        distanceChecker.AddPoint(shape);
                        owner.CreateFeature(pBuff1 => pBuff1.Shape = shape);
                        created++;
                        // For example, with start 8, increment 90 and featureCount 45, the 15th
                        // created point sets the position to 8 + 15 * 90 / 45 = 38.
                        tc.Position = startPosition + created * progressIncrement / featureCount;
                    }
                    return;
                }

                // Only X and Y are kept, so Z and M are dropped here without StripZAndM. The list
                // index later serves as each point's ordinal in the quadtree.
                List<SimplePoint> pointList = new List<SimplePoint>(featureCount);
                foreach (IFeature feature in EnumerateFeatures(ReferenceSelection.SearchFeatures(filter)))
                {
                    ThrowIfCancelled(tc);
                    IPoint shape = (IPoint)feature.Shape;
                    if (GeometryUtils.IsNullOrEmpty(shape)) continue;
                    if (!RasterConstraintFilter.IsValidPoint(shape)) continue;
                    if (!LayerIndexSet.IsWithinConstrainingLayers(shape)) continue;
                    shape = GeometryUtils.CloneAndProject(shape, owner.InputLayerSR);
                    if (!distanceChecker.IsNearPoint(shape)) continue;

                    distanceChecker.AddPoint(shape);
                    double x, y;
                    shape.QueryCoords(out x, out y);
                    pointList.Add(new SimplePoint(x, y));
                    // Collecting the candidates uses one third of the progress range, reordering
                    // uses one sixth, and writing the output uses one half.
                    tc.Position = startPosition + pointList.Count * (progressIncrement / 3) / featureCount;
                }

                if (Executor.RandomizationMethod == RandomizationType.Random)
                {
                    ShuffleList(pointList, tc);
                }
                else
                {
                    pointList = SelectSpacedPoints(pointList, boundary, npoints, tc);
                }

                tc.Position += progressIncrement / 6;
                startPosition = tc.Position;
                // A single point object is reused for every output feature; only its coordinates
                // change between writes.
                IPoint oPoint = new PointClass { SpatialReference = owner.InputLayerSR };

                // --- Output.
                int pIdx = 0, nTruncate = Math.Min(npoints, pointList.Count);
                // Writes at most npoints points, in list order. Because the loop body runs only
                // when both values are positive, nTruncate is at least 1 and the progress division
                // is safe.
                while (npoints > 0 && pIdx < pointList.Count)
                {
                    ThrowIfCancelled(tc);
                    oPoint.PutCoords(pointList[pIdx].X, pointList[pIdx].Y);
                    owner.CreateFeature(pBuff1 => pBuff1.Shape = oPoint);

                    tc.Position = startPosition + (pIdx + 1) * (progressIncrement / 2) / nTruncate;
                    ++pIdx;
                    --npoints;
                }
            }

            /// <summary>
            /// Fisher-Yates shuffle: each position from the end swaps with a random index in [0,
            /// i], which gives every ordering the same chance.
            /// </summary>
            private void ShuffleList<T>(IList<T> list, TrackCancelHelper tc)
            {
                for (int i = list.Count - 1; i >= 1; i--)
                {
                    ThrowIfCancelled(tc);
                    int j = Random.Next(i + 1);
                    T item = list[i];
                    list[i] = list[j];
                    list[j] = item;
                }
            }

            /// <summary>
            /// Spreads the chosen points across grid cells. A random cell is picked, the quadtree
            /// is queried with the cell's extent, and the first point found that is not yet used is
            /// taken. The loop ends only once count points have been selected or every point has
            /// been used.
            /// </summary>
            private List<SimplePoint> SelectSpacedPoints(List<SimplePoint> points, IEnvelope boundary, int count, TrackCancelHelper tc)
            {
                List<SimplePoint> result = new List<SimplePoint>(count);
                QuadTree<RectangleRecord> index = BuildPointIndex(points, boundary);
                // The first grid is built with level 100d. Later grids use
                // Executor.RandomizationLevel.
                List<SampleContext> samples = GridSampler.GetGridCells(boundary, count, 100d);
                int[] sampleCounts = new int[samples.Count];
                HashSet<int> usedPoints = new HashSet<int>();
                int selected = 0;

                while (selected < count && selected < points.Count)
                {
                    ThrowIfCancelled(tc);
                    int selectedSample = PickRandomIndex(sampleCounts);
                    // A negative index from PickRandomIndex means no cell can be picked from the
                    // current counts. The grid is then rebuilt for only the points still needed,
                    // and its counts start again at zero.
                    if (selectedSample < 0)
                    {
                        samples = GridSampler.GetGridCells(boundary, count - selected, Executor.RandomizationLevel);
                        sampleCounts = new int[samples.Count];
                        selectedSample = PickRandomIndex(sampleCounts);
                    }

                    List<RectangleRecord> found = index.Query(GeometryHelper.EnvelopeToRectangle(samples[selectedSample].Extent));
                    // The cell's count goes up even when it holds no unused point, which changes
                    // the result of PickRandomIndex on later passes.
                    sampleCounts[selectedSample]++;
                    for (int i = 0; i < found.Count; i++)
                    {
                        int ordinal = found[i].Ordinal;
                        if (usedPoints.Contains(ordinal)) continue;

                        usedPoints.Add(ordinal);
                        result.Add(points[ordinal]);
                        selected++;
                        break;
                    }
                }

                return result;
            }

            /// <summary>
            /// Each point becomes a zero-size rectangle tagged with its list index, so query hits
            /// map back to points[Ordinal]. The tree's tolerance is the XY tolerance of the
            /// boundary's spatial reference.
            /// </summary>
            private QuadTree<RectangleRecord> BuildPointIndex(List<SimplePoint> points, IEnvelope boundary)
            {
                QuadTree<RectangleRecord> tree = new QuadTree<RectangleRecord>(GeometryHelper.EnvelopeToRectangle(boundary),
                                                                               (boundary.SpatialReference as ISpatialReferenceTolerance).XYTolerance);
                for (int i = 0; i < points.Count; i++)
                {
                    RectangleRecord record = new RectangleRecord();
                    record.Bounds4 = new XtRectangle(points[i].X, points[i].Y, points[i].X, points[i].Y);
                    record.Ordinal = i;
                    tree.Insert(record);
                }
                return tree;
            }
        }

        #endregion

        #region Nested type: ConstrainingLayerValidation

        private partial class ConstrainingLayerValidation : SamplingBase
        {
            public ConstrainingLayerValidation(CreateRandomSamplingPointsExecutor executor) : base(executor) { }

            /// <summary>
            /// Runs the base checks first. It then requires a non-null, non-empty constraining
            /// extent, a positive point count and a minimum distance that is not negative.
            /// </summary>
            public override void Validate()
            {
                base.Validate();
                if (Executor.ConstrainingExtent == null) throw new RequiredParameterNullException(global::IxdaVan.StringLookup.Decrypt("", 57700));
                if (Executor.ConstrainingExtent.IsEmpty) throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 57700), global::IxdaVan.StringLookup.Decrypt("", 63287));
                if (Executor.PointNumberValue <= 0) throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 61772), global::IxdaVan.StringLookup.Decrypt("", 60550));
                if (Executor.MinAllowedDistanceValue < 0) throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 58994), global::IxdaVan.StringLookup.Decrypt("", 59289));
            }

            /// <summary>
            /// Generates random points inside the projected constraining extent and stores their
            /// coordinates. It then writes one feature for each stored point.
            /// </summary>
            protected override void Generate(FeatureWriter owner, TrackCancelHelper tc)
            {
                int startPosition = tc.Position;
                int progressIncrement = 98 - startPosition;

                IEnvelope boundary = GeometryUtils.CloneAndProject(Executor.ConstrainingExtent, owner.InputLayerSR);
                int npoints = (int)Math.Floor(Executor.PointNumberValue);
                MinDistanceChecker distanceChecker = new MinDistanceChecker(Executor.MinAllowedDistanceUnits, owner.InputLayerSR);
                distanceChecker.BuildGrid(boundary, Executor.MinAllowedDistanceValue);

                List<SimplePoint> pointList = new List<SimplePoint>(npoints);
                double xMin, yMin, xMax, yMax;
                boundary.QueryCoords(out xMin, out yMin, out xMax, out yMax);
                IPoint oPoint = new PointClass { SpatialReference = owner.InputLayerSR };

                int pointsCreated = 0;
                // Caps the number of attempts at three per requested point; for example, 1000
                // points allow at most 3000 tries. The long multiplication cannot overflow for any
                // int count. If too many tries are rejected, fewer than npoints points are
                // produced.
                long maxNumberOfSplits = npoints * 3L;
                if (Executor.RandomizationMethod == RandomizationType.Random)
                {
                    // The random case is handled by GenerateRandomPoints, which receives the same
                    // checker, attempt cap and target count.
                    pointsCreated = GenerateRandomPoints(pointList, boundary, distanceChecker, oPoint, maxNumberOfSplits, npoints, tc);
                }
                else
                {
                    List<SampleContext> samples = GridSampler.GetGridCells(boundary, npoints, Executor.RandomizationLevel);
                    int[] sampleCounts = new int[samples.Count];
                    IRelationalOperator pBoundOp = (IRelationalOperator)boundary;

                    while (maxNumberOfSplits-- > 0 && pointsCreated < npoints)
                    {
                        ThrowIfCancelled(tc);

                        int selectedSample = PickRandomIndex(sampleCounts);
                        // When no cell can be picked, the grid is rebuilt for only the points
                        // still missing and its counts start again at zero.
                        if (selectedSample < 0)
                        {
                            samples = GridSampler.GetGridCells(boundary, npoints - pointsCreated, Executor.RandomizationLevel);
                            sampleCounts = new int[samples.Count];
                            selectedSample = PickRandomIndex(sampleCounts);
                        }

                        PlaceRandomPoint(pBoundOp, samples[selectedSample], oPoint);
                        // The attempt counts against the cell before the filters run, so a
                        // rejected point still uses up that cell's turn.
                        sampleCounts[selectedSample]++;

                        if (!RasterConstraintFilter.IsValidPoint(oPoint)) continue;
                        if (!LayerIndexSet.IsWithinConstrainingLayers(oPoint)) continue;
                        if (!distanceChecker.IsNearPoint(oPoint)) continue;

                        // A clone is stored because oPoint is moved on every attempt. Storing
                        // oPoint itself would shift the recorded position.
                        distanceChecker.AddPoint(GeometryUtils.Clone(oPoint));
                        pointsCreated++;
                        pointList.Add(new SimplePoint(oPoint.X, oPoint.Y));
                        tc.Position = startPosition + (pointsCreated + 1) * (progressIncrement / 2) / npoints;
                    }
                }

                // --- Output.
                startPosition = tc.Position;
                // Clears the reused point before the output loop sets new coordinates on it for
                // each feature.
                oPoint.SetEmpty();
                foreach (SimplePoint sp in pointList)
                {
                    ThrowIfCancelled(tc);
                    oPoint.PutCoords(sp.X, sp.Y);
                    owner.CreateFeature(pBuff1 => pBuff1.Shape = oPoint);

                    tc.Position = startPosition + (pointsCreated + 1) * (progressIncrement / 2) / npoints;
                }
            }
        }

        #endregion
    }
}
