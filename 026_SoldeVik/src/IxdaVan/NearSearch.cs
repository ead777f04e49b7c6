/*
 * Finds, for one input feature at a time, the candidate-layer features that touch or lie near it,
 * and measures their distance and, on request, a point along the near feature, its side and a
 * bearing. The constructor settles the working spatial reference and the candidates' total extent,
 * and builds spatial indexes when that extent overlaps the input; it must finish before
 * FindNearest is called. FindNearest takes intersecting features at distance zero, then fills the
 * rest from a growing envelope search, nearest first and within the tolerance. Per-candidate
 * object id sets keep features already taken out of later queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Algorithms.ArcGIS;
using SoldeVik.Algorithms.Core;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Tools.Near;
using Environment = System.Environment;
using esriUnits = ESRI.ArcGIS.esriSystem.esriUnits;


namespace IxdaVan
{
    /// <summary>
    /// Finds the features of the candidate layers that lie near a feature of the input table.
    /// </summary>
    internal class NearSearch
    {
        /// <summary>
        /// Gives the cancel tracker to index building, and cancellation is checked after each
        /// candidate is indexed.
        /// </summary>
        private readonly TrackCancelHelper trackCancel;

        /// <summary>
        /// Settings of the search
        /// </summary>
        private readonly MeasurementSettings info;

        /// <summary>
        /// The attribute table that distances are to be calculated over, from input featurelayer or input table. Must also be featureclass
        /// </summary>
        private readonly IAttributeTable table;

        /// <summary>
        /// The feature class that distances will be calculated from
        /// </summary>
        private readonly IFeatureClass featureClass;

        /// <summary>
        /// All the candidate feature classes that are searched. May include the input feature class itself
        /// </summary>
        private readonly CandidateFeatureClass[] mrglyrs;

        /// <summary>
        /// Set when there is nothing to search: no candidate extent, or the only candidate feature is the input feature itself.
        /// </summary>
        private bool needsMoreData;

        /// <summary>
        /// Converts geometries to points and measures distances and azimuths in the working spatial
        /// reference, on the spheroid when that length measurement is chosen; its IsReversed
        /// follows FlagThree.
        /// </summary>
        private readonly SpheroidDistance vpinfo;

        /// <summary>
        /// The smallest distance for which a bearing is calculated
        /// </summary>
        private readonly double minDistance;

        /// <summary>
        /// True only when the input is in a projected coordinate system and spheroid lengths are
        /// wanted; then input shapes and extents are projected to that system's geographic
        /// coordinate system before use.
        /// </summary>
        private readonly bool thereShouldBeAProjection;
        /// <summary>
        /// Union of all candidate extents in the working spatial reference; the growing search
        /// stops once its envelope contains this one.
        /// </summary>
        private readonly IEnvelope userEnvelope;

        /// <summary>
        /// Size handed to EnvelopeHelpers.WithDefaultSize for the first query envelope; it stays
        /// zero unless the input is point or multipoint.
        /// </summary>
        private double boxGrowFactor;
        /// <summary>
        /// Cloned candidate shapes keyed by object id and then by candidate, filled by
        /// GetCachedVpPoint; entries are never removed here, so they last across FindNearest calls.
        /// </summary>
        private readonly Dictionary<int, Dictionary<CandidateFeatureClass, IGeometry>> projectedGeoCache;
        /// <summary>
        /// Counts FindNearest calls that got past the empty checks, so the memory check runs on
        /// every 250th.
        /// </summary>
        private int reportCount;
        /// <summary>
        /// The working spatial reference: the input's own, or its geographic coordinate system when
        /// thereShouldBeAProjection is set.
        /// </summary>
        private readonly ISpatialReference _spatialReference;
        private bool _intersectsInput;

        /// <summary>
        /// Order matters: _spatialReference must be set before minDistance, the candidates and
        /// vpinfo read SpatialReference, and InitializeEnvelopes runs last because it needs all of
        /// them.
        /// </summary>
        public NearSearch(IAttributeTable source, IEnumerable<IFeatureLayer> allFLs, MeasurementSettings info, TrackCancelHelper trackCancel)
        {
            userEnvelope = new EnvelopeClass();
            projectedGeoCache = new Dictionary<int, Dictionary<CandidateFeatureClass, IGeometry>>();
            table = source;
            featureClass = (IFeatureClass)this.table.AttributeTable;
            this.info = info;
            this.trackCancel = trackCancel;
            // FlagFour or FlagFive forces FlagThree on, so FindIntersecting then computes near
            // points and vpinfo is built reversed.
            if (this.info.FlagFive || this.info.FlagFour)
                this.info.FlagThree = true;

            var lengthMeasuresOnSpheroid = info.LengthMeasurement == LengthMeasurementType.Spheroid;
            var originalSR = ((IGeoDataset)this.table).SpatialReference;
            var proj = originalSR as IProjectedCoordinateSystem;
            thereShouldBeAProjection = proj != null && lengthMeasuresOnSpheroid;
            ISpatialReference sr = (thereShouldBeAProjection ? proj.GeographicCoordinateSystem : originalSR);
            _spatialReference = sr;

            // The smallest measurable distance: 0.001 on the spheroid, otherwise the search
            // tolerance of the working spatial reference.
            minDistance = (lengthMeasuresOnSpheroid ? 0.001 : EnvelopeHelpers.GetSearchTolerance(SpatialReference));
            // A missing tolerance becomes double.MaxValue, meaning no distance limit; a tolerance
            // below minDistance is raised to it. Example: 0.0001 with spheroid lengths becomes
            // 0.001.
            this.info.Tolerance = Math.Max(this.info.Tolerance ?? double.MaxValue, minDistance);
            var thisDataSourcePath = LayerUtils.GetDataSourcePath((IFeatureLayer)this.table);
            // Null layers are dropped; a candidate whose data source path matches the input's is
            // marked as the source, so the input feature can be kept out of its own results.
            mrglyrs = allFLs.Where(layer => layer != null).Select(layer => new CandidateFeatureClass((IDisplayTable)layer, this.info.FlagTwo, LayerUtils.GetDataSourcePath(layer) == thisDataSourcePath, SpatialReference)).ToArray();
            vpinfo = new SpheroidDistance(SpatialReference, lengthMeasuresOnSpheroid)
            {
                IsReversed = this.info.FlagThree
            };

            InitializeEnvelopes();
        }

        public ISpatialReference SpatialReference => _spatialReference;

        /// <summary>
        /// True when the input extent and the union of candidate extents overlap as rectangles;
        /// false when either is empty.
        /// </summary>
        public bool IntersectsInput
        {
            get => _intersectsInput;
            private set => _intersectsInput = value;
        }

        /// <summary>
        /// Fills userEnvelope, boxGrowFactor, IntersectsInput and needsMoreData from the input and
        /// candidate extents; FindIntersecting and NearByOID read all four.
        /// </summary>
        private void InitializeEnvelopes()
        {
            var geoDataset = (IGeoDataset)featureClass;
            //get the extent that the user intended to be looking at
            var ext = geoDataset.Extent;

            if (thereShouldBeAProjection)
                ext = GeometryUtils.CloneAndProject(ext, SpatialReference);
            if (featureClass.ShapeType == esriGeometryType.esriGeometryPoint || featureClass.ShapeType == esriGeometryType.esriGeometryMultipoint)
            {
                var fc = featureClass.FeatureCount(new QueryFilterClass());
                // Four times the average spacing of features along the wider axis. Example: an
                // extent 100 wide and 50 high with 200 features gives 4 × max(0.25, 0.5) = 2.
                boxGrowFactor = 4.0 * Math.Max(ext.Height/fc, ext.Width/fc);
                // A zero-sized extent, such as a single point, gives zero, so a small fixed size
                // is used instead.
                if (boxGrowFactor <= 0)
                    boxGrowFactor = .04;
            }
            // The envelope starts empty; setting its spatial reference first lets each projected
            // candidate extent be unioned in the same system.
            userEnvelope.SpatialReference = SpatialReference;
            foreach (var t in mrglyrs)
            {
                var sourceextent = ((IGeoDataset)t.FeatureClass).Extent;
                if (t.NeedsProjection)
                    sourceextent = GeometryUtils.CloneAndProject(sourceextent, SpatialReference);
                userEnvelope.Union(sourceextent);
            }

            // see if the user envelope and map envelope overlap.
            if (!ext.IsEmpty && !userEnvelope.IsEmpty)
                IntersectsInput = !(ext.XMin > userEnvelope.XMax) && !(ext.YMin > userEnvelope.YMax)
                    && !(ext.XMax < userEnvelope.XMin) && !(ext.YMax < userEnvelope.YMin);
            else
                IntersectsInput = false;

            // The index covers the union of the input extent and all candidates so any input shape
            // can be looked up; FindIntersecting relies on it and yields nothing when there is no
            // overlap.
            if (IntersectsInput)
            {
                // The search areas overlap, so set up spatial indexing on the candidates (which is way faster)
                var unionned = GeometryUtils.Clone(ext);
                unionned.Union(userEnvelope);

                foreach (var fs in mrglyrs.Where(c => c.Index != null))
                {
                    ((IFeatureIndex)fs.Index).Index(trackCancel.TrackCancel, unionned);
                    trackCancel?.VerifyCancellation<UserCancelException>();
                }
            }
            // do we have any data to process?
            if (userEnvelope.IsEmpty)
            {
                // With no candidate extent there is nothing to find, and FindNearest returns empty
                // lists.
                needsMoreData = true;
                return;
            }
            // When the only candidate is the input layer itself, there is nothing to search if it
            // holds a single feature that is also the only input row.
            if (mrglyrs.Length == 1 && mrglyrs[0].IsSource)
            {
                var ssjm = new SelectionInputCursorCreator { Table = table, UseSelection = info.FlagOne };
                var cursor = ssjm.CreateCursor(null, out var numSelected);
                var featureCursor = mrglyrs[0].Search(null);
                try
                {
                    var firstRowOID = cursor?.NextRow()?.OID;
                    var shpJoinOID = featureCursor?.NextFeature()?.OID;
                    // True only if at most one row is selected, the candidate has no second
                    // feature, and the first input row and first candidate feature share an object
                    // id.
                    needsMoreData = numSelected <= 1 && featureCursor?.NextFeature() == null && firstRowOID == shpJoinOID;
                }
                finally
                {
                    // Both cursors are COM objects and are released in finally, even when reading
                    // throws.
                    if (featureCursor != null)
                        Marshal.ReleaseComObject(featureCursor);
                    if (cursor != null)
                        Marshal.ReleaseComObject(cursor);
                }
            }
        }

        /// <summary>
        ///     Do all the actual near calculations
        /// </summary>
        /// <param name="cfc"></param>
        /// <returns></returns>
        public IReadOnlyList<NearResult> FindNearest(IFeature cfc, int? maxCount)
        {
            // A null maxCount means no limit.
            maxCount = maxCount ?? int.MaxValue;
            var dists = new List<NearResult>();
            // Nothing is searched for an input without geometry or when the constructor found
            // nothing to search.
            if (needsMoreData || GeometryUtils.IsNullOrEmpty(cfc.Shape))
                return dists;

            // Intersecting features come first at distance zero; NearByOID gets the remaining
            // count and the found list so it skips them. Example: maxCount 5 with 2 intersecting
            // leaves 3 for NearByOID.
            var searchResults = FindIntersecting(cfc, maxCount);
            dists.AddRange(searchResults);
            if (dists.Count < maxCount)
            {
                var moreResults = NearByOID(cfc, maxCount - dists.Count, dists);
                dists.AddRange(moreResults);
            }

            ++reportCount;
            // Every 250 calls, if the process working set is above 1024 MB, a full collection runs
            // twice around waiting for finalizers; any exception here is swallowed so it never
            // stops the search.
            if (reportCount % 250 == 0)
            {
                try
                {
                    if (Environment.WorkingSet / 1024 / 1024 > 1024)
                    {
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        GC.Collect();
                    }
                }
                catch
                {
                    // ignored
                }
            }
            return dists;
        }

        /// <summary>
        /// Candidate features that intersect the input feature, found through the spatial indexes.
        /// </summary>
        private IEnumerable<NearResult> FindIntersecting(IFeature cfc, int? maxCount)
        {
            // The iterator is lazy, running only as the caller enumerates it, and count is shared
            // across all candidates so the limit holds for the whole result.
            var nearLimit = maxCount ?? int.MaxValue;
            var count = 0;
            if (!IntersectsInput)
                yield break;

            var fromOID = cfc.OID;
            var proj1 = cfc.Shape;
            // The input shape is projected the same way the index extents were, so both are in the
            // working spatial reference.
            if (thereShouldBeAProjection)
                proj1 = GeometryUtils.CloneAndProject(proj1, SpatialReference);

            foreach (var candidate in mrglyrs)
            {
                candidate.Index.IntersectedFeatures(proj1, out var found);
                // Candidates whose index query gives no id array are skipped.
                if (!(found is int[] ids))
                    continue;
                var supportsParts = EnvelopeHelpers.IsSupportedShapeType(candidate.FeatureClass);
                // In the input's own layer the input feature intersects itself, so its object id
                // is removed.
                var oids = candidate.IsSource ? ids.Where(id => id != fromOID).ToArray() : ids;
                foreach (var oid in oids)
                {
                    if (count >= nearLimit)
                        yield break;

                    var result = new NearResult(oid, candidate)
                    {
                        SourceObjectId = fromOID,
                        Distance = 0,
                        IsRightSide = false
                    };
                    // Without FlagThree or FlagFour only the object id is needed, so the result is
                    // returned with no points.
                    if (!info.FlagThree && !info.FlagFour)
                    {
                        count++;
                        yield return result;
                        continue;
                    }

                    var sr = candidate.NeedsProjection ? SpatialReference : null;
                    // The candidate's shape is projected only when its class needs it; if no hit
                    // is found the id is dropped and not counted.
                    if (!new GeometryHitFinder(proj1, candidate.FeatureClass, new[] { oid }, sr).TryFindNextHit(out _, out var hits))
                        continue;

                    IPoint nearPoint = null;
                    // For each hit, the distance along the near curve is measured, converted on
                    // the spheroid when needed and into map units, and the smallest is kept as
                    // PartDistance with its point. Example: hits at 12 and 7 along the curve keep
                    // 7.
                    if (info.FlagFour && supportsParts)
                    {
                        var alongCurve = double.MaxValue;
                        var best = double.MaxValue;
                        var curve = (ICurve)candidate.GetFeature(oid).Shape;
                        foreach (var hit in hits)
                        {
                            var hitPoint = PointClassFromXY(hit.X, hit.Y, SpatialReference);
                            var outPoint = PointClassFromXY(0, 0, SpatialReference);
                            double fromCurve = 0;
                            var rightSide = true;
                            curve.QueryPointAndDistance(esriSegmentExtension.esriNoExtension, hitPoint, false, outPoint, ref alongCurve, ref fromCurve, ref rightSide);
                            if (info.LengthMeasurement == LengthMeasurementType.Spheroid)
                                alongCurve = AlongCurveDistance(curve, alongCurve, hitPoint);
                            alongCurve = UDis(alongCurve, info.MapUnits);
                            if (!(alongCurve >= best))
                            {
                                result.PartDistance = best = alongCurve;
                                nearPoint = hitPoint;
                            }
                        }
                    }
                    else
                        nearPoint = PointClassFromXY(hits[0].X, hits[0].Y, SpatialReference);

                    // The hit lies on both features, so it serves as both source and near point;
                    // (0,0) is used when no hit was taken.
                    result.SourcePoint = result.NearPoint = nearPoint ?? PointClassFromXY(0, 0, SpatialReference);
                    count++;
                    yield return result;
                }
            }
        }

        /// <summary>
        /// Candidate features found by growing a search envelope around the input feature, nearest first.
        /// </summary>
        private IEnumerable<NearResult> NearByOID(IFeature cfc, int? maxCount, IReadOnlyList<NearResult> existing = null)
        {
            // Lazy like FindIntersecting; a null limit means unlimited.
            var nearLimit = maxCount ?? int.MaxValue;
            var fromOID = cfc.OID;
            var proj1 = cfc.Shape;
            if (thereShouldBeAProjection)
                proj1 = GeometryUtils.CloneAndProject(proj1, SpatialReference);
            // The input shape as a vpinfo point; every distance below is measured from it.
            var vp1 = vpinfo.ToVpPoint(proj1, false);

            // One ignore set per candidate data source path, with the input id pre-added for the
            // source layer; a second candidate with the same path makes Add throw.
            var institutionalMemoryOIDs = new Dictionary<string, HashSet<int>>();
            foreach (var t in mrglyrs)
            {
                var oids = new HashSet<int>();
                institutionalMemoryOIDs.Add(t.DataSourcePath, oids);
                if (t.IsSource)
                    oids.Add(fromOID);
            }
            // Features already returned by the intersecting pass are added so they are not found
            // again.
            if (existing != null)
            {
                foreach (var featureInfo in existing)
                {
                    if (institutionalMemoryOIDs.TryGetValue(featureInfo.SourcePath, out var cachedRecall))
                        cachedRecall.Add(featureInfo.ObjectId);
                }
            }

            // Create the query extent
            var queryEnvelope = EnvelopeHelpers.WithDefaultSize(proj1, boxGrowFactor);
            EnvelopeHelpers.SquareEnvelope(queryEnvelope);

            // Growth ratio per round: 2 when the input overlaps the candidates, 1.4 after the
            // envelope has been moved across the gap toward them.
            double keypointZScale = 2;
            if (!IntersectsInput)
            {
                // When the input lies outside the candidates' extent, the first envelope is
                // shifted by the gap so early queries can reach them.
                EnvelopeHelpers.GetEnvelopeGap(queryEnvelope, userEnvelope, out var xDif, out var yDif);
                queryEnvelope.Offset(xDif, yDif);
                keypointZScale = 1.4;
            }

            var nears = new List<NearResult>();
            // Each round queries every candidate and adds new ids to its ignore set, so a feature
            // is taken once even though successive envelopes overlap.
            while (nears.Count < nearLimit)
            {
                foreach (var cfc1 in mrglyrs)
                {
                    var oidsToIgnore = institutionalMemoryOIDs[cfc1.DataSourcePath];
                    var myNearbyStuff = GetBunchaNear(cfc1, oidsToIgnore, queryEnvelope).ToList();
                    nears.AddRange(myNearbyStuff);
                    foreach (var nearResult in myNearbyStuff)
                        oidsToIgnore.Add(nearResult.ObjectId);
                }
                // Stops when the envelope covers all candidates, so nothing more can be found, or
                // is empty; otherwise width and height grow by the ratio. Example: with ratio 2,
                // 10 by 10 becomes 20 by 20, then 40 by 40.
                if (((IRelationalOperator)queryEnvelope).Contains(userEnvelope) || GeometryUtils.IsNullOrEmpty(queryEnvelope))
                    break;
                //Didn't have enough results, so look further afield
                queryEnvelope.Expand(keypointZScale, keypointZScale, true);
            }

            // The farthest of the found features gives the distance within which the nearest ones surely are
            double demandEnough = 0;
            foreach (var nearResult in nears)
            {
                var nearvp = GetCachedVpPoint(nearResult.Candidate, nearResult.ObjectId);
                var distance = vpinfo.DistanceBetween(vp1, nearvp);
                nearResult.Distance = distance;
                nearResult.SourcePoint = PointClassFromXY(vp1.X, vp1.Y, SpatialReference);
                nearResult.NearPoint = PointClassFromXY(nearvp.X, nearvp.Y, SpatialReference);
                // Features in the corners of the square can be farther than ones just outside it,
                // so the farthest found distance bounds a second search that catches any closer
                // feature missed.
                demandEnough = Math.Max(distance, demandEnough);
            }
            // Spheroid distances are in meters but the envelope is in the spatial reference's
            // units, so the bound is converted first.
            if (info.LengthMeasurement == LengthMeasurementType.Spheroid)
                demandEnough = UnitConverter.ConvertUnits(demandEnough, esriUnits.esriMeters, (ISpatialReferenceInfo)SpatialReference);

            // A fresh default-size envelope grown on each side by that bound; the ignore sets keep
            // already found features out.
            queryEnvelope = EnvelopeHelpers.WithDefaultSize(proj1, boxGrowFactor);
            queryEnvelope.Expand(demandEnough, demandEnough, false);
            foreach (var cfc1 in mrglyrs)
            {
                var oidsToIgnore = institutionalMemoryOIDs[cfc1.DataSourcePath];
                var moreNearbyStuff = GetBunchaNear(cfc1, oidsToIgnore, queryEnvelope).ToList();
                nears.AddRange(moreNearbyStuff);
                foreach (var nearResult in moreNearbyStuff)
                {
                    var nearvp = GetCachedVpPoint(cfc1, nearResult.ObjectId);
                    nearResult.Distance = vpinfo.DistanceBetween(vp1, nearvp);
                    nearResult.SourcePoint = PointClassFromXY(vp1.X, vp1.Y, SpatialReference);
                    nearResult.NearPoint = PointClassFromXY(nearvp.X, nearvp.Y, SpatialReference);
                }
            }

            nears = nears.OrderBy(nearResult => nearResult.Distance).ToList();
            for (var index = 0; index < nearLimit && index < nears.Count; index++)
            {
                var nearResult = nears[index];
                // The list is sorted, so the first result beyond the tolerance ends the output;
                // every later one is farther.
                if (!NearDemand(nearResult.Distance))
                    yield break;

                var distToUse = nearResult.Distance;
                // With FlagFour on a supported shape, the source point is projected onto the near
                // curve for the distance along it and the side; for planar lengths the distance to
                // the curve replaces the point-to-point distance.
                if (info.FlagFour && EnvelopeHelpers.IsSupportedShapeType(nearResult.FeatureClass))
                {
                    var curve = (ICurve)nearResult.Candidate.GetFeature(nearResult.ObjectId).Shape;
                    IPoint outPoint = new PointClass();
                    double alongCurve = -1;
                    double fromCurve = -1;
                    var rightSide = true;
                    curve.QueryPointAndDistance(esriSegmentExtension.esriNoExtension, GeometryUtils.Clone(nearResult.SourcePoint), false, outPoint, ref alongCurve, ref fromCurve, ref rightSide);
                    if (info.LengthMeasurement == LengthMeasurementType.Spheroid)
                        alongCurve = AlongCurveDistance(curve, alongCurve, outPoint);
                    alongCurve = UDis(alongCurve, info.MapUnits);
                    if (info.LengthMeasurement == LengthMeasurementType.Planar)
                        distToUse = fromCurve;
                    nearResult.PartDistance = alongCurve;
                    nearResult.IsRightSide = rightSide;
                }
                nearResult.SourceObjectId = fromOID;
                // A bearing is computed only for distances of at least minDistance; otherwise
                // Bearing stays 0.
                if (info.FlagFive && distToUse >= minDistance)
                    nearResult.Bearing = CalcAzimuth(nearResult.SourcePoint, nearResult.NearPoint);
                // Conversion to map units comes after the tolerance check and bearing, which use
                // the raw value.
                distToUse = UDis(distToUse, info.MapUnits);
                nearResult.Distance = distToUse;
                yield return nearResult;
            }
        }

        /// <summary>
        /// Converts the raw distance into display units and compares it with the tolerance.
        /// Example: 1500 meters on the spheroid in kilometers is 1.5, kept when the tolerance is at
        /// least 1.5.
        /// </summary>
        private bool NearDemand(double nearDistance)
        {
            var displayDistance = UDis(nearDistance, info.DisplayUnits);
            return displayDistance <= info.Tolerance;
        }

        /// <summary>
        /// Returns candidate features intersecting the envelope that are not in the ignore set and
        /// have a geometry; results carry no distance yet, and the caller adds their ids to the
        /// set. The cursor is released even if reading throws.
        /// </summary>
        private static IEnumerable<NearResult> GetBunchaNear(CandidateFeatureClass candidateFeatureClass, HashSet<int> institutionalMemory, IGeometry queryEnvelope)
        {
            var results = new List<NearResult>();
            var filter = new SpatialFilterClass
            {
                Geometry = queryEnvelope,
                SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects
            };
            var searchCursor = candidateFeatureClass.Search(filter);
            try
            {
                IFeature shape;
                while ((shape = searchCursor.NextFeature()) != null)
                {
                    if (institutionalMemory.Contains(shape.OID)) continue;
                    if (GeometryUtils.IsNullOrEmpty(shape.Shape))
                        //empty geometries are worthless, so they are excluded.
                        continue;

                    results.Add(new NearResult(shape.OID, candidateFeatureClass));
                }
            }
            finally
            {
                if (searchCursor != null)
                    Marshal.ReleaseComObject(searchCursor);
            }
            return results;
        }

        /// <summary>
        /// Cloning the database geometries is slow, so they are kept per object id and candidate feature class.
        /// </summary>
        private VpPoint GetCachedVpPoint(CandidateFeatureClass candidate, int oid)
        {
            IGeometry geometry;
            // A miss at either cache level clones the feature's shape once and stores it, so later
            // calls for the same id and candidate skip the database read.
            if (projectedGeoCache.TryGetValue(oid, out var byCandidate) && byCandidate.TryGetValue(candidate, out geometry))
                return vpinfo.ToVpPoint(geometry, false);
            if (byCandidate == null)
            {
                byCandidate = new Dictionary<CandidateFeatureClass, IGeometry>();
                projectedGeoCache[oid] = byCandidate;
            }
            geometry = GeometryUtils.Clone(candidate.GetFeature(oid).Shape);
            byCandidate[candidate] = geometry;
            return vpinfo.ToVpPoint(geometry, false);
        }

        /// <summary>
        /// Measures on the spheroid the part of the curve up to the given distance along it.
        /// </summary>
        private double AlongCurveDistance(ICurve curve, double distanceAlong, IPoint point)
        {
            // Turns a planar distance along the curve into a spheroid one. A curve that is not a
            // segment collection scales its spherical end-to-end distance by distanceAlong over
            // the planar distance from its start to the point.
            var lineSegs = curve as ISegmentCollection;
            if (lineSegs == null)
            {
                var whole = vpinfo.SphericalDistance(curve.FromPoint.Y, curve.FromPoint.X, curve.ToPoint.Y, curve.ToPoint.X);
                double dx = point.X - curve.FromPoint.X, dy = point.Y - curve.FromPoint.Y;
                return whole * distanceAlong / Math.Sqrt(dx * dx + dy * dy);
            }

            var segmentCount = lineSegs.SegmentCount;
            double total = 0;
            double passed = 0;
            // Segments ending before distanceAlong add their spherical length: straight lines
            // their start-to-end distance, others that distance scaled by their length over the
            // straight distance from their start to the point. Example: lengths 3 and 4 with
            // distanceAlong 5 add the first whole and stop in the second.
            for (var k = 0; k < segmentCount; k++)
            {
                var nextSeg = lineSegs.Segment[k];
                double startX = nextSeg.FromPoint.X, startY = nextSeg.FromPoint.Y;
                if (passed + nextSeg.Length < distanceAlong)
                {
                    passed += nextSeg.Length;
                    var segmentDistance = vpinfo.SphericalDistance(startY, startX, nextSeg.ToPoint.Y, nextSeg.ToPoint.X);
                    if (nextSeg.GeometryType == esriGeometryType.esriGeometryLine)
                        total += segmentDistance;
                    else
                    {
                        double dx = point.X - nextSeg.FromPoint.X, dy = point.Y - nextSeg.FromPoint.Y;
                        var chord = Math.Sqrt(dx * dx + dy * dy);
                        total += segmentDistance * nextSeg.Length / chord;
                    }
                    continue;
                }

                // In the segment holding the point, a straight line adds the spherical distance
                // from its start to the point, or nothing when the point is its start.
                if (nextSeg.GeometryType == esriGeometryType.esriGeometryLine)
                {
                    if (((IRelationalOperator)nextSeg.FromPoint).Equals(point))
                        return total;
                    total += vpinfo.SphericalDistance(startY, startX, point.Y, point.X);
                    return total;
                }

                // A non-straight segment adds that spherical distance scaled by the remaining
                // planar length over the straight distance to the point; a point at the segment
                // start adds nothing.
                double offsetX = point.X - nextSeg.FromPoint.X, offsetY = point.Y - nextSeg.FromPoint.Y;
                var toPoint = Math.Sqrt(offsetX * offsetX + offsetY * offsetY);
                if (toPoint <= 0)
                    return total;
                total += vpinfo.SphericalDistance(startY, startX, point.Y, point.X) * (distanceAlong - passed) / toPoint;
                return total;
            }
            // If distanceAlong is longer than the curve, the sum of all segments is returned.
            return total;
        }

        /// <summary>
        /// Geodesic azimuth when vpinfo uses the geodesic; otherwise the planar angle of the line
        /// from the source to the near point, turned from radians into degrees, so π/2 gives 90.
        /// </summary>
        private double CalcAzimuth(IPoint from, IPoint to)
        {
            if (vpinfo.UseGeodesic)
                return vpinfo.AzimuthBetween(from, to);
            var line = new LineClass();
            line.PutCoords(from, to);
            return line.Angle * 180D / Math.PI;
        }

        /// <summary>
        /// Unknown units or the enum's last member leave the value unchanged. Spheroid distances
        /// are taken as meters, planar ones in the working spatial reference's units. Example: 2500
        /// with spheroid lengths and kilometers gives 2.5.
        /// </summary>
        private double UDis(double DistIn, esriUnits units)
        {
            if (units == esriUnits.esriUnknownUnits || units == esriUnits.esriUnitsLast)
                return DistIn;
            if (info.LengthMeasurement == LengthMeasurementType.Spheroid)
                return UnitConverter.ConvertUnits(DistIn, esriUnits.esriMeters, units);
            return UnitConverter.ConvertUnits(DistIn, (ISpatialReferenceInfo)SpatialReference, units);
        }

        /// <summary>
        /// Used when pointclass is needed instead of vp.
        /// </summary>
        private static PointClass PointClassFromXY(double x, double y, ISpatialReference sr)
        {
            return new PointClass {X = x, Y = y, SpatialReference = sr};
        }

        #region nested classes

        /// <summary>
        ///     A candidate feature found near the input feature, with the measurements made for it
        /// </summary>
        public sealed class NearResult
        {
            public NearResult(int oid, CandidateFeatureClass candidateFeatureClass)
            {
                ObjectId = oid;
                Candidate = candidateFeatureClass;
            }

            public int ObjectId { get; set; }
            public CandidateFeatureClass Candidate { get; }

            public IFeatureClass FeatureClass => Candidate.FeatureClass;

            public string SourcePath => Candidate.DataSourcePath;

            /// <summary>
            /// The input feature's object id, set by both searches before a result is returned.
            /// </summary>
            public int SourceObjectId { get; set; }

            /// <summary>
            /// Left null by the intersecting pass when neither FlagThree nor FlagFour is set.
            /// </summary>
            public IPoint SourcePoint { get; set; }
            public IPoint NearPoint { get; set; }
            /// <summary>
            /// Zero for intersecting features; for near ones the vpinfo distance, replaced by the
            /// curve distance in planar FlagFour mode, converted to map units before return.
            /// </summary>
            public double Distance { get; set; }

            /// <summary>
            /// The distance along the near feature to the near point, if it was measured.
            /// </summary>
            public double? PartDistance { get; set; }

            /// <summary>
            /// False for intersecting features, the curve side for FlagFour near results, otherwise
            /// null.
            /// </summary>
            public bool? IsRightSide { get; set; }

            /// <summary>
            /// Degrees; stays 0 unless FlagFive is on and the distance is at least minDistance.
            /// </summary>
            public double Bearing { get; set; }
        }
        #endregion
    }
}
