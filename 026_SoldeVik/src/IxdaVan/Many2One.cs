/*
 * Feeds grouped rows of an input attribute table into an aggregating row writer that keeps the
 * first value of each group field and builds a geometry per group. Many2OneProcessor reports a
 * polygon output type and passes its input layer, selection flag and target feature class to
 * GroupAggregationOperator2. That operator chooses the geometry buffer: SimplifyOperator when
 * UseOrder is set, otherwise a PolylineGeometryProvider. GeometryOperatorBase reads collected
 * shapes through a FeatureCursorReader and copies their points into the target geometry, zeroing Z
 * values and fixing ring orientation on the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using Aggregator = SoldeVik.Common.Converters.Aggregator;
using SoldeVik.Common.Converters;
using SoldeVik.Utils;

namespace IxdaVan
{
    internal sealed class GroupAggregationOperator2 : GroupedRowOperation
    {
        /// <summary>
        /// Constructs an operation that acts on input rows and groups them
        /// according to a input field.
        /// </summary>
        /// <param name="cursor">The cursor to iterate.</param>
        /// <param name="ignoreSelection">Indicates whether or not the operator
        /// should consider a possible selection. If true, only selected rows
        /// of the cursor are processed. Otherwise, all rows in the cursor are
        /// processed.</param>
        public GroupAggregationOperator2(
            IAttributeTable cursor, 
            bool ignoreSelection,
            IQueryFilter filter,
            IFeatureClass featureClass,
            GroupConverterData data)
            :
            base(cursor, ignoreSelection, filter, featureClass, data)
        {
        }

        protected override AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor)
        {
            // Each group field gets exactly one aggregator, paired with that field's position in
            // FieldMapping; with group field 3 and mapping [5, 3] the output position is 1, and an
            // unmapped field gets -1 from FindIndex.
            var dataList = new List<Aggregator>(ConverterData.GroupFieldIndexes.Count);

            /*
            ConverterData.FieldMapping gives us the input field of a group field
            that we want to output. 
            */

            dataList.AddRange(
                (from idx in ConverterData.GroupFieldIndexes 
                select 
                new FirstValueAggregator(
                    idx,
                    ConverterData.FieldMapping.FindIndex(a => a == idx)
                )).OfType<Aggregator>()
            ); 
            
            PointBuffer op;

            // SimplifyOperator takes no spatial reference, so only the polyline provider is built
            // with the output spatial reference.
            if (ConverterData.UseOrder)
                op = new SimplifyOperator();
            else
                op = new PolylineGeometryProvider(ConverterData.OutputSpatialReference);

            // The writer receives this operation, the chosen geometry buffer and the per-field
            // aggregators.
            return new GroupedRowOperation.AggregatingRowWriter(this, op, dataList);
        }
    }

    internal sealed class Many2OneProcessor : GroupedConverter<SoldeVik.IxdaVan.Tools.Many2One.Many2OneParams>
    {
        public Many2OneProcessor(SoldeVik.IxdaVan.Tools.Many2One.Many2OneParams param)
            :
            base(param)
        {
        }


        protected override ESRI.ArcGIS.Geometry.esriGeometryType GeometryType
        {
            get
            {
                // Output features are always polygons, whatever geometry the chosen buffer
                // collects.
                return ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolygon;
            }
        }

        protected override GroupedRowOperation ConvertFeatures(IFeatureClass fc, SoldeVik.Common.Converters.GroupConverterData data)
        {
            // The input layer is cast with as, so a layer that is not an IAttributeTable arrives
            // as null; UseSelected fills the ignoreSelection slot and no query filter is passed.
            return new GroupAggregationOperator2((this.Parameters.InputLayer as IAttributeTable), Parameters.UseSelected, null, 
                fc, data
            );
        }
    }

    internal abstract class GeometryOperatorBase : PointBuffer
    {
        protected ESRI.ArcGIS.Geometry.ISpatialReference SpatialReference;

        public GeometryOperatorBase(ESRI.ArcGIS.Geometry.ISpatialReference sr, bool generateUniqueIDs)
            :
            base(generateUniqueIDs)
        {
            // Kept for FillGeometry, which builds its reader with this reference.
            SpatialReference = sr; 
        }

        protected override System.Collections.Generic.IEnumerable<IGeometry> GetSourceGeometries()
        {
            return Geometries;
        }

        protected override void FillGeometry(IGeometry geom, System.Collections.Generic.IEnumerable<IGeometry> shapes)
        {
            int count;
            IGeometry geometry;
            var sr = SpatialReference;

            // The progress callback always returns true, so reading is never stopped from here.
            using (var reader = new FeatureCursorReader(sr, percents => true))
            {
                reader.SetGeometries(shapes);

                count = GeometryCount();
                reader.BuildHeader(count, GenerateUniqueIds, -1);

                geometry = reader.GetCurrentGeometry();

                // If the reader yields no geometry, the target is returned unchanged.
                if (geometry == null)
                    return;

                SoldeVik.Utils.AL.GeometryUtils.Simplify(geometry);

                IPointCollection multi = geometry as IPointCollection;
            
                // Geometries that are not point collections add nothing to the target.
                if (multi == null)
                    return;

                var points = SoldeVik.Utils.AL.GeometryUtils.AsEnumerable(multi).ToArray();

                // Every copied point gets Z = 0 when the target is Z-aware.
                if (geom is IZAware)
                {
                    foreach (var p in points)
                    {                    
                        p.Z = 0; // Default Z-Value
                    }
                }

                if (geom is IArea)
                {
                    // Orientation test: the points are first appended to a clone of the target,
                    // and a negative area there means their order is reversed before they are
                    // added to the real target.
                    var clone = (IGeometry)((ESRI.ArcGIS.esriSystem.IClone)geom).Clone();
                    // A separate array is passed by ref, so anything AddPoints does to that
                    // reference leaves points untouched.
                    var clonePoints = points.ToArray();

                    GeometryBridge.AddPoints(clone as IPointCollection4, ref clonePoints);

                    if (((IArea)clone).Area < 0)
                        points = points.Reverse().ToArray();
                }

                GeometryBridge.AddPoints(geom as IPointCollection4, ref points);
            }
        }
    }

    internal sealed class SimplifyOperator : PointBuffer
    {
        public SimplifyOperator()
            :
            base(true)
        {
        }

        protected override esriGeometryType GeometryType
        {
            get
            {
                return esriGeometryType.esriGeometryPolygon;
            }
        }

        /// <summary>
        /// Lets the base class fill the target, then simplifies the result in place.
        /// </summary>
        protected override void FillGeometry(IGeometry geom, System.Collections.Generic.IEnumerable<IGeometry> shapes)
        {
            base.FillGeometry(geom, shapes);
            SoldeVik.Utils.AL.GeometryUtils.Simplify(geom);
        }
    }
}
