/*
 * Builds the row-processing pipeline that merges grouped input rows into polyline output features.
 * Many2OneAggregator declares the output geometry type and hands each conversion to
 * GroupAggregationOperator. When asked for a row operator, GroupAggregationOperator pairs every
 * group field with its output field and picks a geometry copier based on the ordering setting. The
 * copier and the list of field aggregators then go together into an AggregatingRowWriter.
 */
namespace IxdaVan
{
    using System.Collections.Generic;
    using System.Linq;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geometry;
    using SoldeVik.Common.Converters;
    using SoldeVik.IxdaVan.Tools.Many2One;

    internal sealed class Many2OneAggregator : GroupedConverter<Many2OneParams>
    {
        private readonly bool _isOutputFromFileSystem;

        public Many2OneAggregator(Many2OneParams values, bool isOutputFromFileSystem)
            : base(values)
        {
            _isOutputFromFileSystem = isOutputFromFileSystem;
        }

        protected override esriGeometryType GeometryType
        {
            get { return esriGeometryType.esriGeometryPolyline; }
        }

        protected override GroupedRowOperation ConvertFeatures(IFeatureClass outputFeatureClass, GroupConverterData data)
        {
            // The input layer is cast to IAttributeTable and no query filter is passed, so the
            // selection flag is the only limit on which rows are read. The file-system flag is
            // carried through to the geometry copier.
            return new GroupAggregationOperator(Parameters.InputLayer as IAttributeTable, Parameters.UseSelected, null, outputFeatureClass, data, _isOutputFromFileSystem);
        }

    }

    internal sealed class GroupAggregationOperator : GroupedRowOperation
    {
        private readonly bool _isOutputFromFileSystem;

        public GroupAggregationOperator(IAttributeTable inputTable, bool useSelection, IQueryFilter queryFilter,
                                   IFeatureClass outputClass, GroupConverterData data, bool isOutputFromFileSystem)
            : base(inputTable, useSelection, queryFilter,
                   outputClass, data)
        {
            _isOutputFromFileSystem = isOutputFromFileSystem;
        }

        protected override AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor)
        {
            // The list is sized for one aggregator per group field. The loggers variable below
            // refers to this same list, so adding to it fills aggregators.
            var aggregators = new List<Aggregator>(ConverterData.GroupFieldIndexes.Count);
            List<Aggregator> loggers = aggregators;
            IEnumerable<Aggregator> enumerable = ConverterData.GroupFieldIndexes.Select(OutputFieldPair).OfType<Aggregator>();

            loggers.AddRange(enumerable);

            PointBuffer loggedCopier;
            // Without ordering, geometries go through a copier built with the output spatial
            // reference. With ordering, a copier without a spatial reference is used.
            if (!ConverterData.UseOrder)
                loggedCopier = new ProjectedOperator(ConverterData.OutputSpatialReference, _isOutputFromFileSystem);
            else
                loggedCopier = new UnprojectedOperator(_isOutputFromFileSystem);

            return new AggregatingRowWriter(this, loggedCopier, aggregators);

        }

        private FirstValueAggregator OutputFieldPair(int groupIndex)
        {
            // The output position is the index in FieldMapping whose entry equals the group field
            // index. With FieldMapping [5, 2, 7], group field 2 maps to position 1, and an
            // unmapped field such as 9 gives -1.
            return new FirstValueAggregator(groupIndex, ConverterData.FieldMapping.FindIndex(index => index == groupIndex));
        }
    }

    internal sealed class ProjectedOperator : GeometryOperatorBase
    {
        public ProjectedOperator(ISpatialReference spatialReference, bool isOutputFromFileSystem)
            : base(spatialReference, isOutputFromFileSystem)
        {
        }

        /// <summary>
        /// Both copiers report polyline geometry, matching the type Many2OneAggregator declares.
        /// </summary>
        protected override esriGeometryType GeometryType
        {
            get { return esriGeometryType.esriGeometryPolyline; }
        }
    }

    internal sealed class UnprojectedOperator : PointBuffer
    {
        /// <summary>
        /// The file-system flag defaults to false when omitted.
        /// </summary>
        public UnprojectedOperator(bool isOutputFromFileSystem = false)
            : base(isOutputFromFileSystem)
        {
        }

        protected override esriGeometryType GeometryType
        {
            get { return esriGeometryType.esriGeometryPolyline; }
        }
    }
}
