/*
 * Simplifies polyline or polygon features from a source layer into an output feature class, with
 * the row operator chosen by the Algorithm setting. For each row, the geometry is cloned,
 * simplified at the tolerance, stripped of parts smaller than the XY resolution, and written out.
 * When no parts survive, a point at the original geometry's interior, with copied fields, goes to
 * FeatureClass if one is set. Under AttributeMover error handling, an overlap predicate finds
 * output lines that cross and re-simplifies the crossing stretches from source vertices at halved
 * tolerances, recording levels per output OID. DoFinish turns those levels into the
 * MinimumDistances and MaximumDistances arrays.
 */
namespace IxdaVan {
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using ESRI.ArcGIS.Carto;
	using ESRI.ArcGIS.esriSystem;
	using ESRI.ArcGIS.Geodatabase;
	using ESRI.ArcGIS.Geometry;

	using SoldeVik.Common.Converters;
	using SoldeVik.Utils.AL;
	using SoldeVik.IxdaVan.Core;
	using SoldeVik.IxdaVan.Core.Enums;

	/// <summary>
	/// MinimumDistances and MaximumDistances stay null until an operator's DoFinish runs with
	/// AttributeMover handling.
	/// </summary>
	internal class FeatureSimplifier : FeatureRestructurer {
		private SimplificationAlgorithm _algorithm;
		private IFeatureClass _featureClass;
		private IList<int> _fieldIndexes;
		private double[] _minimumDistances;
		private double[] _maximumDistances;
		public FeatureSimplifier(IAttributeTable table, bool flag, IQueryFilter filter = null) : base(table, flag, filter) { }
		public SimplificationAlgorithm Algorithm { get { return _algorithm; } set { _algorithm = value; } }
		public IFeatureClass FeatureClass { get { return _featureClass; } set { _featureClass = value; } }
		public IList<int> FieldIndexes { get { return _fieldIndexes; } set { _fieldIndexes = value; } }
		/// <summary>
		/// BendSimplify, None and any other value all give DefaultSimplificationOperator; only
		/// ThreePointCollinear gives the subclass that replaces SimplifyPolyline. The inputCursor
		/// argument is not used.
		/// </summary>
		protected override AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor) {
			switch (Algorithm) {
				case SimplificationAlgorithm.BendSimplify:
					return new DefaultSimplificationOperator(this);
				case SimplificationAlgorithm.ThreePointCollinear:
					return new PassThroughSimplificationOperator(this);
				case SimplificationAlgorithm.None:
				default:
					return new DefaultSimplificationOperator(this);
			}
		}
		public class DefaultSimplificationOperator : FeatureRestructurerOper {
			private IFeatureClass _pointFeatureClass;
			private IFeatureCursor _insertCursor;
			private IFeatureBuffer _featureBuffer;
			private int _insertedCount;
			protected HandlingTopologicalErrors errorHandling;
			protected double tolerance;
			private IFeatureClass _sourceFeatureClass;
			private IFeatureClass _outputFeatureClass;
			private double _xyResolution;
			private double _xyTolerance;
			private bool _levelsApplied;
			private int _level;
			/// <summary>
			/// Both level arrays are indexed by output OID and sized to the source row count plus
			/// two, so output OIDs must stay below that bound; level n stands for tolerance divided
			/// by 2 n times. They are allocated only for AttributeMover and are null otherwise.
			/// </summary>
			private int[] _maxLevels;
			private int[] _baseLevels;
			/// <summary>
			/// Maps each output OID to its source row OID, so ResolveIntersection can fetch the
			/// unsimplified source shape.
			/// </summary>
			private Dictionary<int, int> _sourceOids = new Dictionary<int, int>();
			private FeatureSimplifier _owner;

