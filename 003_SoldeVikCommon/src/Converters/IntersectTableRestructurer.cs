/*
 * Chooses the row operator for a table restructuring pass from an optional boundary geometry: an
 * envelope yields a clip converter, any other geometry an intersect converter, and a null boundary
 * falls back to the base operator.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace SoldeVik.Common.Converters
{
    public class IntersectTableRestructurer : TableRestructer
    {
        private readonly IGeometry _boundaryGeom;

        public IntersectTableRestructurer(IAttributeTable attribTable, IGeometry boundaryGeom,
                                          bool skipEmptyLayers,
                                          bool useSelection, IQueryFilter filter)
            : base(attribTable, skipEmptyLayers, useSelection, filter)
        {
            _boundaryGeom = boundaryGeom;
        }

        protected override TableConverter.Operator MakeOperator(ICursor cursor)
        {
            if (_boundaryGeom != null)
            {
                // The envelope test must come before the intersect path, because an envelope is
                // itself a geometry and would otherwise never be clipped.
                IEnvelope env = _boundaryGeom as IEnvelope;
                if (env != null)
                {
                    return new ClipConverter(this, env);
                }
                return new IntersectConverter(this, _boundaryGeom);
            }
            return base.MakeOperator(cursor);
        }
    }
}
