/*
 * Generates random sampling points along polylines and inside areas, writing each accepted point
 * through the FeatureWriter after projecting it to the output spatial reference. A candidate must
 * pass the constraining layers and the raster filter. It must also pass the MinDistanceChecker,
 * which records each accepted point so that later candidates are tested against it. Uniform
 * randomization uses plain rejection sampling with an attempt budget. Otherwise polylines get one
 * jittered point per equal-length stretch, and areas get a grid of cell points that is moved
 * relative to the centroid until no more than the requested count remain valid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Utilities;
using IxdaVan;
using GeometryUtils = SoldeVik.Utils.AL.GeometryUtils;

namespace SoldeVik.IxdaVan.Tools.CreateRandomSamplingPoints {
	public sealed partial class CreateRandomSamplingPointsExecutor {
        private partial class FeatureSampler : CreateRandomSamplingPointsExecutor.SamplingBase {
            /// <summary>
            /// f is an attempt budget and g the number of equal stretches along the line; e is
            /// reused as the output point for every query.
            /// </summary>
            private void SamplePolylineByDistance(CreateRandomSamplingPointsExecutor.FeatureWriter a, TrackCancelHelper b, CreateRandomSamplingPointsExecutor.MinDistanceChecker c, IGeometry d, IPoint e, long f, int g) {
                if (this.Executor.RandomizationMethod == RandomizationType.Uniform) {
                    SamplePolylineRandomly(a, b, c, d, e, f, g);
                    return;
                }
                IPolyline i = (IPolyline)d;
                double h = i.Length / g;
                // j shrinks each stretch toward its midpoint: level 100 gives j = 0 and the full
                // stretch, while level 0 gives j = 1 and only the midpoint.
                double j = 1 - this.Executor.RandomizationLevel / 100d;
                for (int k = 0; f > 0 && k < g; k++) {
                    ThrowIfCancelled(b);
                    double l = k * h, m = l + h;
                    double p = (l + m) / 2;
                    // Example: with length 100, g = 4 and level 50, h = 25 and j = 0.5, so for k =
                    // 1 the window 25..50 narrows to 31.25..43.75 around 37.5.
                    l += (p - l) * j;
                    m -= (m - p) * j;
                    var o = GridSampler.Lerp(this.Random.NextDouble(), l, m);
                    // With asRatio false, o is a distance along the line, not a fraction of it.
                    i.QueryPoint(esriSegmentExtension.esriNoExtension, o, false, e);
                    if (this.LayerIndexSet.IsWithinConstrainingLayers(e) && this.RasterConstraintFilter.IsValidPoint(e)) {
                        var s = new ProjectedPointSlot();
                        s.Location = GeometryUtils.CloneAndProject<IPoint>(e, a.OutputSpatialReference);
                        StripZAndM(s.Location);

                        // A point is recorded and written only when the checker accepts it, so
                        // later candidates are measured against it.
                        if (c.IsNearPoint(s.Location)) {
                            c.AddPoint(s.Location);
                            a.InsertFeature(s.WriteShape);
                        }
                    }
                    // f drops on every stretch, accepted or not, so at most min(f, g) stretches
                    // are tried.
                    f--;
                }
            }
            /// <summary>
            /// f caps the number of attempts and g the number of points written, and the loop stops
            /// at whichever limit is reached first.
            /// </summary>
            private void SamplePolylineRandomly(CreateRandomSamplingPointsExecutor.FeatureWriter a, TrackCancelHelper b, CreateRandomSamplingPointsExecutor.MinDistanceChecker c, IGeometry d, IPoint e, long f, int g) {
                var i = (IPolyline)d;
                int l = 0;
                for (int k = 0; k < f && l < g; k++) {
                    var s = new ExtraPointShapeWriter();
                    ThrowIfCancelled(b);
                    var m = this.Random.NextDouble();
                    // asRatio true makes the random value in [0, 1) a fraction of the line length.
                    i.QueryPoint(esriSegmentExtension.esriNoExtension, m, true, e);
                    if (this.LayerIndexSet.IsWithinConstrainingLayers(e) && this.RasterConstraintFilter.IsValidPoint(e)) {
                        s.Location = GeometryUtils.CloneAndProject<IPoint>(e, a.OutputSpatialReference);
                        StripZAndM(s.Location);

                        if (c.IsNearPoint(s.Location)) {
                            c.AddPoint(s.Location);
                            a.InsertFeature(s.WriteShape);
                            l++;
                        }
                    }
                }
            }
            private void SampleSpatialIndex(CreateRandomSamplingPointsExecutor.FeatureWriter a, TrackCancelHelper b, CreateRandomSamplingPointsExecutor.MinDistanceChecker c, IGeometry d, IPoint e, long f, int g, int h) {
                var i = d as ISpatialIndex;
                var j = i;
                // Geometries that expose a spatial index get indexing enabled and the index
                // invalidated before the many Contains tests made below.
                if (j != null) {
                    i.AllowIndexing = true;
                    i.Invalidate();
                }

                int l = 0;
                // Rejection sampling: each attempt draws a point in the envelope and keeps it only
                // if the shape contains it and every filter accepts it.
                for (int m = 0; m < f && l < g; m++) {
                    var n = new CandidatePointShapeWriter();
                    ThrowIfCancelled(b);
                    if (TryPlaceRandomPoint(d, e) && this.LayerIndexSet.IsWithinConstrainingLayers(e) && this.RasterConstraintFilter.IsValidPoint(e)) {
                        n.Location = GeometryUtils.CloneAndProject<IPoint>(e, a.OutputSpatialReference);
                        StripZAndM(n.Location);
                        if (!c.IsNearPoint(n.Location)) continue;

                        c.AddPoint(n.Location);
                        a.InsertFeature(n.WriteShape);
                        l++;
                    }
                }
            }
            /// <summary>
            /// Draws a uniform point in the envelope of a into b and reports whether a contains it;
            /// b is overwritten even when the result is false.
            /// </summary>
            private bool TryPlaceRandomPoint(IGeometry a, IPoint b) {
                var c = (IRelationalOperator)a;
                var d = a.Envelope;

                var e = GridSampler.Lerp(this.Random.NextDouble(), d.XMin, d.XMax);
                var f = GridSampler.Lerp(this.Random.NextDouble(), d.YMin, d.YMax);
                b.PutCoords(e, f);
                return c.Contains(b);
            }
            private void SampleAreaByCells(CreateRandomSamplingPointsExecutor.FeatureWriter a, TrackCancelHelper b, CreateRandomSamplingPointsExecutor.MinDistanceChecker c, IGeometry d, IPoint e, long f, int g, int h) {
                // Zero requested points writes nothing before j is derived from g.
                if (g == 0) return;
                if (this.Executor.RandomizationMethod == RandomizationType.Uniform) {
                    SampleSpatialIndex(a, b, c, d, e, f, g, h);
                    return;
                }
                var i = (IRelationalOperator)d;

                // j is the ceiling of sqrt(g), the number of cells per side: g = 10 gives floor 3,
                // and since 9 < 10, j = 4.
                double j = Math.Floor(Math.Sqrt(g));
                if (j * j < g) j++;

                // The cell side is the root of the allowed area divided by j, so j × j such cells
                // cover that area.
                var k = Math.Sqrt(this.LayerIndexSet.ComputeAllowedArea(d)) / j;

                // A single cell (g = 1) skips splitting and uses the envelope centroid as its only
                // point.
                var k2 = j != 1 ? GridSampler.SplitIntoCells(d, k, g, this.Executor.RandomizationLevel) : new List<SampleContext> { new SampleContext { Extent = d.Envelope, State = ContourSortMode.Inside, Point = (d.Envelope as IArea).Centroid } };

                var n = MarkValidPoints(c, i, k2);

                IPoint o = ((IArea)d).Centroid;
                // p is the largest distance from the centroid o to any cell point.
                double p = FindMinimumDistance(o, k2);
                double q = 0.001;

                // A tolerance reported as too large replaces the default 0.001 in the slack term.
                if (((ISpatialReferenceTolerance)d.SpatialReference).XYToleranceValid == esriSRToleranceEnum.esriSRToleranceTooLarge) {
                    q = ((ISpatialReferenceTolerance)d.SpatialReference).XYTolerance;
                }
                // r is the displacement budget: half the envelope diagonal minus p, plus twice the
                // tolerance; a 6 × 8 envelope with p = 4 and q = 0.001 gives 5 - 4 + 0.002 =
                // 1.002.
                double r = Math.Sqrt(d.Envelope.Height * d.Envelope.Height / 4 + d.Envelope.Width * d.Envelope.Width / 4) - p + (2 * q);

                var s = n - g;
                var t = n;
                double offsetScaleIncrement = 1.1;
                // Each pass moves every point along its ray from o in proportion to its distance,
                // then recounts valid points until no more than g remain.
                while (n > g) {
                    var oldSign = Math.Sign(s);
                    RelaxPoints(o, k2, p, r, oldSign);
                    // The checker grid is rebuilt over the envelope at its current cell size
                    // before MarkValidPoints tests and adds the moved points again.
                    c.BuildGrid(d.Envelope, c.CellSize);
                    n = MarkValidPoints(c, i, k2);
                    s = n - g;
                    if (oldSign != Math.Sign(s)) r /= 2; // the search overshot the target
                    // While the count stalls, r grows by a factor that itself grows 10% per stall
                    // (1.1, 1.21, 1.331); once the count changes, the factor shrinks 10% and
                    // resets to 1.1 when it drops below 1.
                    if (t == n) { // This lets me expand the area when valid features count remains constant.
                        r *= offsetScaleIncrement;
                        offsetScaleIncrement = 1.1 * offsetScaleIncrement;
                    } else {
                        t = n;
                        offsetScaleIncrement = 0.9 * offsetScaleIncrement;
                        if (offsetScaleIncrement < 1) offsetScaleIncrement = 1.1;
                    }
                }

                // Only the points marked valid by the last MarkValidPoints pass are projected and
                // written.
                for (int u = 0; u < k2.Count; u++) {
                    if (k2[u].Valid == false) continue;
                    var v = new ProjectedPointPacket();
                    v.Location = GeometryUtils.CloneAndProject<IPoint>(k2[u].Point, a.OutputSpatialReference);
                    a.InsertFeature(v.WriteShape);
                }
            }

            /// <summary>
            /// Each point is displaced along the line through a by its distance from a times d / c;
            /// e = 1 pushes it away, and e = -1 pulls it toward a, since negating both Atan2
            /// arguments turns the angle half a turn.
            /// </summary>
            private void RelaxPoints(IPoint a, List<SampleContext> b, double c, double d, int e) {
                double k1, k2;
                a.QueryCoords(out k1, out k2);

                double f = d / c;
                for (var i = 0; i < b.Count; i++) {
                    double px, py;
                    b[i].Point.QueryCoords(out px, out py);
                    double dx = px - k1, dy = py - k2;

                    // Example: offset (3, 4) has distance 5, so with d / c = 0.2 it moves 1 unit,
                    // to offset (3.6, 4.8) for e = 1 or (2.4, 3.2) for e = -1.
                    double bCenter = Math.Sqrt(dx * dx + dy * dy) * f;

                    var angleRads = Math.Atan2(dy * e, dx * e);
                    var x = px + bCenter * Math.Cos(angleRads);
                    var y = py + bCenter * Math.Sin(angleRads);
                    b[i].Point.PutCoords(x, y);
                }
            }

            /// <summary>
            /// Every flag is reset first, and each accepted point is added to the checker at once,
            /// so later points in the list are tested against earlier ones and the result depends
            /// on list order.
            /// </summary>
            private int MarkValidPoints(CreateRandomSamplingPointsExecutor.MinDistanceChecker a, IRelationalOperator b, List<SampleContext> c) {
                int validCount = 0, d = c.Count;
                for (int i = 0; i < d; i++) {
                    c[i].Valid = false;
                    var f = c[i].Point;
                    if (this.LayerIndexSet.IsWithinConstrainingLayers(f) && this.RasterConstraintFilter.IsValidPoint(f) && a.IsNearPoint(f) && b.Contains(f)) {
                        c[i].Valid = true;
                        validCount++;
                        a.AddPoint(f);
                    }
                }
                return validCount;
            }

            /// <summary>
            /// Keeps the largest squared distance from a and takes the root once at the end; an
            /// empty list leaves double.MinValue, whose root is NaN.
            /// </summary>
            private double FindMinimumDistance(IPoint a, List<SampleContext> b) {
                double x, y;
                a.QueryCoords(out x, out y);

                double minDist = double.MinValue;

                int bCount = b.Count;
                for (int j = 0; j < bCount; j++) {
                    double x2, y2;
                    b[j].Point.QueryCoords(out x2, out y2);

                    double dx = x - x2, dy = y - y2;
                    double d = (dx * dx) + (dy * dy);
                    if (d > minDist) minDist = d;
                }
                return Math.Sqrt(minDist);
            }
        }
    }
}
