using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.Utils.Properties;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;

namespace SoldeVik.Utils.AL
{
    /// <summary>
    /// Contains various utilities related to ESRI geometry.
    /// </summary>
    public static class GeometryUtils
    {
        static IGeometryBridge _geometryBridge;

        /// <summary>
        /// Returns an IEnumerable of IGeometry instances from the specified graphics container.
        /// </summary>
        /// <param name="graphicsContainer">The graphics container instance where the selection of input graphics will be gathered from.</param>
        /// <param name="useSelection">Whether the graphics container's selection should be queried or not.</param>
        /// <returns>An IEnumerable of IGeometry instances from the specified graphics container.</returns>
        public static IEnumerable<IGeometry> SelectShapes(IGraphicsContainer graphicsContainer, bool useSelection)
        {
            if (graphicsContainer == null)
            {
                yield break;
            }

            IGraphicsContainerSelect graphicsContainerSelect = default(IGraphicsContainerSelect);
            if (useSelection)
            {
                graphicsContainerSelect = graphicsContainer as IGraphicsContainerSelect;
            }

            foreach (IElement element in LayerUtils.GetElements(graphicsContainer))
            {
                if (graphicsContainerSelect != null && !graphicsContainerSelect.ElementSelected(element)) continue;

                yield return element.Geometry;
            }
        }

        /// <summary>
        /// Whether the geometry is null or empty.
        /// </summary>
        public static bool IsNullOrEmpty(this IGeometry geometry)
        {
            return geometry == null || geometry.IsEmpty;
        }

        /// <summary>
        /// Returns the semi-major axis of the given spatial reference's underlying spheroid. If the underlying 
        /// spatial reference is not geographic, the semi-major axis of its underlying geographic coordinate system
        /// is returned instead.
        /// </summary>
        /// <param name="spatialReference">The spatial reference to get the semi-major axis from.</param>
        /// <returns>The semi-major axis of the given spatial reference if it can be determined, otherwise null.</returns>
        public static double? GetSemiMajorAxis(ISpatialReference spatialReference)
        {
            IGeographicCoordinateSystem geographicCoordinateSystem = spatialReference as IGeographicCoordinateSystem;

            if (geographicCoordinateSystem == null)
            {
                IProjectedCoordinateSystem projectedCoordinateSystem = spatialReference as IProjectedCoordinateSystem;
                if (projectedCoordinateSystem != null)
                {
                    geographicCoordinateSystem = projectedCoordinateSystem.GeographicCoordinateSystem;
                }
            }

            if (geographicCoordinateSystem == null)
            {
                return null;
            }

            return geographicCoordinateSystem.Datum.Spheroid.SemiMajorAxis;
        }

