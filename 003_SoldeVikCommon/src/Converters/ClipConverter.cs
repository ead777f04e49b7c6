/*
 * Clips each incoming geometry to one fixed envelope after simplifying it, and returns null when
 * simplification gives null, clipping throws, or nothing is left.
 */
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace SoldeVik.Common.Converters
{
  public class ClipConverter : ConverterOperator
  {
    private readonly IEnvelope _boundary;

    public ClipConverter(TableRestructer tr, IEnvelope boundaryGeom)
      : base(tr)
    {
      _boundary = boundaryGeom;
    }

    protected override IGeometry TopologicalTransform(IGeometry geometry)
    {
      var geom = TableConverter.SimplifyGeometry((ITopologicalOperator) geometry, true);
      if (geom == null) return null;
      
      try
      {
        // Clip changes geom in place, and the same boundary envelope is used for every geometry.
        geom.Clip(_boundary);
        return ((IGeometry) geom).IsEmpty ? null : (IGeometry) geom;
      }
      catch
      {
        return null;
      }
    }
  }
}