			public DefaultSimplificationOperator(FeatureSimplifier owner) : base(owner) {
				_owner = owner;
				_sourceFeatureClass = _owner.SourceTable.AttributeTable as IFeatureClass;
				_pointFeatureClass = _owner.FeatureClass;
				errorHandling = _owner.HandlingErrors;
				tolerance = _owner.Tolerance;
				_outputFeatureClass = _owner.OutputTable as IFeatureClass;
				_topologyErrorHandler.SourceFeatureClass = _owner.OutputTable as IFeatureClass;
				_topologyErrorHandler.FieldName = StringLookup.Decrypt("", 57514);
				_topologyErrorHandler.Tolerance = tolerance;
				_topologyErrorHandler.ErrorHandling = errorHandling;
				_topologyErrorHandler.Predicate = new OverlapChecker.OverlapPredicate(CheckOverlap);

				if (_pointFeatureClass != null) {
					// The buffered insert cursor is flushed every 1000 inserts in ProcessRow and
					// released in DoFinish.
					_insertCursor = _pointFeatureClass.Insert(true);
					_featureBuffer = _pointFeatureClass.CreateFeatureBuffer();
				}

				// The source table must also be an IFeatureLayer. Its resolution is the vertex
				// match distance in FindVertex and the minimum part size, and its tolerance is the
				// floor for refined tolerances.
				var spatialReference = ((IGeoDataset)((IFeatureLayer)_owner.SourceTable).FeatureClass).SpatialReference;
				_xyResolution = ((ISpatialReferenceResolution)spatialReference).get_XYResolution(true);
				_xyTolerance = ((ISpatialReferenceTolerance)spatialReference).XYTolerance;

				if (errorHandling == HandlingTopologicalErrors.AttributeMover) {
					var count = _owner.SourceTable.AttributeTable.RowCount(null);
					_maxLevels = new int[count + 2];
					_baseLevels = new int[count + 2];
				}
			}

