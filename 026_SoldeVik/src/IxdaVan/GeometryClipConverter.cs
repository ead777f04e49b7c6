/*
 * Cuts each input shape to a single clip geometry while the table is restructured. MakeOperator
 * picks a per-row operator once per cursor: an in-place envelope clip when the clip geometry is an
 * envelope, a general intersection for any other geometry, and the inherited operator when no clip
 * geometry was given. Both operators first simplify the shape. They return null instead of an
 * empty result, and also when simplification yields nothing or the topology call throws.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;

namespace IxdaVan
{
    internal class GeometryClipConverter : TableRestructurer
    {
        public GeometryClipConverter(IAttributeTable afeatClass, IGeometry geometry, bool flag1, bool flag2, IQueryFilter queryFilter) : base(afeatClass, flag1, flag2, queryFilter)
        {
            _clipGeometry = geometry;
        }

        /// <summary>
        /// Only the constructor sets the clip geometry, so the same operator type is chosen for
        /// every row. The envelope check comes first because an envelope can be clipped in place,
        /// which the general intersection path does not do.
        /// </summary>
        protected override AttributeTableProcessor.RowOperator MakeOperator(ICursor cursor)
        {
            var geometry = _clipGeometry;
            if (geometry != null)
            {
                IEnvelope envelope;
                if ((envelope = _clipGeometry as IEnvelope) != null)
                    return new EnvelopeClipOperator(this, envelope);
                return new GeometryIntersectOperator(this, _clipGeometry);
            }
            return base.MakeOperator(cursor);
        }


        protected class EnvelopeClipOperator : ConverterOperator
        {
            public EnvelopeClipOperator(TableRestructurer tableRestructurer, IEnvelope envelope) : base(tableRestructurer)
            {
                _envelope = envelope;
            }

            /// <summary>
            /// The simplified shape is clipped directly to the envelope and returned. For example,
            /// a line running from x=0 to x=10, clipped to an envelope that spans x=2..5, comes
            /// back as the part from 2 to 5.
            /// </summary>
            protected override IGeometry TopologicalTransform(IGeometry geometry)
            {
                var topologicalOperator = AttributeTableProcessor.SimplifyGeometry((ITopologicalOperator)geometry, true);
                if (topologicalOperator == null)
                    return null;
                IGeometry result;
                try
                {
                    IEnvelope envelope = _envelope;
                    IGeometry geom = (IGeometry)topologicalOperator;
                    // Clip changes the geometry behind topologicalOperator, which is why the
                    // result is read back through geom and not taken from a return value.
                    topologicalOperator.Clip(envelope);
                    if (geom.IsEmpty)
                        return null;
                    result = geom;
                }
                catch
                {
                    result = null;
                }
                return result;
            }

            private readonly IEnvelope _envelope;
        }

        protected class GeometryIntersectOperator : ConverterOperator
        {
            public GeometryIntersectOperator(TableRestructurer tableRestructurer, IGeometry geometry) : base(tableRestructurer)
            {
                _intersectGeometry = geometry;
            }

            /// <summary>
            /// Unlike Clip, Intersect builds a new geometry. Passing the input's dimension keeps
            /// the output the same kind as the input, so a polygon cut by a line is asked for
            /// polygonal overlap, not for the boundary segments.
            /// </summary>
            protected override IGeometry TopologicalTransform(IGeometry geometry)
            {
                var topologicalOperator = AttributeTableProcessor.SimplifyGeometry((ITopologicalOperator)geometry, true);
                if (topologicalOperator == null)
                    return null;
                IGeometry result;
                try
                {
                    IGeometry geom = topologicalOperator.Intersect(_intersectGeometry, geometry.Dimension);
                    if (geom.IsEmpty)
                        return null;
                    result = geom;
                }
                catch
                {
                    result = null;
                }
                return result;
            }

            private readonly IGeometry _intersectGeometry;
        }

        private readonly IGeometry _clipGeometry;
    }
}
