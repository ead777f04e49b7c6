/*
 * Turns each input line or polygon feature into point features. A per-row operator builds an
 * enumeration of points chosen by Category and then returns one point per ProcessRow call, so the
 * base writer inserts one output row per point with the mapped attributes copied. GetPoints picks
 * the point set: the shape's own vertices, evenly spaced or fixed-interval positions along the
 * curve, endpoints, a midpoint or centroid, or self-intersections. Settings must be in place
 * before MakeOperator runs, because it may rewrite Category and the operator reads the converter's
 * settings for every row.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Core.Enums;
using static SoldeVik.Utils.AL;

namespace IxdaVan
{
	/// <summary>
	/// Provides functionality to decompose different feature types into different parts (for Decompose Tool).
	/// Especially for decomposing line features.
	/// </summary>
	internal class PointConverter : DecomposeConverter
	{
		private double moReturnLength;
		private PointCategory moSpacingInLine;
		private PointDirection moSpacingDirection;
		private int moQualityByEvenParts;
		private bool moAddM;

		public PointConverter(IAttributeTable attribTable, bool useSelection, IQueryFilter filter) : base(attribTable, useSelection, filter)
		{
			// Vertex extraction is the default until a caller sets Category.
			Category = PointCategory.AllVertices;
		}

		/// <summary>
		/// What part of line should become a point.
		/// </summary>
		public PointCategory Category
		{
			get { return moSpacingInLine; }
			set { moSpacingInLine = value; }
		}

		/// <summary>
		/// Points in which direction should be created.
		/// </summary>
		public PointDirection Direction
		{
			get { return moSpacingDirection; }
			set { moSpacingDirection = value; }
		}

		/// <summary>
		/// Number of points used by EvenPartitions, spread so that the first and last points fall
		/// on the curve's ends.
		/// </summary>
		public int PointCount
		{
			get { return moQualityByEvenParts; }
			set { moQualityByEvenParts = value; }
		}

		/// <summary>
		/// Specifies the spacing of new points.
		/// </summary>
		public double Interval
		{
			get { return moReturnLength; }
			// Zero or negative spacing is replaced by 1.0, so the fractional step computed in
			// GetPoints stays positive.
			set { this.moReturnLength = (value > 0) ? value : 1.0; }
		}

		/// <summary>
		/// In GetPoints this flag, together with the geometry having Z, turns on Z-aware output
		/// points and 3D point queries and lengths.
		/// </summary>
		public bool ClosedCurves
		{
			get { return moAddM; }
			set { moAddM = value; }
		}

		protected override AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor)
		{
			// With fewer than two points, lastIndex in GetPoints would be 0 or negative and i /
			// lastIndex would not give usable fractions, so a single start point is produced
			// instead.
			if (Category == PointCategory.EvenPartitions
				&& PointCount < 2)
				Category = PointCategory.From;
			return new PointOperator(this);
		}

		protected class PointOperator : DecomposeConverterOper
		{
			readonly PointConverter converter;
			private IEnumVertex featurePoints;

			public PointOperator(PointConverter converter) : base(converter)
			{
				this.converter = converter;
			}

			protected override void PreprocessRow(IRow row, TrackCancelHelper tracker)
			{
				// ShapeCopy returns a copy, so with AllVertices the enumerated vertices belong to
				// that copy and not to the stored feature.
				IGeometry geom = ((IFeature)row).ShapeCopy;
				featurePoints = GetPoints(geom, converter.Category);
				if ((featurePoints != null))
					featurePoints.Reset();
			}

			/// <returns>true if operation should be done on the same row again</returns>
			protected override bool ProcessRow(IRow row, TrackCancelHelper tracker)
			{
				// A null enumerator means the shape was not a non-empty curve, so this row yields
				// no output rows.
				if (featurePoints == null)
					return false;
				IEnumVertex points = featurePoints;
				IPoint pt;
				int ptId, geomIdx;
				points.Next(out pt, out ptId, out geomIdx);
				// A null point marks the end of the enumeration and ends the insert loop in
				// DoOperate.
				if (pt == null)
					return false;
				// Writes one point and the row's mapped attributes into the shared row buffer;
				// returning true makes the base class insert that buffer and call again.
				WriteShape(pt);
				FillAttributes(converter.FieldMapping, row);
				return true;
			}

			protected override void PostprocessRow(IRow row, TrackCancelHelper tracker)
			{
				// Drops the enumerator so that a later row cannot reuse points from this one.
				featurePoints = null;
			}

			private IEnumVertex GetPoints(IGeometry geom, params PointCategory[] categories)
			{
				var cv = geom as ICurve;
				if (GeometryUtils.IsNullOrEmpty(cv))
					return null;

				// Without the flag, or on 2D input, points are built 2D and distances are measured
				// in XY only.
				bool ZAware = converter.ClosedCurves && GeometryUtils.HasZ(geom);
				IPointCollection pntCollection = new MultipointClass()
				{
					SpatialReference = geom.SpatialReference,
					ZAware = ZAware,
				};

				var geometry = geom.GeometryType;
				foreach (PointCategory pc in categories)
				{
					switch (pc)
					{
						case PointCategory.AllVertices:
							// The shape itself becomes the collection, so the multipoint built
							// above is discarded and the enumeration walks the shape's own
							// vertices.
							pntCollection = geom as IPointCollection;
							break;

						case PointCategory.EvenPartitions:
							{
								var pnt = new PointClass()
								{
									SpatialReference = geom.SpatialReference,
									ZAware = ZAware
								};
								var query = GetQueryPointAction(cv, ZAware);
								// For PointCount 5, lastIndex is 4 and the ratios are 0, 0.25,
								// 0.5, 0.75 and 1, so both ends are included.
								int lastIndex = converter.PointCount - 1;
								for (int i = 0; i <= lastIndex; i++)
								{
									query(esriSegmentExtension.esriNoExtension, (double)i / (double)lastIndex, true, pnt);
									// pnt is reused for every query, so a clone is added to keep
									// each stored point separate from it.
									pntCollection.AddPoint(GeometryUtils.Clone<IPoint>(pnt), Missing.Value, Missing.Value);
								}
								break;
							}

						case PointCategory.FixedIntervals:
							{
								var pnt = new PointClass()
								{
									SpatialReference = geom.SpatialReference,
									ZAware = ZAware
								};

								var curveLength = GetLength(cv, ZAware);
								// partsCount is a step as a fraction of the length: interval 25 on
								// a curve of length 100 gives 0.25, querying ratios 0, 0.25, 0.5,
								// 0.75 and 1. On a zero-length curve the step 2.0 allows only the
								// first ratio.
								var partsCount = (curveLength > 0) ? converter.Interval / curveLength : 2.0;
								var queryPoint = GetQueryPointAction(cv, ZAware);

								switch (converter.Direction)
								{
									case PointDirection.Forward:
										// Forward walks from the start ratio 0 toward 1; Reverse
										// below walks from 1 down to 0, so the output order
										// follows the chosen direction.
										for (double i = 0; i <= 1.0; i += partsCount)
										{
											queryPoint(esriSegmentExtension.esriNoExtension, i, true, pnt);
											pntCollection.AddPoint(GeometryUtils.Clone<IPoint>(pnt), Missing.Value, Missing.Value);
										}
										break;

									case PointDirection.Reverse:
										for (double i = 1.0; i >= 0.0; i -= partsCount)
										{
											queryPoint(esriSegmentExtension.esriNoExtension, i, true, pnt);
											pntCollection.AddPoint(GeometryUtils.Clone<IPoint>(pnt), Missing.Value, Missing.Value);
										}
										break;
								}
								break;
							}

						case PointCategory.From:
							pntCollection.AddPoint(cv.FromPoint,
								Missing.Value, Missing.Value);
							break;

						case PointCategory.To:
							pntCollection.AddPoint(cv.ToPoint,
								Missing.Value, Missing.Value);
							break;

						case PointCategory.Both:
							pntCollection.AddPoint(cv.FromPoint,
								Missing.Value, Missing.Value);
							pntCollection.AddPoint(cv.ToPoint,
								Missing.Value, Missing.Value);
							break;

						case PointCategory.Split:
							switch (geometry)
							{
								case esriGeometryType.esriGeometryPolyline:
								case esriGeometryType.esriGeometryLine:
									var pnt = new PointClass()
									{
										SpatialReference = geom.SpatialReference,
										ZAware = ZAware
									};
									// Lines get the point halfway along their length (ratio 0.5).
									GetQueryPointAction(cv, ZAware)(esriSegmentExtension.esriNoExtension, 0.5d, true, pnt);

									pntCollection.AddPoint(pnt, Missing.Value, Missing.Value);
									break;
								case esriGeometryType.esriGeometryPolygon:
									// Polygons get their centroid; any other geometry type adds no
									// point for Split.
									if (!(geom is IArea area))
										break;
									pntCollection.AddPoint(area.Centroid, Missing.Value, Missing.Value);
									break;
							}
							break;
						case PointCategory.Intersections:
							foreach (var point in GetSelfIntersectionPoints(geom, ZAware))
								pntCollection.AddPoint(point, Missing.Value, Missing.Value);
							// The gathered intersection points are passed to PrepareGeometry as a
							// topological operator before they are enumerated.
							AttributeTableProcessor.PrepareGeometry(pntCollection as ITopologicalOperator, true);
							break;
					}
				}
				// PreprocessRow passes a single category, so the enumeration holds just that
				// category's points.
				return pntCollection.EnumVertices;
			}

			private static Action<esriSegmentExtension, double, bool, IPoint> GetQueryPointAction(ICurve curve, bool use3D)
			{
				// The 3D query is used only when 3D is requested and the curve supports it;
				// otherwise the 2D query is used.
				if (use3D && curve is ICurve3D curve3D)
					return curve3D.QueryPoint3D;

				return curve.QueryPoint;
			}

			private static double GetLength(ICurve curve, bool use3D)
			{
				if (use3D && curve is ICurve3D curve3D)
					return curve3D.Length3D;

				return curve.Length;
			}

			private static IEnumerable<IPoint> GetSelfIntersectionPoints(IGeometry geom, bool zAware)
			{
				// The geometry's spatial reference is cast for its XY and Z tolerances, which set
				// how close two points must be for the comparator to treat them as equal.
				var tolerance = (ISpatialReferenceTolerance)geom.SpatialReference;
				double xyTolerance = tolerance.XYTolerance;
				double zTolerance = tolerance.ZTolerance;
				var comparator = new Point3DComparator(xyTolerance, zTolerance, zAware);
				return GeometryUtils.GetSelfIntersectionPoints(geom, comparator, zAware);
			}
		}
	}
}