			/// <summary>
			/// Returns true when the stored output lines cross, after trying to separate them under
			/// AttributeMover. It also returns true when the lines look like duplicates: the passed
			/// geometries have equal point counts and endpoints, and the stored shapes have equal
			/// endpoints and exactly equal length.
			/// </summary>
			private bool CheckOverlap(IGeometry first, IGeometry second, int firstOid, int secondOid) {
				var firstFeature = _outputFeatureClass.GetFeature(firstOid);
				var secondFeature = _outputFeatureClass.GetFeature(secondOid);
				var firstLine = firstFeature.Shape as IPolyline;
				var secondLine = secondFeature.Shape as IPolyline;
				bool crosses = ((IRelationalOperator)firstLine).Crosses(secondLine);
				if (crosses) {
					if (errorHandling == HandlingTopologicalErrors.AttributeMover) {
						ResolveIntersection(first, second, firstOid, secondOid);
					}
					return true;
				}
				var firstPoints = first as IPointCollection;
				var secondPoints = second as IPointCollection;
				if (firstPoints.PointCount != secondPoints.PointCount) {
					return false;
				}
				if (!FeatureSimplifier.HasSameEndpoints(firstPoints, secondPoints)) {
					return false;
				}
				return FeatureSimplifier.HasSameEndpoints(firstLine as IPointCollection, secondLine as IPointCollection) && firstLine.Length == secondLine.Length;
			}
			/// <summary>
			/// Each pass refines the first line and then the second around the current intersection
			/// points, at the tolerance for base level plus iteration; RefineSegments edits first
			/// and second in place. The loop returns when either refinement fails, which happens
			/// once the halved tolerance falls below the XY tolerance or no segment is found. It
			/// breaks only when every new intersection point is an endpoint of the second line.
			/// </summary>
			private void ResolveIntersection(IGeometry first, IGeometry second, int firstOid, int secondOid) {
				var firstSource = _sourceFeatureClass.GetFeature(_sourceOids[firstOid]).Shape as IPolyline;
				var secondSource = _sourceFeatureClass.GetFeature(_sourceOids[secondOid]).Shape as IPolyline;
				IGeometry intersection = ((ITopologicalOperator)first).Intersect(second, esriGeometryDimension.esriGeometry0Dimension);
				var iteration = 0;
				while (true) {
					var level = _maxLevels[firstOid];
					IPolyline firstResult;
					bool changed;
					if (!RefineSegments(firstSource as IPointCollection, first as IPointCollection, intersection as IPointCollection, out firstResult, out changed, firstOid, iteration)) {
						return;
					}
					if (changed) {
						var firstFeature = _outputFeatureClass.GetFeature(firstOid);
						firstFeature.Shape = firstResult;
						firstFeature.Store();
					} else {
						// GetLevelTolerance may have raised the recorded maximum level; when
						// nothing changed, the earlier value is restored so an unused level is not
						// reported.
						_maxLevels[firstOid] = level;
					}
					level = _maxLevels[secondOid];
					IPolyline secondResult;
					if (!RefineSegments(secondSource as IPointCollection, second as IPointCollection, intersection as IPointCollection, out secondResult, out changed, secondOid, iteration)) {
						return;
					}
					if (changed) {
						var secondFeature = _outputFeatureClass.GetFeature(secondOid);
						secondFeature.Shape = secondResult;
						secondFeature.Store();
					} else {
						_maxLevels[secondOid] = level;
					}
					iteration++;
					// With both results empty, the next pass reuses the same intersection at the
					// next level.
					if (firstResult.IsEmpty && secondResult.IsEmpty) {
						continue;
					}
					intersection = ((ITopologicalOperator)firstResult).Intersect(secondResult, esriGeometryDimension.esriGeometry0Dimension);
					if (intersection == null || intersection.IsEmpty) {
						continue;
					}
					var points = intersection as IPointCollection;
					// Points at the second line's ends are touches rather than crossings, so they
					// do not keep the loop going.
					RemoveEndpoints(secondResult as IPointCollection, points);
					if (points.PointCount > 0) {
						continue;
					}
					break;
				}
			}
			/// <summary>
			/// Walks backward so that removing a point does not shift points not yet visited.
			/// </summary>
			private void RemoveEndpoints(IPointCollection line, IPointCollection points) {
				int count = points.PointCount;
				IPoint fromPoint = (line as IPolyline).FromPoint;
				IPoint toPoint = (line as IPolyline).ToPoint;
				for (int index = count - 1; index >= 0; index--) {
					IPoint point = points.get_Point(index);
					if (IsSamePoint(point, fromPoint)) {
						points.RemovePoints(index, 1);
						continue;
					}
					if (IsSamePoint(point, toPoint)) {
						points.RemovePoints(index, 1);
					}
				}
			}
			private static bool IsSamePoint(IPoint first, IPoint second) {
				return (first as IRelationalOperator).Equals(second);
			}
			/// <summary>
			/// Finds target vertex ranges around the intersection points, maps each to source
			/// vertices, re-simplifies that source stretch at the level tolerance and splices it
			/// into target when it adds detail. Ranges are handled last to first so splicing does
			/// not move earlier indexes. Fewer points, or the same two points, keep the target; the
			/// same three points replace only if the shape differs; more points, or an equal count
			/// above three, replace. Example: range 4..6 simplified to 5 points replaces 3 vertices
			/// with 5.
			/// </summary>
			private bool RefineSegments(IPointCollection source, IPointCollection target, IPointCollection intersection, out IPolyline result, out bool changed, int oid, int iteration) {
				result = new PolylineClass();
				var starts = new List<int>();
				var ends = new List<int>();
				changed = false;
				var found = FindSegments(source, target, intersection, starts, ends);
				if (!found) {
					return false;
				}
				// This also raises the recorded maximum level, even when the check below then
				// returns false.
				var levelTolerance = GetLevelTolerance(oid, iteration);
				if (levelTolerance < _xyTolerance) {
					return false;
				}
				for (int index = starts.Count - 1; index >= 0; index--) {
					var start = starts[index];
					var end = ends[index];
					var segment = ExtractSourceSegment(source, target, start, end);
					if (segment != null) {
						var simplified = (IPolyline)(segment as IClone).Clone();
						SimplifyPolyline(simplified, levelTolerance, oid);
						int targetCount = end - start + 1;
						var simplifiedCount = ((IPointCollection)simplified).PointCount;
						bool replace = true;
						if (simplifiedCount == targetCount) {
							if (targetCount == 2) {
								replace = false;
							} else if (targetCount == 3) {
								var original = new PolylineClass();
								for (int vertex = start; vertex <= end; vertex++) {
									var point = target.get_Point(vertex);
									original.AddPoint(point);
								}
								replace = !((IRelationalOperator)original).Equals(simplified);
							}
						} else if (simplifiedCount < targetCount) {
							replace = false;
						}
						if (replace) {
							changed = true;
							var newPoints = (IPointCollection)simplified;
							target.ReplacePointCollection(start, targetCount, newPoints);
						}
					}
				}
				result = target as IPolyline;
				return true;
			}
			/// <summary>
			/// The start vertex is searched from the target's own index onward, and the end from
			/// the vertex after the found start. Returns null if either vertex has no source match.
			/// </summary>
			private IPointCollection ExtractSourceSegment(IPointCollection source, IPointCollection target, int startIndex, int endIndex) {
				IPoint point = target.get_Point(startIndex);
				int first = this.FindVertex(startIndex, point, source);
				if (first == -1) {
					return null;
				}
				point = target.get_Point(endIndex);
				int last = this.FindVertex(first + 1, point, source);
				if (last == -1) {
					return null;
				}
				var segment = new PolylineClass();
				for (int index = first; index <= last; index++) {
					point = source.get_Point(index);
					segment.AddPoint(point);
				}
				return segment;
			}
			/// <summary>
			/// Returns the first vertex from startIndex whose distance is strictly below the XY
			/// resolution, or -1.
			/// </summary>
			private int FindVertex(int startIndex, IPoint point, IPointCollection points) {
				int found = -1;
				double maximumDistance = _xyResolution;
				for (int index = startIndex; index < points.PointCount; index++) {
					double distance = PathSimplifier.PointDistance(points.get_Point(index), point);
					if (distance < maximumDistance) {
						found = index;
						break;
					}
				}
				return found;
			}
			/// <summary>
			/// Example: tolerance 8, base level 1 and iteration 2 give level 3 and a result of 1.
			/// </summary>
			private double GetLevelTolerance(int oid, int iteration) {
				int level = _baseLevels[oid] + iteration;
				double result = HalveTolerance(tolerance, level);
				if (level > _maxLevels[oid]) {
					_maxLevels[oid] = level;
				}
				return result;
			}

