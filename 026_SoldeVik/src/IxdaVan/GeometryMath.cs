/*
 * Static helpers for kernel density work: they turn a weight-field name into an index (negative
 * codes stand for coordinate, Z or M sources), read a per-feature weight, measure geometry size
 * and estimate a Silverman-style search bandwidth. ComputeSilvermanBandwidth ties these together.
 * GetFieldIndex resolves the field once. Each feature's weight is then GetFeatureMeasure times
 * GetGeometrySize, used first to find a weighted mean center and then, in a second pass over the
 * same filter and selection, to find the weighted spread around it. The raster, distance, kernel
 * and point helpers stand alone, and the class keeps no state between calls.
 */
using System;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using System.Collections.Generic;
using SoldeVik.Common;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Enums;

namespace IxdaVan
{
	internal static class GeometryMath
    {
        /// <summary>
        /// Gets the index of a field on a feature layer
        /// </summary>
        /// <param name="layer">The layer containing the field</param>
        /// <param name="field">The name of the field</param>
        /// <returns>Null = no field specified; >=0 = index of field on layer; -1 = use the X coordinate, -2 = use the Y coordinate, -3 = use the Z value, -4 = use the M value</returns>
        public static int? GetFieldIndex(IFeatureLayer layer, string field)
        {
            if (string.IsNullOrWhiteSpace(field))
                return null;
            // The special names are checked before the layer lookup, so they win over a real field
            // of the same name, and == compares them ordinally and case-sensitively.
            if (field == StringLookup.Decrypt("", 60631))
                return -1;
            if (field == StringLookup.Decrypt("", 57749))
                return -2;
            if (field == StringLookup.Decrypt("", 61449))
                return -3;
            if (field == StringLookup.Decrypt("", 61190))
                return -4;
            return ((IFeatureClass)((IDisplayTable)layer).DisplayTable).FindField(field);
        }

        public static IRasterDataset2 CreateTempRaster(string format, IPoint origin, int columns, int rows, double cellSize, ISpatialReference spatialReference)
        {
            var tempPath = System.IO.Path.GetTempPath();
            // GetTempFileName creates an empty file in the temp folder and returns its path; only
            // its base name is reused, giving a dataset name not yet taken there.
            var name = System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetTempFileName());
            // Cells are square (cellSize on both axes), the raster has one 32-bit float band, and
            // the final false asks for a dataset that is not permanent.
            return ((IRasterWorkspace2)WorkspaceExtensions.GetRasterWorkspaceFactory().OpenFromFile(tempPath, 0)).CreateRasterDataset(
                            name,
                            format, origin, columns, rows,
                            cellSize, cellSize, 1,
                            rstPixelType.PT_FLOAT, spatialReference, false) as IRasterDataset2;
        }

