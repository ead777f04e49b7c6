/*
 * Collects geometries in memory and rebuilds them into one new geometry of a fixed type.
 * Subclasses choose the target type, how an added geometry is stored and how stored items become
 * the vertex list. GetGeometry creates an empty geometry in the spatial reference of the first
 * source item, and FillGeometry then adds the points to it through a cached geometry bridge. For
 * area types, the points are first tried on a throwaway geometry, and their order is reversed if
 * the area comes out negative. TypedGeometryBuffer stores whole geometries of its type argument.
 * PointBuffer stores single points and orders them with RadialPointSorter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils;

namespace IxdaVan {
	internal abstract class GeometryBuffer<T0> : IGeometryCollector where T0 : IGeometry {
		private IGeometryBridge geometryBridge;
		private readonly List<T0> geometries;

		protected abstract esriGeometryType GeometryType {
			get;
		}

		public abstract void Add(IGeometry geometry);

		protected abstract IEnumerable<IGeometry> GetSourceGeometries();

		protected abstract void FillGeometry(IGeometry geometry, IEnumerable<IGeometry> sourceGeometries);

		/// <summary>
		/// The bridge is fetched once and reused; the cast requires the object returned by
		/// GetGeometryEnvironment to implement IGeometryBridge.
		/// </summary>
		protected IGeometryBridge GeometryBridge {
			get {
				if(geometryBridge == null) {
					geometryBridge = (IGeometryBridge)SoldeVik.Utils.AL.GeometryUtils.GetGeometryEnvironment();
				}
				return geometryBridge;
			}
		}

		protected List<T0> Geometries {
			get {
				return geometries;
			}
		}

		protected GeometryBuffer() {
			geometries = new List<T0>();
		}

		/// <summary>
		/// In this base class Commit and Clear only empty the list and write nothing; WriteTo does
		/// nothing and GetGeometries returns a new empty list.
		/// </summary>
		public virtual void Commit() { Geometries.Clear(); }

		public int GeometryCount() { return Geometries.Count; }

		public virtual void Clear() { Geometries.Clear(); }

		public virtual IGeometry GetGeometry(bool simplify) {
			// With nothing stored, the result is an empty geometry of GeometryType that has no
			// spatial reference.
			if(Geometries.Count == 0) {
				return SoldeVik.Utils.AL.GeometryUtils.CreateEmptyGeometry(GeometryType, (ISpatialReference)null);
			}

			IEnumerable<IGeometry> sourceGeometries;
			// The simplify path reads Geometries directly and does not call GetSourceGeometries,
			// so PointBuffer's radial ordering is skipped when simplify is true.
			if(simplify) {
				sourceGeometries = Geometries.OfType<IGeometry>().Select(x => SoldeVik.Utils.AL.GeometryUtils.Simplify<IGeometry>(x));
			} else {
				sourceGeometries = GetSourceGeometries();
			}

			var firstGeometry = sourceGeometries.FirstOrDefault();
			var spatialReference = firstGeometry == null ? null : firstGeometry.SpatialReference;
			IGeometry geometry = SoldeVik.Utils.AL.GeometryUtils.CreateEmptyGeometry(GeometryType, spatialReference);
			FillGeometry(geometry, sourceGeometries);
			return geometry;
		}

		public virtual List<IGeometry> GetGeometries() { return new List<IGeometry>(); }

		public virtual void WriteTo(ICursor cursor, IRowBuffer rowBuffer) { }
	}

	internal abstract class TypedGeometryBuffer<T0> : GeometryBuffer<T0> where T0 : IGeometry {
		protected TypedGeometryBuffer() { }

		public override void Add(IGeometry geometry) {
			// Geometries that are not of the type argument are dropped without an error.
			if(geometry is T0) {
				Geometries.Add((T0)geometry);
			}
		}

		protected sealed override void FillGeometry(IGeometry geometry, IEnumerable<IGeometry> sourceGeometries) {
			// The vertices of every source point collection are joined into one list; sources that
			// are not point collections add nothing.
			var points = sourceGeometries.OfType<IPointCollection>().SelectMany(pColl => SoldeVik.Utils.AL.GeometryUtils.AsEnumerable(pColl)).ToList();
			if(points.Count == 0) {
				return;
			}

			var firstPoint = points.First();
			var lastPoint = points.Last();
			if(GeometryType == esriGeometryType.esriGeometryPolygon) {
				// Example: for polygon vertices (0,0),(1,0),(1,1), the first and last differ, so
				// (0,0) is appended to close the ring. The test compares X, Y, Z and M exactly.
				if(firstPoint.X != lastPoint.X || firstPoint.Y != lastPoint.Y || firstPoint.Z != lastPoint.Z || firstPoint.M != lastPoint.M) {
					points.Add(firstPoint);
				}
			}

			IPoint[] pointArray;
			// The points are first loaded into a throwaway geometry so their area sign can be read
			// before the real geometry is filled.
			if(geometry is IArea) {
				var firstGeometry = sourceGeometries.FirstOrDefault();
				var spatialReference = firstGeometry == null ? null : firstGeometry.SpatialReference;
				var testGeometry = SoldeVik.Utils.AL.GeometryUtils.CreateEmptyGeometry(GeometryType, spatialReference);
				var testCollection = testGeometry as IPointCollection4;
				pointArray = points.ToArray();
				GeometryBridge.AddPoints(testCollection, ref pointArray);
				var area = testGeometry as IArea;
				if(area != null && area.Area < 0.0) {
					points.Reverse();
				}
			}

			// The cast throws if the target geometry does not implement IPointCollection4.
			var pointCollection = (IPointCollection4)geometry;
			pointArray = points.ToArray();
			GeometryBridge.AddPoints(pointCollection, ref pointArray);
		}
	}

	internal abstract class PointBuffer : GeometryBuffer<IPoint> {
		protected bool closeRing;

		public PointBuffer(bool closeRing = false) {
			this.closeRing = closeRing;
		}

		public sealed override void Add(IGeometry geometry) {
			// A point collection contributes every one of its vertices as a separate point; any
			// other geometry is stored only if it is an IPoint.
			var pointCollection = geometry as IPointCollection;
			if(pointCollection != null) {
				Geometries.AddRange(SoldeVik.Utils.AL.GeometryUtils.AsEnumerable(pointCollection));
				return;
			}

			var point = geometry as IPoint;
			if(point != null) {
				Geometries.Add(point);
			}
		}

		protected override IEnumerable<IGeometry> GetSourceGeometries() {
			return RadialPointSorter.SortAroundCentroid(Geometries).OfType<IGeometry>();
		}

		protected override void FillGeometry(IGeometry geometry, IEnumerable<IGeometry> sourceGeometries) {
			var points = sourceGeometries.OfType<IPoint>().ToList();
			// With closeRing set, a copy of the first point is appended whether or not the list is
			// already closed, so A,B,C becomes A,B,C,A.
			if(closeRing && points.Any()) {
				points.Add(points[0]);
			}

			IPoint[] pointArray;
			if(geometry is IArea) {
				var firstGeometry = sourceGeometries.FirstOrDefault();
				var spatialReference = firstGeometry == null ? null : firstGeometry.SpatialReference;
				var testGeometry = SoldeVik.Utils.AL.GeometryUtils.CreateEmptyGeometry(GeometryType, spatialReference);
				var testCollection = testGeometry as IPointCollection4;
				pointArray = points.ToArray();
				GeometryBridge.AddPoints(testCollection, ref pointArray);
				var area = testGeometry as IArea;
				if(area != null && area.Area < 0.0) {
					points.Reverse();
				}
			}

			var pointCollection = (IPointCollection4)geometry;
			pointArray = points.ToArray();
			GeometryBridge.AddPoints(pointCollection, ref pointArray);
		}
	}
}