			private static double HalveTolerance(double value, int times) {
				for (int index = 0; index < times; index++) {
					value = value / 2;
				}
				return value;
			}

			/// <summary>
			/// Each intersection point's distance along the target is measured and the distances
			/// are sorted. For each distance, vertices are walked while summing edge lengths until
			/// the sum passes it, and the start vertex of that edge is recorded unless it repeats
			/// the one just recorded. Distances past the total length add nothing. Returns false
			/// when no edge was found.
			/// </summary>
			private bool FindSegments(IPointCollection source, IPointCollection target, IPointCollection intersection, List<int> starts, List<int> ends) {
				var distances = new List<double>();
				for (int index = 0; index < intersection.PointCount; index++) {
					var point = intersection.get_Point(index);
					double distanceFromCurve = 0.0;
					double distanceAlongCurve = 0.0;
					bool rightSide = false;
					((IPolyline)target).QueryPointAndDistance(esriSegmentExtension.esriNoExtension, point, false, null, ref distanceAlongCurve, ref distanceFromCurve, ref rightSide);
					distances.Add(distanceAlongCurve);
				}
				distances.Sort();

				int lastIndex = -1;
				for (int index = 0; index < intersection.PointCount; index++) {
					var previous = target.get_Point(0);
					double length = 0.0;
					var distance = distances[index];
					for (int vertex = 1; vertex < target.PointCount; vertex++) {
						var current = target.get_Point(vertex);
						length += PathSimplifier.PointDistance(previous, current);
						if (length > distance) {
							if (vertex - 1 != lastIndex) {
								lastIndex = vertex - 1;
								starts.Add(lastIndex);
							}
							break;
						}
						previous = current;
					}
				}
				if (starts.Count > 0) {
					GroupSegments(starts, ends);
				}
				return starts.Count > 0;
			}

			/// <summary>
			/// Merges runs of consecutive start indexes. Each run keeps its first index and ends at
			/// its last index plus one, the vertex that closes its last edge. Example: starts 2,3,7
			/// become starts 2,7 with ends 4,8; a single start 5 gives end 6.
			/// </summary>
			private void GroupSegments(List<int> starts, List<int> ends) {
				int count = starts.Count;
				var groupStarts = new List<int>();
				for (int index = 0; index < count; index++) {
					groupStarts.Add(starts[index]);
					int next = index + 1;
					for (; next < count; next++) {
						if (starts[next] > starts[next - 1] + 1) {
							index = next - 1;
							ends.Add(starts[next - 1] + 1);
							break;
						}
					}
					if (next == count) {
						break;
					}
				}
				ends.Add(starts[count - 1] + 1);

				starts.Clear();
				for (int group = 0; group < groupStarts.Count; group++) {
					starts.Add(groupStarts[group]);
				}
			}