        /// <summary>Gets the value of the specified field for the provided feature</summary>
        /// <param name="field">The zero-based index of the field in the feature to retrieve. -1 for the shape's center X coordinate. -2 for the shape's center Y Coordinate. -3 for the Z value. -4 for the M value. Null returns 1.</param>
        /// <param name="feature">The feature that contains the field</param>
        /// <returns>The value of the field</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="feature"/> is null</exception>
        /// <exception cref="System.ArgumentException">The shape of <paramref name="feature"/> is null</exception>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="field"/> is less than -4</exception>
        public static double GetFeatureMeasure(IFeature feature, int? field)
        {
            // The feature and its shape are checked before the null-index case, so even an
            // unweighted call needs a non-empty shape.
            if (feature == null)
                throw new ArgumentNullException(StringLookup.Decrypt("", 58614));
            var shape = feature.Shape;
            if (shape.IsNullOrEmpty())
                throw new ArgumentException(StringLookup.Decrypt("", 58579), StringLookup.Decrypt("", 58614));
            // A null index gives every feature the same weight of 1.
            if (!field.HasValue)
            {
                return 1.0;
            }
            if (field.Value < -4)
                throw new ArgumentOutOfRangeException(StringLookup.Decrypt("", 61137));
            if (field.Value >= 0)
            {
                var value = feature.get_Value(field.Value);
                if (Convert.IsDBNull(value))
                    return 0;
                var num = Convert.ToDouble(value);
                if (double.IsNaN(num) || double.IsInfinity(num))
                    return 0;
                return num;
            }
            switch (field.Value)
            {
                // Points give their own Z, while multipoints and polylines give the mean over
                // their vertices, e.g. vertex Z values 10, 20 and 30 give 20; other geometry types
                // fall through to 0.
                case -3:
                    switch (shape.GeometryType)
                    {
                        case esriGeometryType.esriGeometryPoint:
                            return ((IPoint)shape).Z;
                        case esriGeometryType.esriGeometryMultipoint:
                        case esriGeometryType.esriGeometryPolyline:
                            var pointCollection = (IPointCollection)shape;
                            return pointCollection.AsEnumerable().Sum(p => p.Z)/pointCollection.PointCount;
                    }
                    break;
                case -4:
                    switch (shape.GeometryType)
                    {
                        case esriGeometryType.esriGeometryPoint:
                            return ((IPoint)shape).M;
                        case esriGeometryType.esriGeometryMultipoint:
                        case esriGeometryType.esriGeometryPolyline:
                            var pointCollection = (IPointCollection)shape;
                            return pointCollection.AsEnumerable().Sum(p => p.M) / pointCollection.PointCount;
                    }
                    break;
                // The X and Y codes take the coordinates of the shape's center point for any
                // geometry type.
                case -1:
                    return shape.GetCenterPoint().X;
                case -2:
                    return shape.GetCenterPoint().Y;
            }
            // Reached only when Z or M is asked of a geometry type other than point, multipoint or
            // polyline.
            return 0;
        }

        /// <summary>Gets the measure of a geometry</summary>
        /// <param name="shape">The shape to measure</param>
        /// <returns>1 for points, point count for multipoint geometries, length for polylines, paths and segments, area for polygons, envelopes, rings and multipatches, 0 otherwise</returns>
        public static double GetGeometrySize(IGeometry shape)
        {
            switch (shape.GeometryType)
            {
                case esriGeometryType.esriGeometryPolyline:
                case esriGeometryType.esriGeometryPath:
                case esriGeometryType.esriGeometryLine:
                case esriGeometryType.esriGeometryCircularArc:
                case esriGeometryType.esriGeometryBezier3Curve:
                case esriGeometryType.esriGeometryEllipticArc:
                    return ((ICurve) shape).Length;
                // A multipoint weighs as its vertex count, so five points count like five
                // single-point features.
                case esriGeometryType.esriGeometryMultipoint:
                    return ((IPointCollection) shape).PointCount;
                case esriGeometryType.esriGeometryPoint:
                    return 1.0;
                case esriGeometryType.esriGeometryPolygon:
                case esriGeometryType.esriGeometryEnvelope:
                case esriGeometryType.esriGeometryMultiPatch:
                case esriGeometryType.esriGeometryRing:
                    return ((IArea) shape).Area;
                default:
                    return 0.0;
            }
        }

        #region Math Helper Functions

        /// <summary>
        /// Leaves out the square root for cases where only order matters; (0,0) to (3,4) gives 25,
        /// where Distance gives 5.
        /// </summary>
        public static double SquaredDistance(double x1, double y1, double x2, double y2)
        {
            var _dx = x1 - x2;
            var _dy = y1 - y2;
            return _dx * _dx + _dy * _dy;
        }

        public static double Distance(double x1, double y1, double x2, double y2)
        {
            var _dx = x1 - x2;
            var _dy = y1 - y2;
            return System.Math.Sqrt(_dx * _dx + _dy * _dy);
        }

        public static double Square(double a)
        {
            return a*a;
        }

        #endregion

        #region Kernel Density Functions

