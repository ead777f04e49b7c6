/*
 * Wraps each child geometry read by ChildGeometryReader in a new multipoint that takes the child's
 * spatial reference.
 */
using System;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
  sealed class MultipointGeometryConverter : ChildGeometryReader
  {
    protected override IGeometry TransformGeometry(IGeometry geometry)
    {
      var 
        multipoint = new MultipointClass()
      {
        SpatialReference = geometry .SpatialReference};

      var 
        collection = multipoint;
      var 
        part = geometry;
      var 
        before = Type.Missing;
      var 
        after = Type.Missing;

      // Passing Type.Missing for both before and after appends the part at the end. The multipoint
      // is new, so the result holds only this one part.
      collection.AddGeometry(part, ref before, ref after);
      return multipoint;
    }
  }
}