			/// <summary>
			/// Rows with no geometry are skipped. The output shape is written even when every part
			/// was removed; the extra point only records where that feature was.
			/// </summary>
			protected override bool ProcessRow(IRow row, TrackCancelHelper tracker) {
				if (_geometry == null) {
					return false;
				}
				_levelsApplied = false;

				var simplified = GeometryUtils.Clone(_geometry);
				SimplifyPolyline(simplified, tolerance, row.OID);
				if (errorHandling == HandlingTopologicalErrors.AttributeMover) {
					// A zero-length result under AttributeMover is redone at halved tolerances
					// until it keeps more than two points.
					if (((IPolyline)simplified).Length == 0) {
						simplified = this.SimplifyByLevels(simplified, row.OID);
						_levelsApplied = true;
					}
				}
				if (FeatureSimplifier.RemoveSmallParts(simplified, _xyResolution)) {
					var point = FeatureSimplifier.GetInteriorPoint(_geometry);
					if (point != null) {
						this.InsertPoint(row, point);
						_insertedCount++;
						if (_insertedCount % 1000 == 0) {
							_insertCursor.Flush();
						}
					}
				}
				_geometry = simplified;
				this.WriteShape(_geometry);
				FillAttributes(_rConverter.FieldMapping, row);
				return true;
			}
			/// <summary>
			/// The base call runs first, then _oid is linked to the source row OID.
			/// </summary>
			protected override void PostprocessRow(IRow row, TrackCancelHelper tracker) {
				base.PostprocessRow(row, tracker);
				_sourceOids[_oid] = row.OID;
				// Both levels start at the level SimplifyByLevels needed, so later refinement
				// begins from that finer tolerance.
				if (_levelsApplied) {
					_maxLevels[_oid] = _level;
					_baseLevels[_oid] = _level;
				}
			}
			/// <summary>
			/// Halves the tolerance until a fresh clone keeps more than two points, counting
			/// halvings in _level. Example: tolerance 10 gives 5 and then 2.5; if 2.5 keeps 4
			/// points, the level is 2. Geometries with two or fewer points return unchanged at
			/// level 0.
			/// </summary>
			private IGeometry SimplifyByLevels(IGeometry geometry, int oid) {
				_level = 0;
				if (((IPointCollection)geometry).PointCount <= 2) {
					return geometry;
				}
				double currentTolerance = tolerance;
				while (true) {
					_level++;
					currentTolerance = currentTolerance / 2;
					var candidate = GeometryUtils.Clone(geometry);
					SimplifyPolyline(candidate, currentTolerance, oid);
					if (((IPointCollection)candidate).PointCount > 2) {
						return candidate;
					}
				}
			}
			/// <summary>
			/// Clearing IsKnownSimple makes TrySimplifyGeometry re-check the generalized shape.
			/// Only curves with more than two points are changed, and they are changed in place.
			/// </summary>
			public virtual void SimplifyPolyline(IGeometry geometry, double tolerance, int oid) {
				var topologicalOperator = geometry as ITopologicalOperator2;
				topologicalOperator.IsKnownSimple = false;
				IPolycurve curve = (IPolycurve)geometry;
				if (((IPointCollection)curve).PointCount > 2) {
					curve.Generalize(tolerance);
					FeatureRestructurerOper.TrySimplifyGeometry(topologicalOperator);
				}
			}
			/// <summary>
			/// For each OID, the maximum level, floored at 0, gives the minimum distance, and the
			/// base level, capped at 1000, gives the maximum distance. Example: tolerance 8,
			/// maximum level 3 and base level 1 give a minimum of 1 and a maximum of 4.
			/// </summary>
			protected override void DoFinish(TrackCancelHelper tracker) {
				base.DoFinish(tracker);
				HandlingTopologicalErrors handling = _topologyErrorHandler.ErrorHandling;
				if (handling == HandlingTopologicalErrors.AttributeMover) {
					var minimumDistances = new double[_maxLevels.Length];
					var maximumDistances = new double[_maxLevels.Length];
					for (int index = 0; index < _maxLevels.Length; index++) {
						int maxLevel = 0;
						int minLevel = 1000;
						if (maxLevel < _maxLevels[index]) {
							maxLevel = _maxLevels[index];
						}
						if (minLevel > _baseLevels[index]) {
							minLevel = _baseLevels[index];
						}
						minimumDistances[index] = HalveTolerance(tolerance, maxLevel);
						maximumDistances[index] = HalveTolerance(tolerance, minLevel);
					}
					_owner.MinimumDistances = minimumDistances;
					_owner.MaximumDistances = maximumDistances;
					_topologyErrorHandler.WriteCoordinates(minimumDistances, maximumDistances);
				}
				if (_insertCursor != null) {
					System.Runtime.InteropServices.Marshal.ReleaseComObject(_insertCursor);
				}
			}