        /// <summary>
        /// Returns the kernel search bandwidth for a feature layer using a weighted form of Silverman's rule of thumb
        /// </summary>
        ///<param name="fcLayer">Feature Layer to Measure</param>
        ///<param name="idField">Length/Point Weighting Field</param>
        ///<returns>Search bandwidth</returns>
        public static double ComputeSilvermanBandwidth(IFeatureLayer fcLayer, string idField, bool selectedOnly = false, bool recycling = false)
        {
            double _xi, _yi, _w;
            // A null index compares false with >= 0 below, so the query then fetches only the
            // shape.
            var _featureIndex = GetFieldIndex(fcLayer, idField);
            var filter = new QueryFilterClass();
            var shapeFieldName = ((IFeatureClass)((IDisplayTable)fcLayer).DisplayTable).ShapeFieldName;
            // The weight field is fetched only when it is a real field other than the shape field;
            // the coordinate, Z and M codes read everything from the shape.
            if (_featureIndex >= 0 && !String.Equals(shapeFieldName, idField, StringComparison.OrdinalIgnoreCase))
                filter.SubFields = string.Join(StringLookup.Decrypt("", 60388), shapeFieldName, idField);
            else
                filter.SubFields = shapeFieldName;
            var summation_W = 0.0;
            var summation_C_X = 0.0;
            var summation_C_Y = 0.0;
            var numPnt = 0.0;
            var semiOfLength = 0.0;


            // First pass: weighted mean center, where weight = field measure × geometry size, e.g.
            // a 100-unit polyline with field value 2 weighs 200.
            foreach (var _currShape in LayerUtils.GetFeatures(fcLayer, filter, selectedOnly, recycling))
            {
                var currFeature = _currShape;
                var geom = currFeature.Shape;
                if (geom.IsNullOrEmpty())
                    continue;
                geom.GetCenterPoint().QueryCoords(out _xi, out _yi);
                _w = GetFeatureMeasure(currFeature, _featureIndex) * GetGeometrySize(geom);
                summation_C_X += _xi*_w;
                summation_C_Y += _yi*_w;
                summation_W += _w;
                numPnt++;
            }
            // With no non-empty features there is nothing to average, so 0 is returned before any
            // division.
            if (numPnt == 0)
                return 0;
            summation_C_X /= summation_W;
            summation_C_Y /= summation_W;
            System.Collections.Generic.IEnumerable<IFeature> feats = LayerUtils.GetFeatures(fcLayer, filter, selectedOnly, recycling);
            var summation_V_X = 0.0;
            var summation_V_Y = 0.0;
            // With one feature, the spread comes from its own parts (polyline segments or
            // multipoint points), each weighted by its size, and numPnt becomes its vertex count.
            if (numPnt == 1)
            {
                var searchR = 0.0;
                var seg_XI = 0.0;
                var seg_YI = 0.0;

                foreach (var _feat in feats)
                {
                    var geom = _feat.Shape;
                    if (geom.IsNullOrEmpty())
                        continue;

                    var pointCollection = geom as IPointCollection;
                    // A shape that is not a point collection counts as one point, which yields 0.
                    numPnt = pointCollection == null ? 1 : pointCollection.PointCount;
                    if (numPnt == 1)
                        return 0;

                    summation_W = 0.0;
                    IEnumerable<IGeometry> currGeos;
                    // Any other geometry type leaves the loop with searchR still 0, so the method
                    // returns 0.
                    if (geom.GeometryType == esriGeometryType.esriGeometryPolyline)
                        currGeos = EnumerateSegments((ISegmentCollection) geom);
                    else if (geom.GeometryType == esriGeometryType.esriGeometryMultipoint)
                        currGeos = ((IMultipoint) geom).GetPoints();
                    else
                        break;

                    foreach (var _currShape in currGeos)
                    {
                        _currShape.GetCenterPoint().QueryCoords(out seg_XI, out seg_YI);
                        _w = GetGeometrySize(_currShape);
                        summation_C_X += seg_XI*_w;
                        summation_C_Y += seg_YI*_w;
                        summation_W += _w;
                    }
                    summation_C_X /= summation_W;
                    summation_C_Y /= summation_W;
                    // currGeos is walked a second time; both EnumerateSegments and the point list
                    // start again from the first item.
                    foreach (var _currShape in currGeos)
                    {
                        _currShape.GetCenterPoint().QueryCoords(out seg_XI, out seg_YI);
                        seg_XI -= summation_C_X;
                        seg_YI -= summation_C_Y;
                        _w = GetGeometrySize(_currShape);
                        summation_V_X += seg_XI*seg_XI*_w;
                        summation_V_Y += seg_YI*seg_YI*_w;
                    }
                    // Standard distance, the square root of the weighted X and Y variances added
                    // together.
                    searchR = System.Math.Sqrt(summation_V_X/summation_W + summation_V_Y/summation_W);
                }

                // e.g. a standard distance of 100 over 32 vertices: 32^-0.2 = 0.5, giving 0.9 ×
                // 100 × 0.5 = 45.
                return 0.9*searchR*System.Math.Pow(numPnt, -0.2);
            }


            // Second pass: weighted squared offsets from the center found in the first pass, with
            // the same weights.
            foreach (var _currShape in feats)
            {
                var currFeature = _currShape;
                var geom = currFeature.Shape;
                if (geom.IsNullOrEmpty())
                    continue;
                geom.GetCenterPoint().QueryCoords(out _xi, out _yi);
                _xi -= summation_C_X;
                _yi -= summation_C_Y;
                _w = GetFeatureMeasure(currFeature, _featureIndex) * GetGeometrySize(geom);
                summation_V_X += _xi * _xi * _w;
                summation_V_Y += _yi * _yi * _w;
            }

            var searchRadius = System.Math.Sqrt(summation_V_X / summation_W + summation_V_Y / summation_W);
            // semiOfLength is still 0 here, so it takes searchRadius, and for a non-negative
            // radius Min below then returns searchRadius.
            if (semiOfLength == 0)
                semiOfLength = searchRadius;
            if (numPnt == 0)
                return 0;
            // e.g. radius 100 over 100 features: 100^-0.2 ≈ 0.398, giving 0.9 × 100 × 0.398 ≈
            // 35.8.
            return 0.9 * System.Math.Min(searchRadius, 1.20112240879*semiOfLength) * System.Math.Pow(numPnt, -0.2);
        }

