/*
 * Shifts points, multipoints, polylines and polygons by one X/Y offset each so that they line up
 * with a target polyline found through a quad tree of rectangle records. GetOutputGeometry
 * dispatches on geometry type. Polygons and polylines are densified and measured part by part in
 * CalculatePartsOffset, while points and multipoints go through CalculateOffset. Both rely on the
 * base GetTargetPolyline result, and the BaselineCrossing option decides what a zero or negative
 * distance means. When a shape crosses its target, CalculateVertexOffset searches the vertices for
 * a shift that clears the line. The Move* methods then rebuild new geometries with shifted
 * coordinates, and a zero offset returns a clone of the input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVik.Algorithms.ArcGIS;
using SoldeVik.Algorithms.Core;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools.AlignPolygons;

namespace IxdaVan
{
	internal class PolygonAligner : AlignPolygonsExecutor
	{
		/// <summary>
		/// Read by CalculateOffset and CalculatePartsOffset whenever the target distance is zero or
		/// negative, to choose between giving up (Ignore) and searching vertex offsets (Move).
		/// </summary>
		private BaselineCrossingOption _baselineCrossing;

		public BaselineCrossingOption BaselineCrossing
		{
			get
			{
				return this._baselineCrossing;
			}
			set
			{
				this._baselineCrossing = value;
			}
		}

		/// <summary>
		/// Without a tree there is nothing to align to, so a clone is returned and the caller still
		/// receives its own object. Geometry types other than the four handled below produce null.
		/// </summary>
		protected override ESRI.ArcGIS.Geometry.IGeometry GetOutputGeometry(QuadTree<RectangleRecord> tree, ESRI.ArcGIS.Geometry.IGeometry inputGeometry, ESRI.ArcGIS.Geometry.ISpatialReference spatialRef)
		{
			if (tree == null)
			{
				return (ESRI.ArcGIS.Geometry.IGeometry)((ESRI.ArcGIS.esriSystem.IClone)inputGeometry).Clone();
			}
			switch (inputGeometry.GeometryType)
			{
			case ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolygon:
				return this.AlignPolygon(tree, inputGeometry, spatialRef);
			case ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolyline:
				return this.AlignPolyline(tree, inputGeometry, spatialRef);
			case ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPoint:
				return this.AlignPoint(tree, inputGeometry, spatialRef);
			case ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryMultipoint:
				return this.AlignMultipoint(tree, inputGeometry, spatialRef);
			default:
				return null;
			}
		}

		/// <summary>
		/// Only polygons are reduced through the base implementation; any other geometry, including
		/// a single ring passed in by CalculatePartsOffset, comes back as the same object.
		/// CreateVpPoint stores this result in VpPoint.Geometry.
		/// </summary>
		protected override ESRI.ArcGIS.Geometry.IGeometry GetExteriorRing(ESRI.ArcGIS.Geometry.IGeometry geometry)
		{
			ESRI.ArcGIS.Geometry.IGeometry result;
			if (geometry.GeometryType != ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolygon)
			{
				result = geometry;
			}
			else
			{
				result = base.GetExteriorRing(geometry);
			}
			return result;
		}

		/// <summary>
		/// The offset is measured on the densified geometry, and that same geometry is moved, so a
		/// moved polygon carries Densify's vertices. Only an exact 0.0 offset on both axes returns
		/// a clone of the untouched input instead.
		/// </summary>
		private ESRI.ArcGIS.Geometry.IGeometry AlignPolygon(QuadTree<RectangleRecord> tree, ESRI.ArcGIS.Geometry.IGeometry inputGeometry, ESRI.ArcGIS.Geometry.ISpatialReference outputSpatialReference)
		{
			double offsetX = 0.0;
			double offsetY = 0.0;
			ESRI.ArcGIS.Geometry.IGeometry geometry = this.Densify(inputGeometry);
			this.CalculatePartsOffset(tree, geometry, out offsetX, out offsetY);
			if (offsetX == 0.0 && offsetY == 0.0)
			{
				return (ESRI.ArcGIS.Geometry.IGeometry)((ESRI.ArcGIS.esriSystem.IClone)inputGeometry).Clone();
			}
			return this.MovePolygon(geometry, offsetX, offsetY);
		}

		/// <summary>
		/// Simplify runs on the passed geometry itself, and setting IsKnownSimple to false makes it
		/// actually run, so that the exterior and interior ring bags read below are consistent. A
		/// fresh polygon is then filled with each exterior ring followed by its own interior rings.
		/// This keeps every hole with its shell and carries over the Z-awareness.
		/// </summary>
		private ESRI.ArcGIS.Geometry.IGeometry MovePolygon(ESRI.ArcGIS.Geometry.IGeometry inputGeometry, double targetX, double targetY)
		{
			ESRI.ArcGIS.Geometry.ITopologicalOperator2 topologicalOperator = inputGeometry as ESRI.ArcGIS.Geometry.ITopologicalOperator2;
			topologicalOperator.IsKnownSimple = false;
			topologicalOperator.Simplify();
			ESRI.ArcGIS.Geometry.IPolygon polygon = new ESRI.ArcGIS.Geometry.PolygonClass
			{
				SpatialReference = inputGeometry.SpatialReference
			};
			((ESRI.ArcGIS.Geometry.IZAware)polygon).ZAware = ((ESRI.ArcGIS.Geometry.IZAware)inputGeometry).ZAware;
			ESRI.ArcGIS.Geometry.IPolygon4 polygon2 = inputGeometry as ESRI.ArcGIS.Geometry.IPolygon4;
			ESRI.ArcGIS.Geometry.IEnumGeometry exteriorRingBag = (ESRI.ArcGIS.Geometry.IEnumGeometry)polygon2.ExteriorRingBag;
			exteriorRingBag.Reset();
			ESRI.ArcGIS.Geometry.IRing ring2;
			while ((ring2 = (ESRI.ArcGIS.Geometry.IRing)exteriorRingBag.Next()) != null)
			{
				// AddGeometries takes its array by reference, so each moved ring is wrapped in a
				// one-element array.
				ESRI.ArcGIS.Geometry.IGeometry[] geometry2 = new ESRI.ArcGIS.Geometry.IGeometry[1];
				geometry2[0] = this.MoveRing(ring2, targetX, targetY);
				this._geometryBridge.AddGeometries(polygon as ESRI.ArcGIS.Geometry.IGeometryCollection, ref geometry2);
				ESRI.ArcGIS.Geometry.IEnumGeometry interiorRingBag = (ESRI.ArcGIS.Geometry.IEnumGeometry)polygon2.get_InteriorRingBag(ring2);
				interiorRingBag.Reset();
				ESRI.ArcGIS.Geometry.IRing ring;
				while ((ring = (ESRI.ArcGIS.Geometry.IRing)interiorRingBag.Next()) != null)
				{
					ESRI.ArcGIS.Geometry.IGeometry[] geometry = new ESRI.ArcGIS.Geometry.IGeometry[1];
					geometry[0] = this.MoveRing(ring, targetX, targetY);
					this._geometryBridge.AddGeometries(polygon as ESRI.ArcGIS.Geometry.IGeometryCollection, ref geometry);
				}
			}
			return polygon;
		}

		/// <summary>
		/// Vertices are read as WKSPointZ, so Z survives while only X and Y are shifted. With an
		/// offset of (2, -1.5), vertex (10, 20, 5) becomes (12, 18.5, 5). Passing array[0] needs at
		/// least one vertex, because an empty ring has no index 0.
		/// </summary>
		private ESRI.ArcGIS.Geometry.IRing MoveRing(ESRI.ArcGIS.Geometry.IRing ring, double targetX, double targetY)
		{
			ESRI.ArcGIS.Geometry.IPointCollection4 pointCollection = ring as ESRI.ArcGIS.Geometry.IPointCollection4;
			ESRI.ArcGIS.esriSystem.WKSPointZ[] array = new ESRI.ArcGIS.esriSystem.WKSPointZ[pointCollection.PointCount];
			this._geometryBridge.QueryWKSPointZs(pointCollection, 0, ref array);
			for (int i = 0; i < array.Length; i++)
			{
				array[i].X += targetX;
				array[i].Y += targetY;
			}
			ESRI.ArcGIS.Geometry.RingClass ringClass = new ESRI.ArcGIS.Geometry.RingClass
			{
				SpatialReference = ring.SpatialReference
			};
			((ESRI.ArcGIS.Geometry.IPointCollection4)ringClass).AddWKSPointZs(array.Length, ref array[0]);
			return ringClass;
		}

		/// <summary>
		/// This uses the same flow as AlignPolygon with the test inverted. A non-zero offset moves
		/// the densified geometry; otherwise the original input is cloned.
		/// </summary>
		private ESRI.ArcGIS.Geometry.IGeometry AlignPolyline(QuadTree<RectangleRecord> tree, ESRI.ArcGIS.Geometry.IGeometry inputGeometry, ESRI.ArcGIS.Geometry.ISpatialReference outputSpatialReference)
		{
			double offsetX = 0.0;
			double offsetY = 0.0;
			ESRI.ArcGIS.Geometry.IGeometry geometry = this.Densify(inputGeometry);
			this.CalculatePartsOffset(tree, geometry, out offsetX, out offsetY);
			if (offsetX != 0.0 || offsetY != 0.0)
			{
				return this.MovePolyline(geometry, offsetX, offsetY);
			}
			return ((ESRI.ArcGIS.esriSystem.IClone)inputGeometry).Clone() as ESRI.ArcGIS.Geometry.IGeometry;
		}

		/// <summary>
		/// The argument is simplified in place before its parts are counted, so the answer reflects
		/// the simplified shape, which may hold more or fewer parts than before. Callers see that
		/// change in the geometry they passed.
		/// </summary>
		private bool IsMultipart(ESRI.ArcGIS.Geometry.IGeometry multipartGeometry)
		{
			ESRI.ArcGIS.Geometry.ITopologicalOperator3 topologicalOperator = (ESRI.ArcGIS.Geometry.ITopologicalOperator3)multipartGeometry;
			topologicalOperator.IsKnownSimple = false;
			topologicalOperator.Simplify();
			return ((ESRI.ArcGIS.Geometry.IGeometryCollection)multipartGeometry).GeometryCount > 1;
		}

		/// <summary>
		/// Each part is copied, shifted and wrapped as its own single-part polyline with the source
		/// Z-awareness. BuildPolyline then merges the parts into one result.
		/// </summary>
		private ESRI.ArcGIS.Geometry.IGeometry MovePolyline(ESRI.ArcGIS.Geometry.IGeometry polylineGeometry, double targetX, double targetY)
		{
			List<ESRI.ArcGIS.Geometry.IGeometry> list = new List<ESRI.ArcGIS.Geometry.IGeometry>();
			ESRI.ArcGIS.Geometry.IGeometryCollection geometryCollection = (ESRI.ArcGIS.Geometry.IGeometryCollection)polylineGeometry;
			bool zAware = ((ESRI.ArcGIS.Geometry.IZAware)polylineGeometry).ZAware;
			int partCount = geometryCollection.GeometryCount;
			for (int partIndex = 0; partIndex < partCount; partIndex++)
			{
				ESRI.ArcGIS.Geometry.IPointCollection4 pointCollection = (ESRI.ArcGIS.Geometry.IPointCollection4)geometryCollection.get_Geometry(partIndex);
				ESRI.ArcGIS.esriSystem.WKSPointZ[] array = new ESRI.ArcGIS.esriSystem.WKSPointZ[pointCollection.PointCount];
				this._geometryBridge.QueryWKSPointZs(pointCollection, 0, ref array);
				for (int i = 0; i < array.Length; i++)
				{
					array[i].X += targetX;
					array[i].Y += targetY;
				}
				ESRI.ArcGIS.Geometry.IPolyline polyline = new ESRI.ArcGIS.Geometry.PolylineClass
				{
					SpatialReference = polylineGeometry.SpatialReference
				};
				((ESRI.ArcGIS.Geometry.IZAware)polyline).ZAware = zAware;
				((ESRI.ArcGIS.Geometry.IPointCollection4)polyline).AddWKSPointZs(array.Length, ref array[0]);
				list.Add(polyline);
			}
			return this.BuildPolyline(list.ToArray(), polylineGeometry.SpatialReference, zAware);
		}

		/// <summary>
		/// Every segment of every part becomes its own one-segment path in the result. A part with
		/// three segments therefore yields three paths, and adjacent segments end up as separate
		/// parts that only share endpoints. Entries that are not segment collections are skipped.
		/// Type.Missing for the before/after arguments appends to the end.
		/// </summary>
		private ESRI.ArcGIS.Geometry.IGeometry BuildPolyline(ESRI.ArcGIS.Geometry.IGeometry[] insideParts, ESRI.ArcGIS.Geometry.ISpatialReference outputSpatialReference, bool zAware)
		{
			ESRI.ArcGIS.Geometry.PolylineClass polylineClass = new ESRI.ArcGIS.Geometry.PolylineClass();
			polylineClass.SpatialReference = outputSpatialReference;
			ESRI.ArcGIS.Geometry.IPolyline polyline = polylineClass;
			((ESRI.ArcGIS.Geometry.IZAware)polyline).ZAware = zAware;
			ESRI.ArcGIS.Geometry.IGeometryCollection geometryCollection = polyline as ESRI.ArcGIS.Geometry.IGeometryCollection;
			ESRI.ArcGIS.Geometry.ISegment segment = null;
			object missing = null;
			for (int i = 0; i < insideParts.Length; i++)
			{
				ESRI.ArcGIS.Geometry.ISegmentCollection segmentCollection = insideParts[i] as ESRI.ArcGIS.Geometry.ISegmentCollection;
				if (segmentCollection == null)
				{
					continue;
				}
				ESRI.ArcGIS.Geometry.IEnumSegment enumSegment = segmentCollection.EnumSegments;
				int partIndex = 0;
				int segmentIndex = 0;
				enumSegment.Next(out segment, ref partIndex, ref segmentIndex);
				missing = Type.Missing;
				while (segment != null)
				{
					ESRI.ArcGIS.Geometry.ISegmentCollection path = new ESRI.ArcGIS.Geometry.PathClass();
					path.AddSegment(segment, ref missing, ref missing);
					geometryCollection.AddGeometry(path as ESRI.ArcGIS.Geometry.IGeometry, ref missing, ref missing);
					enumSegment.Next(out segment, ref partIndex, ref segmentIndex);
				}
			}
			return polyline;
		}

		/// <summary>
		/// Points are not densified, and their offset comes from CalculateOffset rather than the
		/// per-part search.
		/// </summary>
		private ESRI.ArcGIS.Geometry.IGeometry AlignPoint(QuadTree<RectangleRecord> tree, ESRI.ArcGIS.Geometry.IGeometry inputGeometry, ESRI.ArcGIS.Geometry.ISpatialReference outputSpatialReference)
		{
			double offsetX = 0.0;
			double offsetY = 0.0;
			this.CalculateOffset(tree, inputGeometry, out offsetX, out offsetY);
			if (offsetX == 0.0 && offsetY == 0.0)
			{
				return ((ESRI.ArcGIS.esriSystem.IClone)inputGeometry).Clone() as ESRI.ArcGIS.Geometry.IGeometry;
			}
			return this.MovePoint(inputGeometry, offsetX, offsetY);
		}

		/// <summary>
		/// Only X, Y, the spatial reference and, for Z-aware input, Z are carried to the new point.
		/// The input point itself is left unchanged.
		/// </summary>
		private ESRI.ArcGIS.Geometry.IPoint MovePoint(ESRI.ArcGIS.Geometry.IGeometry inputGeometry, double targetX, double targetY)
		{
			ESRI.ArcGIS.Geometry.IPoint point = inputGeometry as ESRI.ArcGIS.Geometry.IPoint;
			double x;
			double y;
			point.QueryCoords(out x, out y);
			ESRI.ArcGIS.Geometry.PointClass pointClass = new ESRI.ArcGIS.Geometry.PointClass();
			pointClass.X = x + targetX;
			pointClass.Y = y + targetY;
			pointClass.SpatialReference = inputGeometry.SpatialReference;
			ESRI.ArcGIS.Geometry.IPoint movedPoint = pointClass;
			if (((ESRI.ArcGIS.Geometry.IZAware)inputGeometry).ZAware)
			{
				((ESRI.ArcGIS.Geometry.IZAware)movedPoint).ZAware = true;
				movedPoint.Z = point.Z;
			}
			return movedPoint;
		}

		/// <summary>
		/// StoreZValues must run on the input before the move, and RestoreZValues runs on the moved
		/// result, but only for Z-aware input. A zero offset skips both and returns a clone.
		/// </summary>
		private ESRI.ArcGIS.Geometry.IGeometry AlignMultipoint(QuadTree<RectangleRecord> tree, ESRI.ArcGIS.Geometry.IGeometry inputGeometry, ESRI.ArcGIS.Geometry.ISpatialReference outputSpatialReference)
		{
			double offsetX = 0.0;
			double offsetY = 0.0;
			this.CalculateOffset(tree, inputGeometry, out offsetX, out offsetY);
			if (offsetX == 0.0 && offsetY == 0.0)
			{
				return ((ESRI.ArcGIS.esriSystem.IClone)inputGeometry).Clone() as ESRI.ArcGIS.Geometry.IGeometry;
			}
			bool zAware = ((ESRI.ArcGIS.Geometry.IZAware)inputGeometry).ZAware;
			if (zAware)
			{
				this.StoreZValues(inputGeometry);
			}
			ESRI.ArcGIS.Geometry.IMultipoint multipoint = this.MoveMultipoint(inputGeometry, offsetX, offsetY);
			if (zAware)
			{
				this.RestoreZValues(multipoint);
			}
			return multipoint;
		}

		/// <summary>
		/// Uses the same read–shift–rebuild pattern as MoveRing, applied to all points of the
		/// multipoint at once.
		/// </summary>
		private ESRI.ArcGIS.Geometry.IMultipoint MoveMultipoint(ESRI.ArcGIS.Geometry.IGeometry inputGeometry, double targetX, double targetY)
		{
			ESRI.ArcGIS.Geometry.IPointCollection4 pointCollection4 = inputGeometry as ESRI.ArcGIS.Geometry.IPointCollection4;
			ESRI.ArcGIS.esriSystem.WKSPointZ[] array = new ESRI.ArcGIS.esriSystem.WKSPointZ[pointCollection4.PointCount];
			this._geometryBridge.QueryWKSPointZs(pointCollection4, 0, ref array);
			for (int i = 0; i < array.Length; i++)
			{
				array[i].X += targetX;
				array[i].Y += targetY;
			}
			ESRI.ArcGIS.Geometry.MultipointClass multipointClass = new ESRI.ArcGIS.Geometry.MultipointClass
			{
				SpatialReference = inputGeometry.SpatialReference
			};
			((ESRI.ArcGIS.Geometry.IZAware)multipointClass).ZAware = ((ESRI.ArcGIS.Geometry.IZAware)inputGeometry).ZAware;
			((ESRI.ArcGIS.Geometry.IPointCollection4)multipointClass).AddWKSPointZs(array.Length, ref array[0]);
			return multipointClass;
		}

		/// <summary>
		/// The steps run in a fixed order: add the geometry, register the callback, send with scale
		/// 1.0, then read one geometry back. The returned geometry is simplified before it is used
		/// as the outline in crossing tests and vertex searches.
		/// </summary>
		private ESRI.ArcGIS.Geometry.IGeometry BuildCutOffGeometry(ESRI.ArcGIS.Geometry.IGeometry inputGeometry)
		{
			GeometryBatch batch = new GeometryBatch();
			batch.AddGeometry(inputGeometry);
			batch.RegisterCallback();
			batch.SendBatch(new CutOffOptions
			{
				Scale = 1.0
			});
			ESRI.ArcGIS.Geometry.IGeometry geometry = batch.ReadGeometry();
			GeometryUtils.Simplify<ESRI.ArcGIS.Geometry.IGeometry>(geometry);
			return geometry;
		}

		/// <summary>
		/// For a point, a missing target or a zero distance means no move; otherwise the offset is
		/// target minus source. For example, source (100, 50) and target (103, 46) give (3, -4).
		/// Other types stop on a negative distance, on zero with Ignore, or on a null polyline, in
		/// that order. If the cut-off outline crosses the target, a vertex search sets the offset.
		/// Otherwise the offset is target minus source, except for zero distance with Move, which
		/// stays at (0, 0).
		/// </summary>
		private void CalculateOffset(QuadTree<RectangleRecord> tree, ESRI.ArcGIS.Geometry.IGeometry inputGeometry, out double offsetX, out double offsetY)
		{
			offsetX = 0.0;
			offsetY = 0.0;
			int vertexIndex = -1;
			double distance = 0.0;
			VpPoint sourcePoint = this.CreateVpPoint(inputGeometry);
			VpPoint targetPoint = null;
			bool flag;
			if (inputGeometry.GeometryType == ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPoint)
			{
				this.GetTargetPolyline(tree, inputGeometry, sourcePoint, out targetPoint, out vertexIndex, out distance, out flag);
				if (targetPoint == null || distance == 0.0)
				{
					return;
				}
				offsetX = targetPoint.X - sourcePoint.X;
				offsetY = targetPoint.Y - sourcePoint.Y;
				return;
			}
			ESRI.ArcGIS.Geometry.IGeometry targetPolyline = this.GetTargetPolyline(tree, inputGeometry, sourcePoint, out targetPoint, out vertexIndex, out distance, out flag);
			if (distance < 0.0)
			{
				return;
			}
			if (distance == 0.0 && this.BaselineCrossing == BaselineCrossingOption.Ignore)
			{
				return;
			}
			if (targetPolyline == null)
			{
				return;
			}
			if (distance == 0.0 && this.BaselineCrossing == BaselineCrossingOption.Move)
			{
				ESRI.ArcGIS.Geometry.IGeometry outline = this.BuildCutOffGeometry(inputGeometry);
				if (((ESRI.ArcGIS.Geometry.IRelationalOperator)outline).Crosses((ESRI.ArcGIS.Geometry.ICurve)targetPolyline))
				{
					this.CalculateVertexOffset(outline, (ESRI.ArcGIS.Geometry.ICurve)targetPolyline, (ESRI.ArcGIS.Geometry.IPointCollection)outline, out offsetX, out offsetY);
				}
				return;
			}
			ESRI.ArcGIS.Geometry.IGeometry geometry = this.BuildCutOffGeometry(inputGeometry);
			if (((ESRI.ArcGIS.Geometry.IRelationalOperator)geometry).Crosses((ESRI.ArcGIS.Geometry.ICurve)targetPolyline))
			{
				this.CalculateVertexOffset(geometry, (ESRI.ArcGIS.Geometry.ICurve)targetPolyline, (ESRI.ArcGIS.Geometry.IPointCollection)geometry, out offsetX, out offsetY);
				return;
			}
			offsetX = targetPoint.X - sourcePoint.X;
			offsetY = targetPoint.Y - sourcePoint.Y;
		}

		/// <summary>
		/// Each part gets its own source point, but GetTargetPolyline is always asked with the
		/// whole input geometry. A negative distance under Ignore abandons the whole geometry. A
		/// negative distance under Move stops the loop and forces the vertex search. Under any
		/// other option, a negative distance is treated like a positive one.
		/// </summary>
		private void CalculatePartsOffset(QuadTree<RectangleRecord> tree, ESRI.ArcGIS.Geometry.IGeometry inputGeometry, out double offsetX, out double offsetY)
		{
			offsetX = 0.0;
			offsetY = 0.0;
			if (GeometryUtils.IsNullOrEmpty(inputGeometry))
			{
				return;
			}
			int vertexIndex = -1;
			// This holds squared distances, so the comparison below never needs a square root.
			double minDistance = double.MaxValue;
			ESRI.ArcGIS.Geometry.IGeometry bestPolyline = null;
			bool crossesBaseline = false;
			ESRI.ArcGIS.Geometry.IGeometryCollection geometryCollection = (ESRI.ArcGIS.Geometry.IGeometryCollection)inputGeometry;
			int geometryCount = geometryCollection.GeometryCount;
			for (int partIndex = 0; partIndex < geometryCount; partIndex++)
			{
				VpPoint sourcePoint = this.CreateVpPoint(geometryCollection.get_Geometry(partIndex));
				VpPoint targetPoint = null;
				double distance = 0.0;
				bool flag;
				ESRI.ArcGIS.Geometry.IGeometry targetPolyline = this.GetTargetPolyline(tree, inputGeometry, sourcePoint, out targetPoint, out vertexIndex, out distance, out flag);
				if (distance < 0.0 && this.BaselineCrossing == BaselineCrossingOption.Ignore)
				{
					offsetX = 0.0;
					offsetY = 0.0;
					return;
				}
				// A zero-distance part resets the offset and pins minDistance at 0. Because of the
				// strict less-than, no later part can replace it, though a later zero part or a
				// Move break can still replace bestPolyline.
				if (distance == 0.0)
				{
					offsetX = 0.0;
					offsetY = 0.0;
					minDistance = 0.0;
					bestPolyline = targetPolyline;
				}
				else if (targetPolyline != null)
				{
					if (distance < 0.0 && this.BaselineCrossing == BaselineCrossingOption.Move)
					{
						bestPolyline = targetPolyline;
						crossesBaseline = true;
						break;
					}
					double dx = targetPoint.X - sourcePoint.X;
					double dy = targetPoint.Y - sourcePoint.Y;
					// Parts compete on squared offset length. With offsets (3, 4) and (1, 1), the
					// squares are 25 and 2, so (1, 1) wins.
					double squaredDistance = dx * dx + dy * dy;
					if (squaredDistance < minDistance)
					{
						offsetX = dx;
						offsetY = dy;
						minDistance = squaredDistance;
						bestPolyline = targetPolyline;
					}
				}
			}
			// Reached when no part found a target, including the case where a zero-distance part
			// supplied a null polyline.
			if (bestPolyline == null)
			{
				offsetX = 0.0;
				offsetY = 0.0;
				return;
			}
			// The vertex search works on the input itself, or on its cut-off outline when
			// IsMultipart reports more than one part. That call also simplifies the input in
			// place.
			if (crossesBaseline)
			{
				ESRI.ArcGIS.Geometry.IGeometry vertexSource = inputGeometry;
				if (this.IsMultipart(inputGeometry))
				{
					vertexSource = this.BuildCutOffGeometry(inputGeometry);
				}
				this.CalculateVertexOffset(vertexSource, (ESRI.ArcGIS.Geometry.ICurve)bestPolyline, (ESRI.ArcGIS.Geometry.IPointCollection)vertexSource, out offsetX, out offsetY);
				return;
			}
			// For multipart shapes the closest-part offset stands unless the outline still crosses
			// the chosen polyline, in which case a vertex search replaces it.
			if (this.IsMultipart(inputGeometry))
			{
				ESRI.ArcGIS.Geometry.IGeometry outline = this.BuildCutOffGeometry(inputGeometry);
				if (((ESRI.ArcGIS.Geometry.IRelationalOperator)outline).Crosses((ESRI.ArcGIS.Geometry.ICurve)bestPolyline))
				{
					this.CalculateVertexOffset(outline, (ESRI.ArcGIS.Geometry.ICurve)bestPolyline, (ESRI.ArcGIS.Geometry.IPointCollection)outline, out offsetX, out offsetY);
				}
			}
		}

		/// <summary>
		/// The method tries vertices in the order FindFarthestVertexPoint ranks them, and each
		/// offset runs from a vertex to its foot point on the curve. For example, vertex (10, 5)
		/// with foot (10, 2) gives (0, -3). A polyline candidate is accepted when the moved copy
		/// touches the target or meets it in exactly one point. A polygon candidate is accepted
		/// when the moved copy no longer crosses the target. Rejected vertices are excluded and the
		/// search repeats. Other geometry types reject every candidate, so they always end in the
		/// nearest-vertex fallback below.
		/// </summary>
		private void CalculateVertexOffset(ESRI.ArcGIS.Geometry.IGeometry targetGeometry, ESRI.ArcGIS.Geometry.ICurve targetPolyline, ESRI.ArcGIS.Geometry.IPointCollection vertices4Points, out double offsetX, out double offsetY)
		{
			int vertexIndex;
			HashSet<int> checkedVertexIndexes = new HashSet<int>();
			ESRI.ArcGIS.Geometry.esriGeometryType geometryType = targetGeometry.GeometryType;
			while (true)
			{
				offsetX = offsetY = 0.0;
				ESRI.ArcGIS.Geometry.IPoint farthestPoint = this.FindFarthestVertexPoint(targetPolyline, vertices4Points, checkedVertexIndexes, out vertexIndex);
				// Once every vertex is in the checked set, FindFarthestVertexPoint returns an
				// empty point with index -1, which ends the loop.
				if (farthestPoint.IsEmpty || vertexIndex < 0)
				{
					break;
				}
				offsetX = farthestPoint.X - vertices4Points.get_Point(vertexIndex).X;
				offsetY = farthestPoint.Y - vertices4Points.get_Point(vertexIndex).Y;
				if (geometryType == ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolyline)
				{
					ESRI.ArcGIS.Geometry.IGeometry movedGeometry = this.MovePolyline(targetGeometry, offsetX, offsetY);
					if (((ESRI.ArcGIS.Geometry.IRelationalOperator)movedGeometry).Touches(targetPolyline))
					{
						return;
					}
					if (((ESRI.ArcGIS.Geometry.IPointCollection)((ESRI.ArcGIS.Geometry.ITopologicalOperator)movedGeometry).Intersect(targetPolyline, ESRI.ArcGIS.Geometry.esriGeometryDimension.esriGeometry0Dimension)).PointCount == 1)
					{
						return;
					}
				}
				else if (geometryType == ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolygon)
				{
					if (!((ESRI.ArcGIS.Geometry.IRelationalOperator)this.MovePolygon(targetGeometry, offsetX, offsetY)).Crosses(targetPolyline))
					{
						return;
					}
				}
				checkedVertexIndexes.Add(vertexIndex);
			}
			// Fallback once all candidates failed: project without tangent extension and take the
			// vertex FindNearestVertexPoint selects. If it finds nothing, the offset stays (0, 0).
			offsetX = offsetY = 0.0;
			ESRI.ArcGIS.Geometry.IPoint nearestPoint = this.FindNearestVertexPoint(targetPolyline, vertices4Points, out vertexIndex);
			if (nearestPoint == null || nearestPoint.IsEmpty || vertexIndex < 0)
			{
				return;
			}
			offsetX = nearestPoint.X - vertices4Points.get_Point(vertexIndex).X;
			offsetY = nearestPoint.Y - vertices4Points.get_Point(vertexIndex).Y;
		}

		/// <summary>
		/// Each unchecked vertex is projected onto the curve with tangents extended, and the
		/// largest distance is kept separately for each side. Distances are non-negative, so the
		/// MinValue start lets the first vertex on a side always register. When both sides have
		/// vertices, the side with the smaller maximum wins, and ties go to the left. With a right
		/// maximum of 4 and a left maximum of 1, the left foot point is returned. The returned
		/// point lies on the curve, not on the vertex.
		/// </summary>
		private ESRI.ArcGIS.Geometry.IPoint FindFarthestVertexPoint(ESRI.ArcGIS.Geometry.ICurve targetPolyline, ESRI.ArcGIS.Geometry.IPointCollection sourceVertices, HashSet<int> alreadyCheckedVertexIndexes, out int nearestVertexIndex)
		{
			nearestVertexIndex = -1;
			double leftDistance = double.MinValue;
			double rightDistance = double.MinValue;
			int leftIndex = -1;
			int rightIndex = -1;
			ESRI.ArcGIS.Geometry.IPoint curvePoint = new ESRI.ArcGIS.Geometry.PointClass();
			ESRI.ArcGIS.Geometry.IPoint leftPoint = new ESRI.ArcGIS.Geometry.PointClass();
			ESRI.ArcGIS.Geometry.IPoint rightPoint = new ESRI.ArcGIS.Geometry.PointClass();
			int pointCount = sourceVertices.PointCount;
			for (int i = 0; i < pointCount; i++)
			{
				if (alreadyCheckedVertexIndexes.Contains(i))
				{
					continue;
				}
				double distanceAlongCurve = 0.0;
				double distanceFromCurve = 0.0;
				bool rightSide = true;
				targetPolyline.QueryPointAndDistance(ESRI.ArcGIS.Geometry.esriSegmentExtension.esriExtendTangents, sourceVertices.get_Point(i), false, curvePoint, ref distanceAlongCurve, ref distanceFromCurve, ref rightSide);
				if (rightSide)
				{
					if (distanceFromCurve > rightDistance)
					{
						rightDistance = distanceFromCurve;
						rightIndex = i;
						double x;
						double y;
						curvePoint.QueryCoords(out x, out y);
						rightPoint.PutCoords(x, y);
					}
				}
				else if (distanceFromCurve > leftDistance)
				{
					leftDistance = distanceFromCurve;
					leftIndex = i;
					double x;
					double y;
					curvePoint.QueryCoords(out x, out y);
					leftPoint.PutCoords(x, y);
				}
			}
			if (!leftPoint.IsEmpty && !rightPoint.IsEmpty)
			{
				nearestVertexIndex = ((rightDistance < leftDistance) ? rightIndex : leftIndex);
				if (rightDistance < leftDistance)
				{
					return rightPoint;
				}
				return leftPoint;
			}
			if (!leftPoint.IsEmpty)
			{
				nearestVertexIndex = leftIndex;
				return leftPoint;
			}
			if (!rightPoint.IsEmpty)
			{
				nearestVertexIndex = rightIndex;
			}
			// When neither side received a vertex, this is the untouched new point, which is
			// empty, and the index stays -1.
			return rightPoint;
		}

		/// <summary>
		/// Every vertex is projected without extension, keeping its side, distance and its own
		/// foot-point object. With both sides present, the same smaller-maximum rule as
		/// FindFarthestVertexPoint applies. With one side only, that side's minimum distance wins,
		/// and IndexOf takes the first vertex on ties. With no vertices the method returns null.
		/// </summary>
		private ESRI.ArcGIS.Geometry.IPoint FindNearestVertexPoint(ESRI.ArcGIS.Geometry.ICurve targetPolyline, ESRI.ArcGIS.Geometry.IPointCollection sourceVertices, out int nearestVertexIndex)
		{
			nearestVertexIndex = -1;
			List<Tuple<bool, double, ESRI.ArcGIS.Geometry.IPoint>> list = new List<Tuple<bool, double, ESRI.ArcGIS.Geometry.IPoint>>();
			int pointCount = sourceVertices.PointCount;
			for (int i = 0; i < pointCount; i++)
			{
				ESRI.ArcGIS.Geometry.PointClass curvePoint = new ESRI.ArcGIS.Geometry.PointClass();
				double distanceAlongCurve = 0.0;
				double distanceFromCurve = 0.0;
				bool rightSide = true;
				targetPolyline.QueryPointAndDistance(ESRI.ArcGIS.Geometry.esriSegmentExtension.esriNoExtension, sourceVertices.get_Point(i), false, curvePoint, ref distanceAlongCurve, ref distanceFromCurve, ref rightSide);
				list.Add(new Tuple<bool, double, ESRI.ArcGIS.Geometry.IPoint>(rightSide, distanceFromCurve, curvePoint));
			}
			List<double> rightDistances = new List<double>();
			List<double> leftDistances = new List<double>();
			List<ESRI.ArcGIS.Geometry.IPoint> rightPoints = new List<ESRI.ArcGIS.Geometry.IPoint>();
			List<ESRI.ArcGIS.Geometry.IPoint> leftPoints = new List<ESRI.ArcGIS.Geometry.IPoint>();
			rightDistances.AddRange(list.Where(x => x.Item1).Select(x => x.Item2));
			rightPoints.AddRange(list.Where(x => x.Item1).Select(x => x.Item3));
			leftDistances.AddRange(list.Where(x => !x.Item1).Select(x => x.Item2));
			leftPoints.AddRange(list.Where(x => !x.Item1).Select(x => x.Item3));
			if (leftDistances.Count > 0 && rightDistances.Count > 0)
			{
				ESRI.ArcGIS.Geometry.IPoint targetPoint;
				double rightMax = rightDistances.Max();
				double leftMax = leftDistances.Max();
				if (rightMax < leftMax)
				{
					targetPoint = rightPoints[rightDistances.IndexOf(rightMax)];
				}
				else
				{
					targetPoint = leftPoints[leftDistances.IndexOf(leftMax)];
				}
				// The vertex index is recovered by reference equality. Each vertex got its own
				// PointClass instance, so the match is unambiguous.
				nearestVertexIndex = list.FindIndex(a => a.Item3 == targetPoint);
				return targetPoint;
			}
			if (rightDistances.Count > 0)
			{
				int rightIndex = rightDistances.IndexOf(rightDistances.Min());
				ESRI.ArcGIS.Geometry.IPoint nearestPoint = rightPoints[rightIndex];
				nearestVertexIndex = list.FindIndex(a => a.Item3 == nearestPoint);
				return nearestPoint;
			}
			if (leftDistances.Count <= 0)
			{
				return null;
			}
			int leftIndex = leftDistances.IndexOf(leftDistances.Min());
			ESRI.ArcGIS.Geometry.IPoint lastPoint = leftPoints[leftIndex];
			nearestVertexIndex = list.FindIndex(a => a.Item3 == lastPoint);
			return lastPoint;
		}

		/// <summary>
		/// Points get their X and Y copied, and multipoints use a Multipoint2 instance without
		/// coordinates set here. Every type then stores the GetExteriorRing result, which is the
		/// shell for polygons and the geometry itself otherwise.
		/// </summary>
		private VpPoint CreateVpPoint(ESRI.ArcGIS.Geometry.IGeometry sourceGeometry)
		{
			VpPoint vpPoint = new VpPoint();
			ESRI.ArcGIS.Geometry.esriGeometryType geometryType = sourceGeometry.GeometryType;
			if (geometryType == ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPoint)
			{
				double x;
				double y;
				(sourceGeometry as ESRI.ArcGIS.Geometry.IPoint).QueryCoords(out x, out y);
				vpPoint.X = x;
				vpPoint.Y = y;
			}
			else if (geometryType == ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryMultipoint)
			{
				vpPoint = new Multipoint2();
			}
			vpPoint.Geometry = this.GetExteriorRing(sourceGeometry);
			return vpPoint;
		}
	}
}
