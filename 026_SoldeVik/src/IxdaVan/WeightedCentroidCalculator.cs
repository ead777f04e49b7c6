/*
 * Computes one weighted average point from a set of geometries. Callers call Reset, then Add for
 * each geometry with its weight, then ComputeCentroid. Each geometry is first turned into a single
 * location point according to CentroidMode, and the x and y values of those points are averaged by
 * weight. The result carries SpatialReference, but no projection happens here, so the added
 * geometries are expected to share that reference already.
 */
namespace IxdaVan
{
    using ESRI.ArcGIS.Geometry;
    using System.Collections.Generic;
    using SoldeVik.Utils.AL;
    using SoldeVik.IxdaVan.Core.Enums;

    internal sealed class WeightedCentroidCalculator
    {
        /// <summary>
        /// Pairs are kept in insertion order until Reset. Geometries are stored whole and reduced
        /// to points only in ComputeCentroid, using the mode in effect at that moment.
        /// </summary>
        private List<KeyValuePair<double, IGeometry>> weightedGeometries = new List<KeyValuePair<double, IGeometry>>();

        public void Reset()
        {
            this.weightedGeometries.Clear();
        }

        public void Add(IGeometry geometry, double weight)
        {
            this.weightedGeometries.Add(new KeyValuePair<double, IGeometry>(weight, geometry));
        }

        /// <summary>
        /// Example: (0,0) with weight 1 and (10,4) with weight 3 give x = 30 / 4 = 7.5 and y = 12 /
        /// 4 = 3. Geometries that yield no point are left out together with their weight, and a
        /// zero total returns null instead of dividing by zero.
        /// </summary>
        public IGeometry ComputeCentroid()
        {
            double sumX = 0.0;
            double sumY = 0.0;
            double totalWeight = 0.0;
            foreach (KeyValuePair<double, IGeometry> pair in this.weightedGeometries)
            {
                IPoint point = this.GetLocationPoint(pair.Value);
                if (point != null)
                {
                    double weight = pair.Key;
                    double x = 0.0;
                    double y = 0.0;
                    point.QueryCoords(out x, out y);
                    totalWeight += weight;
                    sumX += weight * x;
                    sumY += weight * y;
                }
            }
            if (totalWeight == 0.0)
            {
                return null;
            }
            IPoint centroid = new PointClass { SpatialReference = this.SpatialReference };
            centroid.SetEmpty();
            centroid.PutCoords(sumX / totalWeight, sumY / totalWeight);
            return centroid;
        }

        /// <summary>
        /// Returns null for a null geometry, an unsupported type, or any type and mode pair without
        /// a branch, such as a polygon with StartPoint or a polyline with LabelPoint; such inputs
        /// drop out of the average.
        /// </summary>
        private IPoint GetLocationPoint(IGeometry geometry)
        {
            esriGeometryType? geometryType;
            if (geometry != null)
            {
                geometryType = new esriGeometryType?(geometry.GeometryType);
            }
            else
            {
                geometryType = null;
            }
            if (geometryType.HasValue)
            {
                switch (geometryType.GetValueOrDefault())
                {
                    // Points ignore CentroidMode and are used as they are unless empty.
                    case esriGeometryType.esriGeometryPoint:
                    {
                        IPoint point = geometry as IPoint;
                        if (!point.IsNullOrEmpty())
                        {
                            return point;
                        }
                        return null;
                    }
                    // Multipoints only handle Centroid and NearestToCenter, each through an
                    // extension on the point collection.
                    case esriGeometryType.esriGeometryMultipoint:
                    {
                        IPointCollection points = geometry as IPointCollection;
                        if (points != null)
                        {
                            CentroidLocation mode = this.CentroidMode;
                            if (mode == CentroidLocation.Centroid)
                            {
                                return points.GetAveragePoint();
                            }
                            if (mode == CentroidLocation.NearestToCenter)
                            {
                                return points.GetNearestToCenterPoint();
                            }
                        }
                        break;
                    }
                    case esriGeometryType.esriGeometryPolyline:
                    {
                        ICurve curve = geometry as ICurve;
                        if (curve.IsNullOrEmpty())
                        {
                            return null;
                        }
                        CentroidLocation mode = this.CentroidMode;
                        switch (mode)
                        {
                            // For a line, Centroid means the point halfway along its length: a
                            // distance of 0.5 taken as a ratio, with no extension beyond the ends.
                            case CentroidLocation.Centroid:
                            {
                                IPoint midPoint = new PointClass
                                {
                                    SpatialReference = curve.SpatialReference
                                };
                                midPoint.SetEmpty();
                                curve.QueryPoint(esriSegmentExtension.esriNoExtension, 0.5, true, midPoint);
                                return midPoint;
                            }
                            // StartPoint and EndPoint use the line's first and last points.
                            case CentroidLocation.StartPoint:
                                return curve.FromPoint;
                            case CentroidLocation.EndPoint:
                                return curve.ToPoint;
                        }
                        break;
                    }
                    // Polygons use IArea: Centroid can fall outside a concave shape, while
                    // LabelPoint lies inside it.
                    case esriGeometryType.esriGeometryPolygon:
                    {
                        IArea area = geometry as IArea;
                        if (geometry.IsNullOrEmpty() || (area == null))
                        {
                            return null;
                        }
                        CentroidLocation mode = this.CentroidMode;
                        if (mode == CentroidLocation.Centroid)
                        {
                            return area.Centroid;
                        }
                        if (mode == CentroidLocation.LabelPoint)
                        {
                            return area.LabelPoint;
                        }
                        break;
                    }
                }
            }
            return null;
        }

        public ISpatialReference SpatialReference { get; set; }

        public CentroidLocation CentroidMode { get; set; }
    }
}