		/// <summary>
		/// Yields segments lazily by index; the count is read once at the start of each
		/// enumeration.
		/// </summary>
		private static IEnumerable<ISegment> EnumerateSegments(ISegmentCollection input)
		{
			var featNumSegs = input.SegmentCount;
			for (var j = 0; j < featNumSegs; j++)
			{
				var seg = input.get_Segment(j);
				yield return seg;
			}
		}

        /// <summary>
        /// Evaluates a kernel function that's used as the spatial decay/fall-off (a.k.a. kernel) associated with the kernel density estimate curve.
        /// </summary>
        /// <param name="kernel">The kernel used as the spatial decay/fall-off (e.g. Quartic, Epanechnikov)</param>
        /// <param name="t">The distance from the sample point divided by the search radius</param>
        /// <returns>The kernel weight</returns>
        public static double EvaluateKernel(KernelFunctionType kernel, double t)
        {
            switch (kernel)
            {
                // Quartic weight 15/16 × (1 − t²)²: t = 0 gives 0.9375, t = 0.5 gives 0.52734375,
                // t = 1 gives 0.
                case KernelFunctionType.Quartic:
                    return 0.9375 * System.Math.Pow(1 - System.Math.Pow(t, 2), 2);
                case KernelFunctionType.Epanechnikov:
                    // Returns the scaled distance unchanged.
                    return t;
                default:
                    // Any other kernel value throws.
                    throw new InvalidRequiredParameterException();
            }
        }

        #endregion
        #region Geometry Helper Functions
        /// <summary>
        /// Copies only X and Y; Z and M of the point are not carried over.
        /// </summary>
        public static WKSPoint ToWksPoint(this IPoint xy)
        {
            if (xy == null)
                throw new ArgumentNullException(StringLookup.Decrypt("", 61961));
            double _x, _y;
            xy.QueryCoords(out _x, out _y);
            return new WKSPoint { X = _x, Y = _y };
        }
        #endregion
	}
}