        /// <summary>
        /// Clears the z-values of the given geometry. For a point, the z-value will be set to -1. For other 
        /// geometric types, all of their z-values will be set to -1.
        /// </summary>
        /// <param name="geometry">The geometry instance to clear the z-values from.</param>
        public static void ClearZ(this IGeometry geometry)
        {
            IPoint defaultZ;
            IZ geometryZ = geometry as IZ;
            if (geometryZ != null)
            {
                try
                {
                    geometryZ.CalculateNonSimpleZs();
                }
                catch (COMException comException)
                {
                    // “Geometry is non simple, operation could not be completed”
                    if ((comException.ErrorCode & 0xFFFF) != 0x25E) { throw; }
                }

                IZAware zAware = geometryZ as IZAware;
                if (zAware == null || !zAware.ZSimple)
                {
                    geometryZ.SetConstantZ(-1.0);
                }
            }
            else
            {
                IPointCollection pointCollection = geometry as IPointCollection;
                if (pointCollection != null)
                {
                    IEnumVertex enumerator = pointCollection.EnumVertices;
                    enumerator.Reset();

                    enumerator.Next(out defaultZ, out _, out _);
                    while (defaultZ != null)
                    {
                        enumerator.put_Z(-1.0);
                        enumerator.Next(out defaultZ, out _, out _);
                    }
                }
                else
                {
                    IPoint point = geometry as IPoint;
                    if (point != null)
                    {
                        point.Z = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a clone of the specified geometry.
        /// </summary>
        /// <typeparam name="TGeometry">The type of the geometry being cloned. Must be a class implementing <see cref="IGeometry"/>.</typeparam>
        /// <param name="geometry">The geometry instance to be cloned.</param>
        /// <returns>A separate, independent instance of the specified geometry.</returns>
        /// <remarks>Uses the IClone interface to perform a deep copy of the specified geometry.</remarks>
        public static TGeometry Clone<TGeometry>(this TGeometry geometry) where TGeometry : class, IGeometry
        {
            if (geometry == null)
            {
                throw new ArgumentNullException(nameof(geometry));
            }

            return CloneGeometryImpl(geometry);
        }

        /// <summary>
        /// Returns a clone of the specified geometry with its projection and datum transformation changed
        /// to the one specified.
        /// </summary>
        /// <typeparam name="TGeometry">The type of the geometry to be cloned.  Must be a class implementing <see cref="IGeometry"/>.</typeparam>
        /// <param name="geometry">The geometry instance to be cloned and projected.</param>
        /// <param name="newReferenceSystem">The new spatial reference/projection information for the newly cloned geometry.</param>
        /// <returns>A clone of the specified geometry having the new spatial reference/projection.</returns>
        public static TGeometry CloneAndProject<TGeometry>(this TGeometry geometry, ISpatialReference newReferenceSystem) where TGeometry : class, IGeometry
        {
            if (geometry == null)
            {
                throw new ArgumentNullException(nameof(geometry));
            }

            if (newReferenceSystem == null)
            {
                throw new ArgumentNullException(nameof(newReferenceSystem));
            }

            TGeometry clonedGeometry = CloneGeometryImpl(geometry);
            clonedGeometry.Project(newReferenceSystem);

            return clonedGeometry;
        }

        private static T CloneGeometryImpl<T>(T geometry)  where T : IGeometry
        {
            return (T)((IClone)geometry).Clone();
        }

        /// <summary>
        /// Converts an existent IEnvelope instance into an equivalent IPolygon.
        /// </summary>
        /// <param name="envelope">The IEnvelope instance to be converted.</param>
        /// <returns>An IPolygon instance equivalent to the specified IEnvelope.</returns>
        /// <exception cref="ArgumentNullException">Occurs when the specified IEnvelope reference is null.</exception>
        public static IPolygon ToPolygon(this IEnvelope envelope)
        {
            if (envelope == null)
            {
                throw new ArgumentNullException(nameof(envelope));
            }

            PolygonClass polygon = new PolygonClass
            {
                SpatialReference = envelope.SpatialReference,
            };
            ((ISegmentCollection)polygon).SetRectangle(envelope);
            return polygon;
        }

        /// <summary>
        /// Queries the geometry's topological structure and removes redundant segments. This is useful for cleaning-up
        /// polygons that have, for instance, zero-area peaks or pinches. 
        /// </summary>
        /// <typeparam name="TGeometry">The type of the geometry to be simplified, which must inherit IGeometry.</typeparam>
        /// <param name="geometry">The geometry to be simplified.</param>
        /// <returns>A reference to the specified geometry once this method is done.</returns>
        /// <exception cref="ArgumentNullException">Occurs when the specified geometry is null.</exception>
        /// <exception cref="ArgumentException">Occurs when the specified geometry does not support simplicity.</exception>
        /// <remarks>After executing this method, the shape of geometry may change. If this is undesired, a copy of 
        /// geometry, prior to simplify, should be made. For more information, see ITopologicalOperator::Simplify</remarks>
        public static TGeometry Simplify<TGeometry>(this TGeometry geometry) where TGeometry : class, IGeometry
        {
            if (geometry == null)
            {
                throw new ArgumentNullException(nameof(geometry));
            }

            ITopologicalOperator topologicalOperator = geometry as ITopologicalOperator;
            if (topologicalOperator == null)
            {
                throw new ArgumentException(Resources.GeometryUtils_SimplifyOpNotAvailableExcMsg, nameof(geometry));
            }

            ITopologicalOperator2 topologicalOperator2;
            if ((topologicalOperator2 = (topologicalOperator as ITopologicalOperator2)) != null)
            {
                topologicalOperator2.IsKnownSimple = false;
            }
            topologicalOperator.Simplify();

            return geometry;
        }

        /// <summary>
        /// Creates an empty geometry based on the given geometry type.
        /// </summary>
        /// <param name="geometryType">The geometry type of the empty geometry to be created.</param>
        /// <param name="spatialReference">The spatial reference to be applied to the empty geometry.</param>
        /// <returns>An empty geometry based on the given type, optionally spatial reference</returns>
        public static IGeometry CreateEmptyGeometry(esriGeometryType geometryType, ISpatialReference spatialReference = null)
        {
            if (!Enum.IsDefined(typeof(esriGeometryType), geometryType))
            {
                throw new InvalidEnumArgumentException(Resources.GeometryUtils_GeomTypeNotSupportedExcMsg, (int)geometryType, typeof(esriGeometryType));
            }

            IGeometryFactory3 geomFactory = (IGeometryFactory3)GetGeometryEnvironment();

            IGeometry geometry;
            geomFactory.CreateEmptyGeometryByType(geometryType, out geometry);
            if (spatialReference != null)
            {
                geometry.Project(spatialReference);
            }

            return geometry;
        }

        /// <summary>
        /// Returns a new instance of IGeometryEnvironment by gathering its factory object identifier from the
        /// GUID of the ESRI.ArcGIS.Geometry.GeometryEnvironment class.
        /// </summary>
        /// <returns>A new instance of IGeometryEnvironment that was created by its factory object.</returns>
        public static IGeometryEnvironment GetGeometryEnvironment()
        {
            Type factoryType = Type.GetTypeFromCLSID(typeof(GeometryEnvironmentClass).GUID);
            return (IGeometryEnvironment) Activator.CreateInstance(factoryType);
        }

        /// <summary>
        /// Returns the cached property instance of type IGeometryBridge used for geometry conversions.
        /// </summary>
        public static IGeometryBridge GeometryBridge => _geometryBridge ?? (_geometryBridge = (IGeometryBridge)GetGeometryEnvironment());

        /// <summary>
        /// Returns an IGeometry instance containing the geometric union of all input devoid of any features with null references.
        /// </summary>
        /// <param name="layer">Layer containing all input features used for calculation of geometric union.</param>
        /// <param name="useSelection">Whether layer's selection should be queried or not.</param>
        /// <param name="filter">An IQueryFilter instance that restricts which input features are gathered.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">Occurs when the specified feature layer is null.</exception>
        /// <exception cref="ArgumentException">Occurs when the specified feature layer has invalid or empty data source.</exception>
        [SecurityCritical, HandleProcessCorruptedStateExceptions]
        public static IGeometry BuildUnionGeometry(IFeatureLayer layer, bool useSelection, IQueryFilter filter)
        {
            bool boundQueryFilter = false;
            bool usedExprFilter = false;

            if (layer == null)
            {
                throw new ArgumentNullException(nameof(layer));
            }
            else if (!LayerChecker.IsFeatureLayerValid(layer, true))
            {
                throw new ArgumentException(Resources.LayerUtils_InvalidFeatureLayerExcMsg, nameof(layer));
            }

            EnumFeatureGeometryClass enumGeometryBag = new EnumFeatureGeometryClass();

            if (useSelection && layer is ITableSelection layerSelection)
            {
                // Query layer for any selected features.
                ISelectionSet set = layerSelection.SelectionSet;
                if (set.Count > 0)
                {
                    enumGeometryBag.BindGeometrySource(filter, set);
                    boundQueryFilter = true;
                }
            }

            if (!boundQueryFilter)
            {
                string definitionExpression = LayerUtils.GetDefinitionExpression(layer);
                if (!string.IsNullOrEmpty(definitionExpression))
                {
                    usedExprFilter = true;

                    if (!string.IsNullOrEmpty(filter.WhereClause))
                    {
                        filter.WhereClause = Resources.LayerUtils_WhereClauseOpEncloser
                                             + filter.WhereClause
                                             + Resources.LayerUtils_WhereClauseCloseEncloser;
                    }

                    filter.WhereClause = filter.WhereClause + Resources.LayerUtils_WhereClauseOpEncloser
                                         + definitionExpression + Resources.LayerUtils_WhereClauseCloseEncloser;
                }
                string selectionExpr = LayerUtils.GetDefinitionSelectionExpression(layer);
                if (!string.IsNullOrEmpty(selectionExpr))
                {
                    usedExprFilter = true;

                    if (!string.IsNullOrEmpty(filter.WhereClause))
                    {
                        filter.WhereClause = Resources.LayerUtils_WhereClauseOpEncloser
                                             + filter.WhereClause
                                             + Resources.LayerUtils_WhereClauseCloseEncloser;
                    }

                    filter.WhereClause = filter.WhereClause + Resources.LayerUtils_WhereClauseOpEncloser
                                         + selectionExpr + Resources.LayerUtils_WhereClauseCloseEncloser;
                }
                enumGeometryBag.BindGeometrySource(filter, layer.FeatureClass);
            }

            esriGeometryType geomType = LayerUtils.GetShapeType(layer);
            if (geomType == esriGeometryType.esriGeometryPoint)
            {
                geomType = esriGeometryType.esriGeometryMultipoint;
            }

            IGeometryFactory geomFactory = (IGeometryFactory)GetGeometryEnvironment();
            geomFactory.CreateEmptyGeometryByType(geomType, out IGeometry unionResult);

            ITopologicalOperator topOperator = (ITopologicalOperator)unionResult;

            if (!usedExprFilter)
            {
                // All features are valid, so we can do one call on the source.
                // It is way faster than loading the data locally and unioning each feature as we go.
                try
                {
                    topOperator.ConstructUnion(enumGeometryBag);
                }
                catch
                {
                    // If the first technique fails, we need to reset and drop back to the slower method
                    enumGeometryBag.Reset();
                    geomFactory.CreateEmptyGeometryByType(geomType, out unionResult);
                    topOperator = (ITopologicalOperator)unionResult;

                    while (enumGeometryBag.Next() is IGeometry geometryEntry)
                    {
                        IGeometry clone = geometryEntry.Clone();
                        clone.Simplify();
                        topOperator = (ITopologicalOperator)topOperator.Union(clone);
                    }
                }
            }
            else
            {
                enumGeometryBag.Reset();

                // Need to do the slow pairwise union
                while (enumGeometryBag.Next() is IGeometry geometryEntry)
                {
                    IGeometry clone = geometryEntry.Clone();
                    clone.Simplify();
                    topOperator = (ITopologicalOperator)topOperator.Union(clone);
                }
            }

            return topOperator as IGeometry;
        }

        /// <summary>
        /// Creates an IEnumerable of IPoint instances coming from the specified IPointCollection.
        /// </summary>
        /// <param name="pointCollection">The IPointCollection instance to gather all IPoint instances from.</param>
        /// <returns>An IEnumerable of IPoint instances.</returns>
        public static IEnumerable<IPoint> AsEnumerable(this IPointCollection pointCollection)
        {
            if (pointCollection == null)
            {
                throw new ArgumentException(nameof(pointCollection));
            }

            for (int i = 0; i < pointCollection.PointCount; i++)
            {
                yield return pointCollection.Point[i];
            }
        }

        /// <summary>
        /// Creates an IEnumerable of ISegment instances coming from the specified ISegmentCollection.
        /// </summary>
        /// <param name="segmentCollection">The ISegmentCollection instance to gather all ISegment instances from.</param>
        /// <returns>An IEnumerable of ISegment instances.</returns>
        public static IEnumerable<ISegment> AsEnumerable(this ISegmentCollection segmentCollection)
        {
            if (segmentCollection == null)
            {
                throw new ArgumentException(nameof(segmentCollection));
            }

            for (int i = 0; i < segmentCollection.SegmentCount; i++)
            {
                yield return segmentCollection.Segment[i];
            }
        }

        /// <summary>
        /// Creates an IEnumerable of IGeometry instances coming from the specified IGeometryCollection.
        /// </summary>
        /// <param name="geometryCollection">The IGeometryCollection instance to gather all IGeometry instances from.</param>
        /// <returns>An IEnumerable of IGeometry instances.</returns>
        public static IEnumerable<IGeometry> AsEnumerable(this IGeometryCollection geometryCollection)
        {
            if (geometryCollection == null)
            {
                throw new ArgumentException(nameof(geometryCollection));
            }

            for (int i = 0; i < geometryCollection.GeometryCount; i++)
            {
                yield return geometryCollection.Geometry[i];
            }
        }

        /// <summary>
        /// Returns all IPoint instances within the specified IMultipoint instance.
        /// </summary>
        /// <param name="multipoint">The IMultipoint instance to get all IPoint instances from.</param>
        /// <returns>An IEnumerable of IPoint instances contained within the specified IMultipoint one.</returns>
        /// <exception cref="ArgumentNullException">Occurs when the specified IMultipoint instance reference is null.</exception>
        /// <exception cref="ArgumentException">Occurs when the specified IMultipoint instance does not support IPointCollection.</exception>
        public static IEnumerable<IPoint> GetPoints(this IMultipoint multipoint)
        {
            if (multipoint == null)
            {
                throw new ArgumentNullException(nameof(multipoint));
            }

            IPointCollection pointCollection = multipoint as IPointCollection;
            if (!(multipoint is IPointCollection))
            {
                throw new ArgumentException(Resources.GeometryUtils_IMpNotSupportPointCollectionExcMsg, nameof(multipoint));
            }

            return pointCollection.AsEnumerable();
        }

        /// <summary>
        /// Returns all IPoint instances within the specified IPolygon instance.
        /// </summary>
        /// <param name="polygon">The IPolygon instance to get all IPoint instances from.</param>
        /// <returns>An IEnumerable of IPoint instances contained within the specified IPolygon one.</returns>
        /// <exception cref="ArgumentNullException">Occurs when the specified IPolygon instance reference is null.</exception>
        /// <exception cref="ArgumentException">Occurs when the specified IPolygon instance does not support IPointCollection.</exception>
        public static IEnumerable<IPoint> GetPoints(this IPolygon polygon)
        {
            if (polygon == null)
            {
                throw new ArgumentNullException(nameof(polygon));
            }

            IPointCollection pointCollection = polygon as IPointCollection;
            if (!(polygon is IPointCollection))
            {
                throw new ArgumentException(Resources.GeometryUtils_PNotSupportPointCollectionExcMsg, nameof(polygon));
            }

            return pointCollection.AsEnumerable();
        }

        /// <summary>
        /// Returns all IPoint instances within the specified IPolyline instance.
        /// </summary>
        /// <param name="polyline">The IPolyline instance to get all IPoint instances from.</param>
        /// <returns>An IEnumerable of IPoint instances contained within the specified IPolyline one.</returns>
        /// <exception cref="ArgumentNullException">Occurs when the specified IPolyline instance reference is null.</exception>
        /// <exception cref="ArgumentException">Occurs when the specified IPolyline instance does not support IPointCollection.</exception>
        public static IEnumerable<IPoint> GetPoints(this IPolyline polyline)
        {
            if (polyline == null)
            {
                throw new ArgumentNullException(nameof(polyline));
            }

            IPointCollection pointCollection = polyline as IPointCollection;
            if (!(polyline is IPointCollection))
            {
                throw new ArgumentException(Resources.GeometryUtils_PlNotSupportPointCollectionExcMsg, nameof(polyline));
            }

            return pointCollection.AsEnumerable();
        }

        /// <summary>
        /// Returns all IPoint instances within the specified IPolycurve instance.
        /// </summary>
        /// <param name="polycurve">The IPolycurve instance to get all IPoint instances from.</param>
        /// <returns>An IEnumerable of IPoint instances contained within the specified IPolycurve one.</returns>
        /// <exception cref="ArgumentNullException">Occurs when the specified IPolycurve instance reference is null.</exception>
        /// <exception cref="ArgumentException">Occurs when the specified IPolycurve instance does not support IPointCollection.</exception>
        public static IEnumerable<IPoint> GetPoints(this IPolycurve polycurve)
        {
            if (polycurve == null)
            {
                throw new ArgumentNullException(nameof(polycurve));
            }

            IPointCollection pointCollection = polycurve as IPointCollection;
            if (!(polycurve is IPointCollection))
            {
                throw new ArgumentException(Resources.GeometryUtils_PcNotSupportPointCollectionExcMsg, nameof(polycurve));
            }

            return pointCollection.AsEnumerable();
        }

        /// <summary>
        /// Returns all ISegmentCollection instances that compose the specified IPolycurve.
        /// </summary>
        /// <param name="polycurve">The IPolycurve instance to get all ISegmentCollection instances from.</param>
        /// <returns>An IEnumerable of ISegmentCollection instances composing the specified IPolycurve one.</returns>
        /// <exception cref="ArgumentNullException">Occurs when the specified IPolycurve instance reference is null.</exception>
        public static IEnumerable<ISegmentCollection> GetParts(this IPolycurve polycurve)
        {
            if (polycurve == null)
            {
                throw new ArgumentNullException(nameof(polycurve));
            }

            IGeometryCollection partCollection = polycurve as IGeometryCollection;
            if (partCollection == null)
            {
                yield break;
            }

            int partCount = partCollection.GeometryCount;
            if (partCount == 0)
            {
                yield break;
            }

            for (int i = 0; i < partCount; i++)
            {
                IGeometry part = partCollection.Geometry[i];
                ISegmentCollection segmentCollection = part as ISegmentCollection;
                if (segmentCollection == null) continue;

                yield return segmentCollection;
            }
        }

        /// <summary>
        /// Returns a value indicating whether or not a specified geometry has curves.
        /// </summary>
        /// <param name="geometry">An instance of a class that inherits IGeometry to be checked for curves.</param>
        /// <returns>True, if the specified geometry has curves, otherwise false.</returns>
        public static bool HasCurves(this IGeometry geometry)
        {
            bool hasCurve = false;

            ISegmentCollection segmentCollection = geometry as ISegmentCollection;
            if (segmentCollection == null)
            {
                return false;
            }

            segmentCollection.HasNonLinearSegments(ref hasCurve);

            return hasCurve;
        }

        /// <summary>
        /// Returns an IEnumerable of IPoint instances from the specified ISegmentCollection.
        /// </summary>
        /// <param name="segmentCollection">The ISegmentCollection instance to get all IPoint instances from.</param>
        /// <returns>An IEnumerable of IPoint instances contained within the specified ISegmentCollection one.</returns>
        /// <exception cref="ArgumentNullException">Occurs when the specified ISegmentCollection instance reference is null.</exception>
        public static IEnumerable<IPoint> GetPoints(this ISegmentCollection segmentCollection)
        {
            if (segmentCollection == null)
            {
                throw new ArgumentNullException(nameof(segmentCollection));
            }

            int segmentCount = segmentCollection.SegmentCount;
            if (segmentCount == 0)
            {
                yield break;
            }

            ISegment segment = null;
            for (int i = 0; i < segmentCount; i++)
            {
                segment = segmentCollection.Segment[i];
                if (segment == null) continue;

                yield return segment.FromPoint;
            }

            if (segment == null)
            {
                yield break;
            }

            yield return segment.ToPoint;
        }

        /// <summary>
        /// Returns the location of the nearest vertex to the average of the given point collection's vertices.
        /// </summary>
        /// <param name="pointCollection">A point collection containing vertices that will be scanned to determine the point
        /// closest to the average of its vertices.</param>
        /// <returns>The location of the nearest vertex to the average of the given point collection's vertices if it is
        /// non-empty, otherwise <c>null</c>.</returns>
        public static IPoint GetNearestToCenterPoint(this IPointCollection pointCollection)
        {
            if (pointCollection == null)
            {
                throw new ArgumentNullException(nameof(pointCollection));
            }

            IProximityOperator proximityOperator = pointCollection as IProximityOperator;
            if (proximityOperator == null)
            {
                return null;
            }

            IPoint averagePoint = GetAveragePoint(pointCollection);
            if (averagePoint.IsNullOrEmpty())
            {
                return null;
            }

            return proximityOperator.ReturnNearestPoint(averagePoint, esriSegmentExtension.esriNoExtension);
        }

        /// <summary>
        /// Averages the X and Y coordinates of all vertices in the given point collection into a single point.
        /// </summary>
        /// <param name="pointCollection">A point collection containing vertices to average.</param>
        /// <returns>A <see cref="PointClass"/> whose X, Y coordinates are the mean of all vertices in the given point
        /// collection if it has one or more vertices, otherwise <c>null</c>.</returns>
        public static IPoint GetAveragePoint(this IPointCollection pointCollection)
        {
            double x;
            double y;

            if (pointCollection == null)
            {
                throw new ArgumentNullException(nameof(pointCollection));
            }

            if (pointCollection.PointCount > 0)
            {
                IPoint averagePoint = new PointClass {SpatialReference = ((IGeometry)pointCollection).SpatialReference};

                x = 0.0;
                y = 0.0;

                foreach (IPoint item in pointCollection.AsEnumerable())
                {
                    item.QueryCoords(out double xLocation, out double yLocation);
                    x += xLocation;
                    y += yLocation;
                }
                averagePoint.PutCoords(x / pointCollection.PointCount, y / pointCollection.PointCount);

                return averagePoint;
            }

            return null;
        }

        /// <summary>
        /// Gets a point that represents a special part of a IGeometry instance.
        /// </summary>
        /// <param name="geometry">The IGeometry that may contain a special part.</param>
        /// <param name="pointLocation">The special point in the specified IGeometry.</param>
        /// <returns>An IPoint that represents the requested spatial part, othewise null.</returns>
        public static IPoint GetSpecialPoint(this IGeometry geometry, PointLocation pointLocation)
        {
            if (geometry.IsNullOrEmpty())
            {
                return null;
            }

            switch (pointLocation)
            {
                case PointLocation.START:
                    return geometry.GetFromPoint();

                case PointLocation.CENTER:
                    return geometry.GetCenterPoint();

                case PointLocation.END:
                    return geometry.GetToPoint();

                case PointLocation.NEAREST_TO_CENTER:
                    return geometry.GetNearestToCenterPoint();

                case PointLocation.LABEL:
                    return geometry.GetLabelPoint();
            }

            return null;
        }

        /// <summary>
        /// Gets the location of a Geometry's centroid, if defined, otherwise nearest point from its envelope's
        /// 2D extent centroid. If zAware, the points z-value is 1/2 the z range.
        /// </summary>
        /// <param name="geometry">The geometry instance that implements the IGeometry interface.</param>
        /// <returns>A point that represents the geometry's centroid.</returns>
        public static IPoint GetCenterPoint(this IGeometry geometry)
        {
            IPointCollection pc;


            if (geometry.IsNullOrEmpty())
            {
                return null;
            }

            // Common case, let's optimize for it
            if (geometry is IPoint point)
            {
                return point;
            }

            // Another common case
            if (geometry is IMultipoint multipoint)
            {
                double x = 0;
                double y = 0;
                pc = (IPointCollection)geometry;
                int pointCount = pc.PointCount;
                int counter = 0;
                while (counter < pointCount)
                {
                    pc.Point[counter].QueryCoords(out double xx, out double yy);
                    x += xx;
                    y += yy;
                    counter += 1;
                }
                IPoint pnt = new PointClass {SpatialReference = geometry.SpatialReference};
                pnt.PutCoords(x / pointCount, y / pointCount);
                return pnt;
            }

            if (geometry is IArea3D area3D && geometry is IZAware zAware && zAware.ZAware)
            {
                return area3D.Centroid3D;
            }

            if (geometry is IArea area)
            {
                return area.Centroid;
            }

            if (!(geometry is IPolyline))
            {
                return null;
            }

            IPoint centerPoint = new PointClass();
            ((ICurve)geometry).QueryPoint(esriSegmentExtension.esriNoExtension, 0.5, true, centerPoint);
            return centerPoint;
        }

        /// <summary>
        /// Gets the nearest point to the given geometry from its envelope's 2D extent centroid. If zAware, the points
        /// z-value is 1/2 the z range.
        /// </summary>
        /// <param name="geometry">The geometry instance that implements the IGeometry interface</param>
        /// <returns>The nearest point to the center of a geometry, othewise null.</returns>
        public static IPoint GetNearestToCenterPoint(this IGeometry geometry)
        {
            if (geometry.IsNullOrEmpty())
            {
                return null;
            }

            if (!(geometry is IMultipoint))
            {
                return geometry.GetCenterPoint();
            }

            IPoint centerPoint = geometry.GetCenterPoint();
            return !centerPoint.IsNullOrEmpty()
                ? ((IProximityOperator) geometry).ReturnNearestPoint(centerPoint, esriSegmentExtension.esriNoExtension)
                : null;
        }

        /// <summary>
        /// Returns the starting point of a curve or the point of a geometry.
        /// </summary>
        /// <param name="geometry">The IGeometry instance to return a point from.</param>
        /// <returns>A point that represents the from point of a curve or point of a geometry, otherwise null.</returns>
        public static IPoint GetFromPoint(this IGeometry geometry)
        {
            if (geometry.IsNullOrEmpty())
            {
                return null;
            }

            IPoint point;
            if ((point = geometry as IPoint) != null)
            {
                return point.Clone();
            }

            if ((geometry is ICurve curve))
            {
                return curve.FromPoint;
            }

            return null;
        }

        /// <summary>
        /// Returns the ending point of a curve or the point of a geometry.
        /// </summary>
        /// <param name="geometry">The IGeometry instance to return a point from.</param>
        /// <returns>A point that represents the to point of a curve or point of a geometry, otherwise null.</returns>
        public static IPoint GetToPoint(this IGeometry geometry)
        {
            if (geometry.IsNullOrEmpty())
            {
                return null;
            }

            IPoint point;
            if ((point = geometry as IPoint) != null)
            {
                return point.Clone();
            }

            ICurve curve;
            if ((curve = geometry as ICurve) != null)
            {
                return curve.ToPoint;
            }

            return null;
        }

        /// <summary>
        /// Gets the label point location for geometries that inherit from Polygon and Multipatch. If Zaware, the
        /// points z-value is 1/2 the z range.
        /// </summary>
        /// <param name="geometry">The geometry instance that implements the IGeometry interface</param>
        /// <returns>If able to calculate a label point it will return a point otherwise null.</returns>
        public static IPoint GetLabelPoint(this IGeometry geometry)
        {
            if (geometry.IsNullOrEmpty())
            {
                return null;
            }

            IArea3D area3D;
            // Area3D implies Area
            if ((area3D = geometry as IArea3D) != null && 
                (geometry is IZAware curve && curve.ZAware))
            {
                return area3D.LabelPoint3D;
            }

            if (geometry is IArea area)
            {
                return area.LabelPoint;
            }
            return null;
        }

        /// <summary>
        /// Returns a value indicating whether or not a given geometry is z-aware.
        /// </summary>
        /// <param name="geometry">The geometry instance that implements the IGeometry interface</param>
        /// <returns>True, if the specified geometry is z-aware, otherwise false.</returns>
        /// <exception cref="ArgumentNullException">Occurs when the specified IGeometry instance reference is null.</exception>
        public static bool HasZ(this IGeometry geometry)
        {
            if (geometry == null)
            {
                throw new ArgumentNullException(nameof(geometry));
            }

            IZAware geometryZAware;
            return (geometryZAware = geometry as IZAware) != null && geometryZAware.ZAware;
        }

        /// <summary>
        /// Returns a value indicating whether or not a given geometry is m-aware.
        /// </summary>
        /// <param name="geometry">The geometry instance that implements the IGeometry interface</param>
        /// <returns>True, if the specified geometry is m-aware, otherwise false.</returns>
        /// <exception cref="ArgumentNullException">Occurs when the specified IGeometry instance reference is null.</exception>
        public static bool HasM(this IGeometry geometry)
        {
            if (geometry == null)
            {
                throw new ArgumentNullException(nameof(geometry));
            }

            IMAware geometryMAware;
            return (geometryMAware = geometry as IMAware) != null && geometryMAware.MAware;
        }

        /// <summary>
        /// Gathers all ISegment instances within the specified ISegmentCollection instance.
        /// </summary>
        /// <param name="collection">The ISegmentCollection instance that holds the ISegments.</param>
        /// <returns>An IEnumerable of ISegment instances within the specified ISegmentCollection one.</returns>
        /// <exception cref="ArgumentNullException">Occurs when the specified ISegmentCollection instance reference is null.</exception>
        public static IEnumerable<ISegment> GetSegments(this ISegmentCollection collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException(nameof(collection));
            }

            for (int i = 0, n = collection.SegmentCount; i < n; i++)
            {
                ISegment segment = collection.Segment[i];
                yield return segment;
            }
        }

        /// <summary>
        /// Gathers all ISegment instances within the specified IPolyline instance.
        /// </summary>
        /// <param name="polyline">The IPolyline instance that holds the ISegments.</param>
        /// <returns>An IEnumerable of ISegment instances within the specified IPolyline one.</returns>
        /// <exception cref="ArgumentNullException">Occurs when the specified IPolyline instance reference is null.</exception>
        public static IEnumerable<ISegment> GetSegments(this IPolyline polyline)
        {
            if (polyline == null)
            {
                throw new ArgumentNullException(nameof(polyline));
            }

            return ((ISegmentCollection)polyline).GetSegments();
        }

        /// <summary>
        /// Performs a union of all IEnvelope instances within the specified IEnumerable.
        /// </summary>
        /// <param name="values">An IEnumerable of IEnvelope instances to perform the union on.</param>
        /// <param name="spatRef">The resulting IEnvelope's ISpatialReference.</param>
        /// <returns>An IEnvelope instance resulting from an union performed within the specified IEnvelope instances.</returns>
        public static IEnvelope Union(this IEnumerable<IEnvelope> values, ISpatialReference spatRef = null)
        {
            IEnvelope union = new EnvelopeClass();
            using (IEnumerator<IEnvelope> it = values.GetEnumerator())
            {
                while (it.MoveNext())
                {
                    IEnvelope envelope = it.Current;
                    if (spatRef == null)
                    {
                        spatRef = envelope.SpatialReference;
                    }
                    else if (spatRef != null)
                    {
                        envelope.Project(spatRef);
                    }
                    if (!envelope.IsEmpty)
                    {
                        union.Union(envelope);
                    }
                }
            }
            return union;
        }

        /// <summary>
        /// Searches for self intersections and returns all of these instances as an IEnumerable.
        /// </summary>
        /// <param name="inputGeometry">The geometry that will queried for self intersections.</param>
        /// <param name="pointComparator">The comparator instance that performs tolerance comparisons between geometries.</param>
        /// <param name="hasZ">Whether the inputGeometry is z-aware or not.</param>
        /// <returns>An IEnumerable holding all intersecting points.</returns>
        public static IEnumerable<IPoint> GetSelfIntersectionPoints(IGeometry inputGeometry, Point3DComparator pointComparator, bool hasZ)
        {
            esriGeometryType geomType = inputGeometry.GeometryType;
            if (geomType == esriGeometryType.esriGeometryPolygon)
            {
                IPolyline polylineBoundary = ((ITopologicalOperator)inputGeometry).Boundary as IPolyline;
                return GetSelfIntersectionPoints(polylineBoundary, pointComparator, hasZ);
            }

            hasZ = hasZ && HasZ(inputGeometry);
            double zTolerance = pointComparator.ZTolerance;
            double xyTolerance = pointComparator.XYTolerance;

            ISegmentCollection segmentCollection = inputGeometry as ISegmentCollection;
            int segmentCount = segmentCollection.SegmentCount;

            IEnvelope[] segmentExtent = new IEnvelope[segmentCount];

            for (int index = 0; index < segmentCount; index++)
                segmentExtent[index] = segmentCollection.Segment[index].Envelope;

            var intersectionPoints = new List<IPoint>();

            for (int first = 0; first < segmentCount; first++)
            {
                for (int second = first + 1; second < segmentCount; second++)
                {
                    if (!ExtentsIntersect(segmentExtent[first], segmentExtent[second]))
                        continue;

                    if (first + 1 == second && !ExtentsIntersectOrTouch(segmentExtent[first], segmentExtent[second]))
                        continue;

                    IPolyline firstSegmentAsPolyline = segmentCollection.Segment[first].ToPolyline(hasZ);
                    IPolyline secondSegmentAsPolyline = segmentCollection.Segment[second].ToPolyline(hasZ);
                    IEnumerable<IPoint> intersections = GetSelfIntersectionPointsImpl(firstSegmentAsPolyline, secondSegmentAsPolyline, xyTolerance, pointComparator.ZAware, zTolerance);
                    if (intersections == null)
                        continue;

                    intersectionPoints.AddRange(intersections);
                }
            }

            return intersectionPoints;
        }

        private static IEnumerable<IPoint> GetSelfIntersectionPointsImpl(IPolyline polyline1, IPolyline polyline2, double xyTolerance, bool zAware, double zTolerance)
        {
            IGeometry geometry = null;
            try
            {
                geometry = ((ITopologicalOperator)polyline1).Intersect(polyline2, esriGeometryDimension.esriGeometry0Dimension);
            }
            catch
            {
            }
            if (geometry.IsNullOrEmpty())
            {
                return Enumerable.Empty<IPoint>();
            }

            IPoint polyline1Start = polyline1.FromPoint;
            IPoint polyline1End = polyline1.ToPoint;
            IPoint polyline2Start = polyline2.FromPoint;
            IPoint polyline2End = polyline2.ToPoint;

            bool sharesEndPoint = ((IRelationalOperator)polyline1End).Equals(polyline2Start) || ((IRelationalOperator)polyline1Start).Equals(polyline2End);
            var intersectionPointList = new List<IPoint>();
            IPointCollection intersectionPointCollection = (IPointCollection)geometry;
            int pointCount = intersectionPointCollection.PointCount;
            for (int counter = 0; counter < pointCount; counter++)
            {
                IPoint point = intersectionPointCollection.get_Point(counter);
                IRelationalOperator pointAsRelOp = (IRelationalOperator) point;
                if (sharesEndPoint && (pointAsRelOp.Equals(polyline2Start) || pointAsRelOp.Equals(polyline2End)))
                    continue;

                if (!GetPositionOnPolyline(polyline1, point, xyTolerance, out double zOnLine1) ||
                    !GetPositionOnPolyline(polyline2, point, xyTolerance, out double zOnLine2) ||
                    (zAware && !(Math.Abs(zOnLine1 - zOnLine2) <= zTolerance)))
                    continue;

                intersectionPointList.Add(point);
            }
            return intersectionPointList;
        }

        /// <summary>
        /// Gets the z-value of the location on the polyline that is nearest to the given point.
        /// </summary>
        /// <param name="polyline">A polyline.</param>
        /// <param name="point">A point whose nearest location along the given polyline is to be determined.</param>
        /// <param name="xyTolerance">The horizontal 2D tolerance definition to find the nearest point.</param>
        /// <param name="position">Returns the z-value of the nearest location on the polyline.</param>
        /// <returns>Returns <c>false</c> if the point is not on the polyline.</returns>
        private static bool GetPositionOnPolyline(IPolyline polyline, IPoint point, double xyTolerance, out double position)
        {
            double distanceOnPolyline = 0d;
            IPoint queryPoint = new PointClass();
            double distanceFromPolyline = -1.0;
            bool onRightSide = false;
            polyline.QueryPointAndDistance(esriSegmentExtension.esriNoExtension, point, true, queryPoint, ref distanceOnPolyline,
                ref distanceFromPolyline, ref onRightSide);
            position = queryPoint.Z;
            return distanceFromPolyline < xyTolerance * 0.1;
        }

        /// <summary>
        /// Creates a polyline containing the specified segment.
        /// </summary>
        /// <param name="segment">The ISegment instance to be converted to an IPolyline instance.</param>
        /// <param name="hasZ">Whether the geometry is aware of 3 coordinates or has z-awareness.</param>
        /// <param name="hasM">Whether the geometry is aware of 4 coordinates or has m-awareness.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">Occurs when the specified ISegment instance reference is null.</exception>
        public static IPolyline ToPolyline(this ISegment segment, bool hasZ = false, bool hasM = false)
        {
            if (segment == null)
            {
                throw new ArgumentNullException(nameof(segment));
            }

            PolylineClass polyline = new PolylineClass
            {
                SpatialReference = segment.SpatialReference,
                ZAware = hasZ,
                MAware = hasM,
            };
            object before = Type.Missing;
            object after = Type.Missing;
            polyline.AddSegment(segment, ref before, ref after);
            return polyline;
        }

        /// <summary>
        /// Returns whether the extents of both geometries overlap or not.
        /// </summary>
        /// <param name="extent1">The envelope extent of a given geometry.</param>
        /// <param name="extent2">The envelope extent of another geometry.</param>
        /// <returns>True if both extents overlap each other, otherwise false.</returns>
        public static bool ExtentsIntersect(IEnvelope extent1, IEnvelope extent2)
        {
            return extent1.XMin <= extent2.XMax &&
                   extent1.XMax >= extent2.XMin &&
                   extent1.YMin <= extent2.YMax &&
                   extent1.YMax >= extent2.YMin;
        }

        /// <summary>
        /// Returns whether the extents of both geometries strictly overlap one another.
        /// </summary>
        /// <param name="extent1">The envelope extent of a given geometry.</param>
        /// <param name="extent2">The envelope extent of another geometry.</param>
        /// <returns>True if both extents strictly overlap each other, otherwise false.</returns>
        public static bool ExtentsIntersectOrTouch(IEnvelope extent1, IEnvelope extent2)
        {
            return extent1.XMin < extent2.XMax &&
                   extent1.XMax > extent2.XMin &&
                   extent1.YMin < extent2.YMax &&
                   extent1.YMax > extent2.YMin;
        }

        /// <summary>
        /// Creates a polygon based on the specified envelope extent.
        /// </summary>
        /// <param name="extent">An envelope instance that defines the extent of the polygon to be created.</param>
        /// <returns>An IGeometry interface instance of a polygon based on the specified envelope extent.</returns>
        public static IGeometry CreatePolygon(IEnvelope extent)
        {
            PolygonClass polygon = new PolygonClass();
            polygon.SetRectangle(extent);
            return polygon;
        }

        /// <summary>
        /// Creates a polygon based on the specified x, y, width and height values.
        /// </summary>
        /// <param name="x">The x coordinate of the polygon.</param>
        /// <param name="y">The y coordinate of the polygon.</param>
        /// <param name="width">The width of the polygon.</param>
        /// <param name="height">The height of the polygon.</param>
        /// <returns>An IGeometry instance representing a valid polygon based on the specified coordinate values.</returns>
        public static IGeometry CreatePolygon(double x, double y, double width, double height)
        {
            IEnvelope envelope = new EnvelopeClass
            {
                XMin = Math.Min(x, x + width),
                XMax = Math.Max(x, x + width),
                YMin = Math.Min(y, y + height),
                YMax = Math.Max(y, y + height)
            };
            return CreatePolygon(envelope);
        }

        /// <summary>
        /// Determines if two geometries are spatially related.
        /// </summary>
        /// <param name="geometry1">The geometry instance used to determine its spatial relationship with the second geometry to be referenced.</param>
        /// <param name="geometry2">The geometry to be spatially referenced against geometry one.</param>
        /// <param name="relationship">The spatial relationship for determining which pairs of input geometries meet.</param>
        /// <returns>True, if the specified geometries meet the spatial relationship requirement, otherwise false.</returns>
        public static bool HasRelationship(IGeometry geometry1, IGeometry geometry2, esriSpatialRelEnum relationship)
        {
            IRelationalOperator relationalOperator2;
            IRelationalOperator relationalOperator = geometry1 as IRelationalOperator;
            if ((relationalOperator2 = relationalOperator) == null)
            {
                return false;
            }

            switch (relationship)
            {
                case esriSpatialRelEnum.esriSpatialRelIntersects:
                    return !relationalOperator2.Disjoint(geometry2);
                case esriSpatialRelEnum.esriSpatialRelIndexIntersects:
                    return !relationalOperator2.Disjoint(geometry2);
                case esriSpatialRelEnum.esriSpatialRelEnvelopeIntersects:
                    return ExtentsIntersect(geometry1.Envelope, geometry2.Envelope);
                case esriSpatialRelEnum.esriSpatialRelContains:
                    return relationalOperator2.Contains(geometry2);
                case esriSpatialRelEnum.esriSpatialRelCrosses:
                    return relationalOperator2.Crosses(geometry2);
                case esriSpatialRelEnum.esriSpatialRelOverlaps:
                    return relationalOperator2.Overlaps(geometry2);
                case esriSpatialRelEnum.esriSpatialRelTouches:
                    return relationalOperator2.Touches(geometry2);
                case esriSpatialRelEnum.esriSpatialRelWithin:
                    return relationalOperator2.Within(geometry2);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Tries to cast an IFeature's Shape property to a specified type.
        /// </summary>
        /// <typeparam name="T">The type of the geometry shape to get from the feature.  Must be a class implementing <see cref="IGeometry"/>.</typeparam>
        /// <param name="feature">The feature instance to be queried for its shape.</param>
        /// <returns>An instance of T from the feature's shape. Otherwise, null if the cast cannot be obtained.</returns>
        public static T GetShape<T>(this IFeature feature) where T : class, IGeometry
        {
            return ((feature != null) ? feature.Shape : null) as T;
        }

        /// <summary>
        /// Returns an extensive List of IPolygon instances containing the components of each polygon.
        /// </summary>
        /// <param name="polygon">Input polygon to get separate polygons from.</param>
        /// <returns>A list of separate polygons from the input polygon.</returns>
        public static List<IPolygon> GetComponents(this IPolygon polygon)
        {
            List<IPolygon> polList = new List<IPolygon>();

            try
            {
                IPolygon4 originalPolygon = (IPolygon4)polygon;
                ISpatialReference polygonSR = polygon.SpatialReference;

                IEnumGeometry bag = (IEnumGeometry)originalPolygon.ExteriorRingBag;
                bag.Reset();

                for (IRing outer = (IRing)bag.Next(); outer != null; outer = (IRing)bag.Next())
                {
                    IGeometry[] rings = new IGeometry[originalPolygon.get_InteriorRingCount(outer) + 1];
                    rings[0] = outer;

                    IEnumGeometry innerBag = (IEnumGeometry)originalPolygon.get_InteriorRingBag(outer);
                    innerBag.Reset();

                    int i = 1;

                    for (IRing inner = (IRing)innerBag.Next(); inner != null; inner = (IRing)innerBag.Next(), i++)
                    {
                        rings[i] = inner;
                    }

                    PolygonClass newPolygon = new PolygonClass();

                    newPolygon.SpatialReference = polygonSR;

                    GeometryBridge.AddGeometries((IGeometryCollection)newPolygon, ref rings);

                    //Need to do some simplifying of geometries to avoid complex donut polygons
                    newPolygon.Simplify();

                    // Ignore if part has become empty.
                    if (!newPolygon.IsEmpty)
                    {
                        polList.Add(newPolygon);
                    }
                }

            }
            catch
            {
            }

            return polList;

        }
    }
}
