/*
 * Returns each child geometry from ChildGeometryReader unchanged, with no conversion.
 */
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
  sealed class IdentityGeometryConverter : ChildGeometryReader
  {
    protected override IGeometry TransformGeometry(IGeometry geometry)
    {
      return geometry;
    }
  }
}