			/// <summary>
			/// Does nothing when no point feature class was set. Exceptions while setting the shape
			/// or copying fields are ignored, and the buffer is still inserted.
			/// </summary>
			private void InsertPoint(IRow row, IPoint point) {
				if (_featureBuffer == null) {
					return;
				}
				try {
					_featureBuffer.Shape = point;

					RowBufferExtensions.CopyFieldValues(_featureBuffer, _owner.FieldIndexes, row);
				} catch {
				}
				_insertCursor.InsertFeature(_featureBuffer);
			}
		}
		/// <summary>
		/// SimplifyPolyline is overridden so each call, including those from ProcessRow,
		/// SimplifyByLevels and RefineSegments, passes the geometry and tolerance to a new
		/// PathSimplifier instead of Generalize. The oid argument is not used.
		/// </summary>
		public class PassThroughSimplificationOperator : DefaultSimplificationOperator {
			public PassThroughSimplificationOperator(FeatureSimplifier owner) : base(owner) { }
			public override void SimplifyPolyline(IGeometry geometry, double tolerance, int oid) {
				new PathSimplifier(geometry, tolerance);
			}
		}
		/// <summary>
		/// Removes, in place, polyline paths shorter than minimumSize or polygon rings whose
		/// absolute area is below it; the index advances only when nothing was removed. Returns
		/// true when no parts remain or the geometry is not a collection.
		/// </summary>
		public static bool RemoveSmallParts(IGeometry geometry, double minimumSize) {
			var parts = geometry as IGeometryCollection;
			if (parts == null) {
				return true;
			}
			var geometryType = geometry.GeometryType;
			int count = parts.GeometryCount;
			int index = 0;
			while (index < count) {
				var part = parts.get_Geometry(index);
				bool removed = false;
				if (geometryType == esriGeometryType.esriGeometryPolyline) {
					if (part is IPath path && path.Length < minimumSize) {
						parts.RemoveGeometries(index, 1);
						count--;
						removed = true;
					}
				} else if (geometryType == esriGeometryType.esriGeometryPolygon) {
					if (part is IRing ring && Math.Abs(((IArea)ring).Area) < minimumSize) {
						parts.RemoveGeometries(index, 1);
						count--;
						removed = true;
					}
				}
				if (removed == false) {
					index++;
				}
			}
			return count == 0;
		}
		/// <summary>
		/// Uses the label point for area geometries and otherwise the first vertex. Returns null
		/// for empty geometry or a geometry with no points.
		/// </summary>
		public static IPoint GetInteriorPoint(IGeometry geometry) {
			if (GeometryUtils.IsNullOrEmpty(geometry)) {
				return null;
			}
			IPoint point = null;
			var area = geometry as IArea;
			if (area != null) {
				point = area.LabelPoint;
			}
			if (point == null) {
				var points = geometry as IPointCollection;
				if (points == null) {
					return null;
				}
				if (points.PointCount <= 0) {
					return null;
				}
				point = points.get_Point(0);
			}
			return point;
		}
		/// <summary>
		/// Both collections need at least one point, since first and last points are read directly.
		/// </summary>
		public static bool HasSameEndpoints(IPointCollection first, IPointCollection second) {
			return ArePointsEqual(first.get_Point(0), second.get_Point(0)) && ArePointsEqual(first.get_Point(first.PointCount - 1), second.get_Point(second.PointCount - 1));
		}
		public static bool ArePointsEqual(IPoint first, IPoint second) {
			return first.Compare(second) == 0;
		}
		public double[] MinimumDistances { get { return _minimumDistances; } private set { _minimumDistances = value; } }
		public double[] MaximumDistances { get { return _maximumDistances; } private set { _maximumDistances = value; } }
	}
}
