/*
 * Builds Thiessen polygons for point or multipoint features and writes one polygon row per input
 * vertex into the output table. PrepareExecution must run first. It reads the features, optionally
 * limited to an envelope, in the output spatial reference. It turns them into indexed vertices,
 * drops any vertex within XY tolerance of one already seen, and stores the builder's regions keyed
 * by OID and vertex index. The row operator then walks the input rows, copies mapped attributes,
 * and looks each vertex's region up in that shared dictionary to build, project and insert its
 * polygon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using BriteTra.Resources;

namespace IxdaVan
{
    internal sealed class ThiessenTableRestructurer : SoldeVik.Common.Converters.TableRestructurer
    {
        private readonly IEnvelope _availableArea;
        private readonly bool _generalizePolygons;
        /// <summary>
        /// Region outlines from PrepareExecution, keyed by feature OID and vertex index (0 for
        /// single points); null until that method has run, and read by every ThiessenOperator
        /// created afterwards.
        /// </summary>
        private Dictionary<IntPair, List<Point2D2>> _regions;

        /// <summary>
        /// The second base argument is fixed to false; availableArea, when given, both filters the
        /// input features and bounds the builder.
        /// </summary>
        public ThiessenTableRestructurer(IAttributeTable inputTable, bool useSelection, IQueryFilter queryFilter,
            IEnvelope availableArea, bool generalizePolygons)
            : base(inputTable, false, useSelection, queryFilter)
        {
            _availableArea = availableArea;
            _generalizePolygons = generalizePolygons;
        }

        protected override void PrepareExecution(TrackCancelHelper tracker)
        {
            base.PrepareExecution(tracker);

            //Reading the data and setting spatial reference information
            tracker.Message = Resource.BuildThiessenPolygonsPreparingData;
            IFeatureLayer input = (IFeatureLayer)SourceTable;
            // Reading coordinates in the output table's spatial reference means the tolerance and
            // region coordinates below share its units.
            ISpatialReference sr = ((IGeoDataset)OutputTable).SpatialReference;
            IQueryFilter queryFilter;

            string shapeFieldName = ((IFeatureClass)((IDisplayTable)input).DisplayTable).ShapeFieldName;
            // With an envelope, only features whose shape intersects it are read; without one, a
            // plain filter reads everything the selection allows.
            if(_availableArea != null)
                queryFilter = new SpatialFilterClass
                {
                    Geometry = _availableArea,
                    SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects,
                    GeometryField = shapeFieldName
                };
            else
                queryFilter = new QueryFilterClass();
            queryFilter.set_OutputSpatialReference(shapeFieldName, sr);
            var features = LayerUtils.GetFeatures(input, queryFilter, SelectionOptions.UseSelection, false);
            double tolerance = ((ISpatialReferenceTolerance)sr).XYTolerance;
            var vertexComparer = new IndexedPointToleranceComparer(tolerance);
            // This is static, so the tolerance applies to every Point2D2 comparison until it is
            // set again.
            Point2D2.Tolerance = tolerance;
            IEnumerable<IndexedPoint> availableVertices;

            // Any shape type other than multipoint is cast straight to IPoint, giving one vertex
            // per feature with part 0; multipoints yield one vertex per point, indexed from 0.
            // Null or empty shapes are skipped, and Distinct keeps only the first of any vertices
            // within tolerance, so a later duplicate gets no region.
            if (input.FeatureClass.ShapeType != esriGeometryType.esriGeometryMultipoint)
                availableVertices = features.Where(feature => !GeometryUtils.IsNullOrEmpty(feature.Shape)).Select(feature => MakeVertex((IPoint)feature.Shape, feature.OID)).Distinct(vertexComparer);
            else
                availableVertices = features.Where(feature => !GeometryUtils.IsNullOrEmpty(feature.Shape)).SelectMany(feature => {
                    var pointCollection = (IPointCollection) feature.Shape;
                    return Enumerable.Range(0, pointCollection.PointCount).Select(index => MakeVertex(pointCollection.get_Point(index), feature.OID, index));
                }).Distinct(vertexComparer);

            // With an envelope, its corners are passed as the diagram's bounds; otherwise the
            // builder is created without them.
            ThiessenBuilder builder;
            if (_availableArea != null)
            {
                double xMin, yMin, xMax, yMax;
                _availableArea.QueryCoords(out xMin, out yMin, out xMax, out yMax);
                builder = new ThiessenBuilder(tolerance, xMin, yMin, xMax, yMax, _generalizePolygons);
            }
            else
                builder = new ThiessenBuilder(tolerance, _generalizePolygons);
            tracker.ShowStepProgressor();
            // Build runs here, once, before any row is operated on.
            _regions = builder.Build(availableVertices, tracker);
        }

        protected override AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor)
        {
            return new ThiessenOperator(this);
        }

        private static IndexedPoint MakeVertex(IPoint point, int oid, int part = 0)
        {
            double x, y;
            point.QueryCoords(out x, out y);
            return new IndexedPoint(oid, part, new Point2D2(x, y));
        }

        private class ThiessenOperator : ConverterOperator
        {
            private readonly ESRI.ArcGIS.Geometry.IGeometryBridge2 geoBridge;
            /// <summary>
            /// A single polygon instance is reused by every MakePolygon call, so each result must
            /// be written before the next call overwrites it.
            /// </summary>
            private readonly IPolygon regionGeometry;
            private readonly ISpatialReference sr;
            private readonly ThiessenTableRestructurer restructurer;

            public ThiessenOperator(ThiessenTableRestructurer tableRestructurer)
                : base(tableRestructurer)
            {
                restructurer = tableRestructurer;
                geoBridge = (IGeometryBridge2) GeometryUtils.GetGeometryEnvironment();
                regionGeometry = new PolygonClass();
                sr = ((IGeoDataset)restructurer.Table).SpatialReference;
            }

            protected override void DoOperate(IRow row, TrackCancelHelper tracker)
            {
                var feature = row as IFeature;
                if(feature == null) return;
                IGeometry geometry = feature.ShapeCopy;
                if(GeometryUtils.IsNullOrEmpty(geometry)) return;
                IPoint[] vertices;
                var mpoint = geometry as IPointCollection;
                // Point collections give one vertex per point, in the same order used to key the
                // regions; anything else is treated as a single point.
                if(mpoint != null)
                    vertices = Enumerable.Range(0, mpoint.PointCount).Select(i => mpoint.get_Point(i)).ToArray();
                else
                    vertices = new[] {geometry as IPoint};
                for(int vertexIndex = 0; vertexIndex < vertices.Length; vertexIndex++)
                {
                    // Attributes are set only at the first vertex; later vertices of the same
                    // feature are inserted with the values already set.
                    if(vertexIndex == 0)
                    {
                        for(int fieldIndex = 0; fieldIndex < _fieldMapping.Length; fieldIndex++)
                        {
                            // The geometry field is skipped because WriteShape fills it; a field
                            // whose read or capitalization throws gets its default value instead.
                            if(_fieldMapping[fieldIndex].Index >= 0 && fieldIndex != _geometryFieldIndex)
                            {
                                try
                                {
                                    object value = row.get_Value(_fieldMapping[fieldIndex].Index);
                                    CapitalizationType capitalization = _fieldMapping[fieldIndex].Capitalization;
                                    if(Enum.IsDefined(typeof(CapitalizationType), capitalization) && capitalization != CapitalizationType.None)
                                        value = Capitalize(Convert.ToString(value), capitalization);
                                    SetRowValue(fieldIndex, value);
                                }
                                catch
                                {
                                    SetRowValue(fieldIndex, _fieldMapping[fieldIndex].DefaultValue);
                                }
                            }
                            else if(_fieldMapping[fieldIndex].Index < -1)
                                SetRowValue(fieldIndex, _fieldMapping[fieldIndex].DefaultValue);
                        }
                    }
                    var polygon = MakePolygon(feature.OID, vertexIndex);
                    // When no region exists for this OID and vertex index, for example for a
                    // vertex dropped as a duplicate, no output row is written.
                    if(polygon == null) continue;
                    if(!SoldeVik.Utils.AL.SpatialReference.IsNullOrUnknown(sr))
                        polygon.Project(sr);
                    WriteShape(polygon);
                    Cursor.InsertRow(RowBuffer);
                }
                _processedRows++;
                // The check runs after the increment, so the cursor flushes once 99, 199, 299 and
                // so on rows have been processed.
                if((_processedRows + 1)%100 == 0)
                    Cursor.Flush();
            }

            /// <summary>
            /// Copies the stored outline into the shared polygon as WKS points, then closes and
            /// simplifies it; returns null when the key is missing.
            /// </summary>
            private IPolygon MakePolygon(int mapOID, int vertexOID = 0)
            {
                List<Point2D2> coords;
                var key = new IntPair(mapOID, vertexOID);
                if(!restructurer._regions.TryGetValue(key, out coords)) return null;
                var wkSPoints = coords.Select(x => new WKSPoint {Y = x.Y, X = x.X}).ToArray();
                regionGeometry.SetEmpty();
                regionGeometry.SpatialReference = sr;
                geoBridge.SetWKSPoints((IPointCollection4)regionGeometry, ref wkSPoints);
                regionGeometry.Close();
                GeometryUtils.Simplify(regionGeometry);
                return regionGeometry;
            }
        }
    }
}
